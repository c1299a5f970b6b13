/*
 * Holds the settings of one trap sprite item in an NGUI interface and uses the same placement and
 * drag scheme as TrapEClone. initUI applies picture and depth, then either fits the sprite into an
 * ItemBg slot as an icon or rotates it and writes id into a label. OnPress and OnDragGroup move
 * the item with the pointer while canMove is true.
 */
using UnityEngine;

public class TrapTClone : MonoBehaviour
{

    public int id;
    public float delay;
    public int active;
    public string EffectID=string.Empty;
    public string picture="trap";
    public Vector3 position = new Vector3(0, 0, 0);
    public Vector3 scale = new Vector3(1, 1, 1);
    public float rotate;
    public int depth=6;

    public float CD = -1.0f;
    public int value = -1;
    public int CombatLay = -1;
    public bool canMove=false;
    public Vector3 posBegin;
    public Vector3 mPosCount;

    public int Type = 1;

    public TrapTClone()
    {

    }
    public void initUI()
    {
        UISprite mSprite = this.gameObject.GetComponent<UISprite>();
        // GetComponentInChildren also searches this object itself, so the label may sit on the
        // same object or on any child.
        UILabel mLabel = this.gameObject.GetComponentInChildren<UILabel>();

        if (transform.parent.name.StartsWith("ItemBg"))
        {  //表示子物体放在父物体的下面
            if (mSprite != null)
            {
                mSprite.spriteName = picture;
                mSprite.MakePixelPerfect();
                mSprite.depth = depth;
                if (mSprite.width > mSprite.height)
                {
                    // Icons here fill 80 units on their longer side. For example, a 40 by 160
                    // sprite gets 0.8 * 100 / 160 = 0.5 and is shown as 20 by 80.
                    this.transform.localScale = Vector3.one * 0.8f * (100f / mSprite.width);
                }
                else
                {
                    this.transform.localScale = Vector3.one * 0.8f * (100f / mSprite.height);
                }
            }
        }
        else
        {
            if (mSprite != null)
            {
                mSprite.spriteName = picture;
                mSprite.MakePixelPerfect();
                mSprite.depth = depth;
                transform.localEulerAngles = new Vector3(0, 0, rotate);
            }
            if (mLabel != null)
            {
                // The id label is written only for items outside an ItemBg slot.
                mLabel.text = id.ToString();
            }
        }
    }
    public void delete()
    {
        UISprite mSprite = this.gameObject.GetComponent<UISprite>();
        if (mSprite != null)
        {
            // The object is destroyed only when a UISprite is attached, and Unity removes it at
            // the end of the frame.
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
        if (mUIEventListener == null || this.gameObject.transform.parent.parent.name.StartsWith("ShowSV"))
        {
            return;
        }
        mUIEventListener.onDrag = OnDragGroup;

        Camera cam = NGUITools.FindInParents<Camera>(gameObject);
        Vector3 pos = transform.localPosition;
        Vector3 worldPos = cam.ScreenToWorldPoint(Input.mousePosition);
        transform.position = worldPos;
        Vector3 endPos = transform.localPosition;
        this.mPosCount = new Vector3(pos.x - endPos.x, pos.y - endPos.y, 0);
        transform.localPosition = pos;
        // Once the guards pass, this runs on both press and release and passes the current pressed
        // state to the rocker in MainUICenter.
        MainUICenter.GetInstance().mRocker.isPress = isPressed;
    }
    void OnDragGroup(GameObject go, Vector2 delta)
    {
        if (!canMove)
        {
            return;
        }
        Camera cam = NGUITools.FindInParents<Camera>(gameObject);
        Vector3 worldPos = cam.ScreenToWorldPoint(Input.mousePosition);
        transform.position = worldPos;
        Vector3 pos = transform.localPosition;
        transform.localPosition = new Vector3(pos.x + this.mPosCount.x, pos.y + this.mPosCount.y, 0);
    }
    #endregion

    void Update()
    {

    }
}
