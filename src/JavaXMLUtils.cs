/*
 * Keeps the player's save and the unequipped item inventory on disk as XML files under Unity's
 * persistent data path, with one file of each kind per difficulty taken from
 * ServerManage.difficulty. PlayerUtil loads a player record, or creates and saves a fresh one,
 * writes it back and copies it. PropUtil holds the inventory in a dictionary keyed by item ID,
 * moves items between that dictionary and the player's weapon slot (propA) and armor slot (propD),
 * and writes the dictionary out. Both work on the shared ServerManage.play and ServerManage.play0
 * records and store gold through SetupUtil, whose value wins over the gold in the player file on
 * load. Each class is a lazily created singleton reached through GetInstance.
 */
using System.Xml;
using System.IO;
using System;
using UnityEngine;
using System.Collections.Generic;


public class PlayerUtil
{
    /// <summary>
    /// Shared instance, created on first GetInstance call; the public constructor does not stop
    /// other instances from being made.
    /// </summary>
    private static PlayerUtil mInstance = null;

    public PlayerUtil()
    {

    }

    public static PlayerUtil GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new PlayerUtil();
        }
        return mInstance;
    }

    /// <summary>
    /// Returns the saved player for the current difficulty, or builds a starting player when
    /// player{difficulty}.xml is missing; initPlayer also writes that file, so later calls take the
    /// loading branch.
    /// </summary>
    public ChapterManage.player load_player()
    {
        int x = ServerManage.difficulty;
        if (!PlayerUtil.GetInstance().exist())
        {
            return initPlayer();
        }
        return loading_Player_xml ("player" + x + ".xml");
    }
    /// <summary>
    /// Overwrites player{difficulty}.xml with the whole record and also stores its gold through
    /// SetupUtil.
    /// </summary>
    public void write_player(ChapterManage.player p)
    {
        int x = ServerManage.difficulty;
        create_Player_xml(p, "player" + x + ".xml");
    }

    /// <summary>
    /// Sets current and maximum blood on both play and play0 from the difficulty: 0 gives 3, 1
    /// gives 2, 2 gives 1; any other value leaves them unchanged. The same mapping is repeated in
    /// initPlayer.
    /// </summary>
    public void differentPlay()
    {
        int x = ServerManage.difficulty;

        if (x == 0) {
            ServerManage.play.role.NowBlood = 3;
			ServerManage.play.role.FullBlood = 3;
            ServerManage.play0.role.NowBlood = 3;
            ServerManage.play0.role.FullBlood = 3;
        }
        if (x == 1) {
            ServerManage.play.role.NowBlood = 2;
			ServerManage.play.role.FullBlood = 2;
            ServerManage.play0.role.NowBlood = 2;
            ServerManage.play0.role.FullBlood = 2;
        }
        if (x == 2) {
            ServerManage.play.role.NowBlood = 1;
            ServerManage.play.role.FullBlood = 1;
            ServerManage.play0.role.NowBlood = 1;
            ServerManage.play0.role.FullBlood = 1;
        }
    }

    /// <summary>
    /// Flattens the player into one "Player" element with one attribute per field.
    /// loading_Player_xml matches these attribute names exactly, so renaming one here loses that
    /// value on the next load.
    /// </summary>
    private XmlElement createSon(ChapterManage.player got, XmlDocument xmlDoc)
    {
        XmlElement xmlItems = xmlDoc.CreateElement("Player");

        XmlAttribute xmlAttribute = xmlDoc.CreateAttribute("ID");
        xmlAttribute.InnerText = got.ID.ToString();
        xmlItems.Attributes.Append(xmlAttribute);

        XmlAttribute xmlAttribute1 = xmlDoc.CreateAttribute("roleID");
        xmlAttribute1.InnerText = got.roleID.ToString();
        xmlItems.Attributes.Append(xmlAttribute1);

        XmlAttribute xmlAttribute2 = xmlDoc.CreateAttribute("name");
        xmlAttribute2.InnerText =  got.name;
        xmlItems.Attributes.Append(xmlAttribute2);

        XmlAttribute xmlAttribute3 = xmlDoc.CreateAttribute("gold");
        xmlAttribute3.InnerText = got.gold.ToString() ;
        xmlItems.Attributes.Append(xmlAttribute3);

        XmlAttribute xmlAttribute4 = xmlDoc.CreateAttribute("diamond");
        xmlAttribute4.InnerText = got.diamond.ToString();
        xmlItems.Attributes.Append(xmlAttribute4);

        XmlAttribute xmlAttribute5 = xmlDoc.CreateAttribute("magazine");
        xmlAttribute5.InnerText = got.magazine.ToString();
        xmlItems.Attributes.Append(xmlAttribute5);

        XmlAttribute xmlAttribute6 = xmlDoc.CreateAttribute("quiver");
        xmlAttribute6.InnerText = got.quiver.ToString();
        xmlItems.Attributes.Append(xmlAttribute6);

        XmlAttribute xmlAttribute7 = xmlDoc.CreateAttribute("chapterId");
        xmlAttribute7.InnerText = got.chapterId.ToString();
        xmlItems.Attributes.Append(xmlAttribute7);

        // "postion_X" and "postion_Y" are written as spelled because the loader looks for the same
        // spelling.
        XmlAttribute xmlAttribute8 = xmlDoc.CreateAttribute("postion_X");
        xmlAttribute8.InnerText=  got.postion_X.ToString();
        xmlItems.Attributes.Append(xmlAttribute8);

        XmlAttribute xmlAttribute9 = xmlDoc.CreateAttribute("postion_Y");
        xmlAttribute9.InnerText = got.postion_Y.ToString();
        xmlItems.Attributes.Append(xmlAttribute9);

        // The weapon and armor slots are stored as three attributes each: suffix 1 is ID, 2 is
        // modelID, 3 is vlaue.
        XmlAttribute xmlAttribute10 = xmlDoc.CreateAttribute("propA1");
        xmlAttribute10.InnerText = got.propA.ID.ToString();
        xmlItems.Attributes.Append(xmlAttribute10);

        XmlAttribute xmlAttribute11 = xmlDoc.CreateAttribute("propA2");
        xmlAttribute11.InnerText = got.propA.modelID.ToString();
        xmlItems.Attributes.Append(xmlAttribute11);

        XmlAttribute xmlAttribute12 = xmlDoc.CreateAttribute("propA3");
        xmlAttribute12.InnerText = got.propA.vlaue.ToString();
        xmlItems.Attributes.Append(xmlAttribute12);
        

        XmlAttribute xmlAttribute13 = xmlDoc.CreateAttribute("propD1");
        xmlAttribute13.InnerText = got.propD.ID.ToString();
        xmlItems.Attributes.Append(xmlAttribute13);

        XmlAttribute xmlAttribute14 = xmlDoc.CreateAttribute("propD2");
        xmlAttribute14.InnerText = got.propD.modelID.ToString();
        xmlItems.Attributes.Append(xmlAttribute14);

        XmlAttribute xmlAttribute15 = xmlDoc.CreateAttribute("propD3");
        xmlAttribute15.InnerText = got.propD.vlaue.ToString();
        xmlItems.Attributes.Append(xmlAttribute15);

        // The blood and defence attributes are appended after roleID on purpose: the loader
        // replaces the whole role when it reaches roleID, so these later attributes must come
        // after it to restore the saved values.
        XmlAttribute xmlAttribute16= xmlDoc.CreateAttribute("NowBlood");
        xmlAttribute16.InnerText = got.role.NowBlood.ToString();
        xmlItems.Attributes.Append(xmlAttribute16);

        XmlAttribute xmlAttribute17 = xmlDoc.CreateAttribute("FullBlood");
        xmlAttribute17.InnerText = got.role.FullBlood.ToString(); ;
        xmlItems.Attributes.Append(xmlAttribute17);

        XmlAttribute xmlAttribute18 = xmlDoc.CreateAttribute("Defence");
        xmlAttribute18.InnerText = got.role.Defence.ToString();
        xmlItems.Attributes.Append(xmlAttribute18);

        return xmlItems;
    }
    /// <summary>
    /// Builds one "Teleport" child holding a single tid attribute; create_Player_xml nests one per
    /// entry of the player's teleport list.
    /// </summary>
    private XmlElement Creategrandson(int tid, XmlDocument xmlDoc)
    {
        XmlElement xmlItem = xmlDoc.CreateElement("Teleport");
        XmlAttribute xmlAttribute = xmlDoc.CreateAttribute("tid");
        xmlAttribute.InnerText = tid.ToString();
        xmlItem.Attributes.Append(xmlAttribute);
        return xmlItem;
    }

    /// <summary>
    /// Reads only the first child of Root as the player and matches attributes by name, so unknown
    /// attributes are ignored and missing ones keep the new player's defaults.
    /// </summary>
    private ChapterManage.player loading_Player_xml(string path)
    {
        ChapterManage.player pp = new ChapterManage.player();
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(LoadFile(path));
        XmlNode xmlNode = xmlDoc.SelectSingleNode("Root");
        if (xmlNode.Name == "Root")
        {
            for (int i = 0; i < xmlNode.ChildNodes[0].Attributes.Count; i++)
            {
                XmlAttribute xmlAttribute = xmlNode.ChildNodes[0].Attributes[i];
                {
                    if (xmlAttribute.Name == "ID")
                    {
                        pp.ID = int.Parse(xmlAttribute.Value.Trim());
                    }
                    else if (xmlAttribute.Name == "roleID")
                    {
                        pp.roleID = int.Parse(xmlAttribute.Value.Trim());

                        // Swaps in the role template for this roleID from Role_XML. Any NowBlood,
                        // FullBlood or Defence parsed before this point would be lost, which is
                        // why the writer puts them after roleID.
                        pp = playrole(pp);
                    }
                    else if (xmlAttribute.Name == "name")
                    {
                        pp.name = xmlAttribute.Value.Trim();
                    }
                    else if (xmlAttribute.Name == "gold")
                    {
                        pp.gold = int.Parse(xmlAttribute.Value.Trim()); ;
                    }
                    else if (xmlAttribute.Name == "diamond")
                    {
                        pp.diamond = int.Parse(xmlAttribute.Value.Trim()); ;
                    }
                    else if (xmlAttribute.Name == "magazine")
                    {
                        pp.magazine = int.Parse(xmlAttribute.Value.Trim()); ;
                    }
                    else if (xmlAttribute.Name == "quiver")
                    {
                        pp.quiver = int.Parse(xmlAttribute.Value.Trim()); ;
                    }
                    else if (xmlAttribute.Name == "chapterId")
                    {
                        pp.chapterId = int.Parse(xmlAttribute.Value.Trim());
                    }
                    else if (xmlAttribute.Name == "postion_X")
                    {
                        pp.postion_X = float.Parse(xmlAttribute.Value.Trim());
                    }
                    else if (xmlAttribute.Name == "postion_Y")
                    {
                        pp.postion_Y = float.Parse(xmlAttribute.Value.Trim());
                    }
                    else if (xmlAttribute.Name == "propA1")
                    {
                        pp.propA.ID = int.Parse(xmlAttribute.Value.Trim());
                    }
                    else if (xmlAttribute.Name == "propA2")
                    {
                        pp.propA.modelID = int.Parse(xmlAttribute.Value.Trim()); ;
                    }
                    else if (xmlAttribute.Name == "propA3")
                    {
                        pp.propA.vlaue = int.Parse(xmlAttribute.Value.Trim()); ;
                    }
                    else if (xmlAttribute.Name == "propD1")
                    {
                        pp.propD.ID = int.Parse(xmlAttribute.Value.Trim());
                    }
                    else if (xmlAttribute.Name == "propD2")
                    {
                        pp.propD.modelID = int.Parse(xmlAttribute.Value.Trim()); ;
                    }
                    else if (xmlAttribute.Name == "propD3")
                    {
                        pp.propD.vlaue = int.Parse(xmlAttribute.Value.Trim()); ;
                    }
                    else if (xmlAttribute.Name == "NowBlood")
                    {
                        pp.role.NowBlood = int.Parse(xmlAttribute.Value.Trim()); ;
                    }
                    else if (xmlAttribute.Name == "FullBlood")
                    {
                        pp.role.FullBlood = int.Parse(xmlAttribute.Value.Trim());
                    }
                    else if (xmlAttribute.Name == "Defence")
                    {
                        pp.role.Defence = int.Parse(xmlAttribute.Value.Trim());
                    }
                }
            }
            // Teleport children are read in file order, and each must have tid as its first
            // attribute; otherwise it is skipped.
            XmlNodeList nodeList = xmlNode.ChildNodes[0].SelectNodes("Teleport");
            for (int i = 0; i < nodeList.Count; i++)
            {
                XmlNode xmlNode1 = nodeList.Item(i);
                XmlAttribute xmlAttribute1 = xmlNode1.Attributes[0];
                if (xmlAttribute1.Name == "tid")
                {
                    int tid = int.Parse(xmlAttribute1.Value.Trim());
                    pp.teleport.Add(tid);
                }
            }
        }
        // Gold read from the file is replaced here by the value kept in SetupUtil, so SetupUtil's
        // gold is the one the game uses.
        pp.gold = SetupUtil.GetInstance().getSetUpInfo().gold;
        return pp;
    }
    /// <summary>
    /// Builds a fresh document each time: declaration, a Root element, then one Player element with
    /// its Teleport children. Saving replaces the file at the same path.
    /// </summary>
    private void create_Player_xml(ChapterManage.player player, string path)
    {
        XmlDocument xmlDoc = new XmlDocument();
        XmlNode xmlNode = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", "yes");//xml头
        xmlDoc.AppendChild(xmlNode);
        XmlNode xmlRoot = xmlDoc.CreateElement("Root");
        xmlDoc.AppendChild(xmlRoot);
        XmlElement xmlItem = createSon(player, xmlDoc);
        // With an empty teleport list the Player element is written without children, and the
        // loader then yields an empty list.
        if (player.teleport.Count > 0)
        {
            for (int i = 0; i < player.teleport.Count; i++)
            {
                XmlElement xmlItem1 = Creategrandson(player.teleport[i], xmlDoc);
                xmlItem.AppendChild(xmlItem1);
            }
        }
        xmlRoot.AppendChild(xmlItem);
        xmlDoc.Save(Application.persistentDataPath + "/" + path);
        // Mirrors gold into SetupUtil so it agrees with what loading_Player_xml will read back.
        SetupUtil.GetInstance().SaveGold(player.gold);
    }

    /// <summary>
    /// Replaces the player's role with the entry for p.roleID; the dictionary indexer throws if
    /// that ID is not in Role_XML.
    /// </summary>
    private ChapterManage.player playrole(ChapterManage.player p) {
        p.role=PublicXml.XMLUtil.GetInstance().Role_XML[p.roleID];
        return p;
    }
    /// <summary>
    /// Returns the file text, or null when the file cannot be opened; the path is relative to
    /// Application.persistentDataPath.
    /// </summary>
    private string LoadFile(string path)
    {
        StreamReader sr = null;
        try { sr = File.OpenText(Application.persistentDataPath + "/" + path); }
        catch { return null; }
        string data = sr.ReadToEnd();
        sr.Close();
        return data;
    }
    /// <summary>
    /// Checks only for the player file of the current difficulty, so each difficulty has its own
    /// independent save.
    /// </summary>
    public bool exist()
    {
        int x = ServerManage.difficulty;
        FileInfo info = new FileInfo(Application.persistentDataPath + "/player" + x + ".xml");
        if (info.Exists)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Builds a second player record field by field. The role goes through CloneRole and the two
    /// slots get their fields copied, but teleport is assigned by reference, so both records share
    /// one list and a teleport added to either shows in both.
    /// </summary>
    public ChapterManage.player CopyPlay(ChapterManage.player play) {
        ChapterManage.player p = new ChapterManage.player();
        p.chapterId = play.chapterId;
        p.diamond = play.diamond;
        p.gold = play.gold;
        p.ID = play.ID;
        p.name = play.name;
        p.postion_X = play.postion_X;
        p.postion_Y = play.postion_Y;
        p.propA.ID = play.propA.ID;
        p.propA.modelID = play.propA.modelID;
        p.propA.vlaue = play.propA.vlaue;
        p.propD.ID = play.propD.ID;
        p.propD.modelID = play.propD.modelID;
        p.propD.vlaue = play.propD.vlaue;
        p.role = ChapterManage.GetInstance().CloneRole(play.role);
        p.roleID = play.roleID;
        p.teleport = play.teleport;
        p.magazine = play.magazine;
        p.quiver = play.quiver;
        return p;
    }

    /// <summary>
    /// Starting player: ID -1, role 100, base weapon model 3000 at full durability from Weapon_XML,
    /// an empty armor slot (ID, modelID and vlaue all 0), and a fixed start position.
    /// </summary>
    public ChapterManage.player initPlayer() {
        ChapterManage.player p = new ChapterManage.player();
        p.ID = -1;
        p.roleID = 100;
        p.role= PublicXml.XMLUtil.GetInstance().Role_XML[p.roleID];
        p.gold = 0;
        p.propA.ID = 0;
        p.propA.modelID = 3000;
        p.propA.vlaue = PublicXml.XMLUtil.GetInstance().Weapon_XML[p.propA.modelID].durable;
        p.propD.ID = 0;
        p.propD.modelID = 0;
        p.propD.vlaue = 0;
        p.chapterId = 11130;//起始关卡id 
        p.postion_X = -2400.8f;
        p.postion_Y = 0f;
        int x = ServerManage.difficulty;

        // Blood is set from difficulty after the role template is assigned, so it overrides the
        // template's values.
        if (x == 0)
        {
            p.role.NowBlood = 3;
            p.role.FullBlood = 3;
        }
        if (x == 1)
        {
            p.role.NowBlood = 2;
            p.role.FullBlood = 2;
        }
        if (x == 2)
        {
            p.role.NowBlood = 1;
            p.role.FullBlood = 1;
        }
        // Saving here creates player{difficulty}.xml, so exist() returns true from now on.
        write_player(p);
        return p;
    }
}
public class PropUtil
{
    /// <summary>
    /// The first GetInstance call also runs init, which loads the inventory file for the difficulty
    /// current at that moment.
    /// </summary>
    private static PropUtil mInstance = null;
    /// <summary>
    /// Last item ID handed out; getPropID increments it before returning it.
    /// </summary>
    private int propID = 1;
    /// <summary>
    /// Unequipped items keyed by their instance ID. Equipped items live in ServerManage.play and
    /// are kept out of this dictionary.
    /// </summary>
    private Dictionary<int, prop> prop_XML = new Dictionary<int, prop>();

