using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Builds the achievement panel: it finds the parts of the panel by child name, clones one row per
/// achievement from a hidden template row and slides the first rows in one after another.
/// </summary>
public class PanelAchievement : MonoBehaviour
{
    private GameObject btnClose;
    /// <summary>
    /// Rows are cloned from this template, so it must be found before InitScrollView runs.
    /// </summary>
    private GameObject mItem;                  //滚动条初始数据对象

    private float latertime = 0.05f;            //滚动条信息间隔时间
    /// <summary>
    /// Stays false while the rows animate in, so the close button does nothing until the coroutine
    /// finishes.
    /// </summary>
    private bool canClose = true;               //是否可点击关闭可缓强播放动画

    //成就信息数据链表
    private List<AchieveMent> Alist = new List<AchieveMent>();

    //成就室初始化加载信息初始化
    public void InitData()
    {
        //获得摄像机
        UICamera[] parent = gameObject.GetComponentsInParent<UICamera>();
        UICamera cameras = null;
        // Takes the first parent camera named "Camera 1"; the Left and Right anchors below use its
        // camera.
        foreach (UICamera c in parent)
        {
            if (c.gameObject.name == "Camera 1")
            {
                cameras = c;
                break;
            }
        }
        //获得对象
        Transform[] objs = gameObject.GetComponentsInChildren<Transform>();
        foreach (Transform t in objs)
        {
            if (t.name == "Left")
            {
                t.gameObject.GetComponent<UIAnchor>().uiCamera = cameras.cachedCamera;
            }
            else if (t.name == "Right")
            {
                t.gameObject.GetComponent<UIAnchor>().uiCamera = cameras.cachedCamera;
            }
            else if (t.name == "btnClose")
            {
                btnClose = t.gameObject;
            }
            else if (t.name == "Item")
            {
                mItem = t.gameObject;
            }
        }
        // The template stays hidden, and each clone is switched on by itself.
        mItem.SetActive(false);
        UIEventListener.Get(btnClose.gameObject).onClick = ClickBtn;      //给关闭按钮绑定点击事件
    }

    //代码克隆生成item对象
    IEnumerator InitScrollView()
    {
        canClose = false;
        for (int i = 0; i < Alist.Count; i++)
        {
            AchieveMent ament = Alist[i];
            GameObject clone = GameObject.Instantiate(mItem) as GameObject;
            clone.SetActive(true);
            clone.transform.parent = mItem.transform.parent;
            clone.transform.localScale = Vector3.one;
            // Each row sits 100 units below the one before it; for example, row 3 is placed 300
            // units below the template.
            clone.transform.localPosition = mItem.transform.localPosition - new Vector3(0, 100, 0) * i;
            OneAchieveMent(clone, ament);
            // Only rows 0 to 9 animate and wait; later rows are placed at once with no delay.
            if (i < 10)
            {
                TweenPosition tp = clone.AddComponent<TweenPosition>();
                // The row starts 1000 units to the right and slides to its place over 0.25 s (5 ×
                // 0.05), while the next row starts 0.05 s later, so the slides overlap.
                tp.from = clone.transform.localPosition + new Vector3(1000, 0, 0);
                tp.to = clone.transform.localPosition;
                tp.duration = latertime * 5;
                tp.Play();
                yield return new WaitForSeconds(latertime);
            }
        }
        canClose = true;
        yield return 1;
    }

    private void OneAchieveMent(GameObject obj, AchieveMent ament)
    {
        //png对象初始化显示成就信息
        Color mt;
        mt = new Color();
        // Achievements whose reached count is below the target count are drawn grey; all others
        // are drawn in full white.
        if (ament.reachNum < ament.ObjectNum)
        {
            //颜色初始化，变暗
            mt = new Color(0.4f, 0.4f, 0.4f);
        }
        else
        {
            mt = new Color(1f, 1f, 1f);
        }
        Transform[] tran = obj.gameObject.GetComponentsInChildren<Transform>();
        foreach (Transform t in tran)
        {
            if (t.name == "AName")
            {
                t.gameObject.GetComponent<UILabel>().text = "[b]" + ament.AchieveName;
                t.gameObject.GetComponent<UILabel>().color = mt;
            }
            else if (t.name == "AText")
            {
                // For example, with reachNum 3 and ObjectNum 10 the line ends in "3/10", after the
                // reward amount and its label text.
                t.gameObject.GetComponent<UILabel>().text = "[b]" + ament.Info + "  +" + ament.RewardNum + " " + HRLanguageManager.GetTextByKey("TEXT71") + "   " + ament.reachNum + "/" + ament.ObjectNum;
                t.gameObject.GetComponent<UILabel>().color = mt;
            }
            else if (t.name == "ASprite")
            {
                t.gameObject.GetComponent<UISprite>().spriteName = ament.IconName;
                // Resizes the sprite to the size of the newly set icon.
                t.gameObject.GetComponent<UISprite>().MakePixelPerfect();
            }
        }
    }
    //打开面板
    public void OpenAchievement()
    {
        
            // InitData must run after the scene is opened and before the coroutine, because it
            // finds the template row and the close button that the coroutine and the click handler
            // use.
            SceneManage.GetInstance().OpenScene("PanelAchieve", gameObject.transform);
            InitData();
            Alist = AchieveCenter.GetInstance().getAchieveMentList();
            StartCoroutine(InitScrollView());
        
    }
    //点击事件
    void ClickBtn(GameObject go)
    {
        // Clicks are ignored while rows are still animating in.
        if (go.name == "btnClose" && canClose == true)//关闭返回
        {
            HRMusicManager.GetInstance().PlayVoice("Click");
            SceneManage.GetInstance().CloseScene("PanelAchieve");
            //设置界面中有显示logo图片，关闭该场景时需要关闭该logo图片
            if (SceneManage.GetInstance().GetScene("PanelSet") != null)
            {
                SceneManage.GetInstance().GetScene("PanelSet").transform.parent.GetComponent<PanelSetting>().OpenAnthorScene(false,0);
                SceneManage.GetInstance().GetScene("PanelSet").transform.parent.GetComponent<PanelSetting>().SetLogo(false);
            }
                
        }
    }
}
