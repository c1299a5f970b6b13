/*
 * Owns the one TCP connection to the game server. Outgoing messages are sent as protobuf PotoMsg
 * bodies with a length header added, and a background read callback cuts the incoming byte stream
 * back into whole message bodies. Bodies wait in a locked queue, and Update hands one to
 * dispenseMessage every fifth frame, which posts a notification under the handler name
 * SendMessageData recorded for that message key. Parser state sits in static fields (headLenth,
 * realLenth, cacheBts, head) that persist between reads, so a message split across reads is
 * rebuilt on a later callback. A separate set of dictionaries tracks pending requests by name with
 * a five-second resend window.
 */
using UnityEngine;
using System.Collections;
using System.Net.Sockets;
using System;
using System.IO;
using System.Collections.Generic;

public class ClientHandler : MonoBehaviour
{
    /// <summary>
    /// 连接
    /// </summary>
    private static TcpClient _client;
    /// <summary>
    /// 和服务端交互服务端数据变量对象
    /// </summary>
    private static byte[] data;

    private static int port = 8888;// 端口

    static string ip = "192.168.0.101";//上线前需要修改控制

    static int clinet_ReceiveBufferSize = 65536;



    private static StreamWriter sw;
    private static StreamReader sr;

    private static GameObject obj;
    private static ClientHandler intance;

    /// <summary>
    /// 1 means a reconnect was asked for while a message body was half read, so it runs on the next
    /// ReConnect call.
    /// </summary>
    private int canrecon = 0;

    /// <summary>
    /// Message key to notification name for replies. Each key holds one name, and the latest
    /// sender's name wins.
    /// </summary>
    protected Dictionary<int, string> mDicMPress = new Dictionary<int, string>();
    /// <summary>
    /// Pending requests by name, with their send times and the names that expect replies without
    /// waiting.
    /// </summary>
    protected Dictionary<string, string> mDicMessage = new Dictionary<string, string>();
    protected Dictionary<string, float> mDicMessageTime = new Dictionary<string, float>();
    protected Dictionary<string, string> mDicMessageOnlyReveive = new Dictionary<string, string>();
    /// <summary>
    /// Keys that OnRegisterPhp treats as already registered.
    /// </summary>
    protected Dictionary<int, bool> mDicRegisterPhp = new Dictionary<int, bool>();









    /// <summary>
    /// True when the next bytes start with a 4-byte length header; false while a body is being
    /// collected in cacheBts.
    /// </summary>
    private static bool headLenth = true;
    /// <summary>
    /// Body length from the current header, with the 4 header bytes excluded.
    /// </summary>
    private static int realLenth;
    /// <summary>
    /// Body bytes received so far for a message that spans several reads.
    /// </summary>
    private static byte[] cacheBts;
    /// <summary>
    /// Whole bodies waiting for Update. They are filled on the read callback thread, so every
    /// access is locked.
    /// </summary>
    private static Queue<byte[]> bts_list = new Queue<byte[]>();

    /// <summary>
    /// A tail of 4 bytes or fewer left at the end of a read, joined in front of the next read's
    /// data.
    /// </summary>
    private static byte[] head = null;
    /// <summary>
    /// 获取该类实例对象
    /// </summary>
    /// <returns></returns>
    public static ClientHandler getInstance()
    {
        // The first call chooses the host from SceneManage's IP setting, lets GAME_SERVER override
        // host and port, then runs InitPoto and connects.
        if (intance == null)
        {
            obj = new GameObject("Server_Connection");
            intance = obj.AddComponent<ClientHandler>();
            if (SceneManage.GetInstance().m_IP == SceneManage.IP.test)
            {
                ip = "192.168.0.101";
            }
            else
            {
                ip = "203.0.113.10";
            }
            // GAME_SERVER ("host:port") points the game at another server, such as a local stand-in.
            string server = Environment.GetEnvironmentVariable("GAME_SERVER");
            if (!string.IsNullOrEmpty(server))
            {
                // Expects host:port. A value without a colon, or with a port that is not a number,
                // throws here.
                ip = server.Split(':')[0];
                port = int.Parse(server.Split(':')[1]);
            }
            intance.InitPoto();
            intance.OpenNet();
        }

        return intance;
    }



