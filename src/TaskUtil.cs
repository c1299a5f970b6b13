/*
 * Keeps the player's open task ids and per-NPC states for the current difficulty and saves each
 * set as an XML file under Application.persistentDataPath. One shared instance from GetInstance
 * holds this state, and reaLoad or ClearLoad fills it before getTask or UITaskOpen reflect saved
 * progress. Finishing a task swaps it for its child tasks, pays any coin reward, posts
 * notifications, updates NPC states from the task's NPC fields and rewrites both files.
 * ServerManage.difficulty is read on each call, so file names always follow the current
 * difficulty.
 */
using System.Collections.Generic;
using System;
using System.IO;
using System.Xml;
using UnityEngine;
using PublicXml;
using XMLUtil = PublicXml.XMLUtil;
using Object = UnityEngine.Object;

public class TaskUtil 
{

    /// <summary>
    /// Created on the first GetInstance call and reused afterwards.
    /// </summary>
    static TaskUtil mInstance;
    /// <summary>
    /// Set after the task file is loaded and cleared by UITaskOpen, so the loaded list is announced
    /// once.
    /// </summary>
    bool first;
    /// <summary>
    /// Ids of the currently open tasks, saved in this order.
    /// </summary>
    List<int> taskList = new List<int>();
    /// <summary>
    /// Maps an NPC id to its state: initnpc sets 0, DeadNpc sets -1, and changeNpc adds or removes
    /// entries from task data.
    /// </summary>
    Dictionary<int, NPCstate> npcmap = new Dictionary<int, NPCstate>();

    public TaskUtil()
    {
    }

    public static TaskUtil GetInstance()
    {
        if (mInstance == null)
        {
            mInstance = new TaskUtil();
        }
        return mInstance;
    }

    /// <summary>
    /// Ids with no entry in Task_XML are skipped. Tasks with TypeID 1 come first and all others
    /// follow, each group keeping list order. For example, open tasks [a (type 2), b (type 1)] are
    /// returned as [b, a].
    /// </summary>
    public List<Task> getTask()
    {
        List<Task> Maintasks = new List<Task>();
        List<Task> Daitasks = new List<Task>();
        int diff = ServerManage.difficulty;
        for (int i = 0; i < taskList.Count; i++)
        {
            int tid = taskList[i];
            if (XMLUtil.GetInstance().Task_XML.ContainsKey(tid))
            {
                Task task = XMLUtil.GetInstance().Task_XML[tid];
                if (task.TypeID == 1)
                {                   
                    Maintasks.Add(task);
                }
                else
                {
                    Daitasks.Add(task);
                }
            }
        }
        Maintasks.AddRange(Daitasks);
        return Maintasks;

    }

    /// <summary>
    /// File names carry the difficulty, so difficulty 2 reads task2.xml and npc2.xml. A missing
    /// file is replaced by a fresh default state, which is also written to disk.
    /// </summary>
    public void reaLoad()
    {
        int diff = ServerManage.difficulty;
        if (exist("task" + diff + ".xml"))
        {
            loading_task_xml("task" + diff + ".xml");
        }
        else {
            init();
        }
        if (exist("npc" + diff + ".xml"))
        {
            loading_npc_xml("npc" + diff + ".xml");
        }
        else
        {
            initnpc();
        }

    }

    /// <summary>
    /// Discards progress for the current difficulty and overwrites both files with the default
    /// state.
    /// </summary>
    public  void ClearLoad()
    {
        init();
        initnpc();
    }

    /// <summary>
    /// Ids not in the open list are ignored. The indexer lookup below expects tid to exist in
    /// Task_XML.
    /// </summary>
    public void FinishTask(int tid)
    {
        int diff = ServerManage.difficulty;
        if (taskList.Contains(tid))
        {
            taskList.Remove(tid);
            // Every task whose PreTaskID equals tid opens next and is appended to the end of the
            // list.
            List<int> newTaskList = getChildTask(tid);
            taskList.AddRange(newTaskList);

            Task task = XMLUtil.GetInstance().Task_XML[tid];
            if (task.RewardNum > 0) 
            {
                string str = HRLanguageManager.GetTextByKey("TEXT15");
                // The localized text holds "XXX" as the slot for the reward amount.
                str = str.Replace("XXX", task.RewardNum.ToString());
                SceneManage.GetInstance().m_UIPanelCombat.ShowText(str, ("Coin"), 2);
                PropUtil.GetInstance().changeGold(task.RewardNum);
            }

            // Only the newly opened tasks are sent here, and a general refresh follows.
            NotificationCenter.DefaultCenter().PostNotification(this, "GetNewTask", newTaskList);
            
            NotificationCenter.DefaultCenter().PostNotification(this, "UpdataTask", null);
            SceneManage.GetInstance().m_UIPanelCombat.TaskNpc();
            SceneManage.GetInstance().m_UIPanelCombat.TaskNpcEffect(true);
            changeNpc(tid);
            // Reaching this task id reports a stage clear for the current difficulty.
            if (tid == 910012)
            {
                AchieveCenter.GetInstance().stageClear(diff);
            }
            // Both files are saved after the list and the NPC map have changed.
            write_task_xml("task"+ diff + ".xml");
            write_npc_xml("npc" + diff + ".xml");


        }

    }