    public Dictionary<int, prop> temporary_prop = new Dictionary<int, prop>();

    public PropUtil()
    {

    }
    public static PropUtil GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new PropUtil();
            mInstance.init();
        }
        return mInstance;
    }
    /// <summary>
    /// Hands out the next item ID. After init the counter is the highest stored key plus 1, so with
    /// keys {2, 5} the counter is 6 and the first call returns 7; with no file it is 1, so the
    /// first call returns 2.
    /// </summary>
    public int getPropID() {
        propID++;
        return propID;
    }
    /// <summary>
    /// Dictionary.Add throws if an item with the same ID is already held.
    /// </summary>
    public void addProp(prop p) {
        prop_XML.Add(p.ID, p);
    }
    /// <summary>
    /// Removes by ID only; an ID that is not present is ignored.
    /// </summary>
    public void delProp(prop p)
    {
        prop_XML.Remove(p.ID);
    }
    /// <summary>
    /// Changes to the inventory stay in memory until this writes prop{difficulty}.xml.
    /// </summary>
    public void SaveProp()
    {
        int x = ServerManage.difficulty;

        write_prop_xml("prop" + x + ".xml");
    }
    /// <summary>
    /// Adds m (negative to spend) to the gold held by SetupUtil rather than to play.gold, then
    /// copies the result into play and play0 and saves it. With stored gold 50 and m = -20, both
    /// records get 30 and AchieveCenter is told 20 was spent. Screens are told to refresh through
    /// the "loadGoldAndDemon" notification.
    /// </summary>
    public void changeGold(int m) 
    {
        int gold = SetupUtil.GetInstance().getSetUpInfo().gold + m;
        ServerManage.play.gold = gold;
        ServerManage.play0.gold = gold;
        SetupUtil.GetInstance().SaveGold(gold);
        if (m < 0)
        {
            AchieveCenter.GetInstance().costGold(-m);
        }
        NotificationCenter.DefaultCenter().PostNotification(null, "loadGoldAndDemon");
    }

    /// <summary>
    /// Updates diamonds on both records but saves only play; play0 is not replaced here.
    /// </summary>
    public void changeDiamond(int m)
    {
        ServerManage.play.diamond = ServerManage.play.diamond + m;
        ServerManage.play0.diamond = ServerManage.play0.diamond + m;
        PlayerUtil.GetInstance().write_player(ServerManage.play);
    }

    /// <summary>
    /// Adds magazines, records the position passed in, saves the player, then replaces play0 with a
    /// copy so it matches what was just written.
    /// </summary>
    public void addmagazine(int m, UnityEngine.Vector2 pos)
    {
        ServerManage.play.magazine =ServerManage.play.magazine+ m;
        ServerManage.play.postion_X = pos.x;
        ServerManage.play.postion_Y = pos.y;
        PlayerUtil.GetInstance().write_player(ServerManage.play);
        ServerManage.play0 = PlayerUtil.GetInstance().CopyPlay(ServerManage.play);
    }
    /// <summary>
    /// Equips p as armor only when the current armor's vlaue is 0 or less; returns false and leaves
    /// the slot alone otherwise.
    /// </summary>
    public bool setPropToPlayer(prop p) {
        if (ServerManage.play.propD.vlaue > 0) {
            return false;
        }
        ServerManage.play.propD = p;
        return true;
    }
    /// <summary>
    /// Same flow as addmagazine, for quivers.
    /// </summary>
    public void addquiver(int m, UnityEngine.Vector2 pos)
    {
        ServerManage.play.quiver =ServerManage.play.quiver + m;
        ServerManage.play.postion_X = pos.x;
        ServerManage.play.postion_Y = pos.y;
        PlayerUtil.GetInstance().write_player(ServerManage.play);
        ServerManage.play0 = PlayerUtil.GetInstance().CopyPlay(ServerManage.play);
    }

    /// <summary>
    /// Reloads the equipped weapon from spare stock: model 3004 uses a magazine and model 3010 uses
    /// a quiver. Returns false when a reload happened and true when none was possible, either
    /// because of another model or no stock left.
    /// </summary>
    public bool FillWeapoon()
    {
        if (ServerManage.play.propA.modelID == 3004 && ServerManage.play.magazine > 0)
        {
            ServerManage.play.magazine--;
            filldur(3004);
            AchieveCenter.GetInstance().costWeapon(2);
            return false;
        }
        if (ServerManage.play.propA.modelID == 3010 && ServerManage.play.quiver > 0)
        {
            ServerManage.play.quiver--;
            filldur(3010);
            AchieveCenter.GetInstance().costWeapon(1);
            return false;
        }
        return true;
    }
    /// <summary>
    /// Resets the weapon's vlaue to the durable value of model d and posts "UpdataRole"; nothing
    /// happens if d is not in Weapon_XML.
    /// </summary>
    private void filldur(int d) {
        if (PublicXml.XMLUtil.GetInstance().Weapon_XML.ContainsKey(d))
        {
            ServerManage.play.propA.vlaue = PublicXml.XMLUtil.GetInstance().GetWeaponByID(d).durable;
            NotificationCenter.DefaultCenter().PostNotification(null, "UpdataRole");
        }
    }
    /// <summary>
    /// Equips p from the inventory and puts the displaced item back. A displaced weapon is kept
    /// only if its model ID is above 3000, so the base weapon 3000 is dropped; a displaced armor is
    /// kept only if its ID is above 0, so the empty slot is never stored.
    /// </summary>
    public void changeProptoPlayer(prop p) {
        prop_XML.Remove(p.ID);
        // Any model ID missing from Armor_XML counts as a weapon and goes to the weapon slot.
        if (isWeapon(p.modelID))
        {
            prop p1 = ServerManage.play.propA;
            if (p1.modelID > 3000)
            {
                addProp(p1);
            }
            ServerManage.play.propA = p;
        }
        else 
        {
            prop p1 = ServerManage.play.propD;
            if (p1.ID > 0) {
                addProp(p1);
            }
            ServerManage.play.propD = p;
        }
    }

    /// <summary>
    /// Unequips p into the inventory and resets the slot: the weapon slot goes back to base model
    /// 3000 at full durability, and the armor slot to all zeros.
    /// </summary>
    public void changeProptoBG(prop p)
    {
        prop_XML.Remove(p.ID);
        // A copy is stored instead of p because p can be the very object in the slot, and the
        // reset below changes that object's fields in place; storing p would leave a reset item in
        // the inventory.
        prop bg = new prop();
        bg.ID = p.ID;
        bg.modelID = p.modelID;
        bg.vlaue = p.vlaue;

        if (isWeapon(bg.modelID))
        {
            if (bg.modelID > 3000)
            {
                addProp(bg);
            }
            ServerManage.play.propA.ID = 0;
            ServerManage.play.propA.modelID = 3000;
            ServerManage.play.propA.vlaue = PublicXml.XMLUtil.GetInstance().Weapon_XML[ServerManage.play.propA.modelID].durable;
        }
        else
        {
            if (bg.ID> 0)
            {
                addProp(bg);
            }
            ServerManage.play.propD.ID = 0;
            ServerManage.play.propD.modelID = 0;
            ServerManage.play.propD.vlaue = 0;
        }
    }

    /// <summary>
    /// Returns the live dictionary, so changes made through it act on the inventory directly.
    /// </summary>
    public Dictionary<int, prop> getProp() {
        return prop_XML;
    }

    /// <summary>
    /// Reloads the inventory for the current difficulty and sets the ID counter past the highest
    /// stored key. With no file the inventory stays empty and the counter is 1.
    /// </summary>
    public void init() 
    {

        int x = ServerManage.difficulty;
        prop_XML.Clear();
        propID = 1;
        if (exist())
        {
            loading_prop_xml("prop" + x + ".xml");
            propID = getMax()+1;
        }
    }

    /// <summary>
    /// Empties the inventory in memory. The file is overwritten with an empty Root and the counter
    /// reset only when the file already exists; otherwise propID keeps its value.
    /// </summary>
    public void ClearProp() {
        int x = ServerManage.difficulty;
        prop_XML.Clear();
        if (exist())
        {
            write_prop_xml("prop" + x + ".xml");
            propID = 1;
        }
    }
    /// <summary>
    /// Highest item ID in the inventory, or 0 when it is empty; for keys {4, 9, 2} the sorted list
    /// ends in 9.
    /// </summary>
    private int getMax() {
        if (prop_XML.Count<1)
        {
            return 0;
        }
        List<int> list = new List<int>();
        foreach (int key in prop_XML.Keys)
        {
            list.Add(key);
        }
        list.Sort();
        return  list[list.Count - 1];
    }

    /// <summary>
    /// Reports false only for model IDs present in Armor_XML, so unknown IDs are reported as
    /// weapons.
    /// </summary>
    public bool isWeapon(int id) {
        if (PublicXml.XMLUtil.GetInstance().Armor_XML.ContainsKey(id))
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns null instead of throwing when the ID is not in Weapon_XML.
    /// </summary>
    public PublicXml.Weapon getWeapon(int id) {
        if (PublicXml.XMLUtil.GetInstance().Weapon_XML.ContainsKey(id))
        {
            return PublicXml.XMLUtil.GetInstance().GetWeaponByID(id);
        }
        return null;
    }
    /// <summary>
    /// Returns null instead of throwing when the ID is not in Armor_XML.
    /// </summary>
    public PublicXml.Armor getArmor(int id)
    {
        if (PublicXml.XMLUtil.GetInstance().Armor_XML.ContainsKey(id))
        {
            return PublicXml.XMLUtil.GetInstance().Armor_XML[id];
        }
        return null;
    }
   
    /// <summary>
    /// Each child of Root becomes one item. Attributes that are missing leave the field at 0, and
    /// two children with the same ID make Dictionary.Add throw.
    /// </summary>
    private void loading_prop_xml(string path)
    {
        prop_XML.Clear();
        XmlDocument xmlDoc = new XmlDocument();
        xmlDoc.LoadXml(LoadFile(path));
        XmlNode xmlNode = xmlDoc.SelectSingleNode("Root");
        if (xmlNode.Name == "Root")
        {
            int count = xmlNode.ChildNodes.Count;
            for (int i = 0; i < count; i++)
            {
                prop p = new prop();
                for (int j = 0; j < xmlNode.ChildNodes[i].Attributes.Count; j++)
                {
                    XmlAttribute xmlAttribute = xmlNode.ChildNodes[i].Attributes[j];
                    {
                        if (xmlAttribute.Name == "ID")
                        {
                            p.ID = int.Parse(xmlAttribute.Value.Trim());
                        }
                        else if (xmlAttribute.Name == "modelID")
                        {
                            p.modelID = int.Parse(xmlAttribute.Value.Trim());
                        }
                        else if (xmlAttribute.Name == "vlaue")
                        {
                            p.vlaue = int.Parse(xmlAttribute.Value.Trim()); ;
                        }
                    }
                }
                prop_XML.Add(p.ID, p);
            }
        }
    }
    /// <summary>
    /// Writes every inventory item as a "prop" element under Root, in dictionary enumeration order,
    /// replacing the file. An empty inventory gives an empty Root.
    /// </summary>
    private void write_prop_xml(string path)
    {
        XmlDocument xmlDoc = new XmlDocument();
        XmlNode xmlNode = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", "yes");//xml头
        xmlDoc.AppendChild(xmlNode);
        XmlNode xmlRoot = xmlDoc.CreateElement("Root");
        xmlDoc.AppendChild(xmlRoot);
        foreach (prop got in prop_XML.Values)
        {
            XmlElement xmlItem = createSon(got, xmlDoc);
            xmlRoot.AppendChild(xmlItem);
        }
        xmlDoc.Save(Application.persistentDataPath + "/" + path);
    }
    /// <summary>
    /// The attribute names here, including "vlaue", must match the names loading_prop_xml looks
    /// for.
    /// </summary>
    private XmlElement createSon(prop got, XmlDocument xmlDoc)
    {
        XmlElement xmlItems = xmlDoc.CreateElement("prop");
        XmlAttribute xmlAttribute = xmlDoc.CreateAttribute("ID");
        xmlAttribute.InnerText = got.ID.ToString();
        xmlItems.Attributes.Append(xmlAttribute);
        XmlAttribute xmlAttribute1 = xmlDoc.CreateAttribute("modelID");
        xmlAttribute1.InnerText = got.modelID.ToString();
        xmlItems.Attributes.Append(xmlAttribute1);
        XmlAttribute xmlAttribute2 = xmlDoc.CreateAttribute("vlaue");
        xmlAttribute2.InnerText = got.vlaue.ToString();
        xmlItems.Attributes.Append(xmlAttribute2);

        return xmlItems;
    }
    
    /// <summary>
    /// Same as PlayerUtil.LoadFile: returns null when the file cannot be opened.
    /// </summary>
    private string LoadFile(string path)
    {
        StreamReader sr = null;
        try { sr = File.OpenText(Application.persistentDataPath + "/" + path); }
        catch { return null; }
        string data = sr.ReadToEnd();
        sr.Close();
        return data;
    }
    /// <summary>
    /// Checks for the inventory file of the current difficulty.
    /// </summary>
    public bool exist()
    {
        int x = ServerManage.difficulty;
        FileInfo info = new FileInfo(Application.persistentDataPath + "/prop"+ x +".xml");
        if (info.Exists)
        {
            return true;
        }
        return false;
    }
 

}
/// <summary>
/// One item: ID is the instance key used by the inventory (0 marks an empty armor slot), modelID
/// picks the Weapon_XML or Armor_XML entry, and vlaue holds durability for weapons.
/// </summary>
public class prop {
    public int ID;
    public int modelID;
    public int vlaue;
}
