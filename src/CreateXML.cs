/*
 * Turns editor content into XML files: either a map built from scene objects, or a chapter built
 * from monsters with their routes, plus optional triggers and controls. Each public method fills
 * the shared xmlDoc with a declaration, a Root element and one Map or Chapter element built by the
 * private helpers. It then makes sure the xml folder under persistentDataPath exists and saves. A
 * positive SelfMapUtil AccountID selects name_id.xml under persistentDataPath, and any other value
 * selects name.xml under streamingAssetsPath. The three-argument chapter overload always saves
 * name.xml under persistentDataPath.
 */
using System;
using System.IO;
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
public class CreateXML
{

    /// <summary>
    /// This document is never cleared. A second export on the same instance would append another
    /// declaration and Root, and XmlDocument refuses that with an exception, so each file needs a
    /// new CreateXML.
    /// </summary>
    private XmlDocument xmlDoc = new XmlDocument();

    public CreateXML()
    {

    }


    /// <summary>
    /// Writes the map with no map name and a start position of 0,0.
    /// </summary>
    public void create_Map_xml(List<GameObject> list,string name)
    {
        create_Map_xml(list, name, string.Empty, new Vector2(0F, 0F));
    }
    public void create_Map_xml(List<GameObject> list, string name, string MapName, Vector2 StartPos)
    {
        XmlNode dec = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", "yes");
        xmlDoc.AppendChild(dec);

        XmlNode root = xmlDoc.CreateElement("Root");
        xmlDoc.AppendChild(root);

        XmlElement Map = this.createMap(name, MapName,StartPos);
        // A null list still produces a Map element with its attributes but no children.
        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {   

                GameObject obj = list[i];
                string name1 = obj.name;

                // The prefixes are checked in order and the first match builds the element. An
                // object whose name starts with none of Ground, Wall or Matter keeps this
                // placeholder and is written as a bare son element.
                XmlElement son = xmlDoc.CreateElement("son");
                if (name1.StartsWith("Ground"))
                {
                    son = this.createGround(obj);
                }
                else if (name1.StartsWith("Wall"))
                {
                    son = this.createWall(obj);
                }
                else if (name1.StartsWith("Matter"))
                {
                    son = this.createMatter(obj);
                }
                // Children are appended in list order, so the file keeps the order of the list.
                Map.AppendChild(son);
            }
        }
        root.AppendChild(Map);
        // Only the persistentDataPath folder is created here, which is the folder the account
        // branch saves into.
        WriteFile();
        int AccountID = SelfMapUtil.GetInstance().AccountID;
        // For example, name m1 with AccountID 42 saves to persistentDataPath/xml/m1_42.xml, while
        // an id of 0 or below saves to streamingAssetsPath/xml/m1.xml.
        if (AccountID > 0)
        {
            xmlDoc.Save(Application.persistentDataPath + "/xml/" + name+ "_"+AccountID + ".xml");
        }
        else
        {
            xmlDoc.Save(Application.streamingAssetsPath + "/xml/" + name + ".xml");
        }
        
    }

    /// <summary>
    /// Creates persistentDataPath/xml when it is missing; if it exists, nothing changes and files
    /// already in it are left alone.
    /// </summary>
    private void WriteFile()
    {
        if (!Directory.Exists(Application.persistentDataPath + "/xml"))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/xml");
        }
    }

    /// <summary>
    /// Chapter export without triggers or controls. Unlike the other exports, it does not read
    /// AccountID and always saves name.xml under persistentDataPath.
    /// </summary>
    public void create_Chapter_xml(List<ChapterManage.monster> list, string name,string mapId)
    {
        XmlNode dec = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", "yes");
        xmlDoc.AppendChild(dec);

        XmlNode root = xmlDoc.CreateElement("Root");
        xmlDoc.AppendChild(root);

        XmlElement chapter = this.createChapter(name,mapId);
        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                ChapterManage.monster x = list[i];

                XmlElement mon = this.createMonster(x,name+i);
                // Each route point becomes a Routelist child of its monster, in list order. A
                // monster whose routelist is null would throw on Count here.
                for (int k = 0; k < x.routelist.Count; k++)
                {
                    XmlElement route = this.createRoutelist(x.routelist[k]);
                    mon.AppendChild(route);
                }
                chapter.AppendChild(mon);

            }
        }
        root.AppendChild(chapter);
        WriteFile();
        xmlDoc.Save(Application.persistentDataPath + "/xml/" + name + ".xml");
    }
