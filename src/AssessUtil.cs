using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;
using PublicXml;
using XMLUtil = PublicXml.XMLUtil;

/// <summary>
/// Best star records per chapter for the current difficulty, saved as assess<d>.xml. The cache
/// holds the running chapter's results; SaveAssess keeps each of them only when it beats the record.
/// A star is earned for a clearance above 0, a combo at or over the goal, and a time above 0 at or
/// under the limit (as MapStar shows them).
/// </summary>
public class AssessUtil
{
    static AssessUtil mInstance;
    Dictionary<int, Assess> assessMap = new Dictionary<int, Assess>();
    Assess cache = new Assess();
    NewAssess naCache = new NewAssess();
    // Chapters and clothes that the stars of the last save unlocked, for PanelRewards.
    public List<int> listMap = new List<int>();
    public List<cloth> listCloth = new List<cloth>();

    public static AssessUtil GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new AssessUtil();
        }
        return mInstance;
    }

    public void reaLoad()
    {
        if (exist("assess" + ServerManage.difficulty + ".xml"))
        {
            loading_assess_xml("assess" + ServerManage.difficulty + ".xml");
        }
        else
        {
            ClearLoad();
        }
    }

    public void ClearLoad()
    {
        assessMap.Clear();
        write_assess_xml("assess" + ServerManage.difficulty + ".xml");
    }

    public void reSetCache()
    {
        cache = new Assess();
    }

    public Assess getCache()
    {
        return cache;
    }

    public NewAssess getNACache()
    {
        return naCache;
    }

    public void reSetNACache()
    {
        naCache = new NewAssess();
        listMap = new List<int>();
        listCloth = new List<cloth>();
    }

    /// <summary>
    /// Never null: a chapter with no record gives an empty one.
    /// </summary>
    public Assess GetAssessByMapid(int id)
    {
        if (assessMap.ContainsKey(id))
        {
            return assessMap[id];
        }
        Assess a = new Assess();
        a.COPYID = id;
        return a;
    }

    public int GetAllStar()
    {
        int all = 0;
        foreach (Assess a in assessMap.Values)
        {
            if (XMLUtil.GetInstance().Assess_XML.ContainsKey(a.COPYID))
            {
                Assess goal = XMLUtil.GetInstance().Assess_XML[a.COPYID];
                all += (a.CLEARANCE > 0 ? 1 : 0) + (comboStar(a, goal) ? 1 : 0) + (timeStar(a, goal) ? 1 : 0);
            }
        }
        return all;
    }

    /// <summary>
    /// Merges a run of the chapter being left (ServerManage.LastchapterId) into its record, sets
    /// the new-record (_NEW) and first-star (_FIRST) flags, and lists what the new stars unlock.
    /// Chapters without star goals are not recorded.
    /// </summary>
    public void SaveAssess(Assess run)
    {
        int id = ServerManage.LastchapterId;
        if (!XMLUtil.GetInstance().Assess_XML.ContainsKey(id))
        {
            return;
        }
        Assess goal = XMLUtil.GetInstance().Assess_XML[id];
        if (goal.CLEARANCE == 0 && goal.COMBO_KILL == 0 && goal.TIME_LIMIT == 0)
        {
            return;
        }
        Assess old = GetAssessByMapid(id);
        int star0 = GetAllStar();
        Assess best = new Assess();
        best.COPYID = id;
        naCache = new NewAssess();
        naCache.CLEARANCE_NEW = run.CLEARANCE > old.CLEARANCE;
        naCache.COMBO_KILL_NEW = run.COMBO_KILL > old.COMBO_KILL;
        naCache.TIME_LIMIT_NEW = run.TIME_LIMIT > 0 && (old.TIME_LIMIT == 0 || run.TIME_LIMIT < old.TIME_LIMIT);
        best.CLEARANCE = naCache.CLEARANCE_NEW ? run.CLEARANCE : old.CLEARANCE;
        best.COMBO_KILL = naCache.COMBO_KILL_NEW ? run.COMBO_KILL : old.COMBO_KILL;
        best.TIME_LIMIT = naCache.TIME_LIMIT_NEW ? run.TIME_LIMIT : old.TIME_LIMIT;
        naCache.CLEARANCE_FIRST = best.CLEARANCE > 0 && old.CLEARANCE == 0;
        naCache.COMBO_KILL_FIRST = comboStar(best, goal) && !comboStar(old, goal);
        naCache.TIME_LIMIT_FIRST = timeStar(best, goal) && !timeStar(old, goal);
        assessMap[id] = best;
        write_assess_xml("assess" + ServerManage.difficulty + ".xml");

        int star1 = GetAllStar();
        listMap = new List<int>();
        listCloth = new List<cloth>();
        foreach (Assess a in XMLUtil.GetInstance().Assess_XML.Values)
        {
            if (a.UNLOCK_CONDITION > star0 && a.UNLOCK_CONDITION <= star1)
            {
                listMap.Add(a.COPYID);
            }
        }
        foreach (cloth c in XMLUtil.GetInstance().Cloth_XML.Values)
        {
            if (c.currencytype == 1 && c.currencynum > star0 && c.currencynum <= star1)
            {
                listCloth.Add(c);
            }
        }
    }

    bool comboStar(Assess a, Assess goal)
    {
        return a.COMBO_KILL >= goal.COMBO_KILL;
    }

    bool timeStar(Assess a, Assess goal)
    {
        return a.TIME_LIMIT > 0 && a.TIME_LIMIT <= goal.TIME_LIMIT;
    }

    void write_assess_xml(string path)
    {
        XmlDocument doc = new XmlDocument();
        XmlNode node = doc.CreateXmlDeclaration("1.0", "utf-8", "yes");
        doc.AppendChild(node);
        XmlNode root = doc.CreateElement("Root");
        doc.AppendChild(root);
        foreach (Assess a in assessMap.Values)
        {
            XmlElement ele = doc.CreateElement("Assess");
            ele.SetAttribute("COPYID", a.COPYID.ToString());
            ele.SetAttribute("CLEARANCE", a.CLEARANCE.ToString());
            ele.SetAttribute("TIME_LIMIT", a.TIME_LIMIT.ToString());
            ele.SetAttribute("COMBO_KILL", a.COMBO_KILL.ToString());
            root.AppendChild(ele);
        }
        doc.Save(Application.persistentDataPath + "/" + path);
    }

    void loading_assess_xml(string path)
    {
        assessMap.Clear();
        XmlDocument xmldoc = new XmlDocument();
        xmldoc.Load(Application.persistentDataPath + "/" + path);
        XmlNode xn = xmldoc.SelectSingleNode("Root");
        for (int i = 0; i < xn.ChildNodes.Count; i++)
        {
            XmlAttributeCollection atts = xn.ChildNodes[i].Attributes;
            Assess a = new Assess();
            a.COPYID = int.Parse(atts["COPYID"].Value.Trim());
            a.CLEARANCE = int.Parse(atts["CLEARANCE"].Value.Trim());
            a.TIME_LIMIT = int.Parse(atts["TIME_LIMIT"].Value.Trim());
            a.COMBO_KILL = int.Parse(atts["COMBO_KILL"].Value.Trim());
            assessMap[a.COPYID] = a;
        }
    }


    bool exist(string name)
    {
        return new FileInfo(Application.persistentDataPath + "/" + name).Exists;
    }
}

/// <summary>
/// Flags of the last SaveAssess: _NEW the record for that goal improved, _FIRST its star was
/// earned for the first time.
/// </summary>
public class NewAssess
{
    public bool CLEARANCE_NEW;
    public bool TIME_LIMIT_NEW;
    public bool COMBO_KILL_NEW;
    public bool CLEARANCE_FIRST;
    public bool TIME_LIMIT_FIRST;
    public bool COMBO_KILL_FIRST;
}