    /// <summary>
    /// The NPC map is loaded lazily the first time it is found empty. Ids with no entry return 1,
    /// the same result as an entry that changeNpc removed.
    /// </summary>
    public int getNpcState(int nid)
    {
        int diff = ServerManage.difficulty;
        if (npcmap.Count == 0) 
        {
            if (exist("npc" + diff + ".xml"))
            {
                loading_npc_xml("npc" + diff + ".xml");
            }
            else
            {
                initnpc();
            }
        }
        if (npcmap.ContainsKey(nid))
        {
            return npcmap[nid].stat;
        }
        return 1;
        
    }

    /// <summary>
    /// Resets the open list to the single task 900001 and saves it.
    /// </summary>
    void init() 
    {
        int diff = ServerManage.difficulty;
        taskList.Clear();
        taskList.Add(900001);
        write_task_xml("task"+ diff + ".xml");
    }

    /// <summary>
    /// Gives every NPC in NPC_XML state 0, keyed by MonsterID. It then applies task 900001's NPC
    /// changes and saves the map.
    /// </summary>
    void initnpc()
    {
        int diff = ServerManage.difficulty;
        npcmap.Clear();
        Dictionary<int, NPC> all = XMLUtil.GetInstance().NPC_XML;
        foreach (NPC n in all.Values)
        {
            NPCstate s = new NPCstate();
            s.id = n.MonsterID;
            s.stat = 0;
            npcmap.Add(s.id, s);
        }
        changeNpc(900001);
        write_npc_xml("npc" + diff + ".xml");

    }
    /// <summary>
    /// The monster bid is looked up in the current chapter, and its transaction value is the NPC
    /// id. Only values above 1 are recorded, marked -1 and saved.
    /// </summary>
    public void DeadNpc(int bid)
    {
        int nid = ChapterManage.GetInstance().chapter.DicMonster[bid].transaction;
        if (nid > 1)
        {
            if (npcmap.ContainsKey(nid))
            {
                npcmap[nid].stat = -1;
            }
            else
            {
                NPCstate s = new NPCstate();
                s.id = nid;
                s.stat = -1;
                npcmap.Add(s.id, s);
            }

            int diff = ServerManage.difficulty;

            write_npc_xml("npc" + diff + ".xml");
        }
    }

    /// <summary>
    /// NpcEffect and NpcHandle are parallel dash-separated lists of NPC ids and states. With "5-7"
    /// and "1-0", NPC 5 held at state 0 is removed because state 1 was asked for, and NPC 7, if
    /// absent, is added at 0. Entries in any other case stay as they are, and every pair is posted
    /// as "GetNewNpc".
    /// </summary>
    void changeNpc(int tid)
    {
        if (XMLUtil.GetInstance().Task_XML.ContainsKey(tid))
        {
            Task task = XMLUtil.GetInstance().Task_XML[tid];
            string npc = task.NpcEffect;
            string stat = task.NpcHandle;
            if (npc.Length > 0)
            {
                string[] npcarr = npc.Split('-');
                string[] statarr = stat.Split('-');
                if (npcarr.Length != statarr.Length)
                {
                    Debug.Log("npc状态不匹配");
                }
                List<NPCstate> menus = new List<NPCstate>();
                for (int i = 0; i < npcarr.Length; i++)
                {
                    int id = int.Parse(npcarr[i]);
                    int stus = int.Parse(statarr[i]);
                    NPCstate s = new NPCstate();
                    s.id = id;
                    s.stat = stus;
                    menus.Add(s);
                    if (npcmap.ContainsKey(id))
                    {                      
                        if (npcmap[id].stat == 0 && stus == 1)
                        {
                            npcmap.Remove(id);
                        }
                    }
                    else
                    {
                        if (stus == 0)
                        {
                            NPCstate ss = new NPCstate();
                            ss.id = id;
                            ss.stat = stus;
                            npcmap.Add(ss.id, ss);
                        }
                    }
                }
                NotificationCenter.DefaultCenter().PostNotification(this, "GetNewNpc", menus);

            }

        }

    }

    /// <summary>
    /// Id 0 has no children. Otherwise every task in Task_XML is scanned for a matching PreTaskID.
    /// </summary>
    List<int> getChildTask(int tid)
    {
        List<int> li = new List<int>();
        if (tid == 0)
        {
            return li;
        }
        foreach (Task t in XMLUtil.GetInstance().Task_XML.Values)
        {
            if (t.PreTaskID == tid)
            {
                li.Add(t.TaskID);

            }

        }
        return li;
    }

