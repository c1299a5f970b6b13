/*
 * Places a blinking spider trap. Every time a matching PublicPerson enters it, a web effect
 * (Effect10020) is spawned at the trap's parent position and given the same EControl. The trap
 * itself stays active, so repeated entries spawn repeated webs.
 */
using UnityEngine;

public class Effect1002 : MonoBehaviour
{

    public EControl m_EControl;
    int Eid = 1002;
    UISprite ESprite;
    string imgname = "spider001";
    public void init()
    {
        ESprite = gameObject.GetComponentInChildren<UISprite>();
        if (ESprite != null)
        {
            ESprite.spriteName = imgname;
            ESprite.depth = 6;
            ESprite.MakePixelPerfect();
        }

        BoxCollider box = gameObject.AddComponent<BoxCollider>();
        box.isTrigger = true;
        // The 60 x 60 trigger matches the web's box size.
        box.size = new Vector3(60, 60, 5);

    }
    public void play()
    {
        // The trap only times out when both keepTime and IntervalTime are positive; otherwise it
        // never hides itself.
        if (m_EControl.keepTime > 0 && m_EControl.IntervalTime > 0)
        {
            Invoke("TimeOut", m_EControl.keepTime);
        }
        TweenAlpha tA = gameObject.AddComponent<TweenAlpha>();
        tA.from = 0;
        tA.to = 1;
        tA.duration = 0.5f;
        // Fades 0 to 1 and back every 0.5 s for as long as the object exists.
        tA.style = UITweener.Style.PingPong;
        tA.Play();

    }
    public void TimeOut()
    {
        gameObject.GetComponent<UISprite>().enabled = false;
        gameObject.GetComponent<BoxCollider>().enabled = false;
    }

    void Update()
    {

    }
    void OnTriggerEnter(Collider other)
    {
        PublicPerson person = other.gameObject.GetComponent<PublicPerson>();
        if (person != null)
        {
            if (person.CombatLay == m_EControl.EffectType || m_EControl.EffectType == 0)
            {
                GameObject g = SceneManage.GetInstance().m_Effect;
                // Clones the scene's shared effect template and parents it beside this trap's own
                // parent, under the grandparent.
                GameObject ga = (GameObject)Instantiate(g);
                ga.SetActive(true);
                ga.transform.parent = gameObject.transform.parent.parent;
                ga.transform.localPosition = gameObject.transform.localPosition;
                ga.transform.localScale = Vector3.one;
                ga.name = "Effect_10020";
                GameObject gObj = ga.GetComponentInChildren<UISprite>().gameObject;
                // The web component goes on the clone's sprite object, and the trap's EControl is
                // handed over before init and play.
                Effect10020 e1 = gObj.AddComponent<Effect10020>();
                e1.m_EControl = m_EControl;
                e1.init();
                // Z is forced to 0; x and y come from the trap's parent.
                e1.setPos(new Vector3(gameObject.transform.parent.localPosition.x, gameObject.transform.parent.localPosition.y, 0));
                e1.play();
            }
        }
    }
}
