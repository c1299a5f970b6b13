/*
 * Drives one fired weapon from launch to impact. Init sets the sprite, flight state and travel
 * effect per weapon id, Update moves the parent each frame until its range, and trigger hits go
 * through OnTriggerEnter0, which skips the owner, allies and scenery and reports damage with
 * ServerManage.Attack. For 3007 and 3003, CreatBoom attaches a BoomEffect that later calls
 * BoomReturn by SendMessage; BoomReturn feeds each caught object back into OnTriggerEnter0 with
 * boom0 set, so those objects take the damage path. OnTheWall drops weapon 3005 as a pickup and
 * KickDefence throws off struck armor.
 */
using UnityEngine;
using PublicXml;
public class Bullet : MonoBehaviour
{
    public int Attackid;
    public Weapon m_Weapon = new Weapon();
    public PublicPerson person;
    public float Speed;
    public float distance;
    public UISprite sprite;
    /// <summary>
    /// Update only moves and spins the projectile while this is true.
    /// </summary>
    bool shot = false;
    Rigidbody body;
    /// <summary>
    /// Parent's local position at launch; the flight range is measured from it.
    /// </summary>
    Vector3 start;
    /// <summary>
    /// Cleared after a hit so later triggers are ignored, except for 3005 and 3001, which set it
    /// back and keep hitting.
    /// </summary>
    public bool CanAttack;
    /// <summary>
    /// Travel effect kept for 3007 and 3001 so it can be destroyed when the projectile explodes or
    /// hits a wall.
    /// </summary>
    GameObject boom00;
    Vector3 pos;
    /// <summary>
    /// Set once CreatBoom runs; for 3007 and 3003 it switches OnTriggerEnter0 from starting the
    /// explosion to dealing damage.
    /// </summary>
    bool boom0 = false;
    BoomEffect boom;
    /// <summary>
    /// Reads the parent's position and m_Weapon, so both must be set before this call.
    /// </summary>
    public void Init()
    {
        CanAttack = true;
        start = transform.parent.localPosition;
        transform.GetComponent<BoxCollider>().isTrigger = true;
        sprite = GetComponentInChildren<UISprite>();
        shot = true;
        sprite.spriteName = m_Weapon.picture0;
        Vector3 p = transform.parent.localPosition - start;
        Vector3 a = new Vector3(1, 0, 0);
        float angle = getRotateAngle(a.x, a.y, p.x, p.y);
        sprite.transform.localEulerAngles = new Vector3(0, 0, angle);
        sprite.width = m_Weapon.width;
        sprite.height = m_Weapon.Height;
        sprite.depth = sprite.depth - 1;
        // Offsets the collider child by half the weapon's domain, e.g. domain 100 puts it 50 units
        // ahead of the parent.
        transform.localPosition = new Vector3(m_Weapon.domain / 2, 0, 0);
        if (m_Weapon.weaponType == 1)
        {
            transform.localPosition = new Vector3(m_Weapon.domain / 2, 0, 0);
            if (m_Weapon.weaponid == 3004)
            {
                int x = NGUITools.RandomRange(0, 20);
                int y = NGUITools.RandomRange(0, 20);
				x = 20;
				y = 20;
                // With x and y both 20 the offsets are (20-20)/100 = 0, so pos is (0,0,0).
                pos = new Vector3((x - 20) / 100f, (y - 20) / 100f, 0);
            }
        }
        if (m_Weapon.weaponid == 3005)
        {
            SceneManage.GetInstance().PlayEffect(m_Weapon.weaponid, sprite.transform.parent.gameObject, 0, 1, "drill", 1.5f, 10, new Vector3(50, 0, 0));
        }
        else if (m_Weapon.weaponid == 3007)
        {
            // 3007 and 3001 show only their effect; the sprite is hidden here and again each frame
            // in Update.
            boom00 = SceneManage.GetInstance().PlayEffect(m_Weapon.weaponid, sprite.transform.parent.gameObject, 0, 1, string.Empty, 1, 10, new Vector3(0, 0, 0));
            sprite.enabled = false;
        }
        else if (m_Weapon.weaponid == 3001)
        {
            boom00 = SceneManage.GetInstance().PlayEffect(m_Weapon.weaponid, sprite.transform.parent.gameObject, 0, 1, "magicball", 1, 10, new Vector3(0, 0, 0));
			sprite.enabled = false;
        }
    }
    /// <summary>
    /// Signed angle in degrees from (x1,y1) to (x2,y2), with the 2D cross product as the sine part
    /// and the dot product as the cosine part; e.g. (1,0) to (0,1) gives atan2(1,0) = 90, and (1,0)
    /// to (0,-1) gives -90.
    /// </summary>
    private float getRotateAngle(float x1, float y1, float x2, float y2)
    {
        float flag = x1 * y2 - x2 * y1;
        float p = x1 * x2 + y1 * y2;
        return Mathf.Atan2(flag, p) * Mathf.Rad2Deg;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (shot)
        {
            // Moves Speed units per frame along local right plus pos; the step is not scaled by
            // frame time.
            transform.parent.Translate((Vector3.right + pos) * Speed);
            sprite.enabled = true;
            if (m_Weapon.weaponid == 3007 || m_Weapon.weaponid == 3001)
            {
                sprite.enabled = false;
            }
            // The range includes the half-domain offset from Init, e.g. distance 500 and domain
            // 100 end the flight 550 units from start.
            if ((transform.parent.localPosition - start).magnitude >= distance + m_Weapon.domain / 2)
            {
                // At range 3007 and 3003 explode; 3005 first drops a pickup, 3001 lingers one
                // second, and the rest are removed at once.
                if (m_Weapon.weaponid != 3007 && m_Weapon.weaponid != 3003)
                {
                    if (m_Weapon.weaponid == 3005)
                    {
                        OnTheWall();
                    }
                    if (m_Weapon.weaponid == 3001)
                    {
                        GameObject.Destroy(transform.parent.gameObject, 1f);
                    }
                    else
                        GameObject.Destroy(transform.parent.gameObject);

                }
                else
                {
                    CreatBoom();
                }
            }
            // Spin per frame: 30 degrees for hammer and biao sprites, 5 for 3007, 45 for 3009.
            if (sprite.spriteName == "hammer" || sprite.spriteName == "biao")
            {
                transform.localEulerAngles -= new Vector3(0, 0, 30);
            }
            if (m_Weapon.weaponid == 3007)
            {
                transform.localEulerAngles -= new Vector3(0, 0, 5);
            }
            else if (m_Weapon.weaponid == 3009)
            {
                transform.localEulerAngles -= new Vector3(0, 0, 45);
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        OnTriggerEnter0(other.gameObject);
    }

    /// <summary>
    /// Shared by physics triggers and by BoomReturn, which passes in objects caught by the blast.
    /// </summary>
    void OnTriggerEnter0(GameObject other)
    {
        if (other.gameObject == null)
            return;
        if (person == null)
            return;
        // && binds tighter than ||, so this returns in three cases: a non-area weapon touching its
        // owner, a non-area weapon whose CanAttack is off, or 3007 touching its owner before it
        // explodes. 3003 never returns here, and 3007 can hit its owner once boom0 is set.
        if (
            m_Weapon.weaponid != 3007 &&
            m_Weapon.weaponid != 3003 &&
            other.gameObject.name == person.gameObject.name ||
                (m_Weapon.weaponid != 3007 && m_Weapon.weaponid != 3003 && !CanAttack) ||
            (m_Weapon.weaponid == 3007 && m_Weapon.weaponid != 3003 && !boom0 && other.gameObject.name == person.gameObject.name))
        {
            return;
        }
        // Skips its own name, objects named Light or containing WalkPatrolNext, and anything
        // carrying a BoomEffect.
        if (other.gameObject.name == gameObject.name ||
             other.gameObject.name == "Light" ||
             other.gameObject.name.Contains("WalkPatrolNext") ||
            other.GetComponent<BoomEffect>() != null) { return; }

		if (other.gameObject.name.Contains("Wall"))
		{
			// The collider goes off first so further triggers do not run this branch again while
			// the projectile is removed or explodes.
			GetComponent<BoxCollider>().enabled = false;
			if (m_Weapon.weaponid != 3007 && m_Weapon.weaponid != 3003)
			{
				if (m_Weapon.weaponid == 3005)
				{
					OnTheWall();
				}
				if (m_Weapon.weaponid == 3001)
				{
					CreatBoom();
					GameObject.Destroy(transform.parent.gameObject, 1f);

					// CreatBoom sets shot back to true for 3001, so it is cleared after that call
					// to stop the flight.
					shot = false;
					if (boom00 != null)
						GameObject.Destroy(boom00);
				}
				else
				{
					GameObject.Destroy(transform.parent.gameObject);
				}

			}
			else if (!boom0)
			{
				CreatBoom();
			}
			return;
		}
        PublicPerson enemy = null;
        // Objects named with LightRole carry their PublicPerson two levels up.
        if (other.gameObject.name.Contains("LightRole"))
        {
            enemy = other.transform.parent.parent.GetComponent<PublicPerson>();
        }
        else
        {
            enemy = other.GetComponent<PublicPerson>();
        }
        // Anything without a PublicPerson is treated like a wall, except that 3001 keeps flying
        // through it and the collider stays on.
        if (enemy == null)
        {
            if (m_Weapon.weaponid != 3007 && m_Weapon.weaponid != 3003)
            {
                if (m_Weapon.weaponid == 3005)
                {
                    OnTheWall();
                }
                if (m_Weapon.weaponid == 3001)
                {

                }
                else
                    GameObject.Destroy(transform.parent.gameObject);
            }
            else if (!boom0)
            {
                CreatBoom();
            }
            return;
        }
        UIBOSS nBOSS = other.GetComponent<UIBOSS>();
        if (nBOSS != null)
        {
            if (nBOSS.NPC)
            {
                return;
            }
        }
        if (m_Weapon.weaponid != 3007)
        {
            // Except for 3007, a matching id or CombatLay marks an ally, so there is no damage.
            if (person.id == enemy.id || person.CombatLay == enemy.CombatLay)
            {
                return;
            }
        }
        if (enemy != null)
        {
            if (m_Weapon.weaponid == 3005||m_Weapon.weaponid==3000)
            {
                // A boss that is not stunned gets stunned instead of damaged: vertigoTime becomes
                // frequency*3 + 0.1, e.g. frequency 0.5 gives 1.6. 3000 is then spent through
                // CanAttack, while 3005 keeps it and can damage on a later trigger while the stun
                // lasts.
                if (nBOSS != null&&nBOSS.vertigoTime<=0)
                {
                    CanAttack = false;
                    if (m_Weapon.weaponid == 3005)
                    {
                        CanAttack = true;
                    }
                    nBOSS.vertigoTime = m_Weapon.frequency*3 + 0.1f;
                    return;

                }
            }
            if ((nBOSS!=null&&nBOSS.vertigoTime > 0)||(m_Weapon.weaponid!=3000||nBOSS==null))
            {
                // Non-area weapons always take the damage path; 3007 and 3003 take it only after
                // boom0 is set, and until then the hit starts the explosion.
                if (m_Weapon.weaponid != 3007 && m_Weapon.weaponid != 3003 || boom0)
                {
                    // After the hit, 3005 and 3001 can still hit others, 3001 also bursts, and
                    // other non-3007 weapons vanish after 0.2 seconds.
                    CanAttack = false;
                    if (m_Weapon.weaponid != 3007)
                    {
                        if (m_Weapon.weaponid == 3005)
                        {
                            CanAttack = true;
                        }
                        else if (m_Weapon.weaponid == 3001)
                        {
                            CanAttack = true;
                            CreatBoom();
                        }
                        else
                        {
                            GameObject.Destroy(transform.parent.gameObject, 0.2f);
                        }
                    }
                    if (nBOSS != null)
                    {
                        nBOSS.FindAttack();
                    }
                    // valueA above 1 knocks a piece of armor off; any value above 0 plays the
                    // armor sound.
                    if (enemy.valueA > 1)
                    {
                        KickDefence(enemy);
                    }
                    if (enemy.valueA > 0)
                        HRMusicManager.GetInstance().PlayVoice("ArmorBroke");
                    ServerManage.Attack(person.id, m_Weapon.weaponid, enemy.id);
                }
                else
                {
                    CreatBoom();
                }

            }
        }
    }

    /// <summary>
    /// For 3007 and 3003 the collider goes off, and a BoomEffect on the sprite's object scans
    /// radius 200 or 300 and then calls BoomReturn here. 3001 instead plays a one-shot bomb effect
    /// and keeps flying.
    /// </summary>
    void CreatBoom()
    {
        if (boom00 != null && m_Weapon.weaponid != 3001)
        {
            GameObject.Destroy(boom00);
        }
        // Must be set before BoomReturn feeds caught objects to OnTriggerEnter0, so those calls
        // deal damage instead of exploding again.
        boom0 = true;
        if (m_Weapon.weaponid == 3007 || m_Weapon.weaponid == 3003)
        {
            GetComponent<BoxCollider>().enabled = false;
            GetComponent<BoxCollider>().isTrigger = false;
        }
        sprite.enabled = false;
        shot = false;

        boom = sprite.gameObject.AddComponent<BoomEffect>();
        if (m_Weapon.weaponid == 3007)
        {
            boom.Boom(transform.parent.position, 200, gameObject, "BoomReturn");
            HRMusicManager.GetInstance().PlayVoice(ServerManage.UpString(m_Weapon.picture + "Attack"));
        }
        else if (m_Weapon.weaponid == 3003)
        {
			HRMusicManager.GetInstance().PlayVoice("thunderstorm");
            boom.Boom(transform.parent.position, 300, gameObject, "BoomReturn");
        }
        else if (m_Weapon.weaponid == 3001)
        {
            shot = true;
			HRMusicManager.GetInstance().PlayVoice("BombAttack");
            SceneManage.GetInstance().PlayEffect(m_Weapon.weaponid, sprite.transform.gameObject, 0, 12, "bomb", 1, 20, new Vector3(0, 0, 0), JALTENORSpriteAnimation.LOOPTYPE.Once, 1);
            sprite.enabled = false;
        }
    }
    /// <summary>
    /// The BoomEffect calls this by name once its scan ends; after the caught objects are handled,
    /// the blast effect plays and the projectile is removed after one second.
    /// </summary>
    void BoomReturn()
    {
        if (boom != null)
        {
            for (int a = 0; a < boom.listBoomTriger.Count; a++)
            {
                Debug.Log("炸到了第" + a + "个 = " + boom.listBoomTriger[a].name);
                OnTriggerEnter0(boom.listBoomTriger[a]);
            }
        }
        if (m_Weapon.weaponid == 3007)
        {
            SceneManage.GetInstance().PlayEffect(m_Weapon.weaponid, sprite.transform.parent.gameObject, 0, 12, "bomb", 3f, 20, new Vector3(0, 0, 0), JALTENORSpriteAnimation.LOOPTYPE.Once);
        }
        else if (m_Weapon.weaponid == 3003)
        {
            SceneManage.GetInstance().PlayEffect(m_Weapon.weaponid, sprite.transform.parent.gameObject, 0, 7, "hammer", 2, 20, new Vector3(0, 0, 0));
            sprite.enabled = false;
        }
        GameObject.Destroy(transform.parent.gameObject, 1f);
    }

    /// <summary>
    /// Turns the projectile into a pickup by cloning the scene's m_Weapon template at the current
    /// position with z set to 0. The template needs children named Box and Sprite, or box and
    /// sprite stay null. The box is 1.5 times the sprite size and 100 deep, centred at z -50, and
    /// the SelfWeapon gets a new prop id, the weapon's durable as value and its weapon id as model.
    /// </summary>
    void OnTheWall()
    {
        GameObject obj = null;
        SceneManage sceneManager = transform.GetComponentInParent<SceneManage>();
        obj = sceneManager.m_Weapon;
        var g = GameObject.Instantiate(obj) as GameObject;
        g.SetActive(true);
        g.transform.parent = obj.transform.parent;
        g.transform.localScale = Vector3.one;
        g.transform.transform.position = transform.position;
        g.transform.transform.localPosition = new Vector3(g.transform.transform.localPosition.x, g.transform.transform.localPosition.y, 0);
        g.transform.transform.localEulerAngles = Vector3.zero;

        BoxCollider box = null;
        UISprite sprite = null;
        Transform[] trs = g.transform.GetComponentsInChildren<Transform>();
        foreach (var tr in trs)
        {
            if (tr.name == "Box")
            {
                box = tr.gameObject.GetComponent<BoxCollider>();
            }
            else if (tr.name == "Sprite")
            {
                sprite = tr.gameObject.GetComponent<UISprite>();
            }
        }
        box.isTrigger = true;
        sprite.spriteName = m_Weapon.picture;
        sprite.MakePixelPerfect();
        sprite.transform.localEulerAngles = transform.parent.localEulerAngles;
        sprite.depth = 8;
        box.size = new Vector3(sprite.width * 1.5f, sprite.height * 1.5f, 100);
        box.center = new Vector3(0, 0, -50);
        g.name = "Weapon";
        SelfWeapon weapon = g.AddComponent<SelfWeapon>();
        prop p = new prop();
        p.ID = PropUtil.GetInstance().getPropID();
        p.vlaue = m_Weapon.durable;
        p.modelID = m_Weapon.weaponid;
        weapon.InitData(p);
        shot = false;
    }
    /// <summary>
    /// Throws off a piece of the enemy's armor using the same template, placed at the enemy's
    /// m_DefSprite. It stays at scale zero until the sprite is set up, then takes that sprite's
    /// scale, and its Kick carries valueA - 1 with the armor id and picture.
    /// </summary>
    void KickDefence(PublicPerson person0)
    {
        GameObject obj = null;
        SceneManage sceneManager = transform.GetComponentInParent<SceneManage>();
        obj = sceneManager.m_Weapon;
        var g = GameObject.Instantiate(obj) as GameObject;
        g.SetActive(true);
        g.transform.parent = obj.transform.parent;
        g.transform.localScale = Vector3.zero;
        g.transform.position = person0.m_DefSprite.transform.position;
        g.transform.transform.localPosition = new Vector3(g.transform.transform.localPosition.x, g.transform.transform.localPosition.y, 0);
        g.transform.transform.localEulerAngles = transform.parent.localEulerAngles;
        BoxCollider box = null;
        UISprite sprite = null;
        Transform[] trs = g.transform.GetComponentsInChildren<Transform>();
        foreach (var tr in trs)
        {
            if (tr.name == "Box")
            {
                box = tr.gameObject.GetComponent<BoxCollider>();
            }
            else if (tr.name == "Sprite")
            {
                sprite = tr.gameObject.GetComponent<UISprite>();
            }
        }
        box.isTrigger = true;
        box.transform.localPosition = Vector3.zero;
        sprite.spriteName = person0.m_Armor.picture;
        sprite.MakePixelPerfect();
        sprite.transform.localEulerAngles = -transform.parent.localEulerAngles;
        sprite.depth = 30;
        g.transform.localScale = person0.m_DefSprite.transform.localScale;
        box.size = new Vector3(sprite.width * 1.5f, sprite.height * 1.5f, 100);
        box.center = new Vector3(0, 0, -50);
        g.name = "Fly";
        // The kick follows the bullet's z rotation, but when 3007 hits its own owner it is turned
        // 180 degrees, e.g. rotation 30 gives 210.
        if (m_Weapon.weaponid == 3007 && person.id == person0.id)
        {
            Kick kic = box.gameObject.AddComponent<Kick>();
            kic.value = person0.valueA - 1;
            kic.modelID = person0.m_Armor.armorid;
            kic.picture = person0.m_Armor.picture;
            kic.KcikOnTheWall(180 + transform.parent.localEulerAngles.z, g.transform.localScale);
        }
        else
        {
            Kick kic = box.gameObject.AddComponent<Kick>();
            kic.modelID = person0.m_Armor.armorid;
            kic.value = person0.valueA - 1;
            kic.picture = person0.m_Armor.picture;
            kic.KcikOnTheWall(transform.parent.localEulerAngles.z, g.transform.localScale);
        }
    }
}
