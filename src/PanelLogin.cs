/*
 * Drives an NGUI login and registration screen, sends account requests to the server and reacts to
 * its replies. InitData binds every widget by child name, wires the four buttons to ClickBtn and
 * registers this object for reply notifications before CheckLogin tries an automatic login from
 * credentials saved in PlayerPrefs. ClickBtn runs local checks and then login or register, whose
 * replies come back as ReturnLogin or ReturnGister. A first successful login from the form also
 * asks, through checkData, whether the account has an archive. canClick is cleared while a login
 * or register request is pending and set again when ReturnLogin or ReturnGister handles the reply.
 */
using System.Collections.Generic;
using System;
using System.Text;

using UnityEngine;
public class PanelLogin : MonoBehaviour {
    //登录、注册页面
    private GameObject Login;
    private GameObject Regist;
    //logo
    private GameObject mLogo;
    //回退按钮
    private GameObject btnBack;
    //登陆按钮
    private GameObject btnLogin;
    //注册按钮
    private GameObject btnRegist;
    //转到注册按钮
    private GameObject btnToRegist;
    //登录账号文字
    private UILabel LoginAccountLabel;
    //登录密码文字
    private UILabel LoginPwdLabel;
    //注册账号文字
    private UILabel RegistAccountLabel;
    //注册密码文字
    private UILabel RegistPwdLabel;
    //重复注册密码文字
    private UILabel RegistPwd2Label;
    //注册邮箱文字
    private UILabel RegistEmailLabel;

    //登录账号输入框
    private UIInput LoginAccountInput;
    //登录密码输入框
    private UIInput LoginPwdInput;
    //注册账号输入框
    private UIInput RegistAccountInput;
    //注册密码输入框
    private UIInput RegistPwdInput;
    //重复注册密码输入框
    private UIInput RegistPwd2Input;
    //注册邮箱输入框
    private UIInput RegistEmailInput;
    /// <summary>
    /// Stays -1 until a successful login or register reply sets it from the id under key a; it is
    /// then mirrored into SelfMapUtil.
    /// </summary>
    public int AccountID = -1;

    /// <summary>
    /// Cleared by CheckLogin, SendLogin and SendRegist once a request is sent; ReturnLogin and
    /// ReturnGister set it again, so ClickBtn ignores presses in between.
    /// </summary>
    private bool canClick = true;
    
