/*
 * Fires an arc-shaped projectile that flies straight along m_EControl.rotate. Setup and movement
 * follow the same pattern as the magic ball effect, but this one uses the role's atlas and a 100 x
 * 20 trigger. A Wall-named collider destroys it. A matching PublicPerson is knocked back when
 * valueA is above 1 and always has an attack sent, with no sound or hit effect.
 */
using UnityEngine;

public class Effect1006 : MonoBehaviour
{
    public EControl m_EControl;
    bool isShow = false;
    float mPx;
    int Eid = 1006;
    UISprite ESprite;
    string imgname = "";
    Vector3 SpeedVec = new Vector3(0, 0, 0);
    float speed = 20;
    public void init(float px)
    {
        mPx = px;
        init();
    }
    public void init()
    {
        ESprite = gameObject.GetComponentInChildren<UISprite>();
        if (ESprite != null)
        {
            // Borrows the atlas from the scene's role sprite, so that atlas must be set up before
            // init.
            ESprite.atlas = SceneManage.GetInstance().m_UIRole.sprite.atlas;
            ESprite.spriteName = "arc";
            ESprite.MakePixelPerfect();
            ESprite.gameObject.transform.localEulerAngles = new Vector3(0, 0, m_EControl.rotate);

        }
        // The parent is pushed to z = -100 before the direction is computed; the order does not
        // affect the x and y result.
        transform.parent.localPosition = new Vector3(transform.parent.localPosition.x, transform.parent.localPosition.y, -100);
        float vecY = Mathf.Sin(m_EControl.rotate * (Mathf.PI / 180));
        float vecX = Mathf.Cos(m_EControl.rotate * (Mathf.PI / 180));
        SpeedVec = new Vector3(vecX, vecY, 0);
        // Uses mPx, which init(px) sets first; it defaults to 0.
        ESprite.gameObject.transform.localPosition += SpeedVec * mPx;

        BoxCollider box = gameObject.AddComponent<BoxCollider>();
        box.isTrigger = true;
        // The box is 100 wide and 20 high in the object's local axes.
        box.size = new Vector3(100, 20, 5);
    }
    public void play()
    {
        isShow = true;
    }
    void Update()
    {
        if (isShow)
        {
            // Fixed 20-unit step per frame while play has been called.
            gameObject.transform.parent.localPosition += SpeedVec * speed;
        }
    }
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name.Contains("Wall"))
        {
            GetComponent<BoxCollider>().enabled = false;
            // The destroy takes effect at the end of the frame, so the person check below still
            // runs.
            Destroy(transform.parent.gameObject);
        }
        PublicPerson person = other.gameObject.GetComponent<PublicPerson>();
        if (person != null)
        {
            if (person.CombatLay == m_EControl.EffectType || m_EControl.EffectType == 0)
            {
                // Knockback follows the projectile's direction.
                if (person.valueA > 1)
                {
                    SceneManage.GetInstance().KickDefence(person, SpeedVec);
                }
                ServerManage.Attack2(1, person.id, true);
            }
        }
    }
}
