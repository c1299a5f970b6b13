/*
 * Makes a clickable NGUI sprite play one of three animations in turn and pulse in scale the rest
 * of the time. Start adds a click handler and a collider, records the rest position and scale, and
 * starts the idle pulse. Each click plays the next effect in the cycle 1, 2, 3, 1 while no effect
 * is running: three shrinking jumps, a spin about Y, or a wobble about Z. The effects step the
 * transform from Invoke and InvokeRepeating timers. Each one ends by restoring the rest pose and
 * calling EffectNormal, which reopens the isFinished gate.
 */
using UnityEngine;
using LitJson;
public class RoleEffect : MonoBehaviour
{
    /// <summary>
    /// Height of the current jump; each rising or falling tick moves a fortieth of it.
    /// </summary>
    float curHight=0;
    Vector3 scale = new Vector3(1,1,1);
    Vector3 pos = new Vector3(0, 0, 0); 
    int curtype=1;
    /// <summary>
    /// Gate against overlapping effects: cleared on click and set again only in EffectNormal.
    /// </summary>
    bool isFinished=true;
    /// <summary>
    /// Jumps left in the current series; ShowJump lowers it and Jump resets it to 3 after the last
    /// jump.
    /// </summary>
    int jumpNum = 3;
    /// <summary>
    /// Countdown for a single jump, from 0.4 down by 0.01 per Jump tick; it picks the rise, fall
    /// and squash phases.
    /// </summary>
    float jumpTime = 0.4f;
    /// <summary>
    /// Countdown for the spin, from 1 down by 0.01 per tick; it is reset to 1 when the spin ends.
    /// </summary>
    float RotationYTime = 1;
    void Start()
    {
        UIEventListener.Get(this.gameObject).onClick = ClickEffect;
        BoxCollider box = this.gameObject.AddComponent<BoxCollider>();
        // The collider matches the sprite's width and height so the click area covers what is
        // drawn.
        box.size = new Vector3(this.gameObject.GetComponent<UISprite>().width, this.gameObject.GetComponent<UISprite>().height, 0f);
        pos = this.gameObject.transform.localPosition;
        scale = this.gameObject.transform.localScale;
        EffectNormal();
    }
    void ClickEffect(GameObject go)
    {
        if (isFinished)
        {
            isFinished = false;
            ShowEffect(curtype);
            // The next effect type advances at click time, wrapping from 3 back to 1.
            curtype++;
            if (curtype > 3)
            {
                curtype = 1;
            }
        }
    }
    void ShowEffect(int type)
    {
        TweenScale tweensc = this.gameObject.GetComponent<TweenScale>();
        // The idle pulse is stopped and the transform is put back at rest so the effect starts
        // from the recorded pose.
        tweensc.enabled = false;
        this.gameObject.transform.localEulerAngles = Vector3.zero;
        this.gameObject.transform.localScale = scale;
        this.gameObject.transform.localPosition = pos;


        switch (type)
        {
            case 1:
                Effect1();
                HRMusicManager.GetInstance().PlayVoice("jumping");
                break;
            case 2:
                Effect2();
                HRMusicManager.GetInstance().PlayVoice("xuanzhuan");
                break;
            case 3:
                Effect3();
                HRMusicManager.GetInstance().PlayVoice("shooooot");
                break;
        }
    }
    void Effect1()
    {
        // The 0.4 s repeat matches the 0.4 s that jumpTime starts with, so each jump starts as the
        // previous one ends.
        InvokeRepeating("ShowJump", 0, 0.4f); 
    }
    void ShowJump()
    {
        // Heights shrink with each jump: with jumpNum at 3, 2 and 1 this gives 300, 250 and 200.
        JumpEffect(300 - (3 - jumpNum) * 50);
        jumpNum--;
        if (jumpNum <= 0)
        {
            CancelInvoke("ShowJump");
        }
    }
    void JumpEffect(float hight)
    {
        curHight = hight;
        InvokeRepeating("Jump", 0f, 0.01f);
    }

