/*
 * Drives the enemy-editing panel of the level editor: a scrolling row of enemy cards mirrors the
 * enemies placed in the design area, and a design panel edits one selected enemy at a time. Init
 * finds the child widgets by exact name, sends every button to one onClick that branches on the
 * clicked object's name, then builds the card row from DataCenter's monster list. Clicking a card
 * or a placed enemy selects it in mCurSetObj; Update then pulses its alpha and hands it to the
 * main UI's rocker for moving until OK, Back or Delete releases it. Cards and placed enemies are
 * matched only by their shared ID, so every edit is written to both.
 */
using UnityEngine;
using System.Collections.Generic;
using static ChapterManage;

public class EnemyUICenter : MonoBehaviour
{
	//这个物体上
	protected static EnemyUICenter mInstance;
	//物体上的按钮
	private GameObject ShowSV;
	private GameObject BtnBack;
	private GameObject BtnDelete;
	private GameObject BtnRotate;
	private GameObject BtnOK;
	private GameObject BtnAdd;
	private GameObject BtnLeftImg;
	private GameObject BtnRightImg;
	private GameObject BtnLeftWeapon;
	private GameObject BtnRightWeapon;
	private GameObject BtnType;
	private UISprite mRoleImg;
	private UISprite mWeaponImg;
	/// <summary>
	/// The list panel (ScrollBG) and the design panel (DesignBG) are shown by moving them to
	/// mInitialPos and hidden by moving them 1000 units below it, not by deactivating them.
	/// </summary>
	private GameObject ScrollBG;
	private GameObject DesignBG;

	//怪物的复制
	public GameObject CloneItem;
	public GameObject UIparent;
	public GameObject mCurSetObj;//当前设置的怪物
	public bool canDesign;
	Vector3 mInitialPos = new Vector3(0,70,0);//UI初始化位置

	/// <summary>
	/// Alpha change per second for the selected enemy's pulse; the sign flips at 0.5 and 1, so a
	/// full fade from 1 down to 0.5 takes about one second.
	/// </summary>
	private float changeA = -0.5f;
	//怪物的克隆
	private List<EnemyClone> EnemyList = new List<EnemyClone>();

	//获取实例
	public static EnemyUICenter GetInstance()
	{
		return mInstance;
	}

	//初始化资源
	public void Init ()
	{
		//赋值
		mInstance = this;

		// Names must match exactly; if two children share a name, the later one in the hierarchy
		// wins.
		Transform[] mTsall = gameObject.GetComponentsInChildren<Transform>();
		for(int i=0;i<mTsall.Length;i++)
		{
			if(mTsall[i].name == "BtnBack")
			{
				BtnBack = mTsall[i].gameObject;
			}
			else if(mTsall[i].name == "ShowSV")
			{
				ShowSV = mTsall[i].gameObject;
			}
			else if(mTsall[i].name == "BtnDelete")
			{
				BtnDelete = mTsall[i].gameObject;
			}
			else if (mTsall[i].name == "BtnRotate")
			{
				BtnRotate = mTsall[i].gameObject;
			}
			else if(mTsall[i].name == "BtnOK")
			{
				BtnOK = mTsall[i].gameObject;
			}
			else if(mTsall[i].name == "BtnAdd")
			{
				BtnAdd = mTsall[i].gameObject;
			}
			else if(mTsall[i].name == "BtnLeftImg")
			{
				BtnLeftImg = mTsall[i].gameObject;
			}
			else if(mTsall[i].name == "BtnRightImg")
			{
				BtnRightImg = mTsall[i].gameObject;
			}
			else if(mTsall[i].name == "BtnLeftWeapon")
			{
				BtnLeftWeapon = mTsall[i].gameObject;
			}
			else if(mTsall[i].name == "BtnRightWeapon")
			{
				BtnRightWeapon = mTsall[i].gameObject;
			}
			else if(mTsall[i].name == "BtnType")
			{
				BtnType = mTsall[i].gameObject;
			}
			else if(mTsall[i].name == "RoleImg")
			{
				mRoleImg =  mTsall[i].gameObject.GetComponent<UISprite>();
			}
			else if(mTsall[i].name == "WeaponImg")
			{
				mWeaponImg =  mTsall[i].gameObject.GetComponent<UISprite>();
			}
			else if(mTsall[i].name == "ScrollBG")
			{
				ScrollBG =  mTsall[i].gameObject;
			}
			else if(mTsall[i].name == "DesignBG")
			{
				DesignBG =  mTsall[i].gameObject;
			}
		}
		UIEventListener.Get(BtnBack).onClick = onClick;
		UIEventListener.Get(BtnDelete).onClick = onClick;
		UIEventListener.Get(BtnRotate).onClick = onClick;
		UIEventListener.Get(BtnOK).onClick = onClick;
		UIEventListener.Get(BtnAdd).onClick = onClick;
		UIEventListener.Get(BtnLeftImg).onClick = onClick;
		UIEventListener.Get(BtnRightImg).onClick = onClick;
		UIEventListener.Get(BtnLeftWeapon).onClick = onClick;
		UIEventListener.Get(BtnRightWeapon).onClick = onClick;
		UIEventListener.Get(BtnType).onClick = onClick;
		// Both panels start hidden; ShowList raises the list panel afterwards.
		ScrollBG.transform.localPosition = mInitialPos+new Vector3(0,-1000,0);
		DesignBG.transform.localPosition = mInitialPos+new Vector3(0,-1000,0);
		LoadEnemyData();
	}

