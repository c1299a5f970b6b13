/*
 * Downloads map and chapter (level) definitions from the server as XML, parses them into Map and
 * Chapter objects and caches them in dictionaries held by XMLUtil. Requests go out through
 * ClientHandler with a reply name, and the replies come back as notifications handled by
 * ReturnDownMap, ReturnDownChapter and ReturnDownPlayerMap, which Start registers. Every reply
 * passes through prestring before LoadMap or LoadChapter parses it, and both loaders replace any
 * cached entry with the same ID. A player-map download also keeps a caller message in
 * DownPlayerMapMsg, so the reply is either loaded or, for "create_<n>" messages, renumbered and
 * written to a local file instead. Readers use getMapByID and getChapterByID, which also set the
 * haveMap and haveChapter flags.
 */
using UnityEngine;
using System;
using PublicXml;
using static ChapterManage;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;

public class ClientMapCenter : MonoBehaviour
{
	/// <summary>
	/// Set in Start, so GetInstance returns null until this component's Start has run.
	/// </summary>
	private static ClientMapCenter mInstance;
	/// <summary>
	/// haveMap and haveChapter are set by the lookup methods and by the loaders and reflect only
	/// the most recent call, so read them right after getMapByID or getChapterByID.
	/// </summary>
	public bool haveMap = false;
	public bool haveChapter = false;
	/// <summary>
	/// Message from the latest DownPlayerMap call, read by ReturnDownPlayerMap to decide what to do
	/// with the reply; a second call before the first reply arrives changes how that reply is
	/// handled.
	/// </summary>
	private string DownPlayerMapMsg = string.Empty;
	/// <summary>
	/// Refilled from XMLUtil at the start of each LoadChapter and used there to look up weapon
	/// durability, armor defence and role stats for monsters.
	/// </summary>
	private Dictionary<int, Weapon> Weapon_XML = new Dictionary<int, Weapon>();
	private Dictionary<int, ChapterManage.role> Role_XML = new Dictionary<int, ChapterManage.role>();
	private Dictionary<int, Armor> Armor_XML = new Dictionary<int, Armor>();
	
	public static ClientMapCenter GetInstance()
	{
		return mInstance;
	}
	
	void Start()
	{
		mInstance = this;
		// Registers this component under the three reply names that the send methods pass to
		// MsgUtils.NewComMsg, which match the names of the handler methods below.
		NotificationCenter.DefaultCenter ().AddObserver(this, "ReturnDownMap");
		NotificationCenter.DefaultCenter ().AddObserver(this, "ReturnDownChapter");
		NotificationCenter.DefaultCenter ().AddObserver(this, "ReturnDownPlayerMap");
	}
	
	/// <summary>
	/// Requests one player map, sending the ID as the JSON field "a". returnmsg is stored before
	/// sending so the reply can act on it: "playermap" makes a failed reply post
	/// ReturnDownMapError, and "create_&lt;n&gt;" saves the result as local map n instead of
	/// loading it.
	/// </summary>
	public void DownPlayerMap(int Mid,string returnmsg)
	{
		Debug.Log("DownPlayerMap ----- msg : " + returnmsg);
		DownPlayerMapMsg = returnmsg;
		Dictionary<string,string> dic = new Dictionary<string, string> ();
		dic.Add ("a", Mid.ToString ());
		string str = PublicFunction.TransToJson (dic);
		ComMsg comMsg = MsgUtils.NewComMsg(SERVERMESSAGE.G_USER_MAP_DOWNLOAD,"ReturnDownPlayerMap", str);
		ClientHandler.getInstance().SendMessageData(comMsg);
	}
	
	/// <summary>
	/// Same request with an empty message, so a successful reply is simply loaded into the cache.
	/// </summary>
	public void DownPlayerMap(int Mid)
	{
		DownPlayerMap(Mid,string.Empty);
	}

