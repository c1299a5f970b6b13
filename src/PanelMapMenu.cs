/*
 * A Unity UI panel that lists playable maps in four views: the player's local creation slots
 * merged with their published server copies, a paged and searchable server list, local play
 * history, and local collection. OpenMenu opens the scene, registers notification observers, then
 * InitData finds child objects by name and wires their clicks to ClickBtn. Each send method stores
 * a tag in returnMsg and names a Return* handler. That handler parses the JSON reply into MenuList
 * or CreateMapInfo and rebuilds rows cloned from the hidden "Item" template. Entering a map checks
 * that it exists on the server, downloads it, and polls every 0.2 seconds until it is loaded, then
 * starts it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using LitJson;

public class PanelMapMenu : MonoBehaviour {
    /// <summary>
    /// Row data parsed from a server JSON entry. It is converted to and from UserGameMapInfo when a
    /// map is written to local history or collection, or read back from them.
    /// </summary>
    public class MapItem
    {
        public int id;
        public string mapName;
        public int mapId;
        public string author;
        public int rewardType; //奖励类型(-1:无奖励，0：机体，1：武器，2：道具)
        public int rewardNum; //奖励号码
        public int demandType; //限制条件类型(-1:没有要求，0：机体，1：武器，2：道具（3：击破数）)
        public int demandNum; //限制条件号码：当type为3时，数值代表击破数量
        /// <summary>
        /// Rows show it truncated to one decimal place. A negative score shows as blank or "-",
        /// depending on which row builder draws it.
        /// </summary>
        public float score; //此图的分数
        public int num; //是否完成（-1:未通过，0：已通过）
        /// <summary>
        /// Shown in the MapContent label. CloneItem prints "-" when this is negative.
        /// </summary>
        public int down; //下载量
        public string lastTime;
    }

    /// <summary>
    /// Server rows for the network list and for search results. Each request clears it, and
    /// menuFind keeps ids unique. A network row's GameObject name is its index here, which the
    /// BtnEnter branch of ClickBtn parses, so row order must match list order.
    /// </summary>
    public List<MapItem> MenuList = new List<MapItem>();
    
    /// <summary>
    /// Local creation slots keyed by slot id, reloaded from SelfMapUtil whenever the slot list or a
    /// slot click needs it.
    /// </summary>
    public Dictionary<int, UserGameMapInfo> MenuList0 = new Dictionary<int, UserGameMapInfo>();

    /// <summary>
    /// Tag of the last request: "ShowMenu", "self", "find" or empty. The Return* handlers read it
    /// to decide what to render, so a newer request overwrites what an older reply will do.
    /// </summary>
    private string returnMsg = string.Empty;

    public int curPage = 1;    //第几页
    private int PageNum = 5;    //每一页几条数据
    /// <summary>
    /// Page count, recomputed as a ceiling in ReturnGetMenu from the server's total row count.
    /// </summary>
    public int MaxPgae = 1;

    /// <summary>
    /// Server copies of the player's published maps, refilled on each "self" reply. Each one is
    /// matched to a local slot by mapId % 100.
    /// </summary>
    private List<MapItem> CreateMapInfo = new List<MapItem>();

    /// <summary>
    /// 0 means the top menu is showing; 1 to 4 mean the creations, network, history or collection
    /// view. btnBack closes the whole panel only at 0.
    /// </summary>
    private int curBtnType;    //当前按钮List类型
    /// <summary>
    /// Set to the same template object as mItem in InitData. CloneItemHistory and CloneItem0 clone
    /// from this one, while CloneItem clones mItem.
    /// </summary>
    public GameObject mItem0;
    /// <summary>
    /// Hidden template row. Every clone is parented next to it and placed relative to its position,
    /// and Clear destroys every sibling except this one.
    /// </summary>
    public GameObject mItem;
    public GameObject btnBack;

    public GameObject Center;
    public GameObject Group; 

    public GameObject Right0;  //右下角显示物体

    public GameObject Tabel;   //界面根物体
    public GameObject Logo;    //LOGO
    public GameObject BtnFind; //搜索按钮
    public GameObject InputFind;    //填写作者
    public UISprite Btn1;      //创建按钮
    public UISprite Btn2;      //网络按钮
    public UISprite Btn3;      //历史按钮
    public UISprite Btn4;      //收藏按钮
    public UISprite Title;     //主题标题

    public GameObject BtnPageUp;    //上一页
    public GameObject BtnPageDown;  //下一页
    public GameObject BtnFindType1;
    public GameObject BtnFindType2;
    public GameObject BtnFindType3;
    public UISprite Sprite2;
    public UILabel curPageLabel;  //当前页
    /// <summary>
    /// Slot id to slot row, filled by CloneItem0 and read by refreshCreatMap. It must be cleared
    /// before slots are rebuilt, because Add throws on a repeated key.
    /// </summary>
    private Dictionary<int, GameObject> CloneItem0List = new Dictionary<int, GameObject>();
    private Dictionary<int, UserGameMapInfo> dic = new Dictionary<int, UserGameMapInfo>();

    /// <summary>
    /// 1-based row position counter for history and collection rows. It is left at one past the
    /// last row.
    /// </summary>
    public int Historyindex;

    /// <summary>
    /// Sent to the server as "c" and used to pick which of the three filter buttons is highlighted.
    /// Only the values 0, 1 and 2 are set here.
    /// </summary>
    public int FindType = 0;   //搜寻方式

    private List<GameObject> HList = new List<GameObject>();
    private List<GameObject> CList = new List<GameObject>();
    /// <summary>
    /// One entry is added for each collection row drawn. The BtnCollect handler searches it when a
    /// map is not in history.
    /// </summary>
    private List<UserGameMapInfo> CMapList = new List<UserGameMapInfo>();

    /// <summary>
    /// Set by sendMsgGetMenu and cleared by ReturnGetMenu and OpenMenu. While it is true, the menu,
    /// search, paging and filter clicks return at once.
    /// </summary>
    public bool down = false;   //点击状态
    
    //初始化界面资料
	public void InitData() {

        // Rebinds every child UIAnchor to the UICamera named "Camera 1" found among the parents.
        // If there is no such camera, uiCaCom stays null and the first anchor throws a
        // NullReferenceException.
        UICamera[] cameraCom = base.gameObject.GetComponentsInParent<UICamera>();
        UICamera uiCaCom = null; 
        foreach (UICamera itme in cameraCom)
        {
            if (itme.gameObject.name == "Camera 1")
            {
                uiCaCom = itme;
                break;
            }
        }

        UIAnchor[] c = base.gameObject.GetComponentsInChildren<UIAnchor>();
        foreach (UIAnchor itme in c)
        {
            itme.uiCamera = uiCaCom.cachedCamera;
        }

        // Walks every descendant, caches references and hooks clicks by exact object name. If
        // names repeat, the last match wins the field, but every button with a matching name still
        // gets ClickBtn.
        Transform[] t = base.gameObject.GetComponentsInChildren<Transform>();
        foreach (Transform itme in t)
        {
            // "Left" and "Right" are skipped on purpose, which keeps them out of the name checks
            // that follow.
            if (itme.name == "Left")
            {
                continue;
            }
            else if (itme.name == "Right")
            {
                continue;
            }
            else if (itme.name == "Item")
            {
                // The template stays inactive, so only clones appear in the list. Both template
                // fields point at this one object.
                mItem = itme.gameObject;
                mItem0 = itme.gameObject;
                mItem.SetActive(false);
            }
            else if (itme.name == "btnBack")
            {
                btnBack = itme.gameObject;
            }
            else if (itme.name == "Center")
            {
                Center = itme.gameObject;
            }
            else if (itme.name == "BtnC")
            {
                UIEventListener.Get(itme.gameObject).onClick = ClickBtn;
            }
            else if (itme.name == "BtnQ")
            {
                UIEventListener.Get(itme.gameObject).onClick = ClickBtn;
            }
            else if (itme.name == "Btn1")
            {
                UIEventListener.Get(itme.gameObject).onClick = ClickBtn;
                Btn1 = itme.gameObject.GetComponent<UISprite>();
            }
            else if (itme.name == "Btn2")
            {
                UIEventListener.Get(itme.gameObject).onClick = ClickBtn;
                Btn2 = itme.gameObject.GetComponent<UISprite>();
            }
            else if (itme.name == "Btn3")
            {
                UIEventListener.Get(itme.gameObject).onClick = ClickBtn;
                Btn3 = itme.gameObject.GetComponent<UISprite>();
            }
            else if (itme.name == "Btn4")
            {
                UIEventListener.Get(itme.gameObject).onClick = ClickBtn;
                Btn4 = itme.gameObject.GetComponent<UISprite>();
            }
            else if (itme.name == "Title")
            {
                Title = itme.gameObject.GetComponent<UISprite>();
            }
            else if (itme.name == "BtnPageUp")
            {
                UIEventListener.Get(itme.gameObject).onClick = ClickBtn;
                BtnPageUp = itme.gameObject;
            }
            else if (itme.name == "BtnPageDown")
            {
                UIEventListener.Get(itme.gameObject).onClick = ClickBtn;
                BtnPageDown = itme.gameObject;
            }
            else if (itme.name == "BtnFindType1")
            {
                UIEventListener.Get(itme.gameObject).onClick = ClickBtn;
                BtnFindType1 = itme.gameObject;
            }
            else if (itme.name == "BtnFindType2")
            {
                UIEventListener.Get(itme.gameObject).onClick = ClickBtn;
                BtnFindType2 = itme.gameObject;
            }
            else if (itme.name == "BtnFindType3")
            {
                UIEventListener.Get(itme.gameObject).onClick = ClickBtn;
                BtnFindType3 = itme.gameObject;
            }
            else if (itme.name == "BtnFind")
            {
                UIEventListener.Get(itme.gameObject).onClick = ClickBtn;
                BtnFind = itme.gameObject;
            }
            else if (itme.name == "InputFind")
            {
                InputFind = itme.gameObject;
                // Placeholder text for the author search box, taken from the language table.
                InputFind.GetComponent<UIInput>().defaultText = HRLanguageManager.GetTextByKey("GTEXT98");
            }
            else if (itme.name == "Group")
            {
                Group = itme.gameObject;
                Group.SetActive(false);
            }
            else if (itme.name == "btnPlay")
            {
                UIEventListener.Get(itme.gameObject).onClick = ClickBtn;
            }
            else if (itme.name == "btnEdit")
            {
                UIEventListener.Get(itme.gameObject).onClick = ClickBtn;
            }
            else if (itme.name == "btnShare")
            {
                UIEventListener.Get(itme.gameObject).onClick = ClickBtn;
            }
            else if (itme.name == "btnDelete")
            {
                UIEventListener.Get(itme.gameObject).onClick = ClickBtn;
            }
            else if (itme.name == "btnReturn")
            {
                UIEventListener.Get(itme.gameObject).onClick = ClickBtn;
            }
            else if (itme.name == "Right0")
            {
                Right0 = itme.gameObject;
            }
            else if (itme.name == "Tabel")
            {
                Tabel = itme.gameObject;
            }
            else if (itme.name == "Logo")
            {
                Logo = itme.gameObject;
            }
            else if (itme.name == "Sprite 2")
            {
                Sprite2 = itme.gameObject.GetComponent<UISprite>();
            }
            else if (itme.name == "CurPage")
            {
                curPageLabel = itme.gameObject.GetComponent<UILabel>();
            }
        }
        // Wired after the loop because it needs the btnBack reference found above. If no child has
        // that name, this line throws.
        UIEventListener.Get(btnBack.gameObject).onClick = ClickBtn;
        // Leaves the panel on the top menu with paging and search hidden, whatever state a
        // previous opening left behind.
        Center.SetActive(false);
        MenuType(false);
        refreshPage(false);
    }

    //页面菜单选择
    void MenuType(bool type)
    {
        Tabel.SetActive(type);
        Title.gameObject.SetActive(type);
        Btn1.gameObject.SetActive(!type);
        Btn2.gameObject.SetActive(!type);
        Btn3.gameObject.SetActive(!type);
        Btn4.gameObject.SetActive(!type);
        Logo.gameObject.SetActive(!type);
        if (type)
        {
            Right0.transform.localPosition = new Vector3(0, Right0.transform.localPosition.y, Right0.transform.localPosition.z);
        }
        else
        {
            Right0.transform.localPosition = new Vector3(1000, Right0.transform.localPosition.y, Right0.transform.localPosition.z);
        }
    }

    //点击Button事件
    public void OnClickBtn1() {
        //请求创建地图数据
        sendMsgGetCreateMap("self", PlayerPrefs.GetString("SaveAccount", string.Empty));
        // The request goes out before the view switches. ReturnGetCreateMap ignores replies while
        // Tabel is inactive, and MenuType(true) below activates it before this method returns.
        curBtnType = 1;
        Title.spriteName = ServerManage.SpriteLanguageFix("Creations");
        Title.MakePixelPerfect();
        refreshPage(false);
        MenuType(true);
        // Hides Right0 again after MenuType showed it. refreshCreatMap moves it back to x = 0 once
        // the server reply has been applied.
        Right0.transform.localPosition = new Vector3(1000, Right0.transform.localPosition.y, Right0.transform.localPosition.z);
        // Draws local slots first, so that refreshCreatMap can overlay server score, downloads and
        // labels onto them through CloneItem0List.
        ShowMenu0();
        Group.SetActive(false);
    }

    public void OnClickBtn2() {
        curBtnType = 2;
        Title.spriteName = ServerManage.SpriteLanguageFix("Networks");
        Title.MakePixelPerfect();
        // Shows paging and search using the current curPage and MaxPgae. These stay from the last
        // reply until ReturnGetMenu recomputes them.
        refreshPage(true);
        MenuType(true);
        Right0.transform.localPosition = new Vector3(0, Right0.transform.localPosition.y, Right0.transform.localPosition.z);
        SceneManage.GetInstance().m_UIPanelCombat.OpenLoading(false);
        // Asks for the current page with the current FindType. ReturnGetMenu renders the rows
        // because of the "ShowMenu" tag.
        sendMsgGetMenu("ShowMenu");
        Group.SetActive(false);
    }

    public void OnClickBtn3() {
        curBtnType = 3;
        Title.spriteName = ServerManage.SpriteLanguageFix("history");
        Title.MakePixelPerfect();
        refreshPage(false);
        MenuType(true);
        Right0.transform.localPosition = new Vector3(0, Right0.transform.localPosition.y, Right0.transform.localPosition.z);
        // History and collection come from local storage only, so no server request or loading
        // overlay is involved.
        ShowHistoryMenu(true);
        Group.SetActive(false);
    }

    public void OnClickBtn4() {
        curBtnType = 4;
        Title.spriteName = ServerManage.SpriteLanguageFix("collection");
        Title.MakePixelPerfect();
        refreshPage(false);
        MenuType(true);
        Right0.transform.localPosition = new Vector3(0, Right0.transform.localPosition.y, Right0.transform.localPosition.z);
        ShowHistoryMenu(false);
        Group.SetActive(false);
    }

    /// <summary>
    /// Searches by the author text from page 1. The "find" reply hides paging and draws the results
    /// through ShowMenu. This path does not set the down flag.
    /// </summary>
    private void OnClickBtnFind()
    {
        string findValue = InputFind.GetComponent<UIInput>().value;
        curPage = 1;
        refreshPage();
        sendMsgGetCreateMap("find", findValue);
    }

    /// <summary>
    /// Each observer name matches a handler method in this class. The same names are passed as
    /// callback names to the server calls and to the ShowInfo confirmations.
    /// </summary>
    public void RegistNotification() {
        NotificationCenter.DefaultCenter().AddObserver(this, "ReturnGetMenu");

        NotificationCenter.DefaultCenter().AddObserver(this, "ReturnGetCreateMap");
        NotificationCenter.DefaultCenter().AddObserver(this, "ReturnDownCreate");
        NotificationCenter.DefaultCenter().AddObserver(this, "ReturnCancelShare");
        NotificationCenter.DefaultCenter().AddObserver(this, "ReturnDownMapError");
        NotificationCenter.DefaultCenter().AddObserver(this, "ReturnHaveMap");
        NotificationCenter.DefaultCenter().AddObserver(this, "ReturnShareMap");
        NotificationCenter.DefaultCenter().AddObserver(this, "BtnClickedShare");
        NotificationCenter.DefaultCenter().AddObserver(this, "returnShare");
        NotificationCenter.DefaultCenter().AddObserver(this, "BtnClickedDelete");
        NotificationCenter.DefaultCenter().AddObserver(this, "ShelfMap");
    }
    
    /// <summary>
    /// The scene must be open before InitData, because InitData finds its children by name. down is
    /// reset so that buttons work even if a previous request never got a reply.
    /// </summary>
    public void OpenMenu() {
        SceneManage.GetInstance().OpenScene("PanelMapMenu", base.gameObject.transform);
        RegistNotification();
        InitData();
        down = false;
    }
    
    /// <summary>
    /// Shows or hides all paging, filter and search controls together. When showing them, it also
    /// refreshes their state. Only BtnFind is null-checked, since InitData may not find it.
    /// </summary>
    private void refreshPage(bool type)
    {
        BtnPageUp.SetActive(type);
        BtnPageDown.SetActive(type);
        curPageLabel.gameObject.SetActive(type);
        BtnFindType1.SetActive(type);
        BtnFindType2.SetActive(type);
        BtnFindType3.SetActive(type);
        if (BtnFind != null)
        {
            BtnFind.SetActive(type);
        }
        InputFind.SetActive(type); 
        if (type)
        {
            refreshPage();
        }
    }

    /// <summary>
    /// Does nothing until InitData has found the paging buttons. Example: curPage 1 of MaxPgae 3
    /// hides Up, shows Down and sets the label to "1/3"; curPage 3 of 3 hides Down.
    /// </summary>
    private void refreshPage()
    {
        if (BtnPageUp == null)
            return;
        if (curPage == 1)
        {
            BtnPageUp.SetActive(false);
        }
        else
        {
            BtnPageUp.SetActive(true);
        }
        if (curPage >= MaxPgae)
        {
            BtnPageDown.SetActive(false);
        }
        else
        {
            BtnPageDown.SetActive(true);
        }

        curPageLabel.text = curPage.ToString() + "/" + MaxPgae.ToString();

        // The active filter button is drawn white, and the other two are tinted (100, 200,
        // 160)/255.
        if (FindType == 0)
        {
            BtnFindType1.GetComponent<UISprite>().color = new Color(1, 1, 1);
            BtnFindType2.GetComponent<UISprite>().color = new Color(100.0f / 255, 200.0f / 255, 160.0f / 255);
            BtnFindType3.GetComponent<UISprite>().color = new Color(100.0f / 255, 200.0f / 255, 160.0f / 255);
        }
        else if (FindType == 1)
        {
            BtnFindType2.GetComponent<UISprite>().color = new Color(1, 1, 1);
            BtnFindType1.GetComponent<UISprite>().color = new Color(100.0f / 255, 200.0f / 255, 160.0f / 255);
            BtnFindType3.GetComponent<UISprite>().color = new Color(100.0f / 255, 200.0f / 255, 160.0f / 255);
        }
        else if (FindType == 2)
        {
            BtnFindType3.GetComponent<UISprite>().color = new Color(1, 1, 1);
            BtnFindType2.GetComponent<UISprite>().color = new Color(100.0f / 255, 200.0f / 255, 160.0f / 255);
            BtnFindType1.GetComponent<UISprite>().color = new Color(100.0f / 255, 200.0f / 255, 160.0f / 255);
        }
    }
    
    public void CloseMenu() {
        SceneManage.GetInstance().m_UIPanelCombat.CloseLoading();
        SceneManage.GetInstance().CloseScene("PanelMapMenu");
        Logo.SetActive(false);
    }

    /// <summary>
    /// Destroys every sibling of the template. Unity's Destroy takes effect at the end of the
    /// frame, so childCount and the child indices stay stable while this loop runs.
    /// </summary>
    private void Clear() {
        if (mItem != null) {
            for (int i = 0; i < mItem.transform.parent.childCount; i++) {
                GameObject uiItem = mItem.transform.parent.GetChild(i).gameObject;
                if (uiItem != mItem) {
                    Destroy(uiItem);
                }
            }
        }
    }

    /// <summary>
    /// Rows are named by their index in MenuList, which the BtnEnter branch of ClickBtn parses
    /// back.
    /// </summary>
    private void ShowMenu()
    {
        Clear();

        for (int i = 0; i < MenuList.Count; i++)
        {
            CloneItem(MenuList[i], i);
        }
    }

    /// <summary>
    /// true lists history and false lists collection, both read from SelfMapUtil. Rows go down 80
    /// units each from the template position.
    /// </summary>
    private void ShowHistoryMenu(bool type)
    {
        Clear();
        Dictionary<int, UserGameMapInfo> hMenuList = SelfMapUtil.GetInstance().getHistoryMapInfo();
        Dictionary<int, UserGameMapInfo> cMenuList = SelfMapUtil.GetInstance().getCollectionMapInfo();
        HList.Clear();
        CList.Clear();
        Historyindex = 1;
        if (type)
        {
            foreach (UserGameMapInfo h in hMenuList.Values)
            {
                CloneItemHistory(h, Historyindex, true);
                Historyindex++;
            }
        }
        else
        {
            foreach (UserGameMapInfo c in cMenuList.Values)
            {
                CloneItemHistory(c, Historyindex, false);
                Historyindex++;
            }
        }
    }


    /// <summary>
    /// Rebuilds the creation slots from local storage. The key of each slot becomes both its row
    /// name and its position, so key 1 sits at the template position and key 3 sits 160 units
    /// lower.
    /// </summary>
    private void ShowMenu0()
    {
        CloneItem0List.Clear();
        Clear();
        MenuList0 = SelfMapUtil.GetInstance().getUserGameMapInfo();
        foreach (int i in MenuList0.Keys)
        {
            CloneItem0(MenuList0[i], i, null);
        }
    }

    /// <summary>
    /// Skipped when the panel scene is closed. The row name is the mapId, which ClickBtnHistory
    /// parses for both of its buttons.
    /// </summary>
    private void CloneItemHistory(UserGameMapInfo item, int index, bool type)
    {
        if (SceneManage.GetInstance().GetScene("PanelMapMenu") == null) {
            return; 
        }

        GameObject go = Instantiate(mItem0) as GameObject;
        go.SetActive(true);

        go.transform.parent = mItem.transform.parent;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = mItem.transform.localPosition - new Vector3(0, 80, 0) * (index - 1);

        go.name = item.mapId.ToString();

        Transform[] transforms = go.GetComponentsInChildren<Transform>();
        foreach (Transform t in transforms) {
            if (t.name == "BtnEnter") {
                UIEventListener.Get(t.gameObject).onClick = ClickBtnHistory;
                if (item != null)
                    t.gameObject.GetComponentInChildren<UILabel>().text = HRLanguageManager.GetTextByKey("TEXT58");
            }
            else if (t.name == "MapName")
            {
                t.gameObject.GetComponent<UILabel>().text = item.mapName + "@" + item.author;
            }
            else if (t.name == "MapTime")
            {
                string time = item.lastTime;
                t.gameObject.GetComponent<UILabel>().text = time;
            }
            else if (t.name == "MapScore")
            {
                string score = string.Empty;
                if (item.score >= 0)
                {
                    // Truncates rather than rounds: 4.78 × 10 = 47.8, cast to 47, divided by 10
                    // gives 4.7.
                    float sc = ((int)(item.score * 10)) / 10.0f;
                    score = sc.ToString();
                }
                t.gameObject.GetComponent<UILabel>().text = score;
            }
            else if (t.name == "MapContent")
            {
                string down = item.down.ToString();
                t.gameObject.GetComponent<UILabel>().text = down;
            }
            else if (t.name == "BtnCollect")
            {
                UIEventListener.Get(t.gameObject).onClick = ClickBtnHistory;
                // A history row hides the heart (alpha 0) if the map is already collected and
                // otherwise shows a grey one. A collection row always shows the full "heart".
                if (type)
                {
                    Dictionary<int, UserGameMapInfo> c_dic = SelfMapUtil.GetInstance().getCollectionMapInfo();
                    if (c_dic.ContainsKey(item.mapId))
                    {
                        t.GetComponent<UISprite>().alpha = 0;
                    }
                    else
                    {
                        t.GetComponent<UISprite>().alpha = 1;
                    }
                    t.GetComponent<UISprite>().spriteName = "heartgrey";
                }
                else
                {
                    t.GetComponent<UISprite>().alpha = 1;
                    t.GetComponent<UISprite>().spriteName = "heart";
                }
            }
        }
        if (type)
        {
            HList.Add(go);
        }
        else
        {
            CList.Add(go);
            CMapList.Add(item);
        }
    }

    /// <summary>
    /// Result 0 means success. "dt" carries the total row count across all pages, and ext holds the
    /// rows of this page.
    /// </summary>
    private void ReturnGetMenu(Notification ev) {
        ResultData data = (ResultData)ev.data;
        if (data.Result == 0)
        {
            Dictionary<int, Dictionary<string, string>> ext;
            Dictionary<string, string> dic = PublicFunction.DecodeJson(data.JsonData, out ext);
            // int.Parse throws if "dt" is missing or not a number.
            int countNum = int.Parse(dic["dt"]);
            // Ceiling division by PageNum (5): 10 rows give 2 pages and 12 rows give 3. With 0
            // rows MaxPgae becomes 0, so the label reads "1/0" and Down is hidden.
            if (countNum % PageNum == 0)
            {
                MaxPgae = countNum / PageNum;
            }
            else {
                MaxPgae = countNum / PageNum + 1;
            }
            refreshPage();
            foreach (Dictionary<string, string> e in ext.Values)
            {
                MapItem item = new MapItem();
                item.id = PublicFunction.GetIntFromDic(e, "id");
                item.mapName = PublicFunction.GetStringFromDic(e, "mapName");
                item.mapId = PublicFunction.GetIntFromDic(e, "mapId");
                item.author = PublicFunction.GetStringFromDic(e, "author");
                item.rewardType = PublicFunction.GetIntFromDic(e, "rewardType");
                item.rewardNum = PublicFunction.GetIntFromDic(e, "rewardNum");
                item.demandType = PublicFunction.GetIntFromDic(e, "demandType");
                item.demandNum = PublicFunction.GetIntFromDic(e, "demandNum");
                item.down = PublicFunction.GetIntFromDic(e, "down");
                item.score = PublicFunction.GetFloatFromDic(e, "score");
                item.num = PublicFunction.GetIntFromDic(e, "num");
                item.lastTime = PublicFunction.GetStringFromDic(e, "lastTime");
                // Rows are skipped if their id is already listed. MenuList was cleared when the
                // request was sent, so this only drops repeats within one reply.
                if (!menuFind(item.id))
                {
                    MenuList.Add(item);
                }
                // Registers the map name under mapId × 10, the same key formula used for chapter
                // ids when a map is entered. Existing keys are overwritten, because Add would
                // throw on them.
                if (PublicXml.XMLUtil.GetInstance().Map_XML2.ContainsKey(item.mapId * 10))
                {
                    PublicXml.WorldMapInfo info = new PublicXml.WorldMapInfo();
                    info.c_Name = item.mapName;
                    info.e_Name = item.mapName;
                    info.copyID = item.mapId * 10;
                    PublicXml.XMLUtil.GetInstance().Map_XML2[item.mapId * 10] = info;
                }
                else
                {
                    PublicXml.WorldMapInfo info = new PublicXml.WorldMapInfo();
                    info.c_Name = item.mapName;
                    info.e_Name = item.mapName;
                    info.copyID = item.mapId * 10;
                    PublicXml.XMLUtil.GetInstance().Map_XML2.Add(item.mapId * 10, info);
                }
            }
        }
        else
        {
            Debug.Log("无数据");
        }
        // The loading overlay closes on both success and failure. Rows are redrawn only when the
        // request was tagged "ShowMenu", and clearing down re-enables the buttons.
        SceneManage.GetInstance().m_UIPanelCombat.CloseLoading();
        if (returnMsg.Equals("ShowMenu"))
        {
            ShowMenu();
        }
        down = false;
    }

    /// <summary>
    /// Linear scan of MenuList by row id.
    /// </summary>
    public bool menuFind(int id)
    {
        for (int i = 0; i < MenuList.Count; i++)
        {
            if (id == MenuList[i].id)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Uses whatever FindType is currently selected.
    /// </summary>
    public void sendMsgGetMenu(string returnmsg)
    {
        sendMsgGetMenu(returnmsg, FindType);
    }

    /// <summary>
    /// Opens the loading overlay, sets down so repeat clicks are ignored, and clears MenuList so
    /// the reply replaces the old rows rather than merging with them.
    /// </summary>
    public void sendMsgGetMenu(string returnmsg, int type) {
        SceneManage.GetInstance().m_UIPanelCombat.OpenLoading(false);
        down = true;
        returnMsg = returnmsg;
        MenuList.Clear();
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("a", SceneManage.GetInstance().m_Login.AccountID.ToString());
        // Offset of the first row for the requested page: page 3 with 5 per page starts at 10.
        int reduceNum = (curPage - 1) * PageNum;
        // Guards against a curPage of 0 or below, which would give a negative offset.
        if (reduceNum < 0)
        {
            reduceNum = 0;
        }
        dic.Add("x", reduceNum.ToString());
        dic.Add("y", PageNum.ToString());
        dic.Add("c", type.ToString());
        string jsonMsg = PublicFunction.TransToJson(dic);

        ComMsg cMsg = MsgUtils.NewComMsg(SERVERMESSAGE.G_USER_CHAPTER_LIST, "ReturnGetMenu", jsonMsg);
        ClientHandler.getInstance().SendMessageData(cMsg);
    }

    /// <summary>
    /// Sends the server map id and the account id. ReturnCancelShare rebuilds the creations view on
    /// success.
    /// </summary>
    public void sendCancelShare(string returnmsg, int mapid)
    {
        SceneManage.GetInstance().m_UIPanelCombat.OpenLoading();
        returnMsg = returnmsg;
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("a", mapid.ToString());
        dic.Add("b", SelfMapUtil.GetInstance().AccountID.ToString());
        string jsonMsg = PublicFunction.TransToJson(dic);
        ComMsg cMsg = MsgUtils.NewComMsg(SERVERMESSAGE.G_USER_MAPINFO_DELETE, "ReturnCancelShare", jsonMsg);
        ClientHandler.getInstance().SendMessageData(cMsg);
    }

    /// <summary>
    /// On success the whole creations view is rebuilt, which re-fetches server copies so the
    /// removed map no longer overlays its slot.
    /// </summary>
    private void ReturnCancelShare(Notification ev)
    {
        ResultData data = (ResultData)ev.data;
        if (data.Result == 0)
        {
            Debug.Log("ReturnCancelShare");
            OnClickBtn1();
        }
        SceneManage.GetInstance().m_UIPanelCombat.CloseLoading();
    }

    /// <summary>
    /// Looks up the server map id of the slot stored in chooseID from the last creations click,
    /// then sends a share-cancel request for it with an empty tag.
    /// </summary>
    private void ReturnDownCreate(Notification ev)
    {
        Debug.Log("ReturnDownCreate");
        int mapid = SelfMapCenter.GetInstance().getMapid(chooseID);
        sendCancelShare(string.Empty, mapid);
    }

    /// <summary>
    /// Stops the getId polling and shows an error. ReturnHaveMap posts this notification when the
    /// server does not have the map.
    /// </summary>
    private void ReturnDownMapError(Notification ev)
    {
        Debug.Log("ReturnDownMapError");
        SceneManage.GetInstance().m_UIPanelCombat.CloseLoading();
        CancelInvoke("getId");
        SceneManage.GetInstance().m_UIPanelCombat.ShowText(HRLanguageManager.GetTextByKey("GTEXT104"), 0);
    }

    /// <summary>
    /// Sends no tag and opens no loading overlay. The callers in ClickBtn and ClickBtnHistory open
    /// the overlay and set curId first.
    /// </summary>
    public void sendMsgGetHaveMap(int mapid)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("a", mapid.ToString());
        string jsonMsg = PublicFunction.TransToJson(dic);
        ComMsg cMsg = MsgUtils.NewComMsg(SERVERMESSAGE.G_USER_MAPINFO_MAPID, "ReturnHaveMap", jsonMsg);
        ClientHandler.getInstance().SendMessageData(cMsg);
    }

    /// <summary>
    /// On success it starts downloading curId and polls until the map is loaded. On failure it
    /// posts the error notification, which closes the overlay.
    /// </summary>
    private void ReturnHaveMap(Notification ev)
    {
        ResultData data = (ResultData)ev.data;
        if (data.Result == 0)
        {
            Debug.Log("ReturnHaveMap --- 有");
            ClientMapCenter.GetInstance().DownPlayerMap(curId, "playermap");
            WaitMap(curId);
        }
        else
        {
            Debug.Log("ReturnHaveMap --- 没有");
            NotificationCenter.DefaultCenter().PostNotification(null, "ReturnDownMapError", null);
        }
    }

    /// <summary>
    /// "self" asks for the player's own published maps by account name. "find" asks for maps by the
    /// author text. Any other tag clears neither list.
    /// </summary>
    public void sendMsgGetCreateMap(string returnmsg, string username) {
        if (returnmsg.Equals("self"))
        {
            CreateMapInfo.Clear();
        }
        else if (returnmsg.Equals("find"))
        {
            MenuList.Clear();
        }
        SceneManage.GetInstance().m_UIPanelCombat.OpenLoading(false);
        returnMsg = returnmsg;
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("a", username);
        string jsonMsg = PublicFunction.TransToJson(dic);

        ComMsg cMsg = MsgUtils.NewComMsg(SERVERMESSAGE.G_USER_MAPINFO_LIST, "ReturnGetCreateMap", jsonMsg);
        ClientHandler.getInstance().SendMessageData(cMsg);
    }

    /// <summary>
    /// Replies that arrive while the list view is hidden are dropped here, before any parsing or
    /// CloseLoading runs.
    /// </summary>
    private void ReturnGetCreateMap(Notification ev) {
        if (!Tabel.activeSelf) 
            return;
        ResultData data = (ResultData)ev.data;
        if (data.Result == 0)
        {
            Dictionary<int, Dictionary<string, string>> ext;
            Dictionary<string, string> dic = PublicFunction.DecodeJson(data.JsonData, out ext);
            // Search results come as a single unpaged set, so the paging controls are hidden.
            if (returnMsg.Equals("find"))
            {
                BtnPageUp.SetActive(false);
                BtnPageDown.SetActive(false);
                curPageLabel.gameObject.SetActive(false);
            }
            foreach (Dictionary<string, string> e in ext.Values)
            {
                MapItem item = new MapItem();
                item.id = PublicFunction.GetIntFromDic(e, "id");
                item.mapName = PublicFunction.GetStringFromDic(e, "mapName");
                item.mapId = PublicFunction.GetIntFromDic(e, "mapId");
                item.author = PublicFunction.GetStringFromDic(e, "author");
                item.rewardType = PublicFunction.GetIntFromDic(e, "rewardType");
                item.rewardNum = PublicFunction.GetIntFromDic(e, "rewardNum");
                item.demandType = PublicFunction.GetIntFromDic(e, "demandType");
                item.demandNum = PublicFunction.GetIntFromDic(e, "demandNum");
                item.down = PublicFunction.GetIntFromDic(e, "down");
                item.score = PublicFunction.GetFloatFromDic(e, "score");
                item.num = PublicFunction.GetIntFromDic(e, "num");
                item.lastTime = PublicFunction.GetStringFromDic(e, "lastTime");
                // Own maps only feed CreateMapInfo. Search rows also register their names in
                // Map_XML2, as ReturnGetMenu does.
                if (returnMsg.Equals("self"))
                {
                    CreateMapInfo.Add(item);
                }
                else {
                    if (!menuFind(item.id))
                    {
                        MenuList.Add(item);
                    }
                    if (PublicXml.XMLUtil.GetInstance().Map_XML2.ContainsKey(item.mapId * 10))
                    {
                        PublicXml.WorldMapInfo info = new PublicXml.WorldMapInfo();
                        info.c_Name = item.mapName;
                        info.e_Name = item.mapName;
                        info.copyID = item.mapId * 10;
                        PublicXml.XMLUtil.GetInstance().Map_XML2[item.mapId * 10] = info;
                    }
                    else
                    {
                        PublicXml.WorldMapInfo info = new PublicXml.WorldMapInfo();
                        info.c_Name = item.mapName;
                        info.e_Name = item.mapName;
                        info.copyID = item.mapId * 10;
                        PublicXml.XMLUtil.GetInstance().Map_XML2.Add(item.mapId * 10, info);
                    }
                }
            }
        }
        // Rendering runs even when Result is not 0. Then "self" overlays nothing new, and "find"
        // draws the empty MenuList that the send cleared.
        if (returnMsg.Equals("self"))
        {
            refreshCreatMap();
        }
        else if (returnMsg.Equals("find"))
        {
            ShowMenu();
        }
        SceneManage.GetInstance().m_UIPanelCombat.CloseLoading();
    }

    /// <summary>
    /// Skipped when the panel scene is closed. Row index 0 sits at the template position and each
    /// later row is 80 units lower.
    /// </summary>
    private void CloneItem(MapItem item, int index) {


        if (SceneManage.GetInstance().GetScene("PanelMapMenu") == null) {
            return;
        }

        GameObject go = Instantiate(mItem) as GameObject;
        go.SetActive(true);

        go.transform.parent = mItem.transform.parent;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = mItem.transform.localPosition - new Vector3(0, 80, 0) * index;

        go.name = index.ToString();

        Transform[] transforms = go.GetComponentsInChildren<Transform>();
        foreach (Transform t in transforms) {
            if (t.name == "BtnEnter") {
                UIEventListener.Get(t.gameObject).onClick = ClickBtn;
                if (item != null)
                    t.gameObject.GetComponentInChildren<UILabel>().text = HRLanguageManager.GetTextByKey("TEXT58");
            }
            else if (t.name == "MapName")
            {
                t.gameObject.GetComponent<UILabel>().text = item.mapName + "@" + item.author;
                // An author of "-" drops the "@author" suffix from the row.
                if (item.author == "-")
                    t.gameObject.GetComponent<UILabel>().text = item.mapName;
            }
            else if (t.name == "MapTime")
            {
                string time = item.lastTime;
                t.gameObject.GetComponent<UILabel>().text = time;
            }
            else if (t.name == "MapScore")
            {
                string score = string.Empty;
                if (item.score >= 0)
                {
                    float sc = ((int)(item.score * 10)) / 10.0f;
                    score = sc.ToString();
                }
                else {
                    score = "-";
                }
                t.gameObject.GetComponent<UILabel>().text = score;
            }
            else if (t.name == "BtnCollect")
            {
                // Network rows have no collect button, so it is made invisible.
                t.GetComponent<UISprite>().alpha = 0;
            }
            else if (t.name == "MapContent") {
                string down = item.down.ToString();
                if(item.down < 0)
                    down = "-";
                t.gameObject.GetComponent<UILabel>().text = down;
            }
        }
    }

    /// <summary>
    /// A slot with no saved data, or with havemap other than 1, is drawn as empty: the enter label
    /// uses TEXT59 and the other labels use TEXT60. ShowMenu0 always passes null for map, so saved
    /// slots show GTEXT96 for score and downloads until refreshCreatMap overwrites them.
    /// </summary>
    private void CloneItem0(UserGameMapInfo item, int index, MapItem map)
    {
        if (SceneManage.GetInstance().GetScene("PanelMapMenu") == null)
        {
            return;
        }

        GameObject go = Instantiate(mItem0) as GameObject;
        go.SetActive(true);

        go.transform.parent = mItem.transform.parent;
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = mItem.transform.localPosition - new Vector3(0, 80, 0) * (index - 1);

        go.name = index.ToString();

        Transform[] transforms = go.GetComponentsInChildren<Transform>();
        foreach (Transform t in transforms)
        {
            if (t.name == "BtnEnter")
            {
                UIEventListener.Get(t.gameObject).onClick = ClickBtn0;
                if (item != null && item.havemap == 1)
                    t.gameObject.GetComponentInChildren<UILabel>().text = HRLanguageManager.GetTextByKey("TEXT58");
                else
                    t.gameObject.GetComponentInChildren<UILabel>().text = HRLanguageManager.GetTextByKey("TEXT59");
                    
            }
            else if (t.name == "MapName")
            {
                if (item != null && item.havemap == 1)
                    t.gameObject.GetComponent<UILabel>().text = item.mapName;
                else
                    t.gameObject.GetComponent<UILabel>().text = HRLanguageManager.GetTextByKey("TEXT60");
                // Local slots register their names under their slot id × 10, unlike the server
                // lists, which use mapId × 10.
                if (item != null && PublicXml.XMLUtil.GetInstance().Map_XML2.ContainsKey(item.id * 10))
                {
                    PublicXml.WorldMapInfo info = new PublicXml.WorldMapInfo();
                    info.c_Name = item.mapName;
                    info.e_Name = item.mapName;
                    info.copyID = item.id * 10;
                    PublicXml.XMLUtil.GetInstance().Map_XML2[item.id * 10] = info;
                }
                else if(item != null)
                {
                    PublicXml.WorldMapInfo info = new PublicXml.WorldMapInfo();
                    info.c_Name = item.mapName;
                    info.e_Name = item.mapName;
                    info.copyID = item.id * 10;
                    PublicXml.XMLUtil.GetInstance().Map_XML2.Add(item.id * 10, info);
                }
            }
            else if (t.name == "MapTime")
            {
                if (item != null && item.havemap == 1)
                {
                    t.gameObject.GetComponent<UILabel>().text = item.lastTime;
                }
                else
                {
                    t.gameObject.GetComponent<UILabel>().text = HRLanguageManager.GetTextByKey("TEXT60");
                }
            }
            else if (t.name == "MapScore")
            {
                if (item != null && item.havemap == 1)
                {
                    if (map != null)
                    {
                        string score = string.Empty;
                        if (map.score >= 0)
                        {
                            float sc = ((int)(map.score * 10)) / 10.0f;
                            score = sc.ToString();
                        }
                        t.gameObject.GetComponent<UILabel>().text = score;
                    }
                    else
                    {
                        string score = HRLanguageManager.GetTextByKey("GTEXT96");
                        t.gameObject.GetComponent<UILabel>().text = score;
                    }
                }
                else 
                {
                    
                    t.gameObject.GetComponent<UILabel>().text = HRLanguageManager.GetTextByKey("TEXT60");
                }
            }
            else if (t.name == "MapContent")
            {
                if (item != null && item.havemap == 1)
                {
                    if (map != null)
                    {
                        string down = item.down.ToString();
                        t.gameObject.GetComponent<UILabel>().text = down;
                    }
                    else
                    {
                        string down = HRLanguageManager.GetTextByKey("GTEXT96");
                        t.gameObject.GetComponent<UILabel>().text = down;
                    }
                }
                else
                {
                    t.gameObject.GetComponent<UILabel>().text = HRLanguageManager.GetTextByKey("TEXT60");
                }
            }
            else if (t.name == "BtnCollect")
            {
                t.GetComponent<UISprite>().alpha = 0;
            }
        }
        // Add throws if this slot index is already present, so ShowMenu0 must clear the dictionary
        // before rebuilding.
        CloneItem0List.Add(index, go);
    }

    /// <summary>
    /// Overlays each server copy onto its local slot row. The slot is mapId % 100, so mapId 123405
    /// maps to slot 5. The dictionary indexer throws if no row was built for that slot.
    /// </summary>
    private void refreshCreatMap()
    {
        Right0.transform.localPosition = new Vector3(0, Right0.transform.localPosition.y, Right0.transform.localPosition.z);
        foreach (MapItem item in CreateMapInfo)
        {
            int mapIndex = item.mapId % 100;
            GameObject go = CloneItem0List[mapIndex];
            Transform[] transforms = go.GetComponentsInChildren<Transform>();
            foreach (Transform t in transforms)
            {
                if (t.name == "MapScore")
                {
                    string score = string.Empty;
                    if (item.score >= 0)
                    {
                        float sc = ((int)(item.score * 10)) / 10.0f;
                        score = sc.ToString();
                    }
                    t.gameObject.GetComponent<UILabel>().text = score;
                }
                else if (t.name == "MapContent")
                {
                    string down = item.down.ToString();
                    t.gameObject.GetComponent<UILabel>().text = down;
                }
                else if (t.name == "BtnEnter")
                {
                    // The GTEXT99 label set here is what ClickBtn0 compares against to recognise a
                    // published slot and offer to unpublish it.
                    UIEventListener.Get(t.gameObject).onClick = ClickBtn0;
                    if (item != null)
                        t.gameObject.GetComponentInChildren<UILabel>().text = HRLanguageManager.GetTextByKey("GTEXT99");
                }
                else if (t.name == "MapName")
                {
                    if (item != null)
                    {
                        t.gameObject.GetComponent<UILabel>().text = item.mapName;
                    }
                }
                else if (t.name == "MapTime")
                {
                    if(item != null)
                        t.gameObject.GetComponent<UILabel>().text = item.lastTime;
                }
            }
        }
    }
    /// <summary>
    /// accountId is set to -1 and havemap is left at its default. ShelfMap sets havemap itself
    /// after converting.
    /// </summary>
    UserGameMapInfo MapItem2UserGameMapInfo(MapItem map)
    {
        return new UserGameMapInfo()
        {
            demandNum = map.demandNum,
            demandType = map.demandType,
            down = map.down,
            id = map.id,
            lastTime = map.lastTime,
            mapId = map.mapId,
            mapName = map.mapName,
            num = map.num,
            rewardNum = map.rewardNum,
            rewardType = map.rewardType,
            score = map.score,
            author = map.author,
            accountId = -1,
        };
    }
    MapItem UserGameMapInfo2MapItem(UserGameMapInfo map)
    {
        return new MapItem()
        {
            demandNum = map.demandNum,
            demandType = map.demandType,
            down = map.down,
            id = map.id,
            lastTime = map.lastTime,
            mapId = map.mapId,
            mapName = map.mapName,
            num = map.num,
            rewardNum = map.rewardNum,
            rewardType = map.rewardType,
            score = (float)map.score,
            author = map.author,
        };
    }

    /// <summary>
    /// Central click dispatcher for panel buttons, keyed by the clicked object's name.
    /// </summary>
    private void ClickBtn(GameObject go) {

        if (go.name == "btnBack") {
            HRMusicManager.GetInstance().PlayVoice("Cancel");
            // At the top menu, Back closes the panel. From any list view, it returns to the top
            // menu, with the logo's alpha set to 1/255.
            if (curBtnType == 0)
            {
                CloseMenu();
            }
            else
            {
                Logo.GetComponent<UISprite>().alpha = 1 / 255.0f;
                MenuType(false);
                refreshPage(false);
                curBtnType = 0;
            }
        }
        else if (go.name == "BtnEnter") {
            HRMusicManager.GetInstance().PlayVoice("Click");
            // The parent row's name is its MenuList index, as set by CloneItem. int.Parse throws
            // if a non-network row reaches here.
            int index = int.Parse(go.transform.parent.gameObject.name);
            MapItem item = MenuList[index];
            
            int mapid = MenuList[index].mapId;
            int mapChapterId = mapid * 10;
            // Drops the cached chapter (mapId × 10) and map entries so that getId only succeeds
            // once the new download has filled them again.
            PublicXml.XMLUtil.GetInstance().Chapter_XML0.Remove(mapChapterId);
            PublicXml.XMLUtil.GetInstance().Map_XML.Remove(mapid);
            curId = MenuList[index].mapId;
            SceneManage.GetInstance().m_UIPanelCombat.OpenLoading();
            sendMsgGetHaveMap(curId);
            PublicXml.XMLUtil.GetInstance().MapItem0 = item;
            UserGameMapInfo userMap = MapItem2UserGameMapInfo(item);
            // Only map ids above 100000 are added to history and reported as downloaded.
            if (userMap.mapId > 100000)
            {
                SelfMapUtil.GetInstance().addHistoryMapInfo(userMap);
                SelfMapCenter.GetInstance().SendMapDownNum(userMap.mapId);
            }
        } else if (go.name == "Btn1") {
            HRMusicManager.GetInstance().PlayVoice("Click");
            if (down)
                return;
            OnClickBtn1();
        } else if (go.name == "Btn2") {
            HRMusicManager.GetInstance().PlayVoice("Click");
            if (down)
                return;
            OnClickBtn2();
        } else if (go.name == "Btn3") {
            HRMusicManager.GetInstance().PlayVoice("Click");
            if (down)
                return;
            OnClickBtn3();
        } else if (go.name == "Btn4") {
            HRMusicManager.GetInstance().PlayVoice("Click");
            if (down)
                return;
            OnClickBtn4();
        }else if (go.name == "BtnFind")
        {
            HRMusicManager.GetInstance().PlayVoice("Click");
            if (down)
                return;
            OnClickBtnFind();
        }
        else if (go.name == "BtnPageUp")
        {
            HRMusicManager.GetInstance().PlayVoice("Click");
            if (down)
                return;
            // Page Up does not go below 1, but it still sends a request for page 1.
            if (curPage > 1)
            {
                curPage--;
            }
            sendMsgGetMenu("ShowMenu", FindType);
        }
        else if (go.name == "BtnPageDown")
        {
            HRMusicManager.GetInstance().PlayVoice("Click");
            if (down)
                return;
            // Page Down is not bounded here. refreshPage hides the button on the last page
            // instead.
            curPage++;
            sendMsgGetMenu("ShowMenu", FindType);
        }
        else if (go.name == "BtnFindType1")
        {
            HRMusicManager.GetInstance().PlayVoice("Click");
            if (down)
                return;
            // Changing the filter restarts at page 1, updates the highlight, then re-requests.
            curPage = 1;
            FindType = 0;
            refreshPage(true);
            sendMsgGetMenu("ShowMenu", FindType);
        }
        else if (go.name == "BtnFindType2")
        {
            HRMusicManager.GetInstance().PlayVoice("Click");
            if (down)
                return;
            curPage = 1;
            FindType = 1;
            refreshPage(true);
            sendMsgGetMenu("ShowMenu", FindType);
        }
        else if (go.name == "BtnFindType3")
        {
            HRMusicManager.GetInstance().PlayVoice("Click");
            if (down)
                return;
            curPage = 1;
            FindType = 2;
            refreshPage(true);
            sendMsgGetMenu("ShowMenu", FindType);
        }
        else if (go.name == "btnPlay")
        {
            HRMusicManager.GetInstance().PlayVoice("Click");
            PublicXml.XMLUtil.GetInstance().ChooseID = chooseID;
            // Starts the chosen slot's map under chapter id chooseID × 10, then closes this panel.
            SceneManage.GetInstance().InitNew(chooseID * 10, ServerManage.play.chapterId, true);
            CloseMenu();
            PublicXml.XMLUtil.GetInstance().IsEdit = true;
            SceneManage.GetInstance().m_SettingUI.OpenSetting(false);
        }
        else if (go.name == "btnEdit")
        {
            HRMusicManager.GetInstance().PlayVoice("Click");
            PublicXml.XMLUtil.GetInstance().ChooseID = chooseID;
            PublicXml.XMLUtil.GetInstance().IsEdit = true;
            Application.LoadLevel("PhoneMap");
            SceneManage.GetInstance().m_UIPanelCombat.ShowText(HRLanguageManager.GetTextByKey("TEXT56"), 0);
        }
        else if (go.name == "btnShare")
        {
            HRMusicManager.GetInstance().PlayVoice("Click");
            // Opens a confirmation whose callback name is the BtnClickedShare notification
            // registered in RegistNotification. btnDelete below does the same with
            // BtnClickedDelete.
            SceneManage.GetInstance().m_UIPanelCombat.ShowInfo(HRLanguageManager.GetTextByKey("TEXT75"), "BtnClickedShare");
        }
        else if (go.name == "btnDelete")
        {
            HRMusicManager.GetInstance().PlayVoice("Click");
            SceneManage.GetInstance().m_UIPanelCombat.ShowInfo(HRLanguageManager.GetTextByKey("TEXT74"), "BtnClickedDelete");
        }
        else if(go.name == "btnReturn")
        {
            HRMusicManager.GetInstance().PlayVoice("Cancel");
            closeList();
        }
        else if (go.name == "BtnQ") {
            HRMusicManager.GetInstance().PlayVoice("Click");
            Center.SetActive(false);
        }
        else if (go.name == "BtnC") {
            PublicXml.XMLUtil.GetInstance().IsEdit = true;
            HRMusicManager.GetInstance().PlayVoice("Click");
            // The new map's size is the Sprite 2 size times 5, so a 100 × 60 sprite gives 500 ×
            // 300.
            PublicXml.XMLUtil.GetInstance().mapX = Sprite2.width * 5;
            PublicXml.XMLUtil.GetInstance().mapY = Sprite2.height * 5;
            PublicXml.XMLUtil.GetInstance().ChooseID = chooseID;
            MenuList0 = SelfMapUtil.GetInstance().getUserGameMapInfo();
            // Both branches write a fresh UserGameMapInfo into slot chooseID. The split only
            // avoids Add throwing on an existing key, so any earlier slot data is replaced.
            if (MenuList0.ContainsKey(chooseID))
            {
                MenuList0[chooseID] = new UserGameMapInfo();
                MenuList0[chooseID].id = chooseID;
                MenuList0[chooseID].lenth = Sprite2.width * 5;
                MenuList0[chooseID].width = Sprite2.height * 5;
                MenuList0[chooseID].mapName = HRLanguageManager.GetTextByKey("TEXT57") + chooseID.ToString();
                MenuList0[chooseID].lastTime = StringUtil.GetInstance().getNowTime();
            }
            else
            {
                MenuList0.Add(chooseID, new UserGameMapInfo());
                MenuList0[chooseID].id = chooseID;
                MenuList0[chooseID].lenth = Sprite2.width * 5;
                MenuList0[chooseID].width = Sprite2.height * 5;
                MenuList0[chooseID].mapName = HRLanguageManager.GetTextByKey("TEXT57") + chooseID.ToString();
                MenuList0[chooseID].lastTime = StringUtil.GetInstance().getNowTime();
            }
            // The slot is saved before the editor scene loads, so the new entry is already in
            // local storage.
            SelfMapUtil.GetInstance().save();
            Application.LoadLevel("PhoneMap");
        }
    }

    /// <summary>
    /// Runs after the share is confirmed and publishes the chosen slot's map.
    /// </summary>
    private void BtnClickedShare()
    {
        PublicXml.XMLUtil.GetInstance().ChooseID = chooseID;
        SelfMapCenter.GetInstance().PublicMap(chooseID);
    }
    private void returnShare()
    { 
        closeList();
    }

    /// <summary>
    /// Deletes the local slot, redraws the slots, then returns to the list, which also re-fetches
    /// the server copies.
    /// </summary>
    private void BtnClickedDelete()
    {
        PublicXml.XMLUtil.GetInstance().ChooseID = chooseID;
        SelfMapUtil.GetInstance().delUserGameMapInfo(chooseID);
        ShowMenu0();
        closeList();
    }

    /// <summary>
    /// Leaves the slot action group and goes back to the creations list. It also re-requests "self"
    /// so the server overlay is refreshed.
    /// </summary>
    private void closeList()
    {
        Logo.SetActive(false);
        sendMsgGetCreateMap("self", PlayerPrefs.GetString("SaveAccount", string.Empty));
        btnBack.SetActive(true);
        Tabel.SetActive(true);
        GroupEffect(Group, false, 0);
        Group.SetActive(false);
    }
    
    /// <summary>
    /// The parent row's name is the mapId, as set by CloneItemHistory.
    /// </summary>
    private void ClickBtnHistory(GameObject go) {
        HRMusicManager.GetInstance().PlayVoice("Click");
        if (go.name == "BtnEnter") {
            HRMusicManager.GetInstance().PlayVoice("Click");
            int mapid = int.Parse(go.transform.parent.gameObject.name);
            int mapChapterId = mapid * 10;
            PublicXml.XMLUtil.GetInstance().Chapter_XML0.Remove(mapChapterId);
            PublicXml.XMLUtil.GetInstance().Map_XML.Remove(mapid);
            curId = mapid;
            SceneManage.GetInstance().m_UIPanelCombat.OpenLoading();
            sendMsgGetHaveMap(curId);
            // Same load sequence as the BtnEnter branch of ClickBtn, except that the download
            // count is always sent.
            SelfMapCenter.GetInstance().SendMapDownNum(mapid);
            
            Dictionary<int, UserGameMapInfo> cMenuList = SelfMapUtil.GetInstance().getCollectionMapInfo();
            Dictionary<int, UserGameMapInfo> hMenuList = SelfMapUtil.GetInstance().getHistoryMapInfo();
            // MapItem0 is taken from the collection first, then from a scan of history values by
            // mapId.
            if (cMenuList.ContainsKey(mapid))
            {
                MapItem MapItem0 = UserGameMapInfo2MapItem(cMenuList[mapid]);
                PublicXml.XMLUtil.GetInstance().MapItem0 = MapItem0;
            }
            else {
                foreach (UserGameMapInfo h in hMenuList.Values)
                {
                    if (h.mapId == mapid)
                    {
                        MapItem MapItem0 = UserGameMapInfo2MapItem(h);
                        PublicXml.XMLUtil.GetInstance().MapItem0 = MapItem0;
                        break;
                    }
                }
            }
        }
        else if (go.name == "BtnCollect")
        {
            Dictionary<int, UserGameMapInfo> cMenuList = SelfMapUtil.GetInstance().getCollectionMapInfo();
            Dictionary<int, UserGameMapInfo> hMenuList = SelfMapUtil.GetInstance().getHistoryMapInfo();
            int index = int.Parse(go.transform.parent.gameObject.name);
            // Toggles collection: a collected map is removed, and otherwise its data is looked up
            // in history, then in CMapList, and added if found.
            if (cMenuList.ContainsKey(index))
            {
                HRMusicManager.GetInstance().PlayVoice("Cancel");
                SelfMapUtil.GetInstance().delCollectionMapInfo(index);
            }
            else 
            {
                HRMusicManager.GetInstance().PlayVoice("Click");
                UserGameMapInfo point = null;
                foreach (UserGameMapInfo h in hMenuList.Values)
                {
                    if (h.mapId == index)
                    {
                        point = h;
                        break;
                    }
                }
                if (point == null)
                {
                    foreach (UserGameMapInfo c in CMapList)
                    {
                        if (c.mapId == index)
                        {
                            point = c;
                            break;
                        }
                    }
                }
                if (point != null)
                {
                    SelfMapUtil.GetInstance().addCollectionMapInfo(point);
                }
                // Only the add branch rebuilds the list right away, and it rebuilds whichever view
                // curBtnType is on.
                refreshHistory(true);
            }
            // Flips the clicked heart sprite between "heart" and "heartgrey".
            if (go.GetComponent<UISprite>().spriteName == "heart")
                go.GetComponent<UISprite>().spriteName = "heartgrey";
            else
                go.GetComponent<UISprite>().spriteName = "heart";
        }
    }

    /// <summary>
    /// curBtnType decides which list is rebuilt: 3 rebuilds history and 4 rebuilds collection.
    /// Other values do nothing.
    /// </summary>
    private void refreshHistory(bool type)
    {
        if (curBtnType == 3)
        {
            ShowHistoryMenu(true);
        }
        else if (curBtnType == 4)
        {
            ShowHistoryMenu(false);
        }
    }

    /// <summary>
    /// Runs after the unpublish is confirmed. It copies the server entry for slot chooseID into
    /// local storage, with id and mapId both set to the slot number and havemap set to 1, then
    /// downloads the server map tagged "create_" plus the slot.
    /// </summary>
    private void ShelfMap()
    {
        int mapid = SelfMapCenter.GetInstance().getMapid(chooseID);
        foreach (MapItem item in CreateMapInfo)
        {
            int mapIndex = item.mapId % 100;
            if (mapIndex == chooseID)
            {
                UserGameMapInfo userMap = MapItem2UserGameMapInfo(item);
                userMap.id = mapIndex;
                userMap.mapId = mapIndex;
                userMap.havemap = 1;
                SelfMapUtil.GetInstance().addUserGameMapInfo(chooseID, userMap);
                break;
            }
        }
        
        ClientMapCenter.GetInstance().DownPlayerMap(mapid, "create_" + chooseID);
    }

    /// <summary>
    /// The row name is the slot id, kept in chooseID for the later Play, Edit, Share, Delete, BtnC
    /// and unpublish actions.
    /// </summary>
    private void ClickBtn0(GameObject go) {
        if (go.name == "BtnEnter") {
            chooseID = int.Parse(go.transform.parent.gameObject.name);
            MenuList0 = SelfMapUtil.GetInstance().getUserGameMapInfo();
            if (MenuList0.ContainsKey(chooseID))
            {
                // A published slot carries the GTEXT99 label from refreshCreatMap. Clicking it
                // asks for confirmation to run ShelfMap.
                if (go.GetComponentInChildren<UILabel>().text == HRLanguageManager.GetTextByKey("GTEXT99"))
                {
                    HRMusicManager.GetInstance().PlayVoice("Cancel");
                    int mapid = SelfMapCenter.GetInstance().getMapid(chooseID);
                    Debug.Log("下架 --- " + mapid);
                    SceneManage.GetInstance().m_UIPanelCombat.ShowInfo(HRLanguageManager.GetTextByKey("GTEXT100"), "ShelfMap", string.Empty);
                    return;
                }
                else
                {
                    HRMusicManager.GetInstance().PlayVoice("Click");
                    // A saved slot with a map opens the action group (play, edit, share, delete)
                    // over a faint logo.
                    if (MenuList0[chooseID] != null && MenuList0[chooseID].havemap == 1)
                    {
                        Logo.SetActive(true);
                        Logo.GetComponent<UISprite>().alpha = 1 / 255.0f;
                        Group.SetActive(true);
                        return;
                    }
                }
            }
            // Reached for an empty or unfilled slot. It shows Center, whose BtnC handler creates a
            // new map in this slot.
            Center.SetActive(true);
        }
    }

    /// <summary>
    /// Adds a TweenPosition if the object lacks one. With duration 0 it jumps straight between x =
    /// 1000 (off screen) and x = 0, keeping y and z.
    /// </summary>
    private void GroupEffect(GameObject obj, bool active, float delay)
    {
        TweenPosition tween = obj.transform.GetComponent<TweenPosition>();
        if (tween == null)
        {
            tween = obj.AddComponent<TweenPosition>();
        }
        if (tween != null)
        {
            if (active)
            {
                tween.from = new Vector3(1000, obj.transform.localPosition.y, obj.transform.localPosition.z);
                tween.to = new Vector3(0, obj.transform.localPosition.y, obj.transform.localPosition.z);
            }
            else
            {
                tween.from = new Vector3(0, obj.transform.localPosition.y, obj.transform.localPosition.z);
                tween.to = new Vector3(1000, obj.transform.localPosition.y, obj.transform.localPosition.z);
            }
            tween.ResetToBeginning();
            tween.duration = 0f;
            tween.enabled = true;
            tween.Play(true);
        }
    }

    public int key = 0;

    /// <summary>
    /// Slot id chosen in ClickBtn0. It is read by Play, Edit, BtnC, share, delete, ShelfMap and
    /// ReturnDownCreate.
    /// </summary>
    public int chooseID;

    /// <summary>
    /// Chapter id is map id × 10, matching the cache keys removed before download.
    /// </summary>
    private void GotoMap(int id) {
        SceneManage.GetInstance().InitNew(id * 10, ServerManage.play.chapterId);
        CloseMenu();
        SceneManage.GetInstance().m_SettingUI.OpenSetting(false);
    }

    /// <summary>
    /// Server map id being entered. It is set on a row click and read by ReturnHaveMap and getId.
    /// </summary>
    private int curId;

    /// <summary>
    /// Number of getId ticks since the last download request.
    /// </summary>
    private int curtime;

    /// <summary>
    /// Polls getId every 0.2 seconds, first after 0.2 seconds, using curId. Polling stops on
    /// success or when ReturnDownMapError cancels it.
    /// </summary>
    private void WaitMap(int id)
    {
        curtime = 0;
        InvokeRepeating("getId", 0.2f, 0.2f);
    }

    private void getId() {
        curtime = curtime + 1;
        // The map counts as ready only when both the chapter (curId × 10) and the map entry exist.
        // Loading closes before GotoMap runs, and the polling is cancelled afterwards.
        if (ClientMapCenter.GetInstance().getChapterByID(curId * 10) != null && ClientMapCenter.GetInstance().getMapByID(curId) != null)
        {
            SceneManage.GetInstance().m_UIPanelCombat.CloseLoading();
            GotoMap(curId);
            CancelInvoke("getId");
        }
        else if (curtime > 50)
        {
            curtime = 0;
            ClientMapCenter.GetInstance().DownPlayerMap(curId, "playermap");
        }

    }


}
