/*
 * Drives one monster marker in the editor. initUI shows the role sprite, ID label and weapon
 * sprite, and Update tints the marker red while any trigger collider overlaps it. When canMove is
 * set, press and drag move it under the pointer, and toMonster turns it into a chapter monster
 * record.
 */
using UnityEngine;
using System.Collections.Generic;
public class EnemyClone : MonoBehaviour
{
	public int ID;
	public int MID;
	public int WID;
	public int type;
	public GameObject Wrotate;
	public UISprite sp;
	public UILabel label;

	public UISprite Weapon;

	public bool canMove = false;

	public Vector3 posBegin;

	public Vector3 mPosCount;

	private List<GameObject> inList = new List<GameObject>();
	void Update()
	{

		// The sprite is red while inList holds at least one overlapping object and white
		// otherwise; an object that enters twice must also leave twice.
		if (inList != null)
		{
			if (inList.Count > 0)
			{
				UISprite temp = this.gameObject.GetComponent<UISprite>();
				if (temp != null)
				{
					temp.color = new Color(1f , 0f, 0f);
				}
			}
			else
			{
				UISprite temp = this.gameObject.GetComponent<UISprite>();
				if (temp != null)
				{
					temp.color = new Color(1f , 1f, 1f);
				}
			}
		}
	}

	public void initUI()
	{
		this.sp = this.gameObject.GetComponent<UISprite>();
		if (sp != null)
		{
			sp.spriteName = MID.ToString();
			sp.MakePixelPerfect();
			sp.depth = 10;
			// Outside the MonsterObj parent the marker is drawn at 0.8 scale with its weapon
			// hidden; under MonsterObj it is full size with the weapon visible. The weapon sprite
			// needs DataCenter's weapon list loaded, as getWeaponById returns null otherwise.
			if (this.gameObject.transform.parent.name != "MonsterObj")
			{
				sp.gameObject.transform.localScale = Vector3.one * 0.8f;
			}
			else
			{
				sp.gameObject.transform.localScale = Vector3.one;
			}
		}
		this.label = this.gameObject.GetComponentInChildren<UILabel>();
		if(label != null)
		{
			label.text = ID.ToString();
			label.depth = 11;
		}
		Transform[] temp = this.gameObject.GetComponentsInChildren<Transform>();
		foreach (Transform t in temp)
		{
			if (t.name == "Wrotate")
			{
				Wrotate = t.gameObject;
			}
			else if (t.name == "Weapon")
			{
				Weapon = t.gameObject.GetComponent<UISprite>();
				Weapon.spriteName = DataCenter.GetInstance().getWeaponById(WID).picture;
				Weapon.MakePixelPerfect();
				if (this.gameObject.transform.parent.name == "MonsterObj")
				{

					Weapon.alpha = 1f;
				}
				else
				{
					Weapon.alpha = 0f;
				}
			}
		}
	}
	public void delete()
	{
		// Destroys the object only when it has a UISprite.
		UISprite b = this.gameObject.GetComponent<UISprite>();
		if (b != null)
		{
			GameObject.Destroy(this.gameObject);
		}
	}
	public ChapterManage.monster toMonster()
	{
		ChapterManage.monster m1 = new ChapterManage.monster();
		m1.ID = this.ID;
		m1.roleID = this.MID;
		m1.weaponID = this.WID;
		m1.npc = 0;
		m1.talk = 0;
		m1.NowDefence = 0;
		m1.invincibility = 0;
		List<Vector3> LVector3 = new List<Vector3>();
		m1.routelist = LVector3;
		m1.postion_X = this.gameObject.transform.localPosition.x;
		m1.postion_Y = this.gameObject.transform.localPosition.y;
		m1.transaction = 0;
		m1.rotation = this.transform.localEulerAngles.z;
		m1.moveType = type;
		return m1;
	}
	void OnTriggerEnter(Collider other)
	{
		if (inList == null)
		{
			inList = new List<GameObject>();
		}
		inList.Add(other.gameObject);
	}
	void OnTriggerExit(Collider other)
	{
		inList.Remove(other.gameObject);
	}
	void OnPress(bool isPressed)
	{
		if (this.canMove == false)
		{
			return;
		}
		UIEventListener ev = this.GetComponent<UIEventListener>();
		if (ev != null)
		{
			// Markers under a parent whose own parent's name starts with ShowSV are not dragged.
			if (this.gameObject.transform.parent.parent.name.StartsWith("ShowSV"))
			{return;}
			ev.onDrag = OnDragGroup;
			Camera cam = NGUITools.FindInParents<Camera>(gameObject);
			// The offset is the old local position minus the pointer's local position, so dragging
			// keeps the grab point: a marker at (100,50) pressed at (120,40) stores (-20,10), and
			// a drag to (200,0) puts it at (180,10).
			var temp = this.transform.localPosition;
			Vector3 mousePos = cam.ScreenToWorldPoint(Input.mousePosition);
			this.transform.position = mousePos;
			var temp2 = this.transform.localPosition;
			mPosCount = new Vector3(temp.x - temp2.x, temp.y - temp2.y, 0);
			this.transform.localPosition = temp;
			MainUICenter.GetInstance().mRocker.isPress = isPressed;
		}
	}
	void OnDragGroup(GameObject go , Vector2 delta)
	{
		if (this.canMove == false)
		{
			return;
		}
		Camera cam = NGUITools.FindInParents<Camera>(gameObject);
		Vector3 mousePos = cam.ScreenToWorldPoint(Input.mousePosition);
		this.transform.position = mousePos;
		Vector3 temp = this.transform.localPosition;
		this.transform.localPosition = new Vector3(temp.x + mPosCount.x, temp.y + mPosCount.y , 0);
	}
}
