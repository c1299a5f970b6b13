/*
 * Scales the map editor root to fit the screen and finds its layer children by name. It acts as a
 * singleton that other code reaches through GetInstance and the getters. Start must run first: it
 * sets the instance, applies the screen scale and then caches the children, hiding the monster
 * layer. Update pans the background with the W, A, S and D keys, and setBgSize zooms it in fixed
 * steps.
 */
using UnityEngine;

public class MapCreateManage : MonoBehaviour {
    /// <summary>
    /// Assigned only in Start, so GetInstance returns null until this component has started.
    /// </summary>
    protected static MapCreateManage mInstance;

    GameObject mBg;
    /// <summary>
    /// Only x is read; it is the pan speed in units per second.
    /// </summary>
    Vector2 speed = new Vector2(2, 0);
    GameObject mFloorObj;
    GameObject mBodyObj;
    GameObject mAreaObj;
    GameObject mMonsterObj;
    GameObject mEffectObj;
    GameObject mTriggerObj;

    Vector3 mMatchAdapt;
    float mAdaptSize;

    public static MapCreateManage GetInstance() {
        return mInstance;
    }

	void Start () {
        mInstance = this;
        AdaptationGameView();

        // Without includeInactive this skips inactive children. If two children share a name, the
        // one met last wins.
        Transform[] arr = this.gameObject.GetComponentsInChildren<Transform>();
        for (int i = 0; i < arr.Length; i++) {
            if (arr[i].name == "Bg") {
                mBg = arr[i].gameObject;
            } else if (arr[i].name == "FloorObj") {
                mFloorObj = arr[i].gameObject;
            } else if (arr[i].name == "BodyObj") {
                mBodyObj = arr[i].gameObject;
            } else if (arr[i].name == "AreaObj") {
                mAreaObj = arr[i].gameObject;
            } else if (arr[i].name == "MonsterObj") {
                mMonsterObj = arr[i].gameObject;
            }
            else if (arr[i].name == "EffectObj") {
                mEffectObj = arr[i].gameObject;
            }
            else if (arr[i].name == "TriggerObj") {
                mTriggerObj = arr[i].gameObject;
            }
                
        }
        // Throws a NullReferenceException if no active child is named MonsterObj.
        mMonsterObj.SetActive(false);
	}
	
	void Update () {
        if (Input.GetKey("s")) {
            // Each key moves Bg against its label, so S lifts Bg by 2 units a second. Scaling by
            // deltaTime keeps the rate independent of frame rate.
            mBg.gameObject.transform.Translate(new Vector3(0, speed.x, 0) * Time.deltaTime);
        }
        if (Input.GetKey("w")) {
            mBg.gameObject.transform.Translate(new Vector3(0, -speed.x, 0) * Time.deltaTime);
        }
        if (Input.GetKey("d")) {
            mBg.gameObject.transform.Translate(new Vector3(-speed.x, 0, 0) * Time.deltaTime);
        }
        if (Input.GetKey("a")) {
            mBg.gameObject.transform.Translate(new Vector3(speed.x, 0, 0) * Time.deltaTime);
        }

	}

    public void setBgSize(bool type) {
        if (type) {
            // Each call adds 0.05 on every axis, with no upper limit.
            mBg.gameObject.transform.localScale = mBg.gameObject.transform.localScale + Vector3.one * 0.05f;
        } else {
            // The guard checks the size before shrinking, so 0.32 steps to 0.27 and then stops.
            // The floor can therefore sit just under 0.3.
            if (mBg.gameObject.transform.localScale.x > 0.3f) {
                mBg.gameObject.transform.localScale = mBg.gameObject.transform.localScale - Vector3.one * 0.05f;
            }
        }
    }

    public float getBgSize() {
        return mBg.gameObject.transform.localScale.x;
    }

    public GameObject getEffectObj() {
        return mEffectObj;
    }

    public GameObject getTriggerObj() {
        return mTriggerObj;
    }

    public GameObject getFloorObj() {
        return mFloorObj;
    }

    public GameObject getBodyObj() {
        return mBodyObj;
    }

    public GameObject getAreaObj() {
        return mAreaObj;
    }

    public GameObject getMonsterObj() {
        return mMonsterObj;
    }

    public float getAdaptSize() {
        return mAdaptSize;
    }

    /// <summary>
    /// 调整游戏适应窗口
    /// </summary>
    private void AdaptationGameView() {
        float gameWidth = Screen.width;
        float gameHeight = Screen.height;

        UIRoot ui_root = FindObjectOfType(typeof(UIRoot)) as UIRoot;
        if (ui_root != null) {
            // The two products are named the wrong way round, and the swap below undoes this. At
            // 1920x1080 with activeHeight 720, pixelSize is 0.667, so gameWidth becomes 1280 and
            // gameHeight becomes 720.
            float pixelSize = ui_root.activeHeight / (float)Screen.height;
            int scaledGameWidth = Mathf.CeilToInt(Screen.height * pixelSize);//我的工程的实际高度
            int scaledGameHeight = Mathf.CeilToInt(Screen.width * pixelSize);//我的工程的实际宽度
            gameWidth = scaledGameHeight;
            gameHeight = scaledGameWidth;
        }

        float gameCD = 1.423f;   //游戏界面宽：高

        // Narrow screens fit to a 960 height and wide ones to a 1366 width, then both are scaled
        // by 0.8. For 1280x720 the ratio is 1.78, so the scale is 1280/1366*0.8, about 0.75. For
        // 1024x768 it is 768/960*0.8 = 0.64.
        if (gameWidth / gameHeight <= gameCD) {
            float scaleSize = gameHeight / 960.0f;
            mMatchAdapt = new Vector3(scaleSize, scaleSize, scaleSize) * 0.8f;
            mAdaptSize = scaleSize * 0.8f;
        } else {
            float scaleSize = gameWidth / 1366.0f;
            mMatchAdapt = new Vector3(scaleSize, scaleSize, scaleSize) * 0.8f;
            mAdaptSize = scaleSize * 0.8f;
        }

        this.gameObject.transform.localScale = mMatchAdapt;
    }
}
