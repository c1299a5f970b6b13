/*
 * Uploads a player-made map to the server in three chained requests, and also sends rating and
 * download-count updates. PublicMap stores the slot in upLoadId and sends the map info. Each reply
 * handler carries the name that is both passed to MsgUtils.NewComMsg and registered in Start. On
 * Result 0 each handler starts the next request: info, then map XML, then chapter XML. getMapid
 * turns the slot into the id sent to the server, and the XML is rewritten to that id before
 * upload.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class SelfMapCenter : MonoBehaviour
{
    //单例
    static SelfMapCenter mInstance = null;
    /// <summary>
    /// Holds the slot being uploaded (1 to 3); the reply handlers read it to build the next step,
    /// so calling PublicMap again before the chain ends changes which slot the later steps load.
    /// </summary>
    private int upLoadId;
    //初始化
    public static SelfMapCenter GetInstance()
    {
        if (mInstance == null)
        {
            lock (typeof(Client))
            {
                if (mInstance == null)
                {
                    mInstance = new GameObject(typeof(SelfMapCenter).Name).AddComponent<SelfMapCenter>();
                }
            }
        }
        return mInstance;
    }
    // Use this for initialization
    void Start()
    {
        // Start replaces the static instance with this component, and registration happens only
        // here, so posts made before Start has run reach no handler on this object.
        mInstance = this;
        NotificationCenter.DefaultCenter().AddObserver(this, "ReturnSendMapInfo");
        NotificationCenter.DefaultCenter().AddObserver(this, "ReturnSendUserMap");
        NotificationCenter.DefaultCenter().AddObserver(this, "ReturnSendUserChapter");
        NotificationCenter.DefaultCenter().AddObserver(this, "ReturnSendMapScore");
        NotificationCenter.DefaultCenter().AddObserver(this, "ReturnSendMapDownNum");
    }
    // Update is called once per frame
    void Update()
    {

    }
    //发布地图
    public void PublicMap(int id)
    {
        // Only slots 1, 2 and 3 are uploaded; any other id does nothing.
        if (id > 0 && id < 4)
        {
            upLoadId = id;
            SendMapInfo(getUserGameMapInfo(id));
        }
    }
    //评分
    public void SendMapScore(int s, int mapid)
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        // Rating and download-count updates use the same message type and are told apart by field
        // "a": "2" here, with the score in "c", and "1" in SendMapDownNum.
        data.Add("a", "2");
        data.Add("b", mapid.ToString());
        data.Add("c", s.ToString());
        string str = PublicFunction.TransToJson(data);
        //str消息
        ComMsg comMsg = MsgUtils.NewComMsg(SERVERMESSAGE.G_USER_MAPINFO_UPDATE, "ReturnSendMapScore", str);
        ClientHandler.getInstance().SendMessageData(comMsg);
    }
    void ReturnSendMapScore(Notification ev)
    {
        ResultData result = (ResultData)ev.data;
        // A Result of 0 counts as success in every handler here; any other value shows nothing.
        if (result.Result == 0)
        {
            //保存成功提示
            SceneManage.GetInstance().m_UIPanelCombat.ShowText(HRLanguageManager.GetTextByKey("TEXT88"), 0);
        }
    }
    //发送地图下载量数据
    public void SendMapDownNum(int mapid)
    {
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("a", "1");
        data.Add("b", mapid.ToString());
        string str = PublicFunction.TransToJson(data);
        //str消息
        ComMsg comMsg = MsgUtils.NewComMsg(SERVERMESSAGE.G_USER_MAPINFO_UPDATE, "ReturnSendMapDownNum", str);
        ClientHandler.getInstance().SendMessageData(comMsg);
    }
    //地图下载量返回
    void ReturnSendMapDownNum(Notification ev)
    {
        ResultData result = (ResultData)ev.data;

        if (result.Result == 0)
        {
        }
    }
    //获取userGameMapInfo数据
    UserGameMapInfo getUserGameMapInfo(int id)
    {
        return SelfMapUtil.GetInstance().getUserGameMapInfo()[id];
    }
    //获取userGameMap数据
    GameMap getUserMap(int id)
    {
        int mapid = getMapid(id);
        GameMap gm = new GameMap();
        gm.mapid = mapid;
        // The chapter id is the map id times ten, e.g. 1000502 gives 10005020, matching the
        // rewrite in changeChapterId.
        gm.chapterid = mapid * 10;
        gm.xmltype = 1;
        gm.xmlname = getUserGameMapInfo(id).mapName;
        // The map XML is loaded under the slot id itself, while getUserChapter loads the chapter
        // under the slot id times ten, e.g. slot 2 reads 2 and 20.
        gm.xml = SelfMapUtil.GetInstance().LoadUserMap(id);
        gm.xml = changeMapId(gm.xml, id);
        return gm;
    }
    //获取userGameChapter数据
    GameMap getUserChapter(int id)
    {
        int mapid = getMapid(id);
        GameMap gm = new GameMap();
        gm.mapid = mapid;
        gm.chapterid = mapid * 10;
        // xmltype 2 marks the chapter upload and 1 the map upload; both go to G_USER_MAP_UPLOAD
        // and differ only in this field, the data and the callback name.
        gm.xmltype = 2;
        gm.xmlname = getUserGameMapInfo(id).mapName;
        gm.xml = SelfMapUtil.GetInstance().LoadUserMap(id * 10);
        gm.xml = changeChapterId(gm.xml, id);
        return gm;
    }
    //发送地图数据
    void SendMapInfo(UserGameMapInfo info)
    {
        //打开loading
        SceneManage.GetInstance().m_UIPanelCombat.OpenLoading("1/3");
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("mapName", info.mapName);
        int mapid = getMapid(info.id);
        data.Add("mapId", mapid.ToString());
        int accountid = SelfMapUtil.GetInstance().AccountID;
        data.Add("accountId", accountid.ToString());
        // The author is the account name saved in PlayerPrefs, or an empty string when none is
        // saved.
        data.Add("author", PlayerPrefs.GetString("SaveAccount", string.Empty));
        data.Add("rewardType", info.rewardType.ToString());
        data.Add("rewardNum", info.rewardNum.ToString());
        data.Add("demandType", info.demandType.ToString());
        data.Add("demandNum", info.demandNum.ToString());
        data.Add("lastTime", StringUtil.GetInstance().getNowTime());
        data.Add("score", "0.00");
        data.Add("num", "0");
        data.Add("down", "0");
        string str = PublicFunction.TransToJson(data);
        //str消息
        ComMsg comMsg = MsgUtils.NewComMsg(SERVERMESSAGE.G_USER_MAPINFO_UPLOAD, "ReturnSendMapInfo", str);
        ClientHandler.getInstance().SendMessageData(comMsg);
    }
    //地图信息返回
    void ReturnSendMapInfo(Notification ev)
    {
        ResultData result = (ResultData)ev.data;
        if (result.Result == 0)
        {
            GameMap gm = getUserMap(upLoadId);
            SendUserMap(gm);
        }
        // "returnShare" is posted with no sender or data whether or not the info upload succeeded;
        // on failure the chain stops here.
        NotificationCenter.DefaultCenter().PostNotification(null, "returnShare", null);
    }
    //发送地图数据
    void SendUserMap(GameMap d)
    {
        //设置loading
        SceneManage.GetInstance().m_UIPanelCombat.OpenLoading("2/3");
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("mapid", d.mapid.ToString());
        data.Add("chapterid", d.chapterid.ToString());
        data.Add("xmlname", d.xmlname.ToString());
        data.Add("xmltype", d.xmltype.ToString());
        data.Add("xml", d.xml);
        string str = PublicFunction.TransToJson(data);
        //str消息
        ComMsg comMsg = MsgUtils.NewComMsg(SERVERMESSAGE.G_USER_MAP_UPLOAD, "ReturnSendUserMap", str);
        ClientHandler.getInstance().SendMessageData(comMsg);
    }
    //地图信息返回
    void ReturnSendUserMap(Notification ev)
    {
        ResultData result = (ResultData)ev.data;

        if (result.Result == 0)
        {
            GameMap gm = getUserChapter(upLoadId);
            SendUserChapter(gm);
        }
    }
    string changeMapId(string xml, int id)
    {
        int mapid = getMapid(id);
        // Only exact attribute text is replaced, everywhere it occurs: for slot 2 and map id
        // 1000502, MapID="2" becomes MapID="1000502", while MapID="12" is left alone because the
        // quote must come right before the digits.
        xml = xml.Replace("MapID=\"" + id + "\"", "MapID=\"" + mapid + "\"");
        return xml;
    }
    string changeChapterId(string xml, int id)
    {
        int mapid = getMapid(id);
        // The two attributes must appear together in this order with one space between them, e.g.
        // chapterId="20" mapId="2" becomes chapterId="10005020" mapId="1000502"; any other layout
        // is left unchanged.
        xml = xml.Replace("chapterId=\"" + id * 10 + "\" mapId=\"" + id + "\"", "chapterId=\"" + mapid * 10 + "\" mapId=\"" + mapid + "\"");
        return xml;
    }
    //发送地图数据
    void SendUserChapter(GameMap d)
    {
        //改变loading
        SceneManage.GetInstance().m_UIPanelCombat.OpenLoading("3/3");
        Dictionary<string, string> data = new Dictionary<string, string>();
        data.Add("mapid", d.mapid.ToString());
        data.Add("chapterid", d.chapterid.ToString());
        data.Add("xmlname", d.xmlname.ToString());
        data.Add("xmltype", d.xmltype.ToString());
        data.Add("xml", d.xml);
        string str = PublicFunction.TransToJson(data);
        //str消息
        ComMsg comMsg = MsgUtils.NewComMsg(SERVERMESSAGE.G_USER_MAP_UPLOAD, "ReturnSendUserChapter", str);
        ClientHandler.getInstance().SendMessageData(comMsg);
    }
    //生成地图唯一id
    public int getMapid(int id)
    {
        int accountid = SelfMapUtil.GetInstance().AccountID;
        // Slots below 10 are padded to two digits. accountid + 10000 is added as integers before
        // the string join, so account 5 with slot 2 gives "10005" + "0" + "2" = 1000502, and with
        // slot 12 it gives 1000512.
        if (id < 10)
        {
            return int.Parse(accountid + 10000 + "0" + id);
        }
        // int.Parse throws OverflowException once the joined digits exceed int.MaxValue, which
        // happens when accountid + 10000 is above 21474836.
        return int.Parse(accountid + 10000 + "" + id);
    }
    //地图信息返回
    void ReturnSendUserChapter(Notification ev)
    {
        ResultData result = (ResultData)ev.data;

        if (result.Result == 0)
        {
            // Last step: on success it shows the saved message and closes the loading panel opened
            // in SendMapInfo.
            SceneManage.GetInstance().m_UIPanelCombat.ShowText(HRLanguageManager.GetTextByKey("Save1"), 0);
            SceneManage.GetInstance().m_UIPanelCombat.CloseLoading();
        }
    }
}
