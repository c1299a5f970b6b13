/*
 * Works as an on-screen joystick that steers one or two objects. On press or drag, a ray from the
 * pointer to this object's collider gives a screen-space direction v from the joystick centre, and
 * the knob mRocker is placed R units along it. Each frame, Update ramps speed while v is non-zero.
 * When mMoveObj is set, it moves mMoveObj inside the design area and lets mObj follow at the
 * design area's scale. Without mMoveObj, it moves mObj directly within the scaled area. The
 * isPress flag, which MapClone.OnPress writes, pauses that following while an item is pressed.
 */
using UnityEngine;

public class MapRocker : MonoBehaviour {
    public GameObject mRocker;
    /// <summary>
    /// Distance of the knob from the joystick centre while it is deflected.
    /// </summary>
    public float R = 80.0f;
    public float speed = 5.0f;
    public float addSpeed = 5.0f;

    public Camera cam;
    public GameObject mObj;
    public GameObject mMoveObj;
    public bool isPress;
    void Start() {
        UIEventListener.Get(this.gameObject).onDrag = onDrag;
        UIEventListener.Get(this.gameObject).onPress = onPress;
    }
    /// <summary>
    /// Direction from the joystick centre to the pointer. Zero means idle, and only its direction
    /// is used for movement.
    /// </summary>
    private Vector3 v = Vector3.zero;
    private RaycastHit hitt = new RaycastHit();
    void Update() {
        // Both singletons supply sizes and scale below, so nothing moves until they exist.
        if (DesignAreaCenter.GetInstance() == null) { return; }
        if (MainUICenter.GetInstance() == null) { return; }
        
        float mWorkScale = MainUICenter.GetInstance().mDesignArea.transform.localScale.x;

        float w = DesignAreaCenter.GetInstance().mSize.x / 2.0f;
        float h = DesignAreaCenter.GetInstance().mSize.y / 2.0f;

        // Speed starts at 5 and rises by addSpeed per second up to 15. With addSpeed 5 the cap is
        // reached after 2 seconds of holding, and releasing resets speed to 5.
        if (v != Vector3.zero) {
            speed = speed + addSpeed * Time.deltaTime;
            if (speed >= 15.0f) {
                speed = 15.0f;
            }
        } else {
            speed = 5.0f;
        }
        if (mMoveObj != null) {
            float mAngle = mMoveObj.transform.localEulerAngles.z;
            float mSize = 0;
            float mSize2 = 0;
            // Between 45 and 135 degrees within each half-turn, width and height swap roles so the clamp
            // follows the rotated footprint. Example: at 90 degrees the height limits x.
            if (mAngle % 180.0f > 45.0f && mAngle % 180.0f < 135.0f) {
                mSize = mMoveObj.GetComponent<UISprite>().height / 2.0f;
                mSize2 = mMoveObj.GetComponent<UISprite>().width / 2.0f;
            } else {
                mSize = mMoveObj.GetComponent<UISprite>().width / 2.0f;
                mSize2 = mMoveObj.GetComponent<UISprite>().height / 2.0f;
            }
            // Moves speed units per frame in local space, so the speed in screen units depends on
            // frame rate.
            mMoveObj.transform.localPosition = mMoveObj.transform.localPosition + speed * v.normalized;

            if (mMoveObj.transform.localPosition.x > (w - mSize)) {
                mMoveObj.transform.localPosition = new Vector3(w - mSize, mMoveObj.transform.localPosition.y, 0.0f);
            }
            if (mMoveObj.transform.localPosition.x < (-w) + mSize) {
                mMoveObj.transform.localPosition = new Vector3((-w) + mSize, mMoveObj.transform.localPosition.y, 0.0f);
            }
            if (mMoveObj.transform.localPosition.y > (h - mSize2)) {
                mMoveObj.transform.localPosition = new Vector3(mMoveObj.transform.localPosition.x, h - mSize2, 0.0f);
            }
            if (mMoveObj.transform.localPosition.y < (-h) + mSize2) {
                mMoveObj.transform.localPosition = new Vector3(mMoveObj.transform.localPosition.x, (-h) + mSize2, 0.0f);
            }
        }
        // mObj is in a space scaled by the design area's x scale, so the target is mMoveObj's
        // position times that scale.
        if (mMoveObj != null) {
            if (mObj != null && !isPress) {
                float mWorkSc = MainUICenter.GetInstance().mDesignArea.transform.localScale.x;
                float distance_x = mMoveObj.transform.localPosition.x * mWorkSc - mObj.transform.localPosition.x;
                float distance_y = mMoveObj.transform.localPosition.y * mWorkSc - mObj.transform.localPosition.y;
                Vector3 distance_v = new Vector3(distance_x, distance_y, 0);
                // Catch-up is limited to 20 units per frame. Example: target (50, 0) at scale 0.5
                // for a mover at (100, 0), with mObj at (0, 0), gives steps to (20, 0), then (40,
                // 0), then a snap to (50, 0).
                if (distance_v.magnitude > 20) {
                    mObj.transform.localPosition = mObj.transform.localPosition + distance_v.normalized * 20;
                } else {
                    mObj.transform.localPosition = new Vector3(mMoveObj.transform.localPosition.x * mWorkSc, mMoveObj.transform.localPosition.y * mWorkSc,
                        mObj.transform.localPosition.z);
                }
            }
        } else {
            if (mObj != null) {
                // Without a mover, mObj moves at twice the joystick speed and is held within the
                // design area's half-extents times the scale.
                mObj.transform.localPosition = mObj.transform.localPosition + speed * v.normalized * 2;
                if (mObj.transform.localPosition.x > w * mWorkScale) {
                    mObj.transform.localPosition = new Vector3(w * mWorkScale, mObj.transform.localPosition.y, mObj.transform.localPosition.z);
                }
                if (mObj.transform.localPosition.x < (-w) * mWorkScale) {
                    mObj.transform.localPosition = new Vector3((-w) * mWorkScale, mObj.transform.localPosition.y, mObj.transform.localPosition.z);
                }
                if (mObj.transform.localPosition.y > h * mWorkScale) {
                    mObj.transform.localPosition = new Vector3(mObj.transform.localPosition.x, h * mWorkScale, mObj.transform.localPosition.z);
                }
                if (mObj.transform.localPosition.y < (-h) * mWorkScale) {
                    mObj.transform.localPosition = new Vector3(mObj.transform.localPosition.x, (-h) * mWorkScale, mObj.transform.localPosition.z);
                }
            }
        }
    }
    /// <summary>
    /// Updates v and the knob only when the ray hits a collider within 100 units. Otherwise the
    /// previous direction stays in effect.
    /// </summary>
    void onDrag(GameObject obj, Vector2 delta) {
        Ray ray = cam.ScreenPointToRay(Input.mousePosition);
        Physics.Raycast(ray, out hitt, 100);
        if (null != hitt.transform) {
            v = cam.WorldToScreenPoint(hitt.point) - cam.WorldToScreenPoint(transform.position);
            v.z = 0;
            mRocker.transform.localPosition = v.normalized * R;
        }
    }
    /// <summary>
    /// Releasing recentres the knob and zeroes v, which stops movement and lets Update reset speed.
    /// </summary>
    void onPress(GameObject obj, bool type) {
        if (!type) {
            mRocker.transform.localPosition = Vector3.zero;
            v = Vector3.zero;
            return;
        }
        // A press sets the direction immediately, so movement starts before any drag event
        // arrives.
        Ray ray = cam.ScreenPointToRay(Input.mousePosition);
        Physics.Raycast(ray, out hitt, 100);
        if (null != hitt.transform) {
            v = cam.WorldToScreenPoint(hitt.point) - cam.WorldToScreenPoint(transform.position);
            v.z = 0;
            mRocker.transform.localPosition = v.normalized * R;
        }
    }
}
