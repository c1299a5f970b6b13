/*
 * Keeps the current chapter and a separate copy used to restore it. GetInstance creates one shared
 * instance on first use. initChapter stores the live chapter and builds the copy from new
 * dictionaries and cloned entries; review writes the chapter id, map id and a fresh clone of the
 * monsters back into the live chapter, so the copy can be restored from more than once. The nested
 * classes hold chapter, monster, role and player data, and two helpers read weapon stats from
 * XMLUtil.
 */
using PublicXml;
using System.Collections.Generic;
using UnityEngine;

public class ChapterManage
{
    private static ChapterManage mInstance;
    public Chapter chapter;
    public Chapter Clonechapter;
    public static ChapterManage GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new ChapterManage();
        }
        return mInstance;
    }

    /// <summary>
    /// 初始化章节数据，用于存档处理
    /// </summary>
    public void initChapter(Chapter c)
    {
        // The live chapter is kept by reference; the copy uses new dictionaries and entry objects,
        // so adding or removing live entries does not change it.
        chapter = c;
        Clonechapter = new Chapter();//副本数据，用于存档作用
        Clonechapter.chapterId = c.chapterId;
        Clonechapter.mapId = c.mapId;
        Dictionary<int, monster> dicM = new Dictionary<int, monster>();
        foreach (var dc in c.DicMonster.Values)
        {
            monster m = CloneMonster(dc);
            // Keyed by monster ID rather than by the source key; two monsters with the same ID
            // make Add throw.
            dicM.Add(m.ID, m);
        }
        Clonechapter.DicMonster = dicM;
        Dictionary<int, TriggerBase> dicTrigger = new Dictionary<int, TriggerBase>();
        //复制触发器状态
        foreach (var trigger in c.DicTriggerBase.Values)
        {
            TriggerBase t = CloneTriggerBase(trigger);
            // Triggers are keyed by id and controls by ControlId, with the same rule about
            // duplicates.
            dicTrigger.Add(t.id, t);
        }
        Clonechapter.DicTriggerBase = dicTrigger;

        Dictionary<int, EControl> dicEControl = new Dictionary<int, EControl>();
        foreach (var trigger in c.DicEControl.Values)
        {
            EControl t = CloneEControl(trigger);
            dicEControl.Add(t.ControlId, t);
        }
        Clonechapter.DicEControl = dicEControl;
    }
    /// <summary>
    /// 存档还原
    /// </summary>
    public void review()
    {
        chapter.chapterId = Clonechapter.chapterId;
        chapter.mapId = Clonechapter.mapId;
        Dictionary<int, monster> dicM = new Dictionary<int, monster>();
        foreach (var dc in Clonechapter.DicMonster.Values)
        {
            // Cloning again keeps Clonechapter apart from the live monsters, so a later review
            // still starts from the saved state.
            monster m = CloneMonster(dc);
            dicM.Add(m.ID, m);
        }
        chapter.DicMonster = dicM;
    }
    /// <summary>
    /// Returns the weapon's power, or 0 for an id not in Weapon_XML.
    /// </summary>
    public int getAttackByWid(int wid)
    {
        if (XMLUtil.GetInstance().Weapon_XML.ContainsKey(wid))
        {
            return XMLUtil.GetInstance().GetWeaponByID(wid).power;
        }
        return 0;
    }

    /// <summary>
    /// Returns the weapon's sunder, or 0 for an id not in Weapon_XML.
    /// </summary>
    public int getSunderByWid(int wid)
    {
        if (XMLUtil.GetInstance().Weapon_XML.ContainsKey(wid))
        {
            return XMLUtil.GetInstance().GetWeaponByID(wid).sunder;
        }
        return 0;
    }

    /// <summary>
    /// Copies all seventeen fields; role becomes a new object, but routelist is the same List, so
    /// editing a route in one monster also changes it in the copy.
    /// </summary>
    public monster CloneMonster(monster m)
    {
        return new monster
        {
            ID = m.ID,
            roleID = m.roleID,
            weaponID = m.weaponID,
            DefenceID = m.DefenceID,
            durable = m.durable,
            NowDefence = m.NowDefence,
            talk = m.talk,
            invincibility = m.invincibility,
            transaction = m.transaction,
            npc = m.npc,
            postion_X = m.postion_X,
            postion_Y = m.postion_Y,
            rotation = m.rotation,
            sound = m.sound,
            role = CloneRole(m.role),
            routelist = m.routelist,
            moveType=m.moveType
        };
    }


    /// <summary>
    /// Copies all thirteen fields into a new role.
    /// </summary>
    public role CloneRole(role r)
    {
        return new role
        {
            ID = r.ID,
            picture = r.picture,
            Attack = r.Attack,
            Defence = r.Defence,
            FullDefence = r.FullDefence,
            Speed = r.Speed,
            AttackSpeed = r.AttackSpeed,
            AttackState = r.AttackState,
            NowBlood = r.NowBlood,
            FullBlood = r.FullBlood,
            WarningRange = r.WarningRange,
            WarningAngel = r.WarningAngel,
            WarningTime = r.WarningTime
        };
    }

    public TriggerBase CloneTriggerBase(TriggerBase TriggerBase0)
    {
        return new TriggerBase
        {
            id = TriggerBase0.id,
            position = TriggerBase0.position,
            CD = TriggerBase0.CD,
            scale = TriggerBase0.scale,
            EffectID = TriggerBase0.EffectID,
            depth = TriggerBase0.depth,
            picture = TriggerBase0.picture,
            delay = TriggerBase0.delay,
            value = TriggerBase0.value,
            active = TriggerBase0.active,
            CombatLay = TriggerBase0.CombatLay,
            Type = TriggerBase0.Type,
        };
    }

    public EControl CloneEControl(EControl ecl)
    {
        return new EControl
        {
            ControlId = ecl.ControlId,
            EPos = ecl.EPos,
            imgname = ecl.imgname,
            rotate = ecl.rotate,
            EffectId = ecl.EffectId,
            openType = ecl.openType,
            IntervalTime = ecl.IntervalTime,
            durable = ecl.durable,
            keepTime = ecl.keepTime,
            coolType = ecl.coolType,
            depth = ecl.depth,
            EffectType = ecl.EffectType
        };
    }

    public class role
    {
        public int ID;
        public string picture;
        public int Attack;
        public int Defence;
        public int FullDefence;
        public float Speed;
        public float AttackSpeed;
        public int AttackState;
        public int NowBlood;
        public int FullBlood;
        public float WarningRange;
        public float WarningAngel;
        public float WarningTime;

    }
    public class monster
    {
        public int ID;
        public int roleID;
        public int weaponID;
        public int durable;
        public int DefenceID;
        public int NowDefence;
        public int talk;
        public int invincibility;
        public int transaction;
        public int npc;
        public float postion_X;
        public float postion_Y;
        public float rotation;
        public int sound;
        public int moveType;
        /// <summary>
        /// Each monster starts with its own role object; CloneMonster replaces it with a copy.
        /// </summary>
        public role role = new role();
        //巡逻路径数据集合
        public List<Vector3> routelist = new List<Vector3>();
    }

    public class player
    {
        public int ID;
        public int roleID;
        public string name;
        public int gold;
        public int diamond;
        public int chapterId;
        public float postion_X;
        public float postion_Y;
        //玩家主武器弹夹剩余子弹数
        public int magazine;
        //玩家次要武器弹夹里剩余子弹数
        public int quiver;
        public role role = new role();
        //玩家角色技能1 主动技能；
        public prop propA = new prop();
        //玩家角色技能2 被动技能；
        public prop propD = new prop();
        //玩家拥有的传送道具数据
        public List<int> teleport = new List<int>();
    }

    /// <summary>
    /// 每一章结构
    /// </summary>
    public class Chapter
    {
        public int chapterId;
        public int mapId;
        /// <summary>
        /// In the copies built by initChapter and review, this is keyed by monster ID.
        /// </summary>
        public Dictionary<int, monster> DicMonster = new Dictionary<int, monster>();
        //场景陷阱，触发器
        public Dictionary<int, TriggerBase> DicTriggerBase = new Dictionary<int, TriggerBase>();

        public Dictionary<int, EControl> DicEControl = new Dictionary<int, EControl>();
    }
}
