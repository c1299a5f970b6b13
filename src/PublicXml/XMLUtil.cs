/*
 * Loads game configuration XML into one shared, lazily created XMLUtil instance, one coroutine per
 * data kind. Each loader fills an XmlDocument and then walks the children of its root element
 * ("Root" or "RECORDS"), copying recognised attributes into a new object per child. Each object
 * goes into a public dictionary or list that other code reads afterwards. Most loaders empty their
 * collection first; the map loader instead merges by MapID. The chapter loader reads Weapon_XML,
 * Armor_XML and Role_XML to fill in monster stats, so those three should be loaded before any
 * chapter, or the copied values keep their defaults.
 */
#define RELEASE
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Xml;
using System;
using System.Net.Sockets;
namespace PublicXml
{
	/// <summary>
	/// Holds every parsed table as public fields so that loaders and readers share one copy through
	/// GetInstance; the loaders change this state in place, and nothing here guards against two
	/// loaders for the same table running at once.
	/// </summary>
	public class XMLUtil
	{
		/// <summary>
		/// Backing field for the lazily created shared instance; it stays null until the first
		/// GetInstance call.
		/// </summary>
		private static XMLUtil mInstance;
		/// <summary>
		/// Maps keyed by MapID; loading_Map_xml never clears this, so maps from earlier loads stay
		/// and a reloaded MapID replaces its old entry.
		/// </summary>
		public Dictionary<int, Map> Map_XML = new Dictionary<int, Map>();
		public string pathMap;
		public float mapX;
		public float mapY;

