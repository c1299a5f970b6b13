/*
 * Holds the editor's placement areas for floor, bodies, monsters, triggers, effects and fixed
 * objects, sizes the fixed area, and switches which areas take clicks by turning their box
 * colliders on or off. Its getters read the clone components placed under those areas and turn
 * them into the record types used by the chapter data, including the start position and the
 * trigger-to-effect links.
 */
using UnityEngine;
using System.Collections.Generic;
//数据中心，共享数据
public class DesignAreaCenter : MonoBehaviour
{
	/// <summary>
	/// Assigned in init, so GetInstance stays null until DataCenter.InitDate has called it.
	/// </summary>
	protected static DesignAreaCenter mInstance = null;
	public Vector2 StartPos = new Vector2(0, 0);
	public GameObject mFloorObj;//可以踩踏的地面放置区
	public GameObject mBodyObj;//地图实体放置区
	public GameObject mMonsterObj;//释天角色放置区
	public GameObject mTriggerObj;//触发机关放置区
	public GameObject mEffectObj;//效果机关放置区
	public GameObject mFixedObj;//固定物体（地图边界，出生点标记，碰撞物等）

	public Vector2 mSize;

	public static DesignAreaCenter GetInstance()
	{
		return mInstance;
	}
	public void init()
	{
		init(new Vector2(2000,1500));
	}
	public void init(Vector2 Size)
	{
		mInstance = this;
		mSize = Size;
		// Sizes the fixed area's sprite, truncating to whole units: 1999.7 becomes 1999.
		mFixedObj.GetComponent<UISprite>().width = (int)mSize.x;
		mFixedObj.GetComponent<UISprite>().height = (int)mSize.y;
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	/// <summary>
	/// Sets the design box.
	/// </summary>
	/// <param name="type">Type.</param>
	public void SetDesignBox(int type)
	{
		// Disables every collider in the five editable areas and activates them all, then
		// re-enables colliders only for the areas the type selects: 1 floor, 2 or 3 body, 4
		// monsters and body, 5 triggers and effects. A type of 0 or any other value leaves all of
		// them disabled.
		BoxByObj(mFloorObj , false);
		BoxByObj(mBodyObj , false);
		BoxByObj(mMonsterObj , false);
		BoxByObj(mTriggerObj , false);
		BoxByObj(mEffectObj , false);
		mFloorObj.SetActive(true);
		mBodyObj.SetActive(true);
		mMonsterObj.SetActive(true);
		mTriggerObj.SetActive(true);
		mEffectObj.SetActive(true);
		if (type == 0)
		{
			return;
		}
		else if (type == 1)
		{
			BoxByObj(mFloorObj , true);
		}
		else if (type == 2)
		{
			BoxByObj(mBodyObj , true);
		}
		else if (type == 3)
		{
			BoxByObj(mBodyObj , true);
		}
		else if (type == 4)
		{
			BoxByObj(mMonsterObj , true);
			BoxByObj(mBodyObj , true);
		}
		else if (type == 5)
		{
			BoxByObj(mTriggerObj , true);
			BoxByObj(mEffectObj , true);
		}
	}
	/// <summary>
	/// 是否生效碰撞
	/// </summary>
	private void BoxByObj(GameObject obj , bool type)
	{
		// Only colliders on active objects are found, as GetComponentsInChildren is called without
		// includeInactive.
		BoxCollider[] mc = obj.GetComponentsInChildren<BoxCollider>();
		foreach (BoxCollider b in mc)
		{
			b.enabled = type;
		}
	}
	/// <summary>
	/// 获取目前所有的Monster
	/// </summary>
	/// <returns>The all monster.</returns>
	public List<ChapterManage.monster> getAllMonster()
	{
		// Exports each placed enemy with zero npc, talk, defence, invincibility and transaction
		// values and an empty route. Rotation comes from the Wrotate child, whereas
		// EnemyClone.toMonster reads the clone's own z angle.
		List<ChapterManage.monster> newlist = new List<ChapterManage.monster>();
		EnemyClone[] eClone = mMonsterObj.GetComponentsInChildren<EnemyClone>();
		for (int i=0;i<eClone.Length;i++)
		{
			ChapterManage.monster m1 = new ChapterManage.monster();
			m1.ID = eClone[i].ID;
			m1.roleID = eClone[i].MID;
			m1.weaponID = eClone[i].WID;
			m1.npc = 0;
			m1.talk = 0;
			m1.NowDefence = 0;
			m1.invincibility = 0;
			List<Vector3> LVector3 = new List<Vector3>();
			m1.routelist = LVector3;
			m1.postion_X = eClone[i].gameObject.transform.localPosition.x;
			m1.postion_Y = eClone[i].gameObject.transform.localPosition.y;
			m1.transaction = 0;
			m1.rotation = eClone[i].Wrotate.transform.localEulerAngles.z;
			m1.moveType = eClone[i].type;
			newlist.Add(m1);
		}
		return newlist;
	}
	/// <summary>
	/// Gets the monster by identifier.
	/// </summary>
	/// <returns>The monster by identifier.</returns>
	/// <param name="id">Identifier.</param>
	public GameObject getMonsterById(int id)
	{
		GameObject myMonster = null;
		EnemyClone[] eClone = mMonsterObj.GetComponentsInChildren<EnemyClone>();
		for(int i=0;i<eClone.Length;i++)
		{
			if (eClone[i].ID == id)
			{
				myMonster = eClone[i].gameObject;
				break;
			}
		}
		return myMonster;
	}
	/// <summary>
	/// 获取所有地图砖块
	/// </summary>
	/// <returns>The all map objs.</returns>
	public List<GameObject> getAllMapObjs()
	{
		List<GameObject> newlist = new List<GameObject>();
		MapClone[] mc1 = mFloorObj.GetComponentsInChildren<MapClone>();
		MapClone[] mc2 = mBodyObj.GetComponentsInChildren<MapClone>();
		MapClone[] mc3 = mFixedObj.GetComponentsInChildren<MapClone>();
		foreach(MapClone m1 in mc1)
		{
			newlist.Add(m1.gameObject);
		}
		foreach(MapClone m2 in mc2)
		{
			newlist.Add(m2.gameObject);
		}

		// Floor and body tiles are all returned. From the fixed area only Wall and Matter names
		// are kept, except the Matter piece whose second underscore-separated part is 0, which
		// only sets StartPos: Matter_0 moves the start and Matter_3 is listed. A Matter name
		// without an underscore makes temp[1] throw.
		foreach(MapClone m3 in mc3)
		{
			if (m3.name.StartsWith("Wall"))
			{
				newlist.Add(m3.gameObject);
			}
			else if (m3.name.StartsWith("Matter"))
			{
				string[] temp = m3.name.Split('_');
				if (temp[1] == "0")
				{
					this.StartPos = new Vector2(m3.transform.localPosition.x,m3.transform.localPosition.y);
				}
				else
				{
					newlist.Add(m3.gameObject);
				}
			}
		}

		return newlist;
	}
	/// <summary>
	/// Gets all trap t.
	/// </summary>
	/// <returns>The all trap t.</returns>
	public List<TriggerBase> getAllTrapT()
	{
		List<TriggerBase> newlist = new List<TriggerBase>();
		TrapTClone[] mC = mTriggerObj.GetComponentsInChildren<TrapTClone>();
		foreach(TrapTClone c in mC)
		{
			TriggerBase tb = new TriggerBase();
			tb.active = c.active;
			tb.CD = c.CD;
			tb.CombatLay = c.CombatLay;
			tb.delay = c.delay;
			tb.depth = c.depth;
			// Triggers with no linked effect get an empty EffectID.
			tb.EffectID = GetTrapRelationById(c.id);
			tb.id = c.id;
			tb.picture = c.picture;
			tb.position = new Vector3(c.gameObject.transform.localPosition.x,c.gameObject.transform.localPosition.y,0);
			tb.Type = c.Type;
			tb.value = c.value;
			newlist.Add(tb);
		}
		
		return newlist;
	}
	/// <summary>
	/// Gets all trap e.
	/// </summary>
	/// <returns>The all trap e.</returns>
	public List<EControl> getAllTrapE()
	{
		List<EControl> newlist = new List<EControl>();
		TrapEClone[] mC = mEffectObj.GetComponentsInChildren<TrapEClone>();
		foreach (TrapEClone c in mC)
		{
			EControl ec = new EControl();
			ec.ControlId = c.EId;
			ec.coolType = c.coolType;
			ec.depth = c.depth;
			ec.durable =c.durable;
			ec.EffectId = c.EffectId;
			ec.EffectType = c.EffectType;
			ec.EPos = new Vector3(c.gameObject.transform.localPosition.x,c.gameObject.transform.localPosition.y,0);
			ec.imgname = c.imgname;
			ec.IntervalTime = c.IntervalTime;
			ec.keepTime = c.keepTime;
			// An effect with EffectId 1008 always exports openType 0, whatever the clone holds.
			if (c.EffectId == 1008)
			{
				ec.openType = 0;
			}
			else
			{
				ec.openType = c.openType;
			}
			ec.rotate = c.gameObject.transform.localEulerAngles.z;
			newlist.Add(ec);
		}
		return newlist;
	}
	/// <summary>
	/// Joins the EId of every effect whose RelationObj carries a TrapTClone with this id, separated
	/// by underscores: effects 4 and 7 linked to trigger 2 give 4_7. A RelationObj without a
	/// TrapTClone makes GetComponent return null, so reading its id throws.
	/// </summary>
	private string GetTrapRelationById(int id)
	{
		string strID = string.Empty;
		List<int> mID = new List<int>();
		TrapEClone[] mC = mEffectObj.GetComponentsInChildren<TrapEClone>();
		foreach (TrapEClone c in mC)
		{
			if (c.RelationObj != null)
			{
				if(c.RelationObj.GetComponent<TrapTClone>().id == id)
				{
					mID.Add(c.EId);
				}
			}
		}
		for (int i=0 ; i<mID.Count; i++)
		{
			if (i == mID.Count -1)
			{
				strID = strID + mID[i].ToString();
			}
			else
			{
				strID = strID + mID[i].ToString() + "_";
			}
		}
		return strID;
	}
}
