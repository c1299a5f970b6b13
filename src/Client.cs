/*
 * Exchanges XML configuration and map files between local storage under
 * Application.persistentDataPath and a server, and also sends login, registration and talk
 * requests. Each request is a string dictionary turned into JSON, wrapped in a ComMsg with a
 * callback name, and sent through ClientHandler. Replies come back as Notification objects
 * carrying a ResultData. Uploads send one file at a time: UpLoad or UpLoadMAP fills a queue and
 * sends the first entry, and each success reply moves an index on and sends the next. The last
 * entry carries a different callback name, so its reply ends the run. Start must have run before
 * replies arrive, because it registers the callback names.
 */
using UnityEngine;
using System;
using System.Net.Sockets;
using System.Collections.Generic;
using System.Text;
using System.IO;

/// <summary>
/// 客户端的消息处理中心
/// 以后暂定为 ClientCom ..........不知道在业界有没有这么个名称
/// </summary>
public class Client : MonoBehaviour
{
    /// <summary>
    /// The single shared instance, created lazily by GetInstance.
    /// </summary>
    private static Client mInstance = null;

    /// <summary>
    /// Index into uplist of the document now being sent. Every path that ends an upload resets it
    /// to 0.
    /// </summary>
    private int up = 0;
    /// <summary>
    /// Queue for the current configuration upload. While it is non-empty, UpLoad refuses to start
    /// another run.
    /// </summary>
    private List<Document> uplist = new List<Document>();
    /// <summary>
    /// Index into upmaplist of the map now being sent, with the same reset rules as up.
    /// </summary>
    private int upmap = 0;
    private List<GameMap> upmaplist = new List<GameMap>();
    #region 缓存XML路径
    /// <summary>
    /// Fixed table of known configuration files, filled once by getAllPath.
    /// </summary>
    private List<Document> allDclist = new List<Document>();
    /// <summary>
    /// Maps a key made of xmltype followed by difficulty to a file path. getPathByDP fills it on
    /// first use.
    /// </summary>
    private Dictionary<string, string> allPathMap = new Dictionary<string, string>();
    #endregion

    /// <summary>
    /// On the first call, creates a new GameObject named after the class and attaches this
    /// component. The lock is checked twice so that two racing first calls cannot both create an
    /// instance.
    /// </summary>
    public static Client GetInstance()
    {
        if (mInstance == null)
        {
            lock (typeof(Client))
            {
                if (mInstance == null)
                {
                    mInstance = new GameObject(typeof(Client).Name).AddComponent<Client>();
                }
            }
        }
        return mInstance;
    }
    private void Start()
    {
        // Registers this component for every callback name that the upload, download and map
        // requests put into their messages.
        NotificationCenter.DefaultCenter().AddObserver(this, "docontinue");
        NotificationCenter.DefaultCenter().AddObserver(this, "doclose");
        NotificationCenter.DefaultCenter().AddObserver(this, "processDCList");

        NotificationCenter.DefaultCenter().AddObserver(this, "mapdocontinue");
        NotificationCenter.DefaultCenter().AddObserver(this, "mapdoclose");
        NotificationCenter.DefaultCenter().AddObserver(this, "processMAPList");
    }

    #region XML配置表的上传/下载
    /// <summary>
    /// Queues every file in the table that exists on disk, then starts the send chain. For example,
    /// if only npc0.xml and setup.xml exist, two entries are queued: index 0 goes out with
    /// "docontinue", and its reply sends index 1 with "doclose".
    /// </summary>
    public void UpLoad(int uid)
    {
        // Returns at once while an earlier upload's queue is still filled.
        if (uplist.Count > 0)
            return;
        List<Document> alldoc = getAllPath();
        for (int i = 0; i < alldoc.Count; i++)
        {
            if (exist(alldoc[i].path))
            {
                Document d = new Document();
                d.difficulty = alldoc[i].difficulty;
                d.accountId = uid;
                d.xmltype = alldoc[i].xmltype;
                // LoadFile returns null if the file cannot be opened, so xml may be null here.
                d.xml = LoadFile(alldoc[i].path);
                uplist.Add(d);
            }
        }

        if (uplist.Count > 0)
        {
            sendUpMsg();
        }

        // Reports progress before any reply arrives. With no files present it reports 0 of 0 and
        // sends nothing.
        SceneManage.GetInstance().m_Save.UpLoadProgress(0, uplist.Count);
    }
    //下载一条数据
    public void DownLoad(int uid)
    {
        // Only delegates. The reply is handled by processDCList.
        sendDownMsg(uid);
    }
    #endregion

