/*
 * Shows one CloneBody as a clickable icon. The body's sprite is drawn on the child named Sprite at
 * 120 by 120 and copied, at pixel-perfect size, to a hidden child named Shade. A click hands the
 * clicked object and the body to UIManager.CloneCurObj.
 */
using UnityEngine;

public class CloneItem : MonoBehaviour {

    private CloneBody mBody;
    private GameObject mSprite;
    private GameObject mShade;

    void Start () {

        Transform[] curform = gameObject.GetComponentsInChildren<Transform>();
        for (int i = 0; i < curform.Length; i++)
        {
            if (curform[i].name == "Sprite")
            {
                mSprite = curform[i].gameObject;
            }
            else if (curform[i].name == "Shade")
            {
                mShade = curform[i].gameObject;
            }
        }
        // Throws if no child is named Sprite, since mSprite is then null.
        UIEventListener.Get(mSprite.gameObject).onClick = Click; 

	}
	
	// Update is called once per frame
	void Update () {
	
	}



    public void setBody(CloneBody body) 
    {
        // Start is called here so the children are found even when setBody runs before Unity
        // starts this object. Unity's own Start repeats the search and assigns onClick again,
        // which replaces the handler rather than adding a second one.
        Start();
        mBody = body;
        
        if(mSprite!=null)
        {

            mSprite.GetComponent<UISprite>().spriteName = body.getImgName();
            mSprite.GetComponent<UISprite>().MakePixelPerfect();
            mSprite.transform.localScale = Vector3.one;

            mSprite.GetComponent<UISprite>().width = 120;
            mSprite.GetComponent<UISprite>().height = 120;
        }
        if (mShade != null)
        {
            mShade.GetComponent<UISprite>().spriteName = body.getImgName();
            mShade.GetComponent<UISprite>().MakePixelPerfect();
            mShade.transform.localScale = Vector3.one;
            mShade.GetComponent<UISprite>().enabled = false;
        }
    }

    private void Click(GameObject go) 
    {
        UIManager.GetInstance().CloneCurObj(go, this.mBody);

    }

}
