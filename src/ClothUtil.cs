/*
 * Keeps each cloth's state by id in one map shared by every difficulty, and rewrites cloth.xml
 * under the persistent data path from it after every change. The singleton reads that file once,
 * on first access, if it exists; otherwise the map starts empty and every id reads as state 0
 * until ChangeColth or Clear first writes the file. Wearing looks up the cloth's type in Cloth_XML
 * and sets any worn cloth of that type back to owned before storing the new state.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;
using PublicXml;
using XMLUtil = PublicXml.XMLUtil;

/// <summary>
/// Cloth states (0 locked, 1 owned, 2 worn) for all difficulties, saved as cloth.xml. Wearing a
/// cloth takes off the worn one of the same type.
/// </summary>
public class ClothUtil
{
    static ClothUtil mInstance;
    Dictionary<int, int> clothMap = new Dictionary<int, int>();

    public static ClothUtil GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new ClothUtil();
            if (mInstance.exist())
            {
                mInstance.loading_cloth_xml("cloth.xml");
            }
        }
        return mInstance;
    }

    public int GetclothStateByid(int id)
    {
        if (clothMap.ContainsKey(id))
        {
            return clothMap[id];
        }
        return 0;
    }

    public void ChangeColth(int id, int state)
    {
        // An id missing from Cloth_XML is still stored as 2, but nothing is taken off for it.
        if (state == 2 && XMLUtil.GetInstance().Cloth_XML.ContainsKey(id))
        {
            int type = XMLUtil.GetInstance().Cloth_XML[id].type;
            // GetAllcloth returns a new list, so changing clothMap inside this loop does not alter
            // the dictionary being enumerated.
            foreach (int worn in GetAllcloth())
            {
                if (XMLUtil.GetInstance().Cloth_XML.ContainsKey(worn) && XMLUtil.GetInstance().Cloth_XML[worn].type == type)
                {
                    // Example: wearing 5 while 7 of the same type is worn sets 7 to 1, then 5 to
                    // 2; re-wearing 5 briefly sets it to 1 before the line below restores 2.
                    clothMap[worn] = 1;
                }
            }
        }
        clothMap[id] = state;
        write_cloth_xml("cloth.xml");
    }

    /// <summary>
    /// The ids of the worn clothes.
    /// </summary>
    public List<int> GetAllcloth()
    {
        List<int> li = new List<int>();
        foreach (KeyValuePair<int, int> kv in clothMap)
        {
            if (kv.Value == 2)
            {
                li.Add(kv.Key);
            }
        }
        return li;
    }

    public void Clear()
    {
        clothMap.Clear();
        write_cloth_xml("cloth.xml");
    }

    void write_cloth_xml(string path)
    {
        XmlDocument doc = new XmlDocument();
        XmlNode node = doc.CreateXmlDeclaration("1.0", "utf-8", "yes");
        doc.AppendChild(node);
        XmlNode root = doc.CreateElement("Root");
        doc.AppendChild(root);
        foreach (KeyValuePair<int, int> kv in clothMap)
        {
            XmlElement ele = doc.CreateElement("cloth");
            ele.SetAttribute("id", kv.Key.ToString());
            ele.SetAttribute("state", kv.Value.ToString());
            root.AppendChild(ele);
        }
        doc.Save(Application.persistentDataPath + "/" + path);
    }

    void loading_cloth_xml(string path)
    {
        clothMap.Clear();
        XmlDocument xmldoc = new XmlDocument();
        xmldoc.Load(Application.persistentDataPath + "/" + path);
        XmlNode xn = xmldoc.SelectSingleNode("Root");
        for (int i = 0; i < xn.ChildNodes.Count; i++)
        {
            XmlAttributeCollection atts = xn.ChildNodes[i].Attributes;
            // A repeated id keeps the last state read; a missing attribute or a non-number throws.
            clothMap[int.Parse(atts["id"].Value.Trim())] = int.Parse(atts["state"].Value.Trim());
        }
    }


    bool exist()
    {
        return new FileInfo(Application.persistentDataPath + "/cloth.xml").Exists;
    }
}
