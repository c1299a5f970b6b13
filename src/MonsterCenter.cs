/*
 * Runs the endless wave mode and its end-of-run statistics through one shared instance from
 * GetInstance. InitCenter saves the current chapter's monster positions and routes into MpList,
 * then replaces the chapter's monsters with 20 random ones. KillMo counts kills and posts
 * "Get11110Clear" when the wave is done; ReadLoad then builds a larger wave. Attack, KillMo and
 * the multi-kill methods feed melee, ranged and streak counters, which getEndRecord packs into an
 * EndRecord. quitCenter sets round back to 0, and that turns endless counting off.
 */
using UnityEngine;
using System.Collections.Generic;

public class MonsterCenter {
    /// <summary>
    /// Created on the first GetInstance call and reused after that.
    /// </summary>
    private static MonsterCenter mInstance;

    /*****     *无尽模式     ******/
    /*****     *第几*波*怪物     *****/
    int round = 0;
    /**   * 波怪物数量*/
    int roundMon = 0;
    /**   *本波成功击杀数量*/
    int roundMonKill = 0;
    //统计
    int Total_Killing_Blows;
    int Melee_Kill;
    int Melee_Attacks;
    float Melee_Kill_Rate;
    int Remote_Kill;
    int Remote_Attacks;
    float Remote_Kill_Rate;
    int Multi_Kill;
    /// <summary>
    /// Holds spawn slots copied from the chapter by InitCenter. RandMonstor and the route builders
    /// index it with values 0 to 31, so it needs at least 32 entries.
    /// </summary>
    List<ChapterManage.monster> MpList = new List<ChapterManage.monster>();
    List<int> MKList = new List<int>();


    /// <summary>
    /// Holds the track RandomBKM chose last, so the next pick can differ from it. It starts at 0.
    /// </summary>
    int bkm;

    /// <summary>
    /// Holds the length of each finished streak, appended by stopMultiKill and read by
    /// getEndRecord.
    /// </summary>
    List<int> Multi_Kill_List = new List<int>();




    public MonsterCenter()
    {
    }