	//更新UI数值
	void Update()
	{
		if(mInstance == null)
			return;

		if(mCurSetObj != null)
		{
			// Gives the selected enemy to the rocker only when the rocker holds nothing, so each
			// release path clears mMoveObj to end the drag.
			if(MainUICenter.GetInstance().mRocker.mMoveObj == null)
			{
				MainUICenter.GetInstance().mRocker.mMoveObj = mCurSetObj;
			}
			mCurSetObj.GetComponent<UISprite>().alpha += changeA*Time.deltaTime;
			if(mCurSetObj.GetComponent<UISprite>().alpha <= 0.5f)
			{
				changeA = 0.5f;
			}
			else if(mCurSetObj.GetComponent<UISprite>().alpha >= 1)
			{
				changeA = -0.5f;
			}
		}
	}

	//加载怪物相关
	public void LoadEnemyData()
	{
		// Clearing only drops references; card objects from an earlier load are not destroyed
		// here.
		if(EnemyList == null)
			EnemyList = new List<EnemyClone>();
		else
			EnemyList.Clear();

		List<monster> ml = DataCenter.GetInstance().mMonsterList;
		for(int i=0;i<ml.Count;i++)
		{
			GameObject itemO = GameObject.Instantiate(CloneItem) as GameObject;
			itemO.name = "ItemBg_"+(i+1);
			itemO.transform.parent = ShowSV.transform;
			itemO.transform.localPosition = new Vector3(-150,0,0)+new Vector3(100,0,0)*i;

			EnemyClone ec = itemO.GetComponentInChildren<EnemyClone>();
			// The chained assignment also renumbers the stored monster records to 1..n in list
			// order, so card IDs and data IDs start out equal.
			ec.ID = ml[i].ID = i+1;
			ec.MID = ml[i].roleID;
			ec.WID = ml[i].weaponID;
			ec.type = ml[i].moveType;
			ec.initUI();
			EnemyList.Add(ec);
			UIEventListener.Get(ec.gameObject).onClick = DesignEnemy;

			itemO.transform.localScale = Vector3.one*0.8f;
		}
		// The add button's parent moves to the slot after the last card, e.g. three cards put it
		// at x = 150.
		BtnAdd.transform.parent.localPosition = new Vector3(-150,0,0)+new Vector3(100,0,0)*EnemyList.Count;
	}

