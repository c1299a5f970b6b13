/*
 * Lays a slowing patch that applies StartVelocityCorrection with -0.8 to matching PublicPersons on
 * entry and removes it on exit, using its parent as the source. Affected persons are recorded by
 * id, so TimeOut can remove the correction from all of them at expiry. Expiry comes only from
 * play, and only when keepTime is positive.
 */
using System.Collections.Generic;
using UnityEngine;

public class Effect1005 : MonoBehaviour
{
    public EControl m_EControl;
    bool isShow = false;
    int Eid = 1005;
    UISprite ESprite;
    string imgname = "slug001";
    bool isEffect = false;
    /// <summary>
    /// Persons are recorded on entry and never removed on exit, so TimeOut calls
    /// StopVelocityCorrection again on those who already left.
    /// </summary>
    public Dictionary<int, PublicPerson> DicPublicPersont = new Dictionary<int, PublicPerson>();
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
        // The trigger takes the sprite's size after MakePixelPerfect, so it follows the slug001
        // image size; the other effects use a fixed box.
        box.size = new Vector3(ESprite.width, ESprite.height, 5);
        JALTENORSpriteAnimation pUIS = gameObject.AddComponent<JALTENORSpriteAnimation>();
        pUIS.LoopType = JALTENORSpriteAnimation.LOOPTYPE.Loop;
        pUIS.FPS = 10;
        List<string> li = new List<string>();
        li.Add("slug001");
        li.Add("slug002");
        li.Add("slug003");
        li.Add("slug004");
        li.Add("slug005");
        li.Add("slug006");
        li.Add("slug007");
        li.Add("slug008");
        pUIS.mSpriteNames = li;
    }
    public void play()
    {
        if (m_EControl.keepTime > 0)
        {
            Invoke("TimeOut", m_EControl.keepTime);
        }
    }
    public void TimeOut()
    {
        // isEffect only controls this log line.
        if (isEffect)
        {
            Debug.Log("Role 沼泽消失");
        }
        foreach (PublicPerson pP in DicPublicPersont.Values)
        {
            pP.StopVelocityCorrection(transform.parent.gameObject);
        }
        // Clearing after the loop means a second TimeOut has no one left to release.
        DicPublicPersont.Clear();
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
                isEffect = true;
                if (!DicPublicPersont.ContainsKey(person.id))
                {
                    DicPublicPersont.Add(person.id, person);
                }
                // Applied on every entry, with the parent object identifying this patch.
                person.StartVelocityCorrection(transform.parent.gameObject, -0.8f);
                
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
                // Removes the correction as soon as the person leaves, even before TimeOut.
                person.StopVelocityCorrection(transform.parent.gameObject);
            }
        }
    }
}
