/*
 * Edits one monster placed on the map. Start caches children by name, fills the ID labels and
 * polls showPos every 0.1 s, so route markers show only while UIManager's tager is this object.
 * While it is selected, Space drops a numbered route point at the mouse and Backspace removes the
 * newest one. refresh redraws labels, sprite and warning range a frame later. toMonster exports
 * the data, and LoadPosList rebuilds markers from exported points by the inverse offset.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OneMonster : MonoBehaviour {
    UILabel mMonsterID;
    UILabel mWeaponID;
    GameObject mPosList;
    GameObject mPos;

    UILabel mIndex;
    UISprite mLookArea1;
    UISprite mLookArea2;
    /// <summary>
    /// Order in this list is the route order; the export keeps it.
    /// </summary>
    List<GameObject> PosList = new List<GameObject>();

    public int index;
    public int MID;
    public int WID;
    public int type;
    public int WD;
    public int JY;
    public int NPC;
    public int DH;
    public int Def;

    void Start() {
        Transform[] arr = this.gameObject.GetComponentsInChildren<Transform>();
        for (int i = 0; i < arr.Length; i++) {
            if (arr[i].name == "MonsterID") {
                mMonsterID = arr[i].gameObject.GetComponent<UILabel>();
            } else if (arr[i].name == "WeaponID") {
                mWeaponID = arr[i].gameObject.GetComponent<UILabel>();
            } else if (arr[i].name == "MonsterPosList") {
                mPosList = arr[i].gameObject;
            } else if (arr[i].name == "Pos") {
                mPos = arr[i].gameObject;
            } else if (arr[i].name == "Index") {
                mIndex = arr[i].gameObject.GetComponent<UILabel>();
            } else if (arr[i].name == "LookArea1") {
                mLookArea1 = arr[i].gameObject.GetComponent<UISprite>();
            } else if (arr[i].name == "LookArea2") {
                mLookArea2 = arr[i].gameObject.GetComponent<UISprite>();
            }
        }
        UIEventListener.Get(this.gameObject).onClick = Click;
        mMonsterID.text = string.Format("ID:{0}",MID);
        mWeaponID.text = string.Format("Weapon:{0}",WID);
        // The method is found by name string, so renaming showPos silently stops the polling.
        InvokeRepeating("showPos",0.1f,0.1f);
    }

    private void showPos() {
        // An object still named exactly Monster never toggles its marker list.
        if (this.gameObject.name == "Monster") {
            return;
        }
        if (UIManager.GetInstance().tager == this.gameObject) {
            if (mPosList != null) {
                mPosList.SetActive(true);
            }
        } else {
            if (mPosList != null) {
                mPosList.SetActive(false);
            }
        }
    }

    void Update () {
        if (Input.GetKeyUp(KeyCode.Space) && UIManager.GetInstance().tager == this.gameObject) {
            if (mPosList != null) {
                GameObject clonePos = Instantiate(mPos);
                PosList.Add(clonePos);
                // N is the count after adding, so the third press makes Pos_3, and the label shows
                // 3 through the split.
                clonePos.name = string.Format("Pos_{0}", PosList.Count);
                Camera objCam = NGUITools.FindInParents<Camera>(this.gameObject);
                Vector3 lastPos = objCam.ScreenToWorldPoint(Input.mousePosition);
                clonePos.transform.position = lastPos;
                // The parent is set after the world position; setting Transform.parent keeps world
                // position, so the point stays under the cursor.
                clonePos.transform.parent = mPosList.transform;
                clonePos.transform.localScale = Vector3.one;
                clonePos.GetComponentInChildren<UILabel>().text = clonePos.name.Split('_')[1];
            }
        }

        // Only the newest point goes. Because names come from the count, deleting Pos_3 means the
        // next Space makes Pos_3 again.
        if (Input.GetKeyUp(KeyCode.Backspace) && UIManager.GetInstance().tager == this.gameObject && mPosList != null && PosList.Count > 0) {
            GameObject obj = PosList[PosList.Count - 1];
            PosList.Remove(obj);
            Destroy(obj);
        }
	}

    private void Click(GameObject obj) {
    }

    public void refresh() {
        StartCoroutine(laterRefresh());
    }

    IEnumerator laterRefresh() {
        // Waiting one frame lets Start run and cache the labels and sprites used below, even when
        // refresh is called right after creation.
        yield return 1;
        mMonsterID.text = string.Format("ID:{0}", MID);
        mWeaponID.text = string.Format("Weapon:{0}", WID);
        mIndex.text = index.ToString();

        if (MID != 0) {
            this.gameObject.GetComponent<UISprite>().spriteName = MID.ToString();
            this.gameObject.GetComponent<UISprite>().MakePixelPerfect();
            mLookArea1.width = 0;
            mLookArea1.height = 0;
            mLookArea2.width = 0;
            mLookArea2.height = 0;
            Dictionary<int, ChapterManage.role> dic = PublicXml.XMLUtil.GetInstance().Role_XML;
            // Throws KeyNotFoundException when MID has no entry. The cast truncates, so a range of
            // 300.7 becomes 300.
            ChapterManage.role role = dic[MID];
            int R = (int)role.WarningRange;

            mLookArea1.width = R;
            mLookArea1.height = R;
            mLookArea2.width = R;
            mLookArea2.height = R;
        } else {
            // MID 0 falls back to the sprite named 131.
            this.gameObject.GetComponent<UISprite>().spriteName = 131.ToString();
            this.gameObject.GetComponent<UISprite>().MakePixelPerfect();
            mLookArea1.width = 0;
            mLookArea1.height = 0;
        }
    }

    public ChapterManage.monster toMonster() {
        ChapterManage.monster mon = new ChapterManage.monster();
        mon.ID = index;
        mon.roleID = MID;
        mon.weaponID = WID;
        mon.npc = NPC;
        mon.talk = DH;
        mon.DefenceID = Def;
        mon.invincibility = WD;
        List<Vector3> posList = new List<Vector3>();
        foreach (GameObject pos in PosList) {
            // The stored point is the marker's offset plus the monster's local position, and
            // LoadPosList subtracts the same. A monster at (100,50) with a marker at (20,-10)
            // saves (120,40), which reloads as (20,-10).
            Vector3 lastPos = pos.transform.localPosition + this.gameObject.transform.localPosition;
            posList.Add(lastPos);
        }
        mon.routelist = posList;
        mon.postion_X = this.gameObject.transform.localPosition.x;
        mon.postion_Y = this.gameObject.transform.localPosition.y;
        mon.transaction = JY;
        mon.rotation = this.transform.localEulerAngles.z;
        mon.moveType = type;
        return mon;
    }

    public IEnumerator LoadPosList(List<Vector3> list) {
        // Being an iterator, this runs only when started as a coroutine. Its one-frame wait
        // follows refresh's, so mPos and mPosList are cached first.
        refresh();
        yield return 1;
        for (int i = 0; i < list.Count; i++) {
            GameObject clonePos = Instantiate(mPos);
            PosList.Add(clonePos);
            clonePos.name = string.Format("Pos_{0}",PosList.Count);
            // Here the parent is set before localPosition, so the offset is read in mPosList's
            // space.
            clonePos.transform.parent = mPosList.transform;
            clonePos.transform.localPosition = list[i] - this.gameObject.transform.localPosition;
            clonePos.transform.localScale = Vector3.one;
            clonePos.GetComponentInChildren<UILabel>().text = clonePos.name.Split('_')[1];
        }
    }
}
