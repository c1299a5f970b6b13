/*
 * Shows a ranking list fetched from the server. OpenRank opens the scene, and InitData binds the
 * anchors, close button and a hidden row template, registers for the GetRankingList notification
 * and sends the request. The reply arrives in GetRankingList, which fills rankList and hands it to
 * ShowList to clone the template once per entry. The loading overlay opens when the request is
 * sent and closes when the reply is handled.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelRank : MonoBehaviour {
 
    /// <summary>
    /// Hidden template row; ShowList clones it and uses its parent and position as the layout
    /// origin.
    /// </summary>
    GameObject CloneItem;

    List<Rank> rankList = new List<Rank>();
    /// <summary>
    /// The request sends field a as 0 and field b as showNum - 1, which is 49 here.
    /// </summary>
    int showNum = 50;

    public void InitData() {
        UICamera[] ts = gameObject.GetComponentsInParent<UICamera>();
        UICamera camera = null;
        foreach (var item in ts) {
            if (item.gameObject.name == "Camera 1") {
                camera = item;
                break;
            }
        }
        Transform[] ta = gameObject.GetComponentsInChildren<Transform>();
        foreach (var item in ta) {
            if (item.name == "Left") {
                item.gameObject.GetComponent<UIAnchor>().uiCamera = camera.cachedCamera;
            } else if (item.name == "Right") {
                item.gameObject.GetComponent<UIAnchor>().uiCamera = camera.cachedCamera;
            } else if (item.name == "btnClose") {
                UIEventListener.Get(item.gameObject).onClick = ClickBtn;
            } else if (item.name == "Item") {
                CloneItem = item.gameObject;
                // Hidden so only the clones appear in the list.
                CloneItem.SetActive(false);
            }
        }
        // The observer is registered before the request goes out, so the reply notification has a
        // listener.
        RegistNotification();
        SendRanking();
    }

    public void OpenRank() {
        SceneManage.GetInstance().OpenScene("PanelRank", gameObject.transform);
        InitData();
    }

    void SendRanking() {
        // Cleared before each request, so a failed reply leaves the list empty and ShowList draws
        // nothing.
        rankList.Clear();
        SceneManage.GetInstance().m_UIPanelCombat.OpenLoading(false);
        Dictionary<string, string> tdic = new Dictionary<string, string>();
        tdic.Add("a", "0");
        tdic.Add("b", (showNum - 1).ToString());
        string data = PublicFunction.TransToJson(tdic);
        ComMsg com = MsgUtils.NewComMsg(SERVERMESSAGE.G_USER_RANKINGLIST, "GetRankingList", data);
        ClientHandler.getInstance().SendMessageData(com);
    }

    void RegistNotification() {
        // Registers this component under the notification name GetRankingList, which matches the
        // handler method below.
        NotificationCenter.DefaultCenter().AddObserver(this, "GetRankingList");
    }

    void GetRankingList(Notification ev) {
        ResultData data = (ResultData)ev.data;

        // Only a Result of 0 is parsed; any other value goes straight to closing the loading
        // overlay.
        if (data.Result == 0) {
            Dictionary<int, Dictionary<string, string>> re = new Dictionary<int, Dictionary<string, string>>();
            Dictionary<string, string> rs = PublicFunction.DecodeJson(data.JsonData, out re);
            // Ranks are numbered 1, 2, 3 in the order re.Values yields the entries, not by score.
            int rankNum = 1;
            foreach (var item in re.Values) {
                Rank r = new Rank();
                r.rankNum = rankNum; rankNum++;
                r.Name = PublicFunction.GetStringFromDic(item, "author");
                r.rate = PublicFunction.GetFloatFromDic(item, "score");
                rankList.Add(r);
            }
        }
        // Loading is closed and ShowList is called whether or not the reply succeeded.
        SceneManage.GetInstance().m_UIPanelCombat.CloseLoading();
        ShowList();
    }

    void ClickBtn(GameObject go) {
        if (go.name == "btnClose") {
            CloseRank();
        }
    }

    public void CloseRank() {
        HRMusicManager.GetInstance().PlayVoice("Click");
        SceneManage.GetInstance().CloseScene("PanelRank");
    }

    void ShowList() {
        for (int i = 0; i < rankList.Count; i++) {
            GameObject o = GameObject.Instantiate(CloneItem) as GameObject;
            o.SetActive(true);
            // Clones are named by their zero-based index.
            o.name = i.ToString();
            o.transform.parent = CloneItem.transform.parent;
            o.transform.localScale = Vector3.one;
            // Each row sits 80 units below the previous one: row 3 is at the template's position
            // minus (0, 240, 0).
            o.transform.localPosition = CloneItem.transform.localPosition - new Vector3(0, 80, 0) * i;
            CloneItemShow(o, i, rankList[i]);
        }
    }

    void CloneItemShow(GameObject obj, int index, Rank r) {
        Transform[] ta = obj.gameObject.GetComponentsInChildren<Transform>();
        foreach (var item in ta) {
            if (item.name == "rank") {
                item.gameObject.GetComponent<UILabel>().text = r.rankNum.ToString();
            } else if (item.name == "name") {
                item.gameObject.GetComponent<UILabel>().text = r.Name;
            } else if (item.name == "rate") {
                // The score is shown with float's default ToString formatting.
                item.gameObject.GetComponent<UILabel>().text = r.rate.ToString();
            }
        }
    }

    void Update() {

    }
}

/// <summary>
/// Plain data for one row: its position, the author name and the score.
/// </summary>
class Rank {
    public int rankNum;
    public string Name;
    public float rate;
}
