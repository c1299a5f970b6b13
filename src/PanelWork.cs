/*
 * Runs the work panel. InitData caches three named child buttons. OpenWork sets SceneManage's
 * GameOver flag and opens this panel, and CloseWork clears the flag and closes it. Click branches
 * on the button's name to open the world map, the task UI or the settings.
 */
using UnityEngine;
using PublicXml;

public class PanelWork : MonoBehaviour
{
    private GameObject BtnMap;
    private GameObject BtnDiary;
    private GameObject BtnSetting;
    public WorldMap map;
    public void InitData()
    {
        Transform[] ts = gameObject.GetComponentsInChildren<Transform>();
        foreach (Transform child in ts)
        {
            if (child.gameObject.name == "btnMap")
            {
                BtnMap = child.gameObject;
            }
            else if (child.gameObject.name == "btnDiary")
            {
                BtnDiary = child.gameObject;
            }
            else if (child.gameObject.name == "btnSetting")
            {
                BtnSetting = child.gameObject;
            }
        }
    }
    public void OpenWork()
    {
        SceneManage.GetInstance().GameOver = true;
        SceneManage.GetInstance().OpenScene("PanelWork",gameObject.transform);
    }
    public void CloseWork()
    {
        SceneManage.GetInstance().GameOver = false;
        SceneManage.GetInstance().CloseScene("PanelWork");
    }

    void Update()
    {
    }
    void Click(GameObject go)
    {
        if (go.name == "btnMap")
        {
            // The world map opens at the chapter stored on ServerManage.play.
            int chapterId = ServerManage.play.chapterId;
            map.OpenWorldMap(chapterId);
        }
        else if (go.name == "btnDiary")
        {
            SceneManage.GetInstance().OpenTaskUI();
        }
        else if (go.name == "btnSetting")
        {
            SceneManage.GetInstance().OpenSetting();
        }
    }
}
