/*
 * Checks that the client joins a reply frame split over two TCP reads and separates two frames
 * that arrive in one write. A loopback TcpListener on a free port takes the server's place through
 * GAME_SERVER, a disabled SceneManage is added, and a Probe observing ReturnLogin collects each
 * reply the client hands on. Frame builds a reply as the protocol frames it: a protobuf PotoMsg
 * with a length head in front.
 */
using System.Net;
using System.Net.Sockets;
using ProtoBuf;
using UnityEngine;
using Xunit;

public class NetworkTests : GameTest
{
    class Probe : MonoBehaviour
    {
        public List<ResultData> replies = new List<ResultData>();
        /// <summary>
        /// Receives each ReturnLogin notification the probe is registered for and keeps its
        /// ResultData in order of arrival.
        /// </summary>
        void ReturnLogin(Notification n) { replies.Add((ResultData)n.data); }
    }

    static byte[] Frame(string json)
    {
        MemoryStream ms = new MemoryStream();
        Serializer.Serialize(ms, new PotoMsg { key = (int)SERVERMESSAGE.G_ACCOUNT_LOGIN, msg = json });
        // The length head is four big-endian bytes, as the protocol tests check.
        return HeadDecode.addHeadLenth(ms.ToArray());
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void RepliesAreJoinedAcrossReadsAndSplitWithinOne(bool twoInOneWrite)
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Environment.SetEnvironmentVariable("GAME_SERVER", "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
        new GameObject("Game").AddComponent<SceneManage>().enabled = false;
        Probe probe = new GameObject("Probe").AddComponent<Probe>();
        NotificationCenter.DefaultCenter().AddObserver(probe, "ReturnLogin");
        Task server = Task.Run(() =>
        {
            using TcpClient c = listener.AcceptTcpClient();
            NetworkStream s = c.GetStream();
            // The server reads the login request once before replying, so replies come only after
            // the client has written.
            s.Read(new byte[4096]);
            byte[] a = Frame("{\"cd\":2,\"dt\":\"\"}"), b = Frame("{\"cd\":0,\"dt\":\"\",\"a\":7}");
            if (twoInOneWrite) s.Write(a.Concat(b).ToArray());
            else
            {
                // In the split case only frame a is sent: seven bytes, the four-byte head and
                // three body bytes, then the rest after 200 ms, so the client receives it in two
                // reads.
                s.Write(a, 0, 7);
                s.Flush();
                Thread.Sleep(200);
                s.Write(a, 7, a.Length - 7);
            }
            // The connection stays open briefly so the client can read everything before the
            // socket is disposed.
            Thread.Sleep(500);
        });

        Client.GetInstance().login("ann", "pw");
        // One reply is expected after a split send and two after the joined send.
        Assert.True(PlayerLoop.RunUntil(() => probe.replies.Count == (twoInOneWrite ? 2 : 1), 5));
        Assert.Equal(2, probe.replies[0].Result);
        // The second frame's extra field comes back from the decoded JsonData as the string "7".
        if (twoInOneWrite) Assert.Equal("7", PublicFunction.DecodeJson(probe.replies[1].JsonData)["a"]);
        server.Wait();
        listener.Stop();
    }
}
