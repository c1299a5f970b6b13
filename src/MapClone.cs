/*
 * Drives one NGUI sprite placed on a map and lets the user drag it. initUI applies the sprite
 * name, native size and depth, refreshUI applies the stored angle as a z rotation, and delete
 * destroys the object. Trigger enter and exit keep a list of overlapping objects that Update uses
 * to tint the sprite. OnPress records where the pointer grabbed the item and installs OnDragGroup,
 * which moves the item while keeping that offset and confines "Matter" items to the design area.
 * OnPress also passes the press state to the rocker in MainUICenter, which stops its follow
 * behaviour while a press is down.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MapClone : MonoBehaviour {
    public int type = 1;
    public int depth;
    public string img_name;
    public float angle;
    public string name;
    public string describe;
    public bool canMove;

    public Vector3 posBegin;
    public Vector3 mPosCount;

    public MapClone(int type, int depth, string img_name, float angle, string name) {
        this.type = type;
        this.depth = depth;
        this.img_name = img_name;
        this.angle = angle;
        this.name = name;
    }
    /// <summary>
    /// Has an effect only when a UISprite is on this object; MakePixelPerfect runs after the sprite
    /// name is set so the size matches the new sprite.
    /// </summary>
    public void initUI() {
        UISprite s = this.gameObject.GetComponent<UISprite>();
        if (s != null) {
            s.spriteName = img_name;
            s.MakePixelPerfect();
            s.depth = depth;
        }
    }

    /// <summary>
    /// Only the angle is applied; changes to img_name or depth need initUI.
    /// </summary>
    public void refreshUI() {
        UISprite s = this.gameObject.GetComponent<UISprite>();
        if (s != null) {
            this.gameObject.transform.localEulerAngles = new Vector3(0.0f, 0.0f, angle);
        }
    }

    public void delete() {
        UISprite s = this.gameObject.GetComponent<UISprite>();
        if (s != null) {
            GameObject.Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Holds one entry per trigger enter, so an object that enters twice needs two exits before it
    /// leaves the list.
    /// </summary>
    private List<GameObject> inList = new List<GameObject>();
    /// <summary>
    /// Checked every frame: red while at least one collider overlaps this item, white once the list
    /// is empty.
    /// </summary>
    private void Update() {
        if (inList != null) {
            if (inList.Count > 0) {
                UISprite s = this.gameObject.GetComponent<UISprite>();
                if (s != null) {
                    s.color = new Color(1.0f, 0.0f, 0.0f);
                }
            } else {
                UISprite s = this.gameObject.GetComponent<UISprite>();
                if (s != null) {
                    s.color = new Color(1.0f, 1.0f, 1.0f);
                }
            }
        }
    }
    private void OnTriggerEnter(Collider other) {
        if (inList == null) {
            inList = new List<GameObject>();
        }
        inList.Add(other.gameObject);
    }
    private void OnTriggerExit(Collider other) {
        inList.Remove(other.gameObject);
    }
    /// <summary>
    /// Items under a parent named "FixedObj" are draggable whatever canMove says; others need
    /// canMove.
    /// </summary>
    private void OnPress(bool isPressed) {
        if (this.gameObject.transform.parent.name != "FixedObj") {
            if (!canMove) {
                return;
            }
        }

        UIEventListener m = this.GetComponent<UIEventListener>();
        // Items whose grandparent name starts with "ShowSV" are not dragged, and in that case the
        // rocker's press flag is not updated either.
        if (m == null || this.gameObject.transform.parent.parent.name.StartsWith("ShowSV")) { return; }
        m.onDrag = OnDragGroup;
        Camera cam = NGUITools.FindInParents<Camera>(this.gameObject);
        // The pointer's local position is found by moving the item to the pointer and reading
        // localPosition, then the start position is restored. Example: start (100, 50) and pointer
        // (90, 40) give mPosCount (10, 10).
        Vector3 posBegin = this.transform.localPosition;
        Vector3 screenPos = cam.ScreenToWorldPoint(Input.mousePosition);
        this.transform.position = screenPos;
        Vector3 posNow = this.transform.localPosition;
        mPosCount = new Vector3(posBegin.x - posNow.x, posBegin.y - posNow.y, 0.0f);
        this.transform.localPosition = posBegin;


        MainUICenter.GetInstance().mRocker.isPress = isPressed;
    }
    /// <summary>
    /// Puts the item at the pointer plus mPosCount, so the grab point stays under the pointer
    /// instead of the item's centre jumping to it.
    /// </summary>
    private void OnDragGroup(GameObject go, Vector2 delta) {
        if (this.gameObject.transform.parent.name != "FixedObj") {
            if (!canMove) {
                return;
            }
        }

        Camera cam = NGUITools.FindInParents<Camera>(this.gameObject);
        Vector3 screenPos = cam.ScreenToWorldPoint(Input.mousePosition);
        this.transform.position = screenPos;
        Vector3 pLocal = this.transform.localPosition;
        this.transform.localPosition = new Vector3(pLocal.x + mPosCount.x, pLocal.y + mPosCount.y, 0.0f);

        // Only "Matter" items are clamped; half the sprite's width and height serve as the margins.
        if (this.gameObject.name.StartsWith("Matter")) {
            float w = this.gameObject.GetComponent<UISprite>().width / 2.0f;
            float h = this.gameObject.GetComponent<UISprite>().height / 2.0f;
            // Example: a design area of 400 by 300 and a 40 by 20 sprite keep x within -180 to 180
            // and y within -140 to 140.
            float wArea = DesignAreaCenter.GetInstance().mSize.x / 2.0f;
            float hArea = DesignAreaCenter.GetInstance().mSize.y / 2.0f;

            if (this.transform.localPosition.x > (wArea - w)) {
                this.transform.localPosition = new Vector3((wArea - w), this.transform.localPosition.y, 0.0f);
            }
            if (this.transform.localPosition.x < (-wArea) + w) {
                this.transform.localPosition = new Vector3((-wArea) + w, this.transform.localPosition.y, 0.0f);
            }
            if (this.transform.localPosition.y > (hArea - h)) {
                this.transform.localPosition = new Vector3(this.transform.localPosition.x, hArea - h, 0.0f);
            }
            if (this.transform.localPosition.y < (-hArea) + h) {
                this.transform.localPosition = new Vector3(this.transform.localPosition.x, (-hArea) + h, 0.0f);
            }
        }
    }
}
