/*
 * Drives a combat emitter that keeps its settings twice, as inspector fields and as an EControl
 * record, and copies one into the other when initialised. Emitters with a positive IntervalTime
 * fire from Update while they are open, have shots left and are off cooldown; each shot starts a
 * cooldown that Cool ends IntervalTime seconds later. Emitters with IntervalTime of zero or less
 * fire once when opened through OpenEffector or changeEffector. Their spawned object is kept in
 * EffectObj and timed out by Update once openType returns to 0. ShowEffect either reuses an effect
 * already under the same parent or instantiates the scene's effect prefab, and AddEffect attaches
 * the component matching EffectId.
 */
using UnityEngine;

public class EffectorControl : MonoBehaviour {

    public int ControlId;

    public EControl m_EControl;

    public Vector3 EPos = Vector3.zero;

    public string imgname = string.Empty;

    public GameObject EffectObj;

    public float rotate;

    public int EffectId;

    public int openType;

    public float IntervalTime;

    public float durable;

    public float keepTime;

    public int coolType;

    public int EffectType;

    public int depth;

    public bool TestControl;

    /// <summary>
    /// Builds a new record with every field copied, so changes made later to the original's fields
    /// do not reach the copy.
    /// </summary>
    EControl EControlClone(EControl EControl0) {

        EControl EControl1 = new EControl() { 

             ControlId = EControl0.ControlId
        ,
             EPos = EControl0.EPos
        ,
             imgname = EControl0.imgname
        ,
             rotate = EControl0.rotate
        ,
             EffectId = EControl0.EffectId
        ,
             depth = EControl0.depth
        ,
             openType=EControl0.openType
        ,
             IntervalTime= EControl0.IntervalTime
        ,
             durable= EControl0.durable
        ,
             keepTime= EControl0.keepTime
        ,
             coolType=EControl0.coolType
        ,
             EffectType=EControl0.EffectType
        };
        return EControl1;
    }

    public void initControl()
    {

        EControl EControl0 = new EControl();
        EControl0.ControlId = ControlId;
        EControl0.EPos = EPos;
        EControl0.imgname = imgname;
        EControl0.rotate = rotate;
        EControl0.EffectId = EffectId;
        EControl0.openType = openType;
        EControl0.IntervalTime = IntervalTime;
        EControl0.durable = durable;
        EControl0.keepTime = keepTime;
        EControl0.coolType = coolType;
        EControl0.EffectType = EffectType;
        EControl0.depth = depth;

        m_EControl = EControl0;

        // An inspector openType of 1 combined with IntervalTime of 0 or less fires at once.
        OpenEffector(openType);

    }

    public void initControl(EControl ec)
    {

        // Keeps its own copy, so ShowEffect's changes to durable and coolType leave the caller's
        // ec untouched.
        m_EControl = EControlClone(ec);
        ControlId = ec.ControlId;
        EPos = ec.EPos;
        imgname = ec.imgname;
        rotate = ec.rotate;
        EffectId = ec.EffectId;
        openType = ec.openType;
        IntervalTime = ec.IntervalTime;
        durable = ec.durable;
        keepTime = ec.keepTime;
        coolType = ec.coolType;
        EffectType = ec.EffectType;
        depth = ec.depth;

        if (m_EControl.EffectId == 1008)
        {

            // The mine goes on this object itself. GetComponentInChildren also searches the object
            // it is called on, so changeEffector and OpenEffector find this mine and call its play
            // instead of ShowEffect.
            Effect1008 E8 = gameObject.AddComponent<Effect1008>();
            E8.m_EControl = EControlClone(m_EControl);
            E8.init();

        }

        if (m_EControl.EffectId==1003)
        {

            // Effect 1003 always gets a 5 second interval and a 3 second keep time, whatever ec
            // held.
            m_EControl.IntervalTime = 5;
            m_EControl.keepTime = 3;
            IntervalTime = 5;
            keepTime = 3;

        }

        // Requires a UISprite on this object, which shows the emitter's own image at the given
        // depth and rotation.
        gameObject.GetComponent<UISprite>().spriteName = m_EControl.imgname;

        gameObject.GetComponent<UISprite>().depth = depth;

        gameObject.GetComponent<UISprite>().MakePixelPerfect();

        gameObject.transform.localEulerAngles = new Vector3(0.0f, 0.0f, ec.rotate);

        if (ec.openType == 1)
        {
            OpenEffector(1);
        }
    }
	