    /// <summary>
    /// Must run before any other method here, because every widget field is null until the child
    /// walk below binds it.
    /// </summary>
    public void InitData()
    {
        //获取场景主摄像机
        UICamera[] uiCameras = this.gameObject.GetComponentsInParent<UICamera>();
        // Stays null if no parent UICamera is named Camera 1, and the Left and Right anchor
        // assignments below then throw.
        UICamera main = null;
        foreach (UICamera child in uiCameras)
        {
            if (child.gameObject.name == "Camera 1")
            {
                main = child;
                break;
            }
        }

        // The search covers this panel and its active descendants, and it matches children by
        // exact name. Every name tested here must exist, or the calls after the loop throw on a
        // null field.
        Transform[] trans = this.gameObject.GetComponentsInChildren<Transform>();
        foreach (Transform tran in trans)
        {
            if (tran.name == "Left") {
                tran.gameObject.GetComponent<UIAnchor>().uiCamera = main.cachedCamera;
            } else if (tran.name == "Right") {
                tran.gameObject.GetComponent<UIAnchor>().uiCamera = main.cachedCamera;
            }
             else if (tran.name == "Login") {
                Login = tran.gameObject;
            } else if (tran.name == "Regist") {
                Regist = tran.gameObject;
            }
            else if (tran.name == "btnBack") {
                btnBack = tran.gameObject;
                
            } else if (tran.name == "btnLogin") {
                btnLogin = tran.gameObject;
            } else if (tran.name == "btnRegist") {
                btnRegist = tran.gameObject;
                
            } else if (tran.name == "btnToRegist") {
                btnToRegist = tran.gameObject;
            }else if (tran.name == "LoginAccountLabel") {
                LoginAccountLabel = tran.gameObject.GetComponent<UILabel>();
                
            } else if (tran.name == "LoginPwdLabel") {
                LoginPwdLabel = tran.gameObject.GetComponent<UILabel>();
            } else if (tran.name == "RegistAccountLabel") {
                RegistAccountLabel = tran.gameObject.GetComponent<UILabel>();
                
            } else if (tran.name == "RegistPwdLabel") {
                RegistPwdLabel = tran.gameObject.GetComponent<UILabel>();
            }
            else if (tran.name == "RegistPwd2Label") {
                RegistPwd2Label = tran.gameObject.GetComponent<UILabel>();
                
            } else if (tran.name == "RegistEmailLabel") {
                RegistEmailLabel = tran.gameObject.GetComponent<UILabel>();
            }else if (tran.name == "LoginAccount") {
                LoginAccountInput = tran.gameObject.GetComponent<UIInput>();
            } else if (tran.name == "LoginPwd") {
                LoginPwdInput = tran.gameObject.GetComponent<UIInput>();
            } else if (tran.name == "RegistAccount") {
                RegistAccountInput = tran.gameObject.GetComponent<UIInput>();
            } else if (tran.name == "RegistPwd") {
                RegistPwdInput = tran.gameObject.GetComponent<UIInput>();
            } else if (tran.name == "RegistPwd2") {
                RegistPwd2Input = tran.gameObject.GetComponent<UIInput>();
            } else if (tran.name == "RegistEmail") {
                RegistEmailInput = tran.gameObject.GetComponent<UIInput>();
            }else if (tran.name == "Logo") {
                mLogo = tran.gameObject;
            }
        }
        // The back button and logo stay hidden until OpenSecene shows the logo and picks which
        // form to show.
        btnBack.gameObject.SetActive(false);
        mLogo.SetActive(false);
        //注册通知
        RegistNotification();
        // Five inputs are capped at 10 characters. The email input has no limit here.
        LoginAccountInput.characterLimit = 10;
        LoginPwdInput.characterLimit = 10;
        RegistAccountInput.characterLimit = 10;
        RegistPwdInput.characterLimit = 10;
        RegistPwd2Input.characterLimit = 10;
        // onClick is assigned, not added to, so calling InitData again still leaves one handler
        // per button.
        UIEventListener.Get(btnBack.gameObject).onClick = ClickBtn;
        UIEventListener.Get(btnLogin.gameObject).onClick = ClickBtn;
        UIEventListener.Get(btnRegist.gameObject).onClick = ClickBtn;
        UIEventListener.Get(btnToRegist.gameObject).onClick = ClickBtn;
        // Runs last because it may call OpenSecene, which needs every field bound above.
        CheckLogin();
    }

    //打开
    public void OpenLogin()
    {
        // Opens the scene before InitData, which then searches the panel's children.
        SceneManage.GetInstance().OpenScene("PanelLogin",this.gameObject.transform);
        InitData();
    }

    //关闭
    public void CloseLogin()
    {
        SceneManage.GetInstance().CloseScene("PanelLogin");
    }

