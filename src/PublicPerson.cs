using UnityEngine;
using PublicXml;

/// <summary>
/// Base of every fighter: the player (UIRole, id -1) and the monsters (UIBOSS, id = monster id).
/// Holds the weapon and armour, fires the weapon as a Bullet, drops and takes pickups, keeps the
/// buffs, and turns point into the body's velocity in FixedUpdate.
/// </summary>
public class PublicPerson : MonoBehaviour
{
    public int id;
    //阵营 -1主角
    public int CombatLay;
    //武器耐久
    public int value;
    //护甲值
    public int valueA;
    public Weapon m_Weapon;
    public Armor m_Armor;
    public UISprite m_DefSprite;
    public UISprite m_WeaponSprite;
    //可拾取武器模板
    public GameObject m_WeaponPrefab;
    //特效模板，子弹由它复制
    public GameObject m_EffectPrefab;
    //飞行中的武器，存在时隐藏手中的近战武器
    public GameObject m_WeaponShow;
    //移动方向
    public Vector3 point;
    public BUFF m_BUFF = new BUFF();
    public bool CanAttack = true;
    public Rigidbody body0;
    public float usingweapon;
    GameObject weaponAnim;

    void Start()
    {
        body0 = GetComponent<Rigidbody>();
    }

    /// <summary>
    /// Moves along point at the role's Speed (local units a second), scaled by the weapon's
    /// movespeed and both velocity corrections; stands still while frozen, in a web or at game over.
    /// The player's footsteps play while moving (the swamp loop when slowed) and stop standing.
    /// A poisoned fighter loses 1 blood a second, armour ignored.
    /// </summary>
    void FixedUpdate()
    {
        Vector3 v = Vector3.zero;
        if (point != Vector3.zero && m_BUFF.frozen == 0 && m_BUFF.Imprisonment == 0 && !SceneManage.GetInstance().GameOver)
        {
            ChapterManage.role role = id == -1 ? ServerManage.play.role : ChapterManage.GetInstance().chapter.DicMonster[id].role;
            v = point.normalized * role.Speed * (1 + m_Weapon.movespeed) * (1 + m_BUFF.VelocityCorrection) * (1 + m_BUFF.VelocityCorrection2) * transform.lossyScale.x;
        }
        body0.velocity = v;
        if (id == -1 && v != Vector3.zero)
        {
            HRMusicManager.GetInstance().WalkMusic(m_BUFF.VelocityCorrection);
        }
        else if (id == -1)
        {
            HRMusicManager.GetInstance().StopWalkMusic();
        }
        if (m_BUFF.dicpoisoning.Count > 0)
        {
            m_BUFF.poisoning += Time.fixedDeltaTime;
            if (m_BUFF.poisoning >= 1)
            {
                m_BUFF.poisoning = 0;
                ServerManage.Attack2(1, id, false);
            }
        }
    }

    /// <summary>
    /// Fires the held weapon toward dir: a copy of the effect template flies from here as a Bullet.
    /// Nothing happens while the weapon is in a wall (CanAttack) or has no durability left.
    /// </summary>
    public void UseWeapon(Vector3 dir)
    {
        if (!CanAttack || value == 0)
        {
            return;
        }
        if (m_EffectPrefab == null)
        {
            m_EffectPrefab = SceneManage.GetInstance().m_Effect;
        }
        Weapon weapon = m_Weapon;
        GameObject obj = Instantiate(m_EffectPrefab) as GameObject;
        obj.SetActive(true);
        obj.transform.parent = transform.parent;
        obj.transform.localScale = Vector3.one;
        obj.transform.position = transform.position;
        obj.transform.localEulerAngles = new Vector3(0, 0, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg);
        obj.name = "Bullet";
        // The bullet's own object holds the box, with the sprite under it (BoomEffect goes on the sprite).
        GameObject sp = new GameObject("Sprite");
        sp.transform.SetParent(obj.transform, false);
        obj.GetComponentInChildren<UISprite>().transform.SetParent(sp.transform, false);
        sp.AddComponent<BoxCollider>().size = new Vector3(weapon.width, weapon.Height, 5);
        Bullet bullet = sp.AddComponent<Bullet>();
        bullet.m_Weapon = weapon;
        bullet.person = this;
        // Bullet moves Speed world units a frame; the weapon's speed is in local units.
        bullet.Speed = weapon.speed * obj.transform.lossyScale.x;
        bullet.distance = weapon.distance;
        bullet.Init();
        m_WeaponShow = obj;
        // The grenade's sound plays when it explodes.
        if (weapon.weaponid != 3007)
        {
            HRMusicManager.GetInstance().PlayVoice(ServerManage.UpString(weapon.picture + "Attack"));
        }
        ServerManage.Sunder(id, weapon.weaponid);
        // The fist's durability is the panel's durable3000, which refills over time.
        if (id == -1 && weapon.weaponid == 3000)
        {
            SceneManage.GetInstance().m_UIPanelCombat.durable3000 = ServerManage.play.propA.vlaue;
        }
    }