    /// <summary>
    /// 开启连接
    /// </summary>
    public void OpenNet()
    {
        // Connect blocks until it succeeds or fails. On success the first async read starts into
        // data with ReceiveMessage as callback; a failure is only logged, and the next send then
        // retries through reaSend.
        _client = new TcpClient();
        try
        {
            _client.Connect(ip, port);
            data = new byte[clinet_ReceiveBufferSize];
            _client.GetStream().BeginRead(data, 0, System.Convert.ToInt32(clinet_ReceiveBufferSize), new AsyncCallback(intance.ReceiveMessage), null);
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
        }
    }
    /// <summary>
    /// 关闭连接
    /// </summary>
    public void CloseNet()
    {
        _client.Close();
    }

	void Start(){
	}
	void Update(){
        // At most one message is dispatched every fifth frame, so a burst of ten replies takes
        // about fifty frames to reach its handlers.
        if (bts_list.Count > 0 && Time.frameCount % 5 == 0)
        {
            byte[] bts;
            lock (bts_list) { bts = bts_list.Dequeue(); }
            dispenseMessage(bts);
        }
    }

    /// <summary>
    /// 发送协议
    /// </summary>
    /// <param name="msg">在客户端定义的"协议类"对象.</param>
    public void SendMessageData(ComMsg msg)
    {
        // The reply handler is recorded before writing, so a reply that arrives quickly can still
        // be matched.
        AddmDicMPress(msg.Msgkey, msg.ProcessName);
        byte[] baos = MsgtoByte(msg);
        //添加包头
        baos = HeadDecode.addHeadLenth(baos);
        try
        {
            _client.GetStream().Write(baos, 0, baos.Length);
            _client.GetStream().Flush();
        }
        catch (Exception e)
        {
            // A failed write reconnects and sends the same framed bytes once more.
            Debug.Log(e.ToString());
			reaSend(baos);
        }
    }
	
    public void ReConnect() {
        // Reconnects at once only at a header boundary. Mid-body it just sets canrecon, and the
        // next call resets the parser and reconnects.
        if (canrecon == 0)
        {
            if (headLenth)
            {
                //重连
                CloseNet();
                OpenNet();
            }
            else { 
             canrecon=1;
            }
        }
        else {
            headLenth = true;
            cacheBts = new byte[0];
            head = null;
            CloseNet();
            OpenNet();
            canrecon = 0;
        }
    }

    private void reaSend(byte[] data1)
    {
        // The parser is reset because a half-read message from the old connection never continues
        // on the new one.
        CloseNet();
        headLenth = true;
        cacheBts = new byte[0];
        head = null;
        OpenNet();
        try
        {
            _client.GetStream().Write(data1, 0, data1.Length);
            _client.GetStream().Flush();
        }
        catch (Exception e)
        {
            Debug.Log(e.ToString());
        }
    }
    /// <summary>
    /// 序列化和反序列化
    /// </summary>
    /// <param name="msg"></param>
    /// <returns></returns>
    private byte[] MsgtoByte(ComMsg msg)
    {
        // Only the key and the JSON body go on the wire; ProcessName stays on this side.
        PotoMsg potoMsg = new PotoMsg();
        potoMsg.key = msg.Msgkey;
        potoMsg.msg = msg.Msg;
        return serial(potoMsg);
    }
    private ComMsg BytetoMsg(byte[] bts) {
        PotoMsg potoMsg = parseFrom(bts);
        ComMsg msg = new ComMsg();
        msg.Msgkey = potoMsg.key;
        msg.Msg = potoMsg.msg;
        return msg;
    }
    private void InitPoto() {
        PotoMsg s = new PotoMsg();
        // Serializes a throwaway message once at start-up; any exception is swallowed.
        s.key = 1; //1是测试返回  
        s.msg = "1";
        try
        {
            serial(s);
        }
        catch (Exception) {
        }
    }

    /// <summary>
    /// 序列化
    /// </summary>
    /// <param name="msg"></param>
    /// <returns></returns>
    private byte[] serial(PotoMsg msg)
    {
        // Rewinds the stream and copies its full length into a new array.
        using (MemoryStream recacheBts = new MemoryStream())
        {
            ProtoBuf.Serializer.Serialize(recacheBts, msg);
            byte[] buffer = new byte[recacheBts.Length];
            recacheBts.Position = 0;
            recacheBts.Read(buffer, 0, buffer.Length);
            return buffer;
        }
    }
    /// <summary>
    /// 反序列化
    /// </summary>
    /// <param name="msg"></param>
    /// <returns></returns>
    private PotoMsg parseFrom(byte[] msg)
    {
        // Copies the bytes into a stream and rewinds it so deserialization starts at the first
        // byte.
        using (MemoryStream ms = new MemoryStream())
        {
            ms.Write(msg, 0, msg.Length);
            ms.Position = 0;
            PotoMsg tt = ProtoBuf.Serializer.Deserialize<PotoMsg>(ms);
            return tt;

        }
    }

