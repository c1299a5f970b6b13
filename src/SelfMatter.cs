/*
 * Builds a map-name marker under this object from a template. InitData clones the template and
 * parents it here with a rotation opposite to this object's. It writes the name into the first
 * UILabel, widens the background sprite to fit the text, and then hides the label.
 */
using UnityEngine;

public class SelfMatter : MonoBehaviour
{
    //挑战关卡
    public int CapterId;
    //名字显示
    public UILabel label0;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
    public void InitData(string Name, GameObject obj)
    {
        //复制一份
        GameObject temp = GameObject.Instantiate(obj) as GameObject;
        // The clone is activated at once so that its children are found by the lookups below and
        // its label can be measured.
        temp.gameObject.SetActive(true);
        //父物体等于自己
        temp.transform.parent = this.transform;
        temp.transform.localScale = Vector3.one;
        //确保位置为0
        temp.transform.transform.localPosition = new Vector3(0f, 0f, 0f);
        //确保与父物体反向旋转，位置保持正确
        temp.transform.transform.localEulerAngles = -this.transform.localEulerAngles;
        //获取label
        UILabel thislabel = temp.GetComponentInChildren<UILabel>();
        thislabel.text = Name;
        label0 = thislabel;
        Transform[] trans = temp.transform.GetComponentsInChildren<Transform>();
        UISprite lablebackSprite = null;
        UISprite sprite0 = null;
        GameObject Stars = null;
        // The loop keeps the last child found with each name. The template must contain
        // "LableMapNameBack" and "TASK", because the code after the loop uses both as present. The
        // background is then set to the printed text width plus 100 while the label is still
        // active, e.g. 80 becomes 180.
        for (int i = 0; i < trans.Length; i++)
        {
            if (trans[i].name == "LableMapNameBack")
            {
                lablebackSprite = trans[i].transform.GetComponent<UISprite>();
            }
            else if (trans[i].name == "TASK")
            {
                sprite0 = trans[i].GetComponent<UISprite>();
                //设置正确的旋转方向，保持镜像
                sprite0.transform.localEulerAngles = new Vector3(0f, 0f, -temp.transform.localEulerAngles.z);
            }
            else if (trans[i].name == "Stars")
            {
                Stars = trans[i].gameObject;
            }
        }
        //设置背景大小为字体大小+100
        lablebackSprite.width = (int)thislabel.printedSize.x + 100;
        //打开背景
        lablebackSprite.enabled = true;

        // Only in chapters 11130 and 11140 does the TASK sprite keep its template state; in every
        // other chapter it is disabled.
        if (ServerManage.play.chapterId == 11130 || ServerManage.play.chapterId == 11140)
        {
        }
        else
        {
            sprite0.enabled = false;
        }
        //设置名字时隐藏
        NGUITools.SetActive(label0.gameObject, false);
    }
}
