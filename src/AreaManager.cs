/*
 * Keeps a set of area tiles that are cloned from one template child named Area, and makes them
 * refresh together. Start stores the instance, parks the template far to the side at x 10000 and
 * clones the first tile at cell 0,0. CloneArea and DestroyArea change the shared AreaList, and
 * each then starts refreshAllArea, which waits one frame and calls refresh on every listed tile.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AreaManager : MonoBehaviour {

    protected static AreaManager mInstance;

    //创建区域所用到的模板   刚开始时隐藏    当需要创建时克隆该对象
    GameObject mArea;

    private List<OneArea> AreaList=new List<OneArea>();			// 区域数组

	/// <summary>
	/// Returns whatever Start stored, so the result is null until this component's Start has run.
	/// </summary>
	public static AreaManager GetInstance()
	{
		if (mInstance == null)
		{

		}
		return mInstance;
	}




    
    // Use this for initialization
    void Start()
    {
        mInstance = this;

        Transform[] curform = gameObject.GetComponentsInChildren<Transform>();
        for (int i = 0; i < curform.Length; i++)
        {
            if (curform[i].name == "Area")
            {
                mArea = curform[i].gameObject;
                mArea.transform.localPosition = new Vector3(10000, 0, 0);
            }
        }

        CloneArea(0,0);
     
    }

    public List<OneArea> getAreaList()
    {
        return AreaList;
    }



    /// <summary>
    /// 删除某个区域
    /// </summary>
    /// <param name="area"></param>
    public void DestroyArea(OneArea area)
    {
        
        AreaList.Remove(area);

        StartCoroutine(refreshAllArea());
        


    }



    /// <summary>
    /// 创建某个区域
    /// </summary>
    /// <param name="x"></param>
    /// <param name="y"></param>
    public void CloneArea(int x, int y)
    {
        GameObject item = Instantiate(mArea) as GameObject;
        item.name = string.Format("Area{0}", AreaList.Count + 1);
        // Assigning parent keeps the clone's world transform, which is why the local position and
        // scale are set afterwards in the parent's own space.
        item.transform.parent = mArea.transform.parent;



        int atw = mArea.GetComponent<UISprite>().width;
        int ath = mArea.GetComponent<UISprite>().height;

        // Each cell is one template sprite in size; with a 200 by 100 template, cell 2,-1 lands at
        // 400,-100.
        item.transform.localPosition = new Vector3(atw * x, ath * y, 0);
        item.transform.localScale = Vector3.one;

        OneArea area = item.GetComponent<OneArea>();
        area.x = x;
        area.y = y;
        AreaList.Add(area);

        StartCoroutine(refreshAllArea());
       
    }



    /// <summary>
    /// Waits one frame before refreshing, so a tile cloned this frame has been started by Unity
    /// before refresh reaches it.
    /// </summary>
    private IEnumerator refreshAllArea() 
    {
        yield return 1;

        for (int i = 0; i < AreaList.Count; i++)
        {
            AreaList[i].refresh();
        }

    }




}