		public PanelMapMenu.MapItem MapItem0 = new PanelMapMenu.MapItem ();
		public Dictionary<int, Weapon> Weapon_XML = new Dictionary<int, Weapon>();
		public Dictionary<int, ChapterManage.role> Role_XML = new Dictionary<int, ChapterManage.role>();
		/// <summary>
		/// Chapters keyed by chapterId; filled only when ClientMapCenter.GetInstance() returns
		/// non-null at the end of a chapter load.
		/// </summary>
		public Dictionary<int, ChapterManage.Chapter> Chapter_XML0 = new Dictionary<int, ChapterManage.Chapter>();
		/// <summary>
		/// The chapter most recently built by loading_Chapter_xml; each call assigns a fresh
		/// Chapter object here, even when the user map text is missing.
		/// </summary>
		public ChapterManage.Chapter Chapter_XML = new ChapterManage.Chapter ();
		public Dictionary<int, Armor> Armor_XML = new Dictionary<int, Armor>();
		/// <summary>
		/// Shop records in file order; a list, so repeated ShopID values are all kept.
		/// </summary>
		public List<Commodity> comlist = new List<Commodity>();
		public Dictionary<int, WorldMapInfo> Map_XML2 = new Dictionary<int, WorldMapInfo>();
		/// <summary>
		/// World map entries keyed by the "copyid" attribute, not by "areaid".
		/// </summary>
		public Dictionary<int, WorldMapInfo> WorldMap_XML = new Dictionary<int, WorldMapInfo>();
		public Dictionary<int, BKMusic> BKMusic_XML = new Dictionary<int, BKMusic>();
		public Dictionary<int,Role_Voice> Role_Voice_XML = new Dictionary<int, Role_Voice>();
		public Dictionary<int,Task> Task_XML = new Dictionary<int, Task>();
		/// <summary>
		/// Dialogues with a non-zero TaskID, grouped into one list per TaskID in file order.
		/// </summary>
		public Dictionary<int,List<Dialogue>> Dialogue_XML = new Dictionary<int, List<Dialogue>>();
		/// <summary>
		/// Dialogues whose TaskID is 0, grouped by RoleID (taken from the "MonsterID" attribute) in
		/// file order.
		/// </summary>
		public Dictionary<int,List<Dialogue>> Dialogue2_XML = new Dictionary<int, List<Dialogue>>();
		public Dictionary<int,NPC> NPC_XML= new Dictionary<int, NPC>();
		public int ChooseID;
		public bool IsEdit;
		public List<AchieveMent> Achieve_list = new List<AchieveMent>();
		public Dictionary<int,Assess> Assess_XML = new Dictionary<int, Assess>();
		public Dictionary<int,cloth> Cloth_XML = new Dictionary<int, cloth>();
		public Dictionary<int,editor_res> editor_res_XML = new Dictionary<int, editor_res>();
		/// <summary>
		/// Trap records in file order with no key, so duplicates are kept.
		/// </summary>
		public List<trap> trap_XML = new List<trap>();
		/// <summary>
		/// Path of the last chapter requested through the one-argument loading_Chapter_xml; a
		/// repeat request for the same path skips parsing.
		/// </summary>
		public string pathChapter;
		/// <summary>
		/// Creates the instance on the first call and returns that same object on every later call,
		/// so all callers see the same tables.
		/// </summary>
		public static XMLUtil GetInstance(){
			if (mInstance == null) {
				mInstance = new XMLUtil();
			}
			return mInstance;
		}
		/// <summary>
		/// Starts the two-argument overload with action 0 on the SceneManage coroutine host and
		/// waits for it to finish; the other one-argument loaders follow the same pattern.
		/// </summary>
		public IEnumerator loading_Map_xml(string path) {
			yield return SceneManage.GetInstance ().StartCoroutine (loading_Map_xml(path,0));
		}
		//类型为0:服务器地址 为1：用户上传地址，为2：用户本地地址,3:本地路径带User
		public IEnumerator loading_Map_xml(string path,int action) {
			// Setting XmlResolver to null stops XmlDocument from fetching external entities or
			// DTDs while loading.
			XmlDocument xmlDoc = new XmlDocument ();
			xmlDoc.XmlResolver = null;
			if (action == 0) {
				// ServerManage.ReadFile fills xmlDoc; yielding on the started coroutine makes
				// parsing wait until that read has finished.
				yield return SceneManage.GetInstance ().StartCoroutine (ServerManage.ReadFile(xmlDoc, path));
			} else if(action==3){
				// For a user map the XML arrives as a string; a null result ends the coroutine
				// with Map_XML left untouched.
				string content=SelfMapUtil.GetInstance().LoadUserMap(path);
				if(content!=null){
					xmlDoc.LoadXml(content);
				}else{
					yield break;
				}
			}else {
				// Every other action value, including 1 and 2, reads StreamingAssets/xml/<path>
				// synchronously, with no yield before parsing.
				xmlDoc.Load (new XmlTextReader(Application.streamingAssetsPath + "/" + "xml" + "/" + path));
			}
			//读取到了正确的文件格式时
			XmlNode rootNode = xmlDoc.SelectSingleNode("Root");
			// Each child of Root is one map. Its MapID, MapName, StartX and StartY attributes fill
			// the header, and attributes with other names are ignored. Numeric values must parse
			// with int.Parse or float.Parse; otherwise the exception ends the coroutine partway
			// through.
			if(rootNode.Name == "Root"){
				int rscCount = rootNode.ChildNodes.Count;
				for (int i = 0; i < rscCount; i++) {
					Map map = new Map();
					for (int j = 0; j < rootNode.ChildNodes[i].Attributes.Count; j++) {
						XmlAttribute attr = rootNode.ChildNodes[i].Attributes[j];
						if(attr.Name == "MapID"){
							map.MapID = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "MapName"){
							map.MapName = attr.Value.Trim();
						}else if(attr.Name == "StartX"){
							map.StartX = float.Parse(attr.Value.Trim());
						}else if(attr.Name == "StartY"){
							map.StartY = float.Parse(attr.Value.Trim());
						}
					}

					// Each Ground element under the map becomes one Ground, appended to ListGround
					// in document order. Attributes the chain does not name are skipped, and
					// missing ones keep the Ground's defaults.
					XmlNodeList GroundList = rootNode.ChildNodes[i].SelectNodes("Ground");
					for (int list= 0; list < GroundList.Count; list++) {
						XmlNode map_ground = GroundList.Item (list);
						Ground ground = new Ground ();
						for (int ig = 0; ig < map_ground.Attributes.Count; ig++) {
							XmlAttribute attr = map_ground.Attributes[ig];
							if(attr.Name == "picture"){
								ground.picture = attr.Value.Trim();
							}else if(attr.Name == "position_X"){
								ground.position_X = float.Parse(attr.Value.Trim());
							}else if(attr.Name == "position_Y"){
								ground.position_Y = float.Parse(attr.Value.Trim());
							}else if(attr.Name == "rotate"){
								ground.rotate = float.Parse(attr.Value.Trim());
							}else if(attr.Name == "lenth"){
								ground.lenth = float.Parse(attr.Value.Trim());
							}else if(attr.Name == "weight"){
								ground.weight = float.Parse(attr.Value.Trim());
							}else if(attr.Name == "height"){
								ground.height = float.Parse(attr.Value.Trim());
							}else if(attr.Name == "pictureType"){
								ground.pictureType = int.Parse(attr.Value.Trim());
							}else if(attr.Name == "shadow"){
								ground.shadow = int.Parse(attr.Value.Trim());
							}
							else if(attr.Name == "depth"){
								ground.depth = int.Parse(attr.Value.Trim());
							}
						}
						map.ListGround.Add(ground);
					}
					// Walls are parsed like grounds, with an extra wallType attribute, and
					// appended to ListWall in document order.
					XmlNodeList WallList = rootNode.ChildNodes[i].SelectNodes("Wall");
					for (int list= 0; list < WallList.Count; list++) {
						XmlNode map_wall = WallList.Item (list);
						Wall wall = new Wall ();
						for (int ig = 0; ig < map_wall.Attributes.Count; ig++) {
							XmlAttribute attr = map_wall.Attributes[ig];
							if(attr.Name == "picture"){
								wall.picture = attr.Value.Trim();
							}else if(attr.Name == "position_X"){
								wall.position_X = float.Parse(attr.Value.Trim());
							}else if(attr.Name == "position_Y"){
								wall.position_Y = float.Parse(attr.Value.Trim());
							}else if(attr.Name == "rotate"){
								wall.rotate = float.Parse(attr.Value.Trim());
							}else if(attr.Name == "lenth"){
								wall.lenth = float.Parse(attr.Value.Trim());
							}else if(attr.Name == "weight"){
								wall.weight = float.Parse(attr.Value.Trim());
							}else if(attr.Name == "height"){
								wall.height = float.Parse(attr.Value.Trim());
							}else if(attr.Name == "pictureType"){
								wall.pictureType = int.Parse(attr.Value.Trim());
							}else if(attr.Name == "wallType"){
								wall.wallType = int.Parse(attr.Value.Trim());
							}else if(attr.Name == "shadow"){
								wall.shadow = int.Parse(attr.Value.Trim());
							}
							else if(attr.Name == "depth"){
								wall.depth = int.Parse(attr.Value.Trim());
							}
						}
						map.ListWall.Add(wall);
					}
					// Matter elements follow the same pattern, with matterType as the extra
					// attribute, and go into ListMatter.
					XmlNodeList MatterList = rootNode.ChildNodes[i].SelectNodes("Matter");
					for (int list= 0; list < MatterList.Count; list++) {
						XmlNode map_matter = MatterList.Item (list);
						Matter matter = new Matter ();
						for (int ig = 0; ig < map_matter.Attributes.Count; ig++) {
							XmlAttribute attr = map_matter.Attributes[ig];
							if(attr.Name == "picture"){
								matter.picture = attr.Value.Trim();
							}else if(attr.Name == "position_X"){
								matter.position_X = float.Parse(attr.Value.Trim());
							}else if(attr.Name == "position_Y"){
								matter.position_Y = float.Parse(attr.Value.Trim());
							}else if(attr.Name == "rotate"){
								matter.rotate = float.Parse(attr.Value.Trim());
							}else if(attr.Name == "lenth"){
								matter.lenth = float.Parse(attr.Value.Trim());
							}else if(attr.Name == "weight"){
								matter.weight = float.Parse(attr.Value.Trim());
							}else if(attr.Name == "height"){
								matter.height = float.Parse(attr.Value.Trim());
							}else if(attr.Name == "pictureType"){
								matter.pictureType = int.Parse(attr.Value.Trim());
							}else if(attr.Name == "matterType"){
								matter.matterType = int.Parse(attr.Value.Trim());
							}else if(attr.Name == "shadow"){
								matter.shadow = int.Parse(attr.Value.Trim());
							}
							else if(attr.Name == "depth"){
								matter.depth = int.Parse(attr.Value.Trim());
							}
						}
						map.ListMatter.Add(matter);
					}
					// Both branches store the map under its MapID, adding it or replacing an
					// existing entry. For example, two maps with MapID 5 in one file leave only
					// the second one, while maps with other ids from earlier loads remain.
					if(ClientMapCenter.GetInstance()==null){
						//xml编辑器保存地图使用
						if (!Map_XML.ContainsKey (map.MapID)) {
							Map_XML.Add (map.MapID, map);
						} else {
							Map_XML [map.MapID] = map;
						}
					}else{
						//GM地图编辑器使用
						if (!Map_XML.ContainsKey (map.MapID)) {
							Map_XML.Add (map.MapID, map);
						} else {
							Map_XML [map.MapID] = map;
						}
					}

				}
			}
			// A final yield before the coroutine ends; callers waiting on it resume only after all
			// maps are stored.
			yield return 1;
		}
		/// <summary>
		/// Copies each listed field from the stored weapon into a new Weapon, so changing the
		/// result does not change the entry in Weapon_XML. An unknown id returns a fresh default
		/// Weapon rather than null, unlike GetArmorByID.
		/// </summary>
		public Weapon GetWeaponByID(int id){
			Weapon w = new Weapon ();
			if (Weapon_XML.ContainsKey (id)) {
				w.Attackdistance=Weapon_XML[id].Attackdistance;
				w.distance=Weapon_XML[id].distance;
				w.domain=Weapon_XML[id].domain;
				w.durable=Weapon_XML[id].durable;
				w.frequency=Weapon_XML[id].frequency;
				w.Height=Weapon_XML[id].Height;
				w.num=Weapon_XML[id].num;
				w.picture=Weapon_XML[id].picture;
				w.picture0=Weapon_XML[id].picture0;
				w.pictureNum=Weapon_XML[id].pictureNum;
				w.power=Weapon_XML[id].power;
				w.speed=Weapon_XML[id].speed;
				w.sunder=Weapon_XML[id].sunder;
				w.weaponid=Weapon_XML[id].weaponid;
				w.weaponType=Weapon_XML[id].weaponType;
				w.width=Weapon_XML[id].width;
				w.ownsound=Weapon_XML[id].ownsound;
				w.sonsound=Weapon_XML[id].sonsound;
				w.movespeed=Weapon_XML[id].movespeed;
			}
			return w;
		}
		public IEnumerator loading_Weapon_xml(string path) {
			yield return SceneManage.GetInstance().StartCoroutine(loading_Weapon_xml(path,0));
		}
		/// <summary>
		/// Empties Weapon_XML before reading. Action 0 reads through ServerManage.ReadFile on the
		/// SceneManage host, action 3 uses the same reader on the DataCenter host, and any other
		/// value loads StreamingAssets/xml/&lt;path&gt; directly.
		/// </summary>
		public IEnumerator loading_Weapon_xml(string path,int action) {
			Weapon_XML.Clear ();
			XmlDocument xmlDoc = new XmlDocument ();
			if (action == 0) {
				yield return SceneManage.GetInstance ().StartCoroutine (ServerManage.ReadFile(xmlDoc, path));
			}else if(action==3){
				yield return DataCenter.GetInstance().StartCoroutine(ServerManage.ReadFile(xmlDoc, path));
			} else {
				xmlDoc.Load (new XmlTextReader(UnityEngine.Application.streamingAssetsPath + "/" + "xml" + "/" + path));
			}
			//读取到了正确的文件格式时
			XmlNode rootNode = xmlDoc.SelectSingleNode("Root");
			if(rootNode.Name == "Root"){
				int rscCount = rootNode.ChildNodes.Count;
				for (int i = 0; i < rscCount; i++) {
					Weapon w = new Weapon();
					for (int j = 0; j < rootNode.ChildNodes[i].Attributes.Count; j++) {
						XmlAttribute attr = rootNode.ChildNodes[i].Attributes[j];
						if(attr.Name == "weaponid"){
							w.weaponid = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "picture"){
							w.picture = attr.Value.Trim();
						}else if(attr.Name == "picture0"){
							w.picture0 = attr.Value.Trim();
						}else if(attr.Name == "pictureNum"){
							w.pictureNum = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "width"){
							w.width = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "Height"){
							w.Height = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "weaponType"){
							w.weaponType = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "domain"){
							w.domain = float.Parse(attr.Value.Trim());
						}else if(attr.Name == "distance"){
							w.distance = float.Parse(attr.Value.Trim());
						}else if(attr.Name == "Attackdistance"){
							w.Attackdistance = float.Parse(attr.Value.Trim());
						}else if(attr.Name == "speed"){
							w.speed = float.Parse(attr.Value.Trim());
						}else if(attr.Name == "num"){
							w.num = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "durable"){
							w.durable = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "power"){
							w.power = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "frequency"){
							w.frequency = float.Parse(attr.Value.Trim());
						}else if(attr.Name == "ownsound"){
							w.ownsound=int.Parse(attr.Value.Trim());
						}else if(attr.Name == "sonsound"){
							w.sonsound=int.Parse(attr.Value.Trim());
						}else if(attr.Name == "movespeed"){
							w.movespeed = float.Parse(attr.Value.Trim());
						}
					}
					// Dictionary.Add throws ArgumentException on a repeated weaponid, which stops
					// the coroutine; weapons added before that point stay in Weapon_XML.
					Weapon_XML.Add(w.weaponid,w);
				}
			}

			yield return 1;
		}
		public IEnumerator loading_Role_xml(string path) {
			yield return SceneManage.GetInstance().StartCoroutine(loading_Role_xml(path,0));
		}
		/// <summary>
		/// Loads role templates into Role_XML after emptying it, with the same action branches as
		/// loading_Weapon_xml.
		/// </summary>
		public IEnumerator loading_Role_xml(string path,int action) {
			Role_XML.Clear ();
			XmlDocument xmlDoc = new XmlDocument ();
			if (action == 0) {
				yield return SceneManage.GetInstance ().StartCoroutine (ServerManage.ReadFile(xmlDoc, path));
			}else if(action==3){
				yield return DataCenter.GetInstance().StartCoroutine(ServerManage.ReadFile(xmlDoc, path));
			} else {
				xmlDoc.Load (new XmlTextReader(UnityEngine.Application.streamingAssetsPath + "/" + "xml" + "/" + path));
			}
			//读取到了正确的文件格式时
			XmlNode rootNode = xmlDoc.SelectSingleNode("Root");
			if(rootNode.Name == "Root"){
				int rscCount = rootNode.ChildNodes.Count;
				for (int i = 0; i < rscCount; i++) {
					ChapterManage.role r = new ChapterManage.role();
					for (int j = 0; j < rootNode.ChildNodes[i].Attributes.Count; j++) {
						XmlAttribute attr = rootNode.ChildNodes[i].Attributes[j];
						// ID is tested in its own if, apart from the else-if chain that follows;
						// an ID attribute simply matches none of the later names.
						if(attr.Name=="ID"){
							r.ID=int.Parse(attr.Value.Trim());
						}
						if(attr.Name == "picture"){
							r.picture = attr.Value.Trim();
						}else if(attr.Name == "Attack"){
							r.Attack = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "Defence"){
							r.Defence = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "Speed"){
							r.Speed = float.Parse(attr.Value.Trim());
						}else if(attr.Name == "AttackSpeed"){
							r.AttackSpeed = float.Parse(attr.Value.Trim());
						}else if(attr.Name == "AttackState"){
							r.AttackState = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "NowBlood"){
							r.NowBlood = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "FullBlood"){
							r.FullBlood = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "WarningRange"){
							r.WarningRange = float.Parse(attr.Value.Trim());
						}else if(attr.Name == "WarningAngel"){
							r.WarningAngel = float.Parse(attr.Value.Trim());
						}else if(attr.Name == "WarningTime"){
							r.WarningTime = float.Parse(attr.Value.Trim());
						}
					}
					// Roles are keyed by ID, and a repeated ID throws from Add as in the weapon
					// loader.
					Role_XML.Add(r.ID,r);
				}
			}
			yield return 1;
		}

