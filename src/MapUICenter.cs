/*
 * A MonoBehaviour that runs the map editor panels: it finds its widgets by name, fills a
 * scrollable palette of pieces, copies a clicked palette piece into the design area and lets the
 * player move, stretch, rotate, place or delete one selected piece at a time. ShowList opens the
 * "MapUIObj" scene, calls Init and builds the palette. CloneObj and DesignObj make a piece the
 * selection, Update resizes and pulses it every frame, and onClick handles the four buttons. The
 * selection is shared through mCurSetObj, mCurObjSize, mTimesW and mTimesH, which DesignObj sets
 * and PlaceCurObj or Delete clears. LoadXMLCreateMap rebuilds a stored map through CreateMapObj,
 * or builds a blank one with four border walls and start and finish markers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using PublicXml;

/// <summary>
/// 代码创建地图的操作界面
/// </summary>
public class MapUICenter : MonoBehaviour {
    /// <summary>
    /// Set only in Init, so GetInstance returns null and Update does nothing until Init has run
    /// once.
    /// </summary>
    protected static MapUICenter mInstance;
	
	/// <summary>
	/// 当前正在设置的物体
	/// </summary>
	public GameObject mCurSetObj;
	
	/// <summary>
	/// 克隆出的对象：地面
	/// </summary>
	public GameObject mClone1;
	/// <summary>
	/// 克隆出的对象：墙壁
	/// </summary>
    public GameObject mClone2;
	/// <summary>
	/// 克隆出的对象：升降门
	/// </summary>
    public GameObject mClone3;
	/// <summary>
	/// 克隆出的对象：木盒子
	/// </summary>
    public GameObject mClone4;
	/// <summary>
	/// 克隆出的对象：移动开关
	/// </summary>
    public GameObject mClone5;
	/// <summary>
	/// 克隆出的对象：美术物
	/// </summary>
    public GameObject mClone6;
	/// <summary>
	/// 克隆出的对象:起始点和终点
	/// </summary>
    public GameObject mClone7;
	
	/// <summary>
	/// 克隆出的对象：label（用于显示在克隆对象上的中文标注）
	/// </summary>
	public GameObject mCloneLabel;
	
	/// <summary>
	/// 根节点
	/// </summary>
	public GameObject UIparent;
	
	/// <summary>
	/// Both panels are shown by placing them at this position and hidden by moving them 1000 units
	/// below it.
	/// </summary>
	private Vector3 mInitialPos = new Vector3(0, 70, 0);
	private GameObject ScrollBG;
	private GameObject DesignBG;
	
	private GameObject BtnBack;
	private GameObject BtnDelete;
	private GameObject BtnRotate;
	private GameObject BtnOK;
	
	/// <summary>
	/// Alpha change per second for the selected piece. Update flips its sign at 0.5 and at 1, so
	/// alpha swings between them and one full pulse takes about two seconds.
	/// </summary>
	private float changeA = -0.5f;
	
	private UIScrollBar LengthSB;
	private UIScrollBar WidthSB;

	/// <summary>
	/// 用于实例化出的显示用的对象的容器
	/// </summary>
	private GameObject ShowSV;
	
	public bool canDesign;												//是否可以设计物体（用于设置一些引导，使玩家初步设计一个）
	
	/// <summary>
	/// DesignObj and the rotate button overwrite this with (area size − natural size) / natural
	/// size. For an area 1000 wide and a piece 200 wide that is 4, so a full length bar gives 200 +
	/// 200·1·4 = 1000 and the piece fills the area.
	/// </summary>
	public float mTimesW = 2f;											//设计出的宽度是原对象宽度的?倍
	public float mTimesH = 2f;											//设计出的高度是原对象高度的?倍
	/// <summary>
	/// Natural pixel-perfect size of the selected piece and the base of Update's size formula. It
	/// is reset to zero whenever nothing is selected.
	/// </summary>
	private Vector2 mCurObjSize = new Vector2(0, 0);					//正在设计的物体的尺寸
	
	/// <summary>
	/// 正在显示的物体类型
	/// </summary>
	public int curType = 1;
	
	/// <summary>
	/// 获取一个实例
	/// </summary>
	public static MapUICenter GetInstance(){
		return mInstance;
	}
	
	/// <summary>
	/// Can run again on each ShowList; it rebinds the cached widgets and button handlers. With
	/// duplicate names, the last match in the child traversal wins.
	/// </summary>
	public void Init()
	{
		mInstance = this;
        Transform[] transArr = gameObject.GetComponentsInChildren<Transform>();
        for (int i = 0; i < transArr.Length; i++)
        {
		    if (transArr[i].name == "BtnBack")
		    {
			    BtnBack = transArr[i].gameObject;
		    }
            else if (transArr[i].name == "ShowSV")
            {
                ShowSV = transArr[i].gameObject;
            }
            else if (transArr[i].name == "BtnDelete")
            {
                BtnDelete = transArr[i].gameObject;
            }
            else if (transArr[i].name == "BtnRotate")
            {
                BtnRotate = transArr[i].gameObject;
            }
            else if (transArr[i].name == "BtnOK")
            {
                BtnOK = transArr[i].gameObject;
            }
            else if (transArr[i].name == "LengthSB")
            {
                LengthSB = transArr[i].gameObject.GetComponent<UIScrollBar>();
            }
            else if (transArr[i].name == "WidthSB")
            {
                WidthSB = transArr[i].gameObject.GetComponent<UIScrollBar>();
            }
            else if (transArr[i].name == "ScrollBG")
            {
                ScrollBG = transArr[i].gameObject;
            }
            else if (transArr[i].name == "DesignBG")
            {
                DesignBG = transArr[i].gameObject;
            }
        }
		// All four buttons share one handler, which branches on the clicked object's name, so the
		// button names must match those strings.
		UIEventListener.Get(BtnBack).onClick= onClick;
		UIEventListener.Get(BtnDelete).onClick = onClick;
		UIEventListener.Get(BtnRotate).onClick = onClick;
        UIEventListener.Get(BtnOK).onClick = onClick;
		
		// Both panels start hidden; ShowList or DesignObj brings one back to mInitialPos.
		ScrollBG.transform.localPosition = mInitialPos+new Vector3(0, -1000, 0);
        DesignBG.transform.localPosition = mInitialPos + new Vector3(0, -1000, 0);
	}
	
	void Update () {
		if (mInstance == null) {
			return;
		}
		// Everything below runs only while a piece is selected.
		if (mCurSetObj != null) {
			// Hands the selected piece to the joystick so it moves the piece, unless the joystick
			// already has an object.
			if (MainUICenter.GetInstance().mRocker.mMoveObj == null) {
				MainUICenter.GetInstance().mRocker.mMoveObj = mCurSetObj;
			}
			// Pulses the selected piece's alpha so the selection stands out; PlaceCurObj sets it
			// back to 1.
			mCurSetObj.GetComponent<UISprite>().alpha += changeA*Time.deltaTime;
			if (mCurSetObj.GetComponent<UISprite>().alpha <= 0.5f) {
				changeA = 0.5f;
			}
			else if (mCurSetObj.GetComponent<UISprite>().alpha >= 1f) {
				changeA = -0.5f;
			}
			
			UISprite curSprite = mCurSetObj.GetComponent<UISprite>();
			// Type 3 pieces keep the Simple sprite set by DesignObj; the others are tiled, so
			// stretching repeats the texture instead of scaling it.
			if (mCurSetObj.GetComponent<MapClone>().type != 3) {
				curSprite.type = UIBasicSprite.Type.Tiled;
			}
			// Size = base + base·bar·limit, and each part is truncated to int separately. With
			// base 200, bar 0.5 and mTimesW 4 the width is 200 + 400 = 600; the same formula
			// drives the height from WidthSB.
			curSprite.width = (int)mCurObjSize.x + (int)((float)mCurObjSize.x* LengthSB.value * mTimesW);
			curSprite.height = (int)mCurObjSize.y +(int)( (float)mCurObjSize.y * WidthSB.value * mTimesH);
		}
	}
	
	/// <summary>
	/// 设计物体
	/// </summary>
	/// <param name="obj"></param>
	public void DesignObj(GameObject obj)
	{
		// Only one piece can be designed at a time; another must first be released by OK, Back or
		// Delete.
		if (!canDesign) return;
        if (mCurSetObj != null) return;
        HRMusicManager.GetInstance().PlayVoice("Click");
		mCurSetObj = obj;
        ScrollBG.transform.localPosition = mInitialPos + new Vector3(0, -1000, 0);
        DesignBG.transform.localPosition = mInitialPos;
        // Keeps the piece's current, possibly stretched, size before MakePixelPerfect below resets
        // it to the sprite's natural size.
        Vector2 size = new Vector2(mCurSetObj.GetComponent<UISprite>().width, mCurSetObj.GetComponent<UISprite>().height);
        mCurSetObj.GetComponent<UISprite>().type = UIBasicSprite.Type.Simple;
        mCurSetObj.GetComponent<UISprite>().MakePixelPerfect();
        mCurObjSize = new Vector2(mCurSetObj.GetComponent<UISprite>().width, mCurSetObj.GetComponent<UISprite>().height);
        //宽度方向上可以改变的大小
        mTimesW = (DesignAreaCenter.GetInstance().mSize.x - mCurObjSize.x) / mCurObjSize.x;
        //高度方向上可以改变的大小
        mTimesH = (DesignAreaCenter.GetInstance().mSize.y - mCurObjSize.y) / mCurObjSize.y;
        // The two limits computed above are replaced by one of the two branches below, which
        // depend on this angle.
        float a = mCurSetObj.transform.localEulerAngles.z;
        // localEulerAngles.z is 0..360, so % 180 between 45 and 135 catches both 90 and 270;
        // then the piece's length runs along the area's y axis and the two limits swap.
        if (a % 180 > 45 && a % 180 < 135 || a % 180 < -45 && a % 180 > -135)
        {
            mTimesW = (DesignAreaCenter.GetInstance().mSize.y - mCurObjSize.x) / mCurObjSize.x;
            mTimesH = (DesignAreaCenter.GetInstance().mSize.x - mCurObjSize.y) / mCurObjSize.y;
        }
        else
        {
            mTimesW = (DesignAreaCenter.GetInstance().mSize.x - mCurObjSize.x) / mCurObjSize.x;
            mTimesH = (DesignAreaCenter.GetInstance().mSize.y - mCurObjSize.y) / mCurObjSize.y;
        }

        //根据当前物体的宽度和高度在两个scrollbar上找到相应的值
        float lenV = (size.x-mCurObjSize.x) / (mTimesW * mCurObjSize.x);
        float widV = (size.y-mCurObjSize.y) / (mTimesH * mCurObjSize.y);
        LengthSB.value = lenV;
        WidthSB.value = widV;

        // Puts back the stretched size that MakePixelPerfect replaced, so the piece does not jump
        // in size before Update recomputes it from the bars.
        mCurSetObj.GetComponent<UISprite>().width = (int)size.x;
        mCurSetObj.GetComponent<UISprite>().height = (int)size.y;

        //设计地面的时候，只有地面能变长和变宽
        if (mCurSetObj.GetComponent<MapClone>().type == 1) {
            LengthSB.gameObject.SetActive(true);
            WidthSB.gameObject.SetActive(true);
        }
        else if (mCurSetObj.GetComponent<MapClone>().type == 2) {
            LengthSB.gameObject.SetActive(true);
            WidthSB.gameObject.SetActive(false);
        }
        else {
            LengthSB.gameObject.SetActive(false);
            WidthSB.gameObject.SetActive(false);
        }

        // A fully frozen Rigidbody is added while the piece is being designed; PlaceCurObj and
        // Delete remove it again.
        if (mCurSetObj.GetComponent<Rigidbody>() == null)
        {
            Rigidbody objRig = mCurSetObj.AddComponent<Rigidbody>();
            objRig.constraints = RigidbodyConstraints.FreezeAll;
        }
        // PlaceCurObj sets this back to false when the piece is released.
        mCurSetObj.GetComponent<MapClone>().canMove = true;
	}
	
	/// <summary>
	/// 显示列表
	/// </summary>
	/// <param name="type"></param>
	public void ShowList(int type) {
		// Opens the list scene and then re-runs Init, which shows the list panel and hides the
		// design panel.
		DataCenter.GetInstance().OpenScene("MapUIObj", UIparent.transform);
		Init();
		curType = type;
		ScrollBG.transform.localPosition = mInitialPos;
        DesignBG.transform.localPosition = mInitialPos + new Vector3(0, -1000, 0);

		//清除上一次的显示的列表
		Transform[] trans = ShowSV.GetComponentsInChildren<Transform>();
		foreach (var item in trans) {
			if (item.name != "ShowSV") {
				GameObject.Destroy(item.gameObject);
			}
		}
		// Resets scroll position, panel position and clip offset so the new list starts at its
		// left edge.
		ShowSV.GetComponent<UIScrollView>().ResetPosition();
        ShowSV.transform.localPosition = new Vector3(-45, 0, 0);
		ShowSV.GetComponent<UIPanel>().clipOffset = new Vector2(0,0);

		//列表真正的显示
		List<MapClone> mList = DataCenter.GetInstance().getMapListByType(type);
		for (int i = 0; i < mList.Count; ++i) {
            // The template is chosen by the number after the last underscore in img_name, e.g. a
            // name ending "_3" uses mClone3. 6 reuses the wall template, other numbers skip the
            // entry, and a non-numeric ending makes int.Parse throw.
            int imgVal = int.Parse(mList[i].img_name.Split('_')[mList[i].img_name.Split('_').Length - 1]);
            GameObject itemBg = null;
            if (imgVal == 1)
            {
                itemBg = Instantiate(mClone1) as GameObject;
            }
            else if (imgVal == 2)
            {
                itemBg = Instantiate(mClone2) as GameObject;
            }
            else if (imgVal == 3)
            {
                itemBg = Instantiate(mClone3) as GameObject;
            }
            else if (imgVal == 4)
            {
                itemBg = Instantiate(mClone4) as GameObject;
            }
            else if (imgVal == 5)
            {
                itemBg = Instantiate(mClone5) as GameObject;
            }
            else if (imgVal == 6)
            {
                itemBg = Instantiate(mClone2) as GameObject;
            }
            if (itemBg == null) 
            {
                continue;
            }
			itemBg.name = "ItemBg_" + i;
            itemBg.transform.parent = ShowSV.transform;
            // Items sit 100 units apart starting at x = −150: −150, −50, 50 and so on.
            itemBg.transform.localPosition = new Vector3(-150, 0, 0) + new Vector3(100,0,0) * i;
            itemBg.transform.localScale = Vector3.one * 0.8f;
			// Copies the list entry's data into the template's MapClone; CloneObj and DesignObj
			// later read type and name from it.
			MapClone mapClone = itemBg.GetComponentInChildren<MapClone>();
			mapClone.type = mList[i].type;
			mapClone.depth = mList[i].depth;
			mapClone.img_name = mList[i].img_name;
			mapClone.angle = mList[i].angle;
			mapClone.name = mList[i].name;
			// Palette items are told apart from placed pieces in CloneObj by their parent's
			// "ItemBg_" name.
			UIEventListener.Get(mapClone.gameObject).onClick = CloneObj;
			UISprite objSprite = mapClone.gameObject.GetComponent<UISprite>();
			objSprite.spriteName = mList[i].img_name;
			objSprite.MakePixelPerfect();
			objSprite.depth = mList[i].depth;
			// Scales the longer side to about 100 units minus a margin: a sprite 200 wide gets
			// 100/200 − 0.07 = 0.43, so it is drawn about 86 wide.
			if (objSprite.width > objSprite.height) {
				float b = 100f / objSprite.width-0.07f;
				objSprite.gameObject.transform.localScale = Vector3.one * b;
			}
			else {
				float c = 100f / objSprite.height-0.07f;
				objSprite.gameObject.transform.localScale = Vector3.one * c;
			}
		}
	}
	
	/// <summary>
	/// 克隆物体
	/// </summary>
	public void CloneObj(GameObject go) {
		// Handles two cases: a palette item, whose parent is an "ItemBg_" slot, is copied into the
		// design area; otherwise a placed piece is reselected.
		if (!canDesign) return;
		if (go.transform.parent.name.StartsWith("ItemBg")) {
            GameObject obj = Instantiate(go) as GameObject;
            if (go.GetComponent<MapClone>().type == 1)
            {
                // Type 1 floor pieces go under the floor container, and everything else goes under
                // the body container.
                obj.transform.parent = DesignAreaCenter.GetInstance().mFloorObj.transform;
            }
            else
            {
                obj.transform.parent = DesignAreaCenter.GetInstance().mBodyObj.transform;
            }
            obj.transform.localScale = Vector3.one;
            // Places the copy at the joystick marker's local position divided by the design area's
            // x scale: a marker at (100, 50) with scale 0.5 gives (200, 100).
            float scale = MainUICenter.GetInstance().mDesignArea.transform.localScale.x;
            Vector3 MainV = MainUICenter.GetInstance().mRocker.mObj.transform.localPosition;
            obj.transform.localPosition = new Vector3(MainV.x / scale, MainV.y / scale, 0);
			obj.name = go.GetComponent<MapClone>().name;
			obj.GetComponent<MapClone>().initUI();
			// The copy no longer belongs to the palette, so the component that forwards drags to
			// the scroll view is removed.
			if (obj.GetComponent<UIDragScrollView>() != null)
			{
				GameObject.Destroy(obj.GetComponent<UIDragScrollView>());
			}
			// Later clicks on the copy take the else branch below, which reselects it.
			UIEventListener.Get(obj).onClick = CloneObj;
			// If another piece is still selected, DesignObj returns early and the copy stays in
			// the area unselected.
			DesignObj(obj);
		}
		else {
			// A placed piece can be reselected only when its type matches the palette list
			// currently shown.
			if (curType != go.GetComponent<MapClone>().type) {
				//如果点击的不是克隆的对象，则点击的那个对象必须与当前正在显示的列表的对象类型相同
				return;
			}
			// CreateMapObj names every matter piece, including the start and finish markers,
			// "Matter_…", so these are never selected.
			if (go.name.StartsWith("Matter")) {
				//美术物不可设计
				return;
			}
			DesignObj(go);
		}
	}

    private void onClick(GameObject go)
    {
        // Back releases any selected piece, turns design off, hides both panels, restores the main
        // UI and closes the list scene.
        if (go.name == "BtnBack")
        {
            HRMusicManager.GetInstance().PlayVoice("Cancel");
            canDesign = false;
            if (mCurSetObj != null) {
                PlaceCurObj();
            }
			ScrollBG.transform.localPosition = mInitialPos+new Vector3(0, -1000, 0);
            DesignBG.transform.localPosition = mInitialPos + new Vector3(0, -1000, 0);
            MainUICenter.GetInstance().mLeftDown.SetActive(true);
            MainUICenter.GetInstance().mRightUp.SetActive(true);
            DesignAreaCenter.GetInstance().SetDesignBox(0);
			DataCenter.GetInstance().CloseScene("MapUIObj");
        }
        else if (go.name == "BtnDelete")
        {
            // Delete strips the design-time Rigidbody, calls the piece's own delete, clears the
            // selection and returns to the list with both bars at zero.
            HRMusicManager.GetInstance().PlayVoice("Cancel");
			if (mCurSetObj != null) {
				if (mCurSetObj.GetComponent<Rigidbody>() != null) {
					GameObject.Destroy(mCurSetObj.GetComponent<Rigidbody>());
				}
				mCurSetObj.GetComponent<BoxCollider>().isTrigger = false;
				mCurSetObj.GetComponent<MapClone>().delete();
				mCurSetObj = null;
				mCurObjSize = new Vector2(0, 0);
				ScrollBG.transform.localPosition = mInitialPos;
				DesignBG.transform.localPosition = mInitialPos + new Vector3(0, -1000, 0);
				LengthSB.value = 0f;
				WidthSB.value = 0f;
				MainUICenter.GetInstance().mRocker.mMoveObj = null;
			}
        }
        else if (go.name == "BtnRotate")
        {
            HRMusicManager.GetInstance().PlayVoice("Click");
            if (mCurSetObj != null)
            {
				// The new angle is applied through refreshUI. The limits below read the
				// transform's z angle, so they follow the new angle only if refreshUI has already
				// rotated the transform.
				mCurSetObj.GetComponent<MapClone>().angle += 90f;
				mCurSetObj.GetComponent<MapClone>().refreshUI();
                float a = mCurSetObj.transform.localEulerAngles.z;
				// The bar values are not changed, so the size changes with the new limit: for an
				// area 1000×600 and a base 200×50, mTimesW drops from 4 to (600 − 200)/200 = 2,
				// and the same length bar gives a shorter piece.
				if (a % 180 > 45 && a % 180 < 135 || a % 180 < -45 && a % 180 > -135) {
					mTimesW = (DesignAreaCenter.GetInstance().mSize.y - mCurObjSize.x) / mCurObjSize.x;
					mTimesH = (DesignAreaCenter.GetInstance().mSize.x - mCurObjSize.y) / mCurObjSize.y;
				}
				else {
					mTimesW = (DesignAreaCenter.GetInstance().mSize.x - mCurObjSize.x) / mCurObjSize.x;
					mTimesH = (DesignAreaCenter.GetInstance().mSize.y - mCurObjSize.y) / mCurObjSize.y;
				}
            }
        }
        else if(go.name == "BtnOK")
        {
            // OK returns to the list panel even when nothing was selected; the bars reset only
            // when a piece was placed.
            HRMusicManager.GetInstance().PlayVoice("Click");
            if (mCurSetObj != null) {
                PlaceCurObj();
				LengthSB.value = 0f;
                WidthSB.value = 0f;
            }
			ScrollBG.transform.localPosition = mInitialPos;
			DesignBG.transform.localPosition = mInitialPos + new Vector3(0, -1000, 0);
        }
    }

    /// <summary>
    /// Confirming locks the piece in place and restores full alpha, ending the pulse; OK and Back
    /// both let go of the piece this way.
    /// </summary>
    private void PlaceCurObj() {
        mCurSetObj.GetComponent<MapClone>().canMove = false;
        if (mCurSetObj.GetComponent<Rigidbody>() != null) {
            GameObject.Destroy(mCurSetObj.GetComponent<Rigidbody>());
        }
        // The collider is left as a non-trigger once the piece is placed.
        mCurSetObj.GetComponent<BoxCollider>().isTrigger = false;
        mCurSetObj.GetComponent<UISprite>().alpha = 1.0f;
        mCurSetObj = null;
        mCurObjSize = new Vector2(0, 0);
        // Frees the joystick; Update gives it the next selection only once mCurSetObj is set
        // again.
        MainUICenter.GetInstance().mRocker.mMoveObj = null;
    }

    /// <summary>
    /// 导入到现有的xml中
    /// </summary>
    public void LoadXMLCreateMap() {
        // Rebuilds the map stored under ChooseID; if there is no such entry, a blank map is built
        // in the else branch.
        Dictionary<int, PublicXml.Map> value = XMLUtil.GetInstance().Map_XML;
        PublicXml.Map m = null;
        if (value.ContainsKey(XMLUtil.GetInstance().ChooseID)) {
            m = value[XMLUtil.GetInstance().ChooseID];
        }
        if (m != null) {
            List<PublicXml.Ground> gList = m.ListGround;
            List<PublicXml.Wall> wList = m.ListWall;
            List<PublicXml.Matter> mList = m.ListMatter;
            foreach (var item in gList)
            {
                int imgVal = 1;
                // Ground pictures starting with "Shadow" use template 1; the others take the
                // number after their last underscore.
                if (item.picture.StartsWith("Shadow")) {
                    imgVal = 1;
                }
                else {
                    imgVal = int.Parse(item.picture.Split('_')[item.picture.Split('_').Length - 1]);
                }
                CreateMapObj(item, null, null, imgVal);
            }
            foreach (var item in wList)
            {
                int imgVal = int.Parse(item.picture.Split('_')[item.picture.Split('_').Length - 1]);
                CreateMapObj(null, item, null, imgVal);
            }
            foreach (var item in mList)
            {
                // Matter pieces always use template 1; CreateMapObj sets their sprite, atlas and
                // size from the data.
                CreateMapObj(null, null, item, 1);
            }
            // Only a start marker is created in this branch, from the map's StartX and StartY,
            // using template 4 at 153×153.
            Vector2 start = new Vector2(m.StartX, m.StartY);
            PublicXml.Matter mStart = new PublicXml.Matter();
            mStart.picture = "Start";
            mStart.position_X = start.x;
            mStart.position_Y = start.y;
            mStart.rotate = 0;
            mStart.lenth = 153;
            mStart.weight = 153;
            mStart.depth = 4;
            mStart.height = 160f;
            mStart.pictureType = 0;
            mStart.matterType = 0;
            mStart.shadow = 0;
            GameObject mObjStart = CreateMapObj(null,null,mStart,4);
        }
        else {
            //生成四周的墙体
            for (int i = 0; i < 4; i++) {
                PublicXml.Wall w = new PublicXml.Wall();
                w.depth = 1;
                w.picture = "W_All_1";
                w.pictureType = 0;
                w.wallType = 0;
                w.rotate = 90f * i;
                if (i % 2 == 0)
                {
                    w.lenth = DesignAreaCenter.GetInstance().mSize.x+50;
                }
                else {
                    w.lenth = DesignAreaCenter.GetInstance().mSize.y+50;
                }
                w.weight = 25;
                if (i == 0)
                {
                    w.position_X = 0f;
                    // The wall centre sits 12.5 outside the edge, so its inner face lies on the
                    // edge: with an area 600 high the top wall is at y = 312.5 and covers 300 to
                    // 325.
                    w.position_Y = DesignAreaCenter.GetInstance().mSize.y/2f+12.5f;
                }
                else if(i == 1){
                    w.position_X = DesignAreaCenter.GetInstance().mSize.x/2f + 12.5f;
                    w.position_Y = 0f;
                }
                else if (i == 2) {
                    w.position_X = 0;
                    w.position_Y = - DesignAreaCenter.GetInstance().mSize.y / 2f - 12.5f;
                }
                else if (i == 3) {
                    w.position_X = -DesignAreaCenter.GetInstance().mSize.x/2f-12.5f;
                    w.position_Y = 0;
                }
                w.height = 300;
                GameObject tempObj = CreateMapObj(null, w, null, 1);
                // Border walls live in the fixed container with their collider removed, which
                // CreateMapObj also does for the "W_All_1" picture.
                tempObj.transform.parent = DesignAreaCenter.GetInstance().mFixedObj.transform;
                //由于设计出的是空白地图，所以四周不需要碰撞区域
                if (tempObj.GetComponentInChildren<BoxCollider>() != null)
                {
                    GameObject.Destroy(tempObj.GetComponentInChildren<BoxCollider>());
                }
            }
            // The "Finish" marker is placed at end (200, 0) and the "Start" marker at start (−200,
            // 0).
            Vector2 start = new Vector2(-200, 0);
            Vector2 end = new Vector2(200, 0);
            PublicXml.Matter mStart = new PublicXml.Matter();
            mStart.picture = "Finish";
            mStart.position_X = end.x;
            mStart.position_Y = end.y;
            mStart.rotate = 0;
            mStart.lenth = 153;
            mStart.weight = 153;
            mStart.depth = 4;
            mStart.height = 160f;
            mStart.pictureType = -2;
            mStart.matterType = 0;
            mStart.shadow = 0;
            GameObject mObjStart = CreateMapObj(null, null, mStart, 4);
            PublicXml.Matter mEnd = new PublicXml.Matter();
            mEnd.picture = "Start";
            mEnd.position_X = start.x;
            mEnd.position_Y = start.y;
            mEnd.rotate = 0;
            mEnd.lenth = 153;
            mEnd.weight = 153;
            mEnd.depth = 4;
            mEnd.height = 160f;
            mEnd.pictureType = 0;
            mEnd.matterType = 0;
            mEnd.shadow = 0;
            GameObject mObjEnd = CreateMapObj(null, null, mEnd, 4);
        }
    }

    /// <summary>
    /// 根据数据在地图编辑界面创建相应的物体（区分地面，墙壁和美术物）
    /// </summary>
    /// <param name="g"></param>
    /// <param name="w"></param>
    /// <param name="m"></param>
    /// <param name="i"></param>
    /// <returns></returns>
    public GameObject CreateMapObj(PublicXml.Ground g,PublicXml.Wall w,PublicXml.Matter m ,int i){
        // The template is picked by i: 1 to 5 use the matching template and 6 reuses template 2.
        // Any other i leaves tempClone null, and the Instantiate line then throws.
        GameObject tempClone = null;
        GameObject tempObj = null;
        if (i == 1) {
            tempClone = mClone1.GetComponentInChildren<MapClone>().gameObject;
        }
        else if (i == 2)
        {
            tempClone = mClone2.GetComponentInChildren<MapClone>().gameObject;
        }
        else if (i == 3)
        {
            tempClone = mClone3.GetComponentInChildren<MapClone>().gameObject;
        }
        else if (i == 4)
        {
            tempClone = mClone4.GetComponentInChildren<MapClone>().gameObject;
        }
        else if (i == 5)
        {
            tempClone = mClone5.GetComponentInChildren<MapClone>().gameObject;
        }
        else if (i == 6)
        {
            tempClone = mClone2.GetComponentInChildren<MapClone>().gameObject;
        }
        // Copies the sprite-bearing object inside the template; the blocks below fill in its data.
        // Callers pass exactly one of g, w and m.
        tempObj = Instantiate(tempClone.GetComponentInChildren<UISprite>().gameObject) as GameObject;
        ////地面
        if (g != null) {
            tempObj.name = "Ground";
            tempObj.transform.parent = DesignAreaCenter.GetInstance().mFloorObj.transform;
            tempObj.GetComponent<UISprite>().spriteName = g.picture;
            // pictureType 0 tiles the sprite, 3 makes it Simple, and any other value keeps the
            // template's sprite type.
            if (g.pictureType == 0) {
                tempObj.GetComponent<UISprite>().type = UIBasicSprite.Type.Tiled;
            }
            else if(g.pictureType == 3){
                tempObj.GetComponent<UISprite>().type = UIBasicSprite.Type.Simple;
            }
            tempObj.GetComponent<UISprite>().MakePixelPerfect();
            tempObj.GetComponent<UISprite>().depth = g.depth;
            tempObj.transform.localScale = Vector3.one;
            // The size goes through text, so a value whose text has a decimal part, such as 100.5,
            // makes int.Parse throw.
            tempObj.GetComponent<UISprite>().width = int.Parse(g.lenth.ToString());
            tempObj.GetComponent<UISprite>().height = int.Parse(g.weight.ToString());
            tempObj.transform.localPosition = new Vector3(g.position_X, g.position_Y, 0);
            tempObj.transform.localEulerAngles = new Vector3(0, 0, g.rotate);
            MapClone groundClone = tempObj.GetComponent<MapClone>();
            groundClone.angle = g.rotate;
            groundClone.depth = g.depth;
            groundClone.img_name = g.picture;
            groundClone.type = 1;
            groundClone.name = "Ground";
            // Clicks on built pieces go to CloneObj's reselect branch, like copies made from the
            // palette.
            UIEventListener.Get(tempObj).onClick = CloneObj;
            if(tempObj.GetComponent<UIDragScrollView>()!=null)
            {
                GameObject.Destroy(tempObj.GetComponent<UIDragScrollView>());
            }
        }
        //墙壁
        if (w != null) {
            tempObj.name = string.Format("Wall_{0}", w.wallType.ToString());
            // "W_All_1" border walls go to the fixed container with no collider; all other walls
            // go to the body container.
            if (w.picture == "W_All_1") {
                tempObj.transform.parent = DesignAreaCenter.GetInstance().mFixedObj.transform;
                if (tempObj.GetComponentInChildren<BoxCollider>() != null)
                {
                    GameObject.Destroy(tempObj.GetComponentInChildren<BoxCollider>());
                }
            }
            else {
                tempObj.transform.parent = DesignAreaCenter.GetInstance().mBodyObj.transform;
            }
            tempObj.GetComponent<UISprite>().spriteName = w.picture;
            if (w.pictureType == 0)
            {
                tempObj.GetComponent<UISprite>().type = UIBasicSprite.Type.Tiled;
            }
            else if (w.pictureType == 3)
            {
                tempObj.GetComponent<UISprite>().type = UIBasicSprite.Type.Simple;
            }
            tempObj.GetComponent<UISprite>().MakePixelPerfect();
            tempObj.GetComponent<UISprite>().depth = w.depth;
            tempObj.transform.localScale = Vector3.one;
            tempObj.GetComponent<UISprite>().width = int.Parse(w.lenth.ToString());
            tempObj.GetComponent<UISprite>().height = int.Parse(w.weight.ToString());
            tempObj.transform.localPosition = new Vector3(w.position_X, w.position_Y, 0);
            tempObj.transform.localEulerAngles = new Vector3(0, 0, w.rotate);
            // Walls with the "W_empty_1" picture are tinted red.
            if (tempObj.GetComponent<UISprite>().spriteName == "W_empty_1") {
                tempObj.GetComponent<UISprite>().color = new Color(1f, 0f, 0f);
            }
            MapClone wallClone = tempObj.GetComponent<MapClone>();
            wallClone.angle = w.rotate;
            wallClone.depth = w.depth;
            wallClone.img_name = w.picture;
			// pictureType 0 gives type 2, which DesignObj lets stretch only in length. Any other
			// pictureType gives type 3, which gets no bars and is never tiled by Update.
			if(w.pictureType == 0){
            	wallClone.type = 2;
			}
			else if(w.pictureType == 3){
				wallClone.type = 3;
			}
			else {
				wallClone.type = 3;
			}
            wallClone.name = tempObj.name;
            UIEventListener.Get(tempObj).onClick = CloneObj;
            if (tempObj.GetComponent<UIDragScrollView>() != null)
            {
                GameObject.Destroy(tempObj.GetComponent<UIDragScrollView>());
            }
        }
        //美术物
        if (m != null) {
            // The "Matter_" name keeps these pieces from being selected in CloneObj.
            tempObj.name = string.Format("Matter_{0}", m.pictureType.ToString());
            tempObj.transform.parent = DesignAreaCenter.GetInstance().mFixedObj.transform;
            tempObj.GetComponent<UISprite>().spriteName = m.picture;
            tempObj.GetComponent<UISprite>().type = UIBasicSprite.Type.Simple;
            tempObj.GetComponent<UISprite>().MakePixelPerfect();
            // The atlas is taken from mClone7 after MakePixelPerfect; the size set from the data
            // below then overrides the pixel-perfect size.
            tempObj.GetComponent<UISprite>().atlas = mClone7.GetComponent<UISprite>().atlas;
            tempObj.GetComponent<UISprite>().depth = m.depth;
            tempObj.transform.localScale = Vector3.one;
            tempObj.GetComponent<UISprite>().width = int.Parse(m.lenth.ToString());
            tempObj.GetComponent<UISprite>().height = int.Parse(m.weight.ToString());
            tempObj.transform.localPosition = new Vector3(m.position_X, m.position_Y, 0);
            tempObj.transform.localEulerAngles = new Vector3(0, 0, m.rotate);
            // Pieces with the "W_door1_1" picture are tinted green.
            if (tempObj.GetComponent<UISprite>().spriteName == "W_door1_1")
            {
                tempObj.GetComponent<UISprite>().color = new Color(0f, 1f, 0f);
            }
            MapClone mClone = tempObj.GetComponent<MapClone>();
            mClone.angle = m.rotate;
            mClone.depth = m.depth;
            mClone.img_name = m.picture;
            mClone.type = 3;
            mClone.name = tempObj.name;
            UIEventListener.Get(tempObj).onClick = CloneObj;
            if (tempObj.GetComponent<UIDragScrollView>() != null)
            {
                GameObject.Destroy(tempObj.GetComponent<UIDragScrollView>());
            }
            // Adds a child label 80 units below the piece: a size-30 outlined bitmap-font label
            // whose alpha ping-pongs between 0.5 and 1 each second, with its text looked up by
            // language key.
            GameObject tempObj2 = new GameObject();
            tempObj2.name = "Label";
            tempObj2.transform.parent = tempObj.transform;
            tempObj2.transform.localScale = Vector3.one;
            tempObj2.transform.localPosition = Vector3.zero+new Vector3(0,-80,0);
            UILabel mLabel = tempObj2.AddComponent<UILabel>();
            mLabel.fontSize = 30;
            mLabel.overflowMethod = UILabel.Overflow.ResizeFreely;
            mLabel.applyGradient = false;
            mLabel.depth = 10;
            mLabel.effectStyle = UILabel.Effect.Outline;
            mLabel.bitmapFont = mCloneLabel.GetComponentInChildren<UILabel>().bitmapFont;
            TweenAlpha mTweenAlpha = mLabel.gameObject.AddComponent<TweenAlpha>();
            mTweenAlpha.from = 0.5f;
            mTweenAlpha.to = 1f;
            mTweenAlpha.duration = 1f;
            mTweenAlpha.style = UITweener.Style.PingPong;
            mTweenAlpha.Play();
            mLabel.text = HRLanguageManager.GetTextByKey("TEXT81");
        }
		// Returns the new piece so callers such as the border-wall loop can change its parent or
		// its collider.
		return tempObj;
    }
}