	/// <summary>
	/// Handles the reply of DownPlayerMap. On success the JSON decodes into a dictionary of
	/// entries, each holding an "xml" text and an "xmltype" of 1 for a map or 2 for a chapter.
	/// </summary>
	private void ReturnDownPlayerMap(Notification ev)
	{
		ResultData result = (ResultData)ev.data;
		if(result.Result == 0)
		{
			//解析返回过来的地图
			Dictionary<int,Dictionary<string,string>> dic = new Dictionary<int, Dictionary<string, string>>();
			PublicFunction.DecodeJson(result.JsonData,out dic);
			foreach(Dictionary<string,string> tdic in dic.Values)
			{
				int xmltype = PublicFunction.GetIntFromDic(tdic,"xmltype");
				string xml = PublicFunction.GetStringFromDic(tdic,"xml");

				xml = prestring(xml);	//循环处理这些符号：
				
				if(xmltype == 1)
				{
					// For "create_42", newId is 42: the MapID is rewritten to 42 and the XML is
					// written to the path differentPath gives for 42, without entering the cache.
					// The text after the first underscore must be an integer or int.Parse throws.
					if(DownPlayerMapMsg.StartsWith("create"))
					{
						int newId = int.Parse(DownPlayerMapMsg.Split('_')[1]);
						xml = changeMapId(xml, newId);
						SelfMapUtil.GetInstance().WriteFile(xml,SelfMapUtil.GetInstance().differentPath(newId));
					}
					else
					{
						LoadMap(xml);
					}
				}
				else if(xmltype == 2)
				{
					// The chapter is always cached under the ID inside the downloaded XML, before
					// any renumbering.
					LoadChapter(xml);
					
					if(DownPlayerMapMsg.StartsWith("create"))
					{
						// With "create_42" the chapter IDs are rewritten for map 42, and the file
						// path uses 42 * 10 = 420, the chapter number that goes with that map.
						int newId = int.Parse(DownPlayerMapMsg.Split('_')[1]);
						xml = changeChapterId(xml, newId);
						SelfMapUtil.GetInstance().WriteFile(xml,SelfMapUtil.GetInstance().differentPath(newId * 10));
					}
					else
					{
						LoadMap(xml);
					}
				}
			}
		}
		else if(DownPlayerMapMsg.Equals("playermap"))
		{
			// Reached only on a failed reply, and the error is posted only when the message was
			// exactly "playermap"; other failures pass without notice.
			NotificationCenter.DefaultCenter ().PostNotification(null,"ReturnDownMapError");
		}
			
		// Posted for any "create" message whether or not the download succeeded, so this
		// notification alone does not mean a file was written.
		if(DownPlayerMapMsg.StartsWith("create"))
		{
			NotificationCenter.DefaultCenter().PostNotification(null,"ReturnDownCreate");
		}
	}

	//修改地图的 MapID (后端地图传过来的ID需要修改，有些标签不一定有)
	private string changeMapId(string xml, int id)
	{
		// getMapid gives the ID the downloaded XML is expected to carry for this new ID. Every
		// exact occurrence of MapID="old" becomes MapID="new": with old 7 and new 42, MapID="7"
		// becomes MapID="42". If the text is not found the XML comes back unchanged.
		int mapId = SelfMapCenter.GetInstance().getMapid(id);
		xml = xml.Replace("MapID=\"" + mapId + "\"","MapID=\"" + id + "\"");
		return xml;
	}

	//修改关卡的 chapterId、mapId (后端地图传过来的ID需要修改，有些标签不一定有)
	private string changeChapterId(string xml, int id)
	{
		// Matches only when chapterId and mapId sit next to each other in this order, separated by
		// one space and using straight double quotes. With old map 7 and new ID 42, chapterId="70"
		// mapId="7" becomes chapterId="420" mapId="42".
		int mapId = SelfMapCenter.GetInstance().getMapid(id);
		xml = xml.Replace("chapterId=\"" + mapId * 10 + "\" mapId=\"" + mapId + "\"","chapterId=\"" + id * 10 + "\" mapId=\"" + id + "\"");
		return xml;
	}

	/// <summary>
	/// Returns the cached Map object itself rather than a copy, so changes made by the caller show
	/// up for every later reader; returns null when the ID is not cached.
	/// </summary>
	public Map getMapByID(int Mid)
	{
		haveMap = false;
		if(XMLUtil.GetInstance().Map_XML.ContainsKey(Mid))
		{
			haveMap = true;
			return XMLUtil.GetInstance().Map_XML[Mid];
		}
		else
		{
			haveMap = false;
			return null;
		}
	}

	/// <summary>
	/// Takes chapter IDs. A chapter's map ID is its ID divided by ten with integer division, so 425
	/// belongs to map 42. Runs as a coroutine so the requests can be spaced out.
	/// </summary>
	public void DownMap(List<int> idList)
	{
		StartCoroutine(DownMap0(idList));
	}