/// <summary>
/// Builds the same Chapter as the three-argument overload. After all monsters it appends one
/// TriggerBase element per trigger, then one EControl element per control. Null trigger or control
/// lists are skipped. The file name follows the same AccountID rule as the map export.
/// </summary>
public void create_Chapter_xml(List<ChapterManage.monster> list, List<TriggerBase> tlist, List<EControl> elist, string name, string mapId)
    {
        XmlNode dec = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", "yes");
        xmlDoc.AppendChild(dec);

        XmlNode root = xmlDoc.CreateElement("Root");
        xmlDoc.AppendChild(root);

        XmlElement chapter = this.createChapter(name, mapId);
        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                ChapterManage.monster x = list[i];

                XmlElement mon = this.createMonster(x, name + i);
                for (int k = 0; k < x.routelist.Count; k++)
                {
                    XmlElement route = this.createRoutelist(x.routelist[k]);
                    mon.AppendChild(route);
                }
                chapter.AppendChild(mon);

            }
        }
        if (tlist != null)
        {
            for (int j = 0; j < tlist.Count; j++)
            {
                TriggerBase tbase = tlist[j];
                XmlElement triggerBase = createTriggerBase(tbase);
                chapter.AppendChild(triggerBase);
            }
        }
        if (elist != null)
        {
            for (int k = 0; k < elist.Count; k++)
            {
                EControl econte = elist[k];
                XmlElement eControl = createEControl(econte);
                chapter.AppendChild(eControl);
            }
        }
        root.AppendChild(chapter);
        WriteFile();
        int AccountID = SelfMapUtil.GetInstance().AccountID;
        if (AccountID > 0)
        {
            xmlDoc.Save(Application.persistentDataPath + "/xml/" + name + "_" + AccountID + ".xml");
        }
        else
        {
            xmlDoc.Save(Application.streamingAssetsPath + "/xml/" + name + ".xml");
        }
    }
    /// <summary>
    /// Both attributes are copied as given; chapterId is the same name that later becomes the file
    /// name.
    /// </summary>
    private XmlElement createChapter(string name,string mapId) 
    {
        XmlElement chapter = xmlDoc.CreateElement("Chapter");

        XmlAttribute chapterid = xmlDoc.CreateAttribute("chapterId");
        chapterid.InnerText = name;
        chapter.Attributes.Append(chapterid);

        XmlAttribute Attri_mapId = xmlDoc.CreateAttribute("mapId");
        Attri_mapId.InnerText = mapId;
        chapter.Attributes.Append(Attri_mapId);

        return chapter;
    }
    /// <summary>
    /// The name passed in becomes MapID, and the file is named after it as well. StartX and StartY
    /// are the vector's floats through ToString, so a start of 12.5,-3 writes 12.5 and -3.
    /// </summary>
    private XmlElement createMap(string name, string MapName, Vector2 StartPos)
    {
        XmlElement Map = xmlDoc.CreateElement("Map");

        XmlAttribute mapid = xmlDoc.CreateAttribute("MapID");
        mapid.InnerText = name;
        Map.Attributes.Append(mapid);
        XmlAttribute mapname = xmlDoc.CreateAttribute("MapName");
        mapname.InnerText = MapName;
        Map.Attributes.Append(mapname);

        XmlAttribute mapstartpos = xmlDoc.CreateAttribute("StartX");
        mapstartpos.InnerText = StartPos.x.ToString();
        Map.Attributes.Append(mapstartpos);

        XmlAttribute mapstartpos1 = xmlDoc.CreateAttribute("StartY");
        mapstartpos1.InnerText = StartPos.y.ToString();
        Map.Attributes.Append(mapstartpos1);

        return Map;
    }
    /// <summary>
    /// Each monster field is copied into an attribute through ToString. The attribute names
    /// position_X and position_Y read the fields postion_X and postion_Y, so a change on either
    /// side must keep this pairing.
    /// </summary>
    private XmlElement createMonster(ChapterManage.monster got,string id)
    {
        XmlElement Monster = xmlDoc.CreateElement("Monster");

        XmlAttribute monid = xmlDoc.CreateAttribute("ID");
        monid.InnerText =got.ID.ToString();
        Monster.Attributes.Append(monid);
        XmlAttribute monroleID = xmlDoc.CreateAttribute("roleID");
        monroleID.InnerText =got.roleID.ToString();
        Monster.Attributes.Append(monroleID);
        XmlAttribute monweaponID = xmlDoc.CreateAttribute("weaponID");
        monweaponID.InnerText =got.weaponID.ToString();
        Monster.Attributes.Append(monweaponID);
        XmlAttribute montalk = xmlDoc.CreateAttribute("talk");
        montalk.InnerText =got.talk.ToString();
        Monster.Attributes.Append(montalk);
        XmlAttribute mondenfenceID = xmlDoc.CreateAttribute("DefenceID");
        mondenfenceID.InnerText =got.DefenceID.ToString();
        Monster.Attributes.Append(mondenfenceID);
        XmlAttribute moninvincibility = xmlDoc.CreateAttribute("invincibility");
        moninvincibility.InnerText =got.invincibility.ToString();
        Monster.Attributes.Append(moninvincibility);
        XmlAttribute montransaction = xmlDoc.CreateAttribute("transaction");
        montransaction.InnerText = got.transaction.ToString();
        Monster.Attributes.Append(montransaction);
        XmlAttribute monnpc = xmlDoc.CreateAttribute("npc");
        monnpc.InnerText = got.npc.ToString();
        Monster.Attributes.Append(monnpc);
        XmlAttribute monpositionx = xmlDoc.CreateAttribute("position_X");
        monpositionx.InnerText =got.postion_X.ToString();
        Monster.Attributes.Append(monpositionx);
        XmlAttribute monpositiony = xmlDoc.CreateAttribute("position_Y");
        monpositiony.InnerText =got.postion_Y.ToString();
        Monster.Attributes.Append(monpositiony);
        XmlAttribute monroute = xmlDoc.CreateAttribute("rotation");
        monroute.InnerText =got.rotation.ToString();
        Monster.Attributes.Append(monroute);
        XmlAttribute monsound = xmlDoc.CreateAttribute("sound");
        monsound.InnerText =got.sound.ToString();
        Monster.Attributes.Append(monsound);
        XmlAttribute monmovetype = xmlDoc.CreateAttribute("moveType");
        monmovetype.InnerText =got.moveType.ToString();
        Monster.Attributes.Append(monmovetype);

        return Monster;
    }


    /// <summary>
    /// Flattens a trigger into attributes. Position and scale are split into x and y pairs, and no
    /// other components of them are written.
    /// </summary>
    private XmlElement createTriggerBase(TriggerBase got)
    {
        XmlElement TriggerBase = xmlDoc.CreateElement("TriggerBase");
        XmlAttribute tbaseid = xmlDoc.CreateAttribute("id");
        tbaseid.InnerText = got.id.ToString();
        TriggerBase.Attributes.Append(tbaseid);
        XmlAttribute tbasedepth = xmlDoc.CreateAttribute("depth");
        tbasedepth.InnerText = got.depth.ToString();
        TriggerBase.Attributes.Append(tbasedepth);
        XmlAttribute tbasepicture = xmlDoc.CreateAttribute("picture");
        tbasepicture.InnerText = got.picture.ToString();
        TriggerBase.Attributes.Append(tbasepicture);
        XmlAttribute tbasedelay = xmlDoc.CreateAttribute("delay");
        tbasedelay.InnerText = got.delay.ToString();
        TriggerBase.Attributes.Append(tbasedelay);
        XmlAttribute tbaseCD = xmlDoc.CreateAttribute("CD");
        tbaseCD.InnerText = got.CD.ToString();
        TriggerBase.Attributes.Append(tbaseCD);
        XmlAttribute tbasevalue = xmlDoc.CreateAttribute("value");
        tbasevalue.InnerText = got.value.ToString();
        TriggerBase.Attributes.Append(tbasevalue);
        XmlAttribute tbaseCombatLay = xmlDoc.CreateAttribute("CombatLay");
        tbaseCombatLay.InnerText = got.CombatLay.ToString();
        TriggerBase.Attributes.Append(tbaseCombatLay);
        XmlAttribute tbaseType = xmlDoc.CreateAttribute("Type");
        tbaseType.InnerText = got.Type.ToString();
        TriggerBase.Attributes.Append(tbaseType);
        XmlAttribute tbaseEffectID = xmlDoc.CreateAttribute("EffectID");
        tbaseEffectID.InnerText = got.EffectID.ToString();
        TriggerBase.Attributes.Append(tbaseEffectID);
        XmlAttribute tbaseactive = xmlDoc.CreateAttribute("active");
        tbaseactive.InnerText = got.active.ToString();
        TriggerBase.Attributes.Append(tbaseactive);
        XmlAttribute tbaseposition_x = xmlDoc.CreateAttribute("position_x");
        tbaseposition_x.InnerText = got.position.x.ToString();
        TriggerBase.Attributes.Append(tbaseposition_x);
        XmlAttribute tbaseposition_y = xmlDoc.CreateAttribute("position_y");
        tbaseposition_y.InnerText = got.position.y.ToString();
        TriggerBase.Attributes.Append(tbaseposition_y);
        XmlAttribute tbasescale_x = xmlDoc.CreateAttribute("scale_x");
        tbasescale_x.InnerText = got.scale.x.ToString();
        TriggerBase.Attributes.Append(tbasescale_x);
        XmlAttribute tbasescale_y = xmlDoc.CreateAttribute("scale_y");
        tbasescale_y.InnerText = got.scale.y.ToString();
        TriggerBase.Attributes.Append(tbasescale_y);
      
        return TriggerBase;
    }
    /// <summary>
    /// Flattens a control into attributes in a fixed order, with EPos split into EPos_x and EPos_y.
    /// </summary>
    private XmlElement createEControl(EControl got)
    {
        XmlElement EControl = xmlDoc.CreateElement("EControl");
        XmlAttribute econtrolid = xmlDoc.CreateAttribute("ControlId");
        econtrolid.InnerText = got.ControlId.ToString();
        EControl.Attributes.Append(econtrolid);
        XmlAttribute econtrolimgname = xmlDoc.CreateAttribute("imgname");
        econtrolimgname.InnerText = got.imgname.ToString();
        EControl.Attributes.Append(econtrolimgname);
        XmlAttribute econtrolrotate = xmlDoc.CreateAttribute("rotate");
        econtrolrotate.InnerText = got.rotate.ToString();
        EControl.Attributes.Append(econtrolrotate);
        XmlAttribute econtrolEffectId = xmlDoc.CreateAttribute("EffectId");
        econtrolEffectId.InnerText = got.EffectId.ToString();
        EControl.Attributes.Append(econtrolEffectId);
        XmlAttribute econtrolopenType = xmlDoc.CreateAttribute("openType");
        econtrolopenType.InnerText = got.openType.ToString();
        EControl.Attributes.Append(econtrolopenType);
        XmlAttribute econtrolIntervalTime = xmlDoc.CreateAttribute("IntervalTime");
        econtrolIntervalTime.InnerText = got.IntervalTime.ToString();
        EControl.Attributes.Append(econtrolIntervalTime);
        XmlAttribute econtroldurable= xmlDoc.CreateAttribute("durable");
        econtroldurable.InnerText = got.durable.ToString();
        EControl.Attributes.Append(econtroldurable);
        XmlAttribute econtrolkeepTime= xmlDoc.CreateAttribute("keepTime");
        econtrolkeepTime.InnerText = got.keepTime.ToString();
        EControl.Attributes.Append(econtrolkeepTime);
        XmlAttribute econtrolcoolType = xmlDoc.CreateAttribute("coolType");
        econtrolcoolType.InnerText = got.coolType.ToString();
        EControl.Attributes.Append(econtrolcoolType);
        XmlAttribute econtrolEffectType = xmlDoc.CreateAttribute("EffectType");
        econtrolEffectType.InnerText = got.EffectType.ToString();
        EControl.Attributes.Append(econtrolEffectType);
        XmlAttribute econtroldepth = xmlDoc.CreateAttribute("depth");
        econtroldepth.InnerText = got.depth.ToString();
        EControl.Attributes.Append(econtroldepth);
        XmlAttribute econtrolpositionx = xmlDoc.CreateAttribute("EPos_x");
        econtrolpositionx.InnerText = got.EPos.x.ToString();
        EControl.Attributes.Append(econtrolpositionx);
        XmlAttribute econtrolpositiony= xmlDoc.CreateAttribute("EPos_y");
        econtrolpositiony.InnerText = got.EPos.y.ToString();
        EControl.Attributes.Append(econtrolpositiony);

        return EControl;
    }

    /// <summary>
    /// Writes only x and y of a route point, so 4,7,9 is stored as x=4 y=7, and z cannot be read
    /// back from the file.
    /// </summary>
    private XmlElement createRoutelist(Vector3 got) 
    {
        XmlElement Routelist=xmlDoc.CreateElement("Routelist");
        
        XmlAttribute w = xmlDoc.CreateAttribute("x");
        w.InnerText = got.x.ToString();
        Routelist.Attributes.Append(w);

        XmlAttribute l = xmlDoc.CreateAttribute("y");
        l.InnerText = got.y.ToString();
        Routelist.Attributes.Append(l);

        return Routelist;
    }



    /// <summary>
    /// Needs a UISprite on the object, because every size and picture value comes from it. The
    /// position and angle come from the local transform, so they are relative to the object's
    /// parent.
    /// </summary>
    private XmlElement createGround(GameObject got)
    {
        XmlElement ground = xmlDoc.CreateElement("Ground");
        UISprite spri = got.GetComponent<UISprite>();
        XmlAttribute picpath = xmlDoc.CreateAttribute("picture");
        picpath.InnerText = spri.spriteName;
        ground.Attributes.Append(picpath);

        XmlAttribute posx = xmlDoc.CreateAttribute("position_X");
        posx.InnerText = got.transform.localPosition.x.ToString();
        ground.Attributes.Append(posx);

        XmlAttribute posy = xmlDoc.CreateAttribute("position_Y");
        posy.InnerText = got.transform.localPosition.y.ToString();
        ground.Attributes.Append(posy);

        // Unity reports local Euler angles in the 0 to 360 range, so a tile turned by -90 degrees
        // is written as 270.
        XmlAttribute angle = xmlDoc.CreateAttribute("rotate");
        angle.InnerText = got.transform.localEulerAngles.z.ToString();
        ground.Attributes.Append(angle);

        // The attribute named lenth receives the sprite width, and the one named weight receives
        // the sprite height; a reader of the file must use these names.
        XmlAttribute width = xmlDoc.CreateAttribute("lenth");
        width.InnerText = spri.width.ToString();
        ground.Attributes.Append(width);

        XmlAttribute depth = xmlDoc.CreateAttribute("weight");
        depth.InnerText = spri.height.ToString();
        ground.Attributes.Append(depth);

        XmlAttribute depth1 = xmlDoc.CreateAttribute("depth");
        depth1.InnerText = spri.depth.ToString();
        ground.Attributes.Append(depth1);

        // Ground always gets height 1, whatever its sprite size.
        XmlAttribute height = xmlDoc.CreateAttribute("height");
        height.InnerText = "1";
        ground.Attributes.Append(height);

        // Tiled maps to 0, Sliced to 1 and Simple to 2. Any other sprite type leaves pictureType
        // without a value assigned.
        XmlAttribute pictype = xmlDoc.CreateAttribute("pictureType");
        if (spri.type == UISprite.Type.Tiled)
        {
            pictype.InnerText = "0";
        }
        if (spri.type == UISprite.Type.Sliced)
        {
            pictype.InnerText = "1";

        }
        if (spri.type == UISprite.Type.Simple)
        {
            pictype.InnerText = "2";

        }
        ground.Attributes.Append(pictype);

        XmlAttribute shadow = xmlDoc.CreateAttribute("shadow");
        // GetComponentsInChildren without includeInactive returns only active objects, the object
        // itself included. The last active child named Shade decides the value: 1 if its UISprite
        // is enabled, else 0. If no such child is found, the value stays 0.
        Transform[] curform = got.GetComponentsInChildren<Transform>();
        string shade = "0";
        for (int i = 0; i < curform.Length; i++)
        {
            if (curform[i].name == "Shade")
            {
                if (curform[i].gameObject.GetComponent<UISprite>().enabled)
                {
                    shade = "1";
                }
                else
                {
                shade = "0";

                }
            }
  
        }
        shadow.InnerText = shade;
        ground.Attributes.Append(shadow);

        return ground;
    }
    /// <summary>
    /// Writes the same attributes as ground, except that height comes from the sprite, and adds a
    /// wallType taken from the last character of the name.
    /// </summary>
    private XmlElement createWall(GameObject got)
    {
        XmlElement wall = xmlDoc.CreateElement("Wall");
        UISprite spri = got.GetComponent<UISprite>();
        XmlAttribute picpath = xmlDoc.CreateAttribute("picture");
        picpath.InnerText = spri.spriteName;
        wall.Attributes.Append(picpath);

        XmlAttribute posx = xmlDoc.CreateAttribute("position_X");
        posx.InnerText = got.transform.localPosition.x.ToString();
        wall.Attributes.Append(posx);

        XmlAttribute posy = xmlDoc.CreateAttribute("position_Y");
        posy.InnerText = got.transform.localPosition.y.ToString();
        wall.Attributes.Append(posy);

        XmlAttribute angle = xmlDoc.CreateAttribute("rotate");
        angle.InnerText = got.transform.localEulerAngles.z.ToString();
        wall.Attributes.Append(angle);

        XmlAttribute width = xmlDoc.CreateAttribute("lenth");
        width.InnerText = spri.width.ToString();
        wall.Attributes.Append(width);

        XmlAttribute depth = xmlDoc.CreateAttribute("weight");
        depth.InnerText = spri.height.ToString();
        wall.Attributes.Append(depth);

        XmlAttribute depth1 = xmlDoc.CreateAttribute("depth");
        depth1.InnerText = spri.depth.ToString();
        wall.Attributes.Append(depth1);

        XmlAttribute height = xmlDoc.CreateAttribute("height");
        if (got.name.EndsWith("0"))
        {
            height.InnerText = "300";
        }
        if (got.name.EndsWith("1"))
        {
            height.InnerText = "160";
        }
        if (got.name.EndsWith("2"))
        {
            height.InnerText = "300";

        }
        if (got.name.EndsWith("3"))
        {
            height.InnerText = "100";
        }
        // This assignment runs after the suffix checks, so the value written is always the sprite
        // height. For example, a 240-high sprite named Wall_0 writes 240.
        height.InnerText = spri.height.ToString();
        wall.Attributes.Append(height);

        XmlAttribute pictype = xmlDoc.CreateAttribute("pictureType");
        if (spri.type == UISprite.Type.Tiled)
        {
            pictype.InnerText = "0";
        }
        if (spri.type == UISprite.Type.Sliced)
        {
            pictype.InnerText = "1";

        }
        if (spri.type == UISprite.Type.Simple)
        {
            pictype.InnerText = "2";

        }
        wall.Attributes.Append(pictype);

        // Names ending in 0 to 3 give that digit, so Wall_2 gives 2. Other endings assign nothing.
        XmlAttribute walltype = xmlDoc.CreateAttribute("wallType");
        if (got.name.EndsWith("0"))
        {
            walltype.InnerText = "0";
        }
        if (got.name.EndsWith("1"))
        {
            walltype.InnerText = "1";
        }
        if (got.name.EndsWith("2"))
        {
            walltype.InnerText = "2";
        }
        if (got.name.EndsWith("3"))
        {
            walltype.InnerText = "3";
        }

        wall.Attributes.Append(walltype);


        XmlAttribute shadow = xmlDoc.CreateAttribute("shadow");
        // Same shadow rule as ground: the last active child named Shade sets 1 or 0, and 0 is kept
        // when none is found.
        Transform[] curform = got.GetComponentsInChildren<Transform>();
        string shade = "0";
        for (int i = 0; i < curform.Length; i++)
        {
            if (curform[i].name == "Shade")
            {
                if (curform[i].gameObject.GetComponent<UISprite>().enabled)
                {
                    shade = "1";
                }
                else
                {
                    shade = "0";

                }
            }


        }
        shadow.InnerText = shade;
        wall.Attributes.Append(shadow);

        return wall;
    }
    /// <summary>
    /// Matter height is fixed at 160, and pictureType comes from the object's name rather than from
    /// the sprite type.
    /// </summary>
    private XmlElement createMatter(GameObject got)
    {
        XmlElement matter = xmlDoc.CreateElement("Matter");
        UISprite spri = got.GetComponent<UISprite>();
        XmlAttribute picpath = xmlDoc.CreateAttribute("picture");
        picpath.InnerText = spri.spriteName;
        matter.Attributes.Append(picpath);

        XmlAttribute posx = xmlDoc.CreateAttribute("position_X");
        posx.InnerText = got.transform.localPosition.x.ToString();
        matter.Attributes.Append(posx);

        XmlAttribute posy = xmlDoc.CreateAttribute("position_Y");
        posy.InnerText = got.transform.localPosition.y.ToString();
        matter.Attributes.Append(posy);

        XmlAttribute angle = xmlDoc.CreateAttribute("rotate");
        angle.InnerText = got.transform.localEulerAngles.z.ToString();
        matter.Attributes.Append(angle);

        XmlAttribute width = xmlDoc.CreateAttribute("lenth");
        width.InnerText = spri.width.ToString();
        matter.Attributes.Append(width);

        XmlAttribute depth = xmlDoc.CreateAttribute("weight");
        depth.InnerText = spri.height.ToString();
        matter.Attributes.Append(depth);

        XmlAttribute depth1 = xmlDoc.CreateAttribute("depth");
        depth1.InnerText = spri.depth.ToString();
        matter.Attributes.Append(depth1);

        XmlAttribute height = xmlDoc.CreateAttribute("height");
         height.InnerText = "160";
        matter.Attributes.Append(height);

        XmlAttribute pictype = xmlDoc.CreateAttribute("pictureType");
        // Takes the text after the first underscore, up to the next one. Matter_3_1 and Matter_3
        // both give 3, and a name with no underscore, such as Matter3, throws
        // IndexOutOfRangeException.
        pictype.InnerText = got.name.Split('_')[1];
        matter.Attributes.Append(pictype);

        XmlAttribute walltype = xmlDoc.CreateAttribute("matterType");

        // The last character decides: 0 gives 0, 1 gives 1, and any other ending gives 99. So
        // Matter_3_1 gives 1 and Matter_3_7 gives 99.
        if (got.name.EndsWith("0"))
        {
            walltype.InnerText = "0";
        }
        else if (got.name.EndsWith("1"))
        {
            walltype.InnerText = "1";
        }
        else
        {
            walltype.InnerText = "99";
        }

        matter.Attributes.Append(walltype);

        XmlAttribute shadow = xmlDoc.CreateAttribute("shadow");
        // Same shadow rule as ground and wall: the last active child named Shade wins.
        Transform[] curform = got.GetComponentsInChildren<Transform>();
        string shade = "0";
        for (int i = 0; i < curform.Length; i++)
        {
            if (curform[i].name == "Shade")
            {
                if (curform[i].gameObject.GetComponent<UISprite>().enabled)
                {
                    shade = "1";
                }
                else
                {
                    shade = "0";

                }
            }


        }
        shadow.InnerText = shade;
        matter.Attributes.Append(shadow);

        return matter;
    }

    /// <summary>
    /// 创建Node
    /// </summary>
    /// <param name="xmlDoc">xml文档</param>
    /// <param name="parentNode">其父节点</param>
    /// <param name="name">节点名称</param>
    /// <param name="value">节点值</param>
    private void CreateNode(XmlDocument xmlDoc, XmlNode parentNode, string name, string value)
	{
		// Creates an element with no namespace, sets its text and appends it under parentNode. The
		// document passed in must be the one that owns parentNode, since appending a node created
		// by another document throws.
		XmlNode node = xmlDoc.CreateNode(XmlNodeType.Element, name, null);
		node.InnerText = value;
		parentNode.AppendChild(node);
	}


}
