/*
 * Runs the game scene as a singleton MonoBehaviour. Awake plays the title movie once, and Start
 * finds named child objects (the Weapon and Effect templates, Role, BOSS, MonsterGroup), registers
 * notification handlers and opens the login panel after half a second. A chapter loads in this
 * order: LoadStart, then Initdata, then InitCapter. InitCapter loads XML, monster and map data,
 * picks and stores the player's start position, and sets up the combat UI while posting rising
 * loadEffect progress values. The shared flags LoadOver, GameOver and first tie loading to
 * sub-scenes opened and closed through OpenScene and CloseScene. Effects, kicked armor and
 * tutorial hints are clones of the hidden m_Effect and m_Weapon templates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PublicXml;

/// <summary>
/// 场景管理
/// </summary>
public class SceneManage : MonoBehaviour 
{

    /// <summary>
    /// Assigned in both Awake and Start, so GetInstance returns the most recently awakened instance
    /// and returns null before any Awake has run.
    /// </summary>
    private static SceneManage mInstance;

	public enum IP{test,iOS,Android};
	public IP m_IP = IP.test;

	/// <summary>
	/// 玩家
	/// </summary>
	public GameObject m_Role;

	/// <summary>
	/// UI战斗面板
	/// </summary>
    public UIPanelCombat m_UIPanelCombat;

	/// <summary>
	/// 地图管理的组建
	/// </summary>
	public MapManage m_MapManage;
	public MonsterManage m_MonsterManage;

	public TaskUI m_TaskUI;
	public TalkUI m_TalkUI;

	public PanelMapMenu m_MapMenu;
    public PanelLogin m_Login;
	public PanelRank m_Rank;
    public PanelSave m_Save;
    public PanelShop m_Shop;
    public PanelSetting m_SettingUI;
    public PanelAchievement m_AchieveUI;
    public PanelOver m_PanelOver;
    public PanelStar m_PanelStar;
    public PanelStarResult m_PanelStarResult;
    public PanelBag m_PanelBag;
    public UIRole m_UIRole;


	/// <summary>
	/// 用来复制的路径（复制物体大多是这个的子级）
	/// </summary>
	public GameObject m_Effect;

    /// <summary>
    /// 武器
    /// </summary>
    public GameObject m_Weapon;

	public static SceneManage GetInstance()
	{
        return mInstance;
	}

	public WorldMap world;


	public List<GameObject> listTager = new List<GameObject>();
	public List<GameObject> listDestory = new List<GameObject>();

	/// <summary>
	/// false代表场景未载入完成
	/// </summary>
	public bool LoadOver = true;

	/// <summary>
	/// 用来判断过场结束了没有
	/// </summary>
	public bool GameOver = false;

	/// <summary>
	/// 测试用
	/// </summary>
	public bool test = false;
	/// <summary>
	/// 武器
	/// </summary>
	public int Weapon = 0;
	/// <summary>
	/// 测试用
	/// </summary>
	public bool testWeapon = false;

    public bool Invincible;

    /// <summary>
    /// Only its atlas is used: ShowNewComerFiger borrows it when the hint picture is "action".
    /// </summary>
    public UISprite Language;

    public UISprite black;

    public PanelRewards Reward;
    /// <summary>
    /// 是否可以按菜单键
    /// </summary>
    public bool menu = false;

    /// <summary>
    /// Set true by Start and by Initdata; InitCapter skips the star panel while it is true and
    /// clears it once a load has finished.
    /// </summary>
    public bool net = false;
    private bool first;

    /// <summary>
    /// Holds the most recent hint created by ShowNewComerFiger; each call overwrites it.
    /// </summary>
    private GameObject FigerPrefab;

    /// <summary>
    /// Sub-scene objects created by OpenScene; laterGameOver derives GameOver from how many are
    /// still alive.
    /// </summary>
    private List<GameObject> SceneList = new List<GameObject>();
    private void Awake()
    {
        mInstance = this;
        // StartMovieType is read through the class, so it survives a reload of this component;
        // setting it to 1 stops the movie from playing again.
        if (ServerManage.StartMovieType == 0)
        {
            Handheld.PlayFullScreenMovie("TITLE.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput);
            ServerManage.StartMovieType = 1;
        }
    }

	void Start () 
    {
        Application.targetFrameRate = 30;
        mInstance = this;

		// GetComponentsInChildren without includeInactive skips inactive children, so Weapon and
		// Effect must be active when the scene starts; the loop then deactivates them and they
		// serve only as clone templates.
		Transform[] T = gameObject.GetComponentsInChildren<Transform>();
		foreach(Transform t in T)
		{
			if(t.name == "Weapon")
			{
				m_Weapon = t.gameObject;
                m_Weapon.SetActive(false);
			}
			else if(t.name == "Effect")
			{
				m_Effect = t.gameObject;
                m_Effect.SetActive(false);
            }
			else if (t.name == "Role")
			{
				m_Role = t.gameObject;
				m_UIRole = m_Role.GetComponent<UIRole>();
			}
            else if (t.name == "BOSS")
            {
                // The boss is moved far outside the view instead of being disabled, so it stays
                // active.
                t.localPosition = new Vector3(10000, 10000, -100);
            }
			else if (t.name == "MonsterGroup")
			{
				m_MonsterManage = t.GetComponent<MonsterManage>();
			}
		}
            // The names match the GetNewTask and Get11110Clear handlers below, which take a
            // Notification argument.
            NotificationCenter.DefaultCenter().AddObserver(this, "GameOver");
		    NotificationCenter.DefaultCenter().AddObserver(this, "GetNewTask");
            NotificationCenter.DefaultCenter().AddObserver(this, "Get11110Clear");
            first = true;
		    // m_UIRole is set only in the loop above, so the hierarchy must contain an active
		    // child named "Role" or this call throws.
		    m_UIRole.FindSprite();
		    m_UIPanelCombat.Find();
            m_PanelStar.InitData();
            m_PanelStarResult.InitData();
            m_MapMenu.RegistNotification();
            m_Save.RegistNotification();
            black.enabled = false;

        StartCoroutine(play0());
	}


    public IEnumerator play0()
    {
        yield return new WaitForSeconds(0.5f);
        m_Login.OpenLogin();
    }

    public IEnumerator play()
    {

        EffectBlack2(m_UIPanelCombat.LOGO2, true);
        yield return new WaitForSeconds(0.1f);
        EffectBlack2(m_UIPanelCombat.LOGO1, true);
        yield return new WaitForSeconds(3f);
        EffectBlack2(m_UIPanelCombat.LOGO1, false);
        EffectBlack2(m_UIPanelCombat.LOGO2, false);
        yield return new WaitForSeconds(2f);
    }
    /// <summary>
    /// Acts only when obj has a UIWidget. It reuses or adds a TweenColor, keeps the widget's RGB
    /// and tweens alpha from 0 to 1 (active) or 1 to 0 over one second. ResetToBeginning before
    /// Play restarts a tween that has already run.
    /// </summary>
    public void EffectBlack2(GameObject obj, bool active)
    {
        UIWidget Widget = obj.GetComponent<UIWidget>();
        if (Widget != null)
        {
            TweenColor twalpha = obj.GetComponent<TweenColor>();
            if (twalpha == null)
            {
                twalpha = obj.AddComponent<TweenColor>();
            }
            if (active) // 渐现
            {
                twalpha.from = new Color(Widget.color.r, Widget.color.g, Widget.color.b, 0);
                twalpha.to = new Color(Widget.color.r, Widget.color.g, Widget.color.b, 1);
            }
            else// 渐隐
            {
                twalpha.from = new Color(Widget.color.r, Widget.color.g, Widget.color.b, 1);
                twalpha.to = new Color(Widget.color.r, Widget.color.g, Widget.color.b, 0);
            }
            twalpha.duration = 1;
            twalpha.ResetToBeginning();
            twalpha.enabled = true;
            twalpha.Play(true);
        }
    }


    /// <summary>
    /// Clears the asset cache and shows the loading panel before the coroutine closes it again.
    /// </summary>
    public void LoadStart()
    {
        AssessUtil.GetInstance().reSetCache();
        m_UIPanelCombat.OpenLoading();
        StartCoroutine(Initdata());
    }

    IEnumerator Initdata()
    {
        // Makes the first chapter after login skip the star panel in InitCapter.
        first = true;
        m_Login.CloseLogin();
        m_UIPanelCombat.CloseLoading();

        // Server data must be ready before the saved chapterId is read on the next lines.
        yield return StartCoroutine(ServerManage.InitData());
        // loadEffect values 5, 10, 12, 14 and 15 are posted in increasing order as the load
        // advances.
        NotificationCenter.DefaultCenter().PostNotification(null, "loadEffect", 5);

        yield return StartCoroutine(InitCapter(ServerManage.play.chapterId, 0));
    }

    IEnumerator Initdata(int ID, int ByMap)
    {
        yield return StartCoroutine(InitCapter(ID, ByMap));
    }

    IEnumerator InitCapter(int ID, int ByMap, bool isLocal = false)
    {
		// Re-entry guard: while a load is running (LoadOver false), further calls end at once;
		// Update also forces GameOver true for that whole time.
		if (!LoadOver)
            yield break;
        
		LoadOver = false;
		GameOver = true;
        NotificationCenter.DefaultCenter().PostNotification(null, "loadEffect", 10);

        MonsterCenter.GetInstance().stopMultiKill();
        m_UIPanelCombat.CloseCancelInvoke();
		HRMusicManager.GetInstance().PlayBkMusic("Theme1");
        m_UIPanelCombat.death = false;
        test = true;

        m_UIPanelCombat.LoadSprite1.transform.localPosition = new Vector3(-430, 59, 0);
        // On later loads the star panel for the previous chapter must finish before loading goes
        // on; the first load instead enables the menu key and the task NPC effect.
        if (!first)
        {
            yield return StartCoroutine(m_PanelStar.Open(ServerManage.LastchapterId));
        }
        else
        {
            menu = true;
            m_UIPanelCombat.TaskNpcEffect(true);
        }
        // Chapters numbered 100000 or higher also show the star result panel.
        if (ServerManage.LastchapterId >= 100000)
        {
            yield return StartCoroutine(m_PanelStarResult.Open(ServerManage.LastchapterId));
        }

        // A non-zero ByMap replaces the "previous chapter", which FindPlace and the same-chapter
        // check further down both read; 0 keeps the real previous chapter.
        if (ByMap != 0) ServerManage.LastchapterId = ByMap;
        // The seven IDs listed in IsReadLoaclID read their chapter XML here; with isLocal the load
        // runs again with mode 3.
        if (IsReadLoaclID(ID))
        {
            //如果是本地存储的地图，就只会用久登录游戏才会加载，所以可以在这里读
            yield return StartCoroutine(PublicXml.XMLUtil.GetInstance().loading_Chapter_xml(ID + ".xml"));
        }
        if (isLocal)//添加对“商城消息”的判断
        {
            yield return StartCoroutine(PublicXml.XMLUtil.GetInstance().loading_Chapter_xml(ID + ".xml", 3));
        }
        yield return StartCoroutine(m_MonsterManage.InitData(ID));
        NotificationCenter.DefaultCenter().PostNotification(null, "loadEffect", 12);

        // A fresh Chapter is checked; when its mapId is 0, the current chapter held by
        // ChapterManage is used, read after the monster data for ID has loaded.
        ChapterManage.Chapter Chapter0 = new ChapterManage.Chapter();
        if (Chapter0.mapId == 0)
            Chapter0 = ChapterManage.GetInstance().chapter;

        if (IsReadLoaclID(ID))
        {
            //如果是本地存储的地图，就只会用久登录游戏才会加载，所以可以在这里读
            yield return StartCoroutine(PublicXml.XMLUtil.GetInstance().loading_Map_xml(Chapter0.mapId + ".xml"));
        }
        if (isLocal)//添加对“商城消息”的判断
        {
            yield return StartCoroutine(PublicXml.XMLUtil.GetInstance().loading_Map_xml(Chapter0.mapId + ".xml", 3));
        }
		yield return StartCoroutine(m_MapManage.InitData(Chapter0.mapId));

        NotificationCenter.DefaultCenter().PostNotification(null, "loadEffect", 14);

        // Only Chinese and English post a map name; any other language leaves the name as it was.
        Dictionary<int, PublicXml.WorldMapInfo> dic = PublicXml.XMLUtil.GetInstance().WorldMap_XML;
        if (dic.ContainsKey(ID))
        {
            if (HRLanguageManager.GetInstance().Language == HRLanguageManager.WINLANGUAGE.Chinese)
                NotificationCenter.DefaultCenter().PostNotification(this, "UpDataMapName", dic[ID].c_Name);
            else if (HRLanguageManager.GetInstance().Language == HRLanguageManager.WINLANGUAGE.English)
                NotificationCenter.DefaultCenter().PostNotification(this, "UpDataMapName", dic[ID].e_Name);
        }

        // The map's start coordinates come first. If there is no map, or its start is exactly
        // (0,0), FindPlace picks a spot from the previous chapter and the new ID.
        Vector3 pos = Vector3.zero;
        if (ClientMapCenter.GetInstance().getMapByID(Chapter0.mapId) != null)
        {
            Map map = ClientMapCenter.GetInstance().getMapByID(Chapter0.mapId);
            pos = new Vector3(map.StartX, map.StartY, 0);
        }
        if(pos == Vector3.zero)
        {
            pos = m_MapManage.FindPlace(ServerManage.LastchapterId, ID);
        }
        
        // Example: loading 20010 when FindPlace returns z = -1 gives (1010, -960, 0). Otherwise,
        // re-entering the chapter that was just current (except 11110) restores the saved player
        // coordinates.
        if (ID == 20010 && pos.z == -1)
        {
            pos = new Vector3(1010, -960, 0);
        }
        else if (ServerManage.LastchapterId == ID && ID != 11110)
        {
            //新手关卡不存主角位置
            pos = new Vector3(ServerManage.play.postion_X, ServerManage.play.postion_Y, 0);
        }
        // Non-local IDs from 100 to 100000, except 11110, go through ServerManage.SavePosition.
        // Anything else, such as 11110, 100001 or an isLocal load, only updates the in-memory play
        // record.
        if (ID != 11110 && !isLocal && ID <= 100000 && ID >= 100)
        {
            ServerManage.SavePosition(new Vector2(pos.x, pos.y), ID);
        }
        else
        {
            ServerManage.play.chapterId = ID;
            ServerManage.play.postion_X = pos.x;
            ServerManage.play.postion_Y = pos.y;
        }
        m_UIPanelCombat.InitData(pos);
		m_UIRole.InitData();
        // Gives the role a wudiTime of 1 as it appears.
        m_UIRole.wudiTime = 1;

        // Has to come after the position logic above, which still needs the old previous-chapter
        // value.
        ServerManage.LastchapterId = ID;
		NotificationCenter.DefaultCenter().PostNotification(null, "loadEffect", 15);

        // The next load waits until unused assets are unloaded and a GC has run; first is cleared
        // only after that.
        yield return StartCoroutine(DelayReleaseUnUsedAssets());
        if(first) first = false;
    }


    public void ReleaseUnUsedAssets()
    {
        // Whatever the empty-name lookup finds, CloseScene always starts laterGameOver, which
        // prunes sub-scenes, recomputes GameOver and unloads unused assets.
        CloseScene(string.Empty);
    }

    IEnumerator DelayReleaseUnUsedAssets()
    {
		// Yielding the AsyncOperation waits until unloading completes, so the GC runs afterwards.
		yield return Resources.UnloadUnusedAssets();

        System.GC.Collect();
    }

	/// <summary>
	/// 实例化关卡
	/// </summary>
	/// <param name="ID">章节ID</param>
	public void InitNew(int ID)
	{
		// ByMap 0 keeps the real previous chapter as the origin for placing the player.
		InitNew(ID, 0);
	}

	public void InitNew(int ID, int ByMap)
	{
		// Runs InitCapter with isLocal false, so the mode-3 XML reads are skipped.
		StartCoroutine(InitCapter(ID, ByMap));
	}

    /// <summary>
    /// 需要读取本地记录的关卡特殊在这里设置
    /// </summary>
    public void InitNew(int ID, int ByMap, bool isLocal)
    {
        // isLocal true adds the mode-3 XML reads and keeps the position out of SavePosition.
        StartCoroutine(InitCapter(ID, ByMap, isLocal));
    }
	void Update()
	{
		// A one-shot test trigger: the flag is cleared before GetWeapon runs, so it fires once per
		// time it is set.
		if (testWeapon)
		{
			testWeapon = false;
			GetWeapon();
		}

		if(!LoadOver)
			GameOver = true;
	}

	/// <summary>
	/// 获取角斗士武器
	/// </summary>
	public void GetWeapon()
	{
		// The weapon ID is fixed at 3010. A prop is made only when the XML has that weapon
		// (weaponid not 0) and the player's propA is not already 3010; its vlaue is the weapon's
		// durability.
		Weapon = 3010;
		if(XMLUtil.GetInstance().GetWeaponByID(Weapon).weaponid != 0 && ServerManage.play.propA.modelID != 3010 )
		{
			m_UIPanelCombat.Getp = new prop();
			m_UIPanelCombat.Getp.ID = PropUtil.GetInstance().getPropID(); 
			m_UIPanelCombat.Getp.modelID = Weapon;
			PublicXml.Weapon tmp = XMLUtil.GetInstance().GetWeaponByID(Weapon);
			m_UIPanelCombat.Getp.vlaue = tmp.durable;
			m_UIPanelCombat.ThrowAndPick();
		}
	}

	private void OpenGameOver()
	{
	}


    /// <summary>
    /// 清除地图上可以被拾取的武器和道具
    /// </summary>
	public void ClearWeapon()
	{
		// Only active SelfWeapon objects under this object are found and destroyed.
		SelfWeapon[] T = gameObject.GetComponentsInChildren<SelfWeapon>();
		foreach(SelfWeapon t in T)
		{
			Destroy(t.gameObject);
		}
	}

	public void ClearWeapon(int id)
	{
		SelfWeapon[] T = gameObject.GetComponentsInChildren<SelfWeapon>();
		foreach (SelfWeapon t in T)
		{
            // Every active SelfWeapon whose prop ID matches is destroyed, not just the first one.
            if (id == t.m_prop.ID)
                Destroy(t.gameObject);
		}
	}


	public void OpenTaskUI()
	{
        m_TaskUI.OpenTask();
	}


    public void OpenBag(int type)
    {
        m_PanelBag.BagControl(true, type);
    }

	public void OpenShop()
	{
        m_Shop.OpenShop();
	}

	public void OpenRank()
	{
        m_Rank.OpenRank();
	}

	public void OpenSetting()
	{
        m_SettingUI.OpenSetting(true);
	}

	public void OpenAchievement()
	{
        m_AchieveUI.OpenAchievement();
	}

	public void OpenSave()
    {
        m_Save.OpenSave();
	}

    /// <summary>
    /// 收到新任务时开启对话
    /// </summary>
    public void GetNewTask(Notification ev)
    {
        // ev.data must be a List<int>, or the cast throws.
        List<int> list = (List<int>)ev.data;
        for (int i = 0; i < list.Count; i++)
        {
            if (XMLUtil.GetInstance().Task_XML.ContainsKey(list[i]))
            {
                Task task = XMLUtil.GetInstance().Task_XML[list[i]];
                // Task types 1 and 2 show the TEXT11 message with "XXX" replaced by the task name.
                if (task.TypeID == 1 || task.TypeID == 2)
                {
                    string text = HRLanguageManager.GetTextByKey("TEXT11").Replace("XXX", task.name);
                    m_UIPanelCombat.ShowText(text, "Completed", 0);
                }

                // The hint TEXT26 appears only for task 900005 while the player is in chapter
                // 20320.
                if (task.TaskID == 900005 && ServerManage.play.chapterId == 20320)
                {
                    m_UIPanelCombat.ShowNewComerText2(HRLanguageManager.GetTextByKey("TEXT26"));
                }

                if (task.TypeID == 3)
                {
                    m_TalkUI.OpenStory(task.TaskID);
                    // The loop stops at the first type 3 (story) or type 4 (black screen) task, so
                    // later IDs in the list are not handled at all.
                    break;
                }
                else if (task.TypeID == 4)
                {
                    m_TalkUI.OpenBlack(task.TaskID);
                    break;
                }
            }
            else
                Debug.Log("Taskid = " + list[i] + "任务列表中不存在");

        }
    }

    public GameObject GetScene(string name)
    {
        // Searches the parent's whole active hierarchy, so siblings and this object count too;
        // this object must have a parent. Returns the first match in traversal order, or null.
        Transform[] T = gameObject.transform.parent.gameObject.GetComponentsInChildren<Transform>();
        GameObject obj = null;
        for (int i = 0; i < T.Length; i++)
        {
            if (T[i].name == name)
            {
                obj = T[i].gameObject;
                break;
            }
        }
        return obj;
    }

    public void OpenScene(string SceneName, Transform parent)
    {
        // A scene with that name that already exists is not opened twice.
        if (GetScene(SceneName) != null)
            return;
        // GameOver stays true while any sub-scene is open; laterGameOver clears it again.
        GetInstance().GameOver = true;
        GameObject scene = null;
        // The prefab path is "Scene/" plus the name; if no such resource exists, temscene is null
        // and Instantiate throws.
        GameObject temscene = Resources.Load("Scene/" + SceneName) as GameObject;
        scene = Instantiate(temscene) as GameObject;
        // The clone is renamed so that GetScene and CloseScene can find it by name.
        scene.name = SceneName;
        scene.transform.parent = parent;
        scene.transform.localPosition = Vector3.zero;
        scene.transform.localScale = Vector3.one;
        SceneList.Add(scene);

    }

    public void CloseScene(string SceneName)
    {
        GameObject scene = null;
        scene = GetScene(SceneName);
        // Every list entry with that name is removed, but only the one object found by GetScene is
        // destroyed.
        if (scene != null)
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in SceneList)
            {
                if (go == null)
                {
                    continue;
                }
                else if (go.name == SceneName)
                {
                    list.Add(go);
                }
            }
            for (int i = 0; i < list.Count; i++)
            {
                SceneList.Remove(list[i]);
            }
            Destroy(scene);
        }
        // Runs even when nothing was found, so GameOver is recomputed after every call.
        StartCoroutine(laterGameOver());
    }

    IEnumerator laterGameOver()
    {
        // Waits 0.2 s so that a Destroy issued just before has taken effect.
        yield return new WaitForSeconds(0.2f);
        int nullnum = 0;
        foreach (GameObject go in SceneList)
        {
            // Unity's equality treats a destroyed GameObject as null, so destroyed sub-scenes are
            // counted here. Remove drops one match per call, so it repeats once per null found.
            if (go == null)
                nullnum++;
        }
        for (int i = 0; i < nullnum; i++)
        {
            SceneList.Remove(null);
        }

        // GameOver is false only when no live sub-scene remains.
        if (SceneList.Count == 0)
        {
            GetInstance().GameOver = false;
        }
        else
        {
            GetInstance().GameOver = true;
        }
        Resources.UnloadUnusedAssets();
    }


    ///播放特效
    public GameObject PlayEffect(int id, GameObject parent, int start, int end, string name)
    {
        // Each shorter overload fills in one default: size 1, fps 10, pos (0,0,0), Loop, and flow
        // 0.
        return PlayEffect(id, parent, start, end, name, 1);
    }
    public GameObject PlayEffect(int id, GameObject parent, int start, int end, string name, float size)
    {
        return PlayEffect(id, parent, start, end, name, size , 10);
    }
    public GameObject PlayEffect(int id, GameObject parent, int start, int end, string name, float size, int fps)
    {
        return PlayEffect(id, parent, start, end, name, size, fps, new Vector3(0,0,0));
    }
    public GameObject PlayEffect(int id, GameObject parent, int start, int end, string name, float size, int fps, Vector3 pos)
    {
        return PlayEffect(id, parent, start, end, name, size, fps, pos, JALTENORSpriteAnimation.LOOPTYPE.Loop);
    }
    public GameObject PlayEffect(int id, GameObject parent, int start, int end, string name, float size, int fps, Vector3 pos, JALTENORSpriteAnimation.LOOPTYPE type)
    {
        return PlayEffect( id, parent, start, end, name, size, fps, pos, type, 0);
    }
    public GameObject PlayEffect(int id, GameObject parent, int start, int end, string name, float size, int fps, Vector3 pos, JALTENORSpriteAnimation.LOOPTYPE type,int flow)
    {
        // The m_Effect clone must have a UISprite child, or the sprite steps below throw.
        GameObject eff = GameObject.Instantiate(m_Effect) as GameObject;
        eff.SetActive(true);
        // When flow is non-zero the effect is placed under this object at the parent's world
        // position, so it does not follow the parent's later movement. When flow is 0 it is a
        // child sitting at the parent's origin.
        if (flow != 0)
        {
            eff.transform.parent = SceneManage.GetInstance().gameObject.transform;
            eff.transform.localScale = Vector3.one;
            eff.transform.transform.position = parent.transform.position;
        }
        else
        {
            eff.transform.parent = parent.transform;
            eff.transform.localScale = Vector3.one;
            eff.transform.transform.localPosition = new Vector3(0, 0, 0);
        }
        eff.transform.transform.localEulerAngles = new Vector3(0, 0, 0);

        UISprite sprite = eff.GetComponentInChildren<UISprite>();
        sprite.transform.localPosition = pos;
        JALTENORSpriteAnimation Anim = sprite.gameObject.AddComponent<JALTENORSpriteAnimation>();
        Anim.FPS = fps;
        List<string> spritname = new List<string>();
        // Frame names use the index padded to two digits: name "hit" with start 8 and end 11 gives
        // hit08, hit09, hit10, hit11.
        for (int i = start; i <= end; i++)
        {
            if (i < 10)
            {
                spritname.Add(name + "0" + i.ToString());
            }
            else
            {
                spritname.Add(name + i.ToString());
            }
        }

        Anim.mSpriteNames = spritname;
        Anim.LoopType = type;
        Anim.Snap = true;
        Anim.Size = size;
        if (Anim.LoopType == JALTENORSpriteAnimation.LOOPTYPE.Once)
        {
            // A Once effect is destroyed after (end - start) / fps seconds, using float division:
            // frames 0 to 9 at 10 fps last 0.9 s.
            Destroy(eff, (float)(end - start) / fps);
        }
        return eff;
    }

    public void Get11110Clear(Notification ev)
    {
        // Shows TEXT23, TEXT24 and TEXT25 one second apart, then reloads chapter 11110 a second
        // later.
        StartCoroutine(laterNext());
    }

    IEnumerator laterNext()
    {
        yield return new WaitForSeconds(1);
        m_UIPanelCombat.ShowText(HRLanguageManager.GetTextByKey("TEXT23"), 0);
        yield return new WaitForSeconds(1);
        m_UIPanelCombat.ShowText(HRLanguageManager.GetTextByKey("TEXT24"), 0);
        yield return new WaitForSeconds(1);
        m_UIPanelCombat.ShowText(HRLanguageManager.GetTextByKey("TEXT25"), 0);
        yield return new WaitForSeconds(1);
        InitNew(11110);
    }

    public void KickDefence(PublicPerson person0, Vector3 pos)
    {
        // The armor flies at the signed angle from (1,0) to pos: pos (0,1) gives 90 and pos (-1,0)
        // gives 180.
        Vector3 From = pos;
        Vector3 to = new Vector3(1, 0, 0);
        float angle = getRotateAngle(to.x, to.y, From.x, From.y);

        // 生成一个枪的预设体
        GameObject GetWeapon = null;
        GetWeapon = m_Weapon;
        GameObject buf_obj = GameObject.Instantiate(GetWeapon) as GameObject;
        buf_obj.SetActive(true);
        buf_obj.transform.parent = GetWeapon.transform.parent;
        // Kept at zero scale during setup; it gets the defender sprite's scale once the sprite and
        // collider are set.
        buf_obj.transform.localScale = Vector3.zero;
        buf_obj.transform.position = person0.m_DefSprite.transform.position;
        buf_obj.transform.localPosition = new Vector3(buf_obj.transform.localPosition.x, buf_obj.transform.localPosition.y, 0);
        buf_obj.transform.localEulerAngles = Vector3.zero;
        // 获取预设体中的碰撞盒子
        BoxCollider BoxCpn = null;
        // 获取预设体中的Sprite对象
        UISprite SpriteCpn = null;
        Transform[] T = buf_obj.transform.GetComponentsInChildren<Transform>();
        // The m_Weapon template must contain children named "Box" (with a BoxCollider) and
        // "Sprite" (with a UISprite), or the lines below throw.
        foreach (Transform t in T)
        {
            if (t.name == "Box")
            {
                BoxCpn = t.gameObject.GetComponent<BoxCollider>();
            }
            else if (t.name == "Sprite")
            {
                SpriteCpn = t.gameObject.GetComponent<UISprite>();
            }
        }
        // 设置预设体
        BoxCpn.isTrigger = true;
        BoxCpn.transform.localPosition = Vector3.zero;
        SpriteCpn.spriteName = person0.m_Armor.picture;
        SpriteCpn.MakePixelPerfect();
        SpriteCpn.transform.localEulerAngles = new Vector3(0, 0, angle);
        SpriteCpn.depth = 30;
        buf_obj.transform.localScale = person0.m_DefSprite.transform.localScale;
        // The trigger is 1.5 times the sprite's size and 100 deep, centred at z -50.
        BoxCpn.size = new Vector3(SpriteCpn.width * 1.5f, SpriteCpn.height * 1.5f, 100f);
        BoxCpn.center = new Vector3(0, 0, -50);
        buf_obj.name = "Fly";

        // 为预设添加踢到墙壁上时的脚本
        Kick tempKick = BoxCpn.gameObject.AddComponent<Kick>();
        tempKick.modelID = person0.m_Armor.armorid;
        // The flying armor carries the defender's valueA minus one.
        tempKick.value = person0.valueA - 1;
        tempKick.picture = person0.m_Armor.picture;
        tempKick.KcikOnTheWall(angle, buf_obj.transform.localScale);

        HRMusicManager.GetInstance().PlayVoice("ArmorBroke");
    }

    float getRotateAngle(float x1, float y1, float x2, float y2)
    {
        // Cross and dot products give the signed angle from (x1,y1) to (x2,y2) in degrees, in the
        // range (-180, 180]; a zero vector gives 0.
        float x3 = x1 * y2 - x2 * y1;
        float temp = x1 * x2 + y1 * y2;
        float theta = Mathf.Atan2(x3, temp);
        return theta * 180 / Mathf.PI;
    }

    /// <summary>
    /// 判断当前地图是否需要读取本地记录的数据
    /// </summary>
    /// <param name="ID">章节ID</param>
    /// <returns>当前地图是否需要读取本地记录的数据</returns>
    public bool IsReadLoaclID(int ID)
    {
        // Only these seven chapter IDs load their chapter and map XML inside InitCapter.
        if (ID == 11110 || ID == 20010 || ID == 20300 || ID == 22040 || ID == 11120/*幻境一*/ || ID == 11130/*幻境二*/ || ID == 11140/*幻境三*/)
            return true;
        else
            return false;
    }

    /// <summary>
    /// 新手任务教学手指，Action等UI的显示方法
    /// </summary>
    public GameObject ShowNewComerFiger(Transform person0, Vector3 from, Vector3 to, UITweener.Style style)
    {
        // "finger" selects the moving-hand variant with a TweenPosition.
        return ShowNewComerFiger(person0, from, to, style, "finger");
    }
    public GameObject ShowNewComerFiger(Transform person0, Vector3 from, Vector3 to, UITweener.Style style, string picture)
    {
        // 生成一个枪的预设体
        GameObject GetWeapon = null;
        GetWeapon = m_Weapon;
        FigerPrefab = GameObject.Instantiate(GetWeapon) as GameObject;
        GameObject buf_obj = FigerPrefab;
        buf_obj.SetActive(true);
        // The hint is a child of person0 placed at from, so it moves along with that transform.
        buf_obj.transform.parent = person0.transform;
        buf_obj.transform.localEulerAngles = Vector3.zero;
        buf_obj.transform.localScale = Vector3.one;
        buf_obj.transform.localPosition = from;
        BoxCollider BoxCpn = null;
        // 获取预设体中的Sprite对象
        UISprite SpriteCpn = null;
        Transform[] T = buf_obj.transform.GetComponentsInChildren<Transform>();
        foreach (Transform t in T)
        {
            if (t.name == "Box")
            {
                BoxCpn = t.gameObject.GetComponent<BoxCollider>();
                if (BoxCpn != null)
                {
                    BoxCpn.transform.localPosition = Vector3.zero;
                    // The collider is removed so the hint has no trigger box.
                    Destroy(BoxCpn);
                }
            }
            else if (t.name == "Sprite")
            {
                SpriteCpn = t.gameObject.GetComponent<UISprite>();
            }
        }
        // "action" needs the Language sprite's atlas; "Arrow" is turned by -90 degrees.
        if (picture == "action")
        {
            SpriteCpn.atlas = SceneManage.GetInstance().Language.atlas;
        }
        if (picture == "Arrow")
        {
            buf_obj.transform.localEulerAngles = new Vector3(0, 0, -90);
        }

        SpriteCpn.spriteName = picture;
        SpriteCpn.MakePixelPerfect();
        SpriteCpn.pivot = UIWidget.Pivot.TopLeft;

        SpriteCpn.transform.localPosition = Vector3.zero;
        SpriteCpn.depth = 30;

        // The finger moves from from to to in the given style. Every other picture pulses its
        // alpha from 0 to 1 in ping-pong with a 0.5 s duration.
        if (picture == "finger")
        {
            TweenPosition twpos = SpriteCpn.gameObject.GetComponent<TweenPosition>();
            if (twpos == null)
            {
                twpos = SpriteCpn.gameObject.AddComponent<TweenPosition>();
            }
            twpos.from = from;
            twpos.to = to;
            twpos.ResetToBeginning();
            twpos.enabled = true;
            twpos.style = style;
            twpos.Play(true);
        }
        if (picture != "finger")
        {
            TweenColor twalpha = SpriteCpn.gameObject.GetComponent<TweenColor>();
            if (twalpha == null)
            twalpha = SpriteCpn.gameObject.AddComponent<TweenColor>();
            twalpha.from = new Color(1,1,1,0);
            twalpha.to = new Color(1,1,1,1);
            twalpha.ResetToBeginning();
            twalpha.enabled = true;
            twalpha.duration = 0.5f;
            twalpha.style = UITweener.Style.PingPong;
            twalpha.Play(true);
        }
        return buf_obj;
    }
}