	//添加怪物
	void AddEnemy()
	{
		// Using Count + 1 as the new ID stays unique only because Delete renumbers the rest to
		// 1..Count.
		int count = EnemyList.Count;
		GameObject itemO = GameObject.Instantiate(CloneItem) as GameObject;
		itemO.name = "ItemBg_"+(count+1);
		itemO.transform.parent = ShowSV.transform;
		itemO.transform.localPosition = new Vector3(-150,0,0)+new Vector3(100,0,0)*count;
		itemO.transform.localScale = Vector3.one*0.8f;
		EnemyClone ec = itemO.GetComponentInChildren<EnemyClone>();
		ec.ID = count+1;
		// A new enemy starts with fixed role 131, weapon 3000 and move type 0 (stand).
		ec.MID = 131;
		ec.WID = 3000;
		ec.type = 0;
		ec.initUI();
		ec.transform.localScale = Vector3.one*0.8f;
		UIEventListener.Get(ec.gameObject).onClick = DesignEnemy;
		EnemyList.Add(ec);
		BtnAdd.transform.parent.localPosition = new Vector3(-150,0,0)+new Vector3(100,0,0)*EnemyList.Count;

		ShowSV.GetComponent<UIScrollView>().ResetPosition();
		// Past three cards the row scrolls: with 5 cards the panel moves to x = -240 while
		// clipOffset moves to 200, so the visible window stays put and shows the newest cards.
		if(EnemyList.Count>3)
		{
			ShowSV.transform.localPosition = new Vector3(-40,0,0) +new Vector3(-100f,0f,0f)*(EnemyList.Count-3);
			ShowSV.GetComponent<UIPanel>().clipOffset = new Vector2(100*(EnemyList.Count-3),0);
		}

		// Every added card also gets a matching enemy in the design area, which is selected for
		// editing at once.
		CreateEnemy(ec);
	}

	//创建怪物
	void CreateEnemy(EnemyClone ec)
	{
		// Copies only the card's EnemyClone object, not its card background.
		GameObject asO = GameObject.Instantiate(ec.gameObject) as GameObject;

		asO.transform.parent = DesignAreaCenter.GetInstance().mMonsterObj.transform;
		asO.transform.localScale = Vector3.one;

		float defScale = MainUICenter.GetInstance().mDesignArea.transform.localScale.x;
		Vector3 lastPos = MainUICenter.GetInstance().mRocker.mObj.transform.localPosition;
		// The rocker position is divided by the design area's scale to get local coordinates:
		// rocker at (200, 100) with scale 0.5 gives (400, 200).
		asO.transform.localPosition = new Vector3(lastPos.x/defScale,lastPos.y/defScale,0);
		asO.name = ec.ID.ToString();
		asO.GetComponent<EnemyClone>().initUI();

		// The card's UIDragScrollView is removed from the copy so dragging it in the design area
		// does not scroll the card list.
		if(asO.GetComponent<UIDragScrollView>() != null)
			Destroy(asO.GetComponent<UIDragScrollView>());

		UIEventListener.Get(asO).onClick = DesignEnemy;

		DesignEnemy(asO);
	}

	//设计怪物
	void DesignEnemy(GameObject obj)
	{
		// Only one enemy can be edited at a time; a click is ignored until OK, Back or Delete
		// releases the current one.
		if(!canDesign)
			return;

		if(mCurSetObj!=null)
			return;

		HRMusicManager.GetInstance().PlayVoice("Click");
		ScrollBG.transform.localPosition = mInitialPos+new Vector3(0,-1000,0);
		DesignBG.transform.localPosition = mInitialPos;
		EnemyClone cl = obj.GetComponent<EnemyClone>();
		// Cards and placed enemies share IDs, so clicking either resolves to the placed object in
		// the design area.
		mCurSetObj = DesignAreaCenter.GetInstance().getMonsterById(cl.ID);
		mRoleImg.spriteName = cl.MID.ToString();
		mRoleImg.MakePixelPerfect();
		mRoleImg.transform.localScale = Vector3.one*0.8f;
		mWeaponImg.spriteName = DataCenter.GetInstance().getWeaponById(cl.WID).picture;
		mWeaponImg.MakePixelPerfect();
		if(cl.type==0)
			BtnType.GetComponent<UISprite>().spriteName = ServerManage.SpriteLanguageFix("stand");
		else
			BtnType.GetComponent<UISprite>().spriteName = ServerManage.SpriteLanguageFix("action");

		// A Rigidbody with every axis frozen plus a trigger collider lets Unity report overlaps
		// while the enemy is dragged without physics moving it.
		if(mCurSetObj.GetComponent<Rigidbody>()==null)
		{
			Rigidbody monsterRigidbody = mCurSetObj.AddComponent<Rigidbody>();
			monsterRigidbody.constraints = RigidbodyConstraints.FreezeAll;
		}
		mCurSetObj.GetComponent<BoxCollider>().isTrigger = true;
		mCurSetObj.GetComponent<EnemyClone>().canMove = true;
	}

