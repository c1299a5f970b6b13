/*
 * Holds the settings of one sprite-based trap effect item in an NGUI interface and lets it be
 * dragged. initTrapEClone copies seven settings from another instance and then calls initUI, which
 * applies the sprite and sizes it either as an icon inside an ItemBg slot or as a rotated placed
 * object. OnPress records the offset between the item and the pointer and hooks OnDragGroup, which
 * moves the item after the pointer with that offset while canMove is true.
 */
using UnityEngine;

public class TrapEClone : MonoBehaviour {

    public int EId;
    public float rotate;
    public int openType;
    public int coolType;
    public int EffectId;
    public float IntervalTime;
    public float durable;
    public float keepTime;
    public int EffectType;
    public string imgname=string.Empty;
    public int depth;
    public GameObject RelationObj;
    public bool canMove=false;
    public Vector3 posBegin;
    public Vector3 mPosCount;
    public TrapEClone(string imgname, int EffectId, float IntervalTime, float durable, float keepTime, int EffectType,int depth)
    {
        this.imgname = imgname;
        this.EffectId = EffectId;
        this.IntervalTime = IntervalTime;
        this.durable = durable;
        this.keepTime = keepTime;
        this.EffectType = EffectType;
        this.depth = depth;
    }
    /// <summary>
    /// rotate, openType, coolType, RelationObj and canMove are not copied here, so initUI rotates
    /// by whatever rotate already holds.
    /// </summary>
    public void initTrapEClone(TrapEClone tec)
    {
        this.imgname = tec.imgname;
        this.EffectId = tec.EffectId;
        this.IntervalTime = tec.IntervalTime;
        this.durable = tec.durable;
        this.keepTime = tec.keepTime;
        this.EffectType = tec.EffectType;
        this.depth = tec.depth;
        initUI();
    }
    void Update()
    {
        // Checked every frame: once the related object is missing or destroyed, openType is forced
        // to 1 unless EffectId is 1008.
        if (RelationObj == null&&this.EffectId!=1008)
        {
            openType = 1;
        }
    }
    public void initUI()
    {
        UISprite mSprite = this.gameObject.GetComponent<UISprite>();
        if (transform.parent.name.StartsWith("ItemBg"))
        {
            if (mSprite != null)
            {
                mSprite.spriteName = imgname;
                mSprite.MakePixelPerfect();
                mSprite.depth = depth;
                // In an ItemBg slot, the longer side is scaled to 90 units after MakePixelPerfect.
                // For example, a 200 by 50 sprite gets scale 0.9 * 100 / 200 = 0.45 and is shown
                // as 90 by 22.5.
                if (mSprite.width > mSprite.height)
                {
                    this.transform.localScale = Vector3.one * 0.9f * (100f / mSprite.width);
                }
                else
                {
                    this.transform.localScale = Vector3.one * 0.9f * (100f / mSprite.height);
                }
            }
        }
        else
        {
            if (mSprite != null)
            {
                mSprite.spriteName = imgname;
                mSprite.MakePixelPerfect();
                mSprite.depth = depth;
                transform.localEulerAngles = new Vector3(0, 0, rotate);
            }
        }
    }
    public void delete()
    {
        UISprite mSprite = this.gameObject.GetComponent<UISprite>();
        if (mSprite != null)
        {
            Object.Destroy(this.gameObject);
        }
    }

    #region 放在父物体上拖动
    void OnPress(bool isPressed)
    {
        if (!canMove)
        {
            return;
        }
        UIEventListener mUIEventListener = this.GetComponent<UIEventListener>();
        // Items without a UIEventListener, or whose grandparent name starts with ShowSV, are not
        // draggable.
        if (mUIEventListener == null || this.gameObject.transform.parent.parent.name.StartsWith("ShowSV"))
        {
            return;
        }
        mUIEventListener.onDrag = OnDragGroup;

        Camera cam = NGUITools.FindInParents<Camera>(gameObject);
        Vector3 pos = transform.localPosition;
        // The object is moved to the pointer only to read the pointer in local coordinates, then
        // put back. If it sits at local (10, 20) and the pointer maps to (4, 5), mPosCount becomes
        // (6, 15).
        Vector3 worldPos = cam.ScreenToWorldPoint(Input.mousePosition);
        transform.position = worldPos;
        Vector3 endPos = transform.localPosition;
        this.mPosCount = new Vector3(pos.x - endPos.x, pos.y - endPos.y, 0);
        transform.localPosition = pos;
        MainUICenter.GetInstance().mRocker.isPress = isPressed;
    }
    void OnDragGroup(GameObject go, Vector2 delta)
    {
        if (!canMove)
        {
            return;
        }
        Camera cam = NGUITools.FindInParents<Camera>(gameObject);
        // The drag delta is ignored. Each drag event places the item at the absolute pointer
        // position plus mPosCount, which keeps the grab offset and sets local z to 0.
        Vector3 worldPos = cam.ScreenToWorldPoint(Input.mousePosition);
        transform.position = worldPos;
        Vector3 pos = transform.localPosition;
        transform.localPosition = new Vector3(pos.x + this.mPosCount.x, pos.y + this.mPosCount.y, 0);
    }
#endregion
    
}
