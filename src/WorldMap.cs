/*
 * Drives a world-map panel: OpenWorldMap opens the scene, Initdata finds child objects by name,
 * wires every button to ClickBtn and loads a language-dependent background, then the role marker
 * is placed on its area, unlocked area buttons are lit and task markers are shown. curMapList
 * holds every WorldMapInfo entry of one area; getCurCheckList fills it, and RoleMove,
 * MoveFinished, CheckType and ClickBtn read it by index. RoleMove tweens the marker to an area;
 * when the tween ends, an area with one entry jumps straight to its copy through GotoMap, while an
 * area with more fans out up to five check buttons. Each check button is shown only if its copyID
 * is in the unlocked list. OnPress and OnDragGroup let the panel be dragged, clamped to a range
 * computed from the screen size.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PublicXml;

public class WorldMap : MonoBehaviour
{
    /// <summary>
    /// Assigned only in Initdata, so GetInstance returns null until the panel has been initialised
    /// once.
    /// </summary>
    private static WorldMap mInstance;

	private GameObject mBg;
    private GameObject mWorld;
    private GameObject selfRole;
    private GameObject btnRole;
    private GameObject CheckPoints;
    private GameObject btnCheck_1;
    private GameObject btnCheck_2;
    private GameObject btnCheck_3;
    private GameObject btnCheck_4;
    private GameObject btnCheck_5;
    private GameObject btnGear;
    private GameObject btnSetting;
    private GameObject btnTask;
	
    /// <summary>
    /// Positions of the five check buttons as laid out in the scene, captured in Initdata before
    /// the buttons are moved to the origin; CheckType tweens between the origin and these.
    /// </summary>
    private Vector3 checkPos1;
    private Vector3 checkPos2;
    private Vector3 checkPos3;
    private Vector3 checkPos4;
    private Vector3 checkPos5;

    /// <summary>
    /// True while the check buttons are fanned out; CheckType writes it and the role button toggles
    /// it.
    /// </summary>
    private bool curType = false;

    /// <summary>
    /// Area last moved to by RoleMove; passed to CheckType whenever the check buttons are opened or
    /// closed.
    /// </summary>
    private int curMapID = 100;
    /// <summary>
    /// Background local position saved by CloseWorldMap and written back to MapBg in the next
    /// Initdata.
    /// </summary>
    public Vector3 lastVector = new Vector3(0, 0, 0);
    public Vector3 posBegin = new Vector3(0, 0, 0);
    /// <summary>
    /// Offset from the pointer to the panel, measured in OnPress and added in OnDragGroup so the
    /// panel keeps its grab point instead of snapping its origin to the pointer.
    /// </summary>
    public Vector3 mPosCount = new Vector3(0, 0, 0);

    /// <summary>
    /// Unlocked copy IDs taken from ServerManage.play.teleport; membership decides which area
    /// buttons are lit and which check buttons may appear.
    /// </summary>
    List<int> ClockMapIDList = new List<int>();

    /// <summary>
    /// Entries of the current area in dictionary order; check button k stands for entry k-1.
    /// </summary>
    List<WorldMapInfo> curMapList = new List<WorldMapInfo>();

    public static WorldMap GetInstance()
    {
        if (mInstance == null)
        {
        }
        return mInstance;
    }

    public void Initdata()
    {
        mInstance = this;

        // An ancestor UICamera named "Camera 1" must exist, since its camera is given to the
        // LeftDown and LeftTop anchors below.
        UICamera[] allComp = gameObject.GetComponentsInParent<UICamera>();
        UICamera mCamera = null;
        foreach (UICamera c in allComp)
        {

            if (c.gameObject.name == "Camera 1")
            {
                mCamera = c;
                break;
            }

        }

        //取得坐标		
        Transform[] trans = gameObject.GetComponentsInChildren<Transform>();
        // One pass over all descendants matched by name; if two share a name, the later one wins.
        for (int t = 0; t < trans.Length; t++)
        {
            if (trans[t].name == "selfRole")
            {
                selfRole = trans[t].gameObject;
            }
            else if (trans[t].name == "btnRole")
            {
                btnRole = trans[t].gameObject;
            }
            else if (trans[t].name == "CheckPoints")
            {
                CheckPoints = trans[t].gameObject;
            }
            else if (trans[t].name == "btnCheck_1")
            {
                btnCheck_1 = trans[t].gameObject;
                // Records the laid-out position here, because the loop's caller zeroes it right
                // after.
                checkPos1 = btnCheck_1.transform.localPosition;
            }
            else if (trans[t].name == "btnCheck_2")
            {
                btnCheck_2 = trans[t].gameObject;
                checkPos2 = btnCheck_2.transform.localPosition;
            }
            else if (trans[t].name == "btnCheck_3")
            {
                btnCheck_3 = trans[t].gameObject;
                checkPos3 = btnCheck_3.transform.localPosition;
            }
            else if (trans[t].name == "btnCheck_4")
            {
                btnCheck_4 = trans[t].gameObject;
                checkPos4 = btnCheck_4.transform.localPosition;
            }
            else if (trans[t].name == "btnCheck_5")
            {
                btnCheck_5 = trans[t].gameObject;
                checkPos5 = btnCheck_5.transform.localPosition;
            }
            else if (trans[t].name == "PanelWorldMap") {
                mWorld = trans[t].gameObject;
            }
            else if (trans[t].name == "btnGear")
            {
                btnGear = trans[t].gameObject;
            }
            else if (trans[t].name == "btnSetting")
            {
                btnSetting = trans[t].gameObject;
            }
            else if (trans[t].name == "btnTask")
            {
                btnTask = trans[t].gameObject;
            }
            else if (trans[t].name == "LeftDown")
            {
                trans[t].gameObject.GetComponent<UIAnchor>().uiCamera = mCamera.cachedCamera;
            }
            else if (trans[t].name == "LeftTop")
            {
                trans[t].gameObject.GetComponent<UIAnchor>().uiCamera = mCamera.cachedCamera;
            }
            else if (trans[t].name == "MapBg")
            {
                mBg = trans[t].gameObject;
                mBg.transform.localPosition = lastVector;
            }
        }

        // Collapses every check button to the origin; CheckType later tweens them out to the saved
        // positions.
        btnCheck_1.transform.localPosition = new Vector3(0, 0, 0);
        btnCheck_2.transform.localPosition = new Vector3(0, 0, 0);
        btnCheck_3.transform.localPosition = new Vector3(0, 0, 0);
        btnCheck_4.transform.localPosition = new Vector3(0, 0, 0);
        btnCheck_5.transform.localPosition = new Vector3(0, 0, 0);

        //add click event
        UIEventListener.Get(btnRole.gameObject).onClick = ClickBtn;
        // Every button shares ClickBtn, which tells them apart by GameObject name.
        UIEventListener.Get(btnCheck_1.gameObject).onClick = ClickBtn;
        UIEventListener.Get(btnCheck_2.gameObject).onClick = ClickBtn;
        UIEventListener.Get(btnCheck_3.gameObject).onClick = ClickBtn;
        UIEventListener.Get(btnCheck_4.gameObject).onClick = ClickBtn;
        UIEventListener.Get(btnCheck_5.gameObject).onClick = ClickBtn;
        UIEventListener.Get(btnGear.gameObject).onClick = ClickBtn;
        UIEventListener.Get(btnSetting.gameObject).onClick = ClickBtn;
        UIEventListener.Get(btnTask.gameObject).onClick = ClickBtn;


        // Resets the panel to the origin, discarding any drag offset from a previous opening.
        transform.localPosition = new Vector3(0, 0, 0);
        btnRole.GetComponentInChildren<RoleCloth>().ShowCloth();


        UITexture worldTexture = mBg.GetComponent<UITexture>();
        worldTexture.enabled = false;
        if (worldTexture != null)
        {
            // Only Chinese and English pick a texture; any other language keeps whatever texture
            // MapBg already has.
            if (HRLanguageManager.GetInstance().Language == HRLanguageManager.WINLANGUAGE.Chinese)
            {
                worldTexture.mainTexture = Resources.Load("Res/mapchi", typeof(Texture)) as Texture;
            }
            else if (HRLanguageManager.GetInstance().Language == HRLanguageManager.WINLANGUAGE.English)
            {
                worldTexture.mainTexture = Resources.Load("Res/mapeng", typeof(Texture)) as Texture;
            }
        }



        worldTexture.enabled = true;

    }


    /// <summary>
    /// Order matters: the scene must be opened and Initdata run before the button fields used by
    /// setRolePos and CheckType are set.
    /// </summary>
    public void OpenWorldMap(int id)
    {
        SceneManage.GetInstance().m_UIPanelCombat.TaskNpcEffect(false);


        SceneManage.GetInstance().OpenScene("PanelWorldMap", gameObject.transform);

        Initdata();

        //传送到地图ID
        //获取地图信息
        Dictionary<int, WorldMapInfo> worldMapInfo = PublicXml.XMLUtil.GetInstance().WorldMap_XML;
        WorldMapInfo mapInfo = new WorldMapInfo();
        // An id that is not in the table leaves a newly constructed WorldMapInfo in place.
        if (worldMapInfo.ContainsKey(id))
        {
            mapInfo = worldMapInfo[id];
        }

        showPrompt();
        // setRolePos also fills curMapList for this area, which the CheckType call below relies
        // on.
        setRolePos(mapInfo.AreaID);
        //获取已点亮地图列表
        ClockMapIDList = ServerManage.play.teleport;
        ClockMapList(ClockMapIDList);

        //头像状态 type  收缩状态
        curType = false;
        // curType was just set to false, so this passes true and opens the check buttons for the
        // current area.
        CheckType(curMapID, !curType);


    }

    /// <summary>
    /// Marks area buttons that have a matching task: for each task with TypeID 1, every map sharing
    /// its CopyID adds that map's AreaID, then all prompts are hidden and re-shown on buttons whose
    /// MapID is in that list. A repeated AreaID only shows the same prompt again.
    /// </summary>
    private void showPrompt() {
        List<Task> taskList = TaskUtil.GetInstance().getTask();//得到任务请求

        Dictionary<int, WorldMapInfo> worldMapInfo = PublicXml.XMLUtil.GetInstance().WorldMap_XML;
        WorldMapInfo mapInfo = new WorldMapInfo();
        List<int> taskCopyIDs = new List<int>();
        foreach (Task task in  taskList) {
            foreach (WorldMapInfo map in  worldMapInfo.Values)
            {
                if (map.copyID == task.CopyID && task.TypeID == 1) {
                    taskCopyIDs.Add(map.AreaID);
                }
            }
        }

        MapButton[] btns = gameObject.GetComponentsInChildren<MapButton>();
        for (int i = 0; i < btns.Length; i++)
        {
            btns[i].showP(false);
        }

        for (int i = 0; i < taskCopyIDs.Count; i++) {
            Debug.Log(taskCopyIDs[i]);
            for (int j = 0; j < btns.Length; j++) {
                if (taskCopyIDs[i] == btns[j].MapID) {
                    btns[j].showP(true);
                }
            }
        }
   }

   //设置玩家所在地图点
   private void setRolePos(int  areaID)
    {
        // Fills curMapList for this area before the check buttons are reset to the origin.
        getCurCheckList(areaID);
        btnCheck_1.transform.localPosition = new Vector3(0, 0, 0);
        btnCheck_2.transform.localPosition = new Vector3(0, 0, 0);
        btnCheck_3.transform.localPosition = new Vector3(0, 0, 0);
        btnCheck_4.transform.localPosition = new Vector3(0, 0, 0);
        btnCheck_5.transform.localPosition = new Vector3(0, 0, 0);

        MapButton[] btns = gameObject.GetComponentsInChildren<MapButton>();

        // If no button has this MapID, the marker goes to the origin.
        Vector3 pos = Vector3.zero;
        for (int i = 0; i < btns.Length; i++)
        {
            if (btns[i].MapID == areaID)
            {
                pos = btns[i].gameObject.transform.localPosition;
                break;
            }

        }

        selfRole.transform.localPosition = pos;

        // Area 0 overrides the lookup with a fixed position.
        if (areaID == 0 )
        {
            selfRole.transform.localPosition = new Vector3(150, 0, 0);
         }
    }

    public void CloseWorldMap()
    {
        HRMusicManager.GetInstance().PlayVoice("Click");
        SceneManage.GetInstance().CloseScene("PanelWorldMap");

        // Saved after the scene is closed, and written back to MapBg by the next Initdata.
        lastVector = mBg.transform.localPosition;
    }
    /// <summary>
    /// Starts the target copy through SceneManage, closes the map, then calls PanelSetting with
    /// false.
    /// </summary>
    private void GotoMap(int toID,int fromID)
    {
        SceneManage.GetInstance().InitNew(toID, fromID);
        CloseWorldMap();
        
        PanelSetting.GetInstance().OpenSetting(false);
    }


    //点亮地图列表 

    private void ClockMapList(List<int> list)
    {
        // Turns unlocked copy IDs into a list of distinct AreaIDs and skips IDs missing from the
        // table; for example teleport [101, 102], both in area 3, gives [3]. Buttons whose MapID
        // is in that list get a collider and full alpha, and the rest are disabled at 0.6 alpha.
        Dictionary<int, WorldMapInfo> worldMapInfo = PublicXml.XMLUtil.GetInstance().WorldMap_XML;
     
        List<int> clockList = new List<int>();
        for (int i=0;i<list.Count;i++ )
        {
                 if (worldMapInfo.ContainsKey(list[i]))
                    {
                        WorldMapInfo mapInfo = worldMapInfo[list[i]];
                        if ( clockList.IndexOf(mapInfo.AreaID)<0  ){
                            clockList.Add(mapInfo.AreaID);
                        }              
                       
                    }         
           
        }

        MapButton[] btns = gameObject.GetComponentsInChildren<MapButton>();
       
        for (int i = 0; i < btns.Length; i++)
        {      
            int mapID= btns[i].MapID;            
            if (clockList.IndexOf(mapID) >= 0)
            {
                  btns[i].gameObject.GetComponent<BoxCollider>().enabled = true;
                  btns[i].gameObject.GetComponent<UISprite>().alpha = 1;
            }
            else {
                btns[i].gameObject.GetComponent<BoxCollider>().enabled = false;
                btns[i].gameObject.GetComponent<UISprite>().alpha = 0.6f;

                }
            //后退键单独处理
            if (btns[i].gameObject.name == "btnBack")
            {
                btns[i].gameObject.GetComponent<BoxCollider>().enabled = true;
                btns[i].gameObject.GetComponent<UISprite>().alpha = 1;
            }
        }
    }


    //角色向前进的动画
    public void RoleMove(int id, Vector3 pos)
    {
        // Reloads curMapList for the target area, which MoveFinished reads when the tween ends.
        getCurCheckList(id);

        //头像关闭
        if (curType)
        {
            // Closes open check buttons first, so they don't stay fanned out over the old area
            // during the move.
            CheckType(curMapID, false);
        }

        //播放转动动画
        TweenRotation shake = btnRole.GetComponent<TweenRotation>();
        shake.enabled = true;

        curMapID = id;
        //播放移动动画

        TweenPosition tween = selfRole.GetComponent<TweenPosition>();

        if (tween == null)
        {
            // The tween is added the first time and reused after that.
            tween = selfRole.AddComponent<TweenPosition>();
        }

        tween.from = selfRole.transform.localPosition;
        tween.to = pos;
        // Reset before Play so the tween starts from the new from value instead of where the last
        // move ended.
        tween.ResetToBeginning();
        tween.duration = 1f;
        tween.Play();    

        // MoveFinished stops the spin and either opens the check buttons or jumps straight to the
        // area's only entry.
        tween.SetOnFinished(MoveFinished);

    }

    private void MoveFinished()
    {
        //停止转动动画
        TweenRotation shake = btnRole.GetComponent<TweenRotation>();
        shake.enabled = false;
        btnRole.transform.localEulerAngles = new Vector3(0, 0, 0);
        //跳转到该点
        if (curMapList.Count > 1)
        {
            // With several entries the player picks one; with one entry the jump happens at once,
            // using its copyID and GatesID.
            CheckType(curMapID, true);
        }
        else
        {
            GotoMap(curMapList[0].copyID,curMapList[0].GatesID); 
        }
    }

    /// <summary>
    /// Stops the role button spin and clears its rotation; ClickBtn calls it by name 0.3 s after a
    /// click.
    /// </summary>
    private void stopTR() {
        //停止转动动画
            TweenRotation shake = btnRole.GetComponent<TweenRotation>();
            shake.enabled = false;
            btnRole.transform.localEulerAngles = new Vector3(0, 0, 0);
    }


    //头像上的切换
    private void CheckType(int id, bool type)
    {
        // Opens (type true) or closes the check buttons, rotating CheckPoints and tweening each
        // button between the origin and its saved position.
        curType = type;

        TweenRotation shake = CheckPoints.GetComponent<TweenRotation>();

        if (shake == null)
        {
            shake = CheckPoints.AddComponent<TweenRotation>();
        }
        shake.ResetToBeginning();
        if (type)
        {
            // Opening rotates CheckPoints from -70 to 0 degrees on Z; closing runs the same 0.5 s
            // tween in reverse.
            shake.from = new Vector3(0, 0, -70);
            shake.to = new Vector3(0, 0, 0);
        }
        else
        {
            shake.from = new Vector3(0, 0, 0);
            shake.to = new Vector3(0, 0, -70);
        }

        shake.duration = .5f;
        shake.Play();

        if (type)
        {
            // All five are hidden first, then button k is shown only if curMapList has at least k
            // entries and that entry's copyID is unlocked. With three entries and only the first
            // and third unlocked, buttons 1 and 3 show, each with ShowStar for its copyID.
            btnCheck_1.SetActive(false);
            btnCheck_2.SetActive(false);
            btnCheck_3.SetActive(false);
            btnCheck_4.SetActive(false);
            btnCheck_5.SetActive(false);

            if (curMapList.Count > 1)
            {
                btnCheck_1.SetActive(true);
                btnCheck_2.SetActive(true);

                int copyID = curMapList[0].copyID;
                int nextCopyID = curMapList[1].copyID;
               
                if (ClockMapIDList.IndexOf(copyID)<0)
                {
                    btnCheck_1.SetActive(false);
                } else {
                    btnCheck_1.GetComponentInChildren<MapStar>().ShowStar(copyID);
                }

                if (ClockMapIDList.IndexOf(nextCopyID) < 0)
                {
                    btnCheck_2.SetActive(false);
                }
                else
                {
                    btnCheck_2.GetComponentInChildren<MapStar>().ShowStar(nextCopyID);
                }

            }
            if (curMapList.Count > 2)
            {
                btnCheck_3.SetActive(true);

                int copyID = curMapList[2].copyID;
                if (ClockMapIDList.IndexOf(copyID) < 0)
                {
                    btnCheck_3.SetActive(false);
                }
                else
                {
                    btnCheck_3.GetComponentInChildren<MapStar>().ShowStar(copyID);
                }
            }
            if (curMapList.Count > 3)
            {
                btnCheck_4.SetActive(true);
                int copyID = curMapList[3].copyID;
                if (ClockMapIDList.IndexOf(copyID) < 0)
                {
                    btnCheck_4.SetActive(false);
                }
                else
                {
                    btnCheck_4.GetComponentInChildren<MapStar>().ShowStar(copyID);
                }
            }
            if (curMapList.Count > 4)
            {
                btnCheck_5.SetActive(true);
                int copyID = curMapList[4].copyID;
                if (ClockMapIDList.IndexOf(copyID) < 0)
                {
                    btnCheck_5.SetActive(false);
                }
                else
                {
                    btnCheck_5.GetComponentInChildren<MapStar>().ShowStar(copyID);
                }
                
            }
            // All five are tweened outward, hidden ones too, so each sits at its saved spot if a
            // later call shows it.
            setCheckEffect(btnCheck_1, new Vector3(0, 0, 0), checkPos1);
            setCheckEffect(btnCheck_2, new Vector3(0, 0, 0), checkPos2);
            setCheckEffect(btnCheck_3, new Vector3(0, 0, 0), checkPos3);
            setCheckEffect(btnCheck_4, new Vector3(0, 0, 0), checkPos4);
            setCheckEffect(btnCheck_5, new Vector3(0, 0, 0), checkPos5);
        }
        else
        {
            // Closing tweens the buttons back to the origin but leaves them active; only their
            // stars are reset with ShowStar(-1).
            this.setCheckEffect(btnCheck_1, checkPos1, new Vector3(0, 0, 0));
            this.setCheckEffect(btnCheck_2, checkPos2, new Vector3(0, 0, 0));
            this.setCheckEffect(btnCheck_3, checkPos3, new Vector3(0, 0, 0));
            this.setCheckEffect(btnCheck_4, checkPos4, new Vector3(0, 0, 0));
            this.setCheckEffect(btnCheck_5, checkPos5, new Vector3(0, 0, 0));
            // With one entry, every active button gets ShowStar(-1); the blocks below do this only
            // for buttons whose index is within curMapList.
            if (curMapList.Count == 1) {
                if (btnCheck_1.activeSelf)
                {
                    btnCheck_1.GetComponentInChildren<MapStar>().ShowStar(-1);
                }
                if (btnCheck_2.activeSelf)
                {
                    btnCheck_2.GetComponentInChildren<MapStar>().ShowStar(-1);
                }
                if (btnCheck_3.activeSelf)
                {
                    btnCheck_3.GetComponentInChildren<MapStar>().ShowStar(-1);
                }
                if (btnCheck_4.activeSelf)
                {
                    btnCheck_4.GetComponentInChildren<MapStar>().ShowStar(-1);
                }
                if (btnCheck_5.activeSelf)
                {
                    btnCheck_5.GetComponentInChildren<MapStar>().ShowStar(-1);
                }
            }

            if (curMapList.Count > 0 )
            {
                if (btnCheck_1.activeSelf)
                {

                    btnCheck_1.GetComponentInChildren<MapStar>().ShowStar(-1);
                }        
            }

            if (curMapList.Count > 1)
            {
                if (btnCheck_2.activeSelf)
                {
                    btnCheck_2.GetComponentInChildren<MapStar>().ShowStar(-1);
                }               
            }

            if (curMapList.Count > 2)
            {
                if (btnCheck_3.activeSelf)
                {
                    btnCheck_3.GetComponentInChildren<MapStar>().ShowStar(-1);
                }          
            }

            if (curMapList.Count > 3)
            {
                if (btnCheck_4.activeSelf)
                {
                    btnCheck_4.GetComponentInChildren<MapStar>().ShowStar(-1);
                
                }
                
            }

            if (curMapList.Count > 4)
            {
                if (btnCheck_5.activeSelf)
                {

                    btnCheck_5.GetComponentInChildren<MapStar>().ShowStar(-1);
                }
               
            }
        }
       
    }

    //设置出现动画
    private void setCheckEffect(GameObject obj,Vector3 frompos,Vector3 topos)
    {
        // Adds a TweenPosition the first time, then resets it and plays a 0.5 s move from frompos
        // to topos.
        TweenPosition tween = obj.GetComponent<TweenPosition>();
        if (tween == null)
        {
            tween = obj.AddComponent<TweenPosition>();
        }

        tween.ResetToBeginning();
        tween.from = frompos;
        tween.to = topos;
        tween.duration = .5f;
        tween.Play();  
    }

    //获取当前地图的连接区域列表
    private void getCurCheckList(int id)
    {
        // Rebuilds the list from scratch, so entries from a previous area never remain; an area
        // with no entries leaves it empty.
        curMapList.Clear();
       
        Dictionary<int, WorldMapInfo> worldMapInfo = PublicXml.XMLUtil.GetInstance().WorldMap_XML;     
        foreach (WorldMapInfo info in worldMapInfo.Values)
        {
            if (info.AreaID == id)
            {

                curMapList.Add(info);
            }
        }
    }

    /// <summary>
    /// Returns the GatesID of the first entry whose copyID matches, or 0 when none does.
    /// </summary>
    public int getFromId(int curId) {
        Dictionary<int, WorldMapInfo> worldMapInfo = PublicXml.XMLUtil.GetInstance().WorldMap_XML;
        int fromId = 0;
        foreach (WorldMapInfo info in worldMapInfo.Values)
        {
            if (info.copyID == curId)
            {
                fromId = info.GatesID;
                break;
            }
        }

        return fromId;
    }

    void Update()
    {
    }

    /// <summary>
    /// Dispatches on the clicked object's name, since all buttons share this handler.
    /// </summary>
    void ClickBtn(GameObject obj)
    {
        if (obj.name == "btnRole")
        {
            
            //播放转动动画
            TweenRotation shake = btnRole.GetComponent<TweenRotation>();
            shake.enabled = true;
            //0.3 s 停止转动
            this.Invoke("stopTR", 0.3f);
            CheckType(curMapID, !curType);
        }
        else if (obj.name.StartsWith("btnCheck"))
        {
            // The digit after the underscore picks the entry: "btnCheck_3" gives 3 - 1 = 2, so
            // curMapList[2].
            int btnID = int.Parse(obj.name.Split('_')[1]) - 1;
            
            GotoMap(curMapList[btnID].copyID, curMapList[btnID].GatesID);
        }
        else if  (obj.name =="btnSetting")
        {
            SceneManage.GetInstance().OpenSetting();                 
        }
        else if (obj.name == "btnGear")
        {
            SceneManage.GetInstance().OpenBag(0);
        }
        else if (obj.name == "btnTask")
        {
            SceneManage.GetInstance().OpenTaskUI();
        }
    }
    /// <summary>
    /// NGUI sends OnPress to this object; each press registers OnDragGroup on its UIEventListener
    /// and does nothing if there is none.
    /// </summary>
    void OnPress(bool isPressed)
    {

        UIEventListener mListener = GetComponent<UIEventListener>();
        if (mListener == null)
            return;
        mListener.onDrag = OnDragGroup;

        Camera mCamera = NGUITools.FindInParents<Camera>(gameObject);
        Vector3 pos = transform.localPosition;
        
        //鼠标坐标转换为物体的坐标
        Vector3 tempObj = mCamera.ScreenToWorldPoint(Input.mousePosition);
        transform.position = tempObj;
        
        Vector3 temp = transform.localPosition;

        // Example: the panel at (0, 0) pressed at local (40, -20) stores (-40, 20), so dragging
        // keeps that gap.
        mPosCount = new Vector3((pos.x - temp.x), (pos.y - temp.y), 0);
        transform.localPosition = pos;
    }
    /// <summary>
    /// Moves the panel under the pointer plus the press offset, then clamps it to a symmetric range
    /// around the origin.
    /// </summary>
    void OnDragGroup(GameObject go, Vector2 delta)
    {
        //鼠标坐标转换为物体的坐标
        Camera mCamera = NGUITools.FindInParents<Camera>(gameObject);
        Vector3 tempObj = mCamera.ScreenToWorldPoint(Input.mousePosition);
        transform.position = tempObj;
        tempObj = transform.localPosition;
        
        float LimitW = Screen.width;
        float LimitH = Screen.height;
        
        // Above 1500 px wide both sizes are divided by 1.5: 1920x1080 gives 1280x720, so mEdgeX =
        // (1867 - 1280) / 2 + 100 = 393.5 and mEdgeY = (1050 - 720) / 2 + 100 = 265.
        if (LimitW > 1500)
        {
            LimitW = LimitW / 1.5f;
            LimitH = LimitH / 1.5f;
        }

        float mEdgeX = (1867 - LimitW) / 2;
        mEdgeX += 100;
        float mEdgeY = (1050 - LimitH) / 2;
        mEdgeY += 100;

        float tempX = tempObj.x + mPosCount.x;
        float tempY = tempObj.y + mPosCount.y;

        // X and Y are clamped on their own, each to between minus and plus its edge value.
        if (tempX > mEdgeX)
        {
            tempX = mEdgeX;
        }
        else if (tempX < -mEdgeX)
        {
            tempX = -mEdgeX;
        }
        if (tempY > mEdgeY)
        {
            tempY = mEdgeY;
        }
        else if (tempY < -mEdgeY)
        {
            tempY = -mEdgeY;
        }

        transform.localPosition = new Vector3(tempX, tempY, 0);

    }
}