    /// <summary>
    /// Drops the held weapon as a pickup here; the fist (3000) is never dropped.
    /// </summary>
    public void ThrowWeapon()
    {
        if (m_Weapon.weaponid != 3000)
        {
            DropProp(m_Weapon.weaponid, value, m_Weapon.picture);
        }
        m_WeaponSprite.enabled = false;
    }

    /// <summary>
    /// Loses the held weapon without leaving a pickup.
    /// </summary>
    public void ThrowWeapon0()
    {
        m_WeaponSprite.enabled = false;
    }

    public void ThrowArmor()
    {
        if (m_Armor != null && valueA > 0)
        {
            DropProp(m_Armor.armorid, valueA, m_Armor.picture);
        }
        m_DefSprite.enabled = false;
    }

    /// <summary>
    /// The player takes p as weapon (propA); null takes the fist at the panel's durable3000.
    /// </summary>
    public void PickWeapon(prop p)
    {
        if (p == null)
        {
            p = new prop();
            p.modelID = 3000;
            p.vlaue = SceneManage.GetInstance().m_UIPanelCombat.durable3000;
        }
        ServerManage.play.propA = p;
        m_Weapon = XMLUtil.GetInstance().GetWeaponByID(p.modelID);
        value = p.vlaue;
        m_WeaponSprite.spriteName = m_Weapon.picture;
        m_WeaponSprite.MakePixelPerfect();
        m_WeaponSprite.enabled = true;
        weaponEffect();
    }

    /// <summary>
    /// The player takes p as armour (propD); null leaves the armour slot empty.
    /// </summary>
    public void PickArmor(prop p)
    {
        if (p == null)
        {
            p = new prop();
        }
        ServerManage.play.propD = p;
        m_Armor = XMLUtil.GetInstance().GetArmorByID(p.modelID);
        valueA = p.vlaue;
        if (m_Armor != null && m_Armor.picture != string.Empty)
        {
            m_DefSprite.spriteName = m_Armor.picture;
        }
        m_DefSprite.enabled = valueA > 0;
    }

    /// <summary>
    /// Plays the held weapon's frames (picture01..picture0N, N = pictureNum) on its sprite, in place
    /// of the last weapon's; weaponid 0 or a single picture shows none.
    /// </summary>
    public void weaponEffect()
    {
        if (weaponAnim != null)
        {
            Destroy(weaponAnim);
        }
        if (m_Weapon.weaponid != 0 && m_Weapon.pictureNum > 1)
        {
            weaponAnim = SceneManage.GetInstance().PlayEffect(m_Weapon.weaponid, m_WeaponSprite.gameObject, 1, m_Weapon.pictureNum, m_Weapon.picture);
        }
    }

    public void clearBUFF()
    {
        m_BUFF = new BUFF();
    }

    public void Startpoisoning(GameObject obj)
    {
        if (!m_BUFF.dicpoisoning.Contains(obj))
        {
            m_BUFF.dicpoisoning.Add(obj);
        }
    }

