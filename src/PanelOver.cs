/*
 * Shows the stats from MonsterCenter's EndRecord as animated counters. OpenOver(true) opens the
 * scene and calls InitData, which binds the anchors, close button and labels by child name and
 * then calls ShowRecord. ShowRecord starts nine coroutines that each count one label up from 0 to
 * its value in about time0 seconds. All nine report to the shared isok counter through checkOk.
 * The close button routes to OpenOver(false), which revives, closes the scene and sets up a new
 * game with InitNew.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PanelOver : MonoBehaviour {

    GameObject btnClose;
    UILabel Total;
    UILabel MKill;
    UILabel MAttacks;
    UILabel MHit;
    UILabel RKill;
    UILabel RAttacks;
    UILabel RHit;
    UILabel MultiKill;
    UILabel KillTimes;
    UILabel Title;

    /// <summary>
    /// Counts finished counter coroutines; ShowRecord resets it to 0 and checkOk advances it.
    /// </summary>
    int isok = 0;
    /// <summary>
    /// Set true only by checkOk, once isok has reached 9.
    /// </summary>
    bool canClose = false;

    /// <summary>
    /// Rough length in seconds of each counter animation; each step waits time0 divided by the
    /// target value.
    /// </summary>
    float time0 = 0.5f;

    public void InitData() {
        // Needs an ancestor UICamera named Camera 1 whenever a Left or Right child exists, since
        // camera is dereferenced there.
        UICamera[] ts = gameObject.GetComponentsInParent<UICamera>();
        UICamera camera = null;
        foreach (var item in ts) {
            if (item.gameObject.name == "Camera 1") {
                camera = item;
                break;
            }
        }
        // Children are matched by exact GameObject name; this overload skips inactive children, so
        // the named labels and button must be active at this point.
        Transform[] ta = gameObject.GetComponentsInChildren<Transform>();
        foreach (var item in ta) {
            if (item.gameObject.name == "Left") {
                item.gameObject.GetComponent<UIAnchor>().uiCamera = camera.cachedCamera;
            } else if (item.gameObject.name == "Right") {
                item.gameObject.GetComponent<UIAnchor>().uiCamera = camera.cachedCamera;
            } else if (item.gameObject.name == "btnClose") {
                btnClose = item.gameObject;
                // Only btnClose is wired, so OnClick only ever receives this button.
                UIEventListener.Get(btnClose.gameObject).onClick = OnClick;
            } else if (item.gameObject.name == "Total") {
                Total = item.gameObject.GetComponent<UILabel>();
            } else if (item.gameObject.name == "MKill") {
                MKill = item.gameObject.GetComponent<UILabel>();
            } else if (item.gameObject.name == "MAttacks") {
                MAttacks = item.gameObject.GetComponent<UILabel>();
            } else if (item.gameObject.name == "MHit") {
                MHit = item.gameObject.GetComponent<UILabel>();
            } else if (item.gameObject.name == "RKill") {
                RKill = item.gameObject.GetComponent<UILabel>();
            } else if (item.gameObject.name == "RAttacks") {
                RAttacks = item.gameObject.GetComponent<UILabel>();
            } else if (item.gameObject.name == "RHit") {
                RHit = item.gameObject.GetComponent<UILabel>();
            } else if (item.gameObject.name == "MultiKill") {
                MultiKill = item.gameObject.GetComponent<UILabel>();
            } else if (item.gameObject.name == "KillTimes") {
                KillTimes = item.gameObject.GetComponent<UILabel>();
            } else if (item.gameObject.name == "Title") {
                Title = item.gameObject.GetComponent<UILabel>();
            }
        }
        // Runs after every label is cached, because ShowRecord and the coroutines write to them
        // directly.
        ShowRecord();
    }

    /// <summary>
    /// true opens and fills the panel; false closes it and resets the game through ServerManage,
    /// SceneManage.InitNew and MonsterCenter.quitCenter.
    /// </summary>
    public void OpenOver(bool type) {
        if (type) {
            SceneManage.GetInstance().OpenScene("PanelOver", gameObject.transform);
            InitData();
            SceneManage.GetInstance().GameOver = false;
            HRMusicManager.GetInstance().PlayBkMusic("Theme1");
        } else {
            ServerManage.revive();
            SceneManage.GetInstance().CloseScene("PanelOver");
            SceneManage.GetInstance().InitNew(20010);
            MonsterCenter.GetInstance().quitCenter();
        }
    }
    /// <summary>
    /// Writes 0 into each counter label using the same localized format keys as the coroutines,
    /// OVERLabel2 to OVERLabel10.
    /// </summary>
    void ZeroRecord() {
        Total.text = string.Format(HRLanguageManager.GetTextByKey("OVERLabel2"), 0);
        MKill.text = string.Format(HRLanguageManager.GetTextByKey("OVERLabel3"), 0);
        MAttacks.text = string.Format(HRLanguageManager.GetTextByKey("OVERLabel4"), 0);
        MHit.text = string.Format(HRLanguageManager.GetTextByKey("OVERLabel5"), 0);
        RKill.text = string.Format(HRLanguageManager.GetTextByKey("OVERLabel6"), 0);
        RAttacks.text = string.Format(HRLanguageManager.GetTextByKey("OVERLabel7"), 0);
        RHit.text = string.Format(HRLanguageManager.GetTextByKey("OVERLabel8"), 0);
        MultiKill.text = string.Format(HRLanguageManager.GetTextByKey("OVERLabel9"), 0);
        KillTimes.text = string.Format(HRLanguageManager.GetTextByKey("OVERLabel10"), 0);
    }

    /// <summary>
    /// Counts the Total label up from 0 to ed.Total_Killing_Blows. i runs from the value down to 0,
    /// so value + 1 texts are shown. With a value of 4 it shows 0 to 4 and waits 0.5 / 4 = 0.125 s
    /// each, about 0.625 s in all. Record2 to Record9 follow the same pattern for their own fields.
    /// </summary>
    IEnumerator Record1() {
        int total = 0;
        total = ed.Total_Killing_Blows;
        int i = total + 0;
        // A negative value skips the loop, leaving the 0 from ZeroRecord, and checkOk is called at
        // once.
        while (i>=0) {
            Total.text = string.Format(HRLanguageManager.GetTextByKey("OVERLabel2"), (total - i).ToString());
            int x = total;
            // The clamp turns a zero value into a single 0.5 s wait instead of a division by zero
            // giving an infinite wait.
            if (x < 1) {
                x = 1;
            }
            yield return new WaitForSeconds(time0 / x);
            i--;
        }
        // Reports completion to the shared isok counter.
        checkOk();
    }
    IEnumerator Record2() {
        int mkill = 0;
        mkill = ed.Melee_Kill;
        int i = mkill + 0;
        while (i >= 0) {
            MKill.text = string.Format(HRLanguageManager.GetTextByKey("OVERLabel3"), (mkill - i).ToString());
            int x = mkill;
            if (x < 1) {
                x = 1;
            }
            yield return new WaitForSeconds(time0 / x);
            i--;
        }
        checkOk();
    }
    IEnumerator Record3() {
        int mattacks = 0;
        mattacks = ed.Melee_Attacks;
        int i = mattacks + 0;
        while (i >= 0) {
            MAttacks.text = string.Format(HRLanguageManager.GetTextByKey("OVERLabel4"), (mattacks - i).ToString());
            int x = mattacks;
            if (x < 1) {
                x = 1;
            }
            yield return new WaitForSeconds(time0 / x);
            i--;
        }
        checkOk();
    }
    IEnumerator Record4() {
        int mhit = 0;
        // The rate is shown as a whole percentage: 0.756 becomes 75.6, the cast truncates it to
        // 75, and the counter runs 0 to 75.
        mhit = (int)(ed.Melee_Kill_Rate * 100);
        int i = mhit + 0;
        while (i >= 0) {
            MHit.text = string.Format(HRLanguageManager.GetTextByKey("OVERLabel5"), (mhit - i).ToString());
            int x = mhit;
            if (x < 1) {
                x = 1;
            }
            yield return new WaitForSeconds(time0 / x);
            i--;
        }
        checkOk();
    }
    IEnumerator Record5() {
        int rkill = 0;
        rkill = ed.Remote_Kill;
        int i = rkill + 0;
        while (i >= 0) {
            RKill.text = string.Format(HRLanguageManager.GetTextByKey("OVERLabel6"), (rkill - i).ToString());
            int x = rkill;
            if (x < 1) {
                x = 1;
            }
            yield return new WaitForSeconds(time0 / x);
            i--;
        }
        checkOk();
    }
    IEnumerator Record6() {
        int rattacks = 0;
        rattacks = ed.Remote_Attacks;
        int i = rattacks + 0;
        while (i >= 0) {
            RAttacks.text = string.Format(HRLanguageManager.GetTextByKey("OVERLabel7"), (rattacks - i).ToString());
            int x = rattacks;
            if (x < 1) {
                x = 1;
            }
            yield return new WaitForSeconds(time0 / x);
            i--;
        }
        checkOk();
    }
    IEnumerator Record7() {
        int rhit = 0;
        // Uses the same truncating percentage conversion as Record4, for the remote rate.
        rhit = (int)(ed.Remote_Kill_Rate * 100);
        int i = rhit + 0;
        while (i >= 0) {
            RHit.text = string.Format(HRLanguageManager.GetTextByKey("OVERLabel8"), (rhit - i).ToString());
            int x = rhit;
            if (x < 1) {
                x = 1;
            }
            yield return new WaitForSeconds(time0 / x);
            i--;
        }
        checkOk();
    }
    IEnumerator Record8() {
        int multikill = 0;
        multikill = ed.Multi_Kill_Max;
        int i = multikill + 0;
        while (i >= 0) {
            MultiKill.text = string.Format(HRLanguageManager.GetTextByKey("OVERLabel9"), (multikill - i).ToString());
            int x = multikill;
            if (x < 1) {
                x = 1;
            }
            yield return new WaitForSeconds(time0 / x);
            i--;
        }
        checkOk();
    }
    IEnumerator Record9() {
        int killtimes = 0;
        // Counts the entries in Multi_Kill_List rather than summing them.
        killtimes = ed.Multi_Kill_List.Count;
        int i = killtimes + 0;
        while (i >= 0) {
            KillTimes.text = string.Format(HRLanguageManager.GetTextByKey("OVERLabel10"), (killtimes - i).ToString());
            int x = killtimes;
            if (x < 1) {
                x = 1;
            }
            yield return new WaitForSeconds(time0 / x);
            i--;
        }
        checkOk();
    }

    /// <summary>
    /// Replaced by MonsterCenter's record in ShowRecord before any counter reads it.
    /// </summary>
    EndRecord ed = new EndRecord();
    void ShowRecord() {
        Title.text = HRLanguageManager.GetTextByKey("OVERLabel1");
        // ZeroRecord can run before ed is replaced because it does not read the record.
        ZeroRecord();
        ed = MonsterCenter.GetInstance().getEndRecord();
        // Reset before the coroutines start so checkOk counts only this run's completions.
        isok = 0;
        // All nine run at the same time. StartCoroutine runs each body up to its first yield
        // immediately, so every label gets its first value within this call.
        StartCoroutine(Record1());
        StartCoroutine(Record2());
        StartCoroutine(Record3());
        StartCoroutine(Record4());
        StartCoroutine(Record5());
        StartCoroutine(Record6());
        StartCoroutine(Record7());
        StartCoroutine(Record8());
        StartCoroutine(Record9());
    }

    /// <summary>
    /// Each finished counter calls this once. isok climbs by one per call while below 9; canClose
    /// is set only by a call that finds isok already at 9 or more.
    /// </summary>
    void checkOk() {
        if (isok >= 9) {
            canClose = true;
        } else {
            isok++;
        }
    }

    void OnClick(GameObject go) {
        if (go.name == "btnClose") {
            OpenOver(false);
        }
        // The click voice plays for every click routed here, after any close.
        HRMusicManager.GetInstance().PlayVoice("Click");
    }
}
