/*
 * Loads sprites by id from fixed Resources subfolders and checks text the player types. An item
 * icon may go through UserInfoJH.AllWuPinIconIds, which maps an item id to a sprite name.
 * checkZString returns null for acceptable text; otherwise it returns the first problem found,
 * checking emptiness, then special characters, then the minGanCi words.
 */
using UnityEngine;

// 通用工具：按Id加载生物、技能、物品图片；检查玩家输入的名字/聊天文字
public class JhUtils
{
    private static readonly string[] teShuZiFu = { "¤", "|", "&", "*", "∮", "<", ">", "'", "\"", "\\" };
    private static readonly string[] minGanCi = { "系统", "官方", "客服", "管理员" };

    /// <summary>
    /// 生物立绘
    /// </summary>
    public static Sprite getMonseterModel(string mid)
    {
        return Resources.Load<Sprite>("monster/model/" + mid);
    }

    /// <summary>
    /// 生物头像
    /// </summary>
    public static Sprite getMonseterIcon(string mid)
    {
        return Resources.Load<Sprite>("monster/icon/" + mid);
    }

    /// <summary>
    /// 技能图标
    /// </summary>
    public static Sprite getSkillIcon(string skId)
    {
        return Resources.Load<Sprite>("skill/" + skId);
    }

    /// <summary>
    /// 物品图标：isIconId为false时按物品Id查出图标Id
    /// </summary>
    public static Sprite getWuPiIcon(string wpId, bool isIconId = false)
    {
        string iconId = wpId;
        // When the id is null, unmapped or already an icon id, it is used as the sprite name
        // directly.
        if (!isIconId && wpId != null && UserInfoJH.AllWuPinIconIds.ContainsKey(wpId))
        {
            iconId = UserInfoJH.AllWuPinIconIds[wpId];
        }
        return Resources.Load<Sprite>("wupin/" + iconId);
    }

    /// <summary>
    /// 检查名字/聊天文字，可用返回null，否则返回提示
    /// </summary>
    public static string checkZString(string str)
    {
        // Whitespace-only text counts as empty.
        if (str == null || str.Trim().Length == 0)
        {
            return "内容不能为空";
        }
        foreach (string zf in teShuZiFu)
        {
            if (str.Contains(zf))
            {
                return "不能包含特殊字符 " + zf;
            }
        }
        foreach (string ci in minGanCi)
        {
            // This is a plain substring match, so text containing one of these words anywhere is
            // refused.
            if (str.Contains(ci))
            {
                return "不能包含敏感词：" + ci;
            }
        }
        return null;
    }
}
