/*
 * Runs the save panel, which uploads and downloads the account's data through Client and can log
 * out. InitData binds the buttons by name, registers for the UpLoadFinshed and DownLoadFinshed
 * notifications and slides the panel in. Clicking up, down or logout blocks further clicks and
 * opens the loading overlay. The matching finish handler shows a result message, re-enables clicks
 * and closes the overlay. Logout takes two steps: btnLogout uploads first and sets ShouldLogout,
 * and the upload handler calls Logout only on success.
 */
using UnityEngine;

public class PanelSave : MonoBehaviour {

    GameObject btnReturn;
    GameObject btnLogin;
    GameObject btnUp;
    GameObject btnDown;
    GameObject btnLogout;
    GameObject curAccount;
    GameObject Login;
    GameObject Date;
    GameObject InputAccount;
    GameObject InputPwd;

    string curAccountName = string.Empty;
    /// <summary>
    /// Pending logout request; btnLogout sets it, and Logout or a failed upload clears it.
    /// </summary>
    bool ShouldLogout = false;
    /// <summary>
    /// False while an upload or download is in flight; ClickBtn ignores every click until a finish
    /// handler resets it.
    /// </summary>
    bool canClick = true;

    public void InitData() {
        UICamera[] ts = gameObject.GetComponentsInParent<UICamera>();
        UICamera camera = null;
        foreach (var item in ts) {
            if (item.gameObject.name == "Camera 1") {
                camera = item;
                break;
            }
        }
        // The four wired buttons, btnReturn and Date must be found here, since they are
        // dereferenced below.
        Transform[] ta = gameObject.GetComponentsInChildren<Transform>();
        foreach (var item in ta) {
            if (item.gameObject.name == "Left") {
                item.gameObject.GetComponent<UIAnchor>().uiCamera = camera.cachedCamera;
            } else if (item.gameObject.name == "Right") {
                item.gameObject.GetComponent<UIAnchor>().uiCamera = camera.cachedCamera;
            } else if (item.gameObject.name == "btnReturn") {
                btnReturn = item.gameObject;
            } else if (item.gameObject.name == "btnLogin") {
                btnLogin = item.gameObject;
            } else if (item.gameObject.name == "btnUp") {
                btnUp = item.gameObject;
            } else if (item.gameObject.name == "btnDown") {
                btnDown = item.gameObject;
            } else if (item.gameObject.name == "btnLogout") {
                btnLogout = item.gameObject;
            } else if (item.gameObject.name == "Login") {
                Login = item.gameObject;
            } else if (item.gameObject.name == "Date") {
                Date = item.gameObject;
            } else if (item.gameObject.name == "curAccount") {
                curAccount = item.gameObject;
            } else if (item.gameObject.name == "InputPwd") {
                InputPwd = item.gameObject;
            } else if (item.gameObject.name == "InputAccount") {
                InputAccount = item.gameObject;
            }
        }

        RegistNotification();

        UIEventListener.Get(btnReturn.gameObject).onClick = ClickBtn;
        UIEventListener.Get(btnUp.gameObject).onClick = ClickBtn;
        UIEventListener.Get(btnDown.gameObject).onClick = ClickBtn;
        UIEventListener.Get(btnLogout.gameObject).onClick = ClickBtn;

        // Slides btnReturn in from x = 1000 to its laid-out position over 0.5 s. to is assigned
        // before the tween is reset and played, so it holds the button's original position.
        TweenPosition t = btnReturn.AddComponent<TweenPosition>();
        t.from = new Vector3(1000, btnReturn.transform.localPosition.y, 0);
        t.to = btnReturn.transform.localPosition;
        t.ResetToBeginning();
        t.duration = 0.5f;
        t.Play();
        MoveObj(Date, true);
    }

    public void RegistNotification() {
        NotificationCenter.DefaultCenter().AddObserver(this, "UpLoadFinshed");
        NotificationCenter.DefaultCenter().AddObserver(this, "DownLoadFinshed");
    }

    /// <summary>
    /// Reuses an existing TweenPosition or adds one, then slides obj over 0.5 s. true moves it from
    /// (1000,0,0) to the origin, and false moves it back out. Each call also refreshes the
    /// curAccount label from the SaveAccount preference, which is empty if unset.
    /// </summary>
    void MoveObj(GameObject obj, bool type) {
        TweenPosition t = obj.GetComponent<TweenPosition>();
        if (t == null) {
            t = obj.AddComponent<TweenPosition>();
        }
        if (type) {
            t.from = new Vector3(1000, 0, 0);
            t.to = new Vector3(0, 0, 0);
            t.ResetToBeginning();
            t.duration = 0.5f;
            t.Play();
        } else {
            t.from = new Vector3(0, 0, 0);
            t.to = new Vector3(1000, 0, 0);
            t.ResetToBeginning();
            t.duration = 0.5f;
            t.Play();
        }
        curAccount.GetComponent<UILabel>().text = PlayerPrefs.GetString("SaveAccount", string.Empty);
    }