	IEnumerator DownMap0(List<int> idList)
	{
		for(int i = 0; i < idList.Count; i++)
		{
			int id = idList[i];
			// Only uncached maps and chapters are requested, with a one-second wait after each
			// request sent. The cache check runs when the loop reaches the ID, so two chapters of
			// the same map send the map request again only if the first reply was not loaded
			// within that second.
			if(!XMLUtil.GetInstance().Map_XML.ContainsKey(id / 10))
			{
				sendDownMapMsg(id / 10);
				yield return new WaitForSeconds(1);
			}

			if(!XMLUtil.GetInstance().Chapter_XML0.ContainsKey(id))
			{
				sendDownChapterMsg(id );
				yield return new WaitForSeconds(1);
			}

		}

	}

	/// <summary>
	/// Sends the map ID as the JSON field "a"; the reply comes back as the ReturnDownMap
	/// notification.
	/// </summary>
	public void sendDownMapMsg(int mid)
	{
		Dictionary<string,string> dic = new Dictionary<string, string>();
		dic.Add("a",mid.ToString());
		string str = PublicFunction.TransToJson (dic);
		ComMsg comMsg = MsgUtils.NewComMsg(SERVERMESSAGE.G_MAP_DOWNLOAD,"ReturnDownMap",str);
		ClientHandler.getInstance().SendMessageData(comMsg);
	}

	/// <summary>
	/// A nonzero Result is ignored, leaving the cache as it was.
	/// </summary>
	private void ReturnDownMap(Notification ev)
	{
		ResultData result = (ResultData)ev.data;
		if(result.Result == 0)
		{
			Dictionary<string, string> dic = PublicFunction.DecodeJson (result.JsonData);
			string str = PublicFunction.GetStringFromDic (dic, "xml");

			str = prestring(str);	//循环处理这些符号：

			LoadMap(str);
		}
	}

	 /// <summary>
	 /// Replaces each “ with a straight double quote, so that attribute values parse as XML and the
	 /// ID replacements, which look for straight quotes, can match.
	 /// </summary>
	 string prestring(string oldxml)
	{
		StringBuilder sb = new StringBuilder(oldxml); 
		return sb.Replace("“", "\"").ToString(); 
	}


