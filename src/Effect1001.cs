/*
 * Builds a poison cloud that starts poisoning matching PublicPersons on entry and stops on exit,
 * using its parent object as the source. Every person ever affected is recorded by id, so TimeOut
 * can stop poisoning for all of them when the cloud expires. play starts a sound and, when
 * keepTime is positive, schedules TimeOut. With keepTime zero or less, this code never ends the
 * cloud.
 */
using System.Collections.Generic;
using UnityEngine;

public class Effect1001 : MonoBehaviour
{
    public EControl m_EControl;
    bool isShow = false;
    int Eid = 1001;
    UISprite ESprite;
    string imgname = "poison001";

    /// <summary>
    /// Keyed by person id, so re-entry adds no duplicate. Exiting does not remove an entry, so
    /// TimeOut also calls Stoppoisoning on persons who already left.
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
        li.Add("poison001");
        li.Add("poison002");
        li.Add("poison003");
        li.Add("poison004");
        pUIS.mSpriteNames = li;

    }
    public void play()
    {
        AudioSource a = HRMusicManager.GetInstance().BundSound(gameObject, "Toxicsmog", true);
        a.Play();
        if (m_EControl.keepTime > 0)
        {
            Invoke("TimeOut", m_EControl.keepTime);
        }
    }
    public void TimeOut()
    {
        // Cancels any TimeOut still pending, so a direct call does not run twice.
        CancelInvoke("TimeOut");
        foreach (PublicPerson pP in DicPublicPersont.Values)
        {
            pP.Stoppoisoning(transform.parent.gameObject);
        }
        DicPublicPersont.Clear();
        AudioSource a = HRMusicManager.GetInstance().BundSound(gameObject, "Toxicsmog", true);
        a.Stop();
        // Components are looked up on this object, not its children, so the cloud stays in the
        // scene but is hidden and can no longer trigger.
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
                if (!DicPublicPersont.ContainsKey(person.id))
                {
                    DicPublicPersont.Add(person.id, person);
                }
                // Called on every entry, including re-entry by an already recorded person.
                person.Startpoisoning(transform.parent.gameObject);
            }
        }
    }
    void OnTriggerExit(Collider other)
    {
        PublicPerson person = other.gameObject.GetComponent<PublicPerson>();
        if (person != null)
        {
            if (person.CombatLay == m_EControl.EffectType || m_EControl.EffectType == 0)
            {
                person.Stoppoisoning(transform.parent.gameObject);
            }
        }
    }

}
