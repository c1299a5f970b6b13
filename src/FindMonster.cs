/*
 * Reacts when this object's trigger touches map objects whose names contain "Matter". On entry it
 * shows that object's label, fades the label and its first child in, and shows the object's stars
 * for its chapter id. On exit it hides the label again. At start, the combat panel is looked up
 * among the parents if it was not assigned.
 */
using UnityEngine;

public class FindMonster : MonoBehaviour {

    public UIPanelCombat panel;

	// Use this for initialization
	void Start () {
        if (panel == null)
        {
            panel = NGUITools.FindInParents<UIPanelCombat>(gameObject);
        }
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OverEffect(GameObject obj) {

        UISprite us = obj.GetComponent<UISprite>();

        if (us!=null)
        {
        
            TweenColor tc = obj.GetComponent<TweenColor>();

            if (tc == null)
            {

                tc = obj.AddComponent<TweenColor>();

            }
            // Fades alpha from 0 to 1 and keeps the sprite's own colour; resetting first restarts
            // the 0.5 s fade from transparent even if it already ran.
            tc.from = new Color(us.color.r,us.color.g,us.color.b,0);

            tc.to = new Color(us.color.r, us.color.g, us.color.b, 1);

            tc.ResetToBeginning();

            tc.duration = 0.5f;

            tc.enabled=true;

            tc.Play(true);

        }
    
    }

    void OnTriggerEnter(Collider other)
    {

        if (other.transform.name.Contains("Matter"))
        {

            SelfMatter SM = other.transform.GetComponent<SelfMatter>();

            if (SM!=null && SM.label0!=null)
            {

                NGUITools.SetActive(SM.label0.gameObject,true);

                OverEffect(SM.label0.gameObject);

                // The label needs at least one child, or GetChild(0) throws.
                OverEffect(SM.label0.transform.GetChild(0).gameObject);

                // Requires a MapStar on the touched object or under it.
                SM.gameObject.GetComponentInChildren<MapStar>().ShowStar(SM.CapterId);



            }

        }

    }

    void OnTriggerStay(Collider other)
    {

    }

    void OnTriggerExit(Collider other)
    {

        if (other.transform.name.Contains("Matter"))
        {

            SelfMatter SM = other.transform.GetComponent<SelfMatter>();

            if (SM != null && SM.label0 != null)
            {

                NGUITools.SetActive(SM.label0.gameObject, false);

            }

        }

    }

    void OnCollisionStay(Collision collision)
    {



    }



}
