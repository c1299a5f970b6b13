/*
 * Shows a map's rating as up to three lit stars by comparing the player's record for the map with
 * its targets. ShowStar finds the three star sprites by name. It hides them for a negative id, a
 * missing assessment, or targets that are all zero. Otherwise it counts the targets met and
 * switches that many sprites, from the left, to the lit image.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapStar : MonoBehaviour {
    private UISprite mStar1;
    private UISprite mStar2;
    private UISprite mStar3;

	public void ShowStar(int mapId)
	{
        // Star1, Star2 and Star3 are looked up on every call among active children only. Stars
        // hidden by an earlier call are not found again, and the fields keep their previous
        // sprites.
        Transform[] trans = GetComponentsInChildren<Transform>();
        foreach(Transform obj in trans)
        {
            if(obj.name=="Star1")
            {
                mStar1 = obj.GetComponent<UISprite>();
            }
            else if (obj.name == "Star2")
            {
                mStar2 = obj.GetComponent<UISprite>();
            }
            else if (obj.name == "Star3")
            {
                mStar3 = obj.GetComponent<UISprite>();
            }
        }

        if (mapId < 0)
        {
            mStar1.gameObject.SetActive(false);
            mStar2.gameObject.SetActive(false);
            mStar3.gameObject.SetActive(false); 
            return;
        }
        else
        {
            mStar1.gameObject.SetActive(true);
            mStar2.gameObject.SetActive(true);
            mStar3.gameObject.SetActive(true); 
        }

        // The player's result for this map, compared field by field with the targets below.
        PublicXml.Assess curAssess = AssessUtil.GetInstance().GetAssessByMapid(mapId);
        Dictionary<int, PublicXml.Assess> AssessDic = PublicXml.XMLUtil.GetInstance().Assess_XML; 
        PublicXml.Assess Assess =null;

        if (AssessDic.ContainsKey(mapId))
        {
             Assess = AssessDic[mapId];
        }
        else
        {
            mStar1.gameObject.SetActive(false);
            mStar2.gameObject.SetActive(false);
            mStar3.gameObject.SetActive(false);
            return;
        }


        // When all three targets are zero the map has no rating, so the stars stay hidden.
        if (Assess.CLEARANCE == 0 && Assess.COMBO_KILL == 0 && Assess.TIME_LIMIT == 0)
        {
            mStar1.gameObject.SetActive(false);
            mStar2.gameObject.SetActive(false);
            mStar3.gameObject.SetActive(false);
            return;
        }

        int starnum = 0;

        // One star each for clearing, for a combo at or above the target, and for a time above
        // zero that is within the limit. Cleared, combo 5 of 8 and time 40 of 60 gives 2 stars.
        if (curAssess.CLEARANCE > 0)
        {
            starnum++;
        }
        if (curAssess.COMBO_KILL >= Assess.COMBO_KILL)
        {
            starnum++;
        }
        if (curAssess.TIME_LIMIT <= Assess.TIME_LIMIT && curAssess.TIME_LIMIT > 0)
        {
            starnum++;
        }

        // Stars light from the left: starnum 2 lights Star1 and Star2 and greys Star3.
        switch (starnum)
        {
            case 0:
                {
                    mStar1.spriteName = "star2grey";
                    mStar2.spriteName = "star2grey";
                    mStar3.spriteName = "star2grey";
                    break;
                }
            case 1:
                {
                    mStar1.spriteName = "star2";
                    mStar2.spriteName = "star2grey";
                    mStar3.spriteName = "star2grey";
                    break;
                }
            case 2:
                {
                    mStar1.spriteName = "star2";
                    mStar2.spriteName = "star2";
                    mStar3.spriteName = "star2grey";
                    break;
                }
            case 3:
                {
                    mStar1.spriteName = "star2";
                    mStar2.spriteName = "star2";
                    mStar3.spriteName = "star2";
                    break;
                }
            default:
                break;
        }
	}
}
