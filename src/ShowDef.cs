/*
 * Shows current defence as a ring of segments: Def builds AllDef radial-filled copies of the child
 * sprite DefSprite and shows only the first CurDef of them.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShowDef : MonoBehaviour
{
    GameObject mSprite;
    List<GameObject> DefList = new List<GameObject>();

    public void Def(int AllDef, int CurDef)
    {
        // The template is looked up once and cached; if no child is named DefSprite it stays null.
        if (mSprite == null)
        {
            Transform[] ch = gameObject.GetComponentsInChildren<Transform>();
            foreach (Transform c in ch)
            {
                if (c.gameObject.name == "DefSprite")
                {
                    mSprite = c.gameObject;
                }
            }
        }

        if (AllDef > 0)
        {
            // Segments are built only on the first call with AllDef > 0, and later calls reuse
            // that count even if AllDef changes.
            if (DefList.Count == 0)
            {
                for (int i = 0; i < AllDef; ++i)
                {
                    GameObject go = (GameObject)Instantiate(mSprite);
                    go.transform.parent = mSprite.transform.parent;
                    go.transform.localPosition = mSprite.transform.localPosition;
                    go.transform.localScale = Vector3.one;

                    UISprite us = go.GetComponent<UISprite>();
                    us.type = UIBasicSprite.Type.Filled;
                    us.fillDirection = UIBasicSprite.FillDirection.Radial360;
                    // Each segment fills 1/AllDef of the circle and is turned by 360/AllDef*i
                    // degrees, so AllDef 4 gives fill 0.25 at 0, 90, 180 and 270.
                    us.fillAmount = 1 / float.Parse(AllDef.ToString());

                    go.transform.localEulerAngles = new Vector3(0, 0, 360f / AllDef * i);
                    DefList.Add(go);
                }

                mSprite.GetComponent<UISprite>().enabled = false;
            }

            for (int i = 0; i < DefList.Count; ++i)
            {
                if (i < CurDef)
                {
                    DefList[i].SetActive(true);
                }
                else
                {
                    DefList[i].SetActive(false);
                }
            }
        }
        else
        {
            // With AllDef of 0 or less only the template is hidden; segments from earlier calls
            // keep their state.
            mSprite.GetComponent<UISprite>().enabled = false;
        }

    }
}
