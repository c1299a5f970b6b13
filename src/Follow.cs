using UnityEngine;

public class Follow : MonoBehaviour
{
	public float v;

	public GameObject Role;
	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
		if (Role != null)
		{
			Vector3 vn = CountlocalEulerAngles(gameObject, Role, v);
			// The direction is negated because CountlocalEulerAngles returns the vector from the
			// target toward this object.
			GetComponent<Rigidbody>().velocity = transform.TransformDirection(-vn.x, -vn.y, 0);
		}
	}
	/// <summary>
	/// 从obj1转向格子obj2的向量
	/// </summary>
	/// <returns>The vector3 from obj 1 to obj2.</returns>
	/// <param name="obj1">Obj1.</param>
	/// <param name="obj2">Obj2.</param>
	public Vector3 CountVector3FromObj1ToObj2(GameObject obj1, GameObject obj2)
	{
		// Briefly moves obj1 onto obj2 to read obj2's position in obj1's parent space, then
		// restores it. Any side effects happen within the same frame.
		if (obj2 != null && obj1 != null)
		{
			Vector3 v31 = obj1.transform.localPosition;
			obj1.transform.position = obj2.transform.position;
			Vector3 v32 = obj1.transform.localPosition;
			obj1.transform.localPosition = v31;
			return v32;
		}
		return Vector3.zero;
	}
	/// <summary>
	/// 求格子obj1.转向格子obj2的具体一个速度
	/// </summary>
	/// <returns>The localE uler angles.</returns>
	/// <param name="obj1">Obj1.</param>
	/// <param name="obj2">Obj2.</param>
	/// <param name="v">V.</param>
	public Vector3 CountlocalEulerAngles(GameObject obj1, GameObject obj2, float v)
	{
		Vector3 v31 = obj1.transform.localPosition;
		Vector3 v32 = CountVector3FromObj1ToObj2(obj1, obj2);
		Vector3 v33 = v31 - v32;
		float len = Mathf.Sqrt(v33.x * v33.x + v33.y * v33.y);
		// Scales the planar offset to length v. When both objects coincide len is 0, there is
		// no direction, and the offset is returned unscaled.
		if (len == 0f)
		{
			return v33;
		}
		Vector3 v34 = new Vector3(v * v33.x / len, v * v33.y / len, v33.z);
		return v34;
	}
}
