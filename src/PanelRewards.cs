/*
 * Lists the rewards held by AssessUtil, with clothing icons on the left in a three-column grid and
 * map names on the right in a single column. openRewards opens the scene and calls InitData, which
 * finds and hides the two templates. ShowData then clones one template per entry. CloseRewards
 * only closes the scene.
 */
using UnityEngine;
using System.Collections.Generic;
using PublicXml;

public class PanelRewards : MonoBehaviour {

    GameObject ItemLeft;
    GameObject ItemRight;

    public void InitData() {
        Transform[] ta = gameObject.GetComponentsInChildren<Transform>();
        foreach (var item in ta) {
            // Both templates must be found before ShowData, which instantiates them; they are
            // hidden so only the clones show.
            if (item.name == "ItemLeft") {
                ItemLeft = item.gameObject;
                ItemLeft.SetActive(false);
            } else if (item.name == "ItemRight") {
                ItemRight = item.gameObject;
                ItemRight.SetActive(false);
            }
        }
        ShowData();
    }

    void ShowData() {
        List<int> l1 = AssessUtil.GetInstance().listMap;
        List<cloth> l2 = AssessUtil.GetInstance().listCloth;

        for (int i = 0; i < l2.Count; i++) {
            GameObject o = GameObject.Instantiate(ItemLeft) as GameObject;
            o.SetActive(true);
            o.transform.parent = ItemLeft.transform.parent;
            o.transform.localScale = Vector3.one;
            // Three per row, 120 units apart each way: i = 4 gives column 1, row 1, an offset of
            // (120, -120, 0) from the template.
            o.transform.localPosition = ItemLeft.transform.localPosition + new Vector3(120, 0, 0) * (i % 3) + new Vector3(0, -120, 0) * (i / 3);
            CloneItemLeft(o, i, l2[i]);
        }

        for (int i = 0; i < l1.Count; i++) {
            GameObject o = GameObject.Instantiate(ItemRight) as GameObject;
            o.SetActive(true);
            o.transform.parent = ItemRight.transform.parent;
            o.transform.localScale = Vector3.one;
            // One entry per row, each 100 units below the previous.
            o.transform.localPosition = ItemRight.transform.localPosition + new Vector3(0, -100, 0) * i;
            CloneItemRight(o, i, l1[i]);
        }
    }

    void CloneItemLeft(GameObject obj, int index, cloth c) {
        Transform[] ta = obj.gameObject.GetComponentsInChildren<Transform>();
        foreach (var item in ta) {
            if (item.name == "thing") {
                item.gameObject.GetComponent<UISprite>().spriteName = c.iconname;
                // MakePixelPerfect resizes the sprite to the new icon's native size.
                item.gameObject.GetComponent<UISprite>().MakePixelPerfect();
            }
        }
    }

    void CloneItemRight(GameObject obj, int index, int mid) {
        Transform[] ta = obj.gameObject.GetComponentsInChildren<Transform>();
        foreach (var item in ta) {
            if (item.name == "Label") {
                // mid is the key into WorldMap_XML that supplies the displayed name.
                item.gameObject.GetComponent<UILabel>().text = XMLUtil.GetInstance().WorldMap_XML[mid].e_Name;
            }
        }
    }

    public void openRewards() {
        SceneManage.GetInstance().OpenScene("PanelRewards", gameObject.transform);
        InitData();
    }

    public void CloseRewards() {
        SceneManage.GetInstance().CloseScene("PanelRewards");
    }
}
