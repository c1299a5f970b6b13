/*
 * Drives the trap design panel. Init finds the panel widgets by name, routes the seven buttons to
 * onClick and hides both panels. ShowList opens the TrapUIObj scene and rebuilds the palette in
 * ShowSV: a trigger template followed by one item per saved effect. CloneObj copies a tapped
 * palette item into the design area, and DesignObj selects it. Update then blinks the selection
 * and hands it to the rocker, while onClick places, deletes, rotates or links it. mCurSetObj holds
 * the single selection, and Elist and Tlist hold every placed effect and trigger.
 * LoadXMLCreateTrap rebuilds both lists from DataCenter.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.Generic;

public class TrapUICenter : MonoBehaviour
{
    protected static TrapUICenter mInstance;
    public GameObject mCurSetObj;                                   //当前被选中的设计物体
    /// <summary>
    /// Palette cell prefab with a TrapEClone child. Palette cells, trigger copies and loaded
    /// objects are all cloned from it.
    /// </summary>
    public GameObject mClone;
    public GameObject UIparent;
    private GameObject ScrollBG;
    private GameObject DesignBG;
    private GameObject BtnBack;
    private GameObject BtnDelete;
    private GameObject BtnRotate;
    private GameObject BtnOK;
    private GameObject BtnOpen;
    private GameObject ShowSV;
    private GameObject mTBg;

    private GameObject BtnLeft;
    private GameObject BtnRight;

    private UILabel TID;                                              //触发器ID
    /// <summary>
    /// Checked by CloneObj and DesignObj; BtnBack clears it.
    /// </summary>
    public bool canDesign;                                          //是否进入编辑模式
    /// <summary>
    /// Shown position of ScrollBG and DesignBG. A panel is hidden by placing it 1000 units lower,
    /// at (0,-930,0).
    /// </summary>
    private Vector3 mInitialPos = new Vector3(0, 70, 0);
    /// <summary>
    /// Alpha change per second for the selection blink. Update flips its sign at 0.5 and 1.0, so
    /// one fade from 1.0 to 0.5 takes about a second.
    /// </summary>
    private float changeA = -0.5f;

    /// <summary>
    /// Placed effects and triggers in placement order. CloneObj and BtnDelete keep each id equal to
    /// its index plus one, while LoadXMLCreateTrap takes the ids from saved data instead.
    /// </summary>
    private List<TrapEClone> Elist = new List<TrapEClone>();
    private List<TrapTClone> Tlist = new List<TrapTClone>();


    public TrapUICenter()
    {
    }

    /// <summary>
    /// Returns null until Init has run.
    /// </summary>
    public static TrapUICenter GetInstance()
    {
        return mInstance;
    }

    public void Init()
    {
        mInstance = this;

        // Widgets are matched by exact name among all descendants. If two share a name, the last
        // one visited wins, and a name that is not found leaves its field null.
        Transform[] list = this.gameObject.GetComponentsInChildren<Transform>();
        for (int i = 0; i < list.Length; i++)
        {
            if (list[i].name == "BtnBack")
            {
                BtnBack = list[i].gameObject;
            }
            else if (list[i].name == "ShowSV")
            {
                ShowSV = list[i].gameObject;
            }
            else if (list[i].name == "BtnDelete")
            {
                BtnDelete = list[i].gameObject;
            }
            else if (list[i].name == "BtnRotate")
            {
                BtnRotate = list[i].gameObject;
            }
            else if (list[i].name == "BtnOK")
            {
                BtnOK = list[i].gameObject;
            }
            else if (list[i].name == "BtnOpen")
            {
                BtnOpen = list[i].gameObject;
            }
            else if (list[i].name == "TBg")
            {
                mTBg = list[i].gameObject;
            }
            else if (list[i].name == "BtnLeft")
            {
                BtnLeft = list[i].gameObject;
            }
            else if (list[i].name == "BtnRight")
            {
                BtnRight = list[i].gameObject;
            }
            else if (list[i].name == "TID")
            {
                TID = list[i].gameObject.GetComponent<UILabel>();
            }
            else if (list[i].name == "ScrollBG")
            {
                ScrollBG = list[i].gameObject;
            }
            else if (list[i].name == "DesignBG")
            {
                DesignBG = list[i].gameObject;
            }

        }

        // All seven buttons share onClick, which tells them apart by GameObject name.
        UIEventListener.Get(BtnBack).onClick = onClick;
        UIEventListener.Get(BtnDelete).onClick = onClick;
        UIEventListener.Get(BtnRotate).onClick = onClick;
        UIEventListener.Get(BtnOK).onClick = onClick;
        UIEventListener.Get(BtnLeft).onClick = onClick;
        UIEventListener.Get(BtnRight).onClick = onClick;
        UIEventListener.Get(BtnOpen).onClick = onClick;

        // Both panels start hidden until ShowList or a selection moves one into view.
        ScrollBG.transform.localPosition = mInitialPos + new Vector3(0, -1000, 0);
        DesignBG.transform.localPosition = mInitialPos + new Vector3(0, -1000, 0);
    }

    //显示替换出来的物体
    public void ShowList()
    {
        DataCenter.GetInstance().OpenScene("TrapUIObj", UIparent.transform);
        // Init runs again after the scene is opened, so the widget fields and button handlers are
        // looked up afresh.
        Init();
        ScrollBG.transform.localPosition = mInitialPos;
        DesignBG.transform.localPosition = mInitialPos + new Vector3(0, -1000, 0);
        // GetComponentsInChildren includes ShowSV itself, so the name test keeps the container
        // while every old palette item is destroyed.
        Transform[] list = ShowSV.GetComponentsInChildren<Transform>();
        foreach (Transform i in list)
        {
            if (i.name != "ShowSV")
                Destroy(i.gameObject);
        }
        // The scroll position and clip offset are reset, so the rebuilt palette does not keep the
        // previous scroll.
        ShowSV.GetComponent<UIScrollView>().ResetPosition();
        ShowSV.transform.localPosition = new Vector3(-45, 0, 0);
        ShowSV.GetComponent<UIPanel>().clipOffset = new Vector2(0, 0);

        List<TrapEClone> EList = DataCenter.GetInstance().getTrapEList();

        // The first cell, at x = -150, becomes the trigger template: its TrapEClone is removed and
        // a TrapTClone is added in its place.
        GameObject go = GameObject.Instantiate(mClone) as GameObject;
        go.name = "ItemBg";
        go.transform.parent = ShowSV.transform;
        go.transform.localPosition = new Vector3(-150, 0, 0);
        go.transform.localScale = Vector3.one * 0.8f;
        TrapEClone tec = go.GetComponentInChildren<TrapEClone>();
        if (tec != null)
            Destroy(tec);
        TrapTClone ttc = tec.gameObject.AddComponent<TrapTClone>();
        ttc.initUI();
        UIEventListener.Get(ttc.gameObject).onClick = CloneObj;

        //遍历已经保存的  陷阱效果列表
        for (int i = 0; i < EList.Count; i++)
        {
            GameObject go2 = GameObject.Instantiate(mClone) as GameObject;
            go2.name = "ItemBg_" + i;
            go2.transform.parent = ShowSV.transform;
            // Effect cells follow in 100-unit steps: i = 0 sits at x = -50 and i = 1 at x = 50,
            // each scaled to 0.8.
            go2.transform.localPosition = new Vector3(-150, 0, 0) + new Vector3(100, 0, 0) * (i + 1);
            go2.transform.localScale = Vector3.one * 0.8f;
            TrapEClone tec2 = go2.GetComponentInChildren<TrapEClone>();
            tec2.initTrapEClone(EList[i]);
            UIEventListener.Get(tec2.gameObject).onClick = CloneObj;
        }
    }


    /// <summary>
    /// Copies a tapped palette item into the design area and selects it. This works only in design
    /// mode and only for items whose parent name starts with ItemBg, and it copies the tapped child
    /// rather than the cell.
    /// </summary>
    public void CloneObj(GameObject go)
    {
        if (canDesign == false)
            return;
        if (go.transform.parent.name.StartsWith("ItemBg"))
        {
            GameObject obj = GameObject.Instantiate(go) as GameObject;


            if (go.GetComponent<TrapEClone>() != null)
            {
                obj.transform.parent = DesignAreaCenter.GetInstance().mEffectObj.transform;
                obj.name = go.GetComponent<TrapEClone>().imgname;
                obj.transform.localScale = Vector3.one;

                // The new id continues the list: with three effects placed, the copy gets EId 4.
                obj.GetComponent<TrapEClone>().EId = Elist.Count + 1;
                obj.GetComponent<TrapEClone>().initUI();

                Elist.Add(obj.GetComponent<TrapEClone>());
            }
            else if (go.GetComponent<TrapTClone>() != null)
            {
                obj.transform.parent = DesignAreaCenter.GetInstance().mTriggerObj.transform;
                obj.name = go.GetComponent<TrapTClone>().picture;
                obj.transform.localScale = Vector3.one;

                obj.GetComponent<TrapTClone>().id = Tlist.Count + 1;
                obj.GetComponent<TrapTClone>().initUI();

                Tlist.Add(obj.GetComponent<TrapTClone>());
            }


            //创建的物体位置按当前摇杆位置,而不是与“克隆物”的位置关系，从原始大小转为放大后的大小

            float r = MainUICenter.GetInstance().mDesignArea.transform.localScale.x;
            // The rocker position is divided by the design area's x scale to give a position
            // inside the scaled area. A rocker at (200,100) with scale 2 puts the object at
            // (100,50); the x scale is used for both axes.
            Vector3 p = MainUICenter.GetInstance().mRocker.mObj.transform.localPosition;

            obj.transform.localPosition = new Vector3(p.x / r, p.y / r, 0);

            // Placed copies lose UIDragScrollView and get DesignObj as their click handler, so
            // tapping one later selects it again.
            if (obj.GetComponent<UIDragScrollView>() != null)
                Destroy(obj.GetComponent<UIDragScrollView>());
            UIEventListener.Get(obj).onClick = DesignObj;

            DesignObj(obj);  // 直接设置物体属性
        }


    }



    /// <summary>
    /// Selects obj only in design mode and only when nothing is selected yet. Further picks are
    /// ignored until PlaceCurObj clears mCurSetObj. The palette is hidden and the design panel
    /// shown.
    /// </summary>
    private void DesignObj(GameObject obj)
    {
        if (canDesign == false)
            return;
        if (mCurSetObj != null)
            return;
        HRMusicManager.GetInstance().PlayVoice("Click");
        mCurSetObj = obj;
        ScrollBG.transform.localPosition = mInitialPos + new Vector3(0, -1000, 0);
        DesignBG.transform.localPosition = mInitialPos;

        if (mCurSetObj.GetComponent<TrapEClone>() != null)
        {
            BtnOpen.SetActive(true);
            // Effects with EffectId 1008 get no open-mode button.
            if (mCurSetObj.GetComponent<TrapEClone>().EffectId == 1008)
            {
                BtnOpen.SetActive(false);
            }
            mTBg.SetActive(true);
            mCurSetObj.GetComponent<TrapEClone>().canMove = true;

            // TID shows the linked trigger's id, or the text null when no trigger is linked.
            if (mCurSetObj.GetComponent<TrapEClone>().RelationObj != null)
                TID.text = mCurSetObj.GetComponent<TrapEClone>().RelationObj.GetComponent<TrapTClone>().id.ToString();
            else
                TID.text = "null";


            if (BtnOpen.activeSelf)
            {
                if (mCurSetObj.GetComponent<TrapEClone>().openType == 0)
                {
                    BtnOpen.GetComponentInChildren<UILabel>().text = HRLanguageManager.GetTextByKey("TEXT83");
                }
                else
                {
                    BtnOpen.GetComponentInChildren<UILabel>().text = HRLanguageManager.GetTextByKey("TEXT84");
                }
            }
        }
        else
        {
            BtnOpen.SetActive(false);
            mTBg.SetActive(false);
            mCurSetObj.GetComponent<TrapTClone>().canMove = true;
        }

        // A Rigidbody with every constraint frozen is added while the object is selected;
        // PlaceCurObj destroys it again.
        if (mCurSetObj.GetComponent<Rigidbody>() == null)
        {
            Rigidbody rb = mCurSetObj.AddComponent<Rigidbody>();
            rb.constraints = RigidbodyConstraints.FreezeAll;
        }
    }

    void Update()
    {
        if (mInstance == null)
            return;
        if (mCurSetObj != null)
        {
            // The rocker gets the selection only when it holds no other object.
            if (MainUICenter.GetInstance().mRocker.mMoveObj == null)
            {
                MainUICenter.GetInstance().mRocker.mMoveObj = mCurSetObj;
            }


            // Alpha is not clamped, so it can step slightly past 0.5 or 1.0 before the sign flips.
            mCurSetObj.GetComponent<UISprite>().alpha += changeA * Time.deltaTime;
            if (mCurSetObj.GetComponent<UISprite>().alpha <= 0.5f)
            {
                changeA = 0.5f;
            }
            else if (mCurSetObj.GetComponent<UISprite>().alpha >= 1.0f)
            {
                changeA = -0.5f;
            }
        }
    }




    /// <summary>
    /// Rebuilds the design objects from DataCenter's saved triggers and effects. Both lists are
    /// cleared first, then triggers are built, then effects, and links are restored last because
    /// linking needs both lists filled.
    /// </summary>
    public void LoadXMLCreateTrap()
    {
        Tlist.Clear();
        Elist.Clear();

        //创建触发器(复制其图片预设件)
        foreach (TriggerBase t in DataCenter.GetInstance().mTriggerList)
        {
            // A trigger reuses the effect image object from mClone: its TrapEClone is destroyed
            // and a TrapTClone is added. Unity's Destroy takes effect at the end of the frame.
            GameObject tempGo = mClone.GetComponentInChildren<TrapEClone>().gameObject;
            GameObject obj = GameObject.Instantiate(tempGo) as GameObject;

            if (obj.GetComponent<TrapEClone>() != null)
                Destroy(obj.GetComponent<TrapEClone>());

            TrapTClone trapTClone = obj.AddComponent<TrapTClone>();
            trapTClone.id = t.id;
            trapTClone.EffectID = t.EffectID;

            obj.transform.parent = DesignAreaCenter.GetInstance().mTriggerObj.transform;
            obj.name = trapTClone.picture;
            obj.transform.localScale = Vector3.one;

            trapTClone.initUI();

            Tlist.Add(trapTClone);
            // The saved position is applied after initUI, with z forced to 0.
            obj.transform.localPosition = new Vector3(t.position.x, t.position.y, 0); ;

            if (obj.GetComponent<UIDragScrollView>() != null)
                Destroy(obj.GetComponent<UIDragScrollView>());
            UIEventListener.Get(obj).onClick = DesignObj;
        }


        //创建陷阱效果(复制其图片预设件)
        foreach (EControl t in DataCenter.GetInstance().mEffectList)
        {
            GameObject tempGo = mClone.GetComponentInChildren<TrapEClone>().gameObject;

            GameObject obj = GameObject.Instantiate(tempGo) as GameObject;

            TrapEClone trapEClone = obj.GetComponent<TrapEClone>();

            trapEClone.depth = t.depth;
            trapEClone.durable = t.durable;
            trapEClone.EffectId = t.EffectId;
            trapEClone.EffectType = t.EffectType;
            trapEClone.imgname = t.imgname;
            trapEClone.IntervalTime = t.IntervalTime;
            trapEClone.keepTime = t.keepTime;
            trapEClone.openType = t.openType;
            trapEClone.rotate = t.rotate;
            trapEClone.RelationObj = null;
            // The effect id comes from the saved ControlId rather than the list position.
            trapEClone.EId = t.ControlId;

            obj.transform.parent = DesignAreaCenter.GetInstance().mEffectObj.transform;
            obj.name = t.imgname;
            obj.transform.localScale = Vector3.one;

            trapEClone.initUI();
            Elist.Add(trapEClone);

            obj.transform.localPosition = new Vector3(t.EPos.x, t.EPos.y, 0);
            // The saved rotate value becomes the z angle.
            obj.transform.localEulerAngles = new Vector3(0, 0, t.rotate);

            if (obj.GetComponent<UIDragScrollView>() != null)
                Destroy(obj.GetComponent<UIDragScrollView>());
            UIEventListener.Get(obj).onClick = DesignObj;
        }



        // Links are restored from each trigger's EffectID, a list of effect ids joined by '_':
        // "2_5" links the effects with EId 2 and 5 to that trigger. When several triggers name the
        // same effect, the last one processed keeps it. A part that is not an integer makes
        // int.Parse throw.
        if (Tlist.Count > 0)
        {
            foreach (TrapTClone t in Tlist)
            {
                if (t.EffectID != string.Empty)
                {
                    string[] EIdGroup = t.EffectID.Split('_');
                    foreach (string s in EIdGroup)
                    {
                        int EID = int.Parse(s);
                        foreach (TrapEClone tec in Elist)
                        {
                            //如果有相关列表中包含的ID时
                            if (tec.EId == EID)
                            {
                                tec.RelationObj = t.gameObject;
                                // Only the first effect with a matching EId is linked.
                                break;
                            }
                        }
                    }

                }//if
            }//foreach
        }
    }

    /// <summary>
    /// OK and Back both let go of the selected object this way.
    /// </summary>
    private void PlaceCurObj()
    {
        //确定好位置，不可移动了
        if (mCurSetObj.GetComponent<TrapEClone>() != null)
            mCurSetObj.GetComponent<TrapEClone>().canMove = false;
        else
            mCurSetObj.GetComponent<TrapTClone>().canMove = false;

        //摧毁刚体
        if (mCurSetObj.GetComponent<Rigidbody>() != null)
            Destroy(mCurSetObj.GetComponent<Rigidbody>());

        // Callers check mCurSetObj for null first. Alpha is reset to 1 because the blink may have
        // left it anywhere near 0.5 to 1.0, and releasing the rocker stops it moving this object.
        mCurSetObj.GetComponent<BoxCollider>().isTrigger = false;
        mCurSetObj.GetComponent<UISprite>().alpha = 1;
        mCurSetObj = null;
        MainUICenter.GetInstance().mRocker.mMoveObj = null;
    }

    /// <summary>
    /// Handles every panel button, telling them apart by the clicked GameObject's name.
    /// </summary>
    void onClick(GameObject go)
    {
        if (go.name == "BtnBack")  //返回
        {
            HRMusicManager.GetInstance().PlayVoice("Cancel");
            // Back leaves design mode, places any selection, hides both panels, shows mLeftDown
            // and mRightUp again and closes the TrapUIObj scene.
            canDesign = false;
            if (mCurSetObj != null)
                PlaceCurObj();
            ScrollBG.transform.localPosition = mInitialPos + new Vector3(0, -1000, 0);
            DesignBG.transform.localPosition = mInitialPos + new Vector3(0, -1000, 0);

            MainUICenter.GetInstance().mLeftDown.SetActive(true);
            MainUICenter.GetInstance().mRightUp.SetActive(true);
            DesignAreaCenter.GetInstance().SetDesignBox(0);
            DataCenter.GetInstance().CloseScene("TrapUIObj");
        }
        else if (go.name == "BtnDelete") //删除
        {
            HRMusicManager.GetInstance().PlayVoice("Cancel");
            if (mCurSetObj.GetComponent<Rigidbody>() != null)
                Destroy(mCurSetObj.GetComponent<Rigidbody>());
            if (mCurSetObj.GetComponent<TrapEClone>() != null)
            {
                TrapEClone tc = mCurSetObj.GetComponent<TrapEClone>();
                // The remaining effects are renumbered to their new positions: deleting EId 2 from
                // 1, 2, 3 leaves 1, 2. Links are held as GameObject references, so renumbering
                // keeps them, though the ids TID shows can change.
                Elist.Remove(tc);
                for (int i = 0; i < Elist.Count; i++)
                {
                    Elist[i].EId = i + 1;
                    Elist[i].initUI();
                }
                tc.delete();
            }
            else
            {
                TrapTClone tc = mCurSetObj.GetComponent<TrapTClone>();
                Tlist.Remove(tc);
                for (int i = 0; i < Tlist.Count; i++)
                {
                    Tlist[i].id = i + 1;
                    Tlist[i].initUI();
                }
                tc.delete();
            }
            // After a delete the palette is shown again and the rocker is released.
            ScrollBG.transform.localPosition = mInitialPos;
            DesignBG.transform.localPosition = mInitialPos + new Vector3(0, -1000, 0);
            MainUICenter.GetInstance().mRocker.mMoveObj = null;

        }
        else if (go.name == "BtnRotate")  //旋转
        {
            HRMusicManager.GetInstance().PlayVoice("Click");
            if (mCurSetObj != null)
            {
                if (mCurSetObj.GetComponent<TrapEClone>() != null)
                {
                    // Each press adds 90 degrees, and the value is not wrapped, so four presses
                    // give 360.
                    mCurSetObj.GetComponent<TrapEClone>().rotate += 90;
                    mCurSetObj.GetComponent<TrapEClone>().initUI();
                }
                else
                {
                    mCurSetObj.GetComponent<TrapTClone>().rotate += 90;
                    mCurSetObj.GetComponent<TrapTClone>().initUI();
                }
            }
        }
        else if (go.name == "BtnOK")  //确定
        {
            HRMusicManager.GetInstance().PlayVoice("Click");
            // OK places the selection and returns to the palette, staying in design mode.
            if (mCurSetObj != null)
                PlaceCurObj();
            ScrollBG.transform.localPosition = mInitialPos;
            DesignBG.transform.localPosition = mInitialPos + new Vector3(0, -1000, 0);
        }
        else if (go.name == "BtnOpen")//改变打开方式
        {
            HRMusicManager.GetInstance().PlayVoice("Click");
            if (mCurSetObj != null)
            {
                // The open mode changes only for an effect linked to a trigger. 1 - openType swaps
                // 0 and 1, and the label shows TEXT83 for 0 and TEXT84 otherwise.
                if (mCurSetObj.GetComponent<TrapEClone>().RelationObj == null)
                {
                    return;
                }
                mCurSetObj.GetComponent<TrapEClone>().openType = 1 - mCurSetObj.GetComponent<TrapEClone>().openType;
                if (mCurSetObj.GetComponent<TrapEClone>().openType == 0)
                {
                    go.GetComponentInChildren<UILabel>().text = HRLanguageManager.GetTextByKey("TEXT83");
                }
                else
                {
                    go.GetComponentInChildren<UILabel>().text = HRLanguageManager.GetTextByKey("TEXT84");
                }
            }
        }
        else if (go.name == "BtnLeft")//箭头指向左
        {
            HRMusicManager.GetInstance().PlayVoice("Click");
            if (mCurSetObj != null)
            {

                // With no triggers the link is simply cleared.
                if (Tlist.Count == 0)
                {
                    mCurSetObj.GetComponent<TrapEClone>().RelationObj = null;
                    TID.text = "null";
                    return;
                }

                // The link cycles through positions -1 (no trigger) to Count-1, and a link missing
                // from Tlist also counts as -1. With three triggers, Left goes none, 2, 1, 0,
                // none: from -1 it steps to -2 and wraps to the last trigger.
                int n = -1;
                GameObject GO = mCurSetObj.GetComponent<TrapEClone>().RelationObj;
                if (GO != null)
                {
                    n = Tlist.IndexOf(GO.GetComponent<TrapTClone>());
                }


                n = n - 1;
                if (n < -1)
                {
                    n = Tlist.Count - 1;
                    mCurSetObj.GetComponent<TrapEClone>().RelationObj = Tlist[n].gameObject;
                }
                else if (n == -1)
                {
                    mCurSetObj.GetComponent<TrapEClone>().RelationObj = null;
                }
                else
                {
                    mCurSetObj.GetComponent<TrapEClone>().RelationObj = Tlist[n].gameObject;
                }


                if (mCurSetObj.GetComponent<TrapEClone>().RelationObj != null)
                    TID.text = mCurSetObj.GetComponent<TrapEClone>().RelationObj.GetComponent<TrapTClone>().id.ToString();
                else
                    TID.text = "null";
            }
        }
        else if (go.name == "BtnRight")//箭头指向右
        {
            HRMusicManager.GetInstance().PlayVoice("Click");
            if (mCurSetObj != null)
            {
                if (Tlist.Count == 0)
                {
                    mCurSetObj.GetComponent<TrapEClone>().RelationObj = null;
                    TID.text = "null";
                    return;
                }

                int n = -1;
                GameObject GO = mCurSetObj.GetComponent<TrapEClone>().RelationObj;
                if (GO != null)
                {
                    n = Tlist.IndexOf(GO.GetComponent<TrapTClone>());
                }
                // Right runs the other way: none, 0, 1, 2, none for three triggers, wrapping to
                // none past the last one.
                n = n + 1;
                if (n >= Tlist.Count)
                {
                    n = -1;
                    mCurSetObj.GetComponent<TrapEClone>().RelationObj = null;
                }
                else
                {
                    mCurSetObj.GetComponent<TrapEClone>().RelationObj = Tlist[n].gameObject;
                }


                if (mCurSetObj.GetComponent<TrapEClone>().RelationObj != null)
                    TID.text = mCurSetObj.GetComponent<TrapEClone>().RelationObj.GetComponent<TrapTClone>().id.ToString();
                else
                    TID.text = "null";
            }
        }
    }

}
