/*
 * Holds the game's global session state and rules as static members: the live player record play,
 * a last-saved copy play0, difficulty, obstacles and registered monster ids. The InitData
 * coroutine loads startup data by running the XML loaders one after another on SceneManage and
 * posting "loadEffect" progress steps 1 to 9. LoadLanguage reloads the language-dependent files.
 * Attack and Attack2 apply damage to a chapter monster or to the player, using up defence before
 * health, and call MonsterDead when a monster reaches zero. SavePosition writes play to storage
 * and refreshes play0, and the revive methods rebuild play from that copy.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System.Collections.Generic;
using System.IO;


public static class ServerManage
{

	/// <summary>
	/// The live player data that combat and saving change. revive, reviveLocal, changedifficulty
	/// and ClearSave replace the whole object, so a reference held elsewhere goes stale when they
	/// run.
	/// </summary>
	public static ChapterManage.player play = new ChapterManage.player();
    /// <summary>
    /// Copied through PlayerUtil.CopyPlay on each save, load or reset. revive copies it again
    /// rather than assigning it, so play never becomes this same object.
    /// </summary>
    public static ChapterManage.player play0 = new ChapterManage.player();   //保存时的玩家信息



    public static        int difficulty = 0;       //难度
	/// <summary>
	/// Row spacing used by getRankY.
	/// </summary>
	public static float mEachHeigh = 175f;
	public static float ScreenX = 0;
	public static bool CanMove = true;   //是否可以移动
	public static float Move = 0;  //是否为快速移动

    
	public static int SkillLevel1=1;

	public static string Path=string.Empty;
    public static float PublicTime = 0;
    /// <summary>
    /// Set by changedifficulty and ClearSave from the chapter of the loaded or fresh player.
    /// </summary>
    public static int LastchapterId = 0;
    public static int SetType = 0;//0为城镇 1为战斗 2为word

    public static float PressAttackTime = 0;  //主角击中怪物第一次起跳

    public static Dictionary<string, BlockRoute> mObstacleDic = new Dictionary<string, BlockRoute>();  //障碍物

    public static int StartMovieType = 0;//开始动画类型：0=>开始游戏，1=>开始关卡

    /// <summary>
    /// Monster ids added by addmo and removed by delmo, each held at most once; defluatAttack
    /// reports whether an id is present.
    /// </summary>
    static List<int> mostlist = new List<int>();

    //初始化障碍物列表
    public static void InitObstacleDic(List<ObstacleObj> list)
    {
        // Both collections are cleared first so obstacles from an earlier map do not remain.
        FindWayUtil.GetInstance().barlist.Clear();
        mObstacleDic.Clear();
        foreach (ObstacleObj mBlockRoute in list)
        {
            // Called for its effect on barlist, which is read back below.
            FindWayUtil.GetInstance().getBaroCcupy(mBlockRoute.x, mBlockRoute.y, mBlockRoute.l, mBlockRoute.h);
        }
        List<BlockRoute> mlist = FindWayUtil.GetInstance().barlist;
        foreach (BlockRoute mb in mlist)
        {
            // When obstacles share a Block_ID, the first entry is kept and later ones are dropped
            // without error.
            if (!mObstacleDic.ContainsKey(mb.Block_ID))
            {
                mObstacleDic.Add(mb.Block_ID, mb);
            }
        }
    }

//读取数据
    public static IEnumerator InitData()
    {
        // The width is divided as an int before conversion, so an odd width such as 1025 gives
        // 512.
        ScreenX = Screen.width / 2;
        PublicTime = 2;
		Path = Application.streamingAssetsPath + "/xml/";   //路径改为读取安装目录下的

        // The menu request goes out before loading starts; the loop at the end waits on
        // m_MapMenu.down.
        SceneManage.GetInstance().m_MapMenu.sendMsgGetMenu(string.Empty);

        
	    // Each yield on StartCoroutine makes the next file start loading only after the previous
	    // one has finished.
	    yield return SceneManage.GetInstance().StartCoroutine(PublicXml.XMLUtil.GetInstance().loading_Role_xml("base_monster.xml"));
        yield return SceneManage.GetInstance().StartCoroutine(PublicXml.XMLUtil.GetInstance().loading_BKMusic_xml("Music.xml"));
        NotificationCenter.DefaultCenter().PostNotification(null, "loadEffect", 1);
        yield return SceneManage.GetInstance().StartCoroutine(PublicXml.XMLUtil.GetInstance().loading_Assess_xml("assess.xml"));
        NotificationCenter.DefaultCenter().PostNotification(null, "loadEffect", 2);
        yield return SceneManage.GetInstance().StartCoroutine(PublicXml.XMLUtil.GetInstance().loading_Editor_res_xml("editor_res.xml", 0));
        yield return SceneManage.GetInstance().StartCoroutine(PublicXml.XMLUtil.GetInstance().loading_trap_xml("trap.xml", 0));
        NotificationCenter.DefaultCenter().PostNotification(null, "loadEffect", 3);
        // task.xml and NPC.xml come from a folder named after the current language, and
        // LoadLanguage(0) below reads them again.
        yield return SceneManage.GetInstance().StartCoroutine(PublicXml.XMLUtil.GetInstance().loading_Task_xml(HRLanguageManager.GetInstance().Language.ToString() + "/task.xml"));
        yield return SceneManage.GetInstance().StartCoroutine(PublicXml.XMLUtil.GetInstance().loading_NPC_xml(HRLanguageManager.GetInstance().Language.ToString() + "/NPC.xml"));
        yield return SceneManage.GetInstance().StartCoroutine(PublicXml.XMLUtil.GetInstance().loading_Role_Voice_xml("Role_Voice.xml"));
        NotificationCenter.DefaultCenter().PostNotification(null, "loadEffect", 4);
        yield return SceneManage.GetInstance().StartCoroutine(PublicXml.XMLUtil.GetInstance().loading_Armor_xml("base_Armor.xml"));
        NotificationCenter.DefaultCenter().PostNotification(null, "loadEffect", 5);
        yield return SceneManage.GetInstance().StartCoroutine(PublicXml.XMLUtil.GetInstance().loading_Weapon_xml("base_weapon.xml"));

        SetupUtil.GetInstance().initSetup();
        yield return SceneManage.GetInstance().StartCoroutine(LoadLanguage(0));

        NotificationCenter.DefaultCenter().PostNotification(null, "loadEffect", 9);
        // Polls once per frame until the map menu's down flag is false, then waits one more frame
        // before finishing.
        while (SceneManage.GetInstance().m_MapMenu.down)
        {
            yield return 1;
        }
        yield return 1;
    }

    public static void LoadLanguage0()
    {
        // Starts the variant that shows progress on the combat loading panel instead of posting
        // loadEffect steps.
        SceneManage.GetInstance().StartCoroutine(LoadLanguage(1));
    }

    /// <summary>
    /// With i == 0 it posts loadEffect steps 6, 7 and 8. With i == 1 it shows "n/3" text on the
    /// combat loading panel and closes the panel at the end. Any other value loads the same files
    /// with no progress display.
    /// </summary>
    public static IEnumerator LoadLanguage(int i)
    {
        if (i == 0)
            NotificationCenter.DefaultCenter().PostNotification(null, "loadEffect", 6);
        if (i == 1)
        {
            SceneManage.GetInstance().m_UIPanelCombat.OpenLoading("0/3", true);
        }
        yield return SceneManage.GetInstance().StartCoroutine(PublicXml.XMLUtil.GetInstance().loading_NPC_xml(HRLanguageManager.GetInstance().Language.ToString() + "/NPC.xml"));
        yield return SceneManage.GetInstance().StartCoroutine(PublicXml.XMLUtil.GetInstance().loading_Commodity_xml(HRLanguageManager.GetInstance().Language.ToString() + "/Shop.xml"));
        yield return SceneManage.GetInstance().StartCoroutine(PublicXml.XMLUtil.GetInstance().loading_Cloth_xml(HRLanguageManager.GetInstance().Language.ToString() + "/cloth.xml"));

        if (i == 0)
            NotificationCenter.DefaultCenter().PostNotification(null, "loadEffect", 7);
        if (i == 1)
        {
            SceneManage.GetInstance().m_UIPanelCombat.OpenLoading("1/3", true);
        }
        yield return SceneManage.GetInstance().StartCoroutine(PublicXml.XMLUtil.GetInstance().loading_Task_xml(HRLanguageManager.GetInstance().Language.ToString() + "/task.xml"));
        if (i == 1)
        {
            SceneManage.GetInstance().m_UIPanelCombat.OpenLoading("2/3", true);
        }
        yield return SceneManage.GetInstance().StartCoroutine(PublicXml.XMLUtil.GetInstance().loading_WorldMap_xml(HRLanguageManager.GetInstance().Language.ToString() + "/worldmap.xml"));
        if (i == 1)
        {
            SceneManage.GetInstance().m_UIPanelCombat.OpenLoading("2/3", true);
        }
        yield return SceneManage.GetInstance().StartCoroutine(PublicXml.XMLUtil.GetInstance().loading_AchieveMent_xml(HRLanguageManager.GetInstance().Language.ToString() + "/achievement.xml"));

        if (i == 0)
            NotificationCenter.DefaultCenter().PostNotification(null, "loadEffect", 8);
        if (i == 1)
        {
            SceneManage.GetInstance().m_UIPanelCombat.OpenLoading("3/3", true);
        }
        yield return SceneManage.GetInstance().StartCoroutine(PublicXml.XMLUtil.GetInstance().loading_Dialogue_xml(HRLanguageManager.GetInstance().Language.ToString() + "/dialog.xml"));

        if (i == 1)
        {
            SceneManage.GetInstance().m_UIPanelCombat.CloseLoading();
        }
    }
///保存位置
    public static void SavePosition(Vector2 pos, int id)
    { 
            play.chapterId=id;
            play.postion_X=pos.x;
            play.postion_Y=pos.y;
            //火种
            if (!play.teleport.Contains(id))
            {
                // The first save in a chapter adds its id to teleport and reports the chapter to
                // AchieveCenter; saving there again does neither.
                play.teleport.Add(id);
                AchieveCenter.GetInstance().reachChapter();
            }

            if (play.role.NowBlood < 1)
            {
                // A save never stores less than 1 health, so loading it never starts the player
                // dead.
                play.role.NowBlood = 1;
            }
            
	       // The record is written first, and play0 is then copied from that same state.
	       PlayerUtil.GetInstance().write_player(play);

           //保存
           play0 = PlayerUtil.GetInstance().CopyPlay(play);
	}

    public static void FixSprite(UISprite sprite, float z)
    {
    }

   

    public static IEnumerator ReadFile(XmlDocument xmlDoc, string path)
    {
        // Path is set here too, so ReadFile builds the same location even if InitData has not run.
        Path = Application.streamingAssetsPath + "/xml/";

        WWW www = new WWW(Path + path);
        yield return www;
        if (www == null)
        {
            NGUIDebug.Log("www 加载失败");
        }
        else
        {
            // The downloaded text is parsed into the caller's XmlDocument, and the coroutine then
            // yields two more frames.
            xmlDoc.LoadXml(www.text);
        }
        yield return 1;
        yield return 1;
    }
    public static GameObject FindObjByName(string name, GameObject obj)
    {
        // Searches only direct children and returns the first name match; it returns null when
        // nothing matches or obj is null.
        if (obj != null)
        {
            for (int i = 0; i < obj.transform.childCount; i++)
            {
                if (obj.transform.GetChild(i).name == name)
                {
                    return obj.transform.GetChild(i).gameObject;
                }
            }
        }
        return null;
    }

    public static float getRankY()
    {
        float y = 0;
        int a = NGUITools.RandomRange(1, 4);
        a--;
        // The number left after the decrement picks a row: a = 0 gives 175*0/2 - 262.5 = -262.5,
        // and a = 2 gives 175 - 262.5 = -87.5.
        y = mEachHeigh * a / 2 - 262.5f;
       
        return y;
    }
	
	//攻击怪物
	public static int  defluatAttack(int mid)
	{
        // Returns 1 when mid was registered with addmo, otherwise 0.
        if (mostlist.Contains(mid))
        {
            return 1;
        }
        return 0;
	}




    public static void addmo(int mid)
    {
        if (!mostlist.Contains(mid))
        {
            mostlist.Add(mid);
        }
    }

    public static void delmo(int mid)
    {
        if (mostlist.Contains(mid))
        {
            mostlist.Remove(mid);
        }
    }

	public static void Attack2(int hurt,int bid,bool defence)
	{
		// When Invincible or test is set, only calls where bid is -1 go on; every other target
		// returns early.
		if(SceneManage.GetInstance().Invincible)
		{
			if(bid!=-1) //主角无敌
			{
				return;   
			}
		}
		if(SceneManage.GetInstance().test)
		{
			if(bid!=-1) //主角无敌
			{
				return;   
			}
		}
        if (SceneManage.GetInstance().GameOver)
        {
            return;
        }

        // A positive bid is a key into the chapter's DicMonster; any other value hits the player.
        if (bid > 0)   //怪物
        {
            int Atk = hurt;
            int Defspr = ChapterManage.GetInstance().chapter.DicMonster[bid].NowDefence;
            int Hp = ChapterManage.GetInstance().chapter.DicMonster[bid].role.NowBlood;

            if (ChapterManage.GetInstance().chapter.DicMonster[bid].role.NowBlood <= 0)
            {
                return;
            }


            // Monsters that IsNpc classifies as NPCs take no damage.
            if (ServerManage.IsNpc(ChapterManage.GetInstance().chapter.DicMonster[bid]))
            {
                return;
            }

	        // With no defence left, or when the caller passes defence = false, the hit goes
	        // straight to health: Hp 20 and Atk 7 give 13.
	        if (Defspr == 0 || (!defence))
	        {
		        int newHp = Hp - Atk;
		        if (newHp <= 0)
		        {
		            newHp = 0;

		            //动态
		            TaskUtil.GetInstance().DeadNpc(bid);
		        }
                ChapterManage.GetInstance().chapter.DicMonster[bid].role.NowBlood = newHp;

		        if (newHp == 0)
		        {
		            MonsterDead();
		        }
	        }
	        else
	        {
		        // Defence absorbs first and any excess spills into health. Defspr 5 and Atk 8 give
		        // newSpr -3, so defence becomes 0 and Hp 20 drops to 17. Atk 3 would leave defence
		        // at 2 and health unchanged.
		        int newSpr = Defspr - Atk;
		        if (newSpr < 0)
		        {
                    ChapterManage.GetInstance().chapter.DicMonster[bid].NowDefence = 0;
                    int newHp = Hp + newSpr;
			        if (newHp <= 0)
			        {
			            newHp = 0;
			            TaskUtil.GetInstance().DeadNpc(bid);
			        }
                    ChapterManage.GetInstance().chapter.DicMonster[bid].role.NowBlood = newHp;

			        if (newHp == 0)
			        {
			             MonsterDead();
			        }
		        }
		        else
		        {
                    ChapterManage.GetInstance().chapter.DicMonster[bid].NowDefence = newSpr;
		        }
	        }
            
        }
        else
        {
            int Atk = hurt;
            int Defspr = play.propD.vlaue;
            int Def = play.role.Defence;
            int Hp = play.role.NowBlood;

            if (Hp <= 0)
            {
                return;
            }

          
	        // The player's shield prop value and role defence together decide whether anything
	        // absorbs the hit.
	        if (Defspr + Def == 0 || (!defence))
	        {


		        int newHp =Hp - Atk;
		        if (newHp <= 0)
		        {
		            newHp = 0;

		            AchieveCenter.GetInstance().playDead();
		        }
		        play.role.NowBlood = newHp;

		        
	        }
	        else
	        {
                int newSpr = Defspr - Atk;
                // Any absorbed hit uses up the whole shield prop, even when the hit is smaller
                // than its value.
                play.propD.ID = 0;
                play.propD.modelID = 0;
                play.propD.vlaue = 0;
		        if (newSpr < 0)
		        {
                    // Damage past the shield goes to role defence and then to health: propD 4, Def
                    // 3, Hp 10 and Atk 9 give newSpr -5 and newDef -2, so Defence becomes 0 and Hp
                    // 8.
                    int newDef = Def + newSpr;
                    if (newDef<0)
                    {
                        play.role.Defence = 0;
                        int newHp = Hp + newDef;
                        if (newHp <= 0)
                        {
                            newHp = 0;
                        }
                        play.role.NowBlood = newHp;
                    }
                    else
                    {
                        play.role.Defence = newDef;
                    }
		        }
	        }
        }
        // "UpdataRole" is posted after every call that got past the early returns, including ones
        // that only changed defence.
        NotificationCenter.DefaultCenter().PostNotification(null, "UpdataRole");
	}

	/// <summary>
	/// Like Attack2, but damage is the attacker's attack plus the weapon's attack, and a weapon whose
	/// sunder value is 1 ignores defence.
	/// </summary>
	public static void Attack(int aid,int wid,int bid)
	{
		// Here the invincibility check uses the attacker id aid, not the target.
		if(SceneManage.GetInstance().Invincible)
		{
			if(aid!=-1) //主角无敌
			{
				return;   
			}
		}
		if(SceneManage.GetInstance().test)
		{
			if(aid!=-1) //主角无敌
			{
				return;   
			}
		}
        // Weapon attack is looked up once and added to whichever attacker's base attack applies
        // below.
        int Atk1 = ChapterManage.GetInstance().getAttackByWid(wid);

        if(bid>0)   //怪物
        {
            // A positive aid uses that monster's Attack, otherwise the player's; for example,
            // player attack 6 plus weapon attack 4 gives Atk 10.
            int Atk = (aid > 0 ? ChapterManage.GetInstance().chapter.DicMonster[aid].role.Attack : play.role.Attack) + Atk1;
            int Sum = ChapterManage.GetInstance().getSunderByWid(wid);
            int Defspr = ChapterManage.GetInstance().chapter.DicMonster[bid].NowDefence;
            int Hp = ChapterManage.GetInstance().chapter.DicMonster[bid].role.NowBlood;

            if (Hp <= 0)
            {
                return;
            }

	        if (Defspr == 0||Sum==1)
	        {

		        int newHp = Hp - Atk;
		        if (newHp <= 0)
		        {
		            newHp = 0;
                    // Chapter 11120 gives no kill reward, and MonsterDead returns at once there as
                    // well.
                    if (play.chapterId != 11120)
                    {
                        // A kill pays 1 gold and records the kill for this weapon and monster
                        // before the monster's health is written below.
                        PropUtil.GetInstance().changeGold(1);
                        MonsterCenter.GetInstance().KillMo(wid, bid);

                        //动态
                        TaskUtil.GetInstance().DeadNpc(bid);
                        NotificationCenter.DefaultCenter().PostNotification(null, "loadGoldAndDemon");
                        SceneManage.GetInstance().m_UIRole.GetGold();
					}		           
		        }
                ChapterManage.GetInstance().chapter.DicMonster[bid].role.NowBlood = newHp;
		        if (newHp == 0)
		        {
		            MonsterDead();
		        }
	        }
	        else
	        {
		        int newSpr = Defspr - Atk;
		        if (newSpr < 0)
		        {
		            ChapterManage.GetInstance().chapter.DicMonster[bid].NowDefence = 0;
			        int newHp = Hp + newSpr;
			        if (newHp <= 0)
			        {
			            newHp = 0;
                        if (play.chapterId != 11120)
                        {
                            PropUtil.GetInstance().changeGold(1);
                            MonsterCenter.GetInstance().KillMo(wid, bid);

                            //动态
                            TaskUtil.GetInstance().DeadNpc(bid);
                            NotificationCenter.DefaultCenter().PostNotification(null, "loadGoldAndDemon");
						}	
			        }
                    ChapterManage.GetInstance().chapter.DicMonster[bid].role.NowBlood = newHp;
			        if (newHp == 0)
			        {
			            MonsterDead();
			        }
		        }
		        else
		        {
                    ChapterManage.GetInstance().chapter.DicMonster[bid].NowDefence = newSpr;
		        }
	        }
            
        }
        else
        {
            
            int Atk = (aid > 0 ? ChapterManage.GetInstance().chapter.DicMonster[aid].role.Attack : play.role.Attack) + Atk1;
            int Sum = ChapterManage.GetInstance().getSunderByWid(wid);
            int Defspr = play.propD.vlaue;
            int Def = play.role.Defence;
            int Hp = play.role.NowBlood;
	        // The player branch follows the same shield, then defence, then health order as
	        // Attack2, except that a sunder value of 1 skips straight to health.
	        if (Defspr + Def == 0||Sum==1)
	        {


		        int newHp = Hp - Atk;
		        if (newHp <= 0)
		        {
		            newHp = 0;

		            AchieveCenter.GetInstance().playDead();
		        }
		        play.role.NowBlood = newHp;
	        }
	        else
	        {
		        int newSpr = Defspr - Atk;
                play.propD.ID = 0;
                play.propD.modelID = 0;
                play.propD.vlaue = 0;
		        if (newSpr < 0)
		        {
                    int newDef = Def + newSpr;
                    if (newDef < 0)
                    {
                        play.role.Defence = 0;
                        int newHp = Hp + newDef;
                        if (newHp <= 0)
                        {
                            newHp = 0;
                        }
                        play.role.NowBlood = newHp;
                    }
                    else
                    {
                        play.role.Defence = newDef;
                    }
		        }
	        }
        }
        NotificationCenter.DefaultCenter().PostNotification(null, "UpdataRole");
        
	}
	
    static void MonsterDead()
    {
        if (play.chapterId == 11120)
        {
            return;
        }

        // The clearance check runs only outside endless mode.
        if (!MonsterCenter.GetInstance().IsEndlessModel())
        {
            bool all = true;

            // Every monster in the chapter is scanned and living NPCs are skipped. A living
            // monster whose task state is 1 both for its ID and for its transaction value blocks
            // clearance.
            foreach (ChapterManage.monster mo in ChapterManage.GetInstance().chapter.DicMonster.Values)
            {
                if (mo.role.NowBlood > 0)
                {
                    if (ServerManage.IsNpc(mo))
                    {
                    }
                    else if (TaskUtil.GetInstance().getNpcState(mo.ID) == 1 && TaskUtil.GetInstance().getNpcState(mo.transaction) == 1)
                    {
                        all = false;
                        break;
                    }
                }
            }
            if (all)
            {
                // When nothing blocks, the level is marked cleared and the timer closes. TEXT14 is
                // then shown with XXX replaced by 10, and 10 gold is awarded before the assessment
                // appears.
                AssessUtil.GetInstance().getCache().CLEARANCE = 1;   //无双 

                SceneManage.GetInstance().m_UIPanelCombat.CloseTime();
                string str = HRLanguageManager.GetTextByKey("TEXT14").Replace("XXX", "10");
                SceneManage.GetInstance().m_UIPanelCombat.ShowText(str, "Completed", 1);

                PropUtil.GetInstance().changeGold(10);
                NotificationCenter.DefaultCenter().PostNotification(null, "loadGoldAndDemon"); 

                NotificationCenter.DefaultCenter().PostNotification(null, "ShowAssess");
            }
        }
    }
    //NPC判断
    public static bool IsNpc(ChapterManage.monster Monster)
    {
        // Any one of three flags makes a monster an NPC: nonzero invincibility, nonzero talk, or
        // transaction equal to 1.
        bool npc=false;
        if(Monster.invincibility!=0)
        {
            npc=true;
        }
        if(Monster.talk!=0)
        {
            npc=true;
        }

        if (Monster.transaction == 1)
        { 
            npc = true; 
        }
        return npc;
    }

	public static void Sunder(int rid,int wid)
	{
        // Weapons never wear in chapters 11120, 11130 and 11140, and in 20010 only weapon 3005
        // wears.
        if (play.chapterId == 20010&&wid!=3005)
        {
            return;
        }
        if (play.chapterId == 11120)
        {
            return;
        }
        if (play.chapterId == 11130)
        {
            return;
        }
        if (play.chapterId == 11140)
        {
            return;
        }   
		if(rid>0)  //怪物
		{
            int dura=ChapterManage.GetInstance().chapter.DicMonster[rid].durable;
		    if(dura>0)
		    {
			    // When a monster's durable drops from 1 to 0, its weapon becomes 3000 with durable
			    // -1; later calls keep it at 3000 and -1.
			    dura--;
                ChapterManage.GetInstance().chapter.DicMonster[rid].durable = dura;

			   
		    }		
        	if(dura<=0)
        	{
                ChapterManage.GetInstance().chapter.DicMonster[rid].weaponID = 3000;
                ChapterManage.GetInstance().chapter.DicMonster[rid].durable = -1;
			     
		    }
            
		}
		else
		{
            // The player's attack with wid is reported to MonsterCenter on every call, before wear
            // is applied.
            MonsterCenter.GetInstance().Attack(wid);

		    int dura=play.propA.vlaue;
		    if(dura>0)
		    {


                dura--;
                play.propA.vlaue = dura; 
                
		    }
            // A value of -1 is reset to 0. At 0 or below, a weapon other than 3000 is replaced by
            // model 3000 at durable3000 durability, but only when FillWeapoon returns true.
            if (dura == -1)
            {
                play.propA.vlaue = 0;
            }

            if (dura <= 0&&wid!=3000)
            {
                if (PropUtil.GetInstance().FillWeapoon())
                {
                    play.propA.ID = 0;
                    play.propA.modelID = 3000;
                    play.propA.vlaue = SceneManage.GetInstance().m_UIPanelCombat.durable3000;
                }
            }

		}
        NotificationCenter.DefaultCenter().PostNotification(null, "UpdataRole");
	}

	
	
	public static void ChangeGold(int x)
	{
		// Adds x to gold without checking the result, so a negative x can take gold below zero.
		play.gold=play.gold+x;
	}
	
	public static void revive()
	{

        // Health is refilled after the copy, so a revive starts at FullBlood even though the save
        // only kept at least 1.
        play=PlayerUtil.GetInstance().CopyPlay(play0);
		play.role.NowBlood=play.role.FullBlood;
	}

    public static void reviveLocal(int id, Vector2 pos)
    {
        play = PlayerUtil.GetInstance().CopyPlay(play0);
        play.role.NowBlood = play.role.FullBlood;
        // Works like revive, but chapter and position come from the arguments instead of the save.
        play.chapterId = id;
        play.postion_X = pos.x;
        play.postion_Y = pos.y;
    }
	
	//重生
	public static void reLife()
	{
		// Only health changes; position and progress in play stay as they are.
		play.role.NowBlood=play.role.FullBlood;
	}
	
	public static void Fullyrevive()
	{
		play.role.NowBlood=play.role.FullBlood;
	}



    ///改变难度

    public static void changedifficulty(int d)
    {
        difficulty = d;
        // The saved player is reloaded and copied to play0 before tasks, props and assessments
        // reload.
        play = PlayerUtil.GetInstance().load_player();
        //保存
        play0 = PlayerUtil.GetInstance().CopyPlay(play);

        LastchapterId = play.chapterId;

        TaskUtil.GetInstance().reaLoad(); 
        PropUtil.GetInstance().init();
        AssessUtil.GetInstance().reaLoad();
    }


    public static void ClearSave()
    {
        
        //数据
        play = PlayerUtil.GetInstance().initPlayer();
        // A fresh player from initPlayer becomes both the live record and the copy, and tasks,
        // props and assessments are cleared to match.
        play0 = PlayerUtil.GetInstance().CopyPlay(play);

        LastchapterId = play.chapterId;

        TaskUtil.GetInstance().ClearLoad();
        PropUtil.GetInstance().ClearProp();
        AssessUtil.GetInstance().ClearLoad();
    }

    public static string UpString(string name)
    {
        // Uppercases only the first character, so "armor" becomes "Armor". An empty name throws
        // because c[0] does not exist.
        char[] c = name.ToCharArray();
        string str1 = c[0].ToString().ToUpper();

        char[] c1 = str1.ToCharArray();
        c[0] = c1[0];

        string name2 = new string(c);
        return name2;
    }


    public static Vector3 vlenth(Vector3 dir, float l)
    {
        Vector3 v = new Vector3(0, 0, 0);
        // Scales dir to length l, so (3,4,0) with l 10 gives (6,8,0). A zero-length dir normalizes
        // to zero, so the result is zero.
        v.x = dir.normalized.x * l;
        v.y = dir.normalized.y * l;
        v.z = dir.normalized.z * l;
        return v;
    }
    /// <summary>
    /// 替换图片的语言
    /// </summary>
    /// <param name="name"></param>
    /// <returns></returns>
    public static string SpriteLanguageFix(string name)
    {
        string backname = name;
        // For Chinese a "_CH" suffix is added once, so "btn" becomes "btn_CH". For English every
        // "_CH" is removed. With another language or no manager the name comes back unchanged.
        if (HRLanguageManager.GetInstance() != null && HRLanguageManager.GetInstance().Language == HRLanguageManager.WINLANGUAGE.Chinese)
        {
            if (!backname.Contains("_CH"))
            {
                backname += "_CH";
            }
            else
            {
                backname = name;
            }
        }
        else if (HRLanguageManager.GetInstance() != null && HRLanguageManager.GetInstance().Language == HRLanguageManager.WINLANGUAGE.English)
        {
            if (backname.Contains("_CH"))
            {
                backname = backname.Replace("_CH", string.Empty);
            }
            else
            {
                backname = name;
            }
        }
        return backname;
    }
}