	// Update is called once per frame
	void Update () {
        

        if (m_EControl!=null)
        {

            // durable counts the shots left: 0 stops firing, a positive value counts down in
            // ShowEffect, and a negative value never reaches 0, so it fires without limit.
            if (m_EControl.durable != 0)
            {

                if (m_EControl.openType == 1)
                {

                    // coolType 0 means ready. ShowEffect sets it to 1 and Cool resets it, so with
                    // IntervalTime 5 and durable 3 the emitter fires at about 0, 5 and 10 seconds
                    // and then stops.
                    if (m_EControl.coolType == 0)
                    {

                        if (m_EControl.IntervalTime > 0)
                        {

                            ShowEffect();

                        }

                    }

                }

            }

            // Closing times out a persistent effect; interval emitters have no EffectObj and
            // simply stop firing because openType is no longer 1.
            if (m_EControl.openType == 0)
            {

                if (EffectObj != null)
                {

                    CloseEffect();

                }

            }

            // Writes the state back to the inspector field, so changes made by changeEffector or
            // OpenEffector show up there.
            openType = m_EControl.openType;

        }
	}




    public void changeEffector() {

        if (m_EControl!=null)
        {

            // Flips between 0 (closed) and 1 (open).
            m_EControl.openType = 1 - m_EControl.openType;

        }

        // Only persistent effects fire here; once an interval emitter is open, Update fires it.
        if (m_EControl.IntervalTime <= 0 && m_EControl.openType == 1) {

            if (gameObject.GetComponentInChildren<Effect1008>() != null)
            {

                gameObject.GetComponentInChildren<Effect1008>().play();

            }
            else {
                
                ShowEffect();
            }



        }
    }


    public void OpenEffector(int open) {

        if(m_EControl !=null){

            // Same firing rule as changeEffector, but it sets openType to the given value instead
            // of toggling it.
            m_EControl.openType = open;

            if (m_EControl.IntervalTime <= 0 && m_EControl.openType == 1)
            {

                if (gameObject.GetComponentInChildren<Effect1008>() != null)
                {

                    gameObject.GetComponentInChildren<Effect1008>().play();

                }
                else
                {

                    ShowEffect();
                }
                
            }
        }

    }