    #region 请求XML配置表中map的数据
    public void maplist()
    {
        Dictionary<string, string> json = new Dictionary<string, string>();
        // The request body has one fixed entry. The reply is routed under "processMAPList".
        json.Add("a", "1");
        string result = PublicFunction.TransToJson(json);

        ComMsg msg = MsgUtils.NewComMsg(SERVERMESSAGE.G_USER_CHAPTER_LIST, "processMAPList", result);
        ClientHandler.getInstance().SendMessageData(msg);
    }
    private void processMAPList(Notification ev)
    {
        // Only Result 0 is handled. The payload decodes into a dictionary of entries keyed by int,
        // and each entry yields a GameMap with mapid and xmlname that is logged.
        ResultData temp = (ResultData)ev.data;
        List<GameMap> maplist = new List<GameMap>();
        if (temp.Result == 0)
        {
            Dictionary<int, Dictionary<string, string>> data = new Dictionary<int, Dictionary<string, string>>();
            PublicFunction.DecodeJson(temp.JsonData, out data);
            Debug.Log("结果的个数" + data.Values.Count);
            foreach (var v in data.Values)
            {
                GameMap mp = new GameMap();
                mp.mapid = PublicFunction.GetIntFromDic(v, "mapid");
                mp.xmlname = PublicFunction.GetStringFromDic(v, "xmlname");

                Debug.Log("GameMap === " + mp.mapid + "//" + mp.xmlname);
            }
        }
    }
    #endregion


    #region 注册/登录
    /// <summary>
    /// 登录
    /// </summary>
    public void login(string name, string pwd)
    {
        // Sends the name and password under keys "a" and "b". The reply is routed under
        // "ReturnLogin".
        Debug.Log("login");
        Dictionary<string, string> json = new Dictionary<string, string>();
        json.Add("a", name);
        json.Add("b", pwd);

        string result = PublicFunction.TransToJson(json);
        ComMsg msg = MsgUtils.NewComMsg(SERVERMESSAGE.G_ACCOUNT_LOGIN, "ReturnLogin", result);
        ClientHandler.getInstance().SendMessageData(msg);
    }
    /// <summary>
    /// 注册
    /// </summary>
    public void register(string name, string pwd, string email)
    {
        // Sends name, password and email under keys "a", "b" and "c". The reply is routed under
        // "ReturnGister".
        Debug.Log("register");
        Dictionary<string, string> json = new Dictionary<string, string>();
        json.Add("a", name);
        json.Add("b", pwd);
        json.Add("c", email);

        string result = PublicFunction.TransToJson(json);
        ComMsg msg = MsgUtils.NewComMsg(SERVERMESSAGE.G_LOGIN_CREATE, "ReturnGister", result);
        ClientHandler.getInstance().SendMessageData(msg);
    }
    /// <summary>
    /// 登录返回
    /// </summary>
    private void proesslogin(Notification ev)
    {
        // Branches on the result codes 0, 1 and 2, and decodes the payload in each branch. Only
        // code 0 reads field "a" as an int.
        ResultData testResult = (ResultData)ev.data;
        if (testResult.Result == 0)
        {
            Dictionary<string, string> data = PublicFunction.DecodeJson(testResult.JsonData);
            int s = PublicFunction.GetIntFromDic(data, "a");
        }
        if (testResult.Result == 1)
        {
            Dictionary<string, string> data = PublicFunction.DecodeJson(testResult.JsonData);
            
        }
        if (testResult.Result == 2)
        {
            Dictionary<string, string> data = PublicFunction.DecodeJson(testResult.JsonData);
          
            
        }
    }

    /// <summary>
    /// 注册返回
    /// </summary>
    private void proessregister(Notification ev)
    {
        // Decodes the payload and reads field "a" only when Result is 0.
        ResultData testResult = (ResultData)ev.data;
        if (testResult.Result == 0)
        {
            Dictionary<string, string> data = PublicFunction.DecodeJson(testResult.JsonData);
            int s = PublicFunction.GetIntFromDic(data, "a");
            
        }
    }
    #endregion



