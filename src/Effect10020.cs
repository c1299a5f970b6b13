/*
 * Traps matching PublicPersons in a spider web by setting their Imprisonment buff to 1 when they
 * enter. TimeOut releases every trapped person and destroys the web. The expected order is init
 * (sprite, trigger and zero scale), then setPos, then play. Only when keepTime is positive does
 * play grow the web in and schedule both TimeOut and destruction.
 */
using System.Collections.Generic;
using UnityEngine;

public class Effect10020 : MonoBehaviour
{
    int Eid = 10020;
    UISprite ESprite;
    string imgname = "spider002";
    /// <summary>
    /// Replaced by the spawning trap's EControl before init runs.
    /// </summary>
    public EControl m_EControl = new EControl();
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
        box.size = new Vector3(60, 60, 5);
        // Starts invisible; play's scale tween is the only thing that grows it.
        gameObject.transform.localScale = Vector3.zero;
    }
    public void setPos(Vector3 pos)
    {
        gameObject.transform.parent.localPosition = pos;
    }
    public void play()
    {
        AudioSource a = HRMusicManager.GetInstance().BundSound(gameObject, "Cobweb", false);
        a.Play();
        if (m_EControl.keepTime > 0)
        {
            Invoke("TimeOut", m_EControl.keepTime);
            TweenScale tA = gameObject.AddComponent<TweenScale>();
            tA.from = Vector3.zero;
            tA.to = Vector3.one;
            tA.duration = 0.2f;
            tA.style = UITweener.Style.Once;
            tA.Play();

            // Backup destruction of the parent after the same delay as TimeOut.
            Destroy(transform.parent.gameObject, m_EControl.keepTime);
        }
    }
    public void TimeOut()
    {
        if (isEffect)
        {
            Debug.Log("网消失了！");
        }
        foreach (PublicPerson pP in DicPublicPersont.Values)
        {
            // Releases every person the web caught, including any who left early, since exit does
            // not release them.
            pP.m_BUFF.Imprisonment = 0;
            Debug.Log("网消失了！ id = " + pP.id + " 释放");
        }
        DicPublicPersont.Clear();
        Destroy(transform.parent.gameObject);
    }



    void Update()
    {

    }
    bool isEffect = false;
    void OnTriggerEnter(Collider other)
    {
        PublicPerson person = other.gameObject.GetComponent<PublicPerson>();
        if (person != null)
        {
            if (person.CombatLay == m_EControl.EffectType || m_EControl.EffectType == 0)
            {
                isEffect = true;
                if (!DicPublicPersont.ContainsKey(person.id))
                {
                    DicPublicPersont.Add(person.id, person);
                }
                // Trapping is absolute: the flag is set to 1 on every entry.
                person.m_BUFF.Imprisonment = 1;
            }
        }
    }
    void OnTriggerExit(Collider other)
    {
        // Only an object named exactly Role clears isEffect, which affects only TimeOut's log
        // line.
        if (other.gameObject.name == "Role")
        {
            isEffect = false;
            Debug.Log("离开网");
        }
    }
}
