/*
 * Mirrors a weapon sprite to follow obj's facing each frame and stops attacks while it overlaps a
 * wall. obj's z angle is brought into (-180, 180]; within ±90 the sprite is upright, otherwise it
 * is flipped 180° about X. A weapon whose picture is "gun" moves to y -10 or 10, and Def is
 * mirrored between x -42 and 42. A collider whose name contains "Wall" clears person.CanAttack
 * while overlapping and sets it again on exit.
 */
using UnityEngine;

public class FixWeapon : MonoBehaviour
{
	public GameObject obj;
	public GameObject sprite;
	public PublicPerson person;
	public GameObject Def;
	// Use this for initialization
	void Start()
	{
		sprite = gameObject;
		person = NGUITools.FindInParents<PublicPerson>(gameObject);
	}

	// Update is called once per frame
	void Update()
	{
		if (obj != null && sprite != null && sprite!=null)
		{
			float a = obj.transform.localEulerAngles.z;
			if (a > 360)
			{
				a = a % 360;
			}
			// For example, 270 becomes -90 and counts as facing right, while 200 becomes -160 and
			// flips.
			if (a > 180)
			{
				a = a - 360;
			}
			if (a >= -90 && a <= 90)
			{
				sprite.transform.localEulerAngles = new Vector3(0, 0, 0);
				if (person != null && person.m_Weapon != null && person.m_Weapon.picture == "gun")
				{
					transform.localPosition = new Vector3(transform.localPosition.x, -10, 0);
				}

				if (Def != null)
				{
					Def.transform.localPosition = new Vector3(-42, -21, 0);
					Def.transform.localEulerAngles = new Vector3(0, 0, 0);
				}
			}
			else
			{
				sprite.transform.localEulerAngles = new Vector3(180, 0, 0);
				if (person != null && person.m_Weapon != null && person.m_Weapon.picture == "gun")
				{
					transform.localPosition = new Vector3(transform.localPosition.x, 10, 0);
				}
				if (Def != null)
				{
					Def.transform.localPosition = new Vector3(42, -21, 0);
					Def.transform.localEulerAngles = new Vector3(0, 180, 0);
				}
			}
		}
	}

	void OnTriggerStay(Collider other)
	{
		if (other.transform.name.Contains("Wall") && person != null)
		{
			person.CanAttack = false;
		}
	}

	void OnTriggerExit(Collider other)
	{
		if (other.transform.name.Contains("Wall") && person != null)
		{
			person.CanAttack = true;
		}
	}
}
