/*
 * Builds message objects: NewComMsg fills a ComMsg and stores the key as an int, while MessageData
 * and ResultData carry outgoing requests and their results.
 */
using UnityEngine;
using System;

public class MsgUtils
{
    //交换消息
    public static ComMsg NewComMsg(SERVERMESSAGE key, string press, string con)
    {
        ComMsg msg = new ComMsg();
        // The enum is stored as its underlying int, so Msgkey holds the numeric SERVERMESSAGE
        // value.
        msg.Msgkey = (int)key;
        msg.ProcessName = press;
        msg.Msg = con;
        return msg;
    }
}

public class MessageData
{
    public SERVERMESSAGE MsgKey;
    public string Key;
    public string ProcessName;
    public string Content;
    public bool IsWaitBack;
    public int ServerId;
    public int ServerIndex;
    public byte[] ByteList;
    public string ContentCombination;
    /// <summary>
    /// A reply is awaited by default and ServerId is 0. Only the last constructor sets ServerIndex;
    /// in every other one it stays 0.
    /// </summary>
    public MessageData()
    {
        IsWaitBack = true;
        ServerId = 0; 
    }

    public MessageData(SERVERMESSAGE key, string proName, string content)
    {
        MsgKey = key;
        // Key keeps the enum member's name as a string next to MsgKey.
        Key = key.ToString();
        ProcessName = proName;
        Content = content;
        IsWaitBack = true;
        ServerId = 0; 
    }

    [Obsolete("use MessageData(SERVERMESSAGE key, string proName, string content, bool waitBack) instead")]
    public MessageData(string key, string proName, string content, bool waitBack)
    {
        Key = key;
        ProcessName = proName;
        Content = content;
        IsWaitBack = waitBack;
        ServerId = 0;
        // Enum.Parse throws ArgumentException when key is not a SERVERMESSAGE member name, and the
        // match is case-sensitive.
        MsgKey = (SERVERMESSAGE)Enum.Parse(typeof(SERVERMESSAGE), key);
    }

    public MessageData(SERVERMESSAGE key, string proName, string content, bool waitBack)
    {
        ProcessName = proName;
        Content = content;
        IsWaitBack = waitBack;
        ServerId = 0;
        MsgKey = key;
        Key = key.ToString();
    }

    public MessageData(SERVERMESSAGE key, string proName, string content, bool waitBack, int serverId, int serverIndex)
    {
        MsgKey = key;
        Key = key.ToString();
        ProcessName = proName;
        Content = content;
        IsWaitBack = waitBack;
        ServerId = serverId;
        ServerIndex = serverIndex;
    }
}

public class ResultData
{
    public int Result;
    public string Detail;
    public string JsonData;
    public string KeyMsg;

    public string ContentCombination;
    public byte[] ByteList;

#region constructors
    public ResultData()
    {

    }

    /// <summary>
    /// Only Result, Detail and JsonData are set here; KeyMsg, ContentCombination and ByteList stay
    /// null.
    /// </summary>
    public ResultData(int result, string detail, string json)
    {
        Result = result;
        Detail = detail;
        JsonData = json;
    }
#endregion	// constructors
}
