/*
 * Runs two NGUI panels: a clothing shop and a panel that shows a level's three star goals.
 * OpenShop opens the scene, fills clothDic from XMLUtil, then calls InitData, which finds child
 * objects by name, points every button at ClickBtn, builds a grid of ShopItem cells and shows tab
 * 1. The public tager field holds the selected cell; refreshItemShow reads it to slide the detail
 * panel and show state and price, and BtnUse moves a cloth between ClothUtil states 0, 1 and 2.
 * For PanelStar, InitData must run before Open, because Open and play use the objects it caches.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using PublicXml;

/// <summary>
/// Shop panel whose instance is stored in mInstance; the cached objects below are only set after
/// InitData has run.
/// </summary>
public class PanelShop : MonoBehaviour
{
    /// <summary>
    /// Assigned in InitData, not in the constructor, so GetInstance returns null until the shop has
    /// been opened once.
    /// </summary>
    protected static PanelShop mInstance;
    //要穿上的衣服 
    public GameObject tager=null;
    /// <summary>
    /// Template cell: kept hidden and copied for each grid slot; its parent holds the UIScrollView
    /// kept in mSV.
    /// </summary>
    private GameObject mClone;
    private GameObject BtnBag1;
    private GameObject BtnBag2;
    private GameObject BtnBag3;
    private GameObject BtnBag4;
    private GameObject BtnClose;
    private GameObject Role;
    private UILabel RoleName;
    private GameObject mItemShow;
    private GameObject BtnUse;
    private UILabel ItemName;
    private UILabel ItemContent;
    private UISprite SpritePrice;
    private UILabel ItemPrice;
    private UIScrollView mSV;
    /// <summary>
    /// Current tab, from 1 to 4; ClickBtn ignores a click on the tab that is already selected.
    /// </summary>
    public int curBagType =1;
    /// <summary>
    /// Keyed by cloth id; LoadData replaces it with XMLUtil's cloth table, and getClothByType and
    /// refreshItemShow read from it.
    /// </summary>
    public Dictionary<int,cloth> clothDic =new Dictionary<int, cloth>();
    //当前商城面板中的所有服装ui
    private List<ShopItem> allList = new List<ShopItem>();
    public PanelShop() { }

    /// <summary>
    /// Returns whatever InitData last stored, so callers get null before the first InitData.
    /// </summary>
    public static PanelShop GetInstance()
    {
        if (mInstance == null)
        {
		}
        return mInstance;
    }

    public void InitData()
    {
        mInstance = this;
        // Objects are matched by exact name. GetComponentsInChildren with no argument skips
        // inactive objects, so every named child must be active at this point.
        Transform[] transList = this.gameObject.GetComponentsInChildren<Transform>();
        foreach(Transform myTrans in transList)
        {
            if (myTrans.name == "Clone")
            {
                mClone = myTrans.gameObject;
                // The template is hidden so it never shows as a grid cell; the copies are
                // activated one by one.
                mClone.SetActive(false);
                //得到近邻的scrollView
                mSV = mClone.transform.parent.gameObject.GetComponent<UIScrollView>();
            }
            else if (myTrans.name == "BtnBag1")
            {
                BtnBag1 = myTrans.gameObject;
            }
            else if (myTrans.name == "BtnBag2")
            {
                BtnBag2 = myTrans.gameObject;
            }
            else if (myTrans.name == "BtnBag3")
            {
                BtnBag3 = myTrans.gameObject;
            }
            else if (myTrans.name == "BtnBag4")
            {
                BtnBag4 = myTrans.gameObject;
            }
            else if (myTrans.name == "BtnClose")
            {
                BtnClose = myTrans.gameObject;
            }
            else if (myTrans.name == "Role")
            {
                Role = myTrans.gameObject;
            }
            else if (myTrans.name == "RoleName")
            {
                RoleName = myTrans.gameObject.GetComponent<UILabel>();
            }
            else if (myTrans.name == "BtnUse")
            {
                BtnUse = myTrans.gameObject;
            }
            else if (myTrans.name == "ItemName")
            {
                ItemName = myTrans.gameObject.gameObject.GetComponent<UILabel>();
            }
            else if (myTrans.name == "ItemContent")
            {
                ItemContent= myTrans.gameObject.gameObject.GetComponent<UILabel>();
            }
            else if (myTrans.name == "ItemPrice")
            {
                ItemPrice = myTrans.gameObject.gameObject.GetComponent<UILabel>();
            }
            else if (myTrans.name == "SpritePrice")
            {
                SpritePrice = myTrans.gameObject.gameObject.GetComponent<UISprite>();
            }
            else if (myTrans.name == "ItemShow")
            {
                mItemShow = myTrans.gameObject.gameObject;
            }
            else if (myTrans.name == "AllStar")
            {
                // The total star count is written once, when the panel is set up.
                myTrans.gameObject.GetComponent<UILabel>().text = AssessUtil.GetInstance().GetAllStar().ToString();
            }
        }
        // All six buttons share ClickBtn, which works out which one was pressed from the object's
        // name.
        UIEventListener.Get(BtnBag1.gameObject).onClick = ClickBtn;
        UIEventListener.Get(BtnBag2.gameObject).onClick = ClickBtn;
        UIEventListener.Get(BtnBag3.gameObject).onClick = ClickBtn;
        UIEventListener.Get(BtnBag4.gameObject).onClick = ClickBtn;
        UIEventListener.Get(BtnClose.gameObject).onClick = ClickBtn;
        UIEventListener.Get(BtnUse.gameObject).onClick = ClickBtn;
        //这里得到玩家的名称
        RoleName.text = PlayerPrefs.GetString("SaveAccount", string.Empty);
        //隐藏iteNshow面板
        mItemShow.transform.localPosition = new Vector3(mItemShow.transform.localPosition.x, 0, 0);
        // ScollData builds the cells and shows tab 1 before the role model is dressed from the
        // saved clothes.
        ScollData();
        Role.GetComponent<RoleCloth>().ShowCloth();
    }

    public void OpenShop()
    {
        // The scene opens first. LoadData must then fill clothDic before InitData, because
        // InitData's grid building counts clothes by type from it.
        SceneManage.GetInstance().OpenScene("PanelShop", this.gameObject.transform);
        LoadData();
        InitData();
    }

    public void CloseShop()
    {
        // Listeners of "UpdataRole" are told to refresh after the scene closes; no data is sent
        // with the notice.
        SceneManage.GetInstance().CloseScene("PanelShop");
        //这里分发一个刷新的通知
        NotificationCenter.DefaultCenter().PostNotification(this, "UpdataRole", null);
    }

    //得到所有服装的数据
    void LoadData()
    {
        //clothDic 永远存着总的数据
        Dictionary<int, cloth> temp = XMLUtil.GetInstance().Cloth_XML;
        // From here on clothDic holds the object that Cloth_XML returned.
        clothDic = temp;
    }
    //根据type   服装的不同分类 显示不同类型的服装
    List<cloth> getClothByType(int type)
    {
        // Scans every cloth for a matching label. The order follows the dictionary's enumeration,
        // and a type with no clothes gives an empty list.
        List<cloth> typeList = new List<cloth>();

        foreach (cloth tem in clothDic.Values)
        {
            if (tem.label == type)
            {
                typeList.Add(tem);
            }
        }

        return typeList;
    }

    void ScollData()
    {
        // The list is emptied so it holds only the cells made by this call.
        allList.Clear();
        //识别当前的标签类型最长 
        int clothlistlength = 0;
        // Checks types 1 to 4, the same four as the tabs, to size the grid for the longest list.
        for (int i = 1; i < 5; i++)
        {
            int templength = this.getClothByType(i).Count;
            if (templength>clothlistlength)
            {
                clothlistlength=templength;
            }
        }
        //这里先初步创建9个 防止一个面板装不下
        for (int i = 0; i < 9; i++)
        {

            // Cell position example: i = 4 gives column 1 and row 1, so an offset of (120, -110)
            // from the template.
            GameObject item = GameObject.Instantiate(mClone) as GameObject;
            item.SetActive(true);
            item.name = i.ToString();
            item.transform.parent = mClone.transform.parent;
            item.transform.localScale = Vector3.one * 0.9f;
            item.transform.localPosition = mClone.transform.localPosition + new Vector3((i % 3) * 120, -(i / 3) * 110, 0f);
            ShopItem aItem = item.GetComponent<ShopItem>();
            aItem.InitData();
            allList.Add(aItem);
        }
        //大于9时候就要根据长度变成3的整数倍了
        if (clothlistlength > 9)
        {
            // Rounds the length up to a multiple of 3 so the last row is full. For example, 10
            // items give 10 % 3 = 1, so mods becomes 12 and cells 9 to 11 are added. There are
            // always at least 9 cells.
            int mods = clothlistlength;
            if (mods % 3 != 0)
            {
                mods = mods + (3 - mods % 3);
            }
            for (int i = 9; i < mods; i++)
            {

                GameObject item = GameObject.Instantiate(mClone) as GameObject;
                item.SetActive(true);
                item.name = i.ToString();
                item.transform.parent = mClone.transform.parent;
                item.transform.localScale = Vector3.one * 0.9f;
                item.transform.localPosition = mClone.transform.localPosition + new Vector3((i % 3) * 120, -(i / 3) * 110, 0f);
                ShopItem aItem = item.GetComponent<ShopItem>();
                aItem.InitData();
                allList.Add(aItem);
            }
        }


        //默认是显示第一个面板
        ShowData(1);
    }

    /// <summary>
    /// Highlights the chosen tab, hides every cell, fills one cell per cloth of that type, then
    /// pads a partial last row with empty cells. The number of cells made in ScollData keeps every
    /// index used here in range, as long as no type has grown since then.
    /// </summary>
    void ShowData(int type)
    {
        //刷新标题显示
        curBagType = type;
        //记得切换button的图片状态
        BtnBag1.GetComponent<UISprite>().spriteName = "Sprite11";
        BtnBag2.GetComponent<UISprite>().spriteName = "Sprite11";
        BtnBag3.GetComponent<UISprite>().spriteName = "Sprite11";
        BtnBag4.GetComponent<UISprite>().spriteName = "Sprite11";
        // A type outside 1 to 4 leaves all four tabs drawn as unselected.
        switch (curBagType)
        {
            case 1:
                BtnBag1.GetComponent<UISprite>().spriteName = "Sprite2";
                break;
            case 2:
                BtnBag2.GetComponent<UISprite>().spriteName = "Sprite2";
                break;
            case 3:
                BtnBag3.GetComponent<UISprite>().spriteName = "Sprite2";
                break;
            case 4:
                BtnBag4.GetComponent<UISprite>().spriteName = "Sprite2";
                break;
        }
        // Resizes each tab to the size of its new sprite.
        BtnBag1.GetComponent<UISprite>().MakePixelPerfect();
        BtnBag2.GetComponent<UISprite>().MakePixelPerfect();
        BtnBag3.GetComponent<UISprite>().MakePixelPerfect();
        BtnBag4.GetComponent<UISprite>().MakePixelPerfect();
        //重置整个服装面板位置
        mSV.ResetPosition();
        //重置数据
        foreach (ShopItem shopitem in allList)
        {
             // Every cell is cleared and hidden first, so cells left over from a longer tab never
             // show.
             shopitem.refreshData(0);
            shopitem.gameObject.SetActive(false);
        }
        List<cloth> clothList=this.getClothByType(type);

        //刷新当前面板服装数据
        int i = 0;
        // Cell i shows the i-th cloth in the order getClothByType returns them.
        for (i = 0; i < clothList.Count; i++)
        {
            allList[i].gameObject.SetActive(true);
            allList[i].refreshData(clothList[i].id);
        }
        //判断当前面板最大整行的3的倍数  让剩余的面板全部都显示为0
        int currentLength = clothList.Count;
        // Example: 7 clothes gives 7 % 3 = 1, so cells 7 and 8 are shown empty to finish the third
        // row.
        int offsetlength = currentLength % 3;
        if (offsetlength != 0)
        {
            for (int a = 0; a < 3 - offsetlength; a++)
            {
                allList[i].gameObject.SetActive(true);
                //如果id=0  则会自动初始化为null
                allList[i].refreshData(0);
                i++;
            }
        }
    }

    /// <summary>
    /// Moves the detail panel between y = 0 and y = -200. InitData puts it at 0, which the comment
    /// there calls hidden. With a selection it slides to -200 and the labels are filled. Without
    /// one it slides back to 0 and returns.
    /// </summary>
    public void refreshItemShow()
    {
        //选中的衣服变化了时候的处理
        if (tager != null)
        {
            // Each tween starts from the fixed end (0 or -200), not from where the panel is now,
            // so a tween that gets restarted jumps to that end first.
            if (mItemShow.transform.localPosition.y > -200)   
            {
                TweenPosition tp =mItemShow.GetComponent<TweenPosition>();
                if (tp == null)
                {
                    tp = mItemShow.AddComponent<TweenPosition>();
                }
                tp.from = new Vector3(mItemShow.transform.localPosition.x, 0, 0);
                tp.to = new Vector3(mItemShow.transform.localPosition.x, -200, 0);
                tp.ResetToBeginning();
                tp.duration = 0.5f;
                tp.Play();
            }
        }
        //使初始化的时候才发生
        if (tager == null)
        {
            // The threshold is -100, so the panel only slides back when it is at least halfway
            // out.
            if(mItemShow.transform.localPosition.y < -100){
                TweenPosition tp = mItemShow.GetComponent<TweenPosition>();
                if (tp == null)
                {
                    tp = mItemShow.AddComponent<TweenPosition>();
                }
                tp.from = new Vector3(mItemShow.transform.localPosition.x, -200, 0);
                tp.to = new Vector3(mItemShow.transform.localPosition.x, 0, 0);
                tp.ResetToBeginning();
                tp.duration = 0.5f;
                tp.Play();
                return;
            }
        }
        //这样防止调用不了tag
        //确保  死点击关闭的 时候  不会执行下面的代码  
        if (tager == null)
        {
            // Reached with no selection when the panel was already at or above -100; there is
            // nothing to fill in.
            return;
        }
        int tageid = this.tager.GetComponent<ShopItem>().curID;
        // The selected cell's curID must be a key of clothDic, or the indexer throws.
        cloth cfg = clothDic[tageid];
        // Index 1 is the second UISprite in BtnUse's hierarchy; GetComponentsInChildren also
        // counts BtnUse itself if it has one.
        UISprite statesprite = BtnUse.GetComponentsInChildren<UISprite>()[1];
        // States 0, 1 and 2 choose the unlock, Take and Unload labels. Any other value keeps the
        // sprite from before.
        if (ClothUtil.GetInstance().GetclothStateByid(tageid) == 0)
        {
            statesprite.spriteName = ServerManage.SpriteLanguageFix("unlock");
        }
        else if (ClothUtil.GetInstance().GetclothStateByid(tageid) == 1)
        {
            statesprite.spriteName = ServerManage.SpriteLanguageFix("Take");
        }
        else if (ClothUtil.GetInstance().GetclothStateByid(tageid) == 2)
        {
            statesprite.spriteName = ServerManage.SpriteLanguageFix("Unload");
        }
        statesprite.MakePixelPerfect();

        ItemName.text = cfg.name;
        ItemContent.text = cfg.describe;

        // Currency type 2 uses Sprite9 and type 1 uses the star, scaled to 0.4. Any other type
        // keeps the previous icon.
        if (cfg.currencytype == 2)
        {
            SpritePrice.spriteName = "Sprite9";
            SpritePrice.MakePixelPerfect();
        }
        else if (cfg.currencytype == 1)
        {
            SpritePrice.spriteName = "star2";
            SpritePrice.MakePixelPerfect();
            SpritePrice.gameObject.transform.localScale = Vector3.one * 0.4f;
        }

        ItemPrice.text = cfg.currencynum.ToString();

    }

    void Update() { }


    /// <summary>
    /// The four tab branches work the same way. ShowData redraws the grid, then tager is cleared
    /// before refreshItemShow, so refreshItemShow takes its no-selection path and slides the detail
    /// panel back.
    /// </summary>
    void ClickBtn(GameObject go)
    {
        if (go.name == "BtnBag1")
        {
            if (curBagType == 1)
            {
                return;
            }
            ShowData(1);
            //清理掉以前的用于初始化 
            tager = null;
            //切换ScollView  刷新衣服数据显示
            refreshItemShow();
            HRMusicManager.GetInstance().PlayVoice("Click");
        }
        else if (go.name == "BtnBag2")
        {
            if (curBagType == 2)
            {
                return;
            }
            ShowData(2);
            //清理掉以前的用于初始化 
            tager = null;
            //切换ScollView  刷新衣服数据显示
            refreshItemShow();
            HRMusicManager.GetInstance().PlayVoice("Click");
        }
        else if (go.name == "BtnBag3")
        {
            if (curBagType == 3)
            {
                return;
            }
            ShowData(3);
            //清理掉以前的用于初始化 
            tager = null;
            //切换ScollView  刷新衣服数据显示
            refreshItemShow();
            HRMusicManager.GetInstance().PlayVoice("Click");
        }
        else if (go.name == "BtnBag4")
        {
            if (curBagType == 4)
            {
                return;
            }
            ShowData(4);
            //清理掉以前的用于初始化 
            tager = null;
            //切换ScollView  刷新衣服数据显示
            refreshItemShow();
            HRMusicManager.GetInstance().PlayVoice("Click");
        }
        else if (go.name == "BtnClose")
        {
            // Only closes the scene and posts the refresh notice; the selection is not changed
            // here.
            CloseShop();
            HRMusicManager.GetInstance().PlayVoice("Click");
        }
        else if (go.name == "BtnUse")
        {
            //这个go是传进来的UI
            //curID是服装数据id
            int tageid = this.tager.GetComponent<ShopItem>().curID;
            //这里服装的类型有三种  未解锁 0  已解锁，未穿戴  1  已解锁，已穿戴  2
            if (ClothUtil.GetInstance().GetclothStateByid(tageid) == 0)
            {
                //解锁购买的验证方式（钱还是星数）
                int allstar = AssessUtil.GetInstance().GetAllStar();
                // Logs the player's star total next to the price before they are compared.
                Debug.Log("allstar == " + allstar + " --------   currencynum ==  " + clothDic[tageid].currencynum);
                // The price is checked against the player's total stars, whatever the cloth's
                // currencytype is. On success the cloth moves to state 1, unlocked but not worn.
                if (allstar >= clothDic[tageid].currencynum)
                {
                    ClothUtil.GetInstance().ChangeColth(tageid, 1);
                }
                else
                {
                    // Not enough stars: shows the GTEXT105 text and leaves the state as it is.
                    SceneManage.GetInstance().m_UIPanelCombat.ShowText(HRLanguageManager.GetTextByKey("GTEXT105"),0);
                }
                HRMusicManager.GetInstance().PlayVoice("Click");
            }
            else if (ClothUtil.GetInstance().GetclothStateByid(tageid) == 1)
            {
                //切换服装
                ChangeCloth(tageid);
                // State 1 goes through ChangeCloth, so other worn clothes of the same type are
                // taken off first.
                HRMusicManager.GetInstance().PlayVoice("Hint");
            }
            else if (ClothUtil.GetInstance().GetclothStateByid(tageid) == 2)
            {
                //切换到未穿戴
                ClothUtil.GetInstance().ChangeColth(tageid, 1);
                // Taking a cloth off returns it to state 1.
                HRMusicManager.GetInstance().PlayVoice("Cancel");
            }
            //所有休闲面版 刷新状态
            foreach (ShopItem shopitem in allList)
            {
                // Each cell redraws after the state change; then the detail labels and the role
                // model follow.
                shopitem.refreshData();
            }
            //切换ScollView  刷新衣服数据显示
            refreshItemShow();
            //所有创建角色 刷新数据
            Role.GetComponent<RoleCloth>().ShowCloth();
        }
    }
//主要是根据点击当前的按钮 对玩家的服装进行替换
    void ChangeCloth(int id)
    {
        //获得玩家当前所有的衣服
        List<int> changeClothList = ClothUtil.GetInstance().GetAllcloth();
        //得到当前的衣服数据  也就是当前点击的服装数据
        cloth aa = XMLUtil.GetInstance().Cloth_XML[id];

        //这里主要是对当前的玩家的所有服装与当前点击的服装数据进行比较
        //如果类型相同则切换为未穿戴 最终仅穿戴一件当前服裝
        for (int i = 0; i < changeClothList.Count; i++)
        {
            // Every owned cloth with the same type as the clicked one is set to state 1. The loop
            // stops at the first owned id missing from Cloth_XML, so ids after it are not checked.
            // The clicked cloth may be reset to 1 here, but it is then set to 2 at the end.
            if(XMLUtil.GetInstance().Cloth_XML.ContainsKey(changeClothList[i])){

            cloth temp = XMLUtil.GetInstance().Cloth_XML[changeClothList[i]];
            if (temp.type == aa.type)
            {
                //切换为未穿戴的服装
                ClothUtil.GetInstance().ChangeColth(temp.id, 1);
            }
            }
            else{
                break;
            }
        }
        //服装变为已穿戴
        ClothUtil.GetInstance().ChangeColth(id, 2);
    }



    /// <summary>
    /// Goes through every cloth, but only the one with id 20 is changed, and it goes straight to
    /// state 2, worn.
    /// </summary>
    public void UnlockAll()
    {
        Dictionary<int, cloth> temp = XMLUtil.GetInstance().Cloth_XML;

        foreach (cloth temp1 in temp.Values)
        {
            //解锁这件服装
            if (temp1.id == 20)
            {
                ClothUtil.GetInstance().ChangeColth(temp1.id, 2);
            }
        }
    }
}


/// <summary>
/// Panel for a level result, showing three goal rows and up to three stars. Its first child is the
/// visible root, which InitData, Open and Close switch on and off.
/// </summary>
public class PanelStar: MonoBehaviour
{
	
	/// <summary>
    /// 这里常驻三个面板 一个一个来显示
    /// 图标的替换显示
    /// </summary>
	public GameObject TEXT1;
	public GameObject TEXT2;
	public GameObject TEXT3;
	public GameObject Start1;
	public GameObject Start2;
	public GameObject Start3;
	public UILabel LabelStarNum;
	public UILabel LabelMapName2;
	
	
	
    public void InitData()
    {
		// The first child is switched on only while searching, because the search skips inactive
		// objects. It is switched off again at the end.
		NGUITools.SetActive(this.transform.GetChild(0).gameObject,true);
        Transform[] transList = this.gameObject.GetComponentsInChildren<Transform>();
        foreach (Transform myTrans in transList)
        {
			if (myTrans.gameObject.name == "TEXT1")
            {
                TEXT1 = myTrans.gameObject;
            }
			else if (myTrans.gameObject.name == "TEXT2")
            {
                TEXT2 = myTrans.gameObject;
            }
			else if (myTrans.gameObject.name == "TEXT3")
            {
                TEXT3 = myTrans.gameObject;
            }
			else if (myTrans.gameObject.name == "Start1")
            {
                Start1 = myTrans.gameObject;
            }
			else if (myTrans.gameObject.name == "Start2")
            {
                Start2 = myTrans.gameObject;
            }
			else if (myTrans.gameObject.name == "Start3")
            {
                Start3 = myTrans.gameObject;
            }
			else if (myTrans.gameObject.name == "LabelStarNum")
            {
				LabelStarNum = myTrans.GetComponent<UILabel>();
            }
			else if (myTrans.gameObject.name == "LabelMapName2")
            {
				LabelMapName2 = myTrans.GetComponent<UILabel>();
            }
        }
         NGUITools.SetActive(this.transform.GetChild(0).gameObject,false);
    }

    /// <summary>
    /// Stops early for id 0, for an id with no Assess entry, or when all three targets are 0.
    /// Otherwise it shows the panel, moves LoadSprite1, opens the rewards and waits for play to
    /// finish.
    /// </summary>
    public IEnumerator Open(int id)
    {
        if(id==0)
        {
            yield break;
        }
        if (!XMLUtil.GetInstance().Assess_XML.ContainsKey(id))
        {
            yield break;
        }
        //判断是否需要显示面板 有配置数据才显示
        PublicXml.Assess ass0 = XMLUtil.GetInstance().Assess_XML[id];
        if (ass0.CLEARANCE == 0 && ass0.COMBO_KILL == 0 && ass0.TIME_LIMIT == 0)
        {
            yield break;
        }
        NGUITools.SetActive(this.transform.GetChild(0).gameObject,true);
        SceneManage.GetInstance().m_UIPanelCombat.LoadSprite1.transform.localPosition = new  Vector3(-4300, 59, 0f);

        SceneManage.GetInstance().Reward.openRewards();
        // Yielding the started coroutine makes Open end only after the star animation has
        // finished.
        yield return StartCoroutine(play(id));
    }
    IEnumerator play(int id)
    {
        if (XMLUtil.GetInstance().Assess_XML.ContainsKey(id))
        {
            //成功个数
            int k = 0;
            //本次新获得个数
            int newCount = 0;
			 // The map name is shown only if the id is in WorldMap_XML and the language is Chinese
			 // or English; otherwise the label keeps its old text.
			 Dictionary<int, WorldMapInfo> dic = XMLUtil.GetInstance()
				.WorldMap_XML;
			if (dic.ContainsKey(id)) {
				if (HRLanguageManager.GetInstance ().Language == HRLanguageManager.WINLANGUAGE.Chinese) {
					LabelMapName2.text = dic [id].c_Name;
				} else if (HRLanguageManager.GetInstance ().Language == HRLanguageManager.WINLANGUAGE.English) {
					LabelMapName2.text = dic [id].e_Name;
				}
			}
            // ass holds the targets, assl the player's record for this map, and newass the flags
            // for new and first-time goals.
            PublicXml.Assess ass = XMLUtil.GetInstance().Assess_XML[id];
            PublicXml.Assess assl = AssessUtil.GetInstance().GetAssessByMapid(id);
            NewAssess newass = AssessUtil.GetInstance().getNACache();
			// All stars start hidden; the code below switches them on one at a time.
			NGUITools.SetActive(Start1,false);
			NGUITools.SetActive(Start2,false);
			NGUITools.SetActive(Start3,false);
            #region 设定当前面板要显示的数据
            // Clearance counts as met when the record reaches the target. Unmet goals are grey;
            // met ones get a gold title and green numbers, and k counts the goals met.
            if (assl.CLEARANCE < ass.CLEARANCE)
            {
                string Text1 = "[C0C0C0]" + HRLanguageManager.GetTextByKey("TEXT41") + "[-]";
                string Text2 = "[C0C0C0]" + assl.CLEARANCE + "/" + ass.CLEARANCE + "[-]";
                SetInfo(TEXT1, Text1, Text2,newass.CLEARANCE_NEW );
            }
            else
            {
                string Text1 = "[FFD700]" + HRLanguageManager.GetTextByKey("TEXT41") + "[-]";
                string Text2 = "[00FF00]" + assl.CLEARANCE + "/" + ass.CLEARANCE + "[-]";
                SetInfo(TEXT1, Text1, Text2,newass.CLEARANCE_NEW);
                k++;
            }
            // The time goal counts as met when the recorded time is at or below the limit and not
            // 0. A recorded 0 shows in grey.
            if (assl.TIME_LIMIT <= ass.TIME_LIMIT && assl.TIME_LIMIT!=0)
            {
                string Text1 = "[FFD700]" + HRLanguageManager.GetTextByKey("TEXT42") + "[-]";
                string Text2 = "[00FF00]" + assl.TIME_LIMIT + "/" + ass.TIME_LIMIT + "[-]";
				SetInfo(TEXT2, Text1, Text2,newass.TIME_LIMIT_NEW);
                k++;
            }
            else
            {
                string Text1 = "[C0C0C0]" + HRLanguageManager.GetTextByKey("TEXT42") + "[-]";
                string Text2 = "[C0C0C0]" + assl.TIME_LIMIT + "/" + ass.TIME_LIMIT + "[-]";
				SetInfo(TEXT2, Text1, Text2,newass.TIME_LIMIT_NEW);
            }
            // Combo works like clearance: met when the record is at least the target.
            if (assl.COMBO_KILL < ass.COMBO_KILL)
            {
                string Text1 = "[C0C0C0]" + HRLanguageManager.GetTextByKey("TEXT43") + "[-]";
                string Text2 = "[C0C0C0]" + assl.COMBO_KILL + "/" + ass.COMBO_KILL + "[-]";
				SetInfo(TEXT3, Text1, Text2,newass.COMBO_KILL_NEW);
            }
            else
            {
                string Text1 = "[FFD700]" + HRLanguageManager.GetTextByKey("TEXT43") + "[-]";
                string Text2 = "[00FF00]" + assl.COMBO_KILL +  "/" +ass.COMBO_KILL + "[-]";
				SetInfo(TEXT3, Text1, Text2,newass.COMBO_KILL_NEW);
                k++;
            }
            #endregion
			
			// newCount counts the goals reached for the first time, so oldCount = k - newCount
			// counts stars already earned before.
			if(newass.CLEARANCE_FIRST){
				newCount++;
			}
			if(newass.TIME_LIMIT_FIRST){
				newCount++;
			}
			if(newass.COMBO_KILL_FIRST){
				newCount++;
			}
			bool waiting = false;
			//之前已获得个数
			int oldCount = k - newCount;
			// The label shows only the new stars, followed by " =".
			LabelStarNum.text=newCount+" =";
            //这里开始一个一个星星做动画
            if (k >= 1)
            {
				// Star n animates only when oldCount <= n - 1, so stars earned earlier just
				// appear. Example: k = 3 and newCount = 1 give oldCount = 2, so stars 1 and 2
				// appear at once and star 3 animates.
				if (oldCount <= 0)
				{
					yield return new WaitForSeconds(0.1f);
					NGUITools.SetActive(Start1,true);
					PlayEffect(Start1);
					HRMusicManager.GetInstance().PlayVoice("GunAttack");
					yield return new WaitForSeconds(0.3f);
				}
				else
				{
					NGUITools.SetActive(Start1,true);
				}
            }
                if (k >= 2)
                {
					if (oldCount <= 1)
					{
						yield return new WaitForSeconds(0.1f);
						NGUITools.SetActive(Start2,true);
						// The earlier star is set to scale 1 in case its 0.3 s tween has not quite
						// finished.
						Start1.transform.localScale = new Vector3(1,1,1);
						PlayEffect(Start2);
						HRMusicManager.GetInstance().PlayVoice("GunAttack");
						yield return new WaitForSeconds(0.3f);
					}
					else
					{
						NGUITools.SetActive(Start2,true);
					}
                }
                if (k >= 3)
                {
					if (oldCount <= 2)
					{
						yield return new WaitForSeconds(0.1f);
						NGUITools.SetActive(Start3,true);
						Start2.transform.localScale = new Vector3(1,1,1);
						HRMusicManager.GetInstance().PlayVoice("GunAttack");
						PlayEffect(Start3);
						yield return new WaitForSeconds(0.3f);
					}
					else
					{
						NGUITools.SetActive(Start3,true);
					}
                }
				//重置为0
				AssessUtil.GetInstance().reSetNACache();
        }
		// Runs even when the id has no Assess entry, and disables the first BoxCollider found in
		// the panel.
		this.GetComponentInChildren<BoxCollider>().enabled=false;
        // Waits one more frame before the coroutine ends.
        yield return 1;
    }

    public void Close()
    {
        NGUITools.SetActive(this.transform.GetChild(0).gameObject,false);
    }
    void Update() { }
    /// <summary>
    /// 设置单条信息显示
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="Text1"></param>
    /// <param name="Text2"></param>
    /// <param name="isNew"></param>
    void SetInfo(GameObject obj, string Text1, string Text2, bool isNew)
    {
        // Within one goal row, fills the two labels and shows the New sprite and its label only
        // when isNew is true.
        Transform[] transList = obj.gameObject.GetComponentsInChildren<Transform>();
        foreach (Transform myTrans in transList)
        {
            if (myTrans.gameObject.name == "Labeltext1")
            {
                UILabel LabelText1 = myTrans.GetComponent<UILabel>();
                LabelText1.text = Text1;
            }
            else if (myTrans.gameObject.name == "Labeltext2")
            {
                UILabel LabelText2 = myTrans.GetComponent<UILabel>();
                LabelText2.text = Text2;            
            }
            else if (myTrans.gameObject.name == "New")
            {
                myTrans.GetComponent<UISprite>().enabled = isNew;
                myTrans.GetComponentInChildren<UILabel>().enabled = isNew;
            }
        }
    }
	
	void PlayEffect(GameObject go)
	{
		// The star must already have a TweenScale; each call starts it again from scale 2 and
		// shrinks it to 1 over 0.3 s.
		TweenScale ts=go.GetComponent<TweenScale>();
		ts.from = new Vector3(2f,2f,2f);
		ts.to = new Vector3(1,1,1);
		ts.duration = 0.3f;
		// Resetting before enabling makes the tween start again at scale 2 on every call.
		ts.ResetToBeginning();
		ts.enabled = true;
		ts.Play(true);
	}
}