	public void LoadMap(string XmlStr)
	{
		XmlDocument xmldoc = new XmlDocument();
		// A null resolver stops XmlDocument from fetching external DTDs or entities referenced by
		// the downloaded text.
		xmldoc.XmlResolver = null;
		xmldoc.LoadXml(XmlStr);
		
		// SelectSingleNode returns null when the document element is not named Root, so the Name
		// check below then throws rather than evaluating to false. Malformed XML already throws in
		// LoadXml.
		XmlNode RootNode = xmldoc.SelectSingleNode("Root");
		if (RootNode.Name == "Root")
		{
			// Each child of Root is one map. Attributes are matched by exact name: unknown ones
			// are ignored and missing ones keep their defaults. A bad number makes int.Parse or
			// float.Parse throw and stops the whole load. Floats are parsed with the current
			// culture's number format.
			int len = RootNode.ChildNodes.Count;
			for (int j = 0; j < len; j++)
			{
				Map map = new Map();
				for (int i = 0; i < RootNode.ChildNodes[j].Attributes.Count; ++i)
				{
					XmlAttribute attr = RootNode.ChildNodes[j].Attributes[i];
					if(attr.Name == "MapID")
					{
						map.MapID = int.Parse(attr.Value.Trim());
					}
					else if(attr.Name == "MapName")
					{
						map.MapName = attr.Value.Trim();
					}
					else if(attr.Name == "StartX")
					{
						map.StartX = float.Parse(attr.Value.Trim());
					}
					else if(attr.Name == "StartY")
					{
						map.StartY = float.Parse(attr.Value.Trim());
					}
				}
				
				// Ground, Wall and Matter children are read the same way and kept in document
				// order in the map's three lists; Wall adds wallType and Matter adds matterType.
				XmlNodeList GroundNodeList = RootNode.ChildNodes[j].SelectNodes("Ground");
				for (int i = 0; i < GroundNodeList.Count; ++i)
				{
					XmlNode node = GroundNodeList.Item(i);
					Ground ground = new Ground();
					for (int k = 0; k < node.Attributes.Count; ++k)
					{
						XmlAttribute attr =  node.Attributes[k];
						if(attr.Name == "picture")
						{
							ground.picture = attr.Value.Trim();
						}
						else if(attr.Name == "position_X")
						{
							ground.position_X = float.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "position_Y")
						{
							ground.position_Y = float.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "rotate")
						{
							ground.rotate = float.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "lenth")
						{
							ground.lenth = float.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "weight")
						{
							ground.weight = float.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "height")
						{
							ground.height = float.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "pictureType")
						{
							ground.pictureType = int.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "shadow")
						{
							ground.shadow = int.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "depth")
						{
							ground.depth = int.Parse(attr.Value.Trim());
						}

					}
					map.ListGround.Add(ground);
				}
				
				
				XmlNodeList WallNodeList = RootNode.ChildNodes[j].SelectNodes("Wall");
				for (int i = 0; i < WallNodeList.Count; ++i)
				{
					XmlNode node = WallNodeList.Item(i);
					Wall wall = new Wall();
					for (int k = 0; k < node.Attributes.Count; ++k)
					{
						XmlAttribute attr =  node.Attributes[k];
						if(attr.Name == "picture")
						{
							wall.picture = attr.Value.Trim();
						}
						else if(attr.Name == "position_X")
						{
							wall.position_X = float.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "position_Y")
						{
							wall.position_Y = float.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "rotate")
						{
							wall.rotate = float.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "lenth")
						{
							wall.lenth = float.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "weight")
						{
							wall.weight = float.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "height")
						{
							wall.height = float.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "pictureType")
						{
							wall.pictureType = int.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "wallType")
						{
							wall.wallType = int.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "shadow")
						{
							wall.shadow = int.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "depth")
						{
							wall.depth = int.Parse(attr.Value.Trim());
						}
					}
					map.ListWall.Add(wall);
				}
				XmlNodeList MatterNodeList = RootNode.ChildNodes[j].SelectNodes("Matter");
				for (int i = 0; i < MatterNodeList.Count; ++i)
				{
					XmlNode node = MatterNodeList.Item(i);
					Matter matter = new Matter();
					for (int k = 0; k < node.Attributes.Count; ++k)
					{
						XmlAttribute attr =  node.Attributes[k];
						if(attr.Name == "picture")
						{
							matter.picture = attr.Value.Trim();
						}
						else if(attr.Name == "position_X")
						{
							matter.position_X = float.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "position_Y")
						{
							matter.position_Y = float.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "rotate")
						{
							matter.rotate = float.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "lenth")
						{
							matter.lenth = float.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "weight")
						{
							matter.weight = float.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "height")
						{
							matter.height = float.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "pictureType")
						{
							matter.pictureType = int.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "matterType")
						{
							matter.matterType = int.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "shadow")
						{
							matter.shadow = int.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "depth")
						{
							matter.depth = int.Parse(attr.Value.Trim());
						}
					}
					map.ListMatter.Add(matter);
				}

				// Remove then Add means a later download replaces the cached map with the same
				// MapID. Within one document, the last child with a given MapID wins.
				if(!XMLUtil.GetInstance().Map_XML.ContainsKey(map.MapID))
				{
					XMLUtil.GetInstance().Map_XML.Add(map.MapID,map);
					haveMap = true;
				}
				else
				{
					XMLUtil.GetInstance().Map_XML.Remove(map.MapID);
					XMLUtil.GetInstance().Map_XML.Add(map.MapID,map);
					haveMap = true;
					
				}
			}
		}
	}

	/// <summary>
	/// Returns a deep copy made by CloneChapter, so a level can change its monsters, triggers and
	/// controls without altering the cached chapter. Returns null when the ID is not cached.
	/// </summary>
	public ChapterManage.Chapter getChapterByID(int Cid)
	{
		haveChapter = false;
		if(XMLUtil.GetInstance().Chapter_XML0.ContainsKey(Cid))
		{
			haveChapter = true;
			//先进行深拷贝
			ChapterManage.Chapter tempChapter = CloneChapter(XMLUtil.GetInstance().Chapter_XML0[Cid]);
			return tempChapter;
		}
		else
		{
			haveChapter = false;
			return null;
		}
	}