    public static MonsterCenter GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new MonsterCenter();
        }
        return mInstance;
    }

    /// <summary>
    /// Endless mode counts as active whenever round is positive. InitCenter sets it to 1 and
    /// quitCenter sets it to 0.
    /// </summary>
    public bool IsEndlessModel()
    {
        if (round > 0)
        {
            return true;
        }
        return false;
    }

    public int GetRound()
    {
        return round;
    }

    /// <summary>
    /// With round at 0, KillMo forwards kills to AchieveCenter and Attack records nothing.
    /// </summary>
    public void quitCenter()//塔防离开
    {
        round = 0;
        roundMon = 0;
        roundMonKill = 0;
        ClearDate();
    }

    /// <summary>
    /// Returns the monsters still to kill, e.g. 20 spawned and 7 killed leaves 13.
    /// </summary>
    public int getNowLast()
    {
        return roundMon - roundMonKill;
    }

    public void InitCenter()//塔防开始调
    {
        round = 1;
        roundMonKill = 0;//无尽模式开始清零
        ClearDate();
        //武器清空
        clearPlayerWeapon();


        // These slots must be saved before DicMonster is replaced below, because RandMonstor takes
        // its positions and routes from MpList.
        foreach (ChapterManage.monster Monster0 in ChapterManage.GetInstance().chapter.DicMonster.Values)
        {
            ChapterManage.monster EndlessMonster = new ChapterManage.monster();
            EndlessMonster.postion_X = Monster0.postion_X;//位置
            EndlessMonster.postion_Y = Monster0.postion_Y;
            EndlessMonster.routelist = Monster0.routelist;
            MpList.Add(EndlessMonster);
        }
        // roundMon must match the spawned count, because CanReadLoad compares kills against it.
        ChapterManage.GetInstance().chapter.DicMonster = RandMonstor(20);
        roundMon = 20;
        //BK
        foreach (int id in PublicXml.XMLUtil.GetInstance().BKMusic_XML.Keys)
        {
            MKList.Add(id);
        }
    }

    /// <summary>
    /// Resets the first slot to model 3000 at that weapon's full durability from Weapon_XML. It
    /// zeroes the ids and value of the second slot.
    /// </summary>
    void clearPlayerWeapon()
    {
        ServerManage.play.propA.ID = 0;
        ServerManage.play.propA.modelID = 3000;//木剑
        ServerManage.play.propA.vlaue = PublicXml.XMLUtil.GetInstance().Weapon_XML[ServerManage.play.propA.modelID].durable;
        ServerManage.play.propD.ID = 0;
        ServerManage.play.propD.modelID = 0;
        ServerManage.play.propD.vlaue = 0;
    }

    /// <summary>
    /// Returns true once kills equal the wave size. KillMo posts the clear notification on this
    /// same test, and ReadLoad builds the next wave.
    /// </summary>
    public bool CanReadLoad()
    {
        if (roundMonKill == roundMon)
        {
            return true;
        }
        return false;
    }

    public void ReadLoad()
    {
        round++;
        // Each wave adds 0 to 2 monsters, because the int Random.Range excludes its maximum. The
        // total is capped at the 32 spawn slots, e.g. 31 plus 2 becomes 32.
        int newroundMon = roundMon + Random.Range(0, 3);
        if (newroundMon > 32)
        {
            newroundMon = 32;
        }
        roundMonKill = 0;//无尽模式开始清零
        ChapterManage.GetInstance().chapter.DicMonster = RandMonstor(newroundMon);
        roundMon = newroundMon;
    }

    void ClearDate()
    {
        Total_Killing_Blows = 0;
        Melee_Kill = 0;
        Melee_Attacks = 0;
        Melee_Kill_Rate = 0;
        Remote_Kill = 0;
        Remote_Attacks = 0;
        Remote_Kill_Rate = 0;
        Multi_Kill = 0;
        Multi_Kill_List = new List<int>();
    }

    public int StartMultiKill()
    {
        Multi_Kill++;
        return Multi_Kill;
    }

    /// <summary>
    /// A streak of at least one kill is logged and reset. A zero streak is ignored, so repeated
    /// calls do nothing.
    /// </summary>
    public void stopMultiKill()
    {
        if (Multi_Kill >= 1)
        {
            Multi_Kill_List.Add(Multi_Kill);
            if (Multi_Kill > 2&&ServerManage.play.chapterId!=11120)
            {
                // Streaks above 2 pay (n - 2) * 2 gold, except in chapter 11120. A 5-kill streak
                // pays 6, and that number replaces XXX in the TEXT15 message.
                PropUtil.GetInstance().changeGold((Multi_Kill - 2) * 2);//多杀奖励
                string str = HRLanguageManager.GetTextByKey("TEXT15").Replace("XXX", ((Multi_Kill - 2) * 2).ToString());
                SceneManage.GetInstance().m_UIPanelCombat.ShowText(str, "Coin", 2);
            }
            
            Multi_Kill = 0;
        }
    }

    /// <summary>
    /// In endless mode this splits kills into ranged and melee and advances the wave count.
    /// Otherwise bid must be a key of the current chapter's DicMonster, and its roleID goes to
    /// AchieveCenter.
    /// </summary>
    public void KillMo(int wid, int bid)
    {
        if (IsEndlessModel())
        {
            if (IsRemoteWeapon(wid))
            {
                Remote_Kill++;
            }
            else
            {
                Melee_Kill++;
            }
            Total_Killing_Blows++;

            /***     *本波所有怪物击杀数量增加     *****/
            roundMonKill++;
            if (CanReadLoad())
            {
                NotificationCenter.DefaultCenter().PostNotification(null, "Get11110Clear");
            }
        }
        else
        {
            int monsterID = ChapterManage.GetInstance().chapter.DicMonster[bid].roleID;
            AchieveCenter.GetInstance().KillMo(wid, monsterID);
        }
    }

    public void Attack(int wid) {
        if (IsEndlessModel())
        {
            if (IsRemoteWeapon(wid))
            {
                Remote_Attacks++;
            }
            else
            {
                Melee_Attacks++;
            }
        }
    }

    //武器是否为远程
    bool IsRemoteWeapon(int wid) {
        // Ids missing from Weapon_XML, and any weaponType other than 1, count as melee.
        if (PublicXml.XMLUtil.GetInstance().Weapon_XML.ContainsKey(wid))
        {
            if (PublicXml.XMLUtil.GetInstance().GetWeaponByID(wid).weaponType == 1)
            {
                return true;
            }
        }
        return false;
    }

    //获得结算数据
    public EndRecord getEndRecord() {
        // Closing the open streak first puts its length into the list and into Multi_Kill_Max.
        stopMultiKill();
        EndRecord End = new EndRecord();
        End.Melee_Attacks = Melee_Attacks;
        End.Melee_Kill = Melee_Kill;
        // With no attacks the rate stays at its default of 0. For example, 3 kills in 12 attacks
        // gives 0.25.
        if (Melee_Attacks != 0)
        {
            End.Melee_Kill_Rate = float.Parse(Melee_Kill.ToString())/float.Parse(Melee_Attacks.ToString());
        }
        End.Remote_Attacks = Remote_Attacks;
        End.Remote_Kill = Remote_Kill;
        if (Remote_Attacks != 0)
        {
            End.Remote_Kill_Rate = float.Parse(Remote_Kill.ToString()) / float.Parse(Remote_Attacks.ToString());
        }
        End.Total_Killing_Blows = Total_Killing_Blows;
        // The record shares this list object. ClearDate later assigns a new list, so a record
        // already taken keeps its values.
        End.Multi_Kill_List = Multi_Kill_List;
        End.Multi_Kill_Max = getMax(Multi_Kill_List);
        return End;
    }

    /// <summary>
    /// Returns 0 for an empty list, because max starts at 0.
    /// </summary>
    int getMax(List<int> ts)
    {
        int max = 0;
        for (int i = 0; i < ts.Count; i++)
        {
            if (max < ts[i])
            {
                max = ts[i];
            }
        }
        return max;
    }


    /// <summary>
    /// MKList must hold at least one id for the index to be valid.
    /// </summary>
    public void RandomBKM()
    {
        int T0 = MKList.Count;
        int T2 = Random.Range(0, T0);
        int T3 = MKList[T2];
        // Draws again until the pick differs from the previous track, so no track plays twice in a
        // row.
        while (bkm == T3)
        {
            T2 = Random.Range(0, T0);
            T3 = MKList[T2];
        }
        bkm = T3;
        HRMusicManager.GetInstance().PlayBkMusic(bkm);
    }

    void RandomRole(ChapterManage.monster m)
    {

        // Picks role ids 101 to 150 inclusive. roleID keeps the template's ID, while role gets the
        // CloneRole result.
        int T1 = Random.Range(101, 151);
        ChapterManage.role R0 = PublicXml.XMLUtil.GetInstance().Role_XML[T1];
        ChapterManage.role RE1 = ChapterManage.GetInstance().CloneRole(R0);

        m.roleID = R0.ID;
        m.role = RE1;

    }

    void ArmedMost(ChapterManage.monster m)
    {

        // Picks weapon models 3000 to 3010, with durability from that model's Weapon_XML entry.
        int T1 = Random.Range(3000, 3011);
        m.weaponID = T1;
        PublicXml.Weapon R0 = PublicXml.XMLUtil.GetInstance().Weapon_XML[T1];
        m.durable = R0.durable;
    }

    void RandomPostMost(ChapterManage.monster m, int num)
    {
        m.postion_X = MpList[num].postion_X;
        m.postion_Y = MpList[num].postion_Y;

        m.routelist = randomroutList2(m.postion_X, m.postion_Y);
    }



    /// <summary>
    /// One shuffle of 0..31 gives each monster its own spawn slot, so num must not exceed 32;
    /// ReadLoad caps it there.
    /// </summary>
    Dictionary<int, ChapterManage.monster> RandMonstor(int num)
    {
        Dictionary<int, ChapterManage.monster> Mo = new Dictionary<int, ChapterManage.monster>();

        int[] ms = getRandomSeed(32);
        for (int i = 0; i < num; i++)
        {
            ChapterManage.monster m = new ChapterManage.monster();
            // Keys run from 1111000 upward, so a wave of 20 uses 1111000 to 1111019.
            m.ID = 1111000 + i;
            RandomRole(m);
            ArmedMost(m);
            RandomPostMost(m, ms[i]);
            Mo.Add(m.ID, m);
        }

        return Mo;
    }


    /// <summary>
    /// Returns a random permutation of 0..sum-1. Each pick is taken from the live front of a, and
    /// the last live value is moved into the gap.
    /// </summary>
    int[] getRandomSeed(int sum)
    {
        int[] a = new int[sum];
        int[] b = new int[sum];
        for (int i = 0; i < sum; i++)
        {
            a[i] = i;
        }

        System.Random rd = new System.Random();
        int j = sum - 1;
        for (int i = 0; i < sum; i++)
        {
            // Trace for sum 3, starting from a = {0,1,2}. Index 1 gives b[0] = 1 and a = {0,2,2}.
            // Index 0 gives b[1] = 0, and the last step gives b[2] = 2.
            int index = Random.Range(0, j + 1);
            b[i] = a[index];
            a[index] = a[j];
            j--;
        }
        return b;
    }

    //随机3-6 路径点

    List<Vector3> randomroutList3(float x, float y)
    {
        // randomroutList3 draws slots with replacement and skips repeats, so it can return fewer
        // points than it drew.
        int num = Random.Range(3, 6);
        List<Vector3> L = new List<Vector3>();
        Vector3 V3 = new Vector3(x, y, 0);
        L.Add(V3);
        for (int i = 0; i < num; i++)
        {
            Vector3 V = new Vector3(0, 0, 0);
            int n = Random.Range(0, 32);
            V.x = MpList[n].postion_X;
            V.y = MpList[n].postion_Y;
            if (!L.Contains(V))
            {
                L.Add(V);
            }
        }
        // The start was added only so Contains would filter it out, and removing it leaves just
        // the waypoints.
        L.Remove(V3);
        return L;
    }

    /// <summary>
    /// Takes 3 to 5 waypoints from the front of a fresh shuffle, so no slot appears twice.
    /// </summary>
    List<Vector3> randomroutList2(float x, float y)
    {
        int num = Random.Range(3, 6);
        int[] ms = getRandomSeed(32);
        List<Vector3> L = new List<Vector3>();
        for (int i = 0; i < num; i++)
        {
            Vector3 V = new Vector3(0, 0, 0);
            int n = ms[i];

            V.x = MpList[n].postion_X;
            V.y = MpList[n].postion_Y;
            // A waypoint on the monster's own slot is shifted by 1 in x and y, so the route never
            // targets the exact start.
            if (V.x == x && V.y == y)
            {
                //不去自己的位置
                V.x = V.x + 1;
                V.y = V.y + 1;
            }
            L.Add(V);
        }
        return L;
    }



}

/// <summary>
/// Holds one endless run's results as filled by getEndRecord. Each rate is kills divided by
/// attacks, and it is 0 when there were no attacks.
/// </summary>
public class EndRecord {
    public EndRecord() {

    }
    public int Total_Killing_Blows;
    public int Melee_Kill;
    public int Melee_Attacks;
    public float Melee_Kill_Rate;
    public int Remote_Kill;
    public int Remote_Attacks;
    public float Remote_Kill_Rate;
    public int Multi_Kill_Max;
    public List<int> Multi_Kill_List=new List<int>();
}
