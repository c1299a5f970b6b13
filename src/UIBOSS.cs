/*
 * Drives one enemy or NPC on an NGUI combat map. InitData binds the child sprites by name, copies
 * the monster's stats from the chapter data and subscribes to the UpdataRole and UpdataTask
 * notifications, which later refresh weapon, armor, task marker and death state. Each frame Update
 * runs a state machine held in Action: BossAI raises a warning meter while the player is inside a
 * vision cone with a clear ray, and BossAtion then patrols, holds, chases and fires, searches, or
 * walks back to the last idle spot. Movement is expressed by writing the inherited point vector
 * and turning the direction child, with raycasts against objects named "Wall" choosing between
 * walking straight and following grid paths from FindWayUtil. Coroutines started by name run the
 * look-around sweeps, and YellOther wakes nearby UIBOSS instances through a BoomEffect callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static ChapterManage;
using PublicXml;

public class UIBOSS:PublicPerson
{
    public monster Monster;
    protected float timeStartPublic;
    protected float timeNowPublic;
    public UISprite sprite;
    public UISprite Light0;
    public UISprite Light1;
    public GameObject Role;
    public GameObject Label0;
    public UISprite Dir;
    public GameObject direction;
    public Vector3 topPos;
    public Vector3 topPos1;
    public Vector3 topPos2;
    public Vector3 topPos3;
    public SceneManage sceneManage;
    public UISprite Vertigo;
    public UISprite TASK;
    public JALTENORSpriteAnimation m_JALTENORSpriteAnimation;
    /// <summary>
    /// BoomEffect taken from the Yell child; YellOther uses it to collect nearby objects within a
    /// radius and get a callback.
    /// </summary>
    BoomEffect boom;
    public UISprite Yell;
    protected float timeNowEach=0.01f;
    public int k0=1;
    public bool NPC=false;
    public AutoRoute AutoRoute0;
    public bool live;
    public bool active;
    public bool publicKey=true;
    public Rigidbody body;
    public Vector3 pos;
    /// <summary>
    /// Public flag that starts true; WalkToTager clears it whenever it assigns a path, and while it
    /// is still true the current path is drawn through the map manager.
    /// </summary>
    public bool test=true;
    public float timeNowFind;
    public float timeStartFind;
    private float timeEachFind=0.05f;
    public List<GameObject> listOBJWord=new List<GameObject>();
    /// <summary>
    /// Local position recorded on every idle frame in BossAtion; BossFindAgain sends the marker
    /// back here so that Action 4 returns the monster to where it last stood calm.
    /// </summary>
    public Vector3 LastPos=new Vector3();
    /// <summary>
    /// Grid cell the chase target occupied when the current path was computed; a change of cell
    /// makes WalkToTager build a new path.
    /// </summary>
    private Point LastPoint;
    /// <summary>
    /// When true an NPC stops patrolling and Update clears point instead.
    /// </summary>
    public bool Stop=false;
    
    /// <summary>
    /// Seconds of stun left; Update counts it down by deltaTime, shows the Vertigo animation and
    /// suppresses the AI until it reaches zero.
    /// </summary>
    public float vertigoTime=0;
    /// <summary>
    /// Besides the values in the trailing note, 3 means the target was lost and BossFindAgain spins
    /// in place, and 4 means walking back to LastPos before returning to 0.
    /// </summary>
    public int Action=0;//0 normal 1found 2 fighting
    /// <summary>
    /// Warning meter: BossAI raises it while the player is seen and Action becomes 2 once it
    /// reaches Monster.role.WarningTime; idle frames decay it by a third of deltaTime and snap it
    /// to 0 at or below 1.
    /// </summary>
    public float Warning0=0;
    /// <summary>
    /// Template that is cloned into Target0; it is hidden during InitData.
    /// </summary>
    public GameObject Target;
    /// <summary>
    /// Per-monster marker placed at the position being chased or returned to; it is created lazily,
    /// added to SceneManage.listTager, and afterwards only repositioned.
    /// </summary>
    public GameObject Target0;
    public UISprite WarningSprite;
    public UISprite WarningBack;
    private Vector3 StartVector3;
    protected float timeStart;
    protected float timeNow;
    public bool attack=false ;
    public bool go=true;
    /// <summary>
    /// Guard for BossFindAgain: BossAtion starts it every frame in Action 3, and only a call that
    /// finds this false does any work.
    /// </summary>
    bool findAgain=false;
    /// <summary>
    /// Set to 1 by a stun and to 2 when the monster turns round and BossFindBack starts; while it
    /// is 2 and Action is 0, Update skips BossAtion until BossFindBack resets it to 0.
    /// </summary>
    int findback=0;//0 normal 1find 2finding back
    public GameObject prefab;
    /// <summary>
    /// Hidden child used as the template for patrol waypoint markers.
    /// </summary>
    public GameObject WalkPatrolPrefab;
    /// <summary>
    /// Marker at the current patrol point; WalkPatrol destroys it on arrival so the next call
    /// spawns one at the following route point.
    /// </summary>
    public GameObject WalkPatrolNext;
    /// <summary>
    /// Patrol route in local coordinates: the spawn position with z removed, followed by the
    /// monster's routelist entries.
    /// </summary>
    public List<Vector3> listWalkPatrol=new List<Vector3>();
    /// <summary>
    /// Index of the next patrol point; it bounces between the two ends, with the direction held in
    /// go.
    /// </summary>
    public int WalkCount=0;
    /// <summary>
    /// Index of the next waypoint in listWalkCountA, the grid path used when a straight line to the
    /// target is blocked.
    /// </summary>
    public int WalkCountA=0;
    public List<Vector3> listWalkCountA=new List<Vector3>();
    /// <summary>
    /// True while BossFindOfen is sweeping, so BossAtion does not restart the sweep on every idle
    /// frame.
    /// </summary>
    private bool BossFindKey=false;

    /// <summary>
    /// Pairs of grid cells between which path finding returned nothing; keyed by the start cell, so
    /// only the first failed destination per start cell is kept, and JudegIsDeadRoad checks a pair
    /// in either order.
    /// </summary>
    protected Dictionary<Point,Point> DicDeadLoad=new Dictionary<Point, Point>();

    /// <summary>
    /// Called once to set the monster up. It wires child references by name, and later lines use
    /// the Vertigo, Yell, Sprite, Light, Light1, TASK, WarningBack, Def, Dir and direction children
    /// without a null check.
    /// </summary>
    public void InitData(monster monster)
    {
        this.name = this.name + monster.ID;
        Transform[] aTransforms = this.transform.GetComponentsInChildren<Transform>();
        foreach (Transform one in aTransforms)
        {
            if (one.name == "Dir")
                this.Dir = one.GetComponent<UISprite>();
			
            if (one.name == "direction")
                this.direction = one.gameObject;
            if (one.name == "WalkPatrolPrefab")
            {
                WalkPatrolPrefab=one.gameObject;
                NGUITools.SetActive(WalkPatrolPrefab,false);
            }
            // The stun indicator is set up as a two-frame loop of sprites "1" and "2" at 10 frames
            // per second; afterwards Update only toggles its enabled flag.
            if(one.name=="Vertigo" )
            {
                this.Vertigo=one.GetComponent<UISprite>();
                m_JALTENORSpriteAnimation=one.GetComponent<JALTENORSpriteAnimation>();
                List<string> list = new List<string>();
                list.Add("1");
                list.Add("2");
                m_JALTENORSpriteAnimation.FPS=10;
                m_JALTENORSpriteAnimation.mSpriteNames=list;
                m_JALTENORSpriteAnimation.LoopType=JALTENORSpriteAnimation.LOOPTYPE.Loop;
                m_JALTENORSpriteAnimation.Snap=true;
            }
            // The yell sprite stays hidden; only its BoomEffect is used, for alerting other
            // monsters.
            if(one.name=="Yell")
            {
                this.Yell= one.GetComponent<UISprite>();
                boom=Yell.GetComponent<BoomEffect>();
                Yell.enabled=false;
            }
            if (one.name == "Sprite")
                this.sprite= one.GetComponent<UISprite>() ;
            if (one.name == "Light")
                this.Light0 = one.GetComponent<UISprite>();
            if (one.name == "Light1")
                this.Light1 = one.GetComponent<UISprite>();
            if (one.name == "TASK")
                this.TASK= one.GetComponent<UISprite>();
            if (one.name == "WarningBack")
                this.WarningBack = one.GetComponent<UISprite>();
            if(one.name=="Def")
            {
                m_DefSprite=one.GetComponent<UISprite>();
            }
            if(one.name=="Label0")
            {
                Label0=one.gameObject;
            }
        }
        this.Monster = new monster();
        this.sceneManage = NGUITools.FindInParents<SceneManage>(this.gameObject);
        // The notification names match the private methods UpdataRole and UpdataTask below, which
        // hold the refresh logic for these events.
        NotificationCenter.DefaultCenter().AddObserver(this, "UpdataRole");
        NotificationCenter.DefaultCenter().AddObserver(this, "UpdataTask");
        this.Monster = monster;
        // When the role is unknown, the stats below are not copied and id keeps its previous
        // value, but the rest of the setup still runs.
        if (XMLUtil.GetInstance().Role_XML.ContainsKey(monster.roleID))
        {
            id=monster.ID;
            CombatLay=1;
            // Durable and defence values are read from the chapter's monster table under id, the
            // same table UpdataRole reloads from.
            Monster.role = ChapterManage.GetInstance().chapter.DicMonster[id].role;
            Monster.durable=ChapterManage.GetInstance().chapter.DicMonster[id].durable;
            value=ChapterManage.GetInstance().chapter.DicMonster[id].durable;
            valueA=ChapterManage.GetInstance().chapter.DicMonster[id].NowDefence;
            sprite.spriteName = Monster.role.picture;
            if(Label0!=null)
            {
                // Only pictures "158" and "160" carry a speech label. Its text comes from the
                // language table, and its background is sized to the text width plus 90, so a text
                // 200 wide gets a background 290 wide.
                if (sprite.spriteName == "158"||sprite.spriteName=="160")
                {
                    GameObject Label = Label0;
                    UISprite LabelBack = null;
                    UILabel Text = null;
                    Transform[] labelTransforms = Label.transform.GetComponentsInChildren<Transform>();
                    foreach (Transform one in labelTransforms)
                    {
                        if (one.name == "LabelTextInfo")
                            Text = one.gameObject.GetComponent<UILabel>();
                        else if (one.name == "BackLabelInfo")
                            LabelBack = one.gameObject.GetComponent<UISprite>();
                    }
                    if (Text != null)
                    {
                        if(sprite.spriteName=="158")
                            Text.text = HRLanguageManager.GetTextByKey("TEXT22");
                        else if(sprite.spriteName=="160")
                            Text.text = HRLanguageManager.GetTextByKey("TEXT46");
                        LabelBack.width = Text.width + 90;
                        LabelBack.color = new Color(0.05490196f, 0.69803923f, 1f,1f);
                    }
                }
            }
            sprite.MakePixelPerfect();
            listWalkPatrol.Clear();
            // The route starts at the spawn position, so three route points give a patrol over
            // four points; with an empty routelist the list stays empty and BossAtion falls back
            // to the BossFindOfen look-around.
            if(monster.routelist.Count>0)
            {
                listWalkPatrol.Add(this.transform.localPosition - new Vector3(0, 0, this.transform.localPosition.z));
                for(int i=0;i<monster.routelist.Count;i++)
                {
                    listWalkPatrol.Add(monster.routelist[i]);

                }
            }
            // The initial facing comes from Monster.rotation; BossAtion restores the same angle
            // when the monster goes back to idle.
            direction.transform.localEulerAngles = new Vector3(0, 0, Monster.rotation);
        }
        else
        {
            Debug.LogWarning("Monster.role is not finded"+Monster.roleID);
        }

        timeStartPublic = Time.time;
        NGUITools.SetActive(Target, false);
        Vertigo.enabled=false;

        // Role and the weapon and effect prefabs come from the SceneManage found among the
        // parents, so the object has to sit under one.
        Role = this.sceneManage.m_Role;
        m_WeaponPrefab = this.sceneManage.m_Weapon;
        m_Weapon = XMLUtil.GetInstance().GetWeaponByID(Monster.weaponID);
        m_Armor=XMLUtil.GetInstance().GetArmorByID(Monster.DefenceID);
        // The armor sprite is shown only when an armor exists and defence is above zero;
        // UpdataRole repeats this check on each refresh.
        if(m_Armor!=null)
        {
            if (m_Armor != null && m_Armor.picture != string.Empty)
            {
                m_DefSprite.spriteName = m_Armor.picture;
            }
            if (valueA > 0)
            {
                m_DefSprite.enabled = true;
            }
            else
            {
                m_DefSprite.enabled = false;
            }
        }
        else
        {
            m_DefSprite.enabled=false;
        }
        // The weapon sprite sits domain units along local x; gun sprites are moved 10 units
        // further down. This line expects GetWeaponByID to have returned a weapon.
        this.Dir.transform.localPosition = new Vector3(m_Weapon.domain, 0, 0);
        m_WeaponSprite=Dir;
        this.Dir.spriteName = m_Weapon.picture;
        weaponEffect();
        this.Dir.MakePixelPerfect();
        if (Dir.spriteName == "gun")
        {
            Dir.transform.localPosition += new Vector3(0, -10, 0);
        }
        m_EffectPrefab = this.sceneManage.m_Effect;
        NGUITools.SetActive(prefab, false);
        this.Action = 0;
        this.body = this.GetComponent<Rigidbody>();

        // topPos and topPos3 are fixed ray-origin offsets measured once along local z (-149 and
        // +145); JudgeNeedCount, BossAI and FindObj00 add them to the world position.
        topPos = CountVector3FromObj1BoxSize(this.gameObject);
        topPos3 = CountVector3FromObj1BoxSize3(this.gameObject);
        live = true;
        active = true;
        Light1.enabled = true;
        WarningBack.enabled = true;
        Dir.enabled = true;
        Vertigo.enabled = false;
        Light0.enabled = false;
        sprite.depth = 10;
        vertigoTime = 0;
        // IsNpc also hides the weapon and warning UI; NPCs get a grey target marker and a 150 by
        // 150 collider footprint.
        if (IsNpc())
        {
            Light0.spriteName = "Target_npc";
            Light0.color = new Color(0.509803951f, 0.509803951f, 0.509803951f, 1);
            GetComponent<BoxCollider>().size = new Vector3(150, 150, GetComponent<BoxCollider>().size.z);
        }
        UpdataTask();
        AutoRoute0 = this.GetComponent<AutoRoute>();
        pos=this.transform.localPosition;
        GetComponent<BoxCollider>().enabled=true;
        // Stops any coroutine still running on this object and clears buffs before play starts.
        this.StopAllCoroutines();
        clearBUFF();
        // Chapter 11120 and the "198" picture get no light, warning bar or weapon sprite; Update,
        // BossAI and FindAttack also return early in these cases.
        if(ServerManage.play.chapterId==11120||sprite.spriteName=="198")
        {
            Light1.enabled=false;
            WarningBack.enabled=false;
            Dir.enabled=false;
        }
        if(sprite.spriteName=="198")
        {
            Dir.enabled=false;
        }
    }

    /// <summary>
    /// Shows the blinking TASK marker when an active task names this monster as its contact. If
    /// several tasks match, the last one sets TaskID, but only zero versus non-zero matters here.
    /// </summary>
    private void UpdataTask()
    {
        int TaskID=0;
        List<Task> listTask= TaskUtil.GetInstance().getTask();
        for (int i = 0; i < listTask.Count; i++)
        {
            Task task = listTask[i];
            if (task.NpcContactID == Monster.ID)
            {
                TaskID=task.TaskID;
            }
        }
        if (TaskID == 0)
        {
            TASK.enabled = false;
            TASK.GetComponent<TweenColor>().enabled = false;
        }
        else
        {
            TASK.enabled = true;
            TASK.transform.localPosition = new Vector3(34, 58, 0);
            TASK.GetComponent<TweenColor>().enabled = true;
        }
    }
    /// <summary>
    /// Receiver of the UpdataRole notification. It reloads this monster's entry from the chapter
    /// table, reacts to a kill, refreshes the weapon and armor display, and runs the one-time
    /// switch to the dead state.
    /// </summary>
    private void UpdataRole()
    {
	    if (ChapterManage.GetInstance().chapter.DicMonster.ContainsKey(id))
	    {
            Monster = ChapterManage.GetInstance().chapter.DicMonster[id];
            Monster.role = ChapterManage.GetInstance().chapter.DicMonster[id].role;
            // live is still true on the first refresh after blood reaches zero, so the kill is
            // counted once; the death block below then sets live to false.
            if(live&&Monster.role.NowBlood==0)
            {
                // Resets the multi-kill window to 5 and shows the running kill count; reaching or
                // tying the stored COMBO_KILL record updates it and posts ShowAssess.
                SceneManage.GetInstance().m_UIPanelCombat.KillTime=5;
                int KillNumber=MonsterCenter.GetInstance().StartMultiKill();
                SceneManage.GetInstance().m_UIPanelCombat.ShowKill(KillNumber);
                if(KillNumber>=AssessUtil.GetInstance().getCache().COMBO_KILL)
                {
                    AssessUtil.GetInstance().getCache().COMBO_KILL=KillNumber;
                    NotificationCenter.DefaultCenter().PostNotification(this, "ShowAssess");
                }
                // In chapter 11140, each kill raises the newcomer counter, and from the third kill
                // on the combat Control object is activated.
                if(ServerManage.play.chapterId==11140)
                {
                    SceneManage.GetInstance().m_UIPanelCombat.newcomerCounrt++;
                    if( SceneManage.GetInstance().m_UIPanelCombat.newcomerCounrt>=3)
                    {
                        
                        NGUITools.SetActive(SceneManage.GetInstance().m_UIPanelCombat.Control,true);
                    }
                }
            }
            Monster.durable = ChapterManage.GetInstance().chapter.DicMonster[id].durable;
            value=ChapterManage.GetInstance().chapter.DicMonster[id].durable;
            valueA=ChapterManage.GetInstance().chapter.DicMonster[id].NowDefence;
            // Remembers the old weapon ID so that weaponEffect runs only when the chapter data
            // reports a different weapon.
            int index=Monster.weaponID;
            Monster.weaponID=ChapterManage.GetInstance().chapter.DicMonster[id].weaponID;
            if(index!=Monster.weaponID)
            {
                weaponEffect();
            }
            m_Weapon = XMLUtil.GetInstance().GetWeaponByID(Monster.weaponID);
            m_Armor = XMLUtil.GetInstance().GetArmorByID(Monster.DefenceID);
            if (m_Armor != null)
            {
                if (m_Armor != null && m_Armor.picture != string.Empty)
                {
                    m_DefSprite.spriteName = m_Armor.picture;
                }
                if (valueA > 0)
                {
                    m_DefSprite.enabled = true;
                }
                else
                {
                    m_DefSprite.enabled = false;
                }
            }
            else
            {
                m_DefSprite.enabled = false;
            }
            Dir.spriteName = m_Weapon.picture;
            Dir.MakePixelPerfect();
            // Unlike InitData, the gun offset is set absolutely here, so repeated refreshes do not
            // keep moving the sprite down.
            if (Dir.spriteName == "gun")
            {
                Dir.transform.localPosition = new Vector3(m_Weapon.domain, -10, 0);

            }
            else
            {
                Dir.transform.localPosition = new Vector3(m_Weapon.domain, 0, 0);
            }
	    }
        // In chapter 11110 the task marker reappears on every living monster once three or fewer
        // remain.
        if(ServerManage.play.chapterId==11110
            &&MonsterCenter.GetInstance().getNowLast()<=3
            &&Monster.role.NowBlood>0)
            {
                TASK.enabled = true;
                TASK.transform.localPosition = new Vector3(34, 58, 0);
                TASK.GetComponent<TweenColor>().enabled = true;
            }
             // The "dead" suffix makes this block run once: afterwards the sprite name contains
             // "dead" and later refreshes skip it.
             if (Monster.role.NowBlood <= 0 && !this.sprite.spriteName.Contains("dead"))
             {
                  TASK.enabled = false;
                 TASK.transform.localPosition = new Vector3(34, 58, 0);
                 TASK.GetComponent<TweenColor>().enabled = false;
                 if (XMLUtil.GetInstance().Role_Voice_XML.ContainsKey(Monster.role.ID))
                 {
                     string s = XMLUtil.GetInstance().Role_Voice_XML[Monster.role.ID].dead;
                     HRMusicManager.GetInstance().PlayVoice(s);
                 }
                // Dead sprites use the picture name plus "dead" and drop to depth 6, below the
                // depth 10 used for living ones. Their collider is disabled, so raycasts and
                // triggers no longer hit the body.
                this.sprite.spriteName = Monster.role.picture + "dead";
                this.sprite.MakePixelPerfect();
                sprite.depth = 6;
                this.GetComponent<BoxCollider>().enabled = false;
                Light1.enabled = false;
                WarningBack.enabled = false;
                this.live = false;
                this.active = false;

                Dir.enabled = false;
                this.Vertigo.enabled = false;
                // Contains is used because the name now ends in "dead"; the "198" picture drops
                // its weapon through ThrowWeapon0 instead.
                if(!sprite.spriteName.Contains("198"))
                    ThrowWeapon();
                else
                    ThrowWeapon0();
                ThrowArmor();
                WarningSprite.enabled=false;
                Light0.enabled = false;
                if(WalkPatrolNext!=null)
                {
                    Destroy(WalkPatrolNext);
                }
                // YellOther still alerts neighbours here, but YellOtherReturn acts only if this
                // monster was in Action 2. The weapon ID is then zeroed before weaponEffect runs
                // again.
                YellOther();
                m_Weapon.weaponid=0;
                weaponEffect();
            }
    }

	/// <summary>
	/// NPC is sticky: any non-zero invincibility or talk value, or transaction 1, sets it, and
	/// nothing here clears it. An NPC loses its weapon and alert UI, and in Update it only patrols.
	/// </summary>
	public bool IsNpc() 
	{
		if (Monster.invincibility != 0) {
			NPC = true;
		}

		if (Monster.talk != 0) {
			NPC = true;
		}
		if (Monster.transaction==1)
		{
			NPC = true;
		}
		if (NPC == true) {
			NGUITools.SetActive (Dir.gameObject, false);
			WarningSprite.enabled=false;
			WarningBack.enabled = false;
			Light1.enabled = false;
		}
            
		return NPC;
	}
    /// <summary>
    /// Shows the speech bubble, the parent of Label0, only for the talking pictures "158" and
    /// "160"; Closedialo hides it for any picture.
    /// </summary>
    public void showdialo()
    {
        if(Monster.role.picture=="158"||Monster.role.picture=="160")
        {
             NGUITools.SetActive(Label0.transform.parent.gameObject,true);
        }
    }
    public void Closedialo()
    {
        NGUITools.SetActive(Label0.transform.parent.gameObject,false);
    }
    /// <summary>
    /// For moveType 2, replaces the patrol route with two points: the current position and a point
    /// 70 units short of the nearest obstacle ahead. The monster then paces back and forth in front
    /// of itself.
    /// </summary>
    public void BeginFind()
    {
        if(Monster!=null)
        {
            if(Monster.moveType==2)
            {
                listWalkPatrol.Clear();
                listWalkPatrol.Add(this.transform.localPosition - new Vector3(0, 0, this.transform.localPosition.z));;
                listWalkPatrol.Add(FindLastPoint());
            }
        }
    }
    /// <summary>
    /// Per-frame driver. Chapter 11120, game over and death clear point and return before anything
    /// else, while an unfinished load returns without touching point.
    /// </summary>
    void Update()
	{ 
        if(ServerManage.play.chapterId==11120)
        {
            point=new Vector3(0,0,0);
            return;
        }
        if (SceneManage.GetInstance().GameOver)
        {
            point=new Vector3(0,0,0);
            return;
        }
        if(SceneManage.GetInstance().LoadOver==false)
        {
            return;
        }
        if (!this.live)
		{
			point=new Vector3(0,0,0);
			return;
		}
		// In Update, NPCs skip the vision and combat logic and only follow their patrol route
		// unless Stop is set.
		if (this.NPC)
		{
			if (listWalkPatrol.Count >= 1 && Stop==false)
			{
				WalkPatrol();
			}
			else
			{
				point=new Vector3(0,0,0);
			}
		}
        else if (this.active)
        {
            // While stunned the monster stands still. Except for the "198" picture and chapter
            // 11140, it also cancels every search coroutine and sets findback to 1, so it turns
            // round once the stun ends.
            if (this.vertigoTime > 0)
            {
                this.vertigoTime = vertigoTime - Time.deltaTime;
                Vertigo.enabled = true;
                TweenRotation tween = direction.transform.GetComponent<TweenRotation>();
                if (tween != null)
                {
                    tween.enabled = false;
                }
                point = new Vector3(0, 0, 0);
                if(sprite.spriteName!="198"&&ServerManage.play.chapterId!=11140)
                {
                    // Stopping by name works here because these coroutines were started with
                    // StartCoroutine and the same string.
                    StopCoroutine("BossFindBack");
                    StopCoroutine("BossFindOfen");
                    StopCoroutine("BossFindAgain");
                    findAgain=false;
                    BossFindKey=false;
                    findback=1;
                }
            }
            else
            {
                Vertigo.enabled = false;
                vertigoTime = 0;

                // BossAI runs first so that Action reflects this frame's sighting before BossAtion
                // acts on it.
                BossAI();
                // After a stun with nothing spotted, the monster flips 180 degrees and spins once
                // through BossFindBack. BossAtion is skipped until that coroutine sets findback
                // back to 0, unless BossAI has raised Action in the meantime.
                if(findback==1&&Action==0)
                {
                    findback=2;
                    direction.transform.localEulerAngles = new Vector3(0, 0, direction.transform.localEulerAngles.z-180);
                    StartCoroutine("BossFindBack");
                }
                else if(findback==0||Action!=0)
                {
                    BossAtion();
                }
             
			}

           
        }
    }

	/// <summary>
	/// Sends this monster after the player object Role, doing nothing once the player has died.
	/// </summary>
	public void FindAttack()
	{
        if(SceneManage.GetInstance().m_UIPanelCombat.death==true)
        {
            return;
        }
		FindAttack(Role);
	}
	/// <summary>
	/// Puts this monster straight into attack mode against obj: it reuses or creates the Target0
	/// marker at obj's local position, faces it, sets Action 2 and fills the warning meter. It does
	/// nothing in chapters 11120 and 11140, for the "198" picture, while the player's box0 collider
	/// is off or wudiTime is running, or when obj or the Target template is null.
	/// </summary>
	public void FindAttack(GameObject obj)
	{
        if(ServerManage.play.chapterId==11120
            ||ServerManage.play.chapterId==11140)
        {
            return;
        }
        if(sprite.spriteName=="198")
        {
            return;
        }
        if(!SceneManage.GetInstance().m_UIRole.box0.enabled||SceneManage.GetInstance().m_UIRole.wudiTime>0)
        {
            return;
        }
        if(obj==null)
        {
            return;
        }
        if(Target==null)
        {
            return;
        }
		if(Target0==null&&Target!=null)
		{
			// The marker is parented next to obj, so its local position is in the same space as
			// obj's.
			Target0 = GameObject.Instantiate(Target) as GameObject;
			Target0.transform.parent = obj.transform.parent;
			Target0.transform.localScale = Vector3.one;
            SceneManage.GetInstance().listTager.Add(Target0);
		}
		Target0.transform.localPosition = obj.transform.localPosition;
		Target0.name = "Target0" + Monster.role.ID.ToString();
		NGUITools.SetActive(Target0, true);
		// The angle is measured from the +x axis; a target offset of (0,100) gives 90 degrees.
		Vector3 TagerVector3 = Target0.transform.localPosition - this.transform.localPosition;
		Vector3 point0 = new Vector3 (1, 0, 0);
		float angel = getRotateAngle (point0.x, point0.y, TagerVector3.x, TagerVector3.y);
		direction.transform.localEulerAngles = new Vector3 (0, 0, angel); 
		Action = 2;
		Warning0 = Monster.role.WarningTime;
		WarningBack.color = Color.red;
		WarningBack.fillAmount = Warning0 / Monster.role.WarningTime;
		TweenRotation tween2 = direction.GetComponent<TweenRotation> ();
		if (tween2 != null) {
			tween2.enabled = false;
		}

	}

	/// <summary>
	/// Vision and alert step, run on every active frame. It tests range, view cone and line of
	/// sight to the player, raises Warning0 and chooses Action 1 or 2. Otherwise Action falls to 0,
	/// unless it is already 2 or higher, which only BossAtion can lower.
	/// </summary>
	private void BossAI()
	{
		if (Monster == null||Monster.role==null) {
			point = new Vector3 (0, 0, 0);
			return;
		}
        if(sprite.spriteName=="198"||ServerManage.play.chapterId==11140)
        {
            return;
        }
		Vector3 TagerVector3 = Role.transform.localPosition - this.transform.localPosition;
		// The facing vector is the weapon sprite Dir's world position relative to the body.
		Vector3 selfVector3 = Dir.transform.position - this.transform.position;
		if (TagerVector3.magnitude <= Monster.role.WarningRange) {
			float angel = getRotateAngle (selfVector3.x, selfVector3.y, TagerVector3.x, TagerVector3.y);
			// The cone is centred on the facing: with a WarningAngel of 90, the player is seen
			// within plus or minus 45 degrees.
			if (angel >= 0 && angel <= Monster.role.WarningAngel / 2 || angel <= 0 && (-angel) <= Monster.role.WarningAngel / 2) {
				RaycastHit hit;
				// Only the first hit counts, so the player is seen only when the object named
				// "Role" is the nearest thing along the ray from the offset origin topPos.
				if (Physics.Raycast (this.transform.position + topPos, TagerVector3, out hit)) {
					if (hit.transform.gameObject != null) {
						if (hit.transform.name == "Role") {
                            // An invincible player is ignored without changing Action or Warning0.
                            if(SceneManage.GetInstance().m_UIRole.wudiTime>0)
                            {
                                return ;
                            }
							TweenRotation tween1 = direction.transform.GetComponent<TweenRotation> ();   
							if (tween1 != null) {
								tween1.enabled = false;
							}

                            if (Target != null&&Target0==null)
                            {
                                Target0 = GameObject.Instantiate(Target) as GameObject;
                                Target0.transform.parent = hit.transform.parent;
                                Target0.transform.localScale = Vector3.one;
                                Target0.transform.localPosition = hit.transform.localPosition;
                                Target0.name = "Target0" + Monster.role.ID.ToString();
                                NGUITools.SetActive(Target0, true);
                                SceneManage.GetInstance().listTager.Add(Target0);
                            }
                            if (Target0 != null)
                            {
                                Target0.transform.localPosition = hit.transform.localPosition;       
                            }

							Vector3 RealTagerVector3 = Target0.transform.localPosition - this.transform.localPosition;
							Vector3 selfVector33 = Dir.transform.position - this.transform.position;
							float angel2 = getRotateAngle (selfVector33.x, selfVector33.y, RealTagerVector3.x, RealTagerVector3.y);
							// Turns at 50 degrees per second toward the marker, with a 2 degree
							// dead zone so it holds still once aligned.
							if (angel2 > 2) {
								direction.transform.localEulerAngles += new Vector3 (0, 0, Time.deltaTime * 50);
							}
                            if (angel2 < -2)
                            {
                                direction.transform.localEulerAngles -= new Vector3(0, 0, Time.deltaTime * 50);
							}          
                            // A WarningTime of zero or less is replaced by 1 in the role data
                            // itself, which keeps the fill ratios below from dividing by zero.
                            if (Monster.role.WarningTime <= 0)
                            {
                                Monster.role.WarningTime = 1;
                            }
                            // Warning gain per frame for weaponType 1 grows as the player gets
                            // closer: range 500, distance 250 and deltaTime 0.02 give
                            // 0.02*3*0.5+0.01 = 0.04, and every frame adds 1 more on top. Other
                            // weapon types add 2 per frame.
                            if(m_Weapon.weaponType==1)
							    Warning0 += Time.deltaTime*(3*(Monster.role.WarningRange - TagerVector3.magnitude)/Monster.role.WarningRange) + 0.01f; 
                            else
                                Warning0 +=1; 	
                            Warning0+=1; 
							// Once the meter reaches WarningTime it is capped there and the
							// monster switches to attack (Action 2); below that it only stands
							// alert (Action 1).
							if (Warning0 >= Monster.role.WarningTime) {
								Warning0 = Monster.role.WarningTime; 
								Action = 2;
							} else {
								Action = 1;
							}
							WarningBack.color = Color.red;
							WarningBack.fillAmount = Warning0 / Monster.role.WarningTime;
			
						} else {
							if (Action < 2) {
								Action = 0;         
							}
						}
					} else {
						if (Action < 2) {
							Action = 0;
						}
					}
				} else {
					if (Action < 2) {
						Action = 0;
					}
				}
			} else {
				if (Action < 2) {
					Action = 0;
				}
			}
		} else {
			if (Action < 2) {
				Action = 0;
			}
		}
		// Idle decay: Warning0 loses a third of deltaTime per frame and the bar fill is drawn
		// against WarningTime times 100. At or below 1 the meter snaps to 0, which is the value
		// BossAtion needs before it resumes patrolling.
		if (Action == 0) {
			Warning0 -= Time.deltaTime / 3; 
			WarningBack.fillAmount = Warning0 / (Monster.role.WarningTime * 100);
			if (Warning0 <= 1) {
				Warning0 = 0;
			            attack = false;
				Light1.color = Color.white;
				WarningBack.color = Color.white;
			}
		    // The WarningSprite fill follows Warning0, and the sprite is shown only while that
		    // fill is zero.
		    if(WarningSprite!=null)
		    {
			    WarningSprite.fillAmount = Warning0;
                if (WarningSprite.fillAmount > 0)
                {
                    WarningSprite.enabled = false;
                }
                else
                {
                    WarningSprite.enabled = true;
                }
		    }
		}
		// In attack mode the facing snaps straight to the marker, and neighbours are alerted again
		// on every frame.
		if (Action == 2 && Target0 != null) {
			Vector3 tagerPos = Target0.transform.localPosition - this.transform.localPosition;
			Vector3 point0 = new Vector3 (1, 0, 0);
			float angel = getRotateAngle (point0.x, point0.y, tagerPos.x, tagerPos.y);
			direction.transform.localEulerAngles = new Vector3 (0, 0, angel); 
            YellOther();
		}
	}

	/// <summary>
	/// Acts on Action: 0 patrols or looks around, 1 holds still, 2 chases and fires, 3 starts the
	/// search, and 4 walks back to LastPos. The "198" picture takes the idle branch whatever Action
	/// holds.
	/// </summary>
	private void BossAtion()
	{
        // Idle needs Warning0 to be exactly 0; while Action is 0 but Warning0 is still above 1,
        // none of the branches run.
        if (Action == 0 && Warning0 == 0||sprite.spriteName=="198")
        {
            HRMusicManager.GetInstance().DelMostFind(Monster.ID);
			if (listWalkPatrol.Count >= 1) {
                WalkPatrol(); 
            }
            else
            {
                    // Without a route, the monster turns back to its spawn rotation and starts one
                    // BossFindOfen sweep; BossFindKey stops a new sweep from starting until the
                    // current one ends.
                    if(BossFindKey==false)
                    {
                        point = new Vector3 (0, 0, 0);
                        direction.transform.localEulerAngles = new Vector3 (0, 0, Monster.rotation);
                        StartCoroutine("BossFindOfen");
                    }

            }
              // LastPos is refreshed only here, so it keeps the last calm position for the return
              // trip in Action 4.
              LastPos = this.transform.localPosition;
		} else if (Action == 1) {
			point = new Vector3 (0, 0, 0);
		} else if (Action == 2) {
			
			if (Target0 == null) {
				return;
			}
            // Plays the "find" voice through PlayMostFind under the monster ID; the idle branch
            // removes that entry with DelMostFind.
            if (XMLUtil.GetInstance().Role_Voice_XML.ContainsKey(Monster.role.ID))
            {
                string s = XMLUtil.GetInstance().Role_Voice_XML[Monster.role.ID].find;
                HRMusicManager.GetInstance().PlayMostFind(Monster.ID, s);
            }
			Vector3 TagerVector3 = Target0.transform.localPosition - this.transform.localPosition;
			TagerVector3= new Vector3(TagerVector3.x,TagerVector3.y,0);
			// Weapons other than type 1 must close to 75 percent of Attackdistance, so an
			// Attackdistance of 400 means 300 units.
			float bb =1;
			
			if(m_Weapon.weaponType!=1)
			{
				bb=0.75f;
			}
			if (TagerVector3.magnitude > m_Weapon.Attackdistance*bb) {
                // WalkToTager refuses to move moveType 1 monsters, so a target out of reach sends
                // them straight to the search state.
                if (Monster.moveType == 1)
                {
                    Action = 3;
                    return;
                }
				WalkToTager (Target0,TagerVector3,0);
			} else {
                // Firing also needs the player's box0 collider enabled, wudiTime at zero and a
                // clear three-ray line from JudgeCanAttack.
                bool JudegCanAttack = false;

                Vector3 TagerVector33 = Role.transform.localPosition - this.transform.localPosition;
                if (SceneManage.GetInstance().m_UIRole!=null&&SceneManage.GetInstance().m_UIRole.box0.enabled==true&&SceneManage.GetInstance().m_UIRole.wudiTime==0)
                {
                    JudegCanAttack = JudgeCanAttack(Role.transform.gameObject);
                }
                if (JudegCanAttack == true)
                {
                    Target0.transform.localPosition = Role.transform.localPosition;
                 
                    TagerVector3 = Target0.transform.localPosition - this.transform.localPosition;
                    timeNow = Time.time;
                    // The cooldown is AttackSpeed plus the weapon frequency, so 1 plus 0.5 allows
                    // at most one shot every 1.5 seconds. attack stays true while the monster is
                    // frozen, so the shot fires as soon as the frozen buff ends.
                    if (timeNow - timeStart >= Monster.role.AttackSpeed + m_Weapon.frequency && !attack)
                    {
                        timeStart = Time.time;
                        attack = true;
                        
                    }
                    if (attack == true)
                    {
                        if(m_BUFF.frozen==0)
                        {
                            Vector3 TagerVector = TagerVector3;
                            Vector3 point0 = new Vector3(1, 0, 0);
                            float angel = getRotateAngle(point0.x, point0.y, TagerVector.x, TagerVector.y);
                            Fixdirection2(direction, angel);
                            // The shot aims at the player's current offset TagerVector33, not at
                            // the marker.
                            UseWeapon(new Vector3(TagerVector33.x, TagerVector33.y, 0));
                           attack = false;
                        }
                        

                    }
                    point = new Vector3(0, 0, 0);

                    

                }
                else if (TagerVector3.magnitude <= 5)
                {
                    // When the marker is reached but the player cannot be hit, the monster stops
                    // and switches to searching.
                    body.velocity = Vector3.zero;
                    Action = 3;
                }
                else
                {
                    if (Monster.moveType == 1)
                    {
                        Action = 3;
                        return;
                    }

                    // Keeps walking with speedk -0.3, unless this pair of start and target cells
                    // is already recorded as having no path; in that case it gives up and
                    // searches.
                    if (!JudegIsDeadRoad(this.transform.localPosition, Target0.transform.localPosition))
                    {
                        WalkToTager(Target0, TagerVector3, -0.3f);
                    }
                    else
                    {
                        Action = 3;
                    }

                }
		
			}
		} else if (Action == 3) {
		    // The search state decays the meter like idle and calls BossFindAgain every frame; the
		    // findAgain flag lets only one running instance do work.
		    Warning0 -= Time.deltaTime / 3; 
		    if (Warning0 <= 1) {
				Warning0 = 0;
			}
            point = new Vector3(0, 0, 0);
		    StartCoroutine ("BossFindAgain");
		} else if (Action == 4) {
			if (Target0 == null) {
				return;
			}
			// Walks back toward the marker at LastPos with speedk -0.5; within 3 units it restores
			// the spawn rotation and goes idle.
			if ((Target0.transform.localPosition - this.transform.localPosition).magnitude >= 3) {
				WalkToTager (Target0, new Vector3(0,1,0),-0.5f);
			} else {
                direction.transform.localEulerAngles = new Vector3(0, 0, Monster.rotation);
                Action = 0;
			}

		}
	}

	/// <summary>
	/// Search routine. It spins the facing nearly a full turn over a third of WarningTime, waits
	/// 0.5 seconds more (1.5 seconds in total for a WarningTime of 3), then moves Target0 to
	/// LastPos and sets Action 4. If Target0 does not exist yet, it is created at LastPos and
	/// Action stays 3, so the next call from BossAtion spins once more before the monster returns.
	/// </summary>
	private  IEnumerator BossFindAgain()
	{
		if (findAgain == false) {
			findAgain = true;
			TweenRotation tween1 = direction.transform.GetComponent<TweenRotation> ();   
			if (tween1 == null) {
				tween1 = direction.AddComponent <TweenRotation> ();  
			}
		    tween1.from = direction.transform.localEulerAngles;
		    tween1.to = direction.transform.localEulerAngles + new Vector3 (0, 0, 359);
		    tween1.enabled = true;
		    tween1.ResetToBeginning ();
		    tween1.duration = Monster.role.WarningTime / 3;
		    tween1.Play (true);
		    yield return new WaitForSeconds (tween1.duration);
		    yield return new WaitForSeconds (0.5f);
			if (Target0 != null) {
				Target0.transform.localPosition = LastPos;
				Action = 4;
			} else {
				Target0 = GameObject.Instantiate (Target) as GameObject;
				Target0.transform.parent = this.transform.parent;
				Target0.transform.localScale = Vector3.one;
				Target0.transform.localPosition = LastPos;
				Target0.name = "Target0" + Monster.role.ID.ToString ();
				NGUITools.SetActive (Target0, true);
                SceneManage.GetInstance().listTager.Add(Target0);
			}

			findAgain = false;
		}
	}
	/// <summary>
	/// Spins the facing almost a full turn over a third of WarningTime, then sets findback to 0 so
	/// that Update lets BossAtion run again.
	/// </summary>
	private  IEnumerator BossFindBack()
	{
		TweenRotation tween1 = direction.transform.GetComponent<TweenRotation> ();   
		if (tween1 == null) {
			tween1 = direction.AddComponent <TweenRotation> ();  
		}
		tween1.from = direction.transform.localEulerAngles;
		tween1.to = direction.transform.localEulerAngles + new Vector3 (0, 0,  359);
		tween1.enabled = true;
		tween1.ResetToBeginning ();
		tween1.duration = Monster.role.WarningTime / 3;
		tween1.Play (true);
		yield return new WaitForSeconds (tween1.duration);
        findback = 0;
	}

	private float RotateAngelByPoint(Vector3 pos)
	{
		return 0;
	}
	/// <summary>
	/// Signed angle in degrees from vector (x1,y1) to (x2,y2), taken from the 2D cross and dot
	/// products through Atan2, in the range -180 to 180. From (1,0) to (0,1) gives 90, and to
	/// (0,-1) gives -90.
	/// </summary>
	private float getRotateAngle(float x1,float y1,float x2,float y2)
	{
		float t1=x1*y2-x2*y1;
		float t2=x1*x2+y1*y2;
		float angel=Mathf.Atan2(t1,t2)*Mathf.Rad2Deg;
		return angel;
	}

	void OnTriggerEnter(Collider other)
	{
        if (other.gameObject.name == "10")
        {
        }
	}
    /// <summary>
    /// Deactivates obj after time seconds, and skips it if it was destroyed meanwhile.
    /// </summary>
    private IEnumerator CloseBlood(GameObject obj, float time)
    {
        yield return new WaitForSeconds(time);
        if (obj != null)
        {
            NGUITools.SetActive(obj, false);
        }
    }
    /// <summary>
    /// Converts obj2's world position into the space of obj1's localPosition: it moves obj1 there,
    /// reads localPosition and then restores it. Returns zero when either object is null.
    /// </summary>
    public Vector3 CountVector3FromObj1ToObj2(GameObject obj1,GameObject obj2)
    {
        if(obj2!=null&&obj1!=null)
        {
            Vector3 obj1Vector3=obj1.transform.localPosition;
            obj1.transform.position=obj2.transform.position;
            Vector3 newdir=obj1.transform.localPosition;
            obj1.transform.localPosition=obj1Vector3;
            return newdir;
        }
        return Vector3.zero;
    }
  
    /// <summary>
    /// Returns a vector of length v in the xy plane pointing from obj2 toward obj1. With obj1 at
    /// (30,40), obj2 at the origin and v of 10 it gives (6,8), with the z difference kept unscaled.
    /// </summary>
    public Vector3 CountlocalEulerAngles(GameObject obj1, GameObject obj2,float v)
    {
        Vector3 objVector3 = obj1.transform.localPosition;
        Vector3 tagerVector3 = this.CountVector3FromObj1ToObj2(obj1, obj2);
        Vector3 vector = objVector3 - tagerVector3;
        float vv = Mathf.Sqrt(vector.x * vector.x + vector.y * vector.y);
        Vector3 lock2Angle = new Vector3(v * vector.x / vv, v * vector.y / vv, vector.z);
        return lock2Angle;

    }
    /// <summary>
    /// World-space displacement produced by a local offset of (0,0,-149) from obj1, read by moving
    /// obj1 there and back. Without a BoxCollider the two positions are equal, so the result is
    /// zero.
    /// </summary>
    public Vector3 CountVector3FromObj1BoxSize(GameObject obj1)
    {
        if(obj1!=null)
        {
            Vector3 obj1Vector3 = obj1.transform.localPosition;
            Vector3 obj1Vector33 = obj1.transform.position;
            BoxCollider col = obj1.GetComponent<BoxCollider>();
            if (col != null)
            {
                obj1.transform.localPosition = obj1.transform.localPosition + new Vector3(0, 0, 0- 149);
                obj1Vector33 = obj1.transform.position;
                obj1.transform.localPosition = obj1Vector3;
            }
            return obj1Vector33 - obj1.transform.position;
        }
        return Vector3.zero;
       
    }
    /// <summary>
    /// Same technique with an offset of 35 units to one side of the facing plus 140 on z. With
    /// direction at 0 degrees, cos(90) is 0 and sin(90) is 1, so the offset is (0,-35,140), and
    /// BoxSize2 gives (0,35,140).
    /// </summary>
    public Vector3 CountVector3FromObj1BoxSize1(GameObject obj1)
    {
        if (obj1 != null)
        {
            Vector3 obj1Vector3 = obj1.transform.localPosition;
            Vector3 obj1Vector33 = obj1.transform.position;
            BoxCollider col = obj1.GetComponent<BoxCollider>();
            if (col != null)
            {
                float k = direction.transform.localEulerAngles.z;

                obj1.transform.localPosition = obj1.transform.localPosition + new Vector3(0 - 35 * Mathf.Cos((k + 90) * 3.1415926f / 180), 0 - 35 * Mathf.Sin((k + 90) * 3.1415926f / 180), 140);
                obj1Vector33 = obj1.transform.position;
                obj1.transform.localPosition = obj1Vector3;
            }
            return obj1Vector33 - obj1.transform.position;
        }
        return Vector3.zero;

    }
    /// <summary>
    /// Mirror of CountVector3FromObj1BoxSize1 on the other side of the facing.
    /// </summary>
    public Vector3 CountVector3FromObj1BoxSize2(GameObject obj1)
    {
        if (obj1 != null)
        {
            Vector3 obj1Vector3 = obj1.transform.localPosition;
            Vector3 obj1Vector33 = obj1.transform.position;
            BoxCollider col = obj1.GetComponent<BoxCollider>();
            if (col != null)
            {
                float k = direction.transform.localEulerAngles.z;
                obj1.transform.localPosition = obj1.transform.localPosition + new Vector3(0 + 35 * Mathf.Cos((k + 90) * 3.1415926f / 180), 0 + 35 * Mathf.Sin((k + 90) * 3.1415926f / 180), 140);
                obj1Vector33 = obj1.transform.position;
                obj1.transform.localPosition = obj1Vector3;
            }
            return obj1Vector33 - obj1.transform.position;
        }
        return Vector3.zero;

    }
    /// <summary>
    /// Like CountVector3FromObj1BoxSize1 but with no z component.
    /// </summary>
    public Vector3 CountVector3FromObj1BoxSize4(GameObject obj1)
    {
        if (obj1 != null)
        {
            Vector3 obj1Vector3 = obj1.transform.localPosition;
            Vector3 obj1Vector33 = obj1.transform.position;
            BoxCollider col = obj1.GetComponent<BoxCollider>();
            if (col != null)
            {
                float k = direction.transform.localEulerAngles.z;
                obj1.transform.localPosition = obj1.transform.localPosition + new Vector3(0 - 35 * Mathf.Cos((k + 90) * 3.1415926f / 180), 0 - 35 * Mathf.Sin((k + 90) * 3.1415926f / 180), 0);
                obj1Vector33 = obj1.transform.position;
                obj1.transform.localPosition = obj1Vector3;

            }
            return obj1Vector33 - obj1.transform.position;
        }
        return Vector3.zero;

    }
    /// <summary>
    /// Mirror of CountVector3FromObj1BoxSize4 on the other side of the facing.
    /// </summary>
    public Vector3 CountVector3FromObj1BoxSize5(GameObject obj1)
    {
        if (obj1 != null)
        {
            Vector3 obj1Vector3 = obj1.transform.localPosition;
            Vector3 obj1Vector33 = obj1.transform.position;
            BoxCollider col = obj1.GetComponent<BoxCollider>();
            if (col != null)
            {
                float k = direction.transform.localEulerAngles.z;
                obj1.transform.localPosition = obj1.transform.localPosition + new Vector3(0 + 35 * Mathf.Cos((k + 90) * 3.1415926f / 180), 0 + 35 * Mathf.Sin((k + 90) * 3.1415926f / 180), 0);
                obj1Vector33 = obj1.transform.position;
                obj1.transform.localPosition = obj1Vector3;

            }
            return obj1Vector33 - obj1.transform.position;
        }
        return Vector3.zero;

    }
    /// <summary>
    /// Side offset of 15 units with no z; JudgeCanAttack uses it and CountVector3FromObj1BoxSize7
    /// as the origins of its two outer rays.
    /// </summary>
    public Vector3 CountVector3FromObj1BoxSize6(GameObject obj1)
    {
        if (obj1 != null)
        {
            Vector3 obj1Vector3 = obj1.transform.localPosition;
            Vector3 obj1Vector33 = obj1.transform.position;
            BoxCollider col = obj1.GetComponent<BoxCollider>();
            if (col != null)
            {
                float k = direction.transform.localEulerAngles.z;

                obj1.transform.localPosition = obj1.transform.localPosition + new Vector3(0 - 15 * Mathf.Cos((k + 90) * 3.1415926f / 180), 0 - 15 * Mathf.Sin((k + 90) * 3.1415926f / 180), 0);


                obj1Vector33 = obj1.transform.position;
                obj1.transform.localPosition = obj1Vector3;
            }
            return obj1Vector33 - obj1.transform.position;
        }
        return Vector3.zero;

    }
    /// <summary>
    /// Mirror of CountVector3FromObj1BoxSize6 on the other side of the facing.
    /// </summary>
    public Vector3 CountVector3FromObj1BoxSize7(GameObject obj1)
    {
        if (obj1 != null)
        {
            Vector3 obj1Vector3 = obj1.transform.localPosition;
            Vector3 obj1Vector33 = obj1.transform.position;
            BoxCollider col = obj1.GetComponent<BoxCollider>();
            if (col != null)
            {
                float k = direction.transform.localEulerAngles.z;
                obj1.transform.localPosition = obj1.transform.localPosition + new Vector3(0 + 15 * Mathf.Cos((k + 90) * 3.1415926f / 180), 0 + 15 * Mathf.Sin((k + 90) * 3.1415926f / 180), 0);
                obj1Vector33 = obj1.transform.position;
                obj1.transform.localPosition = obj1Vector3;
            }
            return obj1Vector33 - obj1.transform.position;
        }
        return Vector3.zero;

    }
    /// <summary>
    /// Fixed offset of +145 on local z, stored in topPos3 during InitData.
    /// </summary>
    public Vector3 CountVector3FromObj1BoxSize3(GameObject obj1)
    {
        if (obj1 != null)
        {
            Vector3 obj1Vector3 = obj1.transform.localPosition;
            Vector3 obj1Vector33 = obj1.transform.position;
            BoxCollider col = obj1.GetComponent<BoxCollider>();
            if (col != null)
            {
                obj1.transform.localPosition = obj1.transform.localPosition + new Vector3(0, 0,0+ 145);
                obj1Vector33 = obj1.transform.position;
                obj1.transform.localPosition = obj1Vector3;
            }
            return obj1Vector33 - obj1.transform.position;
        }
        return Vector3.zero;
        
    }

    /// <summary>
    /// Steers toward Target0 by writing point and VelocityCorrection2 and turning the direction
    /// child. When JudgeNeedCount finds all five rays clear it heads straight there; otherwise it
    /// follows grid waypoints in listWalkCountA, with pos holding the current waypoint.
    /// </summary>
    public void WalkToTager(GameObject Target0, Vector3 p2,float speedk)
    {
        if (Monster.moveType == 1)
        {
            return;
        }
        if (JudgeNeedCount(Target0) == false)
        {
            Vector3 p =Target0.transform.localPosition - this.transform.localPosition; 
            p = p - new Vector3(0, 0, p.z);
            // Stops within 3 units of the target.
            if (p.magnitude >= 3)
            {
                float movespeed = Monster.role.Speed * speedk * 1 + Monster.role.Speed * speedk * m_Weapon.movespeed;
                point = p;
                m_BUFF.VelocityCorrection2 = speedk;
                // pos follows the current position while walking straight. If the line becomes
                // blocked, the waypoint branch sees a distance of 0 and fetches a path at once.
                pos = this.transform.localPosition;
                        Vector3 TagerVector = p;
                        Vector3 point0 = new Vector3(1, 0, 0);
                        float angel = getRotateAngle(point0.x, point0.y, TagerVector.x, TagerVector.y);
                        Fixdirection2(direction, angel);
            }
            else
            {
                point = Vector3.zero;
            }
        }
        else 
        {
            // The waypoint is compared with z forced to -150 and then flattened, so only the xy
            // distance matters; a waypoint counts as reached within 5 units.
            Vector3 p1 = new Vector3(pos.x,pos.y, -150)  - this.transform.localPosition; 
            p1 = p1 - new Vector3(0, 0, p1.z);
            if (p1.magnitude >= 5)
            {
                float movespeed = Monster.role.Speed * speedk * 1 + Monster.role.Speed * speedk * m_Weapon.movespeed;
                point = p1;
                m_BUFF.VelocityCorrection2 = speedk;
                Vector3 TagerVector = p1;
                Vector3 point0 = new Vector3(1, 0, 0);
                float angel = getRotateAngle(point0.x, point0.y, TagerVector.x, TagerVector.y);
                Fixdirection2(direction, angel);
            }
            else
            {
                   if (LastPoint != null)
                   {
                       Point OtherPoint = FindWayUtil.GetInstance().getPoint(Target0.transform.localPosition);
                       // A target that has moved to another grid cell triggers a new path: CutRoad
                       // is tried first on the existing list, FindWays is the fallback, and a
                       // result that is still empty records the cell pair as a dead road.
                       if (OtherPoint.x != LastPoint.x || OtherPoint.y != LastPoint.y)
                       {
                           if (!JudegIsDeadRoad(this.transform.localPosition, Target0.transform.localPosition))
                           {
                               listWalkCountA = FindWayUtil.GetInstance().CutRoad(this.transform.localPosition, Target0.transform.localPosition, listWalkCountA);
                               if (listWalkCountA.Count == 0)
                               {
                                   listWalkCountA = FindWayUtil.GetInstance().FindWays(this.transform.localPosition, Target0.transform.localPosition);
                               }
                               if (listWalkCountA.Count == 0)
                               {
                                    AddDeadRoad(this.transform.localPosition, Target0.transform.localPosition);
                               }
                               
                           }
                           // The waypoint index restarts at 0 with each new path.
                           WalkCountA = 0;
                           if (listWalkCountA.Count > WalkCountA)
                           {
                               pos = listWalkCountA[WalkCountA];
                               WalkCountA++;
                           }
                           else
                           {
                               point = Vector3.zero;
                           }
                           test = false;
                           LastPoint=FindWayUtil.GetInstance().getPoint(Target0.transform.localPosition);

                       }
                       else
                       {

                           // Target still in the same cell: step to the next waypoint, and when
                           // the path runs out give up and search (Action 3).
                           if (listWalkCountA.Count > WalkCountA)
                           {
                               

                               pos = listWalkCountA[WalkCountA];
                               WalkCountA++;
                               test = false;
                           }
                           else
                           {
                               Action = 3;
                               point = Vector3.zero;
                           }

                       }

                   }
                   else
                   {
                       // First path for this chase, built the same way; an empty result ends the
                       // chase with Action 3.
                       if (!JudegIsDeadRoad(this.transform.localPosition, Target0.transform.localPosition))
                       {
                           listWalkCountA = FindWayUtil.GetInstance().CutRoad(this.transform.localPosition, Target0.transform.localPosition, listWalkCountA);
                           if (listWalkCountA.Count == 0)
                           {
                               listWalkCountA = FindWayUtil.GetInstance().FindWays(this.transform.localPosition, Target0.transform.localPosition);
                           }
                           if (listWalkCountA.Count == 0)
                           {
                               AddDeadRoad(this.transform.localPosition, Target0.transform.localPosition);
                           }
                       }

                       WalkCountA = 0;
                       if (listWalkCountA.Count > WalkCountA)
                       {
                           pos = listWalkCountA[WalkCountA];
                           WalkCountA++;
                       }
                       else
                       {
                           Action=3;
                           point = Vector3.zero;
                       }
                       test = false;
                       LastPoint = FindWayUtil.GetInstance().getPoint(Target0.transform.localPosition);
                   }
                   // The path is drawn through CreateMap2 only while test is still true.
                   if (test == true)
                   {
                       List<Vector3> s = listWalkCountA;
                       List<Vector2> ss = new List<Vector2>();
                       for (int i = 0; i < s.Count; i++)
                       {
                           Vector2 aas = new Vector2(s[i].x, s[i].y);
                           ss.Add(aas);
                       }

                       SceneManage.GetInstance().m_MapManage.CreateMap2(ss);
                   }

           }
        }
    }
    /// <summary>
    /// Records a failed path between the two grid cells; a start cell that already has an entry
    /// keeps its first destination.
    /// </summary>
    private void AddDeadRoad(Vector3 From, Vector3 To)
    {
          Point FromPoint= FindWayUtil.GetInstance().getPoint(From);
          Point ToPoint = FindWayUtil.GetInstance().getPoint(To);
          if (!DicDeadLoad.ContainsKey(FromPoint))
          {
              DicDeadLoad.Add(FromPoint, ToPoint);
          }
    }
    /// <summary>
    /// True when the From and To cells were recorded as a dead road in either direction.
    /// </summary>
    private bool JudegIsDeadRoad(Vector3 From, Vector3 To)
    {
        Point FromPoint = FindWayUtil.GetInstance().getPoint(From);
        Point ToPoint = FindWayUtil.GetInstance().getPoint(To);
        if (DicDeadLoad.ContainsKey(FromPoint)&&DicDeadLoad[FromPoint]==ToPoint)
        {
            return true;
        }
        if (DicDeadLoad.ContainsKey(ToPoint) && DicDeadLoad[ToPoint] == FromPoint)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Follows the patrol route. It spawns a marker at the current route point, walks to it with
    /// speedk -0.5, and destroys it within 10 units, so the next call spawns the following point.
    /// </summary>
    void WalkPatrol()
    {
        
        if(WalkPatrolNext==null)
        {
            WalkPatrolNext = GameObject.Instantiate(WalkPatrolPrefab) as GameObject;
            WalkPatrolNext.transform.parent = this.transform.parent;
            WalkPatrolNext.transform.localScale = Vector3.one;
            if (listWalkPatrol.Count < WalkCount + 1)
            {
                Debug.Log(WalkCount);
            }
            else
            {
                // The marker is placed 150 units back on z from the route point, while distances
                // are measured in xy only.
                WalkPatrolNext.transform.localPosition = listWalkPatrol[WalkCount] + new Vector3(0, 0, 0 - 150);
            }
           
            WalkPatrolNext.name = "WalkPatrolNext" + Monster.role.ID.ToString();
            NGUITools.SetActive(WalkPatrolNext, true);
            // The index bounces between the ends: with three points the markers go to 0, 1, 2, 1,
            // 0, 1 and so on.
            if (WalkCount == listWalkPatrol.Count - 1)
            {
                go = false;
            }
            else if (WalkCount == 0)
            {
                go = true;
            }
            if (go)
            {
                WalkCount++;
            }
            else
            {
                WalkCount--;
            }
        }

       
        Vector3 p = WalkPatrolNext.transform.localPosition - this.transform.localPosition; 
        p = p - new Vector3(0, 0, p.z);
        if (p.magnitude >= 10)
        {
            WalkToTager(WalkPatrolNext,p,-0.5f);
        }
        else
        {
            Destroy(WalkPatrolNext);
        }
    }
    /// <summary>
    /// Decides whether WalkToTager must path-find. Chapter 11110 returns false and walks straight;
    /// elsewhere the five-ray check decides.
    /// </summary>
    bool JudgeNeedCount(GameObject objTager)
    {
        if(ServerManage.play.chapterId==11110)
        {
            return false;
        }
        return JudgeNeedCount(objTager,5);
    }
    /// <summary>
    /// In chapter 11110, being within WarningRange is enough. Elsewhere, three rays (centre and 15
    /// units to each side) must all be free of walls.
    /// </summary>
    bool JudgeCanAttack(GameObject objTager)
    {
        if(ServerManage.play.chapterId==11110)
        {
            if((objTager.transform.localPosition - this.transform.localPosition).magnitude<=Monster.role.WarningRange)
            {
                return true;
            }
            return false;
        }
        else
        {
            int k=0;
            Vector3 TagetVector3 = objTager.transform.position - this.transform.position;
            Vector3 topPos = CountVector3FromObj1BoxSize6(this.gameObject);
            Vector3 topPos1 = CountVector3FromObj1BoxSize7(this.gameObject);
            if (!FindObjObstacleObj(this.transform.position, TagetVector3, (objTager.transform.position - this.transform.position).magnitude))
            {
                k = k + 1;
            }
            if (FindObjObstacleObj(this.transform.position + topPos, TagetVector3, (objTager.transform.position - this.transform.position).magnitude) == false)
            {
                k = k + 1;
            }
            if (FindObjObstacleObj(this.transform.position + topPos1, TagetVector3, (objTager.transform.position - this.transform.position).magnitude) == false)
            {
                k = k + 1;
            }
            if (k == 3)
            {
                return true;
            }
            return false;
        }
    }
	/// <summary>
	/// Casts five parallel rays toward the target: from the centre, from the z offsets topPos and
	/// topPos3, and from the two 35-unit side offsets. Returns false (no path needed) only when
	/// exactly k of them are unblocked. It recomputes topPos1 and topPos2 from the current facing,
	/// so those fields change on every call.
	/// </summary>
	bool JudgeNeedCount(GameObject objTager,int k)
	{	
        int count = 0;
        Vector3 TagetVector3 = objTager.transform.position - this.transform.position;
        topPos1 = CountVector3FromObj1BoxSize1(this.gameObject);
		topPos2 = CountVector3FromObj1BoxSize2(this.gameObject);
        if (!FindObjObstacleObj(this.transform.position + topPos, TagetVector3, (objTager.transform.position - this.transform.position).magnitude))
        {
            count = count + 1;
        }
        if (!FindObjObstacleObj(this.transform.position, TagetVector3, (objTager.transform.position - this.transform.position).magnitude))
		{
			count = count + 1;
		}
        if (FindObjObstacleObj(this.transform.position + topPos1 , TagetVector3, (objTager.transform.position - this.transform.position).magnitude) == false)
		{
			count = count + 1;
		}
		if (FindObjObstacleObj(this.transform.position + topPos2 , TagetVector3, (objTager.transform.position - this.transform.position).magnitude) == false)
		{
			count = count + 1;
		}
		if (FindObjObstacleObj(this.transform.position + topPos3 , TagetVector3, (objTager.transform.position - this.transform.position).magnitude) == false)
		{
			count = count + 1;
		}
		if (count == k)
		{
			return false;
		}
		return true;
	}
    /// <summary>
    /// True when any hit within length is on an object whose name contains "Wall" and that has no
    /// Door component, so doors are not treated as obstacles.
    /// </summary>
    bool FindObjObstacleObj(Vector3 from,Vector3 point,float length)
    {
        RaycastHit[] a = Physics.RaycastAll(from,point.normalized,length);
        bool Key=false;
        for (int i = 0; i < a.Length; i++)
        {
            RaycastHit hit = a[i];
            if (hit.transform.gameObject.name.Contains("Wall")&&hit.transform.GetComponent<Door>()==null)
            {
                Key = true;
            }
        }

        return Key;

    }
    /// <summary>
    /// Idle look-around: turns 90 degrees one way over WarningTime, pauses 1 second, turns 90
    /// degrees back, pauses again, then clears BossFindKey. With a WarningTime of 2, one cycle
    /// lasts 6 seconds.
    /// </summary>
    private IEnumerator BossFindOfen()
    {
        BossFindKey=true;
        TweenRotation tween1 = direction.transform.GetComponent<TweenRotation>();
        if (tween1 == null)
        {
            tween1 = direction.AddComponent<TweenRotation>();
        }
        tween1.from = direction.transform.localEulerAngles;
        tween1.to = direction.transform.localEulerAngles + new Vector3(0, 0, 90);
        tween1.enabled = true;
        tween1.ResetToBeginning();
        tween1.duration = Monster.role.WarningTime;
        tween1.Play(true);
        yield return new WaitForSeconds(tween1.duration+1);
        tween1.from = direction.transform.localEulerAngles;
        tween1.to = direction.transform.localEulerAngles - new Vector3(0, 0, 90);
        tween1.enabled = true;
        tween1.ResetToBeginning();
        tween1.duration = Monster.role.WarningTime;
        tween1.Play(true);
        yield return new WaitForSeconds(tween1.duration+1);
        BossFindKey=false;
    }
    /// <summary>
    /// Turns obj by 3 degrees per call toward angle z, with a 5 degree dead zone, and does nothing
    /// in Action 2, where BossAI sets the facing directly. C# % keeps the sign: z of 40 with a
    /// current angle of 30 gives 10, and a 3 degree turn up to 33.
    /// </summary>
    void Fixdirection2(GameObject obj, float z)
    {
        if (Action != 2)
        {
            TweenRotation tween = obj.GetComponent<TweenRotation>();
            if (tween != null)
            {
                tween.enabled = false;
            }
            float cc = z - obj.transform.localEulerAngles.z;
            cc %= 360;
            if (cc >= 5)
            {
                obj.transform.localEulerAngles += new Vector3(0, 0, 3);
            }
            else if (cc <= -5)
            {
                obj.transform.localEulerAngles -= new Vector3(0, 0, 3);
            }
        }
    }
    /// <summary>
    /// Asks the BoomEffect to gather objects within a radius of 300 around this monster and to call
    /// back YellOtherReturn.
    /// </summary>
    public void YellOther()
    {
        boom.Boom(this.transform.position, 300, this.gameObject, "YellOtherReturn");
    }
    /// <summary>
    /// Alerts each gathered UIBOSS that is not already attacking, but only while this monster
    /// itself is in Action 2.
    /// </summary>
    public void YellOtherReturn()
    {
        List<GameObject> ss = boom.listBoomTriger;
        for (int i = 0; i < ss.Count; i++)
        {
            UIBOSS UiBoss=ss[i].GetComponent<UIBOSS>();
            if (UiBoss != null&&UiBoss.Action!=2 && Action == 2 && UiBoss.Action!=Monster.ID)
            {
                float timeBoom=0;
                float dis=(ss[i].transform.localPosition - this.transform.localPosition).magnitude;
                // On difficulty 0 the alert travels at 300 units per second, so a neighbour 600
                // units away reacts after 2 seconds; on other difficulties it reacts at once.
                timeBoom =dis/ 300;
                if (ServerManage.difficulty == 0)
                {
                    StartCoroutine(BossListen(UiBoss,timeBoom));
                }
                else
                {
                    StartCoroutine(BossListen(UiBoss,0));
                }

            }
        }
    }
    /// <summary>
    /// After the delay, and only if the player is alive and not invincible, the other monster
    /// attacks toward this monster's Target0 marker. The coroutine runs on this object, so it ends
    /// early if this object is deactivated or destroyed.
    /// </summary>
    private IEnumerator BossListen(UIBOSS boss,float time)
    {
        yield return new WaitForSeconds(time);
        if (SceneManage.GetInstance().m_UIPanelCombat.death == false&& SceneManage.GetInstance().m_UIPanelCombat.m_UIRole.wudiTime==0)
        {
            boss.FindAttack(Target0);
        }
       
    }
    /// <summary>
    /// Facing comes from Monster.rotation, with only 0, 90, 180 and 270 recognised after
    /// truncation; any other value keeps +x. The nearest obstacle point ahead is converted to local
    /// space, pulled back 70 units toward the monster and flattened to z 0.
    /// </summary>
    private Vector3 FindLastPoint()
    {
        Vector3 ang=new Vector3(1,0,0);
        if((int)Monster.rotation==0)
        {
            ang=new Vector3(1,0,0);
        }
        else if((int)Monster.rotation==90)
        {
            ang=new Vector3(0,1,0);
        }
        else if((int)Monster.rotation==180)
        {
            ang=new Vector3(-1,0,0);
        }
        else if((int)Monster.rotation==270)
        {
            ang=new Vector3(0,-1,0);
        }
        Vector3 v=FindObj00();  
        Vector3 vv=CountVector3FromObj1ToObj2(this.gameObject,v);
        vv-=ang*70f;
        Vector3 vvv=new Vector3(vv.x,vv.y,0);
        return vvv;
    }
    /// <summary>
    /// Casts three rays along the facing, from the two 35-unit side offsets and from topPos3, and
    /// keeps the shortest distance to a "Wall" or "Matter" object (9999 when nothing is hit). It
    /// returns the world point that ServerManage.vlenth gives for that distance along the facing.
    /// </summary>
    private Vector3 FindObj00()
    {
        Vector3 ang=new Vector3(1,0,0);
        if((int)Monster.rotation==0)
        {
            ang=new Vector3(1,0,0);
        }
        else if((int)Monster.rotation==90)
        {
            ang=new Vector3(0,1,0);
        }
        else if((int)Monster.rotation==180)
        {
            ang=new Vector3(-1,0,0);
        }
        else if((int)Monster.rotation==270)
        {
            ang=new Vector3(0,-1,0);
        }
        topPos1 = CountVector3FromObj1BoxSize1(this.gameObject);
		topPos2 = CountVector3FromObj1BoxSize2(this.gameObject);
        float close=9999f;
        float cloco0=this.FindObj0(this.transform.position + topPos1,ang);
        float cloco1=this.FindObj0(this.transform.position + topPos2,ang);
        float cloco2=this.FindObj0(this.transform.position + topPos3,ang);
        if(close>=cloco0)
        {
            close=cloco0;
        }
        if(close>=cloco1)
        {
            close=cloco1;
        }
         if(close>=cloco2)
        {
            close=cloco2;
        }
        
        Vector3 v=transform.position+ServerManage.vlenth(ang, close);
        Debug.DrawLine(this.transform.position,v,Color.green);
        return v;
    }
    /// <summary>
    /// Returns the distance to the nearest hit on an object named "Wall" or "Matter" within 9999
    /// units, or 9999 when there is none. It compares the hit distances rather than relying on the
    /// order of RaycastAll's results.
    /// </summary>
    private float FindObj0(Vector3 from,Vector3 point0)
    {
        RaycastHit[] a = Physics.RaycastAll(from,point0.normalized,9999f);
        RaycastHit myhit=new RaycastHit();
        myhit.distance=9999f;
        for (int i = 0; i < a.Length; i++)
        {
            RaycastHit hit = a[i];
            if (hit.transform.gameObject.name.Contains("Wall") ||hit.transform.gameObject.name.Contains("Matter"))
            {
               if(i==0)
               {
                   myhit = hit;
               }
               else
               {
                   float d1=hit.distance;
                   float d2=myhit.distance;
                   if(d2>d1)
                   {
                       myhit=hit;
                   }
               }
			}
		}
        Debug.DrawLine(from,from+ServerManage.vlenth(point0,myhit.distance) ,Color.red,myhit.distance);
        return myhit.distance;
    }
    /// <summary>
    /// Converts a world point into the space of obj1's localPosition with the same move, read and
    /// restore technique, without null checks.
    /// </summary>
    public Vector3 CountVector3FromObj1ToObj2(GameObject obj1, Vector3 obj2)
    {
        Vector3 obj1Vector3 = obj1.transform.localPosition;
        obj1.transform.position = obj2;
        Vector3 newdir = obj1.transform.localPosition;
        obj1.transform.localPosition = obj1Vector3;
        return newdir;
    }
}
