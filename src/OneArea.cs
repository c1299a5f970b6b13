/*
 * Drives one cell of a grid of areas at (x, y). Start caches the label and the four arrow children
 * by name and routes their clicks to ClickAddArea. That method asks AreaManager to clone a new
 * area into the neighbouring cell. refresh shows the object's name and hides each arrow whose
 * neighbour already appears in AreaManager's list.
 */
using UnityEngine;
using System.Collections.Generic;

public class OneArea : MonoBehaviour {
    /// <summary>
    /// Up is y + 1 and right is x + 1.
    /// </summary>
    public int x;
    public int y;

    UILabel mLabel;
    GameObject mUp;
    GameObject mDown;
    GameObject mLeft;
    GameObject mRight;

	void Start () {
        Transform[] arr = this.gameObject.GetComponentsInChildren<Transform>();
        for (int i = 0; i < arr.Length; i++) {
            if (arr[i].name == "Label") {
                mLabel = arr[i].gameObject.GetComponent<UILabel>();
            } else if (arr[i].name == "up") {
                mUp = arr[i].gameObject;
            } else if (arr[i].name == "down") {
                mDown = arr[i].gameObject;
            } else if (arr[i].name == "left") {
                mLeft = arr[i].gameObject;
            } else if (arr[i].name == "right") {
                mRight = arr[i].gameObject;
            }
        }

        // All four arrow children must exist, or Start throws here.
        UIEventListener.Get(mUp.gameObject).onClick = ClickAddArea;
        UIEventListener.Get(mDown.gameObject).onClick = ClickAddArea;
        UIEventListener.Get(mLeft.gameObject).onClick = ClickAddArea;
        UIEventListener.Get(mRight.gameObject).onClick = ClickAddArea;
	}

    /// <summary>
    /// The clicked arrow's name picks the offset. For an area at (2,3), right calls CloneArea(3,3).
    /// </summary>
    private void ClickAddArea(GameObject go) {
        if (go.name == "up") {
            AreaManager.GetInstance().CloneArea(x,y + 1);
        } else if (go.name == "down") {
            AreaManager.GetInstance().CloneArea(x, y - 1);
        } else if (go.name == "left")   {
            AreaManager.GetInstance().CloneArea(x - 1, y);
        } else if (go.name == "right") {
            AreaManager.GetInstance().CloneArea(x + 1, y);
        }
    }

    public void refresh() {
        if (mLabel != null) {
            mLabel.text = this.gameObject.name;
        }
        // Until Start has found all four arrows, refresh only updates the label.
        if ((mUp != null) && (mDown != null) && (mRight != null) && (mLeft != null)) {
            List<OneArea> list = AreaManager.GetInstance().getAreaList();
            // Every arrow is shown first and then hidden per match, so arrows come back after a
            // neighbour disappears. The list also holds this area, but its own coordinates never
            // match an offset. For example, at (0,0) with areas at (0,1) and (1,0), up and right
            // are hidden.
            mUp.SetActive(true);
            mDown.SetActive(true);
            mRight.SetActive(true);
            mLeft.SetActive(true);
            for (int i = 0; i < list.Count; i++) {
                int otherX = list[i].x;
                int otherY = list[i].y;
                if ((otherX == x) && (otherY == y + 1)) {
                    mUp.SetActive(false);
                }
                if ((otherX == x) && (otherY == y - 1)) {
                    mDown.SetActive(false);
                }
                if ((otherX == x + 1) && (otherY == y)) {
                    mRight.SetActive(false);
                }
                if ((otherX == x - 1) && (otherY == y)) {
                    mLeft.SetActive(false);
                }
            }
        }
    }
}