	/// <summary>
	/// Copies the two IDs and rebuilds the three dictionaries from copies made by ChapterManage.
	/// Each copy is keyed by its own ID field rather than its original key, and Dictionary.Add
	/// throws if two copies share an ID.
	/// </summary>
	public ChapterManage.Chapter CloneChapter(ChapterManage.Chapter c)
	{
		ChapterManage.Chapter temp = new Chapter ();
		temp.chapterId = c.chapterId;
		temp.mapId = c.mapId;
		Dictionary<int,monster> MonsterTemp = new Dictionary<int, monster>();
		foreach(monster m in c.DicMonster.Values)
		{
			//逐个拷贝
			monster tonster = ChapterManage.GetInstance().CloneMonster(m);
			MonsterTemp.Add(tonster.ID, tonster);
		}
		temp.DicMonster = MonsterTemp;
		
		Dictionary<int,TriggerBase> TriggerTemp = new Dictionary<int, TriggerBase>();
		foreach(TriggerBase m in c.DicTriggerBase.Values)
		{
			//逐个拷贝
			TriggerBase tonster = ChapterManage.GetInstance().CloneTriggerBase(m);
			TriggerTemp.Add(tonster.id, tonster);
		}
		temp.DicTriggerBase = TriggerTemp;
		
		Dictionary<int,EControl> EControlTemp = new Dictionary<int, EControl>();
		foreach(EControl m in c.DicEControl.Values)
		{
			//逐个拷贝
			EControl tonster = ChapterManage.GetInstance().CloneEControl(m);
			EControlTemp.Add(tonster.ControlId, tonster);
		}
		temp.DicEControl = EControlTemp;
		
		return temp;
	}
	
	/// <summary>
	/// Sends the chapter ID as the JSON field "a"; the reply comes back as the ReturnDownChapter
	/// notification.
	/// </summary>
	public void sendDownChapterMsg(int cid)
	{
		Dictionary<string,string> dic = new Dictionary<string, string>();
		dic.Add("a",cid.ToString());
		string str = PublicFunction.TransToJson (dic);
		ComMsg comMsg = MsgUtils.NewComMsg(SERVERMESSAGE.G_CHAPTER_DOWNLOAD,"ReturnDownChapter",str);
		ClientHandler.getInstance().SendMessageData(comMsg);
	}

	private void ReturnDownChapter(Notification ev)
	{

		ResultData result = (ResultData)ev.data;
		// Failed replies are ignored.
		if(result.Result == 0)
		{
			Dictionary<string, string> dic = PublicFunction.DecodeJson (result.JsonData);
			string str = PublicFunction.GetStringFromDic (dic, "xml");
		
			str = prestring(str);	//循环处理这些符号：

			LoadChapter(str);
		}
		
	}
	
