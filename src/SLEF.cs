/*
 * Lets an NGUI object be picked and dragged in the editor. Onchoose makes this object UIManager's
 * target and refreshes the panel that matches UIManager.curType. OnPress records the object's
 * offset from the pointer and hooks OnDragGroup onto its UIEventListener.onDrag. Each drag then
 * places the object under the pointer plus that offset, so it keeps its grab point. mPosCount is
 * shared between the two, so a press must come before any drag.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;

public class SLEF : MonoBehaviour
{

    public Vector3 posBegin;  //实时坐标
    /// <summary>
    /// OnPress sets this to the object's local position minus the pointer's local position, with z
    /// always 0. For example, an object at (10,20) and a pointer at (4,5) give (6,15).
    /// </summary>
    public Vector3 mPosCount;  //相对位置偏移

    void Start()
    { 

    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void Onchoose()
    {
        // Mode 0 picks objects whose parent name does not start with Monster, and mode 1 picks
        // those whose parent name does. Mode 2 tests the object's own name against Monster, Ground
        // and Wall instead.
        if (!transform.parent.name.StartsWith("Monster") && UIManager.GetInstance().curType == 0)
        {
            UIManager.GetInstance().tager = this.gameObject;
            UIManager.GetInstance().refreshUI();
        }
        if (transform.parent.name.StartsWith("Monster") && UIManager.GetInstance().curType == 1)
        {
            UIManager.GetInstance().tager = this.gameObject;
            UIManager.GetInstance().refreshMonsterUI();
        }
        if (!this.name.StartsWith("Monster") && !this.name.StartsWith("Ground")
            && !this.name.StartsWith("Wall") && UIManager.GetInstance().curType == 2)
        {
            UIManager.GetInstance().tager = this.gameObject;
            UIManager.GetInstance().refreshEffectUI();
        }
    }

    void OnDrag()
    {

    }

    void OnPress(bool isPressed)
    {
        UIEventListener el = this.GetComponent<UIEventListener>();
        // Without a UIEventListener there is nothing to hook, and objects whose grandparent name
        // starts with SV get no drag handler.
        if (el == null || this.gameObject.transform.parent.parent.name.StartsWith("SV"))
        {
            return;
        }
        el.onDrag = OnDragGroup;
        Camera cam = NGUITools.FindInParents<Camera>(gameObject);
        Vector3 pP = this.transform.localPosition;
        //转换到 摄像机下的世界坐标
        Vector3 pW = cam.ScreenToWorldPoint(Input.mousePosition);
        // Moving the object to the pointer and then reading localPosition converts the pointer
        // into the parent's local space. Restoring pP afterwards leaves the object where it was
        // pressed.
        this.transform.position = pW;
        Vector3 pk = this.transform.localPosition;
        //计算坐标偏移量
        mPosCount = new Vector3(pP.x - pk.x, pP.y - pk.y, 0);  //clone时，实时位置和克隆时的相对位置偏移
        //还原坐标位置
        this.transform.localPosition = pP;
    }

    void OnDragGroup(GameObject go, Vector2 delta)
    {
        if (!transform.parent.name.StartsWith("Monster") && UIManager.GetInstance().curType == 0)
        {
            Camera cam = NGUITools.FindInParents<Camera>(gameObject);
            Vector3 p = cam.ScreenToWorldPoint(Input.mousePosition);
            this.transform.position = p;
            p = transform.localPosition;
            // With mPosCount (6,15) and the pointer at local (50,60), the object lands at (56,75).
            transform.localPosition = new Vector3(p.x + mPosCount.x, p.y + mPosCount.y, 0);
        }
        if (transform.parent.name.StartsWith("Monster") && UIManager.GetInstance().curType == 1)
        {
            Camera cam1 = NGUITools.FindInParents<Camera>(gameObject);
            Vector3 p1 = cam1.ScreenToWorldPoint(Input.mousePosition);
            this.transform.position = p1;
            p1 = transform.localPosition;
            transform.localPosition = new Vector3(p1.x + mPosCount.x, p1.y + mPosCount.y, 0);
        }
        if (!transform.parent.name.StartsWith("Monster") && !this.name.StartsWith("Ground")
            && !this.name.StartsWith("Wall") && UIManager.GetInstance().curType == 2)
        {
            Camera cam2 = NGUITools.FindInParents<Camera>(gameObject);
            Vector3 p2 = cam2.ScreenToWorldPoint(Input.mousePosition);
            this.transform.position = p2;
            p2 = transform.localPosition;
            transform.localPosition = new Vector3(p2.x + mPosCount.x, p2.y + mPosCount.y, 0);
        }
    }

    /// <summary>
    /// 计算物体位置与目标位置的差距
    /// </summary>
    public Vector3 CountVector3FromObj1ToObj2(GameObject obj1, Vector3 pos)
    {
        // Returns pos expressed in obj1's parent's local space by moving obj1 there and back, so
        // obj1 ends where it started. A null obj1 gives Vector3.zero.
        if (obj1 != null)
        {
            Vector3 objPos = obj1.transform.localPosition;
            obj1.transform.position = pos;
            Vector3 p = obj1.transform.localPosition;

            //计算出本地坐标系中 两坐标差距
            obj1.transform.localPosition = objPos;
            return p;
        }
        return Vector3.zero;
    }
}