    #region server cache
    /// <summary>
    /// 聊天
    /// </summary>
    public void sendTalk()
    {
        // Sends a fixed text under key "a". The reply is routed under "getAllTalk".
        string aa = " i send talk";
        Dictionary<string, string> json = new Dictionary<string, string>();
        json.Add("a", aa);
        string result = PublicFunction.TransToJson(json);
        ComMsg msg = MsgUtils.NewComMsg(SERVERMESSAGE.G_COMBAT_Talk, "getAllTalk", result);
        ClientHandler.getInstance().SendMessageData(msg);
    }

    private void getAllTalk(Notification ev)
    {
        // On Result 0, shows the reply's field "a" through NGUIDebug.
        ResultData testResult = (ResultData)ev.data;
        if (testResult.Result == 0)
        {
            Dictionary<string, string> data = PublicFunction.DecodeJson(testResult.JsonData);
            string a = PublicFunction.GetStringFromDic(data, "a");
            NGUIDebug.Log(a);
        }
    }


    //===================================-- 上传 --=========================================
    /// <summary>
    /// 上传XML配置文件.
    /// 一个XML配置
    /// string(XML文件) ，int（XML类型编号），int （游戏难度编号）
    /// </summary>

    private void sendUpMsg()
    {
        // Sends uplist[up], which requires up to be below uplist.Count. With three entries,
        // indexes 0 and 1 go out with "docontinue" and index 2 with "doclose".
        Document d = uplist[up];
        Dictionary<string, string> json = new Dictionary<string, string>();
        json.Add("difficulty", d.difficulty.ToString());
        json.Add("accountId", d.accountId.ToString());
        json.Add("xmltype", d.xmltype.ToString());
        json.Add("xml", d.xml);

        string result = PublicFunction.TransToJson(json);
        ComMsg msg = MsgUtils.NewComMsg(SERVERMESSAGE.G_UP_LOAD, "docontinue", result);
        // The last entry takes the closing callback, so its reply ends the chain instead of asking
        // for another send.
        if (up == (uplist.Count - 1))
        {
            msg = MsgUtils.NewComMsg(SERVERMESSAGE.G_UP_LOAD, "doclose", result);
        }
        ClientHandler.getInstance().SendMessageData(msg);
    }
    private void docontinue(Notification ev)
    {
        // On success, moves to the next entry, reports progress and sends it. On any other code,
        // clears the queue and posts UpLoadFinshed with 1.
        ResultData temp = (ResultData)ev.data;
        if (temp.Result == 0)
        {
            up++;
            SceneManage.GetInstance().m_Save.UpLoadProgress(up, uplist.Count);
            sendUpMsg();
        }
        else
        {
            up = 0;
            uplist.Clear();
            NotificationCenter.DefaultCenter().PostNotification(this, "UpLoadFinshed", 1);
        }
    }
    private void doclose(Notification ev)
    {
        // Both outcomes reset up and clear uplist, so a later UpLoad can start. Success also
        // reports full progress and posts UpLoadFinshed with 0. Failure posts 1.
        ResultData temp = (ResultData)ev.data;
        if (temp.Result == 0)
        {
            SceneManage.GetInstance().m_Save.UpLoadProgress(uplist.Count, uplist.Count);
            up = 0;
            uplist.Clear();
            NotificationCenter.DefaultCenter().PostNotification(this, "UpLoadFinshed", 0);
        }
        else
        {
            up = 0;
            uplist.Clear();
            NotificationCenter.DefaultCenter().PostNotification(this, "UpLoadFinshed", 1);
        }

    }