    public void Stoppoisoning(GameObject obj)
    {
        m_BUFF.dicpoisoning.Remove(obj);
        if (m_BUFF.dicpoisoning.Count == 0)
        {
            m_BUFF.poisoning = 0;
        }
    }

    public void StartFrozen()
    {
        m_BUFF.frozen = 1;
    }

    public void StopFrozen()
    {
        m_BUFF.frozen = 0;
    }

    /// <summary>
    /// k is added to the speed factor: -0.8 moves at a fifth of the speed while inside obj.
    /// </summary>
    public void StartVelocityCorrection(GameObject obj, float k)
    {
        if (!m_BUFF.listVelocityCorrection.Contains(obj))
        {
            m_BUFF.listVelocityCorrection.Add(obj);
        }
        m_BUFF.VelocityCorrection = k;
    }

    public void StopVelocityCorrection(GameObject obj)
    {
        m_BUFF.listVelocityCorrection.Remove(obj);
        if (m_BUFF.listVelocityCorrection.Count == 0)
        {
            m_BUFF.VelocityCorrection = 0;
        }
    }

    /// <summary>
    /// An explosion on this fighter.
    /// </summary>
    public void PlayBoom()
    {
        SceneManage.GetInstance().PlayEffect(0, gameObject, 0, 12, "bomb", 1, 20, Vector3.zero, JALTENORSpriteAnimation.LOOPTYPE.Once);
    }

    // Nothing sends it; UIRole hides it with its own.
    public void GameOver(bool result)
    {
    }

    /// <summary>
    /// The player standing on a pickup or beside an NPC posts it as "UpDataWeapon" (an NPC as a prop
    /// with ID -1, modelID its role and vlaue its monster id); leaving posts null.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (id != -1)
        {
            return;
        }
        SelfWeapon weapon = other.GetComponentInParent<SelfWeapon>();
        UIBOSS npc = other.GetComponent<UIBOSS>();
        if (weapon != null)
        {
            NotificationCenter.DefaultCenter().PostNotification(this, "UpDataWeapon", weapon.m_prop);
        }
        else if (npc != null && npc.NPC)
        {
            prop p = new prop();
            p.ID = -1;
            p.modelID = npc.Monster.roleID;
            p.vlaue = npc.Monster.ID;
            NotificationCenter.DefaultCenter().PostNotification(this, "UpDataWeapon", p);
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (id != -1)
        {
            return;
        }
        UIBOSS npc = other.GetComponent<UIBOSS>();
        if (other.GetComponentInParent<SelfWeapon>() != null || (npc != null && npc.NPC))
        {
            NotificationCenter.DefaultCenter().PostNotification(this, "UpDataWeapon", null);
        }
    }

    /// <summary>
    /// A pickup copied from the weapon template (children "Box" and "Sprite"), as Kick leaves one.
    /// </summary>
    void DropProp(int modelID, int vlaue, string picture)
    {
        if (m_WeaponPrefab == null)
        {
            m_WeaponPrefab = SceneManage.GetInstance().m_Weapon;
        }
        GameObject g = Instantiate(m_WeaponPrefab) as GameObject;
        g.SetActive(true);
        g.transform.parent = m_WeaponPrefab.transform.parent;
        g.transform.localScale = Vector3.one;
        g.transform.position = transform.position;
        g.transform.localPosition = new Vector3(g.transform.localPosition.x, g.transform.localPosition.y, 0);
        g.transform.localEulerAngles = Vector3.zero;
        BoxCollider box = g.transform.Find("Box").GetComponent<BoxCollider>();
        UISprite sprite = g.transform.Find("Sprite").GetComponent<UISprite>();
        box.isTrigger = true;
        sprite.spriteName = picture;
        sprite.MakePixelPerfect();
        sprite.depth = 8;
        box.size = new Vector3(sprite.width * 1.5f, sprite.height * 1.5f, 100);
        box.center = new Vector3(0, 0, -50);
        g.name = "Weapon";
        prop p = new prop();
        p.ID = PropUtil.GetInstance().getPropID();
        p.modelID = modelID;
        p.vlaue = vlaue;
        g.AddComponent<SelfWeapon>().InitData(p);
    }
}
