/*
 * Keeps three lists of UserGameMapInfo records, an account's map slots, a capped history and a
 * collection, each cached in a dictionary and mirrored to its own XML file under
 * Application.persistentDataPath. Getters and mutators first load a dictionary from its file
 * through init, init2 or init3 when it is empty, and each mutator rewrites the whole file through
 * save, save2 or save3. Map content lives apart, in xml-folder files named from a map id and
 * AccountID.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.IO;

public class SelfMapUtil  {
	
	private static SelfMapUtil mInstance;
	
	/// <summary>
	/// Names the slot file and the map content files, so it must be set before the first slot call.
	/// </summary>
	public int AccountID;
	
	/// <summary>
	/// Slots keyed by id; an empty slot is a present key with a null value, which is never written
	/// to the file.
	/// </summary>
	private Dictionary<int, UserGameMapInfo> UserGameMapInfo_XML = new Dictionary<int, UserGameMapInfo>();
	
	/// <summary>
	/// Recent maps keyed by position, 1 being the newest, with at most hnum of them.
	/// </summary>
	private Dictionary<int, UserGameMapInfo> UserGameMapInfo_history = new Dictionary<int, UserGameMapInfo>();
	
	private Dictionary<int, UserGameMapInfo> UserGameMapInfo_collection = new Dictionary<int, UserGameMapInfo>();
	
	private int hnum = 5;
	
	public SelfMapUtil(){
		
	}
	
	public static SelfMapUtil GetInstance(){
		if(mInstance == null){
			mInstance = new SelfMapUtil();
		}
		return mInstance;
	}
	
	/// <summary>
	/// Returns the live dictionary. Ids 1 to 3 are padded with null after loading, and that padding
	/// keeps init from reading the file again.
	/// </summary>
	public Dictionary<int,UserGameMapInfo> getUserGameMapInfo(){
		init();
		for(int i=1;i<4;i++){
			if( !UserGameMapInfo_XML.ContainsKey(i)){
				UserGameMapInfo_XML.Add(i,null);
			}
		}
		return UserGameMapInfo_XML;
	}
	
	public void addUserGameMapInfo(int id,UserGameMapInfo info){
		if(UserGameMapInfo_XML.ContainsKey(id)){
			UserGameMapInfo_XML.Remove(id);
		}
		UserGameMapInfo_XML.Add(id,info);
		save();
	}
	
	/// <summary>
	/// Keeps the key with a null value so the slot stays listed, then deletes both content files,
	/// whose names are relative to the xml folder: for id 2 and AccountID 7, 2_7.xml and 20_7.xml.
	/// An unknown id still rewrites the slot file.
	/// </summary>
	public void delUserGameMapInfo(int id){
		if(UserGameMapInfo_XML.ContainsKey(id)){
			UserGameMapInfo_XML.Remove(id);
			UserGameMapInfo_XML.Add(id,null);
			PublicXml.XMLUtil.GetInstance().Map_XML.Remove(id);
			//删除对应的xml档
			string path1 =  id + "_" + AccountID + ".xml";
			string path2 =  id + "0_" + AccountID + ".xml";
			DeleteFile(path1);
			DeleteFile(path2);
		}
		save();
	}
	
	public void addNewMap(int id){
		// CreateText in WriteFile does not create folders, so this must run first.
		exitFolder();
		
		// Written inside the xml folder, under the names that loading and deleting use.
		string path  =  differentPath(id) ;
		// id + "0.xml" concatenates text: id 2 gives "20.xml", which differentPath turns into
		// xml/20_7.xml for AccountID 7.
		string path2 =  differentPath(id + "0.xml") ;
		
		// If a template can't be opened, LoadMap returns null and the written file is empty.
		string info = LoadMap("0.xml");
		string info2 = LoadMap("00.xml");
		
		WriteFile(info,path);
		WriteFile(info2,path2);
		
		
		
	}
	
	/// <summary>
	/// historyMapInfo.xml carries no AccountID, so the history is shared across AccountID values.
	/// </summary>
	public Dictionary<int,UserGameMapInfo> getHistoryMapInfo(){
		init2();
		return UserGameMapInfo_history;
	}
	
	/// <summary>
	/// Puts info first with id 1 and renumbers the older entries 2, 3, ... in enumeration order,
	/// dropping any with info's mapId and any numbered past hnum. If enumeration yields A, B, C and
	/// info is a new record for B's map, the result is {1: new B, 2: A, 3: C}. Old records' ids are
	/// rewritten in place.
	/// </summary>
	public void addHistoryMapInfo(UserGameMapInfo  info){
		init2();
		Dictionary<int,UserGameMapInfo> temp = new Dictionary<int, UserGameMapInfo>();
		int id =1;
		info.id =id;
		temp.Add(id,info);
		foreach(UserGameMapInfo tempinfo in UserGameMapInfo_history.Values){
			if(tempinfo.mapId != info.mapId){
				id ++ ;
				tempinfo.id=id;
				if(tempinfo.id <=hnum){
					temp.Add(tempinfo.id,tempinfo);
				}	
			}
		}
		UserGameMapInfo_history = temp;
		save2 ();
	}
	
	public Dictionary<int,UserGameMapInfo> getCollectionMapInfo(){
		init3();
		return UserGameMapInfo_collection;
	}
	
	/// <summary>
	/// Keyed by mapId, so re-adding a map replaces its record.
	/// </summary>
	public void addCollectionMapInfo(UserGameMapInfo  info){
		init3();
		if(UserGameMapInfo_collection.ContainsKey(info.mapId)){
			UserGameMapInfo_collection.Remove(info.mapId);
		}
		UserGameMapInfo_collection.Add(info.mapId,info);
		save3 ();
	}
	
	public void delCollectionMapInfo(int id){
		init3();
		if(UserGameMapInfo_collection.ContainsKey(id)){
			UserGameMapInfo_collection.Remove(id);
		}
		save3();
	}
	
	/// <summary>
	/// AccountID 7 and id 3 give "703"; id 12 gives "712".
	/// </summary>
	private string getMapid(int id){
		
		string result ="";
		int aid = AccountID;
		if(id<10){
			result = aid+"0"+id ;
		}else{
			result = aid+""+id ;
		}

		return result;
		
	}
	
	/// <summary>
	/// Reads the file only while the dictionary is empty; a non-empty one is never reloaded.
	/// </summary>
	private void init(){
		if(UserGameMapInfo_XML.Count<1){
			string path = "UserGameMapInfo_" + AccountID + ".xml";
			if(exist(path)){
				loading_UserGameMapInfo_xml(path,1);
			}
		}
	}
	
	private void init2(){
		if(UserGameMapInfo_history.Count<1){
			string path = "historyMapInfo.xml";
			if(exist(path)){
				loading_UserGameMapInfo_xml(path,2);
			}
		}
	}
	
	private void init3(){
		if(UserGameMapInfo_collection.Count<1){
			string path = "collectionMapInfo.xml";
			if(exist(path)){
				loading_UserGameMapInfo_xml(path,3);
			}
		}
	}
	
	public void save(){
		string path = "UserGameMapInfo_" + AccountID + ".xml";
		write_UserGameMapInfo_xml(path,1);
	}
	
	public void save2(){
		string path = "historyMapInfo.xml";
		write_UserGameMapInfo_xml(path,2);
	}
	
	public void save3(){
		string path = "collectionMapInfo.xml";
		write_UserGameMapInfo_xml(path,3);
	}
	
	/// <summary>
	/// type selects the target: 1 is the slots and 2 the history, both keyed by id, where Add
	/// throws on a repeated id; 3 is the collection, keyed by mapId, where later duplicates are
	/// skipped. The target is cleared first. Absent attributes keep their defaults; int.Parse
	/// throws on non-numeric text.
	/// </summary>
	private void loading_UserGameMapInfo_xml(string path,int type){
		if(type ==1){
			UserGameMapInfo_XML.Clear();
		}
		if(type==2){
			UserGameMapInfo_history.Clear();
		}
		
		if(type==3){
			UserGameMapInfo_collection.Clear();
		}
		
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml(LoadFile(path));
		XmlNode root = xmlDoc.SelectSingleNode("Root");
		
		if(root.Name == "Root"){
			int count = root.ChildNodes.Count;
			for(int i=0;i<count;i++){
				UserGameMapInfo  info = new UserGameMapInfo();
				for(int j=0;j<root.ChildNodes[i].Attributes.Count;j++){
					XmlAttribute xa = root.ChildNodes[i].Attributes[j];
					if(xa.Name == "id"){
						info.id = int.Parse(xa.Value.Trim());
					}else if(xa.Name == "mapName"){
						info.mapName = xa.Value.Trim();
					}
					if(xa.Name == "mapId"){
						info.mapId = int.Parse(xa.Value.Trim());
					}else if(xa.Name == "accountId"){
						info.accountId = int.Parse(xa.Value.Trim());
					}if(xa.Name == "author"){
						info.author = xa.Value.Trim();
					}else if(xa.Name == "rewardType"){
						info.rewardType = int.Parse(xa.Value.Trim());
					}else if(xa.Name == "rewardNum"){
						info.rewardNum = int.Parse(xa.Value.Trim());
					}else if(xa.Name == "demandType"){
						info.demandType = int.Parse(xa.Value.Trim());
					}else if(xa.Name == "demandNum"){
						info.demandNum = int.Parse(xa.Value.Trim());
					}else if(xa.Name == "lastTime"){
						info.lastTime = xa.Value.Trim();
					}else if(xa.Name == "lenth"){
						info.lenth = int.Parse(xa.Value.Trim());
					}else if(xa.Name == "width"){
						info.width = int.Parse(xa.Value.Trim());
					}else if(xa.Name == "havemap"){
						info.havemap = int.Parse(xa.Value.Trim());
					}
				}
				
				if(type ==1){
					UserGameMapInfo_XML.Add(info.id,info);
				}
				
				if(type==2){
					UserGameMapInfo_history.Add(info.id,info);
				}
				
				if(type == 3 && !UserGameMapInfo_collection.ContainsKey(info.mapId)){
					UserGameMapInfo_collection.Add(info.mapId,info);
				}
			}
		}
	}
	
	/// <summary>
	/// Overwrites the file with one element per non-null value of the chosen dictionary.
	/// </summary>
	private void write_UserGameMapInfo_xml(string path,int type){
		
		XmlDocument xmlDoc = new XmlDocument();  	
        XmlNode node = xmlDoc.CreateXmlDeclaration("1.0","utf-8","yes");    
  
        xmlDoc.AppendChild(node);    
  
        XmlNode root = xmlDoc.CreateElement("Root");       
  
        xmlDoc.AppendChild(root);  
	
		if(type==1){
			foreach(UserGameMapInfo got in UserGameMapInfo_XML.Values){
				if(got !=null){
					XmlElement xe = createSon(got,xmlDoc);
					root.AppendChild(xe);
				}
			}
		}
		
		if(type==2){
			foreach(UserGameMapInfo got in UserGameMapInfo_history.Values){
				if(got !=null){
					XmlElement xe = createSon(got,xmlDoc);
					root.AppendChild(xe);
				}
			}
		}
		
		if(type ==3){
			foreach(UserGameMapInfo got in UserGameMapInfo_collection.Values){
				if(got !=null){
					XmlElement xe = createSon(got,xmlDoc);
					root.AppendChild(xe);
				}
			}
		}
		
		xmlDoc.Save(Application.persistentDataPath+"/"+path);
	}
	
	/// <summary>
	/// Attribute names must match those loading_UserGameMapInfo_xml reads. A null author is
	/// replaced on the record itself. score, num and down are not written, so they don't survive a
	/// reload.
	/// </summary>
	private XmlElement createSon(UserGameMapInfo got,XmlDocument xmlDoc){
		XmlElement xe1 = xmlDoc.CreateElement("UserGameMapInfo");
			if(got.author==null){
				got.author = ""+System.String.Empty;
			}
		    XmlAttribute xa1 = xmlDoc.CreateAttribute("id");    
  			xa1.InnerText = got.id.ToString();    
  			xe1.Attributes.Append(xa1);    
  
  			XmlAttribute xa2 = xmlDoc.CreateAttribute("mapName");    
  			xa2.InnerText = got.mapName.ToString();    
  			xe1.Attributes.Append(xa2);  
			
			XmlAttribute xa3 = xmlDoc.CreateAttribute("mapId");    
  			xa3.InnerText = got.mapId.ToString();    
  			xe1.Attributes.Append(xa3);    
  
  			XmlAttribute xa5 = xmlDoc.CreateAttribute("accountId");    
  			xa5.InnerText = got.accountId.ToString();    
  			xe1.Attributes.Append(xa5); 
			
			XmlAttribute xa4 = xmlDoc.CreateAttribute("author");    
  			xa4.InnerText = got.author.ToString();    
  			xe1.Attributes.Append(xa4);   

  			XmlAttribute xa6 = xmlDoc.CreateAttribute("rewardType");    
  			xa6.InnerText = got.rewardType.ToString();    
  			xe1.Attributes.Append(xa6);   
			
			XmlAttribute xa7 = xmlDoc.CreateAttribute("rewardNum");    
  			xa7.InnerText = got.rewardNum.ToString();    
  			xe1.Attributes.Append(xa7); 
			
			XmlAttribute xa8 = xmlDoc.CreateAttribute("demandType");    
  			xa8.InnerText = got.demandType.ToString();    
  			xe1.Attributes.Append(xa8);  
			
			XmlAttribute xa9 = xmlDoc.CreateAttribute("demandNum");    
  			xa9.InnerText = got.demandNum.ToString();    
  			xe1.Attributes.Append(xa9);   
			
			XmlAttribute xa10 = xmlDoc.CreateAttribute("lastTime");    
  			xa10.InnerText = got.lastTime.ToString();    
  			xe1.Attributes.Append(xa10);   
			
			XmlAttribute xa11 = xmlDoc.CreateAttribute("lenth");    
  			xa11.InnerText = got.lenth.ToString();    
  			xe1.Attributes.Append(xa11); 
			
			XmlAttribute xa12 = xmlDoc.CreateAttribute("width");    
  			xa12.InnerText = got.width.ToString();    
  			xe1.Attributes.Append(xa12);  
			
			XmlAttribute xa13 = xmlDoc.CreateAttribute("havemap");    
  			xa13.InnerText = got.havemap.ToString();    
  			xe1.Attributes.Append(xa13);
			
			return xe1;
	} 
	
	
	public string LoadUserMap(int mapid){
		
		string path = differentPath(mapid);
		if(exist(path)){
			return LoadFile(path);
		}
		return null;
	}
	
	public string LoadUserMap(string path){
		
		path = differentPath(path);
		if(exist(path)){
			return LoadFile(path);
		}
		return null;
	}
	
	public string differentPath(int mapid){
		return "xml/"+ mapid + "_" + AccountID + ".xml";
	}
	
	/// <summary>
	/// Inserts the account before ".xml": "20.xml" with AccountID 7 becomes xml/20_7.xml.
	/// </summary>
	public string differentPath(string mapid){
		
		mapid = mapid.Replace(".xml","_" + AccountID + ".xml");
		string path = "xml/"+ mapid ;
		return path;
	}
	
	/// <summary>
	/// Relative to persistentDataPath; returns null if the file can't be opened.
	/// </summary>
	private string LoadFile(string path){
		StreamReader sr = null;
		try{
			sr = File.OpenText(Application.persistentDataPath+"/"+path);
		}catch{
			return null;
		}		
       	string data = sr.ReadToEnd();
		sr.Close();
		return data;
	}
	
	private string LoadMap(string path){
		StreamReader sr = null;
		try{
			sr = File.OpenText(Application.streamingAssetsPath+"/"+path);
		}catch{
			return null;
		}		
       	string data = sr.ReadToEnd();
		sr.Close();
		return data;
	}
	
	public bool exist(string name){
		FileInfo fi = new FileInfo(Application.persistentDataPath+"/" + name);
		if(fi.Exists){
			return true;
		}
		return false;
	}
	
	public void WriteFile(string info,string path){
		StreamWriter sw = null;
		FileInfo t = new FileInfo(Application.persistentDataPath +"/" + path);  
		sw = t.CreateText();
		sw.Write(info);
		sw.Close();
	}
	
	private void exitFolder(){
		if(!Directory.Exists(Application.persistentDataPath +"/xml")){
			Directory.CreateDirectory(Application.persistentDataPath +"/xml");	
		}
	}
	
	/// <summary>
	/// Unlike WriteFile and exist, path is relative to the xml folder. A missing file is ignored.
	/// </summary>
	public void DeleteFile(string path){
		FileInfo t = new FileInfo(Application.persistentDataPath +"/xml/" + path);
		if(t.Exists){
			t.Delete();	
		}
	}
}
