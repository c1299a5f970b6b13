/*
 * Swings a door open and shut by rotating its transform about z, driven by a small state machine
 * in `point` and `IsAction`. OnTriggerStay starts a swing when a BOSS-named object, or a
 * Light-named object that NearDoor places inside the door's footprint, touches the idle door.
 * getRotateAngle decides which side that object is on, and so which way the door turns. Update
 * then turns the door for `timeNowEach` seconds and snaps it to an exact angle. While a swing
 * runs, OnTriggerEnter stuns any non-NPC boss it hits.
 */
using UnityEngine;

public class Door : MonoBehaviour
{
    /// <summary>
    /// Game time when the current swing was triggered; OnTriggerStay sets it and Update compares
    /// `Time.time` against it.
    /// </summary>
    protected float timeStartPublic;
    protected float timeNowPublic;
    /// <summary>
    /// Swing length in seconds. Update turns 90 * deltaTime / 0.2 degrees per frame, i.e. 450
    /// degrees per second, so about 90 degrees build up before the end-of-swing snap.
    /// </summary>
    protected float timeNowEach = 0.2f;

    /// <summary>
    /// Door facing direction, kept between calls. OnTriggerStay overwrites it only when z truncates
    /// to 0, 90, 180 or 270; at any other angle the last value is reused.
    /// </summary>
    protected Vector3 vec = new Vector3(0, 0, 0);

    public float StartZ;
    public float EndZ;

    /// <summary>
    /// Swing state: 0 is shut at StartZ. 1 swings to StartZ + MaxAngel and becomes 2, which then
    /// swings back and becomes 0. -1 and -2 are the mirror pair that goes through StartZ -
    /// MaxAngel.
    /// </summary>
    public int point;
    /// <summary>
    /// True while a swing is in progress. Update does nothing while it is false, OnTriggerStay
    /// starts swings only while it is false, and OnTriggerEnter stuns only while it is true.
    /// </summary>
    public bool IsAction;

    public int MaxAngel = 90;
    // Use this for initialization
    void Start()
    {
        EndZ = StartZ;
    }

    // Update is called once per frame
    void Update()
    {
        // An idle door keeps its angle, even when `point` is 2 or -2 (held open).
        if (!IsAction)
        {
            return;
        }
        if (point == 1)
        {
            timeNowPublic = Time.time;
            // Still inside the swing window, so keep turning. Once the window has passed, the else
            // branch ends the swing.
            if (timeNowPublic - timeStartPublic <= timeNowEach)
            {
                IsAction = true;
                transform.localEulerAngles += new Vector3(0, 0, 90 * Time.deltaTime / timeNowEach); ;
            }
            else
            {
                IsAction = false;
                point = 2;
                // Clears any spin the Rigidbody picked up, so physics does not keep turning the
                // door after the snap.
                GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
                // Snapping removes the error left by the per-frame steps. With IsAction false the
                // door stays open at state 2 until a trigger starts the closing swing.
                transform.localEulerAngles = new Vector3(0, 0, StartZ + MaxAngel);
            }
        }

        else if (point == 2)
        {
            timeNowPublic = Time.time;
            // State 2 closes the door from the positive side, turning back by the same rate.
            if (timeNowPublic - timeStartPublic <= timeNowEach)
            {
                IsAction = true;
                transform.localEulerAngles -= new Vector3(0, 0, 90 * Time.deltaTime / timeNowEach); ;
            }
            else
            {
                IsAction = false;
                point = 0;
                GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
                // The closing swing ends exactly at StartZ, with the state back to 0 (shut).
                transform.localEulerAngles = new Vector3(0, 0, StartZ);
            }
        }

        else if (point == -1)
        {
            // Mirror of state 1: opens towards StartZ - MaxAngel by turning negatively.
            timeNowPublic = Time.time;
            if (timeNowPublic - timeStartPublic <= timeNowEach)
            {
                IsAction = true;
                transform.localEulerAngles -= new Vector3(0, 0, 90 * Time.deltaTime / timeNowEach); ;
            }
            else
            {
                IsAction = false;
                point = -2;
                GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
                transform.localEulerAngles = new Vector3(0, 0, StartZ - MaxAngel);
            }
        }
        else if (point == -2)
        {

            timeNowPublic = Time.time;
            if (timeNowPublic - timeStartPublic <= timeNowEach)
            {
                IsAction = true;
                // Closes from the negative open side back towards StartZ, ending at state 0.
                transform.localEulerAngles += new Vector3(0, 0, 90 * Time.deltaTime / 0.2f); ;
            }
            else
            {
                IsAction = false;
                point = 0;
                GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
                transform.localEulerAngles = new Vector3(0, 0, (StartZ));
            }
        }
    }

