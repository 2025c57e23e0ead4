/*
 * Wraps LitJson so callers can read server replies without checking keys first. getJson turns text
 * into a JsonData tree, and optionJson takes a child only from an object node. The typed readers
 * all build on optionString, so a missing key, a null node or a non-object parent gives null, 0 or
 * 0f instead of throwing.
 */
using System.Globalization;
using LitJson;

// JSON 工具：解析服务器返回的文本，按键安全取值（键不存在或节点为空时返回默认值）
public class JHJsonUtils
{
    /// <summary>
    /// 解析JSON文本，不是JSON时返回null
    /// </summary>
    public static JsonData getJson(string json)
    {
        try
        {
            return JsonMapper.ToObject(json);
        }
        catch (JsonException)
        {
            // Only LitJson's JsonException is caught; callers must still handle the null tree.
            return null;
        }
    }

    /// <summary>
    /// 取子节点，键不存在时返回null
    /// </summary>
    public static JsonData optionJson(JsonData jd, string key)
    {
        if (jd == null || !jd.IsObject || !jd.ContainsKey(key))
        {
            return null;
        }
        return jd[key];
    }

    /// <summary>
    /// 取字符串，键不存在或值为null时返回null
    /// </summary>
    public static string optionString(JsonData jd, string key)
    {
        JsonData v = optionJson(jd, key);
        if (v == null)
        {
            return null;
        }
        if (v.IsObject || v.IsArray)
        {
            // Nested objects and arrays come back as their serialized JSON text.
            return v.ToJson();
        }
        return v.ToString();
    }

    /// <summary>
    /// 取整数(数字或数字字符串)，取不到时返回0
    /// </summary>
    public static int optionInt(JsonData jd, string key)
    {
        string s = optionString(jd, key);
        long l;
        if (s != null && long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out l))
        {
            return (int)l;
        }
        // Text such as "12.7" fails the integer parse and falls through to optionFloat, which
        // gives 12.7f, truncated here to 12.
        return (int)optionFloat(jd, key);
    }

    /// <summary>
    /// 取小数(数字或数字字符串)，取不到时返回0
    /// </summary>
    public static float optionFloat(JsonData jd, string key)
    {
        string s = optionString(jd, key);
        double v;
        if (s == null || !double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v))
        {
            return 0;
        }
        return (float)v;
    }
}
