using UnityEngine;
//道具面板类
public class SelfWeapon : MonoBehaviour
{
    //道具数据
    public prop m_prop = new prop();
	//数量
	public int value;
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    //初始化道具数据
   public void InitData(prop prop0)
    {
		//道具位置不变
		gameObject.transform.GetChild(0).localPosition = Vector3.zero;
        //道具信息
        m_prop.ID = prop0.ID;
        // Only ID, modelID and vlaue are copied; value keeps its own copy of the count.
        m_prop.modelID = prop0.modelID;
		m_prop.vlaue = prop0.vlaue;
		value = prop0.vlaue;
    }
}
