/*
 * Checks HeadDecode's framing: a four-byte big-endian length head is added in front and removed
 * again, and a PotoMsg keeps its key and msg across serial and parseFrom.
 */
using ProtoBuf;
using Xunit;

public class ProtocolTests
{
    [Fact]
    public void LengthHeadIsBigEndianAndRemovedAgain()
    {
        byte[] framed = HeadDecode.addHeadLenth(new byte[] { 9, 8, 7 });
        // Three body bytes give the head 0, 0, 0, 3.
        Assert.Equal(new byte[] { 0, 0, 0, 3, 9, 8, 7 }, framed);
        Assert.Equal(3, HeadDecode.BytesToInt(framed, 0));
        Assert.Equal(new byte[] { 9, 8, 7 }, HeadDecode.removeHeadLenth(framed));
        Assert.Equal(300, HeadDecode.BytesToInt(HeadDecode.IntToBytes(300), 0));
    }

    [Fact]
    public void MessageSurvivesSerialiseAndParse()
    {
        HeadDecode codec = new HeadDecode();
        PotoMsg back = codec.parseFrom(codec.serial(new PotoMsg { key = 1000, msg = "{\"a\":\"x\"}" }));
        Assert.Equal(1000, back.key);
        Assert.Equal("{\"a\":\"x\"}", back.msg);
    }
}
