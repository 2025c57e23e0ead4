/*
 * Holds the logged-in player's cached game data in static fields, so every screen reads and
 * changes one shared copy. FirendsControls, for example, builds its rows from friends and checks
 * canFirendPk before a challenge.
 */
using System.Collections.Generic;
using LitJson;

// 玩家数据缓存：登录(Login)和各界面返回时填写，重新登录时清空
public class UserInfoJH
{
    public static Dictionary<string, Monsters> userMonsters = new Dictionary<string, Monsters>();
    public static Dictionary<string, WupinData> userWupinList = new Dictionary<string, WupinData>();
    public static Dictionary<string, SkilsData> Skills = new Dictionary<string, SkilsData>();
    public static Dictionary<string, Dictionary<string, string>> XingGes = new Dictionary<string, Dictionary<string, string>>();
    public static Dictionary<string, FriendInfo> friends = new Dictionary<string, FriendInfo>();
    public static Dictionary<string, string> AllWuPinIconIds = new Dictionary<string, string>();
    public static Dictionary<int, VipLvInfo> vipLvInfos = new Dictionary<int, VipLvInfo>();
    public static Dictionary<int, int> mingWangNeed = new Dictionary<int, int>();
    public static Dictionary<string, int> userStarInfo = new Dictionary<string, int>();
    public static Dictionary<string, string> allSkillCanshu = new Dictionary<string, string>();
    public static JsonData ShuLianDus;
    public static string userExploreMapInfo = "1";
    /// <summary>
    /// Seven '/'-terminated fields, each starting at "0"; restart sets the same string back.
    /// </summary>
    public static string userLevelDiffculty = "0/0/0/0/0/0/0/";
    public static bool canFirendPk = true;

    /// <summary>
    /// 属性字段名对应的中文名(阵法加成显示用)
    /// </summary>
    public static void addSkillCanShu()
    {
        // The table is cleared first because Dictionary.Add throws on a duplicate key, so a second
        // call would otherwise fail.
        allSkillCanshu.Clear();
        allSkillCanshu.Add("shengming", "生命");
        allSkillCanshu.Add("mofa", "魔法");
        allSkillCanshu.Add("liliang", "力量");
        allSkillCanshu.Add("moli", "魔力");
        allSkillCanshu.Add("minjie", "敏捷");
        allSkillCanshu.Add("sAttack", "攻击");
        allSkillCanshu.Add("sHujia", "护甲");
        allSkillCanshu.Add("sFakang", "法抗");
        allSkillCanshu.Add("speed", "速度");
        allSkillCanshu.Add("baoji", "暴击");
        allSkillCanshu.Add("baojish", "暴伤");
        allSkillCanshu.Add("teGong", "特攻");
        allSkillCanshu.Add("lingQi", "灵气");
        allSkillCanshu.Add("akJhValue", "悟性");
    }

    /// <summary>
    /// 清空上一个账号的数据
    /// </summary>
    public static void restart()
    {
        // allSkillCanshu is left as is; only addSkillCanShu fills it, and that does not depend on
        // the account.
        userMonsters.Clear();
        userWupinList.Clear();
        Skills.Clear();
        XingGes.Clear();
        friends.Clear();
        AllWuPinIconIds.Clear();
        vipLvInfos.Clear();
        mingWangNeed.Clear();
        userStarInfo.Clear();
        ShuLianDus = null;
        userExploreMapInfo = "1";
        userLevelDiffculty = "0/0/0/0/0/0/0/";
        // canFirendPk returns to true, so a newly logged-in account can challenge friends again.
        canFirendPk = true;
    }
}