    /**
    * 通知类
    *
    * 负责登录中的通知注册与回调。
    */
    private void RegistNotification()
    {
        // These names match the callback names given to MsgUtils.NewComMsg in login, register and
        // checkData, and the two names passed to ShowInfo in ReturnHaveDate, so each reply or
        // dialog choice reaches the method of the same name.
        NotificationCenter.DefaultCenter().AddObserver(this, "ReturnLogin");
        NotificationCenter.DefaultCenter().AddObserver(this, "ReturnGister");
        NotificationCenter.DefaultCenter().AddObserver(this, "ReturnHaveDate");
        NotificationCenter.DefaultCenter().AddObserver(this, "LoginDownLoadData");
        NotificationCenter.DefaultCenter().AddObserver(this, "LoginData");
    }
    //加载存档
    void LoginDownLoadData()
    {
        // Shows the loading overlay, then asks Client to request the archive download for the
        // current AccountID.
        SceneManage.GetInstance().m_UIPanelCombat.OpenLoading();
        Client.GetInstance().sendDownMsg(AccountID);
    }
    void LoginData()
    {
        //进入地图
        SceneManage.GetInstance().LoadStart();
    }
    /// <summary>
    /// Handles the reply to checkData. Result 0 shows the LoginTips1 dialog with two registered
    /// follow-ups, LoginDownLoadData and LoginData. Any other result goes straight to LoadStart.
    /// The loading overlay closes in both cases.
    /// </summary>
    void ReturnHaveDate(Notification ev)
    {
        ResultData GDAO = (ResultData)ev.data;
        if (GDAO.Result == 0)
        {
            SceneManage.GetInstance().m_UIPanelCombat.ShowInfo(HRLanguageManager.GetTextByKey("LoginTips1"),
                 "LoginDownLoadData", "LoginData");
        }
        else
        {
            //进入地图
            SceneManage.GetInstance().LoadStart();
        }
        SceneManage.GetInstance().m_UIPanelCombat.CloseLoading();
    }
    //登录
    void ReturnLogin(Notification ev)
    {
        // Result 0 means success, and its JSON carries the account id under key a.
        ResultData GDAO = (ResultData)ev.data;
        if (GDAO.Result == 0)
        {
            Dictionary<string, string> dic = PublicFunction.DecodeJson(GDAO.JsonData);
            int id = PublicFunction.GetIntFromDic(dic, "a");
            //获得本地账户密码
            string cacheName = PlayerPrefs.GetString("SaveAccount", string.Empty);
            string cachePwd = PlayerPrefs.GetString("SavePwd", string.Empty);
            //第一次登录
            if (cacheName.Equals(string.Empty) ) {
                PlayerPrefs.SetString("SaveAccount", LoginAccountInput.value);
                PlayerPrefs.SetString("SavePwd", LoginPwdInput.value);
                AccountID = id;
                SelfMapUtil.GetInstance().AccountID= id;
                checkData(AccountID);
            }
            else
            {
                PlayerPrefs.SetString("SaveAccount", cacheName);
                PlayerPrefs.SetString("SavePwd", cachePwd);
                AccountID = id;
                SelfMapUtil.GetInstance().AccountID = id;
                //进入地图
                SceneManage.GetInstance().LoadStart();
                SceneManage.GetInstance().m_UIPanelCombat.CloseLoading();
            }
        }
        //账号不存在
        else if(GDAO.Result == 1)
        {
            // Clearing the cache means the next CheckLogin shows the form instead of retrying the
            // same credentials.
            PlayerPrefs.SetString("SaveAccount", string.Empty);
            PlayerPrefs.SetString("SavePwd", string.Empty);
            string name = LoginAccountInput.value;
            // An empty form account means the failed attempt was the automatic one.
            // OpenSecene(true) then shows a fresh login form in place of highlighting an empty
            // field.
            if (name.Equals(string.Empty))
                OpenSecene(true);
            else
                CheckError(1);
            SceneManage.GetInstance().m_UIPanelCombat.ShowText(
                HRLanguageManager.GetTextByKey("LoginError2"), 0);
            SceneManage.GetInstance().m_UIPanelCombat.CloseLoading();
        }
        //密码不正确
        else if (GDAO.Result == 2)
        {
            PlayerPrefs.SetString("SaveAccount", string.Empty);
            PlayerPrefs.SetString("SavePwd", string.Empty);
            // The same as the Result 1 branch, but with the password field highlighted and the
            // LoginError1 text shown.
            string name = LoginAccountInput.value;
            if (name.Equals(string.Empty))
                OpenSecene(true);
            else
                CheckError(2);
            SceneManage.GetInstance().m_UIPanelCombat.ShowText(
                HRLanguageManager.GetTextByKey("LoginError1"), 0);
            SceneManage.GetInstance().m_UIPanelCombat.CloseLoading();
        }
        // Runs for any result, including codes other than 0, 1 and 2, which change nothing else.
        canClick = true;
    }

