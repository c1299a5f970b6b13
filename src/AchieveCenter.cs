using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;

/// <summary>
/// Counts achievement progress as the game reports it; saved as achieve.xml in persistentDataPath.
/// AchieveType: 1 upgrades bought, 2 places reached, 3 story cleared at difficulty >= ObjectID,
/// 4 gold spent, 5 refills used (ObjectID 1 quiver, 2 magazine), 6 kills (ObjectID role or weapon
/// id, 0 any), 7 deaths. An achievement is reached when reachNum gets to ObjectNum; it then stops
/// counting and pays its reward once.
/// </summary>
public class AchieveCenter
{
    static AchieveCenter mInstance;
    List<AchieveMent> list = new List<AchieveMent>();

    public static AchieveCenter GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new AchieveCenter();
        }
        return mInstance;
    }

    /// <summary>
    /// Takes the table rows (new objects on every language load) and puts the saved progress on them.
    /// </summary>
    public void Init(List<AchieveMent> l)
    {
        list = l;
        if (exist())
        {
            loading_achieve_xml("achieve.xml");
        }
    }

    public List<AchieveMent> getAchieveMentList()
    {
        return list;
    }

    public void reachCost()
    {
        setup s = SetupUtil.GetInstance().getSetUpInfo();
        int bought = s.wares1 + s.wares2 + s.wares3 + s.wares4;
        foreach (AchieveMent a in list)
        {
            if (a.AchieveType == 1)
            {
                reach(a, bought);
            }
        }
        save();
    }

    public void reachChapter()
    {
        add(2, 0, 1);
    }

    public void stageClear(int d)
    {
        foreach (AchieveMent a in list)
        {
            if (a.AchieveType == 3 && d >= a.ObjectID)
            {
                reach(a, a.reachNum + 1);
            }
        }
        save();
    }

    public void costGold(int m)
    {
        add(4, 0, m);
    }

    public void costWeapon(int id)
    {
        add(5, id, 1);
    }

    public void KillMo(int wid, int roleID)
    {
        foreach (AchieveMent a in list)
        {
            if (a.AchieveType == 6 && (a.ObjectID == 0 || a.ObjectID == wid || a.ObjectID == roleID))
            {
                reach(a, a.reachNum + 1);
            }
        }
        save();
    }

    public void playDead()
    {
        add(7, 0, 1);
    }

    public void Clear()
    {
        foreach (AchieveMent a in list)
        {
            a.reachNum = 0;
        }
        save();
    }

    /// <summary>
    /// Adds n to every achievement of the type whose ObjectID is 0 or equal to id.
    /// </summary>
    void add(int type, int id, int n)
    {
        foreach (AchieveMent a in list)
        {
            if (a.AchieveType == type && (a.ObjectID == 0 || a.ObjectID == id))
            {
                reach(a, a.reachNum + n);
            }
        }
        save();
    }

    void reach(AchieveMent a, int num)
    {
        if (a.reachNum >= a.ObjectNum)
        {
            return;
        }
        a.reachNum = num < a.ObjectNum ? num : a.ObjectNum;
        if (a.reachNum == a.ObjectNum && a.RewardType == "gold")
        {
            PropUtil.GetInstance().changeGold(a.RewardNum);
        }
    }

    void save()
    {
        XmlDocument doc = new XmlDocument();
        XmlNode node = doc.CreateXmlDeclaration("1.0", "utf-8", "yes");
        doc.AppendChild(node);
        XmlNode root = doc.CreateElement("Root");
        doc.AppendChild(root);
        foreach (AchieveMent a in list)
        {
            XmlElement ele = doc.CreateElement("AchieveMent");
            XmlAttribute att = doc.CreateAttribute("AchieveID");
            att.InnerText = a.AchieveID.ToString();
            ele.Attributes.Append(att);
            XmlAttribute att2 = doc.CreateAttribute("reachNum");
            att2.InnerText = a.reachNum.ToString();
            ele.Attributes.Append(att2);
            root.AppendChild(ele);
        }
        doc.Save(Application.persistentDataPath + "/achieve.xml");
    }

    void loading_achieve_xml(string path)
    {
        Dictionary<int, int> got = new Dictionary<int, int>();
        XmlDocument xmldoc = new XmlDocument();
        xmldoc.Load(Application.persistentDataPath + "/" + path);
        XmlNode xn = xmldoc.SelectSingleNode("Root");
        for (int i = 0; i < xn.ChildNodes.Count; i++)
        {
            XmlAttributeCollection atts = xn.ChildNodes[i].Attributes;
            got[int.Parse(atts["AchieveID"].Value.Trim())] = int.Parse(atts["reachNum"].Value.Trim());
        }
        foreach (AchieveMent a in list)
        {
            a.reachNum = got.ContainsKey(a.AchieveID) ? got[a.AchieveID] : 0;
        }
    }


    bool exist()
    {
        return new FileInfo(Application.persistentDataPath + "/achieve.xml").Exists;
    }
}

public class AchieveMent
{
    public int AchieveID;
    public string AchieveName;
    public int AchieveType;
    public string Info;
    public int ObjectID;
    public int ObjectNum;
    public string RewardType;
    public int RewardNum;
    public string IconName;
    public int reachNum;
}