    public void ShowEffect() {

        if (m_EControl==null)
        {
            return;
        }


        if (m_EControl.durable==0)
        {

            return;

        }


		GameObject prefab = SceneManage.GetInstance ().m_Effect;

        GameObject EffectSelf = null;

        if (m_EControl.EffectId == 1001)
        {

            // For ids 1001 to 1005, an existing component anywhere under the shared parent is
            // reused: its sprite and collider are switched back on and it plays again, so a new
            // instance is created only when none is found.
            Effect1001 E1 = transform.parent.gameObject.GetComponentInChildren<Effect1001>();

            if (E1 != null)
            {

                E1.gameObject.GetComponent<UISprite>().enabled = true;

                E1.gameObject.GetComponent<BoxCollider>().enabled = true;

                EffectSelf = E1.gameObject.transform.parent.gameObject;

                E1.play();

            }
            else
            {

                // A new instance is placed under the emitter's parent, at the emitter's local
                // position and unit scale, and named after ControlId.
                EffectSelf = Instantiate(prefab) as GameObject;

                EffectSelf.SetActive(true);

                EffectSelf.transform.parent = gameObject.transform.parent;

                EffectSelf.transform.localPosition = gameObject.transform.localPosition;

                EffectSelf.transform.localScale = Vector3.one;

                EffectSelf.name = "Effect_" + m_EControl.ControlId;

                AddEffect(EffectSelf);

            }

        }
        else if (m_EControl.EffectId == 1002)
        {

            Effect1002 E1 = transform.parent.gameObject.GetComponentInChildren<Effect1002>();

            if (E1 != null)
            {

                E1.gameObject.GetComponent<UISprite>().enabled = true;

                E1.gameObject.GetComponent<BoxCollider>().enabled = true;

                EffectSelf = E1.gameObject.transform.parent.gameObject;

                E1.play();

            }
            else
            {

                EffectSelf = Instantiate(prefab) as GameObject;

                EffectSelf.SetActive(true);

                EffectSelf.transform.parent = gameObject.transform.parent;

                EffectSelf.transform.localPosition = gameObject.transform.localPosition;

                EffectSelf.transform.localScale = Vector3.one;

                EffectSelf.name = "Effect_" + m_EControl.ControlId;

                AddEffect(EffectSelf);

            }

        }
        else if (m_EControl.EffectId == 1003)
        {

            Effect1003 E1 = transform.parent.gameObject.GetComponentInChildren<Effect1003>();

            if (E1 != null)
            {

                E1.gameObject.GetComponent<UISprite>().enabled = true;

                E1.gameObject.GetComponent<BoxCollider>().enabled = true;

                EffectSelf = E1.gameObject.transform.parent.gameObject;

                E1.play();

            }
            else
            {

                EffectSelf = Instantiate(prefab) as GameObject;

                EffectSelf.SetActive(true);

                EffectSelf.transform.parent = gameObject.transform.parent;

                EffectSelf.transform.localPosition = gameObject.transform.localPosition;

                EffectSelf.transform.localScale = Vector3.one;

                EffectSelf.name = "Effect_" + m_EControl.ControlId;

                AddEffect(EffectSelf);

            }


        }
        else if (m_EControl.EffectId == 1004)
        {

            Effect1004 E1 = transform.parent.gameObject.GetComponentInChildren<Effect1004>();

            if (E1 != null)
            {

                E1.gameObject.GetComponent<UISprite>().enabled = true;

                E1.gameObject.GetComponent<BoxCollider>().enabled = true;

                EffectSelf = E1.gameObject.transform.parent.gameObject;

                E1.play();

            }
            else
            {

                EffectSelf = Instantiate(prefab) as GameObject;

                EffectSelf.SetActive(true);

                EffectSelf.transform.parent = gameObject.transform.parent;

                EffectSelf.transform.localPosition = gameObject.transform.localPosition;

                EffectSelf.transform.localScale = Vector3.one;

                EffectSelf.name = "Effect_" + m_EControl.ControlId;

                AddEffect(EffectSelf);

            }

        }
        else if (m_EControl.EffectId == 1005)
        {

            Effect1005 E1 = transform.parent.gameObject.GetComponentInChildren<Effect1005>();

            if (E1 != null)
            {

                E1.gameObject.GetComponent<UISprite>().enabled = true;

                E1.gameObject.GetComponent<BoxCollider>().enabled = true;

                EffectSelf = E1.gameObject.transform.parent.gameObject;

                E1.play();

            }
            else
            {

                EffectSelf = Instantiate(prefab) as GameObject;

                EffectSelf.SetActive(true);

                EffectSelf.transform.parent = gameObject.transform.parent;

                EffectSelf.transform.localPosition = gameObject.transform.localPosition;

                EffectSelf.transform.localScale = Vector3.one;

                EffectSelf.name = "Effect_" + m_EControl.ControlId;

                AddEffect(EffectSelf);

            }

        }
        else if (m_EControl.EffectId == 1008)
        {



        }
        else
        {

            // Other ids, such as 1000, 1006 and 1007, get a new instance on every call. Id 1008
            // spawns nothing here, yet the count and cooldown bookkeeping below still runs.
            EffectSelf = Instantiate(prefab) as GameObject;

            EffectSelf.SetActive(true);

            EffectSelf.transform.parent = gameObject.transform.parent;

            EffectSelf.transform.localPosition = gameObject.transform.localPosition;

            EffectSelf.transform.localScale = Vector3.one;

            EffectSelf.name = "Effect_" + m_EControl.ControlId;

            AddEffect(EffectSelf);


        }

        // Only positive counts are decremented, which keeps a negative durable unlimited.
        if (m_EControl.durable>0)
        {
            m_EControl.durable --;
        }

        m_EControl.coolType = 1;//cool

        if (m_EControl.IntervalTime > 0)
        {

            // Update stays idle for IntervalTime seconds while coolType is 1.
            Invoke("Cool",m_EControl.IntervalTime);

        }

        if (m_EControl.IntervalTime <= 0) {

            // Persistent effects are remembered here so CloseEffect can time them out; when an
            // effect is reused, this is the existing instance's parent.
            EffectObj = EffectSelf;

        }

    }

    void Cool()
    {

        if(m_EControl ==null){

            return;

        }

		m_EControl.coolType = 0;

		// Also drops any other pending Cool calls, so no stale call resets the flag later.
		CancelInvoke("Cool");

    }

    void CloseEffect() {

        // Uses the first UISprite in EffectObj, the object AddEffect attached the component to.
        // For ids other than 1001 to 1005 the object is only forgotten, not timed out.
        GameObject SE = EffectObj.GetComponentInChildren<UISprite>().gameObject;

        if (m_EControl.EffectId == 1001)
        {

            Effect1001 E1 = SE.GetComponent<Effect1001>();

            E1.TimeOut();

        }
        else if (m_EControl.EffectId == 1002)
        {

            Effect1002 E1 = SE.GetComponent<Effect1002>();

            E1.TimeOut();

        }
        else if (m_EControl.EffectId == 1003)
        {

            Effect1003 E1 = SE.GetComponent<Effect1003>();

            E1.TimeOut();

        }
        else if (m_EControl.EffectId == 1004)
        {

            Effect1004 E1 = SE.GetComponent<Effect1004>();

            E1.TimeOut();

        }
        else if (m_EControl.EffectId == 1005)
        {

            Effect1005 E1 = SE.GetComponent<Effect1005>();

            E1.TimeOut();

        }

        EffectObj = null;

    }

