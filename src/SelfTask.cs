/*
 * Fills a task list entry from a task record and makes it clickable. InitData writes the title,
 * the description and the main or side type into child labels found by name. It then wires the
 * first BoxCollider under the entry to OnClicked, which walks back through earlier task ids to
 * choose which dialogue to open.
 */
using UnityEngine;

public class SelfTask : MonoBehaviour
{
    //任务数据
    public PublicXml.Task Task0;
    //任务标题
    public UILabel LabelTitle;
    //任务内容
    public UILabel LabelContent;
    public UILabel LabelType1;
    //初始化任务数据
    public void InitData(PublicXml.Task task0)
    {
        //任务名字为任务ID
        this.name = task0.TaskID.ToString();
        this.Task0 = task0;
        Transform[] trans = this.gameObject.GetComponentsInChildren<Transform>();
        for (int i = 0; i < trans.Length; i++)
        {
            //任务标题
            if (trans[i].name == "LabelTitle")
            {
                LabelTitle = trans[i].GetComponent<UILabel>();
                LabelTitle.text = task0.name.ToString();
            }
            //任务内容
            else if (trans[i].name == "LabelContent")
            {
                LabelContent = trans[i].GetComponent<UILabel>();
                LabelContent.text = task0.Describe;

            }
            //任务主线支线
            else if (trans[i].name == "LabelType1")
            {
                LabelType1 = trans[i].GetComponent<UILabel>();
                // A TypeID of 1 shows text TEXT6; any other value shows TEXT7.
                if (task0.TypeID == 1)
                {
                    LabelType1.text = HRLanguageManager.GetTextByKey("TEXT6");
                }
                else
                {
                    LabelType1.text = HRLanguageManager.GetTextByKey("TEXT7");
                }

            }
        }
        //获取碰撞器
        BoxCollider box = this.GetComponentInChildren<BoxCollider>();
        // Without a BoxCollider the entry still shows its data but ignores clicks.
        if (box != null)
        {
            UIEventListener listener = UIEventListener.Get(box.gameObject);
            //添加点击监听
            listener.onClick = this.OnClicked;
        }

    }

    void OnClicked(GameObject obj)
    {
        PublicXml.Task task = new PublicXml.Task();
        //设置对话的时候，上一个任务触发
        task.TaskID = Task0.PreTaskID;
        // Integer division keeps the leading digits, e.g. 930012 / 10000 = 93; only in that case
        // is the full record loaded from Task_XML.
        if (task.TaskID / 10000 == 93)
        {
            //可能是通过他的前一个任务触发的
            task.TaskID = Task0.PreTaskID;
            task = PublicXml.XMLUtil.GetInstance().Task_XML[task.TaskID];
        }
        // If the first check did not run, task is the newly built object, so this test reads its
        // initial PreTaskID. Otherwise, a record whose PreTaskID is 920003 leads to loading
        // 920003, and the talk opens for that record's own PreTaskID.
        if (task.PreTaskID / 10000 == 92)
        {
            //可能是通过他的前一个任务触发的
            task.TaskID = task.PreTaskID;
            task = PublicXml.XMLUtil.GetInstance().Task_XML[task.TaskID];
            task.TaskID = task.PreTaskID;
        }
        //设置对话
        SceneManage.GetInstance().m_TalkUI.OpenTalk(task.TaskID, Task0.NpcContactID, false); 
    }

}
