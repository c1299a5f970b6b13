/*
 * Holds the game settings in one setup record, kept by a lazily created SetupUtil and stored as a
 * single element in setup.xml under persistentDataPath. initSetup must run before any other call,
 * since it creates the record; it loads the file when present or takes the language from
 * HRLanguageManager, then pushes difficulty and music to their managers. Each change method
 * updates one field and rewrites the whole file at once.
 */
using UnityEngine;
using System.Xml;
using System.IO;

public class SetupUtil{
	
	private static SetupUtil mInstance;
	private setup setupinfo;
	
	public SetupUtil(){
		
	}
	
	public static SetupUtil GetInstance(){
		if(mInstance == null){
			mInstance = new SetupUtil();
		}
		return mInstance;
	}
	
	public void initSetup(){
		
		setupinfo = new setup();
		if(exist()){
			loading_prop_xml("setup.xml");
		}else{
			// Without a file the language follows HRLanguageManager; any language other than these
			// two leaves the default of 0.
			if(HRLanguageManager.GetInstance().Language == HRLanguageManager.WINLANGUAGE.Chinese){
				setupinfo.language = 1;
			}
			if(HRLanguageManager.GetInstance().Language == HRLanguageManager.WINLANGUAGE.English){
				setupinfo.language = 0;
			}
		}
		// changeHard also saves, so a first run creates setup.xml here.
		changeHard (setupinfo.difficulty);
		ServerManage.difficulty = setupinfo.difficulty;
		bool is_mute = true;
		// A music value above 0 means sound on; 0 mutes.
		if(setupinfo.music>0){
			is_mute = false;
		}
		
		HRMusicManager.GetInstance().SetMusicVolume(is_mute);
	}
	
	/// <summary>
	/// Any value but 1 selects English; both branches post ResetLanguage so listeners can refresh
	/// their text.
	/// </summary>
	public void SetLanguage(){
		if(SetupUtil.GetInstance().getSetUpInfo().language == 1){
			HRLanguageManager.GetInstance().Language = HRLanguageManager.WINLANGUAGE.Chinese;
			NotificationCenter.DefaultCenter().PostNotification(null, "ResetLanguage");
		}else{
			HRLanguageManager.GetInstance().Language = HRLanguageManager.WINLANGUAGE.English;
			NotificationCenter.DefaultCenter().PostNotification(null, "ResetLanguage");
		}
	}
	
	/// <summary>
	/// Ids 1 to 4 set the matching purchase flag; any other id changes nothing but still calls
	/// reachCost and saves.
	/// </summary>
	public void BuyInfo(int id){
		if(id == 1){
			setupinfo.wares1 = 1;
		}
		if(id == 2){
			setupinfo.wares2 = 1;
		}
		if(id == 3){
			setupinfo.wares3 = 1;
		}
		if(id == 4){
			setupinfo.wares4 = 1;
		}
		AchieveCenter.GetInstance().reachCost();
		save();
	}
	
	public void changeHard(int d){
		setupinfo.difficulty = d;
		ServerManage.changedifficulty(d);
		save();
	}
	
	public void changeMusic(int d){
		setupinfo.music = d;
		bool is_mute = true;
		if(d>0){
			is_mute = false;
		}
		HRMusicManager.GetInstance().SetMusicVolume(is_mute);
		save();
	}
	
	public void changeLanguage(int d){
		setupinfo.language = d;
		save();
	}
	
	public void changeEffict(int d){
		setupinfo.efficiency = d;
		save();
	}
	
	public void SaveGold(int m){
		setupinfo.gold = m;
		save();
	}
	
	/// <summary>
	/// Returns the live record, so direct edits to it reach the file only when a later change
	/// method saves.
	/// </summary>
	public setup getSetUpInfo(){
		return setupinfo;
	}
	
	public void ClearSave(){
		ServerManage.ClearSave();
	}
	
	private void save(){
		string path = "setup.xml";
		write_prop_xml(path);
	}
	
	/// <summary>
	/// Resets the settings but the language and clears the saves for difficulties 2, 1 and 0, leaving
	/// ServerManage.difficulty at 0.
	/// </summary>
	public void ClearAllData(){
		// The new record keeps only the language; its music of 0 agrees with the mute call below.
		setupinfo = new setup { language = setupinfo.language };
		AchieveCenter.GetInstance().Clear();
		ClothUtil.GetInstance().Clear();
		HRMusicManager.GetInstance().SetMusicVolume(true);
		for(int i=2;i>-1;i--){
			ServerManage.difficulty = i;
			ServerManage.ClearSave();
		}
		save();
	}
	
	/// <summary>
	/// One plus a point for each of wares1 and wares2 bought: neither gives 1, one gives 2, both
	/// give 3.
	/// </summary>
	public int getMaxMagazine(){
		if(setupinfo.wares1 >0){
			if(setupinfo.wares2>0){
				return 3;
			}
			return 2;
		}else{
			if(setupinfo.wares2>0){
				return 2;
			}
			return 1;
		}
	}
	
	/// <summary>
	/// Gives 3 when wares2 is bought, otherwise 1; wares1 plays no part.
	/// </summary>
	public int getMaxQuiver(){
		if(setupinfo.wares2>0){
			return 3;
		}
		return 1;
	}
	
