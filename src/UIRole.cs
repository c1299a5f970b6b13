/*
 * Drives the player character in the combat and map scenes. InitData binds child widgets by name,
 * loads the weapon and armor for ServerManage.play's equipped items, and subscribes to the
 * "UpdataRole" notification. It must run before UpdataRole or Update touch Dir, sprite, rolecloth
 * or m_DefSprite. UpdataRole re-reads the equipment and compares the stored blood with the current
 * blood: a drop spawns a splatter and a red flash, and zero blood shows the death pose and the
 * game-over panel. Update handles footprints, the invulnerability tween, the anger bar, keyboard
 * movement and the x clamp. Collisions with SelfMatter objects open the map menu or load chapters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PublicXml;
using UnityEngine;

public class UIRole : PublicPerson
{
    public bool PassNewFlag;
    /// <summary>
    /// Seconds between anger-bar steps in Update. At 0.05 s per step of 0.05 fill, an empty bar
    /// fills in about 20 steps, roughly one second.
    /// </summary>
    protected float timeEach = 0.05f;
    /// <summary>
    /// Set by InitData to this role's GameObject; the most recently initialized role overwrites it.
    /// </summary>
    public static GameObject Role;
    protected float timeStart;
    public UILabel label;
    public UISprite blood1;
    public UISprite Angry;
    public GameObject prefab;
    public float wudiTime;
    /// <summary>
    /// Horizontal bound for Update's clamp, which keeps local x within [-10000, 10000].
    /// </summary>
    protected float lengX = 10000f;
    protected float timeNow;
    public UISprite Dir;
    public GameObject direction;
    public UISprite sprite;
    public UISprite Yell;
    public UISprite Find;
    public UISprite Find0;
    public UISprite blood;
    public GameObject Foot;
    /// <summary>
    /// Collects the objects passed to CloseRole.
    /// </summary>
    protected List<GameObject> list = new List<GameObject>();
    protected Rigidbody body;
    protected BoxCollider Light;
    protected BoxCollider LightRole;
    public BoxCollider box0;
    public MoveCamera m_MoveCamera;
    private BoomEffect boom;
    public Camera cma;
    public TweenColor tweenc;
    public RoleCloth rolecloth;
    /// <summary>
    /// Written by the SetRoleActive coroutine after its delay.
    /// </summary>
    private bool wait = true;
    private JALTENORSpriteAnimation bloodp;
    public bool isred;
    /// <summary>
    /// Blood value at the previous InitData or UpdataRole call; UpdataRole compares against it to
    /// detect damage.
    /// </summary>
    private int lastblood;
    public bool live;
    /// <summary>
    /// Index of the next footprint child under Foot, cycling through "0" to "3".
    /// </summary>
    private int foot;
    /// <summary>
    /// Seconds left before FootMove may place another footprint.
    /// </summary>
    private float footcd;
    public Vector2 speed;
    public GameObject mcollision;
    private float moveFollowX;
    private float moveFollowY;
    /// <summary>
    /// While true, Update raises Angry.fillAmount; it is cleared once the bar reaches 1.
    /// </summary>
    private bool nuqi;

    /// <summary>
    /// Scans this object and its active descendants, keeping the last transform named "RoleSpirte".
    /// If none matches, sprite keeps its previous value.
    /// </summary>
    public void FindSprite()
    {
        Transform[] componentsInChildren = base.transform.GetComponentsInChildren<Transform>();
        for (int i = 0; i < componentsInChildren.Length; i++)
        {
            Transform transform = componentsInChildren[i];
            if (transform.name == "RoleSpirte")
            {
                this.sprite = transform.GetComponent<UISprite>();
            }
        }
    }

    /// <summary>
    /// Requires a MoveCamera child and children named "Def", "RoleSpirte" and "Dir". Without them,
    /// the m_DefSprite, sprite and rolecloth accesses further down throw.
    /// </summary>
    public void InitData()
    {
        this.box0 = base.GetComponent<BoxCollider>();
        this.m_MoveCamera = base.GetComponentInChildren<MoveCamera>();
        this.cma = this.m_MoveCamera.gameObject.GetComponent<Camera>();
        this.body = base.GetComponent<Rigidbody>();
        UIRole.Role = base.gameObject;
        this.timeStart = Time.time;
        this.timeNow = Time.time;
        this.id = -1;
        this.CombatLay = -1;
        // The weapon and armor come from the model IDs of the equipped items propA and propD.
        // UpdataRole writes propA.vlaue into m_Weapon.durable.
        this.m_Weapon = XMLUtil.GetInstance().GetWeaponByID(ServerManage.play.propA.modelID);
        this.m_Armor = XMLUtil.GetInstance().GetArmorByID(ServerManage.play.propD.modelID);
        this.value = ServerManage.play.propA.vlaue;
        this.valueA = ServerManage.play.propD.vlaue;
        // One pass over all descendants binds each widget by exact name; a later child with the
        // same name overwrites an earlier one.
        Transform[] componentsInChildren = base.transform.GetComponentsInChildren<Transform>();
        for (int j = 0; j < componentsInChildren.Length; j++)
        {
            Transform transform = componentsInChildren[j];
            if (transform.name == "Dir")
            {
                this.Dir = transform.GetComponent<UISprite>();
                // The weapon sprite sits at x = domain. For example, domain 40 gives (40,0,0), and
                // the "gun" picture then moves to (40,-10,0).
                this.Dir.transform.localPosition = new Vector3((float)this.m_Weapon.domain, 0, 0);
                this.Dir.spriteName = this.m_Weapon.picture;
                this.m_WeaponSprite = this.Dir;
                // Resizes the widget to the new sprite's native size after the picture changes.
                this.Dir.MakePixelPerfect();
                if (this.Dir.spriteName == "gun")
                {
                    this.Dir.transform.localPosition += new Vector3(0f, -10f, 0f);
                }
                if (this.Dir.spriteName == "fist")
                {
                    this.Dir.enabled = true;
                }
                else
                {
                    this.Dir.enabled = true;
                }
            }
            if (transform.name == "direction")
            {
                this.direction = transform.gameObject;
            }
            if (transform.name == "RoleSpirte")
            {
                this.sprite = transform.GetComponent<UISprite>();
                this.sprite.spriteName = XMLUtil.GetInstance().Role_XML[ServerManage.play.roleID].picture;
                this.sprite.MakePixelPerfect();
                // The base sprite starts hidden and RoleCloth draws the figure; UpdataRole enables
                // this sprite again only for the dead picture.
                this.sprite.enabled = false;
                this.rolecloth = transform.GetComponentInChildren<RoleCloth>();
            }
            if (transform.name == "Yell")
            {
                this.Yell = transform.GetComponent<UISprite>();
                this.boom = this.Yell.GetComponent<BoomEffect>();
                this.Yell.enabled = false;
            }
            if (transform.name == "Find")
            {
                this.Find = transform.GetComponent<UISprite>();
            }
            if (transform.name == "RoleBlood")
            {
                this.blood = transform.GetComponent<UISprite>();
                this.bloodp = transform.GetComponent<JALTENORSpriteAnimation>();
            }
            if (transform.name == "LabelEffect")
            {
                this.label = transform.GetComponent<UILabel>();
            }
            if (transform.name == "Find0")
            {
                this.Find0 = transform.GetComponent<UISprite>();
            }
            if (transform.name == "Def")
            {
                this.m_DefSprite = transform.GetComponent<UISprite>();
            }
        }
        // The armor picture is replaced only when an armor record with a non-empty picture exists.
        // The armor icon shows only while valueA is positive.
        if (this.m_Armor != null && this.m_Armor.picture != string.Empty)
            this.m_DefSprite.spriteName = this.m_Armor.picture;
        this.m_DefSprite.enabled = this.valueA > 0;
        this.live = true;
        NotificationCenter.DefaultCenter().PostNotification(null, "loadEffect", 11);
        // Subscribes under the name "UpdataRole", the same name as the method that refreshes
        // equipment and blood.
        NotificationCenter.DefaultCenter().AddObserver(this, "UpdataRole");
        prop prop = new prop();
        prop.ID = ServerManage.play.propA.ID;
        prop.modelID = ServerManage.play.propA.modelID;
        prop.vlaue = ServerManage.play.propA.vlaue;
        // Seeds lastblood with the current blood, so the first UpdataRole shows damage only if
        // blood fell after this point.
        this.lastblood = ServerManage.play.role.NowBlood;
        NotificationCenter.DefaultCenter().PostNotification(this, "UpDataWeapon", null);
        base.GetComponent<BoxCollider>().enabled = true;
        this.CanAttack = true;
        this.sprite.depth = 20;
        // Restores full clothing scale, undoing the near-zero scale UpdataRole applies on death.
        this.rolecloth.transform.localScale = new Vector3(1f, 1f, 1f);
        this.rolecloth.ShowCloth();
        NotificationCenter.DefaultCenter().PostNotification(this, "UpDataRoleBloodAndArmor", null);
        this.weaponEffect();
        this.Stoppoisoning(null);
        this.clearBUFF();
        // Resets the Black overlay to opaque black, the same color PlayRed ends on.
        SceneManage.GetInstance().m_UIPanelCombat.Black.color = new Color(0f, 0f, 0f, 1f);
    }

    /// <summary>
    /// Tweens the Black overlay to translucent red over 0.2 s, then back over 0.2 s, then forces
    /// opaque black. isred is true for about those 0.4 s.
    /// </summary>
    private IEnumerator PlayRed()
    {
        this.isred = true;
        this.effectPlayRed(SceneManage.GetInstance().m_UIPanelCombat.Black.transform.gameObject, true, 0.2f);
        yield return new WaitForSeconds(0.2f);
        this.effectPlayRed(SceneManage.GetInstance().m_UIPanelCombat.Black.transform.gameObject, false, 0.2f);
        yield return new WaitForSeconds(0.2f);
        SceneManage.GetInstance().m_UIPanelCombat.Black.color = new Color(0f, 0f, 0f, 1f);
        this.isred = false;
        yield break;
    }

    /// <summary>
    /// Does nothing unless obj has a UIWidget. It reuses an existing TweenColor or adds one, and
    /// ResetToBeginning restarts the tween, so a hit during a flash restarts it.
    /// </summary>
    public void effectPlayRed(GameObject obj, bool active, float time)
    {
        UIWidget component = obj.GetComponent<UIWidget>();
        if (component != null)
        {
            TweenColor tweenColor = obj.GetComponent<TweenColor>();
            if (tweenColor == null)
            {
                tweenColor = obj.AddComponent<TweenColor>();
            }
            if (active)
            {
                tweenColor.from = new Color(0f, 0f, 0f, 1f);
                tweenColor.to = new Color(1f, 0f, 0f, 0.7058824f);
            }
            else
            {
                tweenColor.from = new Color(1f, 0f, 0f, 0.7058824f);
                tweenColor.to = new Color(0f, 0f, 0f, 1f);
            }
            tweenColor.duration = time;
            tweenColor.ResetToBeginning();
            tweenColor.enabled = true;
            tweenColor.Play(true);
        }
    }

    /// <summary>
    /// The weapon is refreshed only when propA's model ID is in Weapon_XML; otherwise the previous
    /// m_Weapon and Dir picture stay. value, the armor and the body sprite are refreshed in every
    /// case.
    /// </summary>
    public void UpdataRole()
    {
        if (XMLUtil.GetInstance().Weapon_XML.ContainsKey(ServerManage.play.propA.modelID))
        {
            this.m_Weapon = XMLUtil.GetInstance().GetWeaponByID(ServerManage.play.propA.modelID);
            this.m_Weapon.weaponid = ServerManage.play.propA.modelID;
            this.m_Weapon.durable = ServerManage.play.propA.vlaue;
            this.Dir.spriteName = this.m_Weapon.picture;
            this.Dir.MakePixelPerfect();
            this.weaponEffect();
            // Same -10 vertical offset for the gun picture as in InitData.
            if (this.Dir.spriteName == "gun")
            {
                this.Dir.transform.localPosition = new Vector3((float)this.m_Weapon.domain, -10f, 0f);
            }
            else
            {
                this.Dir.transform.localPosition = new Vector3((float)this.m_Weapon.domain, 0f, 0f);
            }
        }
        this.value = ServerManage.play.propA.vlaue;
        this.m_Armor = XMLUtil.GetInstance().GetArmorByID(ServerManage.play.propD.modelID);
        this.valueA = ServerManage.play.propD.vlaue;
        if (this.m_Armor != null && this.m_Armor.picture != string.Empty)
            this.m_DefSprite.spriteName = this.m_Armor.picture;
        this.m_DefSprite.enabled = this.valueA > 0;
        // The collider and CanAttack are re-enabled on every call; the death branch below can
        // switch the collider off again in the same call.
        base.GetComponent<BoxCollider>().enabled = true;
        this.CanAttack = true;
        this.sprite.spriteName = XMLUtil.GetInstance().Role_XML[ServerManage.play.roleID].picture;
        this.sprite.MakePixelPerfect();
        this.sprite.depth = 20;
        NGUITools.SetActive(this.rolecloth.gameObject, true);
        this.rolecloth.transform.localScale = new Vector3(1f, 1f, 1f);
        this.rolecloth.ShowCloth();
        // Damage counts only when blood fell and is still nonzero. For example, 100 to 80 plays
        // the splatter and flash, 100 to 0 takes the death branch instead, and 80 to 100 shows
        // nothing.
        if (this.lastblood > ServerManage.play.role.NowBlood && ServerManage.play.role.NowBlood != 0)
        {
            // A copy of the blood widget is placed at the role's world position under the role's
            // parent, so it stays where the hit happened.
            GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.blood.gameObject);
            gameObject.SetActive(true);
            gameObject.transform.parent = base.transform.parent;
            gameObject.transform.localScale = Vector3.one;
            gameObject.transform.transform.position = base.transform.position;
            gameObject.transform.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
            UISprite component = gameObject.GetComponent<UISprite>();
            component.enabled = true;
            HRMusicManager.GetInstance().PlayVoice("hurt");
            JALTENORSpriteAnimation jalteNorSpriteAnimation = component.gameObject.AddComponent<JALTENORSpriteAnimation>();
            jalteNorSpriteAnimation.FPS = 10;
            List<string> list = new List<string>();
            // Builds frames "blood01", "blood02" and "blood03"; at 10 FPS, played once, that is
            // about 0.3 s.
            for (int i = 1; i <= 3; i++)
            {
                list.Add("blood0" + i.ToString());
            }
            jalteNorSpriteAnimation.mSpriteNames = list;
            jalteNorSpriteAnimation.LoopType = JALTENORSpriteAnimation.LOOPTYPE.Once;
            jalteNorSpriteAnimation.Snap = true;
            jalteNorSpriteAnimation.Size = 1f;
            if (jalteNorSpriteAnimation.LoopType == JALTENORSpriteAnimation.LOOPTYPE.Once)
            {
                // LoopType was just set to Once, so each splatter copy is added to SceneManage's
                // listDestory.
                SceneManage.GetInstance().listDestory.Add(gameObject);
            }
            base.StartCoroutine(this.PlayRed());
        }
        // Updated after the comparison, so the next call measures damage from this value.
        this.lastblood = ServerManage.play.role.NowBlood;
        // On death, blood is clamped to 0 and the collider is turned off. The sprite switches to
        // the role picture plus "dead" at depth 7 (alive uses 20), and the clothing shrinks to
        // about a thousandth of its size. Chapter 11110 opens OnOpenGameOver2 instead of
        // OnOpenGameOver.
        if (ServerManage.play.role.NowBlood <= 0)
        {
            if (this.Dir.spriteName == "fist")
            {
                this.Dir.enabled = false;
            }
            HRMusicManager.GetInstance().PlayVoice("Bloodbrust");
            base.GetComponent<BoxCollider>().enabled = false;
            ServerManage.play.role.NowBlood = 0;
            this.sprite.spriteName = XMLUtil.GetInstance().Role_XML[ServerManage.play.roleID].picture + "dead";
            this.sprite.MakePixelPerfect();
            this.sprite.enabled = true;
            this.sprite.depth = 7;
            this.rolecloth.transform.localScale = new Vector3(0.0011f, 0.001f, 1f);
            if (ServerManage.play.chapterId != 11110)
            {
                SceneManage.GetInstance().m_UIPanelCombat.OnOpenGameOver();
            }
            else
            {
                SceneManage.GetInstance().m_UIPanelCombat.OnOpenGameOver2();
            }
        }
        // Posted at the end of every call so the blood and armor display follows the values set
        // above.
        NotificationCenter.DefaultCenter().PostNotification(this, "UpDataRoleBloodAndArmor", null);
    }

    /// <summary>
    /// Drops a footprint only when the cooldown has run out and the role is moving (point nonzero),
    /// not frozen or imprisoned, and has body0. The cooldown counts down only in the else branch,
    /// so after a pause the next step places a print at once.
    /// </summary>
    private void FootMove()
    {
        if (this.footcd <= 0f)
        {
            if (this.m_BUFF.frozen == 0 && this.m_BUFF.Imprisonment == 0 && this.body0 != null && this.point.magnitude != 0f)
            {
                // The index wraps before the lookup, so children "0" to "3" are reused in turn.
                if (this.foot >= 4)
                {
                    this.foot = 0;
                }
                GameObject gameObject = this.Foot.transform.Find(this.foot.ToString()).gameObject;
                this.foot++;
                gameObject.transform.position = base.transform.position;
                // Places the print 30 local units below the role's position.
                gameObject.transform.localPosition -= new Vector3(0, 30, 0);
                gameObject.GetComponent<UISprite>().enabled = true;
                TweenColor tweenColor = gameObject.GetComponent<TweenColor>();
                if (tweenColor == null)
                {
                    tweenColor = gameObject.AddComponent<TweenColor>();
                }
                tweenColor.from = new Color(1f, 1f, 1f, 1f);
                tweenColor.to = new Color(1f, 1f, 1f, 0f);
                tweenColor.duration = 1f;
                tweenColor.ResetToBeginning();
                tweenColor.enabled = true;
                tweenColor.Play(true);
                // With four prints and a 0.2 s cooldown, each child is reused after 0.8 s, which
                // restarts its 1 s fade before it finishes.
                this.footcd = 0.2f;
            }
        }
        else
        {
            this.footcd -= Time.deltaTime;
        }
    }

    private void Update()
    {
        this.FootMove();
        // While wudiTime is positive, the tweenc color tween runs. Otherwise it stops and the
        // sprite is reset to opaque white. wudiTime is not decreased here.
        if (this.wudiTime > 0f && this.tweenc != null)
        {
            this.tweenc.enabled = true;
        }
        else if (this.tweenc != null && this.sprite != null)
        {
            this.tweenc.enabled = false;
            this.sprite.color = new Color(1f, 1f, 1f, 1f);
        }
        if (this.Find0 != null)
        {
            // Counter-rotates Find0 by direction's z angle, so it keeps a fixed orientation while
            // direction turns.
            this.Find0.transform.localEulerAngles = new Vector3(0f, 0f, -this.direction.transform.localEulerAngles.z);
        }
        // Zeroes velocity every frame once the scene reports game over.
        if (SceneManage.GetInstance().GameOver)
        {
            base.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 0f);
        }
        this.timeNow = Time.time;
        // Every timeEach seconds, the bar gains 0.05 while nuqi is set, capped at 1.
        if (this.timeNow - this.timeStart >= this.timeEach)
        {
            this.timeStart = Time.time;
            if (this.nuqi)
            {
                this.Angry.fillAmount += 0.05f;
                if (this.Angry.fillAmount >= 1f)
                {
                    this.Angry.fillAmount = 1f;
                    this.nuqi = false;
                }
            }
        }
        // Keyboard movement applies only when SetType is -1, and each pressed WASD key also shows
        // the TEXT18 text. Later checks win, so w with s gives z = -1 and a with d gives x = 1.
        // With no key held, both are zero. The vertical input goes into point's y.
        if (ServerManage.SetType == -1)
        {
            float z = 0f;
            float x = 0f;
            if (Input.GetKey("w"))
            {
                z = 1f;
                SceneManage.GetInstance().m_UIPanelCombat.ShowNewComerText(HRLanguageManager.GetTextByKey("TEXT18"));
            }
            if (Input.GetKey("s"))
            {
                SceneManage.GetInstance().m_UIPanelCombat.ShowNewComerText(HRLanguageManager.GetTextByKey("TEXT18"));
                z = -1f;
            }
            if (Input.GetKey("a"))
            {
                x = -1f;
                SceneManage.GetInstance().m_UIPanelCombat.ShowNewComerText(HRLanguageManager.GetTextByKey("TEXT18"));
            }
            if (Input.GetKey("d"))
            {
                x = 1f;
                SceneManage.GetInstance().m_UIPanelCombat.ShowNewComerText(HRLanguageManager.GetTextByKey("TEXT18"));
            }
            if (!Input.anyKey)
            {
                x = 0f;
                z = 0f;
            }
            this.point = new Vector3(x, z, 0f);
        }
        // Clamps the horizontal position to ±lengX, keeping y; z becomes 0 through the Vector2
        // conversion.
        if (base.transform.localPosition.x <= -this.lengX)
        {
            base.transform.localPosition = new Vector2(-this.lengX, base.transform.localPosition.y);
        }
        if (base.transform.localPosition.x >= this.lengX)
        {
            base.transform.localPosition = new Vector2(this.lengX, base.transform.localPosition.y);
        }
        // The weapon sprite is hidden while m_WeaponShow is set and shown when it is null. Weapons
        // of type 1 are left as they are either way.
        if (this.m_WeaponShow == null)
        {
            if (this.Dir != null && this.m_Weapon.weaponType != 1)
            {
                if (this.Dir.spriteName == "fist")
                {
                    this.Dir.enabled = true;
                }
                else
                {
                    this.Dir.enabled = true;
                }
            }
        }
        else if (this.Dir != null && this.m_Weapon.weaponType != 1)
        {
            this.Dir.enabled = false;
        }
    }

    private void OnCollisionStay(Collision collision)
    {
    }

    /// <summary>
    /// Cleared on exit so mcollision refers only to a current contact.
    /// </summary>
    private void OnCollisionExit(Collision collision)
    {
        this.mcollision = null;
    }

    /// <summary>
    /// Routes on SelfMatter.CapterId: -1 opens the map menu, and -2 reloads play0's chapter. Any
    /// other nonzero ID loads that chapter, gated by Assess_XML's star requirement when an entry
    /// exists. The collider is disabled before InitNew so the contact cannot trigger a second load.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        this.mcollision = collision.gameObject;
        SelfMatter component = collision.transform.GetComponent<SelfMatter>();
        if (component != null && component.CapterId == -1)
        {
            SceneManage.GetInstance().m_MapMenu.OpenMenu();
            return;
        }
        if (component != null && component.CapterId == -2)
        {
            base.GetComponent<BoxCollider>().enabled = false;
            SceneManage.GetInstance().InitNew(ServerManage.play0.chapterId);
            SceneManage.GetInstance().menu = true;
            SceneManage.GetInstance().net = true;
            return;
        }
        if (component != null && component.CapterId != 0)
        {
            if (XMLUtil.GetInstance().Assess_XML.ContainsKey(component.CapterId))
            {
                Assess assess = XMLUtil.GetInstance().Assess_XML[component.CapterId];
                if (assess != null && assess.UNLOCK_CONDITION <= AssessUtil.GetInstance().GetAllStar())
                {
                    base.GetComponent<BoxCollider>().enabled = false;
                    int capterId = component.CapterId;
                    SceneManage.GetInstance().InitNew(capterId);
                }
                else if (assess != null)
                {
                    // For example, with UNLOCK_CONDITION 12 and 10 stars, the TEXT44 message shows
                    // "12" in place of XXX.
                    SceneManage.GetInstance().m_UIPanelCombat.ShowText(HRLanguageManager.GetTextByKey("TEXT44").Replace("XXX", assess.UNLOCK_CONDITION.ToString()), 3);
                }
            }
            else
            {
                base.GetComponent<BoxCollider>().enabled = false;
                int capterId2 = component.CapterId;
                SceneManage.GetInstance().InitNew(capterId2);
            }
        }
        // The -1 and -2 cases return early; every other contact reaches this check, which stops
        // the body on touching a Door while SetType is 1.
        if (ServerManage.SetType == 1)
        {
            Door component2 = this.mcollision.gameObject.GetComponent<Door>();
            if (component2 != null)
            {
                this.body.velocity = Vector3.zero;
            }
        }
    }

    private new void GameOver(bool result)
    {
    }

    private void CloseRole(GameObject obj)
    {
        this.list.Add(obj);
    }

    /// <summary>
    /// After the delay, allows movement again through ServerManage.CanMove and stores active in
    /// wait.
    /// </summary>
    private IEnumerator SetRoleActive(bool active, float time)
    {
        yield return new WaitForSeconds(time);
        ServerManage.CanMove = true;
        this.wait = active;
        yield break;
    }

    private IEnumerator PlayAngry(float time, float y)
    {
        yield return new WaitForSeconds(time);
        yield break;
    }

    /// <summary>
    /// Starts the yell effect with the weapon's ownsound and names RoleYellOtherReturn as the
    /// callback.
    /// </summary>
    public void RoleYellOther()
    {
        this.boom.Boom(base.transform.position, this.m_Weapon.ownsound, base.gameObject, "RoleYellOtherReturn");
    }

    /// <summary>
    /// For each object hit by the yell that has a UIBOSS whose Action is not 2, FindAttack is
    /// scheduled after distance / 300 seconds. A boss 600 units away reacts after 2 s. Null entries
    /// are skipped.
    /// </summary>
    public void RoleYellOtherReturn()
    {
        List<GameObject> listBoomTriger = this.boom.listBoomTriger;
        for (int i = 0; i < listBoomTriger.Count; i++)
        {
            if (listBoomTriger[i] != null)
            {
                UIBOSS component = listBoomTriger[i].GetComponent<UIBOSS>();
                if (component != null && component.Action != 2)
                {
                    float time = 0f;
                    float magnitude = (listBoomTriger[i].transform.localPosition - base.transform.localPosition).magnitude;
                    time = magnitude / 300f;
                    base.StartCoroutine(this.BossListen(component, time));
                }
            }
        }
    }

    private IEnumerator BossListen(UIBOSS boss, float time)
    {
        yield return new WaitForSeconds(time);
        boss.FindAttack();
        yield break;
    }

    /// <summary>
    /// Shows a "+1" style coin label after 0.1 s and plays the coin sound.
    /// </summary>
    public void GetGold()
    {
        base.StartCoroutine(this.GetGold0(0.1f));
    }

    private IEnumerator GetGold0(float time)
    {
        yield return new WaitForSeconds(time);
        GameObject obj = UnityEngine.Object.Instantiate<GameObject>(this.label.gameObject);
        obj.transform.parent = this.label.transform.parent;
        obj.transform.position = this.label.transform.position;
        obj.transform.localScale = Vector3.one;
        UILabel label0 = obj.GetComponent<UILabel>();
        if (label0 != null)
        {
            // "[b]" is NGUI's bold markup, and "1" replaces the XXX placeholder in TEXT15.
            label0.text = "[b]" + HRLanguageManager.GetTextByKey("TEXT15").Replace("XXX", "1");
        }
        TweenPosition tween = obj.AddComponent<TweenPosition>();
        if (tween != null)
        {
            tween.from = obj.transform.localPosition;
            tween.to = obj.transform.localPosition + new Vector3(0f, 50f, 0);
            tween.ResetToBeginning();
            tween.duration = 0.5f;
            tween.enabled = true;
            tween.Play(true);
            // The label is destroyed after 0.5 s, matching the 50-unit rise duration.
            UnityEngine.Object.Destroy(obj, 0.5f);
        }
        HRMusicManager.GetInstance().PlayVoice("Coin");
        yield break;
    }
}
