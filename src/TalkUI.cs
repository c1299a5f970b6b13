/*
 * Runs three dialogue screens that SceneManage loads under this object: a list of chat lines (UI1,
 * from OpenTalk), a fading black caption (UI2, from OpenBlack) and a scrolling story text (UI3,
 * from OpenStory). Each open method loads its scene first and then calls InitData, which binds
 * fields and click handlers by looking up child names. InitData therefore has to run after the
 * scene exists. Text comes from XMLUtil dictionaries keyed by task or role ID, and coroutines play
 * the reveal. TaskUtil.FinishTask is called when the caption ends or when certain close buttons
 * are clicked. isPlay keeps OpenStory and OpenBlack from starting again while either is still
 * running.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using PublicXml;


public class TalkUI : MonoBehaviour
{   
	/// <summary>
	/// Set in InitData, not on load, so GetInstance returns null until one of the open methods has
	/// run.
	/// </summary>
	private static TalkUI mInstance;

	/// <summary>
	/// Found on the "PanelShow" child. CreatList stops adding lines as soon as this compares equal
	/// to null.
	/// </summary>
	public UIScrollView ui;
	public UIPanel panel;

	//UI
	public GameObject UI;
	/// <summary>
	/// UI, UI2 and UI3 are the screen roots bound from the children "UI1", "UI2" and "UI3".
	/// InitData hides all three, and each open method shows only its own.
	/// </summary>
	public GameObject UI2;
	public GameObject UI3;

	/// <summary>
	/// Black overlay that PlayEffectBlack0 fades in before the caption and fades out after it.
	/// </summary>
	public GameObject BackBlack;
	/// <summary>
	/// Bound from the "Texture" child. Clicks on it lower the line delay (OnClicked2), and its drag
	/// scrolling is off while CreatList runs.
	/// </summary>
	public GameObject Texture1;
	/// <summary>
	/// Story backdrop. Its BoxCollider is disabled while the text scrolls.
	/// </summary>
	public GameObject Texture0;

	public GameObject BtnClose1;
	/// <summary>
	/// Story close button, shown only after the scroll has finished.
	/// </summary>
	public GameObject BtnClose2;

    /// <summary>
    /// Story holds the caption text for OpenBlack, and Story2 holds the scrolling text for
    /// OpenStory.
    /// </summary>
    public UILabel Story;
    public UILabel Story2;

	/// <summary>
	/// Templates bound from the children "0" to "3" and hidden. Copies of "0" and "1" are made for
	/// ordinary lines, while "2" and "3" themselves are placed and shown for the lines with role
	/// IDs -1 and -2.
	/// </summary>
	public GameObject prefab;
	public GameObject prefab1;
	public GameObject prefab2;
	public GameObject prefab3;

    /// <summary>
    /// Parent of the line objects. Once Move is set, it is shifted up 125 units for each new line.
    /// </summary>
    public GameObject Item;

	public BoxCollider BtnClose;
	private bool isPlay = false;

	public int mTaskID;
	public int mRoleID;
	/// <summary>
	/// Set when a line reaches the bottom of the panel view. It stays set until ClearList.
	/// </summary>
	private bool Move=false;
	private bool End=false;
	/// <summary>
	/// Delay in seconds between lines when CreatList runs with active. OpenTalk resets it to 1,
	/// OnClicked2 lowers it and OnClicked sets it to 0.1.
	/// </summary>
	private float time =1.0f;

	public static TalkUI GetInstance()
	{
		return mInstance;
	}

	/// <summary>
	/// Finds the parent UICamera whose object is named "Camera 1", then walks the descendant
	/// transforms and matches each name. A match binds a field, hides a template or screen root, or
	/// attaches a click handler. A name that occurs twice leaves the last match bound.
	/// </summary>
	public void InitData()
	{
		mInstance = this;

		UICamera[] tCamera = this.gameObject.GetComponentsInParent<UICamera>();
		UICamera tempCamera = null;
		foreach(UICamera item in tCamera)
		{
			if(item.gameObject.name == "Camera 1")
			{
				tempCamera = item;
				break;
			}
		}
		
		// This overload skips inactive objects, so objects hidden below are not found by a later
		// InitData unless they have been shown again.
		Transform[] tfs = this.gameObject.GetComponentsInChildren<Transform>();
		foreach (Transform tf in tfs)
		{
			if (tf.name == "0")
			{
				prefab = tf.gameObject;
				NGUITools.SetActive(prefab, false);
			}
			else if (tf.name == "1")
			{
				prefab1 = tf.gameObject;
				NGUITools.SetActive(prefab1, false);
			}
			else if (tf.name == "2")
			{
				prefab2 = tf.gameObject;
				NGUITools.SetActive(prefab2, false);
			}
			else if (tf.name == "3")
			{
				prefab3 = tf.gameObject;
				NGUITools.SetActive(prefab3, false);
			}
			else if (tf.name == "BackBlack")
			{
				BackBlack = tf.gameObject;
			}
            else if (tf.name == "Story")
            {
                Story = tf.transform.GetComponent<UILabel>();
            }
            else if (tf.name == "Story2")
            {
                Story2 = tf.transform.GetComponent<UILabel>();
            }
            else if (tf.name == "Item")
            {
                Item = tf.gameObject;
            }
			else if(tf.name == "UI1")
			{
				UI = tf.gameObject;
				NGUITools.SetActive(UI, false);
			}
			else if(tf.name == "UI2")
			{
				UI2 = tf.gameObject;
				NGUITools.SetActive(UI2, false);
			}
			else if (tf.name == "UI3")
			{
				UI3 = tf.gameObject;
				NGUITools.SetActive(UI3, false);
			}
			else if(tf.name == "Left")
			{
				 // Anchors the "Left" widget to the "Camera 1" camera found above.
				 tf.gameObject.GetComponent<UIAnchor>().uiCamera = tempCamera.cachedCamera;
			}
			else if(tf.name == "BtnClose")
			{
                BtnClose1 = tf.gameObject;
				UIEventListener listener = UIEventListener.Get(tf.gameObject);
			    // "BtnClose", "BtnClose1" and "SpriteBackNO" all close the talk screen through
			    // OnClicked, which does not finish the task.
			    listener.onClick = OnClicked;
			}
			else if(tf.name == "BtnClose1")
			{
				UIEventListener listener = UIEventListener.Get(tf.gameObject);
			    listener.onClick = OnClicked;
			}
			else if (tf.name == "BtnClose2")
			{
				BtnClose2 = tf.gameObject;
				GameObject gameObject = tf.gameObject;
                if (gameObject != null)
				{
					UIEventListener listener = UIEventListener.Get(gameObject);
					listener.onClick = OnClicked3;
				}
			}
			else if (tf.name == "SpriteBackOK")
			{
                GameObject gameObject = tf.gameObject;
                if (gameObject != null)
				{
					UIEventListener listener = UIEventListener.Get(gameObject);
					// "SpriteBackOK" uses OnClicked4, which also reports the task as finished.
					listener.onClick = OnClicked4;
				}
			    
			}
			else if (tf.name == "SpriteBackNO")
			{
				BtnClose2 = tf.gameObject;
                GameObject gameObject = tf.gameObject;
                if (gameObject != null)
				{
					UIEventListener listener = UIEventListener.Get(gameObject);
					listener.onClick = OnClicked;
				}
			}
			else if(tf.name == "Texture")
			{
                GameObject gameObject = tf.gameObject;
                if (gameObject != null)
				{
					Texture1 = gameObject;
					UIEventListener listener = UIEventListener.Get(gameObject);
				    listener.onClick = OnClicked2;
				}
			}
			else if(tf.name == "Texture0")
			{
				Texture0 = tf.gameObject;
			}
            else if (tf.name == "PanelShow")
            {
                ui = tf.transform.GetComponent<UIScrollView>();
                panel = tf.transform.GetComponent<UIPanel>();
			}
		}
	}

	/// <summary>
	/// Returns at once while isPlay is set. Otherwise it joins every Dialog text of the task into
	/// one string, splits it into one-character strings and hands them to EffectStory. A task with
	/// no entry gives an empty list and an empty text.
	/// </summary>
	public void OpenStory(int TaskID)
	{
        if (isPlay) return;
		HRMusicManager.GetInstance().PlayBkMusic("Story");
		isPlay = true;
		SceneManage.GetInstance().OpenScene("UI3", this.gameObject.transform);
		InitData();
		mTaskID = TaskID;
		NGUITools.SetActive(UI3,true);
		UI3.transform.localPosition = Vector3.zero;
		NGUITools.SetActive(BtnClose2, false);
		NGUITools.SetActive(Texture0, false);
		List<Dialogue> list = new List<Dialogue>();
		if (XMLUtil.GetInstance().Dialogue_XML.ContainsKey(TaskID))
		{
			list = XMLUtil.GetInstance().Dialogue_XML[TaskID];
		}

		string str = string.Empty;
		for(int i=0 ;i<list.Count;i ++)
		{
			str = str + list[i].Dialog;
		}
		var chars = str.ToCharArray();
		List<string> charslist = new List<string>();
		foreach (var item in chars)
		{
			charslist.Add(item.ToString());
		}
		
		BtnClose2.SetActive(false);
		StartCoroutine(EffectStory(charslist));
	}

    /// <summary>
    /// Fades in the backdrop and waits 2 s, then fills Story2 in one frame. It then scrolls Story2
    /// up from y -213 over Story2.height / 100 seconds. A height of 800 ends at y 587 after 8 s,
    /// and a height of 400 ends at y 300 after 4 s. Afterwards it shows the close button and clears
    /// isPlay.
    /// </summary>
    public IEnumerator EffectStory(List<string> list)
    {
		NGUITools.SetActive(Texture0, true);
        Story2.text = string.Empty;
		EffectBlack2(Texture0, true);
		yield return new WaitForSeconds(2.0f);
        for (int i = 0; i < list.Count; i++)
        {
            Story2.text = Story2.text + list[i];
		}
		TweenPosition tp = Story2.gameObject.AddComponent<TweenPosition>();
		tp.from = new Vector3(0, -213, 0);
		if (Story2.height > 520)
		{
			tp.to = new Vector3(0, Story2.height - 213, 0);
		}
		else
		{
			tp.to = new Vector3(0, 300, 0);
		}
		float latertime = Story2.height / 100.0f;
		tp.duration = latertime;
		tp.Play();
		if(Texture0!= null)
			Texture0.gameObject.GetComponent<BoxCollider>().enabled = false;
		yield return new WaitForSeconds(latertime);
		NGUITools.SetActive(BtnClose2, true);
		EffectBlack2(BtnClose2, true);
		if (Texture0 != null)
			Texture0.gameObject.GetComponent<BoxCollider>().enabled = true;
        isPlay = false;
    }

	/// <summary>
	/// Fills the caption with the task's joined Dialog texts at alpha 0, so nothing shows until
	/// PlayEffectBlack0 fades it in.
	/// </summary>
	public void OpenBlack(int TaskID)
    {
        if (isPlay) return;
        isPlay = true;
		SceneManage.GetInstance().OpenScene("UI2", this.gameObject.transform);
		InitData();
		mTaskID = TaskID;
		UI2.transform.localPosition = Vector3.zero;
		NGUITools.SetActive(UI2,true);
		List<Dialogue> list = new List<Dialogue>();
		if (XMLUtil.GetInstance().Dialogue_XML.ContainsKey(TaskID))
		{
			list = XMLUtil.GetInstance().Dialogue_XML[TaskID];
		}
		Story.text = string.Empty;
        Story.color = new Color(1,1,1,0);
		for(int i=0 ;i<list.Count;i ++)
		{
			Story.text = Story.text + list[i].Dialog;
		}

        StartCoroutine(PlayEffectBlack0());
    }

    /// <summary>
    /// Timeline: black fades in for 2 s, the caption fades in for 2 s, then the caption fades out
    /// for 1 s. Task 930001 unlocks the shop, finishes the task and calls InitNew before fading out
    /// and closing UI2. Other tasks fade out first, finish, close UI2 and restore the chapter
    /// music.
    /// </summary>
    public IEnumerator PlayEffectBlack0()
    {
        EffectBlack2(BackBlack, true);
        yield return new WaitForSeconds(2.0f);
		EffectBlack2(Story.gameObject, true);
        yield return new WaitForSeconds(2.0f);
		EffectBlack2(Story.gameObject, false);
		yield return new WaitForSeconds(1.0f);
        if (mTaskID == 930001)
        {
            SceneManage.GetInstance().m_Shop.UnlockAll();
            TaskUtil.GetInstance().FinishTask(mTaskID);
            SceneManage.GetInstance().InitNew(20010);
            yield return new WaitForSeconds(1f);
            EffectBlack2(BackBlack, false);
            yield return new WaitForSeconds(1.0f);
			SceneManage.GetInstance().CloseScene("UI2");
        }
        else
        {
            yield return new WaitForSeconds(1.0f);
            EffectBlack2(BackBlack, false);
            TaskUtil.GetInstance().FinishTask(mTaskID);
            yield return new WaitForSeconds(1.0f);
            SceneManage.GetInstance().CloseScene("UI2");
			HRMusicManager.GetInstance().PlayBkMusic(ServerManage.play.chapterId);
        }
        isPlay = false;
    }

	/// <summary>
	/// Fades the widget's alpha from 0 to 1 when active is true, or from 1 to 0 when it is false,
	/// keeping its RGB. The object reuses one TweenColor. Objects without a UIWidget are left
	/// unchanged. ResetToBeginning lets a tween that already ran play again.
	/// </summary>
	public void EffectBlack2(GameObject obj,bool active)
	{
       UIWidget widget= obj.GetComponent<UIWidget>();
        if (widget != null)
        {
            TweenColor tc = obj.GetComponent<TweenColor>();
            if (tc == null)
            {
                tc = obj.AddComponent<TweenColor>();
            }
            if (active)
            {
                tc.from = new Color(widget.color.r, widget.color.g, widget.color.b,0);
                tc.to = new Color(widget.color.r, widget.color.g, widget.color.b,1);
            }
            else
            {
                tc.from = new Color(widget.color.r, widget.color.g, widget.color.b,1);
                tc.to = new Color(widget.color.r, widget.color.g, widget.color.b,0);
            }
            tc.ResetToBeginning();
            tc.enabled = true;
            tc.Play(true);
        }
	}

	/// <summary>
	/// Not blocked by isPlay. The list starts with one random line from the role's Dialogue2_XML
	/// entry, if any, followed by all of the task's Dialogue_XML lines.
	/// </summary>
	public void OpenTalk(int TaskID,int RoleID,bool active = false)
	{
				SceneManage.GetInstance().OpenScene("UI1", this.gameObject.transform);
				InitData();
				NGUITools.SetActive(UI,true);
				End = false;
				mTaskID = TaskID;
				mRoleID = RoleID;
				time = 1.0f;
				List<Dialogue> list = new List<Dialogue>();
				if (XMLUtil.GetInstance().Dialogue2_XML.ContainsKey(RoleID))
				{
                    list = XMLUtil.GetInstance().Dialogue2_XML[RoleID];
                    int idx = UnityEngine.Random.Range(0, list.Count);
                    var temp = list[idx];
                    // The chosen line goes into a fresh list, so the appends below do not change
                    // the list stored in Dialogue2_XML.
                    var tlist = new List<Dialogue>();
                    tlist.Add(temp);
                    list = tlist;
				}
		        if (XMLUtil.GetInstance().Dialogue_XML.ContainsKey(TaskID))
				{
					List<Dialogue> list2 = new List<Dialogue>();
					list2 = XMLUtil.GetInstance().Dialogue_XML[TaskID];
					for(int i=0 ;i< list2.Count;i ++)
					{
						list.Add(list2[i]);
					}
				}

				// With active true, two extra lines with RoleID -1 and -2 are appended, and
				// TaskClone shows them through prefab2 and prefab3.
				int count = 0;
				if(active)
				   count = 2;

				for(int i=0 ;i< count;i ++)
				{
					Dialogue dialogue = new Dialogue();
					dialogue.RoleID = -1-i;
					dialogue.Dialog = "你吗炸了"+i;
					list.Add(dialogue);
				}
				
				// A previous run with active may have left these templates visible.
				NGUITools.SetActive(prefab2, false);
				NGUITools.SetActive(prefab3, false);
		 		ClearList();
				StartCoroutine(CreatList(list,active));
	}

	public void OnClicked4(GameObject obj)
	{
		HRMusicManager.GetInstance().PlayVoice("Click");
		SceneManage.GetInstance().CloseScene("UI1");
		SceneManage.GetInstance().ReleaseUnUsedAssets();
		StartCoroutine(CloseWaiting());
		TaskUtil.GetInstance().FinishTask(mTaskID);
	}
	/// <summary>
	/// Clears isPlay so that another story or caption can be opened.
	/// </summary>
	public void OnClicked3(GameObject obj)
	{
		isPlay = false;
		HRMusicManager.GetInstance().PlayVoice("Click");
		SceneManage.GetInstance().CloseScene("UI3");
		SceneManage.GetInstance().ReleaseUnUsedAssets();
		StartCoroutine(CloseWaiting());
		TaskUtil.GetInstance().FinishTask(mTaskID);
	}

	public void OnClicked(GameObject obj)
	{
		HRMusicManager.GetInstance().PlayVoice("Click");
		time = 0.1f;
		if(!End)
		{
		}

		SceneManage.GetInstance().CloseScene("UI1");
		StartCoroutine(CloseWaiting());
	}
	
	/// <summary>
	/// Waits 0.1 s and ends. The callers do not wait for it.
	/// </summary>
	public IEnumerator CloseWaiting()
	{
		yield return new WaitForSeconds(0.1f);
	}

	/// <summary>
	/// Each click cuts 0.2 s until the value is at or below 0.05, and then it is held at 0.05.
	/// Starting from 1, five clicks give 0.8, 0.6, 0.4, 0.2 and about 0, and the sixth gives 0.05.
	/// </summary>
	public void OnClicked2(GameObject obj)
	{
		if(time <= 0.05f)
		{
			time = 0.05f;
		}
		else
		{
			time -= 0.2f;
		}
	}

	/// <summary>
	/// Creates the lines one at a time, awaiting TaskClone for each, and waits time between lines
	/// only when active. At the end the close button is shown only when active is false, its alpha
	/// fades from 0 to 1 over 0.5 s, dragging is turned back on and End is set.
	/// </summary>
	public IEnumerator CreatList(List<Dialogue> list,bool active)
	{
		Texture1.GetComponent<UIDragScrollView>().enabled = false;
		BtnClose1.SetActive(false);
		for (int i = 0; i < list.Count;i ++)
		{
			yield return StartCoroutine(TaskClone(list[i],i));
			if (this.ui == null)
			{
				break;
			}
			if(active)
			yield return new WaitForSeconds(time);
		}
		
		if (BtnClose1 != null)
		{
			BtnClose1.SetActive(!active);
			TweenAlpha ta = BtnClose1.AddComponent<TweenAlpha>();
			ta.from = 0;
			ta.to = 1;
			ta.duration = 0.5f;
			ta.Play();
			Texture1.GetComponent<UIDragScrollView>().enabled = true;
			End = true;
		}
		
	}

	/// <summary>
	/// RoleID -1 and -2 reuse prefab2 and prefab3 directly. RoleID 100 gets a copy of prefab, and
	/// any other ID gets a copy of prefab1.
	/// </summary>
	public IEnumerator TaskClone(Dialogue Talk0,int i)
	{
		GameObject clone;
		if(Talk0.RoleID == -1)
			clone = prefab2;
		else if(Talk0.RoleID == -2)
		    clone = prefab3;
		else
		{
			if(Talk0.RoleID == 100)
				clone = UnityEngine.Object.Instantiate(prefab) as GameObject;
			else
				clone = UnityEngine.Object.Instantiate(prefab1) as GameObject;
		}

		if (clone == null)
		{
			yield break;
		}
		NGUITools.SetActive(clone,true);

		clone.transform.parent = prefab.transform.parent;
		// Lines are 125 units apart, so index 3 sits at y -375.
		clone.transform.localPosition = new Vector3(0,-125*i,0);
		clone.transform.localScale = Vector3.one;
		clone.transform.localEulerAngles = Vector3.zero;

		NGUITools.SetActive(clone,true);
		if(Talk0.RoleID == 100||Talk0.RoleID<0)
		clone.gameObject.GetComponentInChildren<RoleCloth>().ShowCloth();
		// With a view height of 400, index 3 gives -425 <= -400 and sets Move.
		if (clone.transform.localPosition.y - 50 <= -panel.GetViewSize().y)
		{
			Move = true;
		}
        // Only positive role IDs get SelfTalk text. Zero and negative IDs just scroll for 0.2 s
        // when Move is set.
        if (Talk0.RoleID > 0)
        {
           SelfTalk self = clone.GetComponent<SelfTalk>();
           if (self == null)
           {
              self = clone.AddComponent<SelfTalk>(); 
              // The SelfTalk delay is set only when the component is newly added: 0.05 s while
              // time is above 0.5, otherwise 0.
              if (time > 0.5f)
              {
                  self.time = 0.05f;
              }
              else
              {
                self.time = 0;
              }
           }
           yield return StartCoroutine(self.InitData(Talk0));
           if (Move)
           {
              TweenPosition tween = Item.GetComponent<TweenPosition>();
              if (tween == null)
              {
                  tween = Item.AddComponent<TweenPosition>();
              }
              tween.from = Item.transform.localPosition;
              tween.to = Item.transform.localPosition + new Vector3(0, 125, 0);
              tween.ResetToBeginning();
              tween.enabled = true;
              // The scroll lasts the smaller of 0.2 s and time.
              if (time > 0.2f)
              {
                  tween.duration = 0.2f;
              }
              else
              {
                  tween.duration = time;
             }
              tween.Play(true);
           }
           yield return StartCoroutine(self.InitLabel(Talk0));
        }
        else
        {
           if (Move)
           {
              TweenPosition tween = Item.GetComponent<TweenPosition>();
               if (tween == null)
               {
                   tween = Item.AddComponent<TweenPosition>();
               }
               tween.from = Item.transform.localPosition;
               tween.to = Item.transform.localPosition+new Vector3(0, 125, 0);
               tween.ResetToBeginning();
               tween.enabled = true;
               tween.duration = 0.2f;
               tween.Play(true);
               yield return new WaitForSeconds(0.2f);
           }
        }
	}

	/// <summary>
	/// Keeps the template children "0" to "3". Destroy takes effect at the end of the frame, so the
	/// child indexes stay stable during the loop.
	/// </summary>
	public void ClearList()
	{
		Move = false;
		for (int i = 0; i < Item.transform.childCount;i ++)
		{
			if(Item.transform.GetChild(i).name != "0"&& Item.transform.GetChild(i).name != "1"&& Item.transform.GetChild(i).name != "2"&& Item.transform.GetChild(i).name != "3")
			  Destroy(Item.transform.GetChild(i).gameObject);
		}
	}
}