		/// <summary>
		/// Caches by path. A new path is recorded in pathChapter before parsing starts and then
		/// loaded with action 0. A path equal to the last one skips parsing and calls
		/// ChapterManage.review instead, so Chapter_XML keeps the previously built chapter.
		/// </summary>
		public IEnumerator loading_Chapter_xml(string path) {
			if (pathChapter != path) {
				pathChapter = path;
				//先刷新，地图用的不同
				yield return SceneManage.GetInstance().StartCoroutine(loading_Chapter_xml(path,0));
			} else {
				//如果字典存在不去解析xml
				ChapterManage.GetInstance ().review ();
			}
		}
		/// <summary>
		/// 试用类型action。0是读取配置文件，3读取存档
		/// </summary>
		/// <returns>The chapter_xml.</returns>
		/// <param name="path">Path.</param>
		/// <param name="action">Action.</param>
		public IEnumerator loading_Chapter_xml(string path,int action) {
			// A new Chapter is built on every call, so monsters, triggers and controls from a
			// previous chapter never carry over into this one.
			ChapterManage.Chapter Chapter=new ChapterManage.Chapter();
			Chapter.DicMonster.Clear ();
			Chapter.DicEControl.Clear ();
			Chapter.DicTriggerBase.Clear ();
			XmlDocument xmlDoc = new XmlDocument ();
			xmlDoc.XmlResolver = null;
			if (action == 0) {
				yield return SceneManage.GetInstance ().StartCoroutine (ServerManage.ReadFile(xmlDoc, path));
			}else if(action==3){
				// User chapter text comes from SelfMapUtil as a string. When it is null, the empty
				// new chapter is still published to Chapter_XML (and to Chapter_XML0 in the GM
				// branch) before the coroutine exits.
				string content=SelfMapUtil.GetInstance().LoadUserMap(path);
				if(content!=null){
					xmlDoc.LoadXml(content);
				}else{
					if(ClientMapCenter.GetInstance()==null){
						Chapter_XML=Chapter;
					}else{
						//GM地图系统章节数据存储
						Chapter_XML=Chapter;
						if (!Chapter_XML0.ContainsKey (Chapter.chapterId)) {
							Chapter_XML0.Add (Chapter.chapterId, Chapter);
						} else {
							Chapter_XML0 [Chapter.chapterId] = Chapter;
						}
					}
					yield break;
				}
			} else {
				xmlDoc.Load (new XmlTextReader(Application.streamingAssetsPath + "/" + "xml" + "/" + path));
			}
			//读取到了正确的文件格式时
			XmlNode rootNode = xmlDoc.SelectSingleNode("Root");
			// All children of Root write into the same Chapter. With several children, mapId and
			// chapterId end up with the values of the last child that sets them, while monsters,
			// triggers and controls from every child accumulate.
			if(rootNode.Name == "Root"){
				int rscCount = rootNode.ChildNodes.Count;
				for (int i = 0; i < rscCount; i++) {
					for (int j = 0; j < rootNode.ChildNodes[i].Attributes.Count; j++) {
						XmlAttribute attr = rootNode.ChildNodes[i].Attributes[j];
						if(attr.Name=="mapId"){
							Chapter.mapId=int.Parse(attr.Value.Trim());
						}else if(attr.Name=="chapterId"){
							Chapter.chapterId=int.Parse(attr.Value.Trim());
						}
					}

					XmlNodeList monsterList = rootNode.ChildNodes[i].SelectNodes("Monster");
					for (int list= 0; list < monsterList.Count; list++) {
						XmlNode map_monster = monsterList.Item (list);
						ChapterManage.monster t = new ChapterManage.monster ();
						for (int ig = 0; ig < map_monster.Attributes.Count; ig++) {
							XmlAttribute attr = map_monster.Attributes[ig];
							if(attr.Name == "ID"){
								t.ID = int.Parse(attr.Value.Trim());
							}else if(attr.Name == "roleID"){
								t.roleID = int.Parse(attr.Value.Trim());
							}else if(attr.Name == "weaponID"){
								// A weaponID of 0 is stored as 3000. For example, weaponID="0"
								// gives 3000, and weaponID="12" gives 12.
								if(int.Parse(attr.Value.Trim())!=0){
									t.weaponID = int.Parse(attr.Value.Trim());
								}else{
									t.weaponID=3000;
								}
							}else if(attr.Name == "DefenceID"){
								t.DefenceID = int.Parse(attr.Value.Trim());
							}else if(attr.Name == "talk"){
								t.talk = int.Parse(attr.Value.Trim());
							}else if(attr.Name == "invincibility"){
								t.invincibility = int.Parse(attr.Value.Trim());
							}else if(attr.Name == "transaction"){
								t.transaction = int.Parse(attr.Value.Trim());
							}else if(attr.Name == "npc"){
								t.npc = int.Parse(attr.Value.Trim());
							}else if(attr.Name == "position_X"){
								// The position_X and position_Y attributes are written to fields
								// named postion_X and postion_Y.
								t.postion_X = float.Parse(attr.Value.Trim());
							}else if(attr.Name == "position_Y"){
								t.postion_Y = float.Parse(attr.Value.Trim());
							}else if(attr.Name == "rotation"){
								t.rotation = float.Parse(attr.Value.Trim());
							}else if(attr.Name == "sound"){
								t.sound = int.Parse(attr.Value.Trim());
							}else if(attr.Name == "moveType"){
								t.moveType = int.Parse(attr.Value.Trim());
							}
							// These lookups run after every attribute, not once per monster, so
							// the last pass sees all ids parsed for this monster. The lookups only
							// succeed if the weapon, armor and role tables were loaded earlier; a
							// missing id leaves durable, NowDefence or the role fields as they
							// were.
							if(Weapon_XML.ContainsKey(t.weaponID)){
								t.durable=Weapon_XML[t.weaponID].durable;
							}
							if(Armor_XML.ContainsKey(t.DefenceID)){
								t.NowDefence=Armor_XML[t.DefenceID].FullDefence;
							}
							// Role stats are copied field by field into t.role, so each monster
							// has its own values that can change without altering the template in
							// Role_XML.
							if (Role_XML.ContainsKey (t.roleID)) {
								t.role.Attack = Role_XML [t.roleID].Attack;
								t.role.AttackSpeed =Role_XML [t.roleID].AttackSpeed;
								t.role.AttackState = Role_XML [t.roleID].AttackState;
								t.role.Defence = Role_XML [t.roleID].Defence;
								t.role.FullBlood = Role_XML [t.roleID].FullBlood;
								t.role.FullDefence = Role_XML [t.roleID].FullDefence;
								t.role.ID = Role_XML [t.roleID].ID;
								t.role.NowBlood = Role_XML [t.roleID].NowBlood;
								t.role.picture = Role_XML [t.roleID].picture;
								t.role.Speed = Role_XML [t.roleID].Speed;
								t.role.WarningAngel = Role_XML [t.roleID].WarningAngel;
								t.role.WarningRange = Role_XML [t.roleID].WarningRange;
								t.role.WarningTime = Role_XML [t.roleID].WarningTime;
							}

						}
						// Every child node of the Monster element becomes one route point, in
						// document order. Its x and y attributes set the point and z stays 0, so
						// <P x="3"/> gives (3, 0, 0).
						List<Vector3> route = new List<Vector3> ();
						for (int i2 = 0; i2 < map_monster.ChildNodes.Count; i2++) {
							Vector3 v3 = new Vector3 (0,0,0);
							for (int j2 = 0; j2 < map_monster.ChildNodes [i2].Attributes.Count; j2++) {
								XmlAttribute attr2 = map_monster.ChildNodes [i2].Attributes [j2];
								if (attr2.Name == "x") {
									v3.x = float.Parse (attr2.Value.Trim ());
								} else if (attr2.Name == "y") {
									v3.y = float.Parse (attr2.Value.Trim ());
								}
							}
							route.Add (v3);
						}
						t.routelist = route;
						// Monsters are keyed by their ID; a repeated ID replaces the earlier
						// monster, so the last one in the file wins.
						if (!Chapter.DicMonster.ContainsKey (t.ID)) {
							Chapter.DicMonster.Add (t.ID, t);
						} else {
							Chapter.DicMonster [t.ID] = t;
						}
					}
					//解析触发区
					XmlNodeList TBList = rootNode.ChildNodes[i].SelectNodes("TriggerBase");
					for (int list= 0; list < TBList.Count; list++) {
						XmlNode tbnode = TBList.Item (list);
						TriggerBase tb = new TriggerBase ();
						for (int ig = 0; ig < tbnode.Attributes.Count; ig++) {
							XmlAttribute attr = tbnode.Attributes[ig];
							if(attr.Name=="id"){
								tb.id=int.Parse(attr.Value.Trim());
							}else if(attr.Name=="depth"){
								tb.depth=int.Parse(attr.Value.Trim());
							}else if(attr.Name=="picture"){
								tb.picture=attr.Value.Trim();
							}else if(attr.Name=="delay"){
								tb.delay=float.Parse(attr.Value.Trim());
							}else if(attr.Name=="CD"){
								tb.CD=float.Parse(attr.Value.Trim());
							}else if(attr.Name=="value"){
								tb.value=int.Parse(attr.Value.Trim());
							}else if(attr.Name=="CombatLay"){
								tb.CombatLay=int.Parse(attr.Value.Trim());
							}else if(attr.Name=="Type"){
								tb.Type=int.Parse(attr.Value.Trim());
							}else if(attr.Name=="active"){
								tb.active=int.Parse(attr.Value.Trim());
							}else if(attr.Name=="EffectID"){
								tb.EffectID=attr.Value.Trim();
							}else if(attr.Name=="position_x"){
								tb.position.x=float.Parse(attr.Value.Trim());
							}else if(attr.Name=="position_y"){
								tb.position.y=float.Parse(attr.Value.Trim());
							}else if(attr.Name=="scale_x"){
								tb.scale.x=float.Parse(attr.Value.Trim());
							}else if(attr.Name=="scale_y"){
								tb.scale.y=float.Parse(attr.Value.Trim());
							}

						}
						// Triggers are keyed by id with replace-on-duplicate, matching how
						// monsters are stored.
						if (!Chapter.DicTriggerBase.ContainsKey (tb.id)) {
							Chapter.DicTriggerBase.Add (tb.id, tb);
						} else {
							Chapter.DicTriggerBase [tb.id] = tb;
						}
					}
					//交互道具解析
					XmlNodeList ECList = rootNode.ChildNodes[i].SelectNodes("EControl");
					for (int list= 0; list < ECList.Count; list++) {
						XmlNode ecnode = ECList.Item (list);
						EControl tb = new EControl ();
						for (int ig = 0; ig < ecnode.Attributes.Count; ig++) {
							XmlAttribute attr = ecnode.Attributes[ig];
							if(attr.Name=="ControlId"){
								tb.ControlId=int.Parse(attr.Value.Trim());
							}else if(attr.Name=="imgname"){
								tb.imgname=attr.Value.Trim();
							}else if(attr.Name=="rotate"){
								tb.rotate=float.Parse(attr.Value.Trim());
							}else if(attr.Name=="EffectId"){
								tb.EffectId=int.Parse(attr.Value.Trim());
							}else if(attr.Name=="openType"){
								tb.openType=int.Parse(attr.Value.Trim());
							}else if(attr.Name=="IntervalTime"){
								tb.IntervalTime=float.Parse(attr.Value.Trim());
							}else if(attr.Name=="durable"){
								tb.durable=float.Parse(attr.Value.Trim());
							}else if(attr.Name=="keepTime"){
								tb.keepTime=float.Parse(attr.Value.Trim());
							}else if(attr.Name=="coolType"){
								tb.coolType=int.Parse(attr.Value.Trim());
							}else if(attr.Name=="EffectType"){
								tb.EffectType=int.Parse(attr.Value.Trim());
							}else if(attr.Name=="depth"){
								tb.depth=int.Parse(attr.Value.Trim());
							}else if(attr.Name=="EPos_x"){
								tb.EPos.x=float.Parse(attr.Value.Trim());
							}else if(attr.Name=="EPos_y"){
								tb.EPos.y=float.Parse(attr.Value.Trim());
							}
						}
						if (!Chapter.DicEControl.ContainsKey (tb.ControlId)) {
							Chapter.DicEControl.Add (tb.ControlId, tb);
						} else {
							Chapter.DicEControl [tb.ControlId] = tb;
						}
					}
				}
			}
			// Chapter_XML always receives the new chapter. When a ClientMapCenter instance exists,
			// the chapter is also stored in Chapter_XML0 under its chapterId, so two loads of
			// chapterId 7 leave one entry holding the later chapter.
			if(ClientMapCenter.GetInstance()==null){
				Chapter_XML=Chapter;
			}else{
				//GM地图系统章节数据存储
				Chapter_XML=Chapter;
				if (!Chapter_XML0.ContainsKey (Chapter.chapterId)) {
					Chapter_XML0.Add (Chapter.chapterId, Chapter);
				} else {
					Chapter_XML0 [Chapter.chapterId] = Chapter;
				}
			}
			yield return 1;
		}
		/// <summary>
		/// Returns a copy of armorid, Defence, FullDefence and picture for a known id, or null for
		/// an unknown one, so callers must check for null.
		/// </summary>
		public Armor GetArmorByID(int id){
			Armor a = new Armor ();
			if (Armor_XML.ContainsKey (id)) {
				a.armorid=Armor_XML[id].armorid;
				a.Defence=Armor_XML[id].Defence;
				a.FullDefence=Armor_XML[id].FullDefence;
				a.picture=Armor_XML[id].picture;
				return a;
			} else {
				return null;
			}
		}
		/// <summary>
		/// Takes no action argument: armor is always read through ServerManage.ReadFile on the
		/// SceneManage host, after Armor_XML is emptied. A repeated armorid throws from Add.
		/// </summary>
		public IEnumerator loading_Armor_xml(string path) {
			
			Armor_XML.Clear ();
			XmlDocument xmlDoc = new XmlDocument ();
			yield return SceneManage.GetInstance ().StartCoroutine (ServerManage.ReadFile(xmlDoc, path));

			//读取到了正确的文件格式时
			XmlNode rootNode = xmlDoc.SelectSingleNode("Root");
			if(rootNode.Name == "Root"){
				int rscCount = rootNode.ChildNodes.Count;
				for (int i = 0; i < rscCount; i++) {
					Armor ar = new Armor();
					for (int j = 0; j < rootNode.ChildNodes[i].Attributes.Count; j++) {
						XmlAttribute attr = rootNode.ChildNodes[i].Attributes[j];
						if(attr.Name == "armorid"){
							ar.armorid = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "picture"){
							ar.picture = attr.Value.Trim();
						}else if(attr.Name == "Defence"){
							ar.Defence = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "FullDefence"){
							ar.FullDefence = int.Parse(attr.Value.Trim());
						}
					}
					Armor_XML.Add(ar.armorid,ar);
				}
			}
			yield return 1;
		}

