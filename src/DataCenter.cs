/*
 * Loads the chosen map's monster and map XML at startup, copies role, weapon, monster, trigger and
 * effect records into lists that other scripts reach through the static instance, and then has the
 * main, map, enemy and trap UI centres build the scene in a fixed order. Start sets the instance,
 * InitDate picks the file names and sizes the design area, and LoadUI runs the loading steps. It
 * also opens and closes scene prefabs by name and shows sliding text tips that fade out after two
 * seconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static ChapterManage;
using PublicXml;
//数据中心，共享数据
public class DataCenter : MonoBehaviour {

	/// <summary>
	/// Set in Start, so GetInstance returns null to anything that runs earlier.
	/// </summary>
	protected static DataCenter mInstance = null;
	public MainUICenter mMain = null;
	public MapUICenter mMap = null;

	public EnemyUICenter mEnemy = null;
	public TrapUICenter mTrap = null;
	public DesignAreaCenter mDesign;

	public int chooseID;
	public List<role> roleList = new List<role>();
	public List<PublicXml.Weapon> weaponList = new List<PublicXml.Weapon>();
	public TrapTClone mTrapT = new TrapTClone();
	public List<TrapEClone> mList = new List<TrapEClone>();
	public string LoadMapXml = string.Empty;
	public string LoadMonsterXml = string.Empty;
	public Dictionary<int, UserGameMapInfo> MenuList0 = new Dictionary<int, UserGameMapInfo>();
	public List<monster> mMonsterList = new List<monster>();
	public List<EControl> mEffectList = new List<EControl>();
	public List<TriggerBase> mTriggerList = new List<TriggerBase>();
	public GameObject PrefabText;
	public static DataCenter GetInstance()
	{
		return mInstance;
	}
	

	void Start () {
		mInstance = this;

		InitDate();
		StartCoroutine(LoadUI());
	}

	/// <summary>
	/// Runs each step only after the one before: monster XML, map XML, role and weapon lists, main
	/// UI, then map, enemies and traps, with each yield return 1 waiting one frame. getWeaponById
	/// only finds weapons once LoadData has filled weaponList.
	/// </summary>
	IEnumerator LoadUI()
	{
		yield return StartCoroutine(LoadMonster(LoadMonsterXml));
		yield return StartCoroutine(LoadMap(LoadMapXml));
		yield return 1;
		LoadData();
		yield return 1;
		mMain.Init();
		yield return 1;
		yield return 1;
		yield return 1;
		yield return 1;
		mMap.LoadXMLCreateMap();
		yield return 1;
		mEnemy.LoadXMLCreateMonster();
		yield return 1;
		mTrap.LoadXMLCreateTrap();
	}
	/// <summary>
	/// Appends without clearing, so a second call would duplicate every role and weapon.
	/// </summary>
	void LoadData()
	{
		Dictionary<int, role> stageDic = XMLUtil.GetInstance().Role_XML;
		Dictionary<int, PublicXml.Weapon> heroDic = XMLUtil.GetInstance().Weapon_XML;

		//遍历角色列表
		foreach (role role in stageDic.Values)
		{
			roleList.Add(role);
		}
		
		//遍历武器列表
		foreach (PublicXml.Weapon weapon in heroDic.Values)
		{
			weaponList.Add(weapon);
		}
	}
	/// <summary>
	/// Returns the first match or null; getRoleById works the same way over roleList.
	/// </summary>
	public PublicXml.Weapon getWeaponById(int id)
	{
		PublicXml.Weapon weapon = null;
		foreach(PublicXml.Weapon w in weaponList)
		{
			if (w.weaponid == id)
			{
				weapon = w;
				break;
			}
		}
		return weapon;
	}
	public role getRoleById(int id)
	{
		role role0 = null;
		foreach (role rolex in roleList)
		{
			if (rolex.ID == id)
			{
				role0 = rolex;
				break;
			}
		}
		return role0;
	}
	
	void Update () {
	
	}
	void InitDate()
	{
		chooseID = XMLUtil.GetInstance().ChooseID;
		MenuList0 = SelfMapUtil.GetInstance().getUserGameMapInfo();
		// For chooseID 12 with a map entry, the map file becomes 12.xml and the monster file
		// 120.xml. Without an entry both names stay empty, so LoadMonster and LoadMap load nothing
		// and the design area takes its default size.
		if (MenuList0.ContainsKey(chooseID))
		{
			mDesign.init(new Vector2(MenuList0[chooseID].lenth, MenuList0[chooseID].width));
			LoadMapXml = chooseID.ToString();
			LoadMonsterXml = chooseID.ToString() + "0";
		}
		else
		{
			NGUIDebug.Log(" ID = " + chooseID + " error");
			mDesign.init();
		}
	}
	IEnumerator LoadMonster(string name)
	{
		yield return 1;
		if (name != string.Empty)
		{
			// Clearing first makes a reload replace the lists rather than extend them.
			mMonsterList.Clear();
			mEffectList.Clear();
			mTriggerList.Clear();
			yield return StartCoroutine(XMLUtil.GetInstance().loading_Chapter_xml(string.Format("{0}.xml", name), 3));
			Chapter Chapter_XML = XMLUtil.GetInstance().Chapter_XML;
			Dictionary<int, monster> Dic = Chapter_XML.DicMonster;
			Dictionary<int, TriggerBase> DicT = Chapter_XML.DicTriggerBase;
			Dictionary<int, EControl> DicE = Chapter_XML.DicEControl;
			//遍历角色列表
			foreach (monster m in Dic.Values)
			{
				mMonsterList.Add(m);
			}
			foreach (TriggerBase m in DicT.Values)
			{
				mTriggerList.Add(m);
			}
			foreach (EControl m in DicE.Values)
			{
				mEffectList.Add(m);
			}
			
		}
	}
	IEnumerator LoadMap(string name)
	{
		yield return 1;
		if (name != string.Empty)
		{
			yield return StartCoroutine(XMLUtil.GetInstance().loading_Map_xml(string.Format("{0}.xml", name),3));
		}
	}
	/// <summary>
	/// Builds new MapClone objects on every call; an unmatched type gives an empty list.
	/// </summary>
	public List<MapClone> getMapListByType(int type)
	{
		Dictionary<int, editor_res> mapDic = XMLUtil.GetInstance().editor_res_XML;
		List<MapClone> newlist = new List<MapClone>();
		foreach(editor_res e in mapDic.Values)
		{
			if (e.type == type)
			{
				MapClone mc = new MapClone(e.type, e.depth, e.img_name, e.angle, e.name);
				mc.describe = e.describe;
				newlist.Add(mc);
			}
		}
		return newlist;
	}
	public List<TrapEClone> getTrapEList()
	{
		List<trap> mList = XMLUtil.GetInstance().trap_XML;
		List<TrapEClone> newlist = new List<TrapEClone>();
		foreach (trap t in mList)
		{
			TrapEClone tc = new TrapEClone(t.imgname, t.EffectId, t.IntervalTime, t.durable, t.KeepTime, t.EffectType, t.depth);
			newlist.Add(tc);
		}
		return newlist;
	}
	/// <summary>
	/// Searches this object and its active descendants and returns the first exact name match, or
	/// null.
	/// </summary>
	public GameObject GetScene(string name)
	{
		Transform[] ts = this.gameObject.GetComponentsInChildren<Transform>();
		GameObject obj = null;
		for (int i = 0; i < ts.Length; i++)
		{
			if (ts[i].name == name)
			{
				obj = ts[i].gameObject;
				break;
			}
		}
		return obj;
	}
	private List<GameObject> SceneList = new List<GameObject>();
	/// <summary>
	/// Opens the scene.
	/// </summary>
	/// <param name="SceneName">Scene name.</param>
	public void OpenScene(string SceneName,Transform parent)
	{
		// Keeps one instance per name. The instance is renamed so GetScene and CloseScene can find
		// it, which only works when parent lies inside this object's hierarchy.
		if (this.GetScene(SceneName) != null)
		{
			return;
		}
		GameObject mGameObject = null;
		GameObject uiPanel = Resources.Load("Scene/" + SceneName) as GameObject;
		mGameObject = Instantiate(uiPanel) as GameObject;
		mGameObject.name = SceneName;
		mGameObject.transform.parent = parent;
		mGameObject.transform.localPosition = Vector3.zero;
		mGameObject.transform.localScale = Vector3.one;
		SceneList.Add(mGameObject);
	}
	/// <summary>
	/// Closes the scene.
	/// </summary>
	/// <param name="SceneName">Scene name.</param>
	public void CloseScene(string SceneName)
	{
		GameObject go = this.GetScene(SceneName);
		if (go != null)
		{
			// Removes every SceneList entry with that name, though only the object GetScene found
			// is destroyed; the cleanup coroutine runs even when nothing matched.
			List<GameObject> removelist = new List<GameObject>();
			foreach (GameObject obj in SceneList)
			{
				if (obj == null)
				{
					continue;
				}
				if (obj.name == SceneName)
				{
					removelist.Add(obj);
				}
			}
			for(int i=0;i<removelist.Count;i++)
			{
				SceneList.Remove(removelist[i]);
			}
			Destroy(go);
			
		}
		StartCoroutine(laterGameOver());
	}
	IEnumerator laterGameOver()
	{
		// After 0.2 s, destroyed entries compare equal to null. Those are counted and that many
		// nulls removed before unused assets are freed.
		yield return new WaitForSeconds(0.2f);
		int nullnum = 0;
		foreach (GameObject go in SceneList)
		{
			if (go == null)
			{
				nullnum++;
			}
		}
		for (int i=0;i < nullnum;i++)
		{
			SceneList.Remove(null);
		}
		Resources.UnloadUnusedAssets();
	}
	public GameObject lasttext;
	public void ShowText(string text,int color)
	{
		// The previous tip's children drop two depth steps so the new tip draws above them; colors
		// outside 1 to 3 keep the prefab's backing color.
		if (lasttext != null)
		{
			for (int i=0;i<lasttext.transform.childCount;i++)
			{
				EffectDepth(lasttext.transform.GetChild(i).gameObject);
			}
		}
	
		GameObject mGameObject = GameObject.Instantiate(PrefabText) as GameObject;
		mGameObject.SetActive(true);
		mGameObject.transform.parent = PrefabText.transform.parent;
		mGameObject.transform.localScale = Vector3.one;
		mGameObject.transform.transform.localPosition = new Vector3(100f,-50f,0f);
		mGameObject.transform.transform.localEulerAngles = new Vector3(0f,0f,0f);
		UISprite sp2 = null;
		UILabel lb2 = null;
		Transform[] ts2 = mGameObject.transform.GetComponentsInChildren<Transform>();
		foreach (Transform t in ts2)
		{
			if (t.name == "LabelTextInfo")
			{
				lb2 = t.gameObject.GetComponent<UILabel>();
			}
			else if (t.name == "BackLabelInfo")
			{
				sp2 = t.gameObject.GetComponent<UISprite>();
				if (color == 0)
				{
				}
				else if (color == 1)//伤害颜色
				{
					sp2.color = new Color(1f,0f,0f,1f);
				}
				else if (color == 2)//获取
				{
					sp2.color = new Color(251f/255f,251f/255f,11f/255f,1f);
				}
				else if (color == 3)//警告
				{
					sp2.color = new Color(79f/255f,79f/255f,79f/255f,1f);
				}
			}
			else if (t.name == "InfoGroup")
			{
				NGUITools.SetActive(t.gameObject, false);
			}
		}
		lb2.text = text;
		// The backing is 90 wider than the text and slides left to 130 minus its width: a 110-wide
		// label gives width 200 and a tween from x 100 to x -70.
		sp2.width = lb2.width + 90;
		float y = 130f - sp2.width;
		TweenPosition positionO2 = mGameObject.AddComponent<TweenPosition>();
		positionO2.from = new Vector3(100f,-50f,0f);
		positionO2.to = new Vector3(y,-50f,0f);
		positionO2.ResetToBeginning();
		positionO2.duration = 0.3f;
		positionO2.enabled = true;
		positionO2.Play(true);
		for (int i=0;i<mGameObject.transform.childCount;i++)
		{
			Effectblack(mGameObject.transform.GetChild(i).gameObject , true);
		}
		lasttext = mGameObject;
		StartCoroutine(closeTips(mGameObject));
	}
	IEnumerator closeTips(GameObject go)
	{
		// After two seconds the tip slides back from its current spot to (100,-50), fades out over
		// 0.3 s and is destroyed one second later.
		yield return new WaitForSeconds(2f);
		TweenPosition positionO2 = go.GetComponent<TweenPosition>();
		positionO2.from = go.transform.localPosition;
		positionO2.to = new Vector3(100f,-50f,0f);
		positionO2.ResetToBeginning();
		positionO2.duration = 0.3f;
		positionO2.enabled = true;
		positionO2.Play(true);
		GameObject.Destroy(go,1f);
		for (int i=0;i<go.transform.childCount;i++)
		{
			Effectblack(go.transform.GetChild(i).gameObject , false);
		}
	}
	/// <summary>
	/// Fades a widget's alpha in or out while keeping its RGB, reuses any TweenColor already
	/// present, and lowers the depth by one on each call.
	/// </summary>
	private void Effectblack(GameObject obj , bool active)
	{
		UIWidget eWidget = obj.GetComponent<UIWidget>();
		if (eWidget != null)
		{
			TweenColor tc = obj.GetComponent<TweenColor>();
			if (tc == null)
			{
				tc = obj.AddComponent<TweenColor>();
			}
			if (active)
			{
				tc.from = new Color(eWidget.color.r,eWidget.color.g,eWidget.color.b, 0f);
				tc.to = new Color(eWidget.color.r,eWidget.color.g,eWidget.color.b,1f);
			}
			else
			{
				tc.from = new Color(eWidget.color.r,eWidget.color.g,eWidget.color.b,1f);
				tc.to = new Color(eWidget.color.r,eWidget.color.g,eWidget.color.b,0f);
			}
			tc.duration = 0.3f;
			tc.ResetToBeginning();
			tc.enabled = true;
			tc.Play(true);
			eWidget.depth = eWidget.depth - 1;
		}
	}
	private void EffectDepth(GameObject obj)
	{
		// Objects without a UIWidget are left unchanged.
		UIWidget eWidget = obj.GetComponent<UIWidget>();
		if (eWidget != null)
		{
			eWidget.depth = eWidget.depth - 2;
		}
	}
}