	//打开UIobj 如果需要也可以在这里初始化
	public void ShowList()
	{
		// Init runs after OpenScene and rebuilds the card row; then the list panel is raised and
		// the design panel stays hidden.
		DataCenter.GetInstance().OpenScene("EnemyUIObj",UIparent.transform);
		Init();
		ScrollBG.transform.localPosition = mInitialPos;
		DesignBG.transform.localPosition = mInitialPos+new Vector3(0,-1000,0);
		ShowSV.GetComponent<UIScrollView>().ResetPosition();
	}

	/// <summary>
	/// Confirming drops the rigidbody and makes the collider solid again so later enemies collide
	/// with it; OK and Back both let go of the enemy this way.
	/// </summary>
	private void PlaceCurObj()
	{
		mCurSetObj.GetComponent<EnemyClone>().canMove = false;
		if(mCurSetObj.GetComponent<Rigidbody>()!=null)
		{
			Destroy(mCurSetObj.GetComponent<Rigidbody>());
		}
		mCurSetObj.GetComponent<BoxCollider>().isTrigger = false;
		mCurSetObj.GetComponent<UISprite>().alpha = 1;
		mCurSetObj = null;
	}

	//监听器
	private void onClick(GameObject go)
	{
		// Back ends enemy editing entirely: it releases any selection, restores the main panels
		// hidden by MainUICenter, sets design box mode 0 and closes the panel scene.
		if(go.name == "BtnBack")
		{
			HRMusicManager.GetInstance().PlayVoice("Cancel");
			canDesign = false;
			if(mCurSetObj!=null)
			{
				PlaceCurObj();
				MainUICenter.GetInstance().mRocker.mMoveObj = null;
			}
			ScrollBG.transform.localPosition = mInitialPos+new Vector3(0,-1000,0);
			DesignBG.transform.localPosition = mInitialPos+new Vector3(0,-1000,0);
			MainUICenter.GetInstance().mLeftDown.SetActive(true);
			MainUICenter.GetInstance().mRightUp.SetActive(true);
			DesignAreaCenter.GetInstance().SetDesignBox(0);
			DataCenter.GetInstance().CloseScene("EnemyUIObj");
		}
		else if(go.name == "BtnAdd")
		{
			HRMusicManager.GetInstance().PlayVoice("Click");
			AddEnemy();
		}
		else if(go.name == "BtnDelete")
		{
			HRMusicManager.GetInstance().PlayVoice("Cancel");
			// The placed enemy's ID is read before the matching card is removed, then the
			// remaining cards are renumbered.
			if(mCurSetObj.GetComponent<Rigidbody>()!=null)
			{
				Destroy(mCurSetObj.GetComponent<Rigidbody>());
			}
			EnemyClone ec = mCurSetObj.GetComponent<EnemyClone>();
			int curID = ec.ID;
			ec.delete();
			for(int j =0;j<EnemyList.Count;j++)
			{
				if(EnemyList[j].ID== curID)
				{
					Destroy(EnemyList[j].transform.parent.gameObject);
					EnemyList.Remove(EnemyList[j]);
					break;
				}
			}
			for(int i=0;i<EnemyList.Count;i++)
			{
				EnemyList[i].transform.parent.localPosition = new Vector3(-150,0,0)+new Vector3(100,0,0)*i;
				GameObject go1 = DesignAreaCenter.GetInstance().getMonsterById(EnemyList[i].ID);
				go1.GetComponent<EnemyClone>().ID = i+1;
				go1.GetComponent<EnemyClone>().initUI();
				EnemyList[i].ID = i+1;
				EnemyList[i].initUI();
				EnemyList[i].transform.localScale = Vector3.one*0.8f;
			}
			BtnAdd.transform.parent.localPosition = new Vector3(-150,0,0)+new Vector3(100,0,0)*EnemyList.Count;
			ShowSV.GetComponent<UIScrollView>().ResetPosition();
			ScrollBG.transform.localPosition = mInitialPos;
			DesignBG.transform.localPosition = mInitialPos+new Vector3(0,-1000,0);
			MainUICenter.GetInstance().mRocker.mMoveObj = null;
		}
		else if(go.name == "BtnRotate")
		{
			HRMusicManager.GetInstance().PlayVoice("Click");
			EnemyClone ec = mCurSetObj.GetComponent<EnemyClone>();
			// Each press turns the weapon a further 90 degrees, so four presses bring it back.
			if(ec.Wrotate!=null)
			   ec.Wrotate.transform.localEulerAngles+=new Vector3(0,0,90);
		}
		else if(go.name == "BtnOK")
		{
			if(mCurSetObj!=null)
			{
				UISprite mySprite = mCurSetObj.GetComponent<UISprite>();
				// Only the RGB channels are compared, so the fading alpha does not matter; any
				// tint other than white refuses the placement and keeps the enemy selected.
				if(new Color(mySprite.color.r,mySprite.color.g,mySprite.color.b) != new Color(1,1,1))
				{
					HRMusicManager.GetInstance().PlayVoice("loser");
					Debug.Log("不可摆放");
					return;
				}

				HRMusicManager.GetInstance().PlayVoice("Click");
				PlaceCurObj();
			}
			ScrollBG.transform.localPosition = mInitialPos;
			DesignBG.transform.localPosition = mInitialPos+new Vector3(0,-1000,0);
			MainUICenter.GetInstance().mRocker.mMoveObj = null;
		}
		else if(go.name == "BtnLeftImg")
		{
			HRMusicManager.GetInstance().PlayVoice("Click");
			EnemyClone cl = mCurSetObj.GetComponent<EnemyClone>();
			// If the current role is not in roleList the index stays 0, so Left wraps to the last
			// role; with four roles index 0 steps to 3.
			int id = 0;
			for(int i=0;i<DataCenter.GetInstance().roleList.Count;i++)
			{
				if(DataCenter.GetInstance().roleList[i].ID == cl.MID)
				{
					id = i;
					break;
				}
			}
			
			int last = id-1;
			if(last<0)
			last = DataCenter.GetInstance().roleList.Count-1;
			cl.MID = DataCenter.GetInstance().roleList[last].ID;
			cl.initUI();
			// The matching card gets the same role so the card and the placed enemy stay alike;
			// its 0.8 scale is set again after initUI.
			for(int j=0;j<EnemyList.Count;j++)
			{
				if(EnemyList[j].ID == cl.ID)
				{
					EnemyList[j].MID = cl.MID;
					EnemyList[j].initUI();
					EnemyList[j].transform.localScale = Vector3.one*0.8f;
					break;
				}
			}
			
			mRoleImg.spriteName = cl.MID.ToString();
			mRoleImg.MakePixelPerfect();
			mRoleImg.transform.localScale = Vector3.one*0.8f;
		}
		else if(go.name == "BtnRightImg")
		{
			HRMusicManager.GetInstance().PlayVoice("Click");
			EnemyClone cl = mCurSetObj.GetComponent<EnemyClone>();
			
			int id = 0;
			for(int i=0;i<DataCenter.GetInstance().roleList.Count;i++)
			{
				if(DataCenter.GetInstance().roleList[i].ID == cl.MID)
				{
					id = i;
					break;
				}
			}
			
			// Right wraps past the end: with four roles index 3 steps to 0.
			int next = id+1;
			if(next>DataCenter.GetInstance().roleList.Count-1)
				next = 0;
			
			cl.MID = DataCenter.GetInstance().roleList[next].ID;
			cl.initUI();
			for(int j=0;j<EnemyList.Count;j++)
			{
				if(EnemyList[j].ID == cl.ID)
				{
					EnemyList[j].MID = cl.MID;
					EnemyList[j].initUI();
					EnemyList[j].transform.localScale = Vector3.one*0.8f;
					break;
				}
			}
			
			mRoleImg.spriteName = cl.MID.ToString();
			mRoleImg.MakePixelPerfect();
			mRoleImg.transform.localScale = Vector3.one*0.8f;
		}
		else if(go.name == "BtnLeftWeapon")
		{
			HRMusicManager.GetInstance().PlayVoice("Click");
			EnemyClone cl = mCurSetObj.GetComponent<EnemyClone>();
			// Weapons cycle through weaponList the same way, matched on weaponid; an unknown
			// weapon counts as index 0.
			int id = 0;
			for(int i=0;i < DataCenter.GetInstance().weaponList.Count;i++)
			{
				if(DataCenter.GetInstance().weaponList[i].weaponid == cl.WID)
				{
					id = i;
					break;
				}
			}
			
			int last = id-1;
			if(last<0)
				last = DataCenter.GetInstance().weaponList.Count-1;
			
			cl.WID = DataCenter.GetInstance().weaponList[last].weaponid;
			cl.initUI();
			for(int j=0;j<EnemyList.Count;j++)
			{
				if(EnemyList[j].ID == cl.ID)
				{
					EnemyList[j].WID = cl.WID;
					EnemyList[j].initUI();
					EnemyList[j].transform.localScale = Vector3.one*0.8f;
					break;
				}
			}
			mWeaponImg.spriteName = DataCenter.GetInstance().getWeaponById(cl.WID).picture;
			mWeaponImg.MakePixelPerfect();
		}
		else if(go.name == "BtnRightWeapon")
		{
			HRMusicManager.GetInstance().PlayVoice("Click");
			EnemyClone cl = mCurSetObj.GetComponent<EnemyClone>();
			int id = 0;
			for(int i=0;i < DataCenter.GetInstance().weaponList.Count;i++)
			{
				if(DataCenter.GetInstance().weaponList[i].weaponid == cl.WID)
				{
					id = i;
					break;
				}
			}
			
			int next = id+1;
			if(next>DataCenter.GetInstance().weaponList.Count-1)
				next = 0;
			
			cl.WID = DataCenter.GetInstance().weaponList[next].weaponid;
			cl.initUI();
			for(int j=0;j<EnemyList.Count;j++)
			{
				if(EnemyList[j].ID == cl.ID)
				{
					EnemyList[j].WID = cl.WID;
					EnemyList[j].initUI();
					EnemyList[j].transform.localScale = Vector3.one*0.8f;
					break;
				}
			}
			mWeaponImg.spriteName = DataCenter.GetInstance().getWeaponById(cl.WID).picture;
			mWeaponImg.MakePixelPerfect();
		}
		else if(go.name == "BtnType")
		{
			HRMusicManager.GetInstance().PlayVoice("Click");
			EnemyClone cl = mCurSetObj.GetComponent<EnemyClone>();
			// Toggles between 0 and 2: 2 - 0 = 2 and 2 - 2 = 0, so any value other than 0 shows
			// the action sprite.
			cl.type = 2 - cl.type;
			if(cl.type ==0 )
				BtnType.GetComponent<UISprite>().spriteName = ServerManage.SpriteLanguageFix("stand");
			else
				BtnType.GetComponent<UISprite>().spriteName = ServerManage.SpriteLanguageFix("action");
		}
	}