		/// <summary>
		/// Reads shop records under a RECORDS root. ShopID maps to id, Company to cost_type and
		/// Price to number, and the records are appended to comlist in file order.
		/// </summary>
		public IEnumerator loading_Commodity_xml(string path) {

			comlist.Clear ();
			XmlDocument xmlDoc = new XmlDocument ();
			yield return SceneManage.GetInstance ().StartCoroutine (ServerManage.ReadFile(xmlDoc, path));
			XmlNode rootNode = xmlDoc.SelectSingleNode("RECORDS");
			if(rootNode.Name == "RECORDS"){
				int rscCount = rootNode.ChildNodes.Count;
				for (int i = 0; i < rscCount; i++) {
					Commodity cm = new Commodity();
					for (int j = 0; j < rootNode.ChildNodes[i].Attributes.Count; j++) {
						XmlAttribute attr = rootNode.ChildNodes[i].Attributes[j];
						if (attr.Name == "ShopID") {
							cm.id = int.Parse (attr.Value.Trim ());
						} else if (attr.Name == "Name") {
							cm.name = attr.Value.Trim ();
						} else if (attr.Name == "Company") {
							cm.cost_type = int.Parse (attr.Value.Trim ());
						} else if (attr.Name == "Price") {
							cm.number = int.Parse (attr.Value.Trim ());
						}	if (attr.Name == "Picture") {
							cm.Picture = attr.Value.Trim ();
						}else if (attr.Name == "describe") {
							cm.describe = attr.Value.Trim ();
						}
					}
					comlist.Add (cm);
				}
			}
			yield return 1;
		}

