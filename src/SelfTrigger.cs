/*
 * Runs a floor trap or switch. InitData copies a TriggerBase and sets up the sprite and a trigger
 * BoxCollider. OnTriggerEnter starts a delayed activation for persons of an allowed camp, and Use
 * plays the effect ids and counts down the remaining uses. Type 0 triggers stay active while
 * anyone tracked in DicPerson is inside and call Use(0) when the last one leaves. Other types flip
 * on or off at every entry and ignore exits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//机关触发器
public class SelfTrigger : MonoBehaviour
{
    //上次激活时间
    public float cdtime;
    //机关目标对象
    public Dictionary<int, PublicPerson> DicPerson = new Dictionary<int, PublicPerson>();
    public TriggerBase m_TriggerBase = new TriggerBase();
    //是否激活
    public bool active = false;
    //精灵
    public UISprite sprite;
    // Use this for initialization
    void Start()
    {
    }
    //触发机关事件
    void Use(int m)
    {
        // A value of -1 means unlimited uses and a positive value is the number of uses left; at 0
        // nothing happens, not even a sprite change. E.g. value 2 plays twice and then stops.
        if (m_TriggerBase.value == -1 || m_TriggerBase.value > 0)
        {
            // The sprite is set only inside this loop, so it changes only when at least one effect
            // id is listed. In both branches it follows active alone: trapopen when true,
            // trapclose when false.
            List<int> EffectIDs = StringUtil.GetInstance().StringToList(m_TriggerBase.EffectID);
            for (int i = 0; i < EffectIDs.Count; i++)
            {
                //m=1 起始事件
                SceneManage.GetInstance().m_MonsterManage.EffectorControlPlay(this.gameObject, EffectIDs[i], m);
                //是开还是关？改变图片、
                if (m == 1)
                {
                    ////未激活
                    if (!active)
                    {
                        sprite.spriteName = "trapclose";
                    }
                    else
                    {
                        sprite.spriteName = "trapopen";
                    }
                }
                //m=0 停止事件
                else
                {
                    //未激活
                    if (!active)
                    {
                        sprite.spriteName = "trapclose";
                    }
                    else
                    {
                        sprite.spriteName = "trapopen";
                    }
                }
            }
            // One use is counted per call, however many effect ids were played.
            if (m_TriggerBase.value > 0)
            {
                m_TriggerBase.value--;
            }
        }
    }
    //初始化触发器信息
    public void InitData(TriggerBase base0)
    {
        // Working on a copy keeps the countdown of value from changing the TriggerBase passed in.
        // This GameObject must carry a UISprite, because the lines below use it directly.
        m_TriggerBase = TriggerBaseClone(base0);
        //获取触发器精灵
        sprite = this.GetComponent<UISprite>();
        //新建碰撞器
        BoxCollider box = sprite.gameObject.GetComponent<BoxCollider>();
        // An existing BoxCollider is reused instead of adding a second one.
        if (box == null)
        {
            box = sprite.gameObject.AddComponent<BoxCollider>();
        }
        //设置碰撞器大小
        box.size = new Vector3(base0.scale.x, base0.scale.y, 100f);
        //设置为触发器
        box.isTrigger = true;
        //设置激活状态
        if (m_TriggerBase.active == 0)
        {
            // A TriggerBase.active of 0 starts the trap closed; any other value starts it open.
            sprite.spriteName = "trapclose";
            active = false;
        }
        else
        {
            sprite.spriteName = "trapopen";
            active = true;
        }
        //设置触发器的图片大小
        sprite.width = (int)base0.scale.x;
        sprite.height = (int)base0.scale.y;
        sprite.depth = base0.depth;
        //恢复图片设置的像素
        sprite.MakePixelPerfect();
        //自动更新碰撞器大小
        sprite.autoResizeBoxCollider = true;
    }
    //激活事件
    IEnumerator startActive(float time)
    {
        //延迟激活
        yield return new WaitForSeconds(time);
        //单次激活
        if (m_TriggerBase.Type == 0)
        {
            //只激活一次
            if (!active)
            {
                //执行机关效应
                Use(1);
            }
            // active is set even when Use was skipped, so more entries while a Type 0 trap is
            // active play nothing until OnTriggerExit clears it.
            active = true;
        }
        //多次激活 
        else
        {
            // active is flipped before Use runs, so Use picks the sprite for the new state. In
            // chapter 11130 the two newcomer objects are shown or hidden along with it.
            active = !active;
            //未激活
            if (!active)
            {
                Use(0);
                if (SceneManage.GetInstance().m_MonsterManage.newcomer != null
                    && ServerManage.play.chapterId == 11130)
                {
                    NGUITools.SetActive(SceneManage.GetInstance().m_MonsterManage.newcomer, false);
                    NGUITools.SetActive(SceneManage.GetInstance().m_MonsterManage.newcomer2, false);
                }
            }
            //激活
            else
            {
                Use(1);
                if (SceneManage.GetInstance().m_MonsterManage.newcomer != null
                  && ServerManage.play.chapterId == 11130)
                {

                    NGUITools.SetActive(SceneManage.GetInstance().m_MonsterManage.newcomer, true);
                    NGUITools.SetActive(SceneManage.GetInstance().m_MonsterManage.newcomer2, true);
                }

            }
        }

    }
    //碰撞器触发
    //进入触发
    void OnTriggerEnter(Collider other)
    {
        PublicPerson model = other.GetComponent<PublicPerson>();
        // Only colliders with a PublicPerson count. A CombatLay of 0 accepts any person; otherwise
        // the person's CombatLay must match.
        if (model != null)
        {
            //这个触发器阵营0 特定阵营1
            if (m_TriggerBase.CombatLay == 0 || (m_TriggerBase.CombatLay == model.CombatLay))
            {
                // Each qualifying entry starts its own delayed activation, even for a person who
                // is already tracked.
                StartCoroutine(startActive(m_TriggerBase.delay));
                //添加目标
                if (!DicPerson.ContainsKey(model.id))
                {
                    DicPerson.Add(model.id, model);
                }
            }

        }
    }
    //退出触发
    //step1 移除人
    //step2 是否移除完成 
    //step3 移除完成后设置不激活
    void OnTriggerExit(Collider other)
    {
        //单次触发的好说，只做一次
        //多次触发的比较难：
        if (m_TriggerBase.Type == 0)
        {
            PublicPerson model = other.GetComponent<PublicPerson>();
            if (model != null)
            {
                //这个触发器阵营0 特定阵营1
                if (m_TriggerBase.CombatLay == 0 || (m_TriggerBase.CombatLay == model.CombatLay))
                {
                    //原来有他才执行
                    if (DicPerson.ContainsKey(model.id))
                    {
                        DicPerson.Remove(model.id);
                    }
                    //默认不激活
                    active = false;
                    // With two people on a Type 0 trap, the first to leave keeps it active; the
                    // second empties DicPerson, clears active and calls Use(0).
                    if (DicPerson.Count >0)
                    {
                        active = true;                      
                    }
                    if (!active)
                    {
                        Use(0);
                    }
                }         
            }
        }     
    }
    //拷贝
    TriggerBase TriggerBaseClone(TriggerBase TriggerBase0)
    {
        // Copies the same fields as the TriggerBase copy constructor. Vector3 is a struct and
        // strings are immutable, so the copy shares no state with the original.
        TriggerBase t0 = new TriggerBase()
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
            Type = TriggerBase0.Type
        };
        return t0;
    }
}
//触发器类
public class TriggerBase
{
    public int id;
    public Vector3 position = new Vector3(0, 0, 0);
    //触发器激活CD
    public float CD;
    //触发器大小
    public Vector3 scale = new Vector3(1, 1, 1);
    //触发器效果ID
    public string EffectID = string.Empty;
    //触发器图片名字
    public string picture = string.Empty;
    //触发器深度    
    public int depth;
    //被触发延迟
    public float delay = 0;
    //被触发次数,-1不限制
    public int value = 0;
    //激活状态
    public int active;
    //触发阵营 0全阵营 1自己
    public int CombatLay;
    //触发类型 0单次 1多次
    public int Type;
    public TriggerBase()
    {

    }
    /// <summary>
    /// value stays 0 here, so a trigger built this way plays no effects until value is set to -1 or
    /// a positive count.
    /// </summary>
    public TriggerBase(string imgname, int depth)
    {
        this.depth = depth;
        this.picture = imgname;
    }
    public TriggerBase(TriggerBase tb)
    {
        this.id = tb.id;
        this.position = tb.position;
        this.scale = tb.scale;
        this.EffectID = tb.EffectID;
        this.depth = tb.depth;
        this.picture = tb.picture;
        this.delay = tb.delay;
        this.CD = tb.CD;
        this.value = tb.value;
        this.active = tb.active;
        this.CombatLay = tb.CombatLay;
        this.Type = tb.Type;
    }
}
