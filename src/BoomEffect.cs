/*
 * Finds which boss or role objects a blast reaches and reports back to the caller. Boom stores the
 * callback target and method name; a coroutine then turns this object into a frozen trigger box,
 * lets OnTriggerStay gather nearby matches into BoomDic, drops any whose straight line from the
 * blast point crosses an object named with "Wall", and keeps the rest in listBoomTriger. Finally
 * it calls the stored method by SendMessage, and the receiver reads listBoomTriger at that point.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class BoomEffect : MonoBehaviour
{
    public GameObject returnObj;
    public string functionName;
    public float length;
    public List<GameObject> listBoomTriger = new List<GameObject>();
    private Dictionary<string, GameObject> BoomDic = new Dictionary<string, GameObject>();
    void Start()
    {

    }
    void Update()
    {
    }

    /// <summary>
    /// A length of zero or less skips the scan and sends the message at once; RequireReceiver makes
    /// Unity log an error if no script on obj has that method.
    /// </summary>
    public void Boom(Vector3 from, float lenth, GameObject obj, string FunctionName)
    {
        functionName = FunctionName;
        BoomDic.Clear();
        returnObj = obj;
        if (lenth <= 0)
        {
            returnObj.gameObject.SendMessage(functionName, SendMessageOptions.RequireReceiver);
            return;
        }
        StartCoroutine(getAreaAllObj(from, lenth));
    }






    IEnumerator getAreaAllObj(Vector3 from, float lenth)
    {
        Rigidbody rb = gameObject.GetComponent<Rigidbody>();
        BoxCollider col = gameObject.GetComponent<BoxCollider>();
        length = lenth;
        if (rb == null)
        {
            // Unity raises trigger events only when a Rigidbody is present, so one is added if
            // missing; gravity is off and all motion frozen so the box stays in place.
            rb = gameObject.AddComponent<Rigidbody>();
        }
        rb.angularDrag = 0f;
        rb.useGravity = false;
        rb.constraints = RigidbodyConstraints.FreezeAll;
        if (col == null)
        {
            col = gameObject.AddComponent<BoxCollider>();
        }
        col.enabled = true;
        col.isTrigger = true;
        // The box is twice the radius wide, e.g. radius 200 gives 400 by 400; the distance check
        // in OnTriggerStay then drops targets in the corners.
        col.size = new Vector3(lenth * 2, lenth * 2, 1);
        // Waits two physics steps so OnTriggerStay can fill BoomDic before it is read.
        yield return new WaitForFixedUpdate();
        yield return new WaitForFixedUpdate();
        List<GameObject> list = new List<GameObject>();
        foreach (GameObject obj in BoomDic.Values)
        {
			Vector3 pos = from;
			Vector3 point = obj.transform.position - pos;

            if (!FindObjObstacleObj(pos, point, point.magnitude))
            {
                list.Add(obj);
            }

        }
        listBoomTriger = list;
        returnObj.gameObject.SendMessage(functionName, SendMessageOptions.DontRequireReceiver);
        col.enabled = false;
    }







    void OnTriggerStay(Collider other)
    {
        // Entries are keyed by name, so two objects with the same name count once.
        if (!BoomDic.ContainsKey(other.gameObject.name))
        {
            if (other.gameObject.name.Contains("BOSS")||other.gameObject.name == "Role")
            {
                if (CountVector3FromObj(gameObject, other.gameObject).magnitude <= length)
                {
                    BoomDic.Add(other.gameObject.name, other.gameObject);
                }
            }
        }
    }

    public Vector3 CountVector3FromObj(GameObject obj1, GameObject obj2)
    {
        if (obj1 != null)
        {
            // Reads obj1's position in the SceneManage object's space by parenting it there, then
            // parents it to this transform's parent; OnTriggerStay passes this gameObject as obj1,
            // so that is its own parent again.
            Transform a = transform.parent;
            var b = obj1.transform.localPosition;
            obj1.transform.parent = SceneManage.GetInstance().transform;
            var c = obj1.transform.localPosition;
            obj1.transform.parent = a;
            return c - obj2.transform.localPosition;
        }
        return Vector3.zero;
    }

    /// <summary>
    /// 寻找范围内是否有障碍物，true为有
    /// </summary>
    private bool FindObjObstacleObj(Vector3 from, Vector3 point, float length)
    {
        RaycastHit[] objArray = Physics.RaycastAll(from, point, length);
        RaycastHit di;
        bool on = false;
        for (int a = 0; a < objArray.Length; a++)
        {
            var hit = objArray[a];
            if (hit.transform.gameObject.name.Contains("Wall"))
            {
                on = true;
            }
        }
        return on;
    }
}