	/// <summary>
	/// When there are several child elements, the last one wins. The stored language is then
	/// applied through SetLanguage.
	/// </summary>
	private void loading_prop_xml(string path){
		// Each child replaces setupinfo, so with no children the record stays at its defaults;
		// absent attributes stay 0 and int.Parse throws on non-numeric text.
		setupinfo = new setup();
		XmlDocument xmlDoc = new XmlDocument();
		xmlDoc.XmlResolver = null;
		xmlDoc.LoadXml(LoadFile(path));
		XmlNode root = xmlDoc.SelectSingleNode("Root");
		
		if(root.Name == "Root"){
			int count = root.ChildNodes.Count;
			for(int i=0;i<count;i++){
				setup  info = new setup();
				for(int j=0;j<root.ChildNodes[i].Attributes.Count;j++){
					XmlAttribute xa = root.ChildNodes[i].Attributes[j];
					if(xa.Name == "difficulty"){
						info.difficulty = int.Parse(xa.Value.Trim());
					}else if(xa.Name == "music"){
						info.music = int.Parse(xa.Value.Trim());
					}else if(xa.Name == "efficiency"){
						info.efficiency = int.Parse(xa.Value.Trim());
					}else if(xa.Name == "gold"){
						info.gold = int.Parse(xa.Value.Trim());
					}else if(xa.Name == "wares1"){
						info.wares1 = int.Parse(xa.Value.Trim());
					}else if(xa.Name == "wares2"){
						info.wares2 = int.Parse(xa.Value.Trim());
					}else if(xa.Name == "wares3"){
						info.wares3 = int.Parse(xa.Value.Trim());
					}else if(xa.Name == "wares4"){
						info.wares4 = int.Parse(xa.Value.Trim());
					}else if(xa.Name == "language"){
						info.language = int.Parse(xa.Value.Trim());
					}
				}
				setupinfo = info;
			}
		}
		SetLanguage();
	}
	
	/// <summary>
	/// Overwrites the file with a Root holding one setup element built from the current record.
	/// </summary>
	private void write_prop_xml(string path){
		
		XmlDocument xmlDoc = new XmlDocument();  	
        XmlNode node = xmlDoc.CreateXmlDeclaration("1.0","utf-8","yes");    
  
        xmlDoc.AppendChild(node);    
  
        XmlNode root = xmlDoc.CreateElement("Root");       
  
        xmlDoc.AppendChild(root);  
	
		XmlElement xe = createSon(setupinfo,xmlDoc);
		root.AppendChild(xe);
			
		xmlDoc.Save(Application.persistentDataPath+"/"+path);
	}
	
	/// <summary>
	/// Attribute names must match those loading_prop_xml reads.
	/// </summary>
	private XmlElement createSon(setup got,XmlDocument xmlDoc){
		XmlElement xe1 = xmlDoc.CreateElement("setup");
		
		    XmlAttribute xa1 = xmlDoc.CreateAttribute("difficulty");    
  			xa1.InnerText = got.difficulty.ToString();    
  			xe1.Attributes.Append(xa1);    
  
  			XmlAttribute xa2 = xmlDoc.CreateAttribute("music");    
  			xa2.InnerText = got.music.ToString();    
  			xe1.Attributes.Append(xa2);  
			
			XmlAttribute xa3 = xmlDoc.CreateAttribute("efficiency");    
  			xa3.InnerText = got.efficiency.ToString();    
  			xe1.Attributes.Append(xa3);    
  
  			XmlAttribute xa4 = xmlDoc.CreateAttribute("gold");    
  			xa4.InnerText = got.gold.ToString();    
  			xe1.Attributes.Append(xa4); 
			
			XmlAttribute xa5 = xmlDoc.CreateAttribute("wares1");    
  			xa5.InnerText = got.wares1.ToString();    
  			xe1.Attributes.Append(xa5);   
			
  			XmlAttribute xa6 = xmlDoc.CreateAttribute("wares2");    
  			xa6.InnerText = got.wares2.ToString();    
  			xe1.Attributes.Append(xa6);   
			
			XmlAttribute xa7 = xmlDoc.CreateAttribute("wares3");    
  			xa7.InnerText = got.wares3.ToString();    
  			xe1.Attributes.Append(xa7); 
			
			XmlAttribute xa8 = xmlDoc.CreateAttribute("wares4");    
  			xa8.InnerText = got.wares4.ToString();    
  			xe1.Attributes.Append(xa8);  
			
			XmlAttribute xa9 = xmlDoc.CreateAttribute("language");    
  			xa9.InnerText = got.language.ToString();    
  			xe1.Attributes.Append(xa9);   
			
			return xe1;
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
	
	public bool exist(){
		string name ="setup.xml";
		FileInfo fi = new FileInfo(Application.persistentDataPath+"/" + name);
		if(fi.Exists){
			return true;
		}
		return false;
	}
}

/// <summary>
/// Plain settings record where every field starts at 0. A language of 1 means Chinese and any other
/// value English, music above 0 means sound on, and a wares flag above 0 means that item was
/// bought.
/// </summary>
public class setup{
	public int difficulty;
	public int music;
	public int efficiency;
	public int gold;
	public int wares1;
	public int wares2;
	public int wares3;
	public int wares4;
	public int language;
	public setup(){
		
	}
}
