// The plain stand-in for the game's server. Listens on 127.0.0.1, port args[0] (default 8888; 0 picks a
// free port, printed at start), reads official maps and chapters (<id>.xml) from args[1] (default: the
// src/StreamingAssets/xml of the repo found from the current folder), and keeps accounts, saves and
// shared maps in memory while it runs. A frame is a 4-byte big-endian length, then protobuf PotoMsg
// {1 key, 2 msg}, msg being JSON. Each reply has the request's key and a JSON object
// {"cd": result, "dt": text, ...}; list rows go in the array "ls".
using System.Buffers.Binary;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using LitJson;
using ProtoBuf;

int port = args.Length > 0 ? int.Parse(args[0]) : 8888;
string dataDir = args.Length > 1 ? args[1] : null;
if (dataDir == null)
{
    string dir = Directory.GetCurrentDirectory();
    while (dir != null && !Directory.Exists(Path.Combine(dir, "src", "StreamingAssets", "xml")))
        dir = Path.GetDirectoryName(dir);
    dataDir = Path.Combine(dir ?? ".", "src", "StreamingAssets", "xml");
}
GameState state = new GameState(dataDir);
TcpListener listener = new TcpListener(IPAddress.Loopback, port);
listener.Start();
Console.WriteLine("GameServer listening on 127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
while (true)
{
    TcpClient client = await listener.AcceptTcpClientAsync();
    _ = Task.Run(() => Serve(client, state));
}

static async Task Serve(TcpClient client, GameState state)
{
    using (client)
    {
        NetworkStream stream = client.GetStream();
        List<byte> pending = new List<byte>();
        byte[] chunk = new byte[65536];
        int n;
        while ((n = await stream.ReadAsync(chunk)) > 0)
        {
            pending.AddRange(new ArraySegment<byte>(chunk, 0, n));
            // One read may hold part of a frame or several frames.
            while (pending.Count >= 4)
            {
                int len = BinaryPrimitives.ReadInt32BigEndian(pending.GetRange(0, 4).ToArray());
                if (pending.Count < 4 + len)
                    break;
                PotoMsg req = Serializer.Deserialize<PotoMsg>(new MemoryStream(pending.GetRange(4, len).ToArray()));
                pending.RemoveRange(0, 4 + len);
                string reply;
                lock (state)
                    reply = state.Handle(req.key, req.msg);
                MemoryStream ms = new MemoryStream();
                ms.Write(new byte[4]);
                Serializer.Serialize(ms, new PotoMsg { key = req.key, msg = reply });
                byte[] frame = ms.ToArray();
                BinaryPrimitives.WriteInt32BigEndian(frame, frame.Length - 4);
                await stream.WriteAsync(frame);
            }
        }
    }
}

[ProtoContract]
public class PotoMsg
{
    [ProtoMember(1)]
    public int key;
    [ProtoMember(2)]
    public string msg;
}

class Account
{
    public int id;
    public string pwd;
    public string email;
}

class GameState
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    readonly string dataDir;
    readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
    // account id -> "xmltype_difficulty" -> the upload request plus its "id"
    readonly Dictionary<int, Dictionary<string, Dictionary<string, string>>> saves = new Dictionary<int, Dictionary<string, Dictionary<string, string>>>();
    // shared map infos in sharing order: the info upload request plus its "id"
    readonly List<Dictionary<string, string>> infos = new List<Dictionary<string, string>>();
    // mapid -> xmltype (1 map, 2 chapter) -> the file upload request
    readonly Dictionary<int, Dictionary<int, Dictionary<string, string>>> files = new Dictionary<int, Dictionary<int, Dictionary<string, string>>>();
    int nextRow = 1;

    public GameState(string dataDir)
    {
        this.dataDir = dataDir;
    }

    public string Handle(int key, string msg)
    {
        Dictionary<string, string> q = JsonMapper.ToObject<Dictionary<string, string>>(msg);
        switch (key)
        {
            case 1001: return Register(q);          // G_LOGIN_CREATE
            case 1000: return Login(q);             // G_ACCOUNT_LOGIN
            case 1008: return HaveArchive(q);       // G_WHRTER_HAVE_ARCHIVE
            case 1005: return UpLoad(q);            // G_UP_LOAD
            case 1006: return DownLoad(q);          // G_DOWD_LOAD
            case 1022: return RankingList(q);       // G_USER_RANKINGLIST
            case 1012: return ChapterList(q);       // G_USER_CHAPTER_LIST
            case 1016: return MapInfoUpload(q);     // G_USER_MAPINFO_UPLOAD
            case 1015: return MapUpload(q);         // G_USER_MAP_UPLOAD
            case 1019: return MapInfoDelete(q);     // G_USER_MAPINFO_DELETE
            case 1021: return Reply(Info(q["a"]) != null ? 0 : 1, string.Empty); // G_USER_MAPINFO_MAPID
            case 1018: return MapInfoList(q);       // G_USER_MAPINFO_LIST
            case 1014: return UserMapDownload(q);   // G_USER_MAP_DOWNLOAD
            case 1020: return MapInfoUpdate(q);     // G_USER_MAPINFO_UPDATE
            case 1011:                              // G_MAP_DOWNLOAD
            case 1013: return OfficialFile(q["a"]); // G_CHAPTER_DOWNLOAD
            default: return Reply(1, "unknown message " + key);
        }
    }

    static string Reply(int cd, string dt, params (string key, object value)[] more)
    {
        Dictionary<string, object> r = new Dictionary<string, object> { ["cd"] = cd, ["dt"] = dt };
        foreach (var (k, v) in more)
            r[k] = v;
        return JsonMapper.ToJson(r);
    }

    static string Rows(List<Dictionary<string, string>> rows)
    {
        return Reply(0, rows.Count.ToString(), ("ls", rows));
    }

    static float Score(Dictionary<string, string> info)
    {
        return float.Parse(info["score"], Inv);
    }

    Dictionary<string, string> Info(string mapId)
    {
        return infos.Find(i => i["mapId"] == mapId);
    }

    Dictionary<string, Dictionary<string, string>> SavesOf(int accountId)
    {
        if (!saves.TryGetValue(accountId, out var s))
            saves[accountId] = s = new Dictionary<string, Dictionary<string, string>>();
        return s;
    }

    string Register(Dictionary<string, string> q)
    {
        if (accounts.ContainsKey(q["a"]))
            return Reply(1, "name taken");
        Account acc = new Account { id = accounts.Count + 1, pwd = q["b"], email = q["c"] };
        accounts.Add(q["a"], acc);
        return Reply(0, string.Empty, ("a", acc.id));
    }

    string Login(Dictionary<string, string> q)
    {
        if (!accounts.TryGetValue(q["a"], out Account acc))
            return Reply(1, "no such account");
        if (acc.pwd != q["b"])
            return Reply(2, "wrong password");
        return Reply(0, string.Empty, ("a", acc.id));
    }

    string HaveArchive(Dictionary<string, string> q)
    {
        int n = SavesOf(int.Parse(q["a"])).Count;
        return Reply(n > 0 ? 0 : 1, n.ToString());
    }

    string UpLoad(Dictionary<string, string> q)
    {
        Dictionary<string, Dictionary<string, string>> s = SavesOf(int.Parse(q["accountId"]));
        string slot = q["xmltype"] + "_" + q["difficulty"];
        q["id"] = s.TryGetValue(slot, out var old) ? old["id"] : (nextRow++).ToString();
        s[slot] = q;
        return Reply(0, string.Empty);
    }

    string DownLoad(Dictionary<string, string> q)
    {
        List<Dictionary<string, string>> rows = SavesOf(int.Parse(q["a"])).Values.ToList();
        return rows.Count > 0 ? Rows(rows) : Reply(1, "no save");
    }

    // a..b inclusive of the shared maps, best score first.
    string RankingList(Dictionary<string, string> q)
    {
        int from = int.Parse(q["a"]);
        int to = int.Parse(q["b"]);
        List<Dictionary<string, string>> rows = infos.OrderByDescending(Score).Skip(from).Take(to - from + 1).ToList();
        return Reply(0, infos.Count.ToString(), ("ls", rows));
    }

    // y rows from offset x; c: 0 newest first, 1 best score, 2 most downloads. dt is the total.
    string ChapterList(Dictionary<string, string> q)
    {
        IEnumerable<Dictionary<string, string>> order = q["c"] switch
        {
            "1" => infos.OrderByDescending(Score),
            "2" => infos.OrderByDescending(i => int.Parse(i["down"])),
            _ => Enumerable.Reverse(infos),
        };
        List<Dictionary<string, string>> rows = order.Skip(int.Parse(q["x"])).Take(int.Parse(q["y"])).ToList();
        return Reply(0, infos.Count.ToString(), ("ls", rows));
    }

    string MapInfoUpload(Dictionary<string, string> q)
    {
        infos.RemoveAll(i => i["mapId"] == q["mapId"]);
        q["id"] = (nextRow++).ToString();
        infos.Add(q);
        return Reply(0, string.Empty);
    }

    string MapUpload(Dictionary<string, string> q)
    {
        int mapid = int.Parse(q["mapid"]);
        if (!files.TryGetValue(mapid, out var f))
            files[mapid] = f = new Dictionary<int, Dictionary<string, string>>();
        f[int.Parse(q["xmltype"])] = q;
        return Reply(0, string.Empty);
    }

    // a mapId, b the account that shared it.
    string MapInfoDelete(Dictionary<string, string> q)
    {
        Dictionary<string, string> info = Info(q["a"]);
        if (info == null || info["accountId"] != q["b"])
            return Reply(1, "not a map shared by this account");
        infos.Remove(info);
        files.Remove(int.Parse(q["a"]));
        return Reply(0, string.Empty);
    }

    string MapInfoList(Dictionary<string, string> q)
    {
        return Rows(infos.Where(i => i["author"] == q["a"]).ToList());
    }

    string UserMapDownload(Dictionary<string, string> q)
    {
        if (!files.TryGetValue(int.Parse(q["a"]), out var f))
            return Reply(1, "no such map");
        return Rows(f.Values.OrderBy(r => r["xmltype"]).ToList());
    }

    // a "1": one more download of map b; a "2": rating c (stars) of map b, averaged over num ratings.
    string MapInfoUpdate(Dictionary<string, string> q)
    {
        Dictionary<string, string> info = Info(q["b"]);
        if (info == null)
            return Reply(1, "no such map");
        if (q["a"] == "1")
        {
            info["down"] = (int.Parse(info["down"]) + 1).ToString();
        }
        else
        {
            int num = int.Parse(info["num"]);
            info["score"] = ((Score(info) * num + int.Parse(q["c"])) / (num + 1)).ToString("0.00", Inv);
            info["num"] = (num + 1).ToString();
        }
        return Reply(0, string.Empty);
    }

    string OfficialFile(string id)
    {
        string path = Path.Combine(dataDir, int.Parse(id) + ".xml");
        if (!File.Exists(path))
            return Reply(1, "no file " + id + ".xml");
        return Reply(0, string.Empty, ("xml", File.ReadAllText(path)));
    }
}