    #region 接受数据
    /// <summary>
    /// Runs on a thread-pool callback, not the main thread. An EndRead failure, or a read of zero
    /// bytes because the server closed the connection, returns without calling BeginRead again, so
    /// nothing more arrives until OpenNet starts a new read.
    /// </summary>
    public void ReceiveMessage(IAsyncResult ar)
    {
        int bytesRead = 0;
        try
        {
            try
            {
                if (_client.GetStream().CanRead)
                {
                    bytesRead = _client.GetStream().EndRead(ar);
                }
            }
            catch (System.Exception)
            {
                return;
            }
            if (bytesRead > clinet_ReceiveBufferSize)
            {
                Debug.Log("消息过长");
                return;
            }
            if (bytesRead < 1)
                return;
            // headLenth decides whether this read begins with a header or continues a body in
            // progress.
            if (headLenth)
            {
                pressHead(bytesRead);
            }
            else {
                pressBody(bytesRead);
            }
            //开始下一次接收   
            _client.GetStream().BeginRead(data, 0, System.Convert.ToInt32(clinet_ReceiveBufferSize), new AsyncCallback(ReceiveMessage), null);
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
    }

    /// <summary>
    /// If head holds a leftover tail, it is joined in front of data and its length added to
    /// bytesRead. With a 10-byte body, 14 bytes read is one exact message, 9 bytes start a partial
    /// one, and 30 bytes give one message plus 16 bytes for continueRead.
    /// </summary>
    private void pressHead(int bytesRead) {
        byte[] bts2 = HeadDecode.readData(data, data.Length);
        if (head != null)
        {
            bts2 = HeadDecode.addBytes(head, data);
            realLenth = HeadDecode.BytesToInt(bts2, 0);
            bytesRead += head.Length;
            head = null;
        }
        else
        {
            realLenth = HeadDecode.BytesToInt(data, 0);
        }
        
        if (realLenth == bytesRead - 4)
        {
            oneStepDown(bts2, bytesRead);
        }
        else if (realLenth + 4 > bytesRead)
        {
            joincache(bts2, bytesRead);
        }
        else
        {
            byte[] bts3 = HeadDecode.readData(bts2, bytesRead);
            continueRead(bts3);
        }
        // Clearing stops stale bytes from being read as part of the next message.
        Array.Clear(data, 0, data.Length);
    }
    private void pressBody(int bytesRead) {
        // With realLenth 100 and 70 bytes cached, a read of 30 completes the body, 20 is appended
        // and waits, and 50 goes to presspacket.
        if (realLenth == cacheBts.Length + bytesRead)
        {
            //一步到位
            cachejoinqueue(bytesRead);
            cacheBts = new byte[0];
            headLenth = true;
        }
        else if (realLenth < cacheBts.Length + bytesRead)
        {
            presspacket(bytesRead);
        }
        else
        {
            byte[] bts = HeadDecode.readData(data, bytesRead);
            cacheBts = HeadDecode.addBytes(cacheBts, bts);
        }
        Array.Clear(data, 0, data.Length);
    }
    private void presspacket(int bytesRead) {
        // With realLenth 100, 70 cached and 50 read, the first 30 bytes finish the message and the
        // other 20, starting at offset 30, are parsed as new headers.
        int pressOne = realLenth - cacheBts.Length;
        cachejoinqueue(pressOne);
        int pressTwo = bytesRead - pressOne;
        presscontinueRead(data, pressOne, pressTwo);
    }
    //根据头部继续读取数据
    private void continueRead(byte[] bts3)
    {
        //读取完整数据
        byte[] bts4 = HeadDecode.readData(bts3, realLenth + 4);
        //去除包头
        bts4 = HeadDecode.removeHeadLenth(bts4);
        lock (bts_list) { bts_list.Enqueue(bts4); }
        //获取剩下的数据
        int cout = realLenth + 4;
        // bts3 starts with one whole message of realLenth + 4 bytes; the rest, from that offset to
        // the end, goes to presscontinueRead, which calls back here for each further whole
        // message.
        int firstt = bts3.Length;
        int second = firstt - cout;
        presscontinueRead(bts3, cout, second);
    }
    private void presscontinueRead(byte[] bts3,int first,int second) {
        // A remainder over 4 bytes has a readable header and is sorted as in pressHead. A
        // remainder of 4 bytes or fewer is kept in head, so even a whole header with an empty body
        // waits for the next read.
        byte[] bts5 = HeadDecode.readData(bts3, first, second);
        if (second > 4)
        {
            realLenth = HeadDecode.BytesToInt(bts5, 0);
            if (realLenth + 4 < second)
            {
                continueRead(bts5);
            }
            else if (realLenth + 4 == second)
            {
                oneStepDown(bts5, second);
            }
            else
            {
                cacheBts = HeadDecode.removeHeadLenth(bts5);
                headLenth = false;
            }
        }
        else
        {
            head = bts5;
            headLenth = true;
            cacheBts = new byte[0];
        }
    }
    private void cachejoinqueue(int lenth) {
        // Appends the first lenth bytes of data to cacheBts and queues the assembled cache as one
        // body; callers then reset or replace cacheBts.
        byte[] bts = HeadDecode.readData(data, lenth);
        cacheBts = HeadDecode.addBytes(cacheBts, bts);
        byte[] bts2 = HeadDecode.readData(cacheBts, cacheBts.Length);
        lock (bts_list) { bts_list.Enqueue(bts2); }
    }
    private void joincache(byte[] alldata, int lenth) {
        // A message too long for this read: its body bytes after the header go to cacheBts, and
        // parsing switches to body mode.
        byte[] bts7 = HeadDecode.readData(alldata, lenth);
        cacheBts = HeadDecode.removeHeadLenth(bts7);
        headLenth = false;
    }
    private void oneStepDown(byte[] alldata, int lehth) {
        // Exactly one whole message: the header is stripped, the body queued, and a header
        // expected next.
        byte[] bts7 = HeadDecode.readData(alldata, lehth);
        bts7 = HeadDecode.removeHeadLenth(bts7);
        lock (bts_list) { bts_list.Enqueue(bts7); }
        headLenth = true;
        cacheBts = new byte[0];
    }

    /// <summary>
    /// 数据分发
    /// </summary>
    /// <param name="bts"></param>
    public void dispenseMessage(byte[] bts) {
        // Runs on the main thread from Update. KeyMsg is the SERVERMESSAGE name of the key, and a
        // key with no recorded handler is logged and dropped.
        ComMsg msg = BytetoMsg(bts);
        ResultData bs = DealMessageBackResult(msg.Msg, ((SERVERMESSAGE)msg.Msgkey).ToString());

        int key = msg.Msgkey;
        string processName = getProNameByKey(key);
        if (processName == null)
        {
            Debug.LogWarning(string.Format("processName null/Key={0}/Data={1}", key, msg.Msg));
        }
        else
        {
            NotificationCenter.DefaultCenter().PostNotification(this, processName, bs);
        }
    }

    private ResultData DealMessageBackResult(string data, string keyMsg)
    {
        Dictionary<string, string> dja = PublicFunction.DecodeJsonResult(data);
        ResultData backResult = new ResultData(PublicFunction.GetIntFromDic(dja, "cd"),
            PublicFunction.GetStringFromDic(dja, "dt"), data) { KeyMsg = keyMsg };
        return backResult;
    }




    #endregion
    #region 消息队列
    /// <summary>
    /// 添加消息 ，消息超时做一次消息的重新发送，1次后做异常处理
    /// </summary>
    public void AddmDicMPress(int key, string proname)
    {
        // Replaces any earlier name for the key, so when two requests with the same key are in
        // flight, both replies go to the later request's handler.
        if (mDicMPress.ContainsKey(key))
        {
            mDicMPress.Remove(key);
        }
        mDicMPress.Add(key, proname);
    }
    public string getProNameByKey(int key)
    {
        if (mDicMPress.ContainsKey(key))
        {
            return mDicMPress[key];
        }
        return null;
    }


    #region
    /// <summary>
    /// 该接口不添加消息队列，且不用等待返回值.
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    protected bool OnRegisterPhp(string key)
    {
        // key must be a SERVERMESSAGE member name. Returns true for a positive value not yet in
        // mDicRegisterPhp; returns false otherwise or when parsing throws.
        try
        {
            SERVERMESSAGE var = (SERVERMESSAGE)Enum.Parse(typeof(SERVERMESSAGE), key);
            int amOut = (int)var;
            if (amOut > 0 && (!mDicRegisterPhp.ContainsKey(amOut)))
            {
                return true; //1 --返回true 注册但是不接受返回值的协议
            }
            return false;    // 0 --返回false 先注册php中的Key值，否则服务端会return.
        }
        catch (Exception ex)
        {
            Debug.LogWarning(ex.Message);
            return false;
        }
    }
    /// <summary>
    /// 添加消息队列-----------------主要是重复消息
    /// </summary>
    /// <param name="key"></param>
    /// <param name="processFunction"></param>
    /// <returns>是否发送消息---true 通过,false 阻挡</returns>
    public bool AddMessageToDic(string key, string processFunction, bool isOnlyReceive)
    {
        // waitBack defaults to true.
        return AddMessageToDic(key, processFunction, isOnlyReceive, true);
    }


    /// <summary>
    /// 添加消息队列-----------------主要是重复消息 ---之前不是全部加载如此处的话，procee名字就是死的，将client推进去的
    /// </summary>
    /// <param name="key"></param>
    /// <param name="processFunction"></param>
    /// <returns>是否发送消息---true 通过,false 阻挡</returns>
    public bool AddMessageToDic(string key, string processFunction, bool isOnlyReceive, bool waitBack)
    {
        // A request sent at time 10 and repeated at 12 is blocked with a warning; repeated at 15.5
        // it passes and its stamp moves to 15.5.
        try
        {
            // A first request records its handler and send time and is always let through.
            if (!mDicMessage.ContainsKey(key))
            {
                mDicMessage.Add(key, processFunction);
                if (!mDicMessageTime.ContainsKey(key))
                {
                    mDicMessageTime.Add(key, Time.time);
                }
                else
                {
                    mDicMessageTime[key] = Time.time;
                }
            }
            else
            {
                // With waitBack, a receive-only duplicate is blocked at once and without a
                // warning.
                if (waitBack)
                {
                    //加时 
                    if (!isOnlyReceive)
                    {
                        if (mDicMessageTime.ContainsKey(key))
                        {
                            //5 秒内服务端竟然没有返回值
                            float deltaTime = Time.time - mDicMessageTime[key];
                            if (deltaTime >= 5f)
                            {
                                mDicMessageTime[key] = Time.time;
                                return true;
                            }
                        }
                        Debug.LogWarning(string.Format("ServerManager:Msg no return/Key={0}/Function={1}/T={2}", key, processFunction, Time.time.ToString()));
                    }
                    return false;
                }
                // Without waitBack, a duplicate is treated as receive-only and always passes.
                isOnlyReceive = true;
            }
            if (isOnlyReceive)
            {
                OnRegisterPhp(key);

                if (!mDicMessageOnlyReveive.ContainsKey(key))
                {
                    mDicMessageOnlyReveive.Add(key, processFunction);
                }
            }
            // Remove then Add overwrites the handler name for a key already present.
            mDicMessage.Remove(key);
            mDicMessage.Add(key, processFunction);
            return true;
        }
        catch (Exception ex)
        {
            Debug.LogWarning(ex.Message);
            return false;
        }
    }
    public string GetFunctionFromDicMessageByKey(string key, out float deltaTime)
    {
        // Returns the handler name and the seconds since it was stamped. The pending entry is
        // removed unless the key is receive-only, so receive-only keys keep matching later
        // replies; an unknown key gives null and 0.
        deltaTime = 0.0f;
        try
        {
            if (mDicMessage.ContainsKey(key))
            {
                string function = mDicMessage[key];
                if (!mDicMessageOnlyReveive.ContainsKey(key))
                {
                    mDicMessage.Remove(key);
                }

                if (mDicMessageTime.ContainsKey(key))
                {
                    deltaTime = Time.time - mDicMessageTime[key];
                    mDicMessageTime.Remove(key);
                }
                return function;
            }
            else
            {
                return null;
            }
        }
        catch (Exception ex)
        {
            Debug.LogWarning(ex.Message);
            return null;
        }
    }


    #endregion
    #endregion
}
/// <summary>
/// One message: Msgkey is the SERVERMESSAGE number, ProcessName the notification name for its
/// reply, and Msg the JSON body.
/// </summary>
public class ComMsg
{

    public int Msgkey;
    public string ProcessName;
    /// <summary>
    /// 消息体 json数据
    /// </summary>
    public string Msg;
    public ComMsg() {
    }
}
