/*
 * Moves a projectile effect in a straight line along the angle in m_EControl.rotate. init sets up
 * the sprite, the direction, a trigger box and a two-frame animation. play starts the motion,
 * which moves the parent 20 units each frame. Hitting a Wall-named collider destroys the effect.
 * Hitting a matching PublicPerson sends an attack to the server and plays hit feedback.
 */
using System.Collections.Generic;
using UnityEngine;

public class Effect1000 : MonoBehaviour
{
    public EControl m_EControl;
    bool isShow = false;
    float mPx;
    int Eid = 1000;
    UISprite ESprite;
    string imgname = "magicball00";
    /// <summary>
    /// Unit direction derived from `rotate` degrees. For example, rotate 0 gives (1,0,0) and rotate
    /// 90 gives roughly (0,1,0).
    /// </summary>
    Vector3 SpeedVec = new Vector3(0, 0, 0);
    float speed = 20;
    public void init(float px)
    {
        mPx = px;
        // The no-argument init reads mPx, so the value must be stored before the call; called
        // directly, the offset is 0.
        init();
    }
    public void init()
    {
        ESprite = gameObject.GetComponentInChildren<UISprite>();
        if (ESprite != null)
        {
            ESprite.spriteName = imgname;
            ESprite.MakePixelPerfect();
            ESprite.gameObject.transform.localEulerAngles = new Vector3(0, 0, m_EControl.rotate);
        }
        float vecY = Mathf.Sin(m_EControl.rotate * (Mathf.PI / 180));
        float vecX = Mathf.Cos(m_EControl.rotate * (Mathf.PI / 180));
        SpeedVec = new Vector3(vecX, vecY, 0);
        // Pushes the sprite mPx units forward along the travel direction, ahead of its parent.
        ESprite.gameObject.transform.localPosition += SpeedVec * mPx;
        transform.parent.localPosition = new Vector3(transform.parent.localPosition.x, transform.parent.localPosition.y, -100);


        BoxCollider box = gameObject.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(50, 50, 5);
        JALTENORSpriteAnimation pUIS = gameObject.AddComponent<JALTENORSpriteAnimation>();
        pUIS.LoopType = JALTENORSpriteAnimation.LOOPTYPE.Loop;
        pUIS.FPS = 10;
        List<string> li = new List<string>();
        li.Add("magicball00");
        li.Add("magicball01");
        pUIS.mSpriteNames = li;

    }
    public void play()
    {
        isShow = true;
    }
    void Update()
    {
        if (isShow)
        {
            // Per-frame step, not scaled by deltaTime, so speed depends on frame rate.
            gameObject.transform.parent.localPosition += SpeedVec * speed;
        }
    }
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name.Contains("Wall"))
        {
            GetComponent<BoxCollider>().enabled = false;
            // The parent is destroyed, but the person check below still runs in this same call.
            Destroy(transform.parent.gameObject);
        }
        if (other.gameObject.GetComponent<PublicPerson>() != null)
        {
            PublicPerson person = other.gameObject.GetComponent<PublicPerson>();
            // EffectType 0 hits any person; otherwise only persons whose CombatLay equals it.
            if (person != null && (person.CombatLay == m_EControl.EffectType || m_EControl.EffectType == 0))
            {
                // Persons with valueA above 1 are knocked back along the projectile's direction
                // before the attack is sent.
                if (person.valueA > 1)
                {
                    SceneManage.GetInstance().KickDefence(person, SpeedVec);
                }
                ServerManage.Attack2(1, person.id, true);
                person.PlayBoom();
                AudioSource a = HRMusicManager.GetInstance().BundSound(other.gameObject, "BombAttack", false);
                a.Play();
            }
        }
    }
}
