/*
 * Each frame, while active is true and a target is set, copies the target's local Y onto this
 * object's local position.
 */
using UnityEngine;
public class FollowY : MonoBehaviour {
    public float v;               //移动速度  
    public GameObject Role;      //目标  
    public bool active = false;
    void Start() {
    }

    void Update() {

        if (Role != null && active == true)
        {
            // Keeps this object's own X but always sets Z to 0.
            transform.localPosition = new Vector3(transform.localPosition.x, Role.transform.localPosition.y, 0);
        }
    }
}