    public void OpenSave() {
        SceneManage.GetInstance().OpenScene("PanelSave", gameObject.transform);
        InitData();
    }

    void ClickBtn(GameObject go) {
        // Blocks every button, including return, while a transfer is pending.
        if (!canClick) {
            return;
        }
        HRMusicManager.GetInstance().PlayVoice("Click");
        if (go.name == "btnReturn") {
            SceneManage.GetInstance().CloseScene("PanelSave");
            // If a PanelSet scene is open, the PanelSetting on its parent closes the save view and
            // shows its own return button again.
            if (SceneManage.GetInstance().GetScene("PanelSet") != null) {
                SceneManage.GetInstance().GetScene("PanelSet").transform.parent.GetComponent<PanelSetting>().OpenSaveScene(false);
                SceneManage.GetInstance().GetScene("PanelSet").transform.parent.GetComponent<PanelSetting>().btnReturn.SetActive(true);
            }
        } else if (go.name == "btnUp") {
            canClick = false;
            // Uploads for the logged-in account; the result comes back through the UpLoadFinshed
            // notification.
            Client.GetInstance().UpLoad(SceneManage.GetInstance().m_Login.AccountID);
            SceneManage.GetInstance().m_UIPanelCombat.OpenLoading();
        } else if (go.name == "btnDown") {
            canClick = false;
            Client.GetInstance().DownLoad(SceneManage.GetInstance().m_Login.AccountID);
            SceneManage.GetInstance().m_UIPanelCombat.OpenLoading();
        } else if (go.name == "btnLogout") {
            canClick = false;
            Client.GetInstance().UpLoad(SceneManage.GetInstance().m_Login.AccountID);
            SceneManage.GetInstance().m_UIPanelCombat.OpenLoading();
            // The logout itself waits until UpLoadFinshed reports success.
            ShouldLogout = true;
        }
    }

    /// <summary>
    /// Does nothing unless logout was asked for; the request is used up here.
    /// </summary>
    void Logout() {
        if (!ShouldLogout) {
            return;
        }
        ShouldLogout = false;
        // Clears local data, closes both panels and blanks the saved account and password
        // preferences before reopening the login.
        SetupUtil.GetInstance().ClearAllData();
        SceneManage.GetInstance().CloseScene("PanelSet");
        SceneManage.GetInstance().CloseScene("PanelSave");
        PlayerPrefs.SetString("SaveAccount", string.Empty);
        PlayerPrefs.SetString("SavePwd", string.Empty);
        SceneManage.GetInstance().m_Login.OpenLogin();
    }

    public void UpLoadProgress(int index, int all) {
        // Shows progress in the loading overlay as (index/all), for example (3/10).
        SceneManage.GetInstance().m_UIPanelCombat.OpenLoading(string.Format("({0}/{1})", index, all));
    }

    void UpLoadFinshed(Notification ev) {
        // ev.data is cast to int; 0 means success, and any other value is handled as failure.
        int data = (int)ev.data;
        if (data == 0) {
            SceneManage.GetInstance().m_UIPanelCombat.ShowText(HRLanguageManager.GetTextByKey("Save1"), 0);
            // Logout acts only when btnLogout started this upload; a plain btnUp upload stops
            // here.
            Logout();
        } else {
            SceneManage.GetInstance().m_UIPanelCombat.ShowText(HRLanguageManager.GetTextByKey("Save2"), 0);
            // A failed upload cancels any pending logout, so the account stays logged in.
            ShouldLogout = false;
        }
        canClick = true;
        SceneManage.GetInstance().m_UIPanelCombat.CloseLoading();
    }

    void DownLoadFinshed(Notification ev) {
        int data = (int)ev.data;
        // 0 reports success and 1 shows a failure message. Any other value shows nothing but still
        // re-enables clicks and closes the overlay.
        if (data == 0) {
            SceneManage.GetInstance().m_UIPanelCombat.ShowText(HRLanguageManager.GetTextByKey("Save3"), 0);
            GameObject login = SceneManage.GetInstance().GetScene("PanelLogin");
            // With the login panel open, login is closed and LoadStart is called. Otherwise the
            // game is rebuilt in place: setup is reinitialised and InitNew starts from
            // ServerManage.play.chapterId.
            if (login != null) {
                SceneManage.GetInstance().m_Login.CloseLogin();
                SceneManage.GetInstance().LoadStart();
            } else {
                SceneManage.GetInstance().CloseScene("PanelSave");
                SetupUtil.GetInstance().initSetup();
                SceneManage.GetInstance().InitNew(ServerManage.play.chapterId);
                SceneManage.GetInstance().CloseScene("PanelSet");
            }
        } else if (data == 1) {
            SceneManage.GetInstance().m_UIPanelCombat.ShowText(HRLanguageManager.GetTextByKey("Save4"), 0);
        }
        canClick = true;
        SceneManage.GetInstance().m_UIPanelCombat.CloseLoading();
    }
}