	//从xml读取地图
	public void LoadXMLCreateMonster()
	{
		// Rebuilds the placed enemies from the stored monster data; unlike CreateEnemy, the stored
		// positions are used as local coordinates as they are.
		foreach(monster mapO in DataCenter.GetInstance().mMonsterList)
		{
			GameObject asO = this.CloneItem.GetComponentInChildren<EnemyClone>().gameObject;
			GameObject asO1 = GameObject.Instantiate(asO) as GameObject;
			EnemyClone ec = asO1.GetComponent<EnemyClone>();
			ec.ID = mapO.ID;
			ec.MID = mapO.roleID;
			ec.WID = mapO.weaponID;
			ec.type = mapO.moveType;
			asO1.name = ec.ID.ToString();
			asO1.transform.parent = DesignAreaCenter.GetInstance().mMonsterObj.transform;
			asO1.transform.localScale = Vector3.one;
			asO1.transform.localPosition = new Vector3(mapO.postion_X, mapO.postion_Y,0);
			ec.initUI();
			// The stored rotation goes onto Wrotate after initUI, which this line needs to be
			// non-null.
			ec.Wrotate.transform.localEulerAngles = new Vector3(0,0,mapO.rotation);
			UIEventListener.Get(ec.gameObject).onClick = DesignEnemy;
		}
	}
}