    /// <summary>
    /// 下载协议
    /// int uid  账号id
    /// </summary>
    public void sendDownMsg(int uid)
    {
        // Sends the account id under "a". The reply arrives as "processDCList".
        Dictionary<string, string> json = new Dictionary<string, string>();
        json.Add("a", uid.ToString());
        string result = PublicFunction.TransToJson(json);
        ComMsg msg = MsgUtils.NewComMsg(SERVERMESSAGE.G_DOWD_LOAD, "processDCList", result);
        ClientHandler.getInstance().SendMessageData(msg);
    }
    private void processDCL(Notification ev)//详细信息
    {
        // Parses a single flat document from the payload and writes it to its mapped file when
        // Result is 0.
        ResultData temp = (ResultData)ev.data;
        if (temp.Result == 0)
        {
            Document d = parseToDocument(temp.JsonData);
            WriteDocument(d);
        }
    }
    private void processLastDCL(Notification ev)//详细信息
    {
        // Handles a single document like processDCL, then runs initSetup, InitNew with
        // ServerManage.play.chapterId, and closes "PanelSet". The file is written before these
        // calls run.
        ResultData temp = (ResultData)ev.data;
        if (temp.Result == 0)
        {
            Document d = parseToDocument(temp.JsonData);
            WriteDocument(d);
            SetupUtil.GetInstance().initSetup();
            SceneManage.GetInstance().InitNew(ServerManage.play.chapterId);
            SceneManage.GetInstance().CloseScene("PanelSet");
        }
    }
    private void processDCList(Notification ev)
    {
        // Result 0 writes every entry and posts DownLoadFinshed with 0. A positive Result posts
        // DownLoadFinshed with 1. A negative Result posts nothing.
        ResultData temp = (ResultData)ev.data;
        if (temp.Result == 0)
        {
            Dictionary<int, Dictionary<string, string>> data = new Dictionary<int, Dictionary<string, string>>();
            PublicFunction.DecodeJson(temp.JsonData, out data);
            foreach (var item in data.Values)
            {
                Document d = new Document();
                d.id = PublicFunction.GetIntFromDic(item, "id");
                d.accountId = PublicFunction.GetIntFromDic(item, "accountId");
                d.difficulty = PublicFunction.GetIntFromDic(item, "difficulty");
                d.xmltype = PublicFunction.GetIntFromDic(item, "xmltype");
                d.xml = PublicFunction.GetStringFromDic(item, "xml");
                WriteDocument(d);
            }
            NotificationCenter.DefaultCenter().PostNotification(this, "DownLoadFinshed", 0);
        }
        if (temp.Result > 0)
        {
            NotificationCenter.DefaultCenter().PostNotification(this, "DownLoadFinshed", 1);
        }

    }
    private Document parseToDocument(string json)
    {
        // Reads the same fields as each entry in processDCList, but from one flat JSON object.
        Dictionary<string, string> data = PublicFunction.DecodeJson(json);
        Document d = new Document();
        d.id = PublicFunction.GetIntFromDic(data, "id");
        d.accountId = PublicFunction.GetIntFromDic(data, "accountId");
        d.difficulty = PublicFunction.GetIntFromDic(data, "difficulty");
        d.xmltype = PublicFunction.GetIntFromDic(data, "xmltype");
        d.xml = PublicFunction.GetStringFromDic(data, "xml");
        return d;
    }
    /// <summary>
    /// 把数据写入XML文件中.
    /// </summary>
    private void WriteDocument(Document d)
    {
        // Builds the lookup key by joining the numbers as text. For example, xmltype 5 with
        // difficulty 2 gives "52", which maps to task2.xml. A document whose key is not in the
        // table is silently skipped.
        string s = d.xmltype + string.Empty + d.difficulty;
        string path = getPathByDP(s);
        if (path != null)
        {
            string xml = prestring(d.xml);
            WriteFile(xml, path);
        }
    }
    /// <summary>
    /// 有+号的问题修改
    /// </summary>
    private string prestring(string oldxml)
    {
        // Replaces each left curly double quote with a straight double quote before writing. Other
        // characters are left unchanged.
        StringBuilder sb = new StringBuilder(oldxml);
        return sb.Replace("“", "\"").ToString();
    }

