/*
 * Shows the task list. OpenTask loads the "UI" scene under this object and runs InitData, which
 * binds the row template, the container and the close handlers by child name. It then removes old
 * rows and adds one SelfTask row for each task of type 1 or 2 from TaskUtil. Closing also reopens
 * a view through PanelSetting when a "PanelSet" scene exists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PublicXml;

public class TaskUI : MonoBehaviour
{   
	/// <summary>
	/// Set only in InitData, so GetInstance returns null before OpenTask.
	/// </summary>
	private static TaskUI mInstance;

	public GameObject prefab;
	public GameObject Item;
	public BoxCollider BtnClose;

	public static TaskUI GetInstance()
	{
		return mInstance;
	}

	/// <summary>
	/// "BtnClose" and "BtnClose1" both store into BtnClose, so the one found last stays bound,
	/// though both get OnClicked.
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
		Transform[] tfs = this.gameObject.GetComponentsInChildren<Transform>();
		foreach (Transform tf in tfs)
		{
			if (tf.name == "0")
			{
				prefab = tf.gameObject;
				NGUITools.SetActive(prefab, false);
			}
			else if (tf.name == "Item")
			{
				Item = tf.gameObject;
			}
			else if(tf.name == "BtnClose")
			{
				BtnClose = tf.transform.GetComponent<BoxCollider>();
				if(BtnClose != null)
				{ 
					UIEventListener listener = UIEventListener.Get(BtnClose.gameObject);
				    listener.onClick = OnClicked;
				}
			}
			else if(tf.name == "BtnClose1")
			{
				BtnClose = tf.transform.GetComponent<BoxCollider>();
				if(BtnClose != null)
				{ 
					UIEventListener listener = UIEventListener.Get(BtnClose.gameObject);
				    listener.onClick = OnClicked;
				}
			}
			else if(tf.name == "Left")
			{
				 tf.gameObject.GetComponent<UIAnchor>().uiCamera = tempCamera.cachedCamera;
			}
		}
	}

	public void OpenTask()
	{
        SceneManage.GetInstance().OpenScene("UI", this.gameObject.transform);
		InitData();
		// Shows the first child of this object, which holds the list.
		NGUITools.SetActive(transform.GetChild(0).gameObject, true);
		List<Task>  list = TaskUtil.GetInstance().getTask();
		 ClearList();
		 CreatList(list);
	}

	public void OnClicked(GameObject obj)
	{
		HRMusicManager.GetInstance().PlayVoice("Click");
		SceneManage.GetInstance().CloseScene("UI");
		
		if(SceneManage.GetInstance().GetScene("PanelSet")!=null)
		    SceneManage.GetInstance().GetScene("PanelSet").transform.parent.GetComponent<PanelSetting>().OpenAnthorScene(false,1) ;
	}

	/// <summary>
	/// i is the index in the full list, so a skipped task leaves a gap. If index 1 has TypeID 3,
	/// the rows sit at y 0 and -160.
	/// </summary>
	public void CreatList(List<Task> list)
	{
		for (int i = 0; i < list.Count;i ++)
		{
			if(list[i].TypeID==1||list[i].TypeID==2)
				TaskClone(list[i],i);
		}
	}

	public void TaskClone(Task Task0,int i)
	{
		GameObject clone = UnityEngine.Object.Instantiate(prefab) as GameObject;
		NGUITools.SetActive(clone,true);

		clone.transform.parent = prefab.transform.parent;
		clone.transform.localPosition = new Vector3(0,-80*i,0);
		clone.transform.localScale = Vector3.one;
		clone.transform.localEulerAngles = Vector3.zero;

		NGUITools.SetActive(clone,true);
		SelfTask self = clone.GetComponent<SelfTask>();
		if(self == null)
		{
		   self = clone.AddComponent<SelfTask>(); 
		}
		self.InitData(Task0);
	}

	/// <summary>
	/// Keeps only the template named "0". Destroy runs at the end of the frame, so the indexes stay
	/// valid in the loop.
	/// </summary>
	public void ClearList()
	{
		for(int i =0 ;i<Item.transform.childCount;i++)
		{
			if(Item.transform.GetChild(i).name != "0")
			Destroy(Item.transform.GetChild(i).gameObject);
		}
	}
}
