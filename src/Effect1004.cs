/*
 * Makes a lava pool that damages matching PublicPersons once per entry through
 * ServerManage.Attack2, with no damage over time while they stand in it. init builds a 20-frame
 * animation and a 70 x 70 trigger. play starts the sound and schedules TimeOut when keepTime is
 * positive. TimeOut silences, hides and disables the pool without destroying it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Effect1004 : MonoBehaviour
{
    public EControl m_EControl;
    bool isShow = false;
    int Eid = 1004;
    UISprite ESprite;
    string imgname = "lava001";
    bool isCool = false;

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
        box.size = new Vector3(70, 70, 5);

        JALTENORSpriteAnimation pUIS = gameObject.AddComponent<JALTENORSpriteAnimation>();
        pUIS.LoopType = JALTENORSpriteAnimation.LOOPTYPE.Loop;
        pUIS.FPS = 10;
        List<string> li = new List<string>();
        // Frame names come from the tens and units digits: i = 7 gives lava007 and i = 12 gives
        // lava012, covering 1 to 20.
        for (int i = 1; i < 21; i++)
        {
            li.Add(string.Format("lava0{0}{1}",(i/10).ToString(),(i%10).ToString()));
        }
        pUIS.mSpriteNames = li;
    }
    public void play()
    {
        AudioSource a = HRMusicManager.GetInstance().BundSound(gameObject, "Magma", true);
        a.Play();
        if (m_EControl.keepTime > 0)
        {
            // With keepTime zero or less, the pool stays active.
            Invoke("TimeOut", m_EControl.keepTime);
        }
    }
    public void TimeOut()
    {
        if (isCool)
        {
        }
        AudioSource a = HRMusicManager.GetInstance().BundSound(gameObject, "Magma", true);
        a.Stop();
        // Disabling the collider stops further entries from dealing damage.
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
                // Only the entry triggers damage; no stay handler repeats it.
                ServerManage.Attack2(3, person.id, false);
                person.PlayBoom();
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