    //注册
    void ReturnGister(Notification ev)
    {
        // Result 0 stores the new id and saves the registration credentials, so the next
        // CheckLogin logs in automatically. Result 1 highlights the account field.
        ResultData GDAO = (ResultData)ev.data;
        if (GDAO.Result == 0)
        {
            Dictionary<string, string> dic = PublicFunction.DecodeJson(GDAO.JsonData);
            int id = PublicFunction.GetIntFromDic(dic, "a");
            AccountID = id;
            SelfMapUtil.GetInstance().AccountID = id;
            PlayerPrefs.SetString("SaveAccount", RegistAccountInput.value);
            PlayerPrefs.SetString("SavePwd", RegistPwdInput.value);
            //进入地图
            SceneManage.GetInstance().LoadStart();
            
        }
        //账号存在
        else if (GDAO.Result == 1)
        {
            CheckError(3);
            SceneManage.GetInstance().m_UIPanelCombat.ShowText(
                HRLanguageManager.GetTextByKey("LoginError3"), 0);
        }
        canClick = true;
        // The overlay closes and canClick is set again whatever the result.
        SceneManage.GetInstance().m_UIPanelCombat.CloseLoading();
    }

    //检测登录
    private void CheckLogin()
    {
        // An empty saved account shows the login form. Otherwise the saved pair is sent at once,
        // and clicks stay locked until ReturnLogin runs.
        string account = PlayerPrefs.GetString("SaveAccount", string.Empty);
        string pwd = PlayerPrefs.GetString("SavePwd", string.Empty);
        if (account != string.Empty)
        {
            login(account, pwd);
            canClick = false;
            SceneManage.GetInstance().m_UIPanelCombat.OpenLoading();
        }
        else
            OpenSecene(true);
    }

    //发送登录
    private void SendLogin(bool type)
    {
        // true resends the saved credentials and false sends the form values. No caller here
        // passes true.
        if (type)
        {
            string account = PlayerPrefs.GetString("SaveAccount", string.Empty);
            string pwd = PlayerPrefs.GetString("SavePwd", string.Empty);
            login(account,pwd);
        }
        else
        {
            string account = LoginAccountInput.value;
            string pwd = LoginPwdInput.value;
            // The account is checked first. If both fields are empty, only the account is
            // highlighted, and the method returns before clicks are locked.
            if (account == string.Empty)
            {
                CheckError(1);
                return;
            }
            if (pwd == string.Empty)
            {
                CheckError(2);
                return;
            }
            login(account,pwd);
        }
        canClick = false;
        SceneManage.GetInstance().m_UIPanelCombat.OpenLoading();
    }

    //检测注册
    private void CheckRegist()
    {
        // Every check runs without returning early, so all bad fields are highlighted at once. For
        // example, an empty account with a mismatched password turns fields 3, 4 and 5 red.
        bool boo = true;
        string account = RegistAccountInput.value;
        string pwd = RegistPwdInput.value;
        string pwd2 = RegistPwd2Input.value;
        string email = RegistEmailInput.value;
        if (account == string.Empty)
        {
            boo = false;
            CheckError(3);
        }
        // An empty password and a mismatch are treated the same way: both password fields turn
        // red.
        if (pwd == string.Empty || pwd2 == string.Empty)
        {
            boo = false;
            CheckError(4);
            CheckError(5);
        }
        else if (pwd != pwd2)
        {
            boo = false;
            CheckError(4);
            CheckError(5);
        }
        // An empty email fails the pattern, so the email field is always highlighted when left
        // blank.
        if (!IsEmail(email))
        {
            boo = false;
            CheckError(6);
        }
        if (boo)
        {
            SendRegist();
        }
        else {
            SceneManage.GetInstance().m_UIPanelCombat.ShowText(
                HRLanguageManager.GetTextByKey("LoginError5"), 0);
        }
    }