    void OnTriggerEnter(Collider collision)
    {
        // Only objects whose name contains BOSS are affected, and only while the door is moving.
        if (collision.gameObject.name.Contains("BOSS") && IsAction)
        {
            UIBOSS uiboss = collision.GetComponent<UIBOSS>();
            // Stuns only non-NPC bosses that are not already stunned (`vertigoTime` exactly 0), so
            // a boss hit again mid-stun keeps its current timer.
            if (uiboss != null && !uiboss.NPC && uiboss.vertigoTime == 0)
            {
                uiboss.vertigoTime = 1.5f;
            }
        }
    }
    void OnTriggerStay(Collider collision)
    {
        // BOSS-named objects always qualify. Other objects qualify only through NearDoor, which
        // accepts Light-named objects inside the door's area.
        if (collision.gameObject.name.Contains("BOSS") || NearDoor(collision.gameObject))
        {
            if (IsAction == false)
            {

                // The cast truncates, so 89.9 becomes 89 and matches none of the four cases.
                if ((int)transform.localEulerAngles.z == 0)
                {
                    vec = new Vector3(1, 0, 0);
                }
                else if ((int)transform.localEulerAngles.z == 90)
                {
                    vec = new Vector3(0, 1, 0);
                }
                else if ((int)transform.localEulerAngles.z == 180)
                {
                    vec = new Vector3(-1, 0, 0);
                }
                else if ((int)transform.localEulerAngles.z == 270)
                {
                    vec = new Vector3(0, -1, 0);
                }
                Vector3 vec1 = new Vector3(0, 0, 0);

                if (collision.gameObject.name.Contains("Light"))
                {
                    // Light objects are measured from their grandparent's position, the same point
                    // NearDoor uses.
                    vec1 = collision.transform.parent.parent.localPosition - transform.localPosition;
                }
                else
                {
                    vec1 = collision.transform.localPosition - transform.localPosition;
                }


                // Signed angle from the facing vector to the object. For example, facing (1,0)
                // with the object at (0,-5): cross = -5 and dot = 0, giving -90, so the negative
                // branch runs.
                float angel = getRotateAngle(vec.x, vec.y, vec1.x, vec1.y);
                if (angel < 0)
                {
                    if (point == 0)
                    {
                        // A shut door opens positively when the object is on the negative side, so
                        // it swings away from the object.
                        point = 1;
                        IsAction = true;
                        HRMusicManager.GetInstance().PlayVoice("DoorOpen");
                    }
                    // From state -2 (open on the other side), IsAction alone runs Update's -2
                    // branch, closing the door back to StartZ.
                    if (point == -2)
                    {
                        IsAction = true;
                        HRMusicManager.GetInstance().PlayVoice("DoorOpen");
                    }
                    // The timer restarts on every idle stay frame. For a state that starts no
                    // swing (2 here), only the timestamp changes.
                    timeStartPublic = Time.time;
                }
                else
                {

                    if (point == 0)
                    {
                        // The object is on the positive side, so a shut door opens negatively.
                        point = -1;
                        IsAction = true;
                        HRMusicManager.GetInstance().PlayVoice("DoorOpen");
                    }
                    // From state 2, the door closes back towards StartZ.
                    if (point == 2)
                    {
                        IsAction = true;
                        HRMusicManager.GetInstance().PlayVoice("DoorOpen");
                    }
                    timeStartPublic = Time.time;
                }
            }
        }
    }

    /// <summary>
    /// 判断进入的物体真的在门的区域
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    bool NearDoor(GameObject obj)
    {
        // Only Light-named objects can pass; anything else returns false. The rectangle is built
        // from the door's UISprite size, with the door's local position as one edge of it.
        if (obj.gameObject.name.Contains("Light"))
        {
            Vector3 vec = new Vector3(0, 0, 0);
            UISprite uis = GetComponent<UISprite>();
            float width = 0;
            float height = 0;
            float xa = 0;
            float xb = 0;
            float ya = 0;
            float yb = 0;
            float kx = transform.localPosition.x;
            float ky = transform.localPosition.y;
            float ox = obj.transform.parent.parent.localPosition.x;
            float oy = obj.transform.parent.parent.localPosition.y;
            if ((int)transform.localEulerAngles.z == 0)
            {
                // At 0 degrees the area spans the sprite length plus 20 along +x and half its
                // thickness plus 50 either side in y. For a 100 x 20 sprite: x from kx to kx+120,
                // y from ky-60 to ky+60.
                vec = new Vector3(uis.width, uis.height, 0);
                width = vec.x + 20;
                height = vec.y / 2 + 50;
                xa = kx;
                xb = kx + width;
                ya = ky - height;
                yb = ky + height;
            }
            else if ((int)transform.localEulerAngles.z == 90)
            {
                // At 90 degrees the sprite's size is swapped and the area extends along +y from
                // the door.
                vec = new Vector3(uis.height, uis.width, 0);
                width = vec.x / 2 + 50;
                height = vec.y + 20;
                xa = kx - width;
                xb = kx + width;
                ya = ky;
                yb = ky + height;
            }
            else if ((int)transform.localEulerAngles.z == 180)
            {
                vec = new Vector3(uis.width, uis.height, 0);
                width = vec.x + 20;
                height = vec.y / 2 + 50;
                // At 180 degrees the area extends along -x from the door.
                xa = kx - width;
                xb = kx;
                ya = ky - height;
                yb = ky + height;
            }
            else if ((int)transform.localEulerAngles.z == 270)
            {
                vec = new Vector3(uis.height, uis.width, 0);
                width = vec.x / 2 + 50;
                height = vec.y + 20;
                xa = kx - width;
                xb = kx + width;
                // At 270 degrees the area extends along -y from the door. For any other angle the
                // bounds all stay zero.
                ya = ky - height;
                yb = ky;
            }

            // Bounds are inclusive on every side.
            if (ox >= xa && ox <= xb && oy >= ya && oy <= yb)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 几点 旋转多少度
    /// </summary>
    /// <param name="x1">旋转点</param>
    /// <param name="y1">旋转点</param>
    /// <param name="x2">需快旋转到的点</param>
    /// <param name="y2">需快旋转到的点</param>
    /// <returns></returns>
    float getRotateAngle(float x1, float y1, float x2, float y2)
    {
        // t is the 2D cross product and t1 the dot product of (x1,y1) and (x2,y2). Atan2 of these
        // gives the signed angle between them in -180..180 degrees, positive when the second
        // vector lies counter-clockwise of the first.
        float t = x1 * y2 - x2 * y1;
        float t1 = x1 * x2 + y1 * y2;
        return Mathf.Atan2(t, t1) * (180 / Mathf.PI);
    }

}
