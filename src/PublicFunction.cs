using System.Collections.Generic;
using System.Globalization;
using LitJson;

/// <summary>
/// JSON of the server messages. A request is a flat object of strings. A reply is one flat object:
/// "cd" (result code), "dt" (a text or a count), other fields beside them, and list rows as an array
/// of flat objects.
/// </summary>
public static class PublicFunction
{
    public static string TransToJson(Dictionary<string, string> dic)
    {
        return JsonMapper.ToJson(dic);
    }

    public static Dictionary<string, string> DecodeJson(string json)
    {
        Dictionary<int, Dictionary<string, string>> rows;
        return DecodeJson(json, out rows);
    }

    /// <summary>
    /// Returns the top-level fields as text; the objects of each top-level array become the rows,
    /// numbered from 0 in order.
    /// </summary>
    public static Dictionary<string, string> DecodeJson(string json, out Dictionary<int, Dictionary<string, string>> rows)
    {
        rows = new Dictionary<int, Dictionary<string, string>>();
        JsonData data = JsonMapper.ToObject(json);
        Dictionary<string, string> dic = ToDic(data);
        foreach (string key in data.Keys)
        {
            JsonData v = data[key];
            if (v != null && v.IsArray)
            {
                for (int i = 0; i < v.Count; i++)
                {
                    rows.Add(rows.Count, ToDic(v[i]));
                }
            }
        }
        return dic;
    }

    /// <summary>
    /// The reply envelope: "cd" and "dt" only.
    /// </summary>
    public static Dictionary<string, string> DecodeJsonResult(string json)
    {
        Dictionary<string, string> dic = DecodeJson(json);
        Dictionary<string, string> result = new Dictionary<string, string>();
        result.Add("cd", GetStringFromDic(dic, "cd"));
        result.Add("dt", GetStringFromDic(dic, "dt"));
        return result;
    }

    public static int GetIntFromDic(Dictionary<string, string> dic, string key)
    {
        string s = GetStringFromDic(dic, key);
        return s == string.Empty ? 0 : int.Parse(s, CultureInfo.InvariantCulture);
    }

    public static string GetStringFromDic(Dictionary<string, string> dic, string key)
    {
        string s;
        return dic.TryGetValue(key, out s) ? s : string.Empty;
    }

    public static float GetFloatFromDic(Dictionary<string, string> dic, string key)
    {
        string s = GetStringFromDic(dic, key);
        return s == string.Empty ? 0f : float.Parse(s, CultureInfo.InvariantCulture);
    }

    private static Dictionary<string, string> ToDic(JsonData obj)
    {
        Dictionary<string, string> dic = new Dictionary<string, string>();
        foreach (string key in obj.Keys)
        {
            JsonData v = obj[key];
            dic[key] = v == null ? null : v.IsString ? (string)v : v.ToJson();
        }
        return dic;
    }
}