    void Jump()
    {
        // The sprite rises while jumpTime is above 0.25 and falls after that.
        if (jumpTime > 0.25f)
        {
            this.gameObject.transform.localPosition += new Vector3(0, curHight / 40f, 0);
        }
        else
        {
            this.gameObject.transform.localPosition -= new Vector3(0, curHight / 40f, 0);
        }
        // Above 0.3 the x and y scale step back to rest, from 0.1 to 0.3 the scale is held at
        // rest, and below 0.1 it squashes wider and shorter for the landing.
        if (jumpTime > 0.3f)
        {
            if (this.gameObject.transform.localScale.x > scale.x)
            {
                this.gameObject.transform.localScale -= new Vector3(0.08f, 0, 0);
            }
            else
            {
                this.gameObject.transform.localScale = new Vector3(scale.x, this.gameObject.transform.localScale.y, this.gameObject.transform.localScale.z);
            }
            if (this.gameObject.transform.localScale.y < scale.y)
            {
                this.gameObject.transform.localScale += new Vector3(0, 0.04f, 0);
            }
            else
            {
                this.gameObject.transform.localScale = new Vector3(this.gameObject.transform.localScale.x, scale.y, this.gameObject.transform.localScale.z);
            }
        }
        else if (jumpTime < 0.1f)
        {
            this.gameObject.transform.localScale += new Vector3(0.08f, -0.04f, 0);
        }
        else
        {
            this.gameObject.transform.localScale = scale;
        }
        jumpTime -= 0.01f;
        // ShowJump has already lowered jumpNum, so jumpNum is 0 during the third jump; only then
        // does the pulse restart and the count reset.
        if (jumpTime <= 0.05f)
        {
            if (jumpNum <= 0)
            {
                this.gameObject.transform.localEulerAngles = Vector3.zero;
                this.gameObject.transform.localPosition = pos;
                EffectNormal();
                jumpNum = 3;
            }
            // Snapping to pos stops any drift from the up and down steps from building up across
            // jumps.
            this.gameObject.transform.localPosition = pos;
            CancelInvoke("Jump");
            jumpTime = 0.4f;
        }
    }

    void Effect2()
    {
        this.gameObject.transform.localScale = scale*0.9f;
        // About 100 ticks of 21.6 degrees make six full turns. The scale grows by 0.001 per tick
        // for the first half and shrinks for the second half before it is snapped back to rest.
        InvokeRepeating("RotationYSelf", 0f, 0.01f);
    }
    void RotationYSelf()
    {
        this.gameObject.transform.localEulerAngles += new Vector3(0, 21.6f, 0);
        if (RotationYTime > 0.5f)
        {
            this.gameObject.transform.localScale += new Vector3(0.001f, 0.001f, 0.001f);
        }
        else
        {
            this.gameObject.transform.localScale -= new Vector3(0.001f, 0.001f, 0.001f);
        }
        RotationYTime -= 0.01f;
        if (RotationYTime <= 0f)
        {
            CancelInvoke("RotationYSelf");
            this.gameObject.transform.localEulerAngles = Vector3.zero;
            this.gameObject.transform.localScale = scale;
            EffectNormal();
            RotationYTime = 1;
        }
    }

    void Effect3()
    {
        TweenRotation tweenr = this.gameObject.GetComponent<TweenRotation>();
        if (tweenr == null)
        {
            tweenr = this.gameObject.AddComponent<TweenRotation>();
        }
        tweenr.enabled = true;
        // Swings between -7 and 7 degrees about Z, 0.08 s each way, until RotationZStop runs 2 s
        // later.
        tweenr.from = new Vector3(0, 0, -7);
        tweenr.to = new Vector3(0, 0, 7);
        tweenr.duration = 0.08f;
        tweenr.ResetToBeginning();
        tweenr.style = UITweener.Style.PingPong;
        tweenr.Play();
        Invoke("RotationZStop",2);
    }
    void RotationZStop()
    { 
        TweenRotation tweenr = this.gameObject.GetComponent<TweenRotation>();
        tweenr.enabled = false;
        this.gameObject.transform.localEulerAngles = Vector3.zero;
        this.gameObject.transform.localScale = scale;
        EffectNormal();
    }
    /// <summary>
    /// The pivot is centred so the scaling happens around the middle of the sprite. The sprite then
    /// pulses between 0.9 and 1.0 of the rest scale over 1 s each way, and clicks are allowed
    /// again.
    /// </summary>
    void EffectNormal()
    {
        this.gameObject.GetComponent<UISprite>().pivot = UIWidget.Pivot.Center;
        TweenScale tweensc = this.gameObject.GetComponent<TweenScale>();
        if (tweensc == null)
        {
            tweensc = this.gameObject.AddComponent<TweenScale>();
        }
        tweensc.enabled = true;
        tweensc.from = scale * 0.9f;
        tweensc.to = scale * 1f;
        tweensc.duration = 1;
        tweensc.style = UITweener.Style.PingPong;
        tweensc.ResetToBeginning();
        tweensc.Play();
        isFinished = true;
    }
}