    /// <summary>
    /// Writes a Root element with one Taskschedule element per open id, replacing the previous
    /// file.
    /// </summary>
    void write_task_xml(string path)
    {   
        XmlDocument doc = new XmlDocument();
        XmlNode node = doc.CreateXmlDeclaration("1.0", "utf-8", "yes");
        doc.AppendChild(node);
        XmlNode xnode = doc.CreateElement("Root");
        doc.AppendChild(xnode);
        foreach (int got in taskList)
        {
            XmlElement children = createSon(got, doc);
            xnode.AppendChild(children);
        }

        doc.Save(Application.persistentDataPath + "/" + path);


    }
    /// <summary>
    /// Writes one NPCstate element per map entry, with id and stat attributes.
    /// </summary>
    void write_npc_xml(string path)
    {
        XmlDocument doc = new XmlDocument();
        XmlNode node = doc.CreateXmlDeclaration("1.0", "utf-8", "yes");
        doc.AppendChild(node);
        XmlNode xnode = doc.CreateElement("Root");
        doc.AppendChild(xnode);
        foreach (NPCstate got in npcmap.Values)
        {
            XmlElement children = createSon2(got, doc);
            xnode.AppendChild(children);
        }

        doc.Save(Application.persistentDataPath + "/" + path);

    }

    /// <summary>
    /// Builds one Taskschedule element whose id attribute holds the task id.
    /// </summary>
    XmlElement createSon(int got, XmlDocument xmlDoc)
    {
        XmlElement ele = xmlDoc.CreateElement("Taskschedule");
        XmlAttribute att = xmlDoc.CreateAttribute("id");
        att.InnerText = got.ToString();
        ele.Attributes.Append(att);

        return ele;

    }
    XmlElement createSon2(NPCstate got, XmlDocument xmlDoc)
    {
        XmlElement ele = xmlDoc.CreateElement("NPCstate");
        XmlAttribute att = xmlDoc.CreateAttribute("id");
        att.InnerText = got.id.ToString();
        ele.Attributes.Append(att);
        XmlAttribute att2 = xmlDoc.CreateAttribute("stat");
        att2.InnerText = got.stat.ToString();
        ele.Attributes.Append(att2);
        return ele;

    }
   
    /// <summary>
    /// Replaces the open list with ids read from the Root children's attributes, where an id
    /// attribute contributes its parsed integer.
    /// </summary>
    void loading_task_xml(string path)
    {
        taskList.Clear();
        XmlDocument xmldoc = new XmlDocument();
        xmldoc.LoadXml(LoadFile(path));
        XmlNode xn = xmldoc.SelectSingleNode("Root");
        if (xn.Name == "Root")
        {
            int parentAmount = xn.ChildNodes.Count;
            for (int i = 0; i < parentAmount; i++)
            {
                for (int j = 0; j < xn.ChildNodes[i].Attributes.Count; j++)
                {
                    int got=0;
                    XmlAttribute att = xn.ChildNodes[i].Attributes[j];
                    if (att.Name == "id")
                    {
                        got = int.Parse(att.Value.Trim());
                    }
                    taskList.Add(got);
                }

            }

        }
        // Makes the next UITaskOpen call announce the loaded list.
        first = true;

    }
    /// <summary>
    /// Posts the whole open list as "GetNewTask" once per load, then clears the flag.
    /// </summary>
    public void UITaskOpen()
    {
        if (first)
        {
            NotificationCenter.DefaultCenter().PostNotification(this, "GetNewTask", taskList);
            first = false;
        }
    }
    /// <summary>
    /// Each Root child becomes one NPCstate, and a missing id or stat attribute leaves that field
    /// at 0.
    /// </summary>
    void loading_npc_xml(string path)
    {
        npcmap.Clear();
        XmlDocument xmldoc = new XmlDocument();
        xmldoc.LoadXml(LoadFile(path));
        XmlNode xn = xmldoc.SelectSingleNode("Root");
        if (xn.Name == "Root")
        {
            int parentAmount = xn.ChildNodes.Count;
            for (int i = 0; i < parentAmount; i++)
            {
                NPCstate got = new NPCstate();
                for (int j = 0; j < xn.ChildNodes[i].Attributes.Count; j++)
                {
                    XmlAttribute att = xn.ChildNodes[i].Attributes[j];
                    if (att.Name == "id")
                    {
                        got.id = int.Parse(att.Value.Trim());
                    }
                    else if (att.Name == "stat")
                    {
                        got.stat = int.Parse(att.Value.Trim());
                    }
                }
                npcmap.Add(got.id, got);

            }


        }

    }

    /// <summary>
    /// Returns null when the file cannot be opened. Otherwise it returns the whole text.
    /// </summary>
    private string LoadFile(string path)
    {
        StreamReader sr = null;
        try
        {
            sr = File.OpenText(Application.persistentDataPath + "/" + path);
        }
        catch
        {
            return null;
        }
        string str = sr.ReadToEnd();
        sr.Close();
        return str;

    }
    /// <summary>
    /// Checks for the named file under the persistent data folder.
    /// </summary>
    public bool exist(string name)
    {
        FileInfo f = new FileInfo(Application.persistentDataPath + "/" + name);
        if (f.Exists)
        {
            return true;
        }
        return false;

    }

}


/// <summary>
/// Has the same name as the element that write_task_xml writes.
/// </summary>
public class Taskschedule
{
    public int id;

}
/// <summary>
/// Holds one entry of the NPC map and one saved NPCstate element.
/// </summary>
public class NPCstate
{
    public int id;
    public int stat;

}
