/*
 * Frames and unframes byte packets, and converts a protobuf message to and from bytes. Integers go
 * on the wire big-endian, and IntToBytes and BytesToInt are inverses, so 258 is written as 00 00
 * 01 02 and read back as 258. addHead adds an 8-byte header holding the payload length and then
 * key, while addHeadLenth and removeHeadLenth add or strip a 4-byte length. serial and parseFrom
 * pass a PotoMsg through a MemoryStream with protobuf-net.
 */
using UnityEngine;
using System.IO;
using System;
using System.Collections.Generic;
using ProtoBuf;
[ProtoContract]
public class PotoMsg
{
    /// <summary>
    /// Field numbers 1 and 2 fix the wire layout, so changing them breaks reading bytes written
    /// with the old numbers.
    /// </summary>
    [ProtoMember(1)]
    public int key;
    [ProtoMember(2)]
    public string msg;
}
public class HeadDecode 
{
    public int lenth;
    public int key;
    public HeadDecode()
    {
       
    }
    public byte[] addHead(byte[] bts)
    {
        // The header takes the payload length and the key field's current value, so key must be
        // set before this call.
        byte[] headBts= getHeadByte(bts.Length,key);
        byte[] backBts=new byte[8+bts.Length];
        headBts.CopyTo(backBts, 0);
        bts.CopyTo(backBts, 8);
        return backBts;
    }
    /// <summary>
    /// 添加4位长度
    /// </summary>
    /// <param name="bts"></param>
    /// <returns></returns>
    public static byte[] addHeadLenth(byte[] bts)
    {
        byte[] headBts = IntToBytes(bts.Length);
        byte[] backBts = new byte[4 + bts.Length];
        headBts.CopyTo(backBts, 0);
        bts.CopyTo(backBts, 4);
        return backBts;
    }
    /// <summary>
    /// 删除4位长度
    /// </summary>
    /// <param name="bts"></param>
    /// <returns></returns>
    public static byte[] removeHeadLenth(byte[] bts)
    {
        // Needs at least 4 bytes, because a shorter array gives a negative size and the allocation
        // throws.
        byte[] backBts = new byte[bts.Length - 4];
        Array.Copy(bts, 4, backBts, 0, backBts.Length);
        return backBts;
    }
    public static byte[] readData(byte[] data,int lenth)
    {
        byte[] backns=new byte[lenth];
        Array.Copy(data,backns, lenth);
        return backns;
    }
    public static byte[] readData(byte[] bts,int first,int lenth)
    {

        byte[] backns = new byte[lenth];
        Array.Copy(bts,first,backns, 0,backns.Length);
        return backns;
    }
    public static byte[] addBytes(byte[] bt1,byte[] bt2)
    {
        byte[] bts=new byte[bt1.Length+bt2.Length];
        bt1.CopyTo(bts, 0);
        bt2.CopyTo(bts, bt1.Length);
        return bts;
    }
    public static int BytesToInt(byte[] data, int offset)
    { 
        int value = 0;//由4位16进制表示，可直接看作32位整数
        for (int i = offset; i < (offset + 4); i++)
        {
            // Shifting left before OR-ing builds the value most significant byte first: 00 00 01
            // 02 gives 0, 0, 1 and then 258.
            value <<= 8;
            value |= data[i] & 0xff;//通过位运算把每个字节进行组合
        }
        return value;
    }
    public static byte[] IntToBytes(int num)
    {
        byte[] bytes = new byte[4]; 

        for (int i = 0; i < 4; i++)
        {
            bytes[i] = (byte)(num >> (24 - i * 8));
        }
        return bytes;
    }
    public byte[] getHeadByte(int num1,int num2)
    {
        byte[] bts = new byte[8];

        for (int i = 0; i < 4; i++)
        {
            bts[i] = (byte)(num1 >> (24 - i * 8));
        }
        for (int i = 4; i < 8; i++)
        {
            // For i from 4 to 7 the shift count is negative, but C# uses only the low five bits of
            // an int shift count, so the counts act as 24, 16, 8 and 0 and the key is also written
            // big-endian.
            bts[i] = (byte)(num2 >> (24 - i * 8));
        }
        return bts;
    }
    public byte[] serial(PotoMsg msg)
    {
        using (MemoryStream ms = new MemoryStream())
        {
            Serializer.Serialize(ms, msg);
            byte[] bt = new byte[ms.Length];
            // Serialize leaves the position at the end, so the stream is rewound before its bytes
            // are copied out.
            ms.Position = 0;
            ms.Read(bt, 0, bt.Length);
            return bt;
        }
    }
    public PotoMsg parseFrom(byte[] msg)
    {
        using (MemoryStream ms = new MemoryStream())
        {
            ms.Write(msg, 0, msg.Length);
            // Rewinding after Write lets Deserialize start at the first byte.
            ms.Position = 0;
            PotoMsg mp = Serializer.Deserialize<PotoMsg>(ms);
            return mp;
        }
    }
}