    void AddEffect(GameObject obj){
       
        // The component goes on the first UISprite object in the new instance, which is also where
        // CloseEffect looks for it.
        GameObject SE = obj.GetComponentInChildren<UISprite>().gameObject;

        if (m_EControl.EffectId == 1000)
        {

            Effect1000 E0 = SE.AddComponent<Effect1000>();

            // Each effect gets its own clone, so later count and cooldown changes on the emitter
            // do not affect effects already in flight.
            E0.m_EControl = EControlClone(m_EControl);

            // The number passed to init is the start offset along the firing direction; for
            // example init(120) for 1007 starts the shot 120 units ahead.
            E0.init(100);

            E0.play();

            AudioSource sound = HRMusicManager.GetInstance().BundSound(gameObject, "MagicstickAttack");

            sound.Play();

        }

        else if (m_EControl.EffectId == 1001)
        {

            Effect1001 E0 = SE.AddComponent<Effect1001>();

            E0.m_EControl = EControlClone(m_EControl);

            E0.init();

            E0.play();
           
        }
        else if (m_EControl.EffectId == 1002)
        {

            Effect1002 E0 = SE.AddComponent<Effect1002>();

            E0.m_EControl = EControlClone(m_EControl);

            E0.init();

            E0.play();
        }
        else if (m_EControl.EffectId == 1003)
        {

            Effect1003 E0 = SE.AddComponent<Effect1003>();

            E0.m_EControl = EControlClone(m_EControl);

            E0.init();

            E0.play();

        }
        else if (m_EControl.EffectId == 1004)
        {

            Effect1004 E0 = SE.AddComponent<Effect1004>();

            E0.m_EControl = EControlClone(m_EControl);

            E0.init();

            E0.play();

        }
        else if (m_EControl.EffectId == 1005)
        {

            Effect1005 E0 = SE.AddComponent<Effect1005>();

            E0.m_EControl = EControlClone(m_EControl);

            E0.init();

            E0.play();

        }
        else if (m_EControl.EffectId == 1006)
        {

            Effect1006 E0 = SE.AddComponent<Effect1006>();

            E0.m_EControl = EControlClone(m_EControl);

            E0.init(90);

            E0.play();

            AudioSource sound = HRMusicManager.GetInstance().BundSound(gameObject, "ArcherAttack");

            sound.Play();

        }
        else if (m_EControl.EffectId == 1007)
        {

            Effect1007 E0 = SE.AddComponent<Effect1007>();

            E0.m_EControl = EControlClone(m_EControl);

            E0.init(120);

            E0.play();

            SceneManage.GetInstance().PlayEffect(3004, transform.gameObject, 1, 5, "gun", 1f, 15, new Vector3(130, 0, 0), JALTENORSpriteAnimation.LOOPTYPE.Once);

            AudioSource sound = HRMusicManager.GetInstance().BundSound(gameObject, "GunAttack");

            sound.Play();

        }
        else if (m_EControl.EffectId == 1008)
        {

            Effect1008 E0 = SE.AddComponent<Effect1008>();

            E0.m_EControl = EControlClone(m_EControl);

            // The mine is only initialised here; its blast waits for a qualifying contact or a
            // play call.
            E0.init();

        }




    }





}


/// <summary>
/// Plain settings record for one emitter; the copy constructor copies the same twelve fields as
/// EControlClone.
/// </summary>
public class EControl
{
    public int ControlId;

    public Vector3 EPos = Vector3.zero;

    public string imgname = string.Empty;

    public float rotate;

    public int EffectId;

    public int openType;

    public float IntervalTime;

    public float durable;

    public float keepTime;

    public int coolType;

    public int EffectType;

    public int depth;

    public EControl()
    {


    }

    /// <summary>
    /// These constructors leave the other fields at their defaults: openType 0 (closed), durable 0
    /// (no shots) and IntervalTime 0.
    /// </summary>
    public EControl(string imgname,int depth,int EffectId)
    {

        this.imgname = imgname;

        this.depth = depth;

        this.EffectId = EffectId;

    }
    public EControl(string imgname, int depth)
    {

        this.imgname = imgname;

        this.depth = depth;

    }

    public EControl(EControl ec){

        ControlId = ec.ControlId;
        coolType = ec.coolType;
        depth = ec.depth;
        durable = ec.durable;
        EffectId = ec.EffectId;
        EffectType = ec.EffectType;
        EPos = ec.EPos;
        imgname = ec.imgname;
        IntervalTime = ec.IntervalTime;
        keepTime = ec.keepTime;
        openType = ec.openType;
        rotate = ec.rotate;

    }

}
