/*
 * Runs the editor's main toolbar: Init finds seven buttons by name and routes them all to one
 * onClick that branches on the button name. The five tool buttons hide mLeftDown and mRightUp,
 * open a tool panel, allow designing there and set the design box mode (1 to 5); EnemyUICenter's
 * Back later restores the panels and sets mode 0. Save and Quit only open confirmation dialogs,
 * while SaveMap writes the map and chapter XML and updates the stored menu entry.
 */
using UnityEngine;

public class MainUICenter : MonoBehaviour 
{
	//这个物体上
	protected static MainUICenter mInstance;

	//物体上的界面和组件
	public GameObject mLeft;
	public GameObject mLeftDown;
	public GameObject mRightDown;
	public GameObject mRightUp;
	public GameObject mDesignArea;
	/// <summary>
	/// Shared with the tool panels: they read its position to place new objects and set its
	/// mMoveObj to choose what it drags.
	/// </summary>
	public MapRocker mRocker;
	public UIScrollBar mDesignSbar;
	public Camera mCamera;

	//物体上的按钮
	private GameObject BtnSave;
	private GameObject BtnQuit;
	private GameObject BtnGround;
	private GameObject BtnWall;
	private GameObject BtnThing;
	private GameObject BtnEnemy;
	private GameObject BtnTrap;

	//获取实例化对象
	public static MainUICenter GetInstance()
	{
		return mInstance;
	}

	//初始化资源
	public void Init ()
	{
		//赋值
		mInstance = this;
		Transform[] mTsall = gameObject.GetComponentsInChildren<Transform>();
		for(int i=0;i<mTsall.Length;i++)
		{
			if(mTsall[i].name == "BtnSave")
			{
				BtnSave = mTsall[i].gameObject;
			}
			else if(mTsall[i].name == "BtnQuit")
			{
				BtnQuit = mTsall[i].gameObject;
			}
			else if(mTsall[i].name == "BtnGround")
			{
				BtnGround = mTsall[i].gameObject;
			}
			else if(mTsall[i].name == "BtnWall")
			{
				BtnWall = mTsall[i].gameObject;
			}
			else if (mTsall[i].name == "BtnThing")
			{
				BtnThing = mTsall[i].gameObject;
			}
			else if(mTsall[i].name == "BtnEnemy")
			{
				BtnEnemy = mTsall[i].gameObject;
			}
			else if(mTsall[i].name == "BtnTrap")
			{
				BtnTrap = mTsall[i].gameObject;
			}
		}
		UIEventListener.Get(BtnSave).onClick = onClick;
		UIEventListener.Get(BtnQuit).onClick = onClick;
		UIEventListener.Get(BtnGround).onClick = onClick;
		UIEventListener.Get(BtnWall).onClick = onClick;
		UIEventListener.Get(BtnThing).onClick = onClick;
		UIEventListener.Get(BtnEnemy).onClick = onClick;
		UIEventListener.Get(BtnTrap).onClick = onClick;
	}

	//更新UI数值
	void Update()
	{
		if(mInstance == null)
			return;

		// The scrollbar zooms the design area: value 0 gives scale 1, 0.7 gives 0.5 and 1 gives
		// about 0.29.
		mDesignArea.transform.localScale = Vector3.one - Vector3.one*mDesignSbar.value/1.4f;
	}

	//保存数据
	public void SaveMap(string MapName)
	{
		//保存地图
		CreateXML xmlMap = new CreateXML();
		var mapList = DesignAreaCenter.GetInstance().getAllMapObjs();
		// Map tiles and the start position go to one XML file; monsters and both trap lists go to
		// the chapter file written next.
		xmlMap.create_Map_xml(mapList,DataCenter.GetInstance().LoadMapXml,MapName,DesignAreaCenter.GetInstance().StartPos);
		//保存怪物、机关
		CreateXML xmlThing = new CreateXML();
		var monsterList = DesignAreaCenter.GetInstance().getAllMonster();
		var t_triggerList = DesignAreaCenter.GetInstance().getAllTrapT();
		var e_triggerList = DesignAreaCenter.GetInstance().getAllTrapE();
		xmlThing.create_Chapter_xml(monsterList,t_triggerList,e_triggerList,DataCenter.GetInstance().LoadMonsterXml,DataCenter.GetInstance().LoadMapXml);

		//改变数据
		int curID = DataCenter.GetInstance().chooseID;
		// The menu entry for the chosen slot is marked as having a map, with its name and save
		// time, only if that ID exists in MenuList0.
		if(DataCenter.GetInstance().MenuList0.ContainsKey(curID))
		{
			DataCenter.GetInstance().MenuList0[curID].havemap = 1;
			DataCenter.GetInstance().MenuList0[curID].mapName = MapName;
			DataCenter.GetInstance().MenuList0[curID].lastTime = StringUtil.GetInstance().getNowTime2();
		}

		// Runs after the entry is changed so the saved data includes the new map name.
		SelfMapUtil.GetInstance().save();
	}

	//监听器
	private void onClick(GameObject go)
	{
		if(go.name == "BtnSave")
		{
			HRMusicManager.GetInstance().PlayVoice("Click");
			TipsUICenter.GetInstance().OpenSaveTips();
		}
		else if(go.name == "BtnQuit")
		{
			HRMusicManager.GetInstance().PlayVoice("Cancel");
			TipsUICenter.GetInstance().OpenQuitTips();
		}
		else if(go.name == "BtnGround")
		{
			HRMusicManager.GetInstance().PlayVoice("Click");
			mLeftDown.SetActive(false);
			mRightUp.SetActive(false);
			// Ground, wall and thing share one map panel, picked by the number passed to ShowList;
			// the same number goes to SetDesignBox.
			DataCenter.GetInstance().mMap.ShowList(1);
			DataCenter.GetInstance().mMap.canDesign = true;
			DesignAreaCenter.GetInstance().SetDesignBox(1);
		}
		else if(go.name == "BtnWall")
		{
			HRMusicManager.GetInstance().PlayVoice("Click");
			mLeftDown.SetActive(false);
			mRightUp.SetActive(false);
			DataCenter.GetInstance().mMap.ShowList(2);
			DataCenter.GetInstance().mMap.canDesign = true;
			DesignAreaCenter.GetInstance().SetDesignBox(2);
		}
		else if(go.name == "BtnThing")
		{
			HRMusicManager.GetInstance().PlayVoice("Click");
			mLeftDown.SetActive(false);
			mRightUp.SetActive(false);
			DataCenter.GetInstance().mMap.ShowList(3);
			DataCenter.GetInstance().mMap.canDesign = true;
			DesignAreaCenter.GetInstance().SetDesignBox(3);
		}
		else if(go.name == "BtnEnemy")
		{
			HRMusicManager.GetInstance().PlayVoice("Click");
			mLeftDown.SetActive(false);
			mRightUp.SetActive(false);
			DataCenter.GetInstance().mEnemy.ShowList();
			DataCenter.GetInstance().mEnemy.canDesign = true;
			DesignAreaCenter.GetInstance().SetDesignBox(4);
		}
		else if(go.name == "BtnTrap")
		{
			HRMusicManager.GetInstance().PlayVoice("Click");
			mLeftDown.SetActive(false);
			mRightUp.SetActive(false);
			DataCenter.GetInstance().mTrap.ShowList();
			DataCenter.GetInstance().mTrap.canDesign = true;

			// Repeats the hiding done above; the only extra step for traps is design box mode 5.
			mLeftDown.SetActive(false);
			mRightUp.SetActive(false);
			DesignAreaCenter.GetInstance().SetDesignBox(5);
		}
	}
}
