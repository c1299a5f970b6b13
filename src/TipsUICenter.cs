/*
 * Shows and handles two NGUI confirmation dialogs, one for saving a map and one for quitting to
 * another scene. OpenSaveTips and OpenQuitTips activate their panel, find the buttons by child
 * name and send each click to the shared onClick handler, which branches on the clicked object's
 * name. The save panel's text input is filled from the last name confirmed here or, if none, from
 * the map record selected in XMLUtil. Confirming passes the typed name to MainUICenter.SaveMap.
 */
using PublicXml;
using UnityEngine;
using System.Collections.Generic;

public class TipsUICenter : MonoBehaviour {

    /// <summary>
    /// Set only in Start, so GetInstance returns null to any caller that runs before this
    /// component's first frame.
    /// </summary>
    protected static TipsUICenter mInstance = null;

    public GameObject mSaveTips;
    public GameObject mQuitTips;

    /// <summary>
    /// Remembers the name last confirmed with BtnOK. While it is empty, the save input falls back
    /// to the chosen map's own name.
    /// </summary>
    private string NewMapName = string.Empty;
	
    public TipsUICenter() { }

    public static TipsUICenter GetInstance() { return mInstance; }
    void Start()
    {
        mInstance = this; 
    }
	// Update is called once per frame
    void Update()
    {
        
    }
    public void OpenSaveTips()
    {
        mSaveTips.SetActive(true);
        // Children are searched by name each time the panel opens. Both buttons get the same
        // handler, and assigning onClick with = replaces any earlier handler, so reopening the
        // panel does not stack handlers.
        Transform[] mTransforms = mSaveTips.GetComponentsInChildren<Transform>();
        foreach (Transform mTransform in mTransforms)
        {
            if (mTransform.name == "BtnOK")
            {
                UIEventListener.Get(mTransform.gameObject).onClick=onClick;
            }
            else if (mTransform.name == "BtnCancel")
            {
                UIEventListener.Get(mTransform.gameObject).onClick = onClick;
            }
        }
        Dictionary<int, Map> maps = XMLUtil.GetInstance().Map_XML;
        Map mapItem = null;
        if (maps.ContainsKey(XMLUtil.GetInstance().ChooseID))
        {
            mapItem = maps[XMLUtil.GetInstance().ChooseID];
        }
        // When the chosen ID has no map record, the input gets NewMapName, which stays empty until
        // a save has been confirmed.
        if (mapItem != null)
        {
            if (NewMapName == string.Empty)
            {
                mSaveTips.GetComponentInChildren<UIInput>().value = mapItem.MapName;
                Debug.Log("1. ---" + mapItem.MapName);
            }
            else
            {
                mSaveTips.GetComponentInChildren<UIInput>().value = NewMapName;
                Debug.Log("2. ---" + NewMapName);
            }
        }else
        {
            mSaveTips.GetComponentInChildren<UIInput>().value = NewMapName;
            Debug.Log("3. ---" + NewMapName);
        }
    }
    public void OpenQuitTips()
    {
        mQuitTips.SetActive(true);
        Transform[] mTransforms = mQuitTips.GetComponentsInChildren<Transform>();
        foreach (Transform mTransform in mTransforms)
        {
            if (mTransform.name == "BtnYES")
            {
                UIEventListener.Get(mTransform.gameObject).onClick = onClick;
            }
            else if (mTransform.name == "BtnNO")
            {
                UIEventListener.Get(mTransform.gameObject).onClick = onClick;
            }
        }
    }
    void onClick(GameObject go)
    {
        if (go.name == "BtnOK")
        {
            HRMusicManager.GetInstance().PlayVoice("Click");
            // The name is stored before saving so the next OpenSaveTips shows what the user typed,
            // not the map's stored name.
            NewMapName = mSaveTips.GetComponentInChildren<UIInput>().value;
            MainUICenter.GetInstance().SaveMap(mSaveTips.GetComponentInChildren<UIInput>().value);
            mSaveTips.SetActive(false);
            Debug.Log("Save 成功");
            DataCenter.GetInstance().ShowText(HRLanguageManager.GetTextByKey("TEXT85"), 0);
            
        }
        else if (go.name == "BtnCancel")
        {
            HRMusicManager.GetInstance().PlayVoice("Cancel");
            mSaveTips.SetActive(false);
    
        }
        else if (go.name == "BtnYES")
        {
            HRMusicManager.GetInstance().PlayVoice("Click");
            mQuitTips.SetActive(false);
            Application.LoadLevel("test");
        }
        else if (go.name == "BtnNO")
        {
            HRMusicManager.GetInstance().PlayVoice("Cancel");
            mQuitTips.SetActive(false);
        }
    }
}