		/// <summary>
		/// Keys world map entries by copyid. areaid goes to AreaID, info to c_Name and name to
		/// e_Name. A repeated copyid throws from Add.
		/// </summary>
		public IEnumerator loading_WorldMap_xml(string path) {

			WorldMap_XML.Clear ();
			XmlDocument xmlDoc = new XmlDocument ();
			yield return SceneManage.GetInstance ().StartCoroutine (ServerManage.ReadFile(xmlDoc, path));
			//读取到了正确的文件格式时
			XmlNode rootNode = xmlDoc.SelectSingleNode("RECORDS");
			if(rootNode.Name == "RECORDS"){
				int rscCount = rootNode.ChildNodes.Count;
				for (int i = 0; i < rscCount; i++) {
					WorldMapInfo worldmap = new WorldMapInfo();
					for (int j = 0; j < rootNode.ChildNodes[i].Attributes.Count; j++) {
						XmlAttribute attr = rootNode.ChildNodes[i].Attributes[j];
						if(attr.Name == "areaid"){
							worldmap.AreaID = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "copyid"){
							worldmap.copyID = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "info"){
							worldmap.c_Name = attr.Value.Trim();
						}else if(attr.Name == "name"){
							worldmap.e_Name = attr.Value.Trim();
						}else if(attr.Name == "GatesID"){
							worldmap.GatesID = int.Parse(attr.Value.Trim());
						}
					}
					WorldMap_XML.Add(worldmap.copyID,worldmap);
				}
			}
			yield return 1;
		}
			