    /// <summary>
    /// 是否匹配邮箱
    /// </summary>
    /// <param name="str_Email">邮箱</param>
    /// <returns>成功失败</returns>
    public bool IsEmail(string str_Email)
    {
        return System.Text.RegularExpressions.Regex.IsMatch(str_Email, @"^\w+([-+.]\w+)*@\w+([-.]\w+)*\.\w+([-.]\w+)*$");
    }

    //发送注册
    private void SendRegist()
    {
        // Reads the inputs again at send time, the same values CheckRegist has just validated.
        register(RegistAccountInput.value, RegistPwdInput.value, RegistEmailInput.value);
        canClick = false;
        SceneManage.GetInstance().m_UIPanelCombat.OpenLoading();
    }

    //错误显示
    private void CheckError(int index)
    {
        // Colors the input's first child UISprite and its label red. An index outside 1 to 6 does
        // nothing.
        switch (index)
        {
            case 1:
                LoginAccountInput.gameObject.GetComponentInChildren<UISprite>().color = new Color(1, 0, 0);
                LoginAccountLabel.color = new Color(1,0,0);
                break;
            case 2:
                LoginPwdInput.gameObject.GetComponentInChildren<UISprite>().color = new Color(1, 0, 0);
                LoginPwdLabel.color = new Color(1,0,0);
                break;
            case 3:
                RegistAccountInput.gameObject.GetComponentInChildren<UISprite>().color = new Color(1, 0, 0);
                RegistAccountLabel.color = new Color(1,0,0);
                break;
            case 4:
                RegistPwdInput.gameObject.GetComponentInChildren<UISprite>().color = new Color(1, 0, 0);
                RegistPwdLabel.color = new Color(1,0,0);
                break;
            case 5:
                RegistPwd2Input.gameObject.GetComponentInChildren<UISprite>().color = new Color(1, 0, 0);
                RegistPwd2Label.color = new Color(1,0,0);
                break;
            case 6:
                RegistEmailInput.gameObject.GetComponentInChildren<UISprite>().color = new Color(1, 0, 0);
                RegistEmailLabel.color = new Color(1,0,0);
                break;

        }
    }
    //错误重置
    private void ErrorReset()
    {
        // Sets all six input sprites and labels back to white, so it undoes any mix of CheckError
        // calls.
        LoginAccountInput.gameObject.GetComponentInChildren<UISprite>().color = new Color(1, 1, 1);
        LoginAccountLabel.color = new Color(1, 1, 1);
        LoginPwdInput.gameObject.GetComponentInChildren<UISprite>().color = new Color(1, 1, 1);
        LoginPwdLabel.color = new Color(1, 1, 1);
        RegistAccountInput.gameObject.GetComponentInChildren<UISprite>().color = new Color(1, 1, 1);
        RegistAccountLabel.color = new Color(1, 1, 1);
        RegistPwdInput.gameObject.GetComponentInChildren<UISprite>().color = new Color(1, 1, 1);
        RegistPwdLabel.color = new Color(1, 1, 1);
        RegistPwd2Input.gameObject.GetComponentInChildren<UISprite>().color = new Color(1, 1, 1);
        RegistPwd2Label.color = new Color(1, 1, 1);
        RegistEmailInput.gameObject.GetComponentInChildren<UISprite>().color = new Color(1, 1, 1);
        RegistEmailLabel.color = new Color(1, 1, 1);
    }
    //打开登录
    private void OpenSecene(bool type)
    {
        // true puts the login form at the origin and moves the register form 1000 units to the
        // side, with the back button hidden. false swaps the two forms and shows the back button.
        mLogo.SetActive(true);
        if (type)
        {
            Login.gameObject.transform.localPosition = Vector3.zero;
            Regist.gameObject.transform.localPosition = new Vector3(1000, 0, 0);
            btnBack.gameObject.SetActive(false);
        }
        else
        {
            Login.gameObject.transform.localPosition = new Vector3(1000, 0, 0);
            Regist.gameObject.transform.localPosition = Vector3.zero;
            btnBack.gameObject.SetActive(true);
        }
        // Clears all six inputs and error colors on every switch, so nothing typed survives a
        // change of form.
        LoginAccountInput.value = string.Empty;
        LoginPwdInput.value = string.Empty;
        RegistAccountInput.value = string.Empty;
        RegistPwdInput.value = string.Empty;
        RegistPwd2Input.value = string.Empty;
        RegistEmailInput.value = string.Empty;
        ErrorReset();
    }

