/*
 * Converts Chinese text between simplified and traditional forms through EncodeRobert.SCTCConvert.
 * Both methods first turn null or whitespace-only input into an empty string. ToTraditional then
 * applies fixed character replacements to the converted text, including a currency rewrite.
 */
using System;
using EncodeMy;

/// <summary>
/// 简、繁体 互转类
/// </summary>
public static class ChineseStringUtility
{
    /// <summary>
    ///转换为简体
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static string ToSimplified(string str)
    {
        EncodeRobert pyClass = new EncodeRobert();
        if (str == null || str.Trim() == string.Empty)
        {
            str = string.Empty;
        }
        str = pyClass.SCTCConvert(ConvertType.Traditional, ConvertType.Simplified, str);
        return str;
    }

    /// <summary>
    /// 转换为繁体
    /// </summary>
    /// <param name="str"></param>
    /// <returns></returns>
    public static string ToTraditional(string str)
    {
        EncodeRobert pyClass = new EncodeRobert();
        if (str == null || str.Trim() == string.Empty)
        {
            str = string.Empty;
        }
        str = pyClass.SCTCConvert(ConvertType.Simplified, ConvertType.Traditional, str);
        // Runs after conversion, so "100元" comes out as "100NT$".
        str = str.Replace("元", "NT$");
        str = str.Replace("游", "遊");
        str = str.Replace("头", "頭");
        str = str.Replace("鉆", "鑽");
        str = str.Replace("充", "儲");
        return str;
    }
}