		/// <summary>
		/// Background sound settings are keyed by captid. Music stays a string and the other listed
		/// attributes are parsed as ints.
		/// </summary>
		public IEnumerator loading_BKMusic_xml(string path) {

			BKMusic_XML.Clear ();
			XmlDocument xmlDoc = new XmlDocument ();
			yield return SceneManage.GetInstance ().StartCoroutine (ServerManage.ReadFile(xmlDoc, path));
			//读取到了正确的文件格式时
			XmlNode rootNode = xmlDoc.SelectSingleNode("RECORDS");
			if(rootNode.Name == "RECORDS"){
				int rscCount = rootNode.ChildNodes.Count;
				for (int i = 0; i < rscCount; i++) {
					BKMusic bkm = new BKMusic();
					for (int j = 0; j < rootNode.ChildNodes[i].Attributes.Count; j++) {
						XmlAttribute attr = rootNode.ChildNodes[i].Attributes[j];
						if(attr.Name == "captid"){
							bkm.captid = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "Rain"){
							bkm.Rain = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "Thunder"){
							bkm.Thunder = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "Bustle"){
							bkm.Bustle = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "ScreamMale"){
							bkm.ScreamMale = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "ScreamFemale"){
							bkm.ScreamFemale = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "Wolfcry"){
							bkm.Wolfcry = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "Drip"){
							bkm.Drip = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "Music"){
							bkm.Music = attr.Value.Trim();
						}
					}
					BKMusic_XML.Add(bkm.captid,bkm);
				}
			}
			yield return 1;
		}
			
		/// <summary>
		/// Voice entries are keyed by roleid, with find, dead and npc kept as trimmed strings.
		/// </summary>
		public IEnumerator loading_Role_Voice_xml(string path) {

			Role_Voice_XML.Clear ();
			XmlDocument xmlDoc = new XmlDocument ();
			yield return SceneManage.GetInstance ().StartCoroutine (ServerManage.ReadFile(xmlDoc, path));
			//读取到了正确的文件格式时
			XmlNode rootNode = xmlDoc.SelectSingleNode("RECORDS");
			if(rootNode.Name == "RECORDS"){
				int rscCount = rootNode.ChildNodes.Count;
				for (int i = 0; i < rscCount; i++) {
					Role_Voice bkm = new Role_Voice();
					for (int j = 0; j < rootNode.ChildNodes[i].Attributes.Count; j++) {
						XmlAttribute attr = rootNode.ChildNodes[i].Attributes[j];
						if(attr.Name == "roleid"){
							bkm.roleid = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "find"){
							bkm.find = attr.Value.Trim();
						}else if(attr.Name == "dead"){
							bkm.dead = attr.Value.Trim();
						}else if(attr.Name == "npc"){
							bkm.npc = attr.Value.Trim();
						}
					}
					Role_Voice_XML.Add(bkm.roleid,bkm);
				}
			}
			yield return 1;
		}
			