	public void LoadChapter(string Xml)
	{
		//为防止测试服务器端把weapong,role,armor表18没加上，此处直接从ConfigCon本地读取
		Weapon_XML = XMLUtil.GetInstance().Weapon_XML;
		Role_XML = XMLUtil.GetInstance().Role_XML;
		Armor_XML = XMLUtil.GetInstance().Armor_XML;
		
		// One Chapter object is made for the whole document. If Root has several children, their
		// monsters, triggers and controls collect in that same object, which is stored again under
		// each child's chapterId.
		Chapter chapter = new Chapter();
		chapter.DicMonster.Clear();
		XmlDocument xmldoc = new XmlDocument();
		xmldoc.XmlResolver = null;
		xmldoc.LoadXml(Xml);
		
		XmlNode RootNode = xmldoc.SelectSingleNode("Root");
		if (RootNode.Name == "Root")
		{
			int len = RootNode.ChildNodes.Count;
			for (int j = 0; j < len; j++)
			{
				for (int i = 0; i < RootNode.ChildNodes[j].Attributes.Count; ++i)
				{
					XmlAttribute attr = RootNode.ChildNodes[j].Attributes[i];
					if(attr.Name == "mapId")
					{
						chapter.mapId = int.Parse(attr.Value.Trim());
					}
					else if(attr.Name == "chapterId")
					{
						chapter.chapterId = int.Parse(attr.Value.Trim());
					}
	
				}
				
				// Each Monster element becomes one monster, and a weaponID of 0 is stored as 3000.
				// The durability, defence and role lookups run after every attribute, so the final
				// values come from the IDs in effect after the last attribute. A Monster with no
				// attributes gets no lookups at all.
				XmlNodeList MonsterNodeList = RootNode.ChildNodes[j].SelectNodes("Monster");
				for (int i = 0; i < MonsterNodeList.Count; ++i)
				{
					XmlNode node = MonsterNodeList.Item(i);
					monster monsterTemp = new monster();
					for (int k = 0; k < node.Attributes.Count; ++k)
					{
						XmlAttribute attr =  node.Attributes[k];
						if(attr.Name == "ID")
						{
							monsterTemp.ID = int.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "roleID")
						{
							monsterTemp.roleID = int.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "weaponID")
						{
							if(int.Parse(attr.Value.Trim())!= 0)
							{
								monsterTemp.weaponID = int.Parse(attr.Value.Trim());
							}
							else
							{
								//数据处理，防止为天手
								monsterTemp.weaponID = 3000;
							}
						}
						else if(attr.Name == "DefenceID")
						{
							monsterTemp.DefenceID = int.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "talk")
						{
							monsterTemp.talk = int.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "invincibility")
						{
							monsterTemp.invincibility = int.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "transaction")
						{
							monsterTemp.transaction = int.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "npc")
						{
							monsterTemp.npc = int.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "position_X")
						{
							monsterTemp.postion_X = float.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "position_Y")
						{
							monsterTemp.postion_Y = float.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "rotation")
						{
							monsterTemp.rotation = float.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "sound")
						{
							monsterTemp.sound = int.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "moveType")
						{
							monsterTemp.moveType = int.Parse(attr.Value.Trim());
						}
						
						//处理武器耐久度
						if(Weapon_XML.ContainsKey(monsterTemp.weaponID))
						{
							monsterTemp.durable = Weapon_XML[monsterTemp.weaponID].durable;
						}
						
						//处理防御度
						if(Armor_XML.ContainsKey(monsterTemp.DefenceID)){
							monsterTemp.NowDefence = Armor_XML[monsterTemp.DefenceID].FullDefence;
						}
						
						//处理角色属性
						if(Role_XML.ContainsKey(monsterTemp.roleID)){
							// Role stats are copied field by field into the monster's existing
							// role object rather than replacing that object.
							monsterTemp.role.Attack = Role_XML[monsterTemp.roleID].Attack;
							monsterTemp.role.AttackSpeed = Role_XML[monsterTemp.roleID].AttackSpeed;
							monsterTemp.role.AttackState = Role_XML[monsterTemp.roleID].AttackState;
							monsterTemp.role.Defence = Role_XML[monsterTemp.roleID].Defence;
							monsterTemp.role.FullBlood = Role_XML[monsterTemp.roleID].FullBlood;
							monsterTemp.role.FullDefence = Role_XML[monsterTemp.roleID].FullDefence;
							monsterTemp.role.ID = Role_XML[monsterTemp.roleID].ID;
							monsterTemp.role.NowBlood = Role_XML[monsterTemp.roleID].NowBlood;
							monsterTemp.role.picture = Role_XML[monsterTemp.roleID].picture;
							monsterTemp.role.Speed = Role_XML[monsterTemp.roleID].Speed;
							monsterTemp.role.WarningAngel = Role_XML[monsterTemp.roleID].WarningAngel;
							monsterTemp.role.WarningRange = Role_XML[monsterTemp.roleID].WarningRange;
							monsterTemp.role.WarningTime = Role_XML[monsterTemp.roleID].WarningTime;
						}
					}
					// Every child element of a Monster node is a route point, whatever its name,
					// read in document order; x and y come from its attributes and z stays 0.
					List<Vector3> temproutelist = new List<Vector3>();
					for(int k=0;k<node.ChildNodes.Count;k++){
						Vector3 tempvector = new Vector3(0,0,0);
						for(int n=0; n<node.ChildNodes[k].Attributes.Count;++n){
							XmlAttribute attr = node.ChildNodes[k].Attributes[n];
							if(attr.Name == "x"){
								tempvector.x = float.Parse(attr.Value.Trim());
							}else if(attr.Name == "y"){
								tempvector.y = float.Parse(attr.Value.Trim());
							}
						}
						temproutelist.Add(tempvector);
					}
					monsterTemp.routelist = temproutelist;
					//怪物逻辑ID是全局唯一的
					if(!chapter.DicMonster.ContainsKey(monsterTemp.ID))
					{
						chapter.DicMonster.Add(monsterTemp.ID,monsterTemp);
					}
					else
					{
						// For a repeated monster ID, a log line is written and the first monster
						// is kept.
						Debug.Log ("Chapter.DicMonster 重复 id = " + monsterTemp.ID);
					}
				}


				//特殊天气表
				XmlNodeList TriggerNodeList = RootNode.ChildNodes[j].SelectNodes("TriggerBase");
				for (int i = 0; i < TriggerNodeList.Count; ++i)
				{
					XmlNode node = TriggerNodeList.Item(i);
					TriggerBase TriggerTemp = new TriggerBase();
					for (int k = 0; k < node.Attributes.Count; ++k)
					{
						XmlAttribute attr =  node.Attributes[k];
						if(attr.Name == "id")
						{
							TriggerTemp.id = int.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "depth")
						{
							TriggerTemp.depth = int.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "picture")
						{
							TriggerTemp.picture = attr.Value.Trim();
						}
						else if(attr.Name == "delay")	//启动延迟(s)
						{
							TriggerTemp.delay = float.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "CD")	//触发后的冷却时间
						{
							TriggerTemp.CD = float.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "value")	//触发类型：0er鍵/1炸弹/2尸体
						{
							TriggerTemp.value = int.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "CombatLay")	//天气伤害比例
						{
							TriggerTemp.CombatLay = int.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "Type")	//装置类型：1天气/2触发道具/3触发怪物
						{
							TriggerTemp.Type = int.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "active")	//是否激活：1是/0否
						{
							TriggerTemp.active = int.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "EffectID")	//触发灋殊效果
						{
							TriggerTemp.EffectID = attr.Value.Trim();
						}
						else if(attr.Name == "position_x")
						{
							TriggerTemp.position.x = float.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "position_y")
						{
							TriggerTemp.position.y = float.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "scale_x")
						{
							TriggerTemp.scale.x = float.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "scale_y")
						{
							TriggerTemp.scale.y = float.Parse(attr.Value.Trim());
						}
					}
					// A repeated trigger id is dropped without notice and the first trigger is
					// kept.
					if(!chapter.DicTriggerBase.ContainsKey(TriggerTemp.id))
					{
						chapter.DicTriggerBase.Add(TriggerTemp.id,TriggerTemp);
					}
				}
				
				//EControl表
				XmlNodeList EControlList = RootNode.ChildNodes[j].SelectNodes("EControl");
				// EControl entries are keyed by ControlId; repeats are dropped and the first entry
				// is kept.
				for (int i = 0; i < EControlList.Count; ++i)
				{
					XmlNode node = EControlList.Item(i);
					EControl TriggerTemp = new EControl();
					for (int k = 0; k < node.Attributes.Count; ++k)
					{
						XmlAttribute attr =  node.Attributes[k];
						if(attr.Name == "ControlId")
						{
							TriggerTemp.ControlId = int.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "imgname")
						{
							TriggerTemp.imgname = attr.Value.Trim();
						}
						else if(attr.Name == "rotate")
						{
							TriggerTemp.rotate = float.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "EffectId")	
						{
							TriggerTemp.EffectId = int.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "openType")
						{
							TriggerTemp.openType = int.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "IntervalTime")
						{
							TriggerTemp.IntervalTime = float.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "durable")
						{
							TriggerTemp.durable = float.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "keepTime")
						{
							TriggerTemp.keepTime = float.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "coolType")
						{
							TriggerTemp.coolType = int.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "EffectType")
						{
							TriggerTemp.EffectType = int.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "EPos_x")
						{
							TriggerTemp.EPos.x = float.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "EPos_y")
						{
							TriggerTemp.EPos.y = float.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "depth")
						{
							TriggerTemp.depth = int.Parse(attr.Value.Trim());
						}
					}
	
					if(!chapter.DicEControl.ContainsKey(TriggerTemp.ControlId))
					{
						chapter.DicEControl.Add(TriggerTemp.ControlId,TriggerTemp);
					}
				}

				// As in LoadMap, a later load replaces the cached chapter with the same chapterId.
				if(!XMLUtil.GetInstance().Chapter_XML0.ContainsKey(chapter.chapterId))
				{
					XMLUtil.GetInstance().Chapter_XML0.Add(chapter.chapterId,chapter);
					haveChapter = true;
				}
				else
				{
					XMLUtil.GetInstance().Chapter_XML0.Remove(chapter.chapterId);
					XMLUtil.GetInstance().Chapter_XML0.Add(chapter.chapterId,chapter);
					haveChapter = true;
				}
			}
		}
	}
}
