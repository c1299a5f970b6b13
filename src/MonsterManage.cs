/*
 * Loads a chapter and turns its monsters, triggers and mechanism controls into scene objects.
 * InitData finds the hidden BOSS template and clears old clones. It then gets the chapter from
 * ClientMapCenter, polling and re-requesting while waiting, and sets up endless waves through
 * MonsterCenter for chapter 11110. Three coroutines then spawn objects a few per frame. Objects
 * are kept in dicM, dicT and dicE by id, so a repeat id reuses its object. "GetNewNpc"
 * notifications spawn or remove single monsters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

//章节NPC，怪物管理
public class MonsterManage : MonoBehaviour
{
    /// <summary>
    /// InitData reassigns it, and the spawn coroutines read its tables. GetNewNpc uses its own
    /// local of the same name.
    /// </summary>
    private ChapterManage.Chapter Chapter0 = new ChapterManage.Chapter();//地图中所有怪物

    public int ChapterID0;

    /// <summary>
    /// Ticking this in the inspector makes the next Update rebuild one trigger from the fields
    /// below.
    /// </summary>
    public bool Test;//测试用
    public int MonsterID;

    /// <summary>
    /// Maps monster ID to spawned object. MonsterClone reuses entries, and GetNewNpc and MapClear
    /// remove them.
    /// </summary>
    public Dictionary<int, GameObject> dicM = new Dictionary<int, GameObject>();
    /// <summary>
    /// Maps TriggerBase id to its trigger object.
    /// </summary>
    public Dictionary<int, GameObject> dicT = new Dictionary<int, GameObject>();
    /// <summary>
    /// Maps ControlId to its control object, which EffectorControlPlay looks up.
    /// </summary>
    public Dictionary<int, GameObject> dicE = new Dictionary<int, GameObject>();

    /*怪物触发器测试*/
    public int triggerid;
    public int cd;
    public Vector3 position0;
    public Vector3 scale;
    public int CombatLay;
    public int delay;
    public int depth;
    public string listEffectID;
    public int type;
    public int value;
    public string picture;
    /*怪物触发器测试*/
    //boss
    public GameObject mMonster;
    //新手引导用
    public GameObject newcomer2;
    public GameObject newcomer;

    public IEnumerator InitData(int ChapterID)
    {
        NotificationCenter.DefaultCenter().AddObserver(this, "GetNewNpc");
        Transform[] trans = gameObject.transform.GetComponentsInChildren<Transform>();
        for (int i = 0; i < trans.Length; i++)
        {
            // The child named BOSS is the template every monster is cloned from, and it stays
            // hidden.
            if (trans[i].gameObject.name == "BOSS")
            {
                mMonster = trans[i].gameObject;
                NGUITools.SetActive(mMonster, false);
            }
        }
        // This must run after mMonster is found, because MapClear locates old clones through the
        // template's parent.
        MapClear();
        ChapterID0 = ChapterID;
        Chapter0 = new ChapterManage.Chapter();
        // A chapter is fetched for a non-endless chapter whose new Chapter has no monsters. For
        // chapter 11110 it is fetched only when no round has started, so continued waves skip the
        // download.
        if ((ChapterID != 11110 && Chapter0.DicMonster.Count == 0) || (ChapterID == 11110 && MonsterCenter.GetInstance().GetRound() == 0))
        {
            Chapter0 = ClientMapCenter.GetInstance().getChapterByID(ChapterID);
            if (Chapter0 == null)
            {
                float time = 0;
                SceneManage.GetInstance().m_UIPanelCombat.OpenLoading();
                ClientMapCenter.GetInstance().sendDownChapterMsg(ChapterID);
                // Polls every 0.1 s with the loading panel open until ClientMapCenter holds the
                // chapter.
                while (ClientMapCenter.GetInstance().getChapterByID(ChapterID) == null)
                {
                    time = time + 0.1f;
                    // time grows 0.1 per poll, so after about 100 polls it reconnects, shows
                    // TEXT37, requests again and counts from 0.
                    if (time >= 10)
                    {
                        time = 0;
                        ClientHandler.getInstance().ReConnect();
                        SceneManage.GetInstance().m_UIPanelCombat.ShowText(HRLanguageManager.GetTextByKey("TEXT37"), 3);
                        ClientMapCenter.GetInstance().sendDownChapterMsg(ChapterID);
                    }
                    yield return new WaitForSeconds(0.1f);
                }
                SceneManage.GetInstance().m_UIPanelCombat.CloseLoading();
                Chapter0 = ClientMapCenter.GetInstance().getChapterByID(ChapterID);
            }

            ChapterManage.GetInstance().initChapter(Chapter0);//换章节初始化
        }
        /*****     *无尽章节     ******/
        if (ChapterID == 11110)
        {
            // Round 0 starts a new endless run. A positive round means the player is continuing,
            // so the next wave is built.
            if (MonsterCenter.GetInstance().GetRound() == 0)//开始无尽模式，读取数据
            {
                MonsterCenter.GetInstance().InitCenter();//里面初始怪物的那个
                
            }
            else//继续游戏无尽模式
            {
                MonsterCenter.GetInstance().ReadLoad();
                // The continued wave spawns from the chapter that ReadLoad has just refilled.
                Chapter0 = ChapterManage.GetInstance().chapter;
            }

        }
        NotificationCenter.DefaultCenter().PostNotification(null,"loadEffect",11);
        // Each yield return StartCoroutine waits for that batch to finish. Monsters, triggers and
        // controls are therefore created in that order.
        yield return StartCoroutine(CreateMonsterByID(Chapter0.DicMonster));
        yield return StartCoroutine(CreateTrigerByID(Chapter0.DicTriggerBase));
        yield return StartCoroutine(CreateEffectorControlByID(Chapter0.DicEControl));
    }

    void Update()
    {
        /*怪物触发器测试*/
        if (Test)
        {
            // Cleared first so the test trigger is built only once per tick of the flag.
            Test = false;
            TriggerClear();
            TriggerBase trigerD = new TriggerBase();
            trigerD.id = triggerid;
            trigerD.CD = cd;
            trigerD.position = position0;
            trigerD.scale = scale;
            trigerD.CombatLay = CombatLay;
            trigerD.delay = delay;
            trigerD.depth = depth;
            trigerD.EffectID = listEffectID;
            trigerD.Type = type;
            trigerD.value = value;
            trigerD.picture = picture;
            TrigerClone(trigerD);
        }
    }

    //-----------------怪物创建--1个
    public IEnumerator CreateMonsterByID(int id)
    {
        // Spawns only the monster with this ID from Chapter0, pausing a frame after it. An unknown
        // ID spawns nothing.
        foreach (ChapterManage.monster Monster0 in Chapter0.DicMonster.Values)
        {
            if (id == Monster0.ID)
            {
                MonsterClone(Monster0);
                yield return 1;
            }
        }
    }
    //-----------------怪物创建
    public IEnumerator CreateMonsterByID(Dictionary<int, ChapterManage.monster> dic)
    {
        int i = 0;
        foreach (ChapterManage.monster Monster0 in dic.Values)
        {
            // A monster spawns only when getNpcState returns 1 for both its ID and its transaction
            // value.
            if (TaskUtil.GetInstance().getNpcState(Monster0.ID) == 1 && TaskUtil.GetInstance().getNpcState(Monster0.transaction) == 1)
            {
                MonsterClone(Monster0);
                i++;
                //number of NPCs loaded per frame
                if (i % 5 == 0)
                {
                    // Pausing one frame after every fifth clone spreads the work. With 12 monsters
                    // it pauses after the 5th and 10th.
                    yield return 1;
                }
            }
        }
    }
    //-----------------判断NPC
    public bool IsNpc(ChapterManage.monster Monster)
    {
        // Any nonzero invincibility or talk value, or transaction equal to 1, marks it as an NPC.
        bool tag = false;	//NPC标签
        if (Monster.invincibility != 0)
        {
            tag = true;
        }
        if (Monster.talk != 0)
        {
            tag = true;
        }
        if (Monster.transaction == 1)
        {
            tag = true;
        }
        return tag;
    }

    //-----------------克隆
    public void MonsterClone(ChapterManage.monster monster)
    {
        // Clones the BOSS template under the same parent unless this ID already has an object, so
        // InitData must have found mMonster first.
        GameObject curMonster;
        if (dicM.ContainsKey(monster.ID))
        {
            curMonster = dicM[monster.ID];
        }
        else
        {

            curMonster = Instantiate(mMonster) as GameObject;
            curMonster.transform.parent = mMonster.transform.parent;
        }
        curMonster.transform.localPosition = new Vector3(monster.postion_X, monster.postion_Y, -150);
        curMonster.transform.localScale = Vector3.one;
        curMonster.transform.localEulerAngles = Vector3.zero;
        NGUITools.SetActive(curMonster, true);
        UIBOSS mUIBOSS = curMonster.GetComponent<UIBOSS>();
        mUIBOSS.InitData(monster);
        // Only new objects are stored, so repeated clones of one ID keep a single entry.
        if (!dicM.ContainsKey(monster.ID))
        {
            dicM.Add(monster.ID, curMonster);
        }
    }

    /// <summary>
    /// Destroys every sibling of the template but keeps the template itself. Unity defers Destroy
    /// to the end of the frame, so childCount and indices hold steady during the loop.
    /// </summary>
    public void MapClear()//boss存储清空
    {
        //old scene destroy
        if (mMonster != null)
        {
            for (int i = 0; i < mMonster.transform.parent.childCount; i++)
            {
                GameObject Goo = mMonster.transform.parent.GetChild(i).gameObject;
                if (Goo != mMonster)
                {
                    Destroy(Goo);
                    dicM.Clear();
                }
            }
        }

    }

    /// <summary>
    /// Calls BeginFind on each clone that has a UIBOSS, skipping the template.
    /// </summary>
    public void MonsterFind()
    {
        if (mMonster != null)
        {
            for (int i = 0; i < mMonster.transform.parent.childCount; i++)
            {
                GameObject Goo = mMonster.transform.parent.GetChild(i).gameObject;
                if (Goo != mMonster)
                {
                    UIBOSS boss = mMonster.transform.parent.GetChild(i).GetComponent<UIBOSS>();
                    if (boss != null)
                    {
                        boss.BeginFind();
                    }
                }
            }
        }
    }

    public void TriggerClear()
    {
        // Unity's null check also skips objects that were already destroyed elsewhere.
        foreach (GameObject Goo in dicT.Values)
        {
            if (Goo != null)
            {
                Destroy(Goo);
            }
        }
        dicT.Clear();
        foreach (GameObject Goo in dicE.Values)
        {
            if (Goo != null)
            {
                Destroy(Goo);
            }
        }
        dicE.Clear();
    }

    public void GetNewNpc(Notification ev)//获取服务器下发的NPC（临时）
    {
        // ev.data must be a List<NPCstate>. IDs missing from chapter ChapterID0 are ignored. stat
        // 1 spawns or refreshes a monster, stat 0 destroys it and drops it from dicM, and other
        // values do nothing.
        List<NPCstate> list = (List<NPCstate>)ev.data;
        ChapterManage.Chapter Chapter0 = new ChapterManage.Chapter();
        Chapter0 = ClientMapCenter.GetInstance().getChapterByID(ChapterID0);
        for (int i = 0; i < list.Count; i++)
        {
            if (Chapter0.DicMonster.ContainsKey(list[i].id))
            {
                NPCstate npcstate = list[i];
                ChapterManage.monster Monster0 = Chapter0.DicMonster[list[i].id];
                if (npcstate.stat == 1)
                {
                    MonsterClone(Monster0);
                }
                else if (npcstate.stat == 0 && dicM.ContainsKey(Monster0.ID))
                {
                    Destroy(dicM[Monster0.ID]);
                    dicM.Remove(Monster0.ID);
                }
            }
        }
    }
    //-----------------触发器
    public IEnumerator CreateTrigerByID(Dictionary<int, TriggerBase> dic)
    {
        int i = 0;
        foreach (TriggerBase TriggerBase0 in dic.Values)
        {
            TrigerClone(TriggerBase0);
            i++;
            if (i % 5 == 0)
            {
                yield return 1;
            }

        }
    }

    //-----------------触发器克隆
    public void TrigerClone(TriggerBase triger)
    {
        // Reuses a live object for this id, or else clones SceneManage's m_Effect under this
        // manager. A SelfTrigger is added to the first child when missing.
        GameObject curTrigger;
        if (dicT.ContainsKey(triger.id) && dicT[triger.id] != null)
        {
            curTrigger = dicT[triger.id];
        }
        else
        {
            curTrigger = Instantiate(SceneManage.GetInstance().m_Effect) as GameObject;
            curTrigger.transform.parent = this.transform;
        }
        curTrigger.transform.localPosition = new Vector3(triger.position.x, triger.position.y, -50);
        curTrigger.transform.localScale = Vector3.one;
        curTrigger.transform.localEulerAngles = Vector3.zero;
        NGUITools.SetActive(curTrigger, true);
        SelfTrigger trigger = curTrigger.transform.GetChild(0).GetComponent<SelfTrigger>();
        if (trigger == null)
        {
            trigger = curTrigger.transform.GetChild(0).gameObject.AddComponent<SelfTrigger>();
        }
        trigger.InitData(triger);
        if (!dicT.ContainsKey(triger.id))
        {
            dicT.Add(triger.id, curTrigger);
        }
        // Replaces an entry whose object was destroyed, so dicT points at the live one.
        if (dicT[triger.id] == null)
        {
            dicT[triger.id] = curTrigger;
        }

        // In chapter 11130, two guide hints attach to the first trigger built. The null check
        // stops later triggers from adding more.
        if (newcomer == null && ServerManage.play.chapterId == 11130)
        {
            newcomer = SceneManage.GetInstance().ShowNewComerFiger(curTrigger.transform, new Vector3(-47, 180, 0), new Vector3(-47, 180, 0), UITweener.Style.Loop, "action");
            newcomer2 = SceneManage.GetInstance().ShowNewComerFiger(curTrigger.transform, new Vector3(30, -70, 0), new Vector3(30, -70, 0), UITweener.Style.Loop, "Arrow");
        }
    }

    //-----------------机关控制器
    public IEnumerator CreateEffectorControlByID(Dictionary<int, EControl> dic)
    {
        // Uses the same five-per-frame batching as CreateTrigerByID.
        int i = 0;
        foreach (EControl EControl0 in dic.Values)
        {
            EffectorControlClone(EControl0);
            i++;
            if (i % 5 == 0)
            {
                yield return 1;
            }

        }
    }

    //-----------------克隆
    public void EffectorControlClone(EControl triger)
    {
        // Mirrors TrigerClone for controls keyed by ControlId, using EffectorControl.
        GameObject curTrigger;
        if (dicE.ContainsKey(triger.ControlId) && dicE[triger.ControlId] != null)
        {
            curTrigger = dicE[triger.ControlId];
        }
        else
        {
            curTrigger = Instantiate(SceneManage.GetInstance().m_Effect) as GameObject;
            curTrigger.transform.parent = this.transform;
        }
        curTrigger.transform.localPosition = new Vector3(triger.EPos.x, triger.EPos.y, -50);
        curTrigger.transform.localScale = Vector3.one;
        curTrigger.transform.localEulerAngles = Vector3.zero;
        NGUITools.SetActive(curTrigger, true);
        EffectorControl trigger = curTrigger.transform.GetChild(0).GetComponent<EffectorControl>();
        if (trigger == null)
        {
            trigger = curTrigger.transform.GetChild(0).gameObject.AddComponent<EffectorControl>();
        }
        trigger.initControl(triger);
        if (!dicE.ContainsKey(triger.ControlId))
        {
            dicE.Add(triger.ControlId, curTrigger);
        }
        if (dicE[triger.ControlId] == null)
        {
            dicE[triger.ControlId] = curTrigger;
        }
    }

    //-----------------Control播放
    public void EffectorControlPlay(GameObject from, int id, int active)//active -1;1
    {
        // Ids with no live control are ignored. active 1 plays TrapOpen on from, and any other
        // value, including -1, plays TrapClose.
        if (dicE.ContainsKey(id) && dicE[id] != null)
        {
            EffectorControl eff = dicE[id].GetComponentInChildren<EffectorControl>();
            eff.changeEffector();
            if (active == 1)
            {
                AudioSource audio = HRMusicManager.GetInstance().BundSound(from, "TrapOpen", false);
                audio.Play();
            }
            else
            {
                AudioSource audio = HRMusicManager.GetInstance().BundSound(from, "TrapClose", false);
                audio.Play();
            }
        }
    }
}