    /// <summary>
    /// 所有XML文件的路径
    /// </summary>
    private List<Document> getAllPath()
    {
        // Entries are built as (difficulty, xmltype, path). The list fills only when empty, so
        // later calls return the same list.
        if (allDclist.Count < 1)
        {
            allDclist.Add(new Document(0, 1, "achieve.xml"));
            allDclist.Add(new Document(0, 2, "npc0.xml"));
            allDclist.Add(new Document(1, 2, "npc1.xml"));
            allDclist.Add(new Document(2, 2, "npc2.xml"));
            allDclist.Add(new Document(0, 3, "player0.xml"));
            allDclist.Add(new Document(1, 3, "player1.xml"));
            allDclist.Add(new Document(2, 3, "player2.xml"));
            allDclist.Add(new Document(0, 4, "setup.xml"));
            allDclist.Add(new Document(0, 5, "task0.xml"));
            allDclist.Add(new Document(1, 5, "task1.xml"));
            allDclist.Add(new Document(2, 5, "task2.xml"));
            allDclist.Add(new Document(0, 6, "assess0.xml"));
            allDclist.Add(new Document(1, 6, "assess1.xml"));
            allDclist.Add(new Document(2, 6, "assess2.xml"));
            allDclist.Add(new Document(0, 7, "cloth.xml"));
        }
        return allDclist;
    }
    private string getPathByDP(string id)
    {
        if (allPathMap.Count < 1)
        {
            List<Document> temp = getAllPath();
            for (int i = 0; i < temp.Count; i++)
            {
                // Gives the 15 distinct keys 10, 20, 21, 22, 30, 31, 32, 40, 50, 51, 52, 60, 61,
                // 62 and 70. Dictionary.Add would throw if two entries ever produced the same key.
                string key = temp[i].xmltype + string.Empty + temp[i].difficulty;
                allPathMap.Add(key, temp[i].path);

            }
        }
        // A key not in the table returns null, which callers treat as "don't write".
        if (allPathMap.ContainsKey(id))
        {
            return allPathMap[id];
        }
        return null;
    }
    /// <summary>
    /// 读取数据
    /// </summary>
    private string LoadFile(string path)
    {
        // The path is relative to persistentDataPath. Only a failure to open returns null; an
        // exception during the read itself still propagates.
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
    /// 写
    /// </summary>
    public void WriteFile(string info, string path)
    {
        StreamWriter sw = null;

        // CreateText creates the file or overwrites it. It throws if the containing folder does
        // not exist, such as the "xml" subfolder used by map paths.
        FileInfo t = new FileInfo(Application.persistentDataPath + "/" + path);
        sw = t.CreateText();
        sw.Write(info);
        sw.Close();
    }

    private bool exist(string path)
    {
        int difficulty = ServerManage.difficulty;
        // Checks only whether the file exists under persistentDataPath.
        FileInfo t = new FileInfo(Application.persistentDataPath + "/" + path);
        if (t.Exists)
        {
            return true;
        }
        return false;
    }

    private void createDirectory()
    {
        // Creates the "xml" subfolder that map file paths use, when it is missing.
        if (!Directory.Exists(Application.persistentDataPath + "/xml"))//如果不存在文件夹就新建
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/xml");
        }
    }

    public void TestPro()
    {
        // Round-trips a PotoMsg through HeadDecode's serial and parseFrom. It then parses two
        // local JSON files into ResultData and logs their payload lengths.
        HeadDecode hd = new HeadDecode();
        string sc = LoadFile("Test.xml");
        PotoMsg s = new PotoMsg();
        s.key = 100;
        s.msg = sc;
        byte[] btss = hd.serial(s);
        PotoMsg ss = hd.parseFrom(btss);

        //testresult
        string dd = LoadFile("json.txt");
        ResultData d1 = DealMessageBackResult1(dd, "111");
        Debug.Log("josn1的长度" + d1.JsonData.Length);
        string dd1 = LoadFile("json2.txt");
        ResultData d11 = DealMessageBackResult1(dd1, "222");
        Debug.Log("josn2的长度" + d11.JsonData.Length);

    }
    private ResultData DealMessageBackResult1(string data, string keyMsg)
    {
        // Takes the result code from field "cd" and the payload from field "dt", and keeps the raw
        // text as the third argument.
        Dictionary<string, string> dja = PublicFunction.DecodeJsonResult(data);
        ResultData backResult = new ResultData(PublicFunction.GetIntFromDic(dja, "cd"),
            PublicFunction.GetStringFromDic(dja, "dt"), data) { KeyMsg = keyMsg };
        return backResult;
    }

    #region 地图数据本地上传