		/// <summary>
		/// Tasks are keyed by TaskID, and the Name attribute goes to the name field. A repeated
		/// TaskID throws from Add.
		/// </summary>
		public IEnumerator loading_Task_xml(string path) {
			Task_XML.Clear ();
			XmlDocument xmlDoc = new XmlDocument ();
			yield return SceneManage.GetInstance ().StartCoroutine (ServerManage.ReadFile(xmlDoc, path));
			//读取到了正确的文件格式时
			XmlNode rootNode = xmlDoc.SelectSingleNode("RECORDS");
			if(rootNode.Name == "RECORDS"){
				int rscCount = rootNode.ChildNodes.Count;
				for (int i = 0; i < rscCount; i++) {
					Task bkm = new Task();
					for (int j = 0; j < rootNode.ChildNodes[i].Attributes.Count; j++) {
						XmlAttribute attr = rootNode.ChildNodes[i].Attributes[j];
						if(attr.Name == "TaskID"){
							bkm.TaskID = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "Name"){
							bkm.name = attr.Value.Trim();
						}else if(attr.Name == "PreTaskID"){
							bkm.PreTaskID = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "TypeID"){
							bkm.TypeID = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "NpcContactID"){
							bkm.NpcContactID = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "NpcEffect"){
							bkm.NpcEffect = attr.Value.Trim();
						}else if(attr.Name == "NpcHandle"){
							bkm.NpcHandle = attr.Value.Trim();
						}else if(attr.Name == "CopyID"){
							bkm.CopyID = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "Describe"){
							bkm.Describe = attr.Value.Trim();
						}else if(attr.Name == "RewardType"){
							bkm.RewardType = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "RewardNum"){
							bkm.RewardNum = int.Parse(attr.Value.Trim());
						}
					}
					Task_XML.Add(bkm.TaskID,bkm);
				}
			}
			yield return 1;
		}

		/// <summary>
		/// Empties both dialogue tables and fills them from one file. The MonsterID attribute is
		/// stored as RoleID.
		/// </summary>
		public IEnumerator loading_Dialogue_xml(string path) {
			Dialogue_XML.Clear (); 
			Dialogue2_XML.Clear ();
			XmlDocument xmlDoc = new XmlDocument ();
			yield return SceneManage.GetInstance ().StartCoroutine (ServerManage.ReadFile(xmlDoc, path));
			//读取到了正确的文件格式时
			XmlNode rootNode = xmlDoc.SelectSingleNode("RECORDS");
			if(rootNode.Name == "RECORDS"){
				int rscCount = rootNode.ChildNodes.Count;
				for (int i = 0; i < rscCount; i++) {
					Dialogue bkm = new Dialogue();
					for (int j = 0; j < rootNode.ChildNodes[i].Attributes.Count; j++) {
						XmlAttribute attr = rootNode.ChildNodes[i].Attributes[j];
						if(attr.Name == "DialogID"){
							bkm.DialogID = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "TaskID"){
							bkm.TaskID = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "MonsterID"){
							bkm.RoleID = int.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "Dialog"){
							bkm.Dialog = attr.Value.Trim();
						}
					}
					// A TaskID of 0 sends the line to Dialogue2_XML by RoleID; any other TaskID
					// sends it to Dialogue_XML by TaskID. For example, the records (TaskID 0,
					// MonsterID 4), (TaskID 2) and (TaskID 0, MonsterID 4) give Dialogue2_XML[4]
					// two lines in order and Dialogue_XML[2] one line.
					if(bkm.TaskID==0){
						if(Dialogue2_XML.ContainsKey(bkm.RoleID)){
							Dialogue2_XML[bkm.RoleID].Add(bkm);
						}else{
							List<Dialogue> list2=new List<Dialogue>();
							list2.Add(bkm);
							Dialogue2_XML.Add(bkm.RoleID,list2);
						}
					}else {
						if(Dialogue_XML.ContainsKey(bkm.TaskID)){
							Dialogue_XML[bkm.TaskID].Add(bkm);
						}else{
							List<Dialogue> list2=new List<Dialogue>();
							list2.Add(bkm);
							Dialogue_XML.Add(bkm.TaskID,list2);
						}

					}

				}
			}
			yield return 1;
		}

		/// <summary>
		/// NPCs are keyed by MonsterID, and a repeated MonsterID throws from Add.
		/// </summary>
		public IEnumerator loading_NPC_xml(string path) {
			NPC_XML.Clear ();
			XmlDocument xmlDoc = new XmlDocument ();
			yield return SceneManage.GetInstance ().StartCoroutine (ServerManage.ReadFile(xmlDoc, path));
			//读取到了正确的文件格式时
			XmlNode rootNode = xmlDoc.SelectSingleNode("RECORDS");
			if(rootNode.Name == "RECORDS"){
				int rscCount = rootNode.ChildNodes.Count;
				for (int i = 0; i < rscCount; i++) {
					NPC bkm = new NPC();
					for (int j = 0; j < rootNode.ChildNodes[i].Attributes.Count; j++) {
						XmlAttribute attr = rootNode.ChildNodes[i].Attributes[j];
						if(attr.Name == "MonsterID"){
							bkm.MonsterID = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "RoleID"){
							bkm.RoleID = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "Name"){
							bkm.Name = attr.Value.Trim();
						}
					}
					NPC_XML.Add(bkm.MonsterID,bkm);
				}
			}
			yield return 1;
		}

		/// <summary>
		/// Rebuilds Achieve_list in file order. Duplicates are kept because the records go into a
		/// list.
		/// </summary>
		public IEnumerator loading_AchieveMent_xml(string path) {
			Achieve_list.Clear ();
			XmlDocument xmlDoc = new XmlDocument ();
			yield return SceneManage.GetInstance ().StartCoroutine (ServerManage.ReadFile(xmlDoc, path));
			//读取到了正确的文件格式时
			XmlNode rootNode = xmlDoc.SelectSingleNode("RECORDS");
			if(rootNode.Name == "RECORDS"){
				int rscCount = rootNode.ChildNodes.Count;
				for (int i = 0; i < rscCount; i++) {
					AchieveMent acm = new AchieveMent();
					for (int j = 0; j < rootNode.ChildNodes[i].Attributes.Count; j++) {
						XmlAttribute attr = rootNode.ChildNodes[i].Attributes[j];
						if(attr.Name == "AchieveID"){
							acm.AchieveID = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "AchieveName"){
							acm.AchieveName = attr.Value.Trim();
						}else if(attr.Name == "AchieveType"){
							acm.AchieveType = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "Info"){
							acm.Info = attr.Value.Trim();
						}else if(attr.Name == "ObjectID"){
							acm.ObjectID = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "ObjectNum"){
							acm.ObjectNum = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "RewardType"){
							acm.RewardType = attr.Value.Trim();
						}else if(attr.Name == "RewardNum"){
							acm.RewardNum = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "IconName"){
							acm.IconName = attr.Value.Trim();
						}
					}
					Achieve_list.Add(acm);
				}
				// Runs only when the root is RECORDS. Init receives the Achieve_list object
				// itself, not a copy, so the next call to this loader clears that same list.
				AchieveCenter.GetInstance().Init(Achieve_list);
			}
			yield return 1;
		}

