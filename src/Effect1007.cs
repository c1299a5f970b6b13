/*
 * Two trigger-driven combat effects: a projectile that flies in a straight line and a mine that
 * becomes an area blast. EffectorControl attaches each one to a sprite object, assigns m_EControl,
 * and then calls init. For the projectile it also calls play. The projectile moves its parent
 * every frame in the direction given by the control's rotation, and it hits or pushes back
 * qualifying targets it touches. The mine waits until a qualifying target touches its small
 * trigger, then grows a wide blast trigger, plays an animation and a sound, and hits targets
 * entering that area until it is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class Effect1007:MonoBehaviour {

    public EControl m_EControl;

    int Eid = 1007;

    bool isShow;

    UISprite ESprite;

    string imgname = string.Empty;

    /// <summary>
    /// Unit direction of travel, set by init from m_EControl.rotate; both the per-frame movement
    /// and the knockback use it.
    /// </summary>
    Vector3 SpeedVec = new Vector3(0,0,0);

    /// <summary>
    /// Distance moved per frame, not scaled by frame time, so real speed follows the frame rate: at
    /// 60 frames per second that is 2400 units per second.
    /// </summary>
    float speed = 40;

    /// <summary>
    /// Start offset along the travel direction, stored by init(px) before init() runs, so the shot
    /// appears ahead of the emitter.
    /// </summary>
    float mPx;

    public void init(float px)
    {
        mPx = px;
        init();
    }
    public void init() {

        ESprite = gameObject.GetComponentInChildren<UISprite>();

        if (ESprite!=null) {

            // Uses the role sprite's atlas, which is where "bullet1" is looked up.
            ESprite.atlas = SceneManage.GetInstance().m_UIRole.sprite.atlas;

            ESprite.spriteName = "bullet1";

            ESprite.MakePixelPerfect();

            ESprite.gameObject.transform.localEulerAngles = new Vector3(0, 0, m_EControl.rotate);
        }

        // Turns the rotation in degrees into a unit vector: rotate 90 gives about (0, 1, 0) and
        // rotate 180 gives about (-1, 0, 0).
        float sin1 = Mathf.Sin(m_EControl.rotate * Mathf.Deg2Rad);

        float cos1 = Mathf.Cos(m_EControl.rotate * Mathf.Deg2Rad);

        SpeedVec = new Vector3(cos1, sin1,0);

        transform.parent.localPosition = new Vector3(transform.parent.localPosition.x, transform.parent.localPosition.y, -100);

        ESprite.gameObject.transform.localPosition += SpeedVec * mPx;

        // This trigger box is what makes OnTriggerEnter fire for the shot; it is 20 by 20 units in
        // the plane.
        BoxCollider box0 = gameObject.AddComponent<BoxCollider>();
        box0.isTrigger = true;
        box0.size = new Vector3(20, 20, 5);

    }

    public void play() {

        isShow = true;
    }
	
	// Update is called once per frame
	void Update () {
        if (isShow)
        {

            // Moves the parent rather than the sprite, so the offset applied in init stays fixed
            // relative to it.
            gameObject.transform.parent.localPosition += SpeedVec * speed;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // A collider whose name contains "Wall" ends the shot by destroying the parent, but the
        // rest of this call still runs, so a wall that is also a person is still hit.
        if (other.gameObject.name.Contains("Wall"))
        {
            GetComponent<BoxCollider>().enabled = false;

            Destroy(transform.parent.gameObject);

        }

        PublicPerson pp0 = other.gameObject.GetComponent<PublicPerson>();

        if (pp0!=null)
        {

            // A target counts when its CombatLay equals the control's EffectType, or always when
            // EffectType is 0.
            if (pp0.CombatLay == m_EControl.EffectType || m_EControl.EffectType == 0)
            {

                // Only targets with valueA above 1 are pushed back along the shot's direction;
                // Attack2 is sent in either case.
                if (pp0.valueA > 1)
                {

                    SceneManage.GetInstance().KickDefence(pp0, SpeedVec);
                }
                
                ServerManage.Attack2(1, pp0.id, true);
               
            }



        }
    }

}

 public class Effect1008 : MonoBehaviour
{

    public EControl m_EControl;

    int Eid = 1008;

    string imgname = "mine";

    bool isShow;

    UISprite ESprite;

    //攻击投射物
    BoxCollider box0;

    public void init()
    {

        ESprite = gameObject.GetComponentInChildren<UISprite>();

        if (ESprite!=null)
        {

            ESprite.spriteName = imgname;

            ESprite.MakePixelPerfect();
         
        }

        //攻击投射
        box0 = gameObject.AddComponent<BoxCollider>();
        box0.isTrigger = true;
        box0.size = new Vector3(50, 50, 5);
    }

    /// <summary>
    /// isboom becomes true after the first qualifying contact, which switches OnTriggerEnter from
    /// arming the blast to hitting targets.
    /// </summary>
    bool isEffect, isboom;

    public void play() {

        // Keeps the blast to a single run even when play is reached from both the controller and
        // OnTriggerEnter.
        if (isShow)
        {
            return;
        }

        isShow = true;

        // A 250 by 250 trigger replaces the 50 by 50 arming box, so targets entering this wider
        // area are hit.
        BoxCollider box1 = gameObject.AddComponent<BoxCollider>();

        box0.enabled = false;

        box1.isTrigger = true;

        box1.size = new Vector3(250, 250, 5);

        AudioSource sound = HRMusicManager.GetInstance().BundSound2(gameObject, "BombAttack");

        sound.Play();

        JALTENORSpriteAnimation PA = gameObject.AddComponent<JALTENORSpriteAnimation>();
        PA.FPS = 20;
        List<string> list = new List<string>();
        list.Add("bomb00");
        list.Add("bomb01");
        list.Add("bomb02");
        list.Add("bomb03");
        list.Add("bomb04");
        list.Add("bomb05");
        list.Add("bomb06");
        list.Add("bomb07");
        list.Add("bomb08");
        list.Add("bomb09");
        list.Add("bomb10");
        list.Add("bomb11");
        list.Add("bomb12");
        PA.mSpriteNames = list;
        PA.LoopType = JALTENORSpriteAnimation.LOOPTYPE.Once;
        PA.Size = 3;

        // 13 frames at 20 FPS last 13 / 20 = 0.65 s, the same time after which the blast box is
        // removed; the parent is destroyed one second after that.
        Destroy(box1, 0.65f);

        Destroy(transform.parent.gameObject,1.65f);

    
    }

    void Update()
    {

    }

    void OnTriggerEnter(Collider other)
    {


        if (other.gameObject.name=="Role")
        {



        }

        PublicPerson pp0 = other.gameObject.GetComponent<PublicPerson>();

        if (pp0!=null)
        {

            if (pp0.CombatLay == m_EControl.EffectType || m_EControl.EffectType == 0)
            {

                if (isboom)
                {

                    // The push direction is the target's local position minus the grandparent's
                    // local position.
                    Vector3 pos = pp0.transform.localPosition - transform.parent.parent.localPosition;

                    if (pp0.valueA > 1)
                    {

                        SceneManage.GetInstance().KickDefence(pp0, pos);
                    }

                    ServerManage.Attack2(1, pp0.id, true);

                }
                else {

                    // The first qualifying contact only arms the blast; this contact itself sends
                    // no Attack2.
                    play();

                    isboom = true;
                }
                     

            }

        }
    }

}
