/*
 * Lays an ice patch that freezes matching PublicPersons when they enter. A frozen person stays
 * frozen after leaving until TimeOut unfreezes everyone recorded. play schedules TimeOut a fixed 3
 * seconds later, whatever keepTime is, and starts a sound. TimeOut then hides the patch and
 * disables its trigger.
 */
using System.Collections.Generic;
using UnityEngine;

public class Effect1003 : MonoBehaviour
{
    public EControl m_EControl;
    bool isShow = false;
    int Eid = 1003;
    UISprite ESprite;
    string imgname = "ice0001";
    bool isCool = false;
    /// <summary>
    /// One entry per person id. It is cleared only in TimeOut, and nothing removes a person when
    /// they leave.
    /// </summary>
    public Dictionary<int, PublicPerson> DicPublicPersont = new Dictionary<int, PublicPerson>();
    public void init()
    {
        ESprite = gameObject.GetComponentInChildren<UISprite>();
        if (ESprite != null)
        {
            ESprite.spriteName = imgname;
            ESprite.MakePixelPerfect();
        }

        BoxCollider box = gameObject.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = new Vector3(50, 50, 5);

        JALTENORSpriteAnimation pUIS = gameObject.AddComponent<JALTENORSpriteAnimation>();
        pUIS.LoopType = JALTENORSpriteAnimation.LOOPTYPE.Loop;
        pUIS.FPS = 10;
        List<string> li = new List<string>();
        li.Add("ice0001");
        li.Add("ice0002");
        li.Add("ice0003");
        li.Add("ice0004");
        li.Add("ice0005");
        pUIS.mSpriteNames = li;
    }
    public void play()
    {
        // Lifetime is fixed at 3 seconds; m_EControl.keepTime is not read here.
        Invoke("TimeOut", 3.0f);
        AudioSource a = HRMusicManager.GetInstance().BundSound(gameObject, "Frozen", true);
        a.Play();
    }
    public void TimeOut()
    {
        if (isCool)
        {
        }
        foreach (PublicPerson pP in DicPublicPersont.Values)
        {
            pP.StopFrozen();
        }
        AudioSource a = HRMusicManager.GetInstance().BundSound(gameObject, "Frozen", true);
        // Stops the sound that play started, which BundSound returns again here for the same
        // object and name.
        a.Stop();
        DicPublicPersont.Clear();
        // The patch is hidden and made inert, not destroyed.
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
                isCool = true;
                if (!DicPublicPersont.ContainsKey(person.id))
                {
                    DicPublicPersont.Add(person.id, person);
                }
                // The one-shot sound is bound to the person hit, not to the patch.
                AudioSource a = HRMusicManager.GetInstance().BundSound(other.gameObject, "FrozenGet", false);
                a.Play();
                // Frozen on every entry; StopFrozen is called only from TimeOut.
                person.StartFrozen();
            }
        }
    }
    void OnTriggerExit(Collider other)
    {

        if (other.gameObject.name == "Role")
        {
        }
    }
}