    //点击事件
    private void ClickBtn(GameObject go)
    {
        // Presses are ignored, with no click sound, while a request is pending.
        if (!canClick)
            return;
        HRMusicManager.GetInstance().PlayVoice("Click");
        // Matches the button names bound in InitData. btnBack and btnToRegist only switch forms,
        // while the other two reset the error colors before validating.
        if (go.name == "btnBack")
        {
            OpenSecene(true);
        }
        else if (go.name == "btnLogin")
        {
            ErrorReset();
            SendLogin(false);
        }
        else if (go.name == "btnRegist")
        {
            ErrorReset();
            CheckRegist();
        }
        else if (go.name == "btnToRegist")
        {
            OpenSecene(false);
        }
    }

    /// <summary>
    /// 发送登录信息
    /// </summary>
    public void login(string name, string pwd)
    {
        // The account is trimmed but the password is sent as typed. For example, the name " bob "
        // goes out as bob under key a.
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("a", name.Trim());
        dic.Add("b", pwd);
        string json = PublicFunction.TransToJson(dic);
        // The callback name ReturnLogin is registered in RegistNotification, so the reply lands in
        // ReturnLogin.
        ComMsg message = MsgUtils.NewComMsg(SERVERMESSAGE.G_ACCOUNT_LOGIN, "ReturnLogin", json);
        ClientHandler.getInstance().SendMessageData(message);
    }
    public void register(string name, string pwd, string email)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        // The name and email are trimmed, the password is not, and the three go out under keys a,
        // b and c.
        dic.Add("a", name.Trim());
        dic.Add("b", pwd);
        dic.Add("c", email.Trim());
        string json = PublicFunction.TransToJson(dic);
        ComMsg message = MsgUtils.NewComMsg(SERVERMESSAGE.G_LOGIN_CREATE, "ReturnGister", json);
        ClientHandler.getInstance().SendMessageData(message);
    }

    public void checkData(int id)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        // Sends the account id as a decimal string under key a. The reply is handled by
        // ReturnHaveDate.
        dic.Add("a", id.ToString());
        string json = PublicFunction.TransToJson(dic);
        ComMsg message = MsgUtils.NewComMsg(SERVERMESSAGE.G_WHRTER_HAVE_ARCHIVE, "ReturnHaveDate", json);
        ClientHandler.getInstance().SendMessageData(message);
    }
    private void sendDownMsg(int uid)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("a", uid.ToString());
        string json = PublicFunction.TransToJson(dic);
        // Builds a download request for uid with processDCList as the reply callback name.
        ComMsg message = MsgUtils.NewComMsg(SERVERMESSAGE.G_DOWD_LOAD, "processDCList", json);
        ClientHandler.getInstance().SendMessageData(message);
    }
    
    void TestByte(string s)
    {
        // Logs each UTF-8 byte of s as a decimal number followed by " - ". For example, "A" logs
        // "byte : 65 - " and "é" logs "byte : 195 - 169 - ".
        byte[] bytes = Encoding.UTF8.GetBytes(s.ToCharArray());
        string sss = string.Empty;
        foreach (byte b in bytes)
        {
            sss += b + " - ";
        }
        NGUIDebug.Log("byte : " + sss);
    }
}
