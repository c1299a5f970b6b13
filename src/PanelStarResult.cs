/*
 * Runs a star-rating panel for the current map. InitData must run first: it briefly activates the
 * first child so GetComponentsInChildren can find the named stars and labels, since by default
 * that call skips inactive objects. It also routes clicks on Start1 to Start5 to ClickBtn, then
 * hides the child again. Open shows the panel, resets the rating to zero and fills the labels from
 * XMLUtil's MapItem0. A star click sets the rating and widens the Start0 sprite to match. Close
 * hides the panel again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PublicXml;
using LitJson;
using System;
using System.Text;
using Object = UnityEngine.Object;

public class PanelStarResult : MonoBehaviour
{
    public int ResultID;

    public bool isopen;

    public GameObject Start1;
    public GameObject Start2;
    public GameObject Start3;
    public GameObject Start4;
    public GameObject Start5;

    public UILabel LabelStarNum;
    public UISprite Start0;

    public UILabel LabelMapName2;
    public UILabel LabelAuthor;
    public UILabel LabelPlayNum;
    public UILabel LabelTime;

    /// <summary>
    /// Keyed by map id; ClickBtn reads each value as a Time.time timestamp for the 60-second
    /// cooldown.
    /// </summary>
    public Dictionary<int, float> StarDic = new Dictionary<int, float>();
    public int star;

    public void InitData()
    {
        // The child must be active during the search or its descendants would not be returned; it
        // is hidden again at the end.
        NGUITools.SetActive(transform.GetChild(0).gameObject, true);
        Transform[] ts = gameObject.GetComponentsInChildren<Transform>();
        foreach (Transform child in ts)
        {
            if (child.gameObject.name == "Start1")
            {
                Start1 = child.gameObject;
                UIEventListener.Get(child.gameObject).onClick = ClickBtn;
            }
            else if (child.gameObject.name == "Start0")
            {
                Start0 = child.gameObject.GetComponent<UISprite>();
            }
            else if (child.gameObject.name == "Start2")
            {
                Start2 = child.gameObject;
                UIEventListener.Get(child.gameObject).onClick = ClickBtn;
            }
            else if (child.gameObject.name == "Start3")
            {
                Start3 = child.gameObject;
                UIEventListener.Get(child.gameObject).onClick = ClickBtn;
            }
            else if (child.gameObject.name == "Start4")
            {
                Start4 = child.gameObject;
                UIEventListener.Get(child.gameObject).onClick = ClickBtn;
            }
            else if (child.gameObject.name == "Start5")
            {
                Start5 = child.gameObject;
                UIEventListener.Get(child.gameObject).onClick = ClickBtn;
            }
            else if (child.gameObject.name == "LabelStarNum")
            {
                LabelStarNum = child.GetComponent<UILabel>();

            }
            else if (child.gameObject.name == "LabelMapName2")
            {
                LabelMapName2 = child.GetComponent<UILabel>();
            }
            else if (child.gameObject.name == "LabelAuthor")
            {
                LabelAuthor = child.GetComponent<UILabel>();
            }
            else if (child.gameObject.name == "LabelPlayNum")
            {
                LabelPlayNum = child.GetComponent<UILabel>();
            }
            else if (child.gameObject.name == "LabelTime0")
            {
                LabelTime = child.GetComponent<UILabel>();
            }
        }
        NGUITools.SetActive(transform.GetChild(0).gameObject, false);
    }

    public IEnumerator Open(int id)
    {
        // Integer division drops the last digit, so an id of 123 gives 12.
        ResultID = id / 10;
        isopen = true;
        NGUITools.SetActive(transform.GetChild(0).gameObject, true);
        star = 0;
        // A rating of zero makes the sprite zero wide, so no stars show until one is clicked.
        Start0.width = star * 100;

        PanelMapMenu.MapItem item0 = XMLUtil.GetInstance().MapItem0;

        LabelMapName2.text = item0.mapName;
        LabelAuthor.text = "@" + item0.author;
        LabelPlayNum.text = HRLanguageManager.GetTextByKey("TEXT87") + item0.down.ToString();

        // Every label is filled before this first yield, so the panel is ready as soon as the
        // coroutine starts.
        yield return 1;
    }
    IEnumerator play(int id)
    {
        // Only the first BoxCollider found among the children is disabled.
        GetComponentInChildren<BoxCollider>().enabled = false;
        yield return 1;

    }

    public void Close()
    {
        isopen = false;
        NGUITools.SetActive(transform.GetChild(0).gameObject, false);
    }
    void Update()
    {

    }

    /// <summary>
    /// Matches descendants by name and sets the text of Labeltext1 and Labeltext2. The isNew flag
    /// shows or hides both the New sprite and its label.
    /// </summary>
    void SetInfo(GameObject obj, string text1, string text2, bool isNew)
    {
        Transform[] ts = obj.gameObject.GetComponentsInChildren<Transform>();
        foreach (Transform child in ts)
        {
            if (child.gameObject.name == "Labeltext1")
            {
                UILabel L1 = child.GetComponent<UILabel>();
                L1.text = text1;
            }
            else if (child.gameObject.name == "Labeltext2")
            {
                UILabel L2 = child.GetComponent<UILabel>();
                L2.text = text2;
            }
            else if (child.gameObject.name == "New")
            {
                child.GetComponent<UISprite>().enabled = isNew;
                child.GetComponentInChildren<UILabel>().enabled = isNew;
            }
        }
    }
    /// <summary>
    /// Resetting before enabling makes the tween replay from scale 2 down to scale 1 over 0.3
    /// seconds, even if it ran before.
    /// </summary>
    void PlayEffect(GameObject go)
    {
        TweenScale scale = go.GetComponent<TweenScale>();
        scale.from = new Vector3(2,2,2);
        scale.to = new Vector3(1,1,1);
        scale.duration = 0.3f;
        scale.ResetToBeginning();
        scale.enabled = true;
        scale.Play(true);
    }
    void ClickBtn(GameObject go)
    {
        HRMusicManager.GetInstance().PlayVoice("Click");
        if (go.name.Contains("Start"))
        {
            PanelMapMenu.MapItem item0 = XMLUtil.GetInstance().MapItem0;
            // The author check always applies; the cooldown check only applies to maps already in
            // StarDic.
            if (StarDic.ContainsKey(item0.mapId) || item0.author == PlayerPrefs.GetString("SaveAccount"))
            {
                if (item0.author == PlayerPrefs.GetString("SaveAccount"))
                {
                    SceneManage.GetInstance().m_UIPanelCombat.ShowText(HRLanguageManager.GetTextByKey("LTEXT90"), 1);
                    return;
                }
                else
                {
                    // Time.time counts seconds since startup. For example, a stored 100 and a
                    // current 130 give 30, which is within 60, so the click is refused.
                    if (Time.time - StarDic[item0.mapId] <= 60)
                    {
                        // The cast truncates the remaining seconds, so 29.7 shows as 29S.
                        SceneManage.GetInstance().m_UIPanelCombat.ShowText(HRLanguageManager.GetTextByKey("LTEXT89") + ((int)(60 - (Time.time - StarDic[item0.mapId]))).ToString() + "S", 1);
                        return;

                    }
                }
            }
            // "Start3" becomes "3", so star is 3 and the width is 300. Only Start1 to Start5 have
            // this handler, so the parsed value is 1 to 5.
            string s = go.name.Replace("Start", string.Empty);
            star = int.Parse(s);
            Start0.width = star * 100;
        }
    }
}