    /// <summary>
    /// Works like UpLoad but for map files, with no progress reporting. xmlname is the file name
    /// without its extension, so "xml/2001.xml" gives "2001".
    /// </summary>
    public void UpLoadMAP()
    {
        // Returns at once while an earlier map upload's queue is still filled.
        if (upmaplist.Count > 0)
            return;
        List<GameMap> alldoc = getAllMapPath();
        for (int i = 0; i < alldoc.Count; i++)
        {
            if (exist(alldoc[i].path))
            {
                GameMap d = new GameMap();
                d.mapid = alldoc[i].mapid;
                d.chapterid = alldoc[i].chapterid;
                d.xmltype = alldoc[i].xmltype;
                d.xmlname = Path.GetFileNameWithoutExtension(alldoc[i].path);
                d.xml = LoadFile(alldoc[i].path);
                upmaplist.Add(d);
            }
        }

        if (upmaplist.Count > 0)
        {
            sendMapUpMsg();
        }

    }
    private void sendMapUpMsg()
    {
        // Sends upmaplist[upmap]. The last index takes "mapdoclose" so that its reply ends the
        // chain.
        GameMap d = upmaplist[upmap];
        Dictionary<string, string> json = new Dictionary<string, string>();
        json.Add("mapid", d.mapid.ToString());
        json.Add("chapterid", d.chapterid.ToString());
        json.Add("xmlname", d.xmlname.ToString());
        json.Add("xmltype", d.xmltype.ToString());
        json.Add("xml", d.xml);

        string result = PublicFunction.TransToJson(json);
        ComMsg msg = MsgUtils.NewComMsg(SERVERMESSAGE.G_MAP_UPLOAD, "mapdocontinue", result);
        if (upmap == (upmaplist.Count - 1))
        {
            msg = MsgUtils.NewComMsg(SERVERMESSAGE.G_MAP_UPLOAD, "mapdoclose", result);
        }
        ClientHandler.getInstance().SendMessageData(msg);
    }
    private void mapdocontinue(Notification ev)
    {
        // On success, moves upmap on and sends the next map. On failure, clears the queue with no
        // notification, unlike the configuration upload.
        ResultData temp = (ResultData)ev.data;
        if (temp.Result == 0)
        {
            upmap++;
            Debug.Log(upmap);
            sendMapUpMsg();
        }
        else
        {
            upmap = 0;
            upmaplist.Clear();
        }
    }
    private void mapdoclose(Notification ev)
    {
        // Success or failure, the upload is over and the list is freed for the next one.
        upmap = 0;
        upmaplist.Clear();

    }


    private List<GameMap> getAllMapPath()
    {
        List<GameMap> res = new List<GameMap>();

        // Scans ids 2001 to 2204. For each id i it checks xml/i.xml, recorded as xmltype 1, and
        // xml/(i*10).xml, recorded as xmltype 2. For example, i = 2003 checks 2003.xml and
        // 20030.xml, and both entries get chapterid 20030.
        for (int i = 2001; i < 2205; i++)
        {
            string alpath = "xml/" + i + ".xml";
            string alpath1 = "xml/" + (i * 10) + ".xml";
            if (exist(alpath))
            {
                res.Add(new GameMap(i, i * 10, alpath, 1));
            }
            if (exist(alpath1))
            {
                res.Add(new GameMap(i, i * 10, alpath1, 2));
            }
        }
        return res;
    }
    #endregion 
    #endregion
}
/// <summary>
/// One configuration file. The three-argument constructor builds table entries that carry a path.
/// The empty constructor builds transfer payloads that carry id, accountId and xml.
/// </summary>
public class Document
{
    public int id;
    public int difficulty;
    public int accountId;
    public int xmltype;
    public string xml;
    public string path;
    public Document(int d, int x, string p)
    {
        this.difficulty = d;
        this.xmltype = x;
        this.path = p;
    }
    public Document()
    {

    }

}

/// <summary>
/// One map file. The three-argument constructor always sets xmltype to 1, while the four-argument
/// one takes the type explicitly.
/// </summary>
public class GameMap
{
    public int id;
    public int mapid;
    public int chapterid;
    public int xmltype;
    public string xmlname = string.Empty;
    public string xml = string.Empty;
    /// <summary>
    /// 文件地址
    /// </summary>
    public string path = string.Empty;

    public GameMap()
    {

    }
    public GameMap(int mid, int cid, string xl)
    {
        this.mapid = mid;
        this.chapterid = cid;
        this.xmltype = 1;
        this.path = xl;
    }
    public GameMap(int mid, int cid, string xl, int type)
    {
        this.mapid = mid;
        this.chapterid = cid;
        this.xmltype = type;
        this.path = xl;
    }
}