		/// <summary>
		/// Assessment rules are keyed by COPYID; the uppercase attribute names must match exactly.
		/// </summary>
		public IEnumerator loading_Assess_xml(string path) {
			Assess_XML.Clear ();
			XmlDocument xmlDoc = new XmlDocument ();
			yield return SceneManage.GetInstance ().StartCoroutine (ServerManage.ReadFile(xmlDoc, path));
			//读取到了正确的文件格式时
			XmlNode rootNode = xmlDoc.SelectSingleNode("RECORDS");
			if(rootNode.Name == "RECORDS"){
				int rscCount = rootNode.ChildNodes.Count;
				for (int i = 0; i < rscCount; i++) {
					Assess bkm = new Assess();
					for (int j = 0; j < rootNode.ChildNodes[i].Attributes.Count; j++) {
						XmlAttribute attr = rootNode.ChildNodes[i].Attributes[j];
						if(attr.Name == "COPYID"){
							bkm.COPYID = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "UNLOCK_CONDITION"){
							bkm.UNLOCK_CONDITION = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "CLEARANCE"){
							bkm.CLEARANCE = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "TIME_LIMIT"){
							bkm.TIME_LIMIT = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "COMBO_KILL"){
							bkm.COMBO_KILL = int.Parse(attr.Value.Trim());
						}
					}
					Assess_XML.Add(bkm.COPYID,bkm);
				}
			}
			yield return 1;
		}

		/// <summary>
		/// Clothing entries are keyed by id, with name, describe, picname and iconname kept as
		/// strings.
		/// </summary>
		public IEnumerator loading_Cloth_xml(string path) {

			Cloth_XML.Clear ();
			XmlDocument xmlDoc = new XmlDocument ();
			yield return SceneManage.GetInstance ().StartCoroutine (ServerManage.ReadFile(xmlDoc, path));
			//读取到了正确的文件格式时
			XmlNode rootNode = xmlDoc.SelectSingleNode("RECORDS");
			if(rootNode.Name == "RECORDS"){
				int rscCount = rootNode.ChildNodes.Count;
				for (int i = 0; i < rscCount; i++) {
					cloth bkm = new cloth();
					for (int j = 0; j < rootNode.ChildNodes[i].Attributes.Count; j++) {
						XmlAttribute attr = rootNode.ChildNodes[i].Attributes[j];
						if(attr.Name == "id"){
							bkm.id = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "name"){
							bkm.name = attr.Value.Trim();
						}else if(attr.Name == "type"){
							bkm.type = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "label"){
							bkm.label = int.Parse(attr.Value.Trim());
						}
						else if(attr.Name == "layer"){
							bkm.layer = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "describe"){
							bkm.describe = attr.Value.Trim();
						}else if(attr.Name == "currencytype"){
							bkm.currencytype = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "currencynum"){
							bkm.currencynum = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "effecttype"){
							bkm.effecttype = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "effectnum"){
							bkm.effectnum = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "picname"){
							bkm.picname = attr.Value.Trim();
						}else if(attr.Name == "iconname"){
							bkm.iconname = attr.Value.Trim();
						}
					}
					Cloth_XML.Add(bkm.id,bkm);
				}
			}
			yield return 1;
		}

		/// <summary>
		/// Editor resources use the same three action branches as loading_Weapon_xml, but expect a
		/// RECORDS root, and they are keyed by ID.
		/// </summary>
		public IEnumerator loading_Editor_res_xml(string path,int action) {

			editor_res_XML.Clear ();
			XmlDocument xmlDoc = new XmlDocument ();
			if (action == 0) {
				yield return SceneManage.GetInstance ().StartCoroutine (ServerManage.ReadFile(xmlDoc, path));
			}else if(action==3){
				yield return DataCenter.GetInstance().StartCoroutine(ServerManage.ReadFile(xmlDoc, path));
			} else {
				xmlDoc.Load (new XmlTextReader(UnityEngine.Application.streamingAssetsPath + "/" + "xml" + "/" + path));
			}
						//读取到了正确的文件格式时
			XmlNode rootNode = xmlDoc.SelectSingleNode("RECORDS");
			if(rootNode.Name == "RECORDS"){
				int rscCount = rootNode.ChildNodes.Count;
				for (int i = 0; i < rscCount; i++) {
					editor_res bkm = new editor_res();
					for (int j = 0; j < rootNode.ChildNodes[i].Attributes.Count; j++) {
						XmlAttribute attr = rootNode.ChildNodes[i].Attributes[j];
						if(attr.Name == "ID"){
							bkm.ID = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "name"){
							bkm.name = attr.Value.Trim();
						}else if(attr.Name == "type"){
							bkm.type = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "angle"){
							bkm.angle = float.Parse(attr.Value.Trim());
						}else if(attr.Name == "depth"){
							bkm.depth = int.Parse(attr.Value.Trim());
						}else if(attr.Name == "describe"){
							bkm.describe = attr.Value.Trim();
						}else if(attr.Name == "img_name"){
							bkm.img_name = attr.Value.Trim();
						}
					}
					editor_res_XML.Add(bkm.ID,bkm);
				}
			}
			yield return 1;
		}
		/// <summary>
		/// Traps use the same action branches and a RECORDS root, and are appended to trap_XML in
		/// file order. The attribute KeepTime is capitalised here, unlike keepTime on EControl.
		/// </summary>
		public IEnumerator loading_trap_xml(string path,int action) {

			trap_XML.Clear ();
			XmlDocument xmlDoc = new XmlDocument ();
			if (action == 0) {
				yield return SceneManage.GetInstance ().StartCoroutine (ServerManage.ReadFile (xmlDoc, path));
			} else if (action == 3) {
				yield return DataCenter.GetInstance ().StartCoroutine (ServerManage.ReadFile (xmlDoc, path));
			} else {
				xmlDoc.Load (new XmlTextReader (UnityEngine.Application.streamingAssetsPath + "/" + "xml" + "/" + path));
			}
			//读取到了正确的文件格式时
			XmlNode rootNode = xmlDoc.SelectSingleNode ("RECORDS");
			if (rootNode.Name == "RECORDS") {
				int rscCount = rootNode.ChildNodes.Count;
				for (int i = 0; i < rscCount; i++) {
					trap bkm = new trap ();
					for (int j = 0; j < rootNode.ChildNodes [i].Attributes.Count; j++) {
						XmlAttribute attr = rootNode.ChildNodes [i].Attributes [j];
						if (attr.Name == "imgname") {
							bkm.imgname = attr.Value.Trim ();
						} else if (attr.Name == "EffectId") {
							bkm.EffectId =int.Parse( attr.Value.Trim ());
						} else if (attr.Name == "IntervalTime") {
							bkm.IntervalTime = float.Parse (attr.Value.Trim ());
						} else if (attr.Name == "durable") {
							bkm.durable = int.Parse (attr.Value.Trim ());
						} else if (attr.Name == "KeepTime") {
							bkm.KeepTime = float.Parse (attr.Value.Trim ());
						} else if (attr.Name == "EffectType") {
							bkm.EffectType = int.Parse (attr.Value.Trim ());
						} else if (attr.Name == "depth") {
							bkm.depth = int.Parse (attr.Value.Trim ());
						}
					}
					trap_XML.Add (bkm);
				}
			}
			yield return 1;
		}

	}
}
