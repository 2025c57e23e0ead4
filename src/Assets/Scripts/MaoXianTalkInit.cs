/*
 * Builds scripted dialogue for adventure stages as lists of TalkContentModel, looked up by stage
 * number through two static switches, getTak and getOverTak. Each call creates a new list. Stage
 * numbers without a case give null, so callers need to check for it. Lines with isLeft false carry
 * a nickName and headId, and most carry a Dubbing key; lines with isLeft true carry only content.
 * headId 145 goes with every line of the recurring guide speaker, and two stages use other
 * speakers.
 */
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Holds no state; both methods are plain lookups.
/// </summary>
public class MaoXianTalkInit
{
    public static List<TalkContentModel> getTak(int level)
    {
        // talks is declared in case 1, but its scope is the whole switch block. Later cases
        // therefore assign it without declaring it again, and C# requires that assignment before
        // use in each case.
        switch (level)
        {
            // Stage 1 opens with a left-side line, then two guide lines. They name the first entry
            // of Adventure.MAPS and introduce evolving during battle.
            case 1:
                List<TalkContentModel> talks = new List<TalkContentModel>();
                talks.Add(new TalkContentModel()
                {
                    content = "！！！这里是？曾经在古老的魔兽历史上见过这片大陆",
                    isLeft = true

                });
                talks.Add(new TalkContentModel()
                {
                    nickName = "洛怡",
                    content = "没错！欢迎来到<color=red>诺森德</color>，这里是你踏入魔之谷的必经之路",
                    headId = 145.ToString(),
                    isLeft = false,
                    Dubbing = "vo_ly06"
                });
                talks.Add(new TalkContentModel()
                {
                    nickName = "洛怡",
                    content = "我先来教你如何在战斗中<color=yellow><进化></color>吧",
                    headId = 145.ToString(),
                    isLeft = false,
                    Dubbing = "vo_ly07"
                });
                return talks;


            // Stage 4: one guide line about items and equipment found along the way.
            case 4:
                talks = new List<TalkContentModel>();

                talks.Add(new TalkContentModel()
                {
                    nickName = "洛怡",
                    content = "在冒险的道路上，可能会获得许多有趣的道具和装备噢！",
                    headId = 145.ToString(),
                    isLeft = false,
                    Dubbing = "vo_ly26"
                });
                return talks;

            // Stage 5: two guide lines about the number of creatures and skills and the freedom to
            // combine them.
            case 5:
                talks = new List<TalkContentModel>();

                talks.Add(new TalkContentModel()
                {
                    nickName = "洛怡",
                    content = "这个世界，非常自由，目前已经发现300多种不同的生物！500多个技能噢！",
                    headId = 145.ToString(),
                    isLeft = false,
                    Dubbing = "vo_ly27"
                });
                talks.Add(new TalkContentModel()
                {
                    nickName = "洛怡",
                    content = "你可以用智慧在这里创造出无限的可能性！",
                    headId = 145.ToString(),
                    isLeft = false,
                    Dubbing = "vo_ly28"
                });
                return talks;

            // Stage 7: advice to create or buy new creatures after losing a fight.
            case 7:
                talks = new List<TalkContentModel>();
                talks.Add(new TalkContentModel()
                {
                    nickName = "洛怡",
                    content = "如果战斗失利，不妨去创造或者直接购买新生物。培养起来后，说不定就轻松过关了呢？",
                    headId = 145.ToString(),
                    isLeft = false,
                    Dubbing = "vo_ly32"
                });
                return talks;

            // Stage 9: one short line saying wit matters more than force.
            case 9:
                talks = new List<TalkContentModel>();

                talks.Add(new TalkContentModel()
                {
                    nickName = "洛怡",
                    content = "其实，智慧比蛮力更重要哦！",
                    headId = 145.ToString(),
                    isLeft = false,
                    Dubbing = "vo_ly41"
                });
                return talks;

            // Stage 10: a reminder to put equipment on the creatures.
            case 10:
                talks = new List<TalkContentModel>();
                talks.Add(new TalkContentModel()
                {
                    nickName = "洛怡",
                    content = "你给你的伙伴们穿上装备了吗？这里可是很危险的！",
                    headId = 145.ToString(),
                    isLeft = false,
                    Dubbing = "vo_ly43"

                });
                return talks;
            // Stage 11 uses a different speaker, with headId 4 and no Dubbing key.
            case 11:
                talks = new List<TalkContentModel>();
                talks.Add(new TalkContentModel()
                {
                    nickName = "野人头领",
                    content = "你看上去有些疲惫。一起上吧",
                    headId = 4.ToString(),
                    isLeft = false

                });
                return talks;


            // Stage 12: a reminder to assign attribute points.
            case 12:
                talks = new List<TalkContentModel>();
                talks.Add(new TalkContentModel()
                {
                    nickName = "洛怡",
                    content = "要记得给你的生物分配属性点噢，不然战斗力会差一大截的呢！",
                    headId = 145.ToString(),
                    isLeft = false,
                    Dubbing = "vo_ly51"
                });
                return talks;
            // Stage 13: talent points as another way to grow stronger.
            case 13:
                talks = new List<TalkContentModel>();
                talks.Add(new TalkContentModel()
                {
                    nickName = "洛怡",
                    content = "学习天赋点，也是一个提升的非常好的办法！",
                    headId = 145.ToString(),
                    isLeft = false,
                    Dubbing = "vo_ly53"
                });
                return talks;
            // Stage 14 is the second non-guide speaker, headId 25, also without a Dubbing key.
            case 14:
                talks = new List<TalkContentModel>();
                talks.Add(new TalkContentModel()
                {
                    nickName = "掠夺者",
                    content = "路过的朋友，现在开始我们做朋友吧。我给你友情，你给我金钱.",
                    headId = 25.ToString(),
                    isLeft = false

                });
                return talks;
            // Stage 17: the shop sells cells and finished creatures.
            case 17:
                talks = new List<TalkContentModel>();
                talks.Add(new TalkContentModel()
                {
                    nickName = "洛怡",
                    content = "商店可以买到各种神奇的细胞，也可以直接买到成品的生物噢",
                    headId = 145.ToString(),
                    isLeft = false,
                    Dubbing = "vo_ly66"
                });
                return talks;
            // Stage 18: watch the fight, find weaknesses and pick a formation rather than only
            // raising stats.
            case 18:
                talks = new List<TalkContentModel>();
                talks.Add(new TalkContentModel()
                {
                    nickName = "洛怡",
                    content = "注意观察战斗，找出敌人弱点，选择正确的阵型配置，比增强属性更有用！",
                    headId = 145.ToString(),
                    isLeft = false,
                    Dubbing = "vo_ly68"
                });
                return talks;
            // Stage 20: a suggestion to check the leaderboard.
            case 20:
                talks = new List<TalkContentModel>();
                talks.Add(new TalkContentModel()
                {
                    nickName = "洛怡",
                    content = "有没有打开过排行榜，看看自己是否榜上有名呢？",
                    headId = 145.ToString(),
                    isLeft = false,
                    Dubbing = "vo_ly72"
                });
                return talks;

        }
        // Stages 2, 3, 6, 8, 15, 16 and 19, and anything outside 1 to 20, end up here.
        return null;
    }
    /// <summary>
    /// Same shape as getTak, for its own set of stages. Its lines speak of things already gained,
    /// such as cells or a dropped stone.
    /// </summary>
    public static List<TalkContentModel> getOverTak(int level)
    {
        switch (level)
        {
            // Stage 1: two guide lines saying three cells were gained and can be combined into a
            // creature, with a rare mutant form possible.
            case 1:
                List<TalkContentModel> talks = new List<TalkContentModel>();
                talks.Add(new TalkContentModel()
                {
                    nickName = "洛怡",
                    content = "哇噢！你获得了3个细胞，现在就可以去组合<color=yellow>创造</color>出一只神奇的生物了",
                    headId = 145.ToString(),
                    isLeft = false,
                    Dubbing = "vo_ly08"
                });
                talks.Add(new TalkContentModel()
                {
                    nickName = "洛怡",
                    content = "如果细胞搭配得当，还可能创造出万中无一的<color=yellow>【异形生物】</color>噢！（成长上限增加15%，额外获得一个随机技能）",
                    headId = 145.ToString(),
                    isLeft = false,
                    Dubbing = "vo_ly09"
                });
                return talks;
            // Stage 6: a creature's level cap is twice the food-chain level.
            case 6:
                talks = new List<TalkContentModel>();
                talks.Add(new TalkContentModel()
                {
                    nickName = "洛怡",
                    content = "觉得战斗比较吃力了么？生物的等级上限是你食物链等级2倍，要及时提升食物链等级噢！",
                    headId = 145.ToString(),
                    isLeft = false,
                    Dubbing = "vo_ly31"
                });
                return talks;
            // Stage 11: two lines about a special envoy appearing on the hour in a random stage,
            // and its rewards.
            case 11:
                talks = new List<TalkContentModel>();
                talks.Add(new TalkContentModel()
                {
                    nickName = "洛怡",
                    content = "魔之谷每个<color=yellow>【整点】</color>都会在随机的冒险关卡中刷新<color=yellow>【异域使者】</color>",
                    headId = 145.ToString(),
                    isLeft = false,
                    Dubbing = "vo_ly47"
                });
                talks.Add(new TalkContentModel()
                {
                    nickName = "洛怡",
                    content = "挑战成功将获得非常丰厚的奖励噢！",
                    headId = 145.ToString(),
                    isLeft = false,
                    Dubbing = "vo_ly48"
                });
                return talks;

            // Stage 15: a single long line of flavour text.
            case 15:
                talks = new List<TalkContentModel>();
                talks.Add(new TalkContentModel()
                {
                    nickName = "洛怡",
                    content = "这个世界没有最强的生物，只有最适合的。这是一个力量与智慧并重的世界。只有聪明的人才能通过！在你之前已经有985367人死在了这里",
                    headId = 145.ToString(),
                    isLeft = false,
                    Dubbing = "vo_ly59"
                });
                return talks;
            // Stage 16 is the only case in this method with a left-side line. It sits between the
            // guide's first line and the two lines explaining that the stone teaches new skills.
            case 16:
                talks = new List<TalkContentModel>();
                talks.Add(new TalkContentModel()
                {
                    nickName = "洛怡",
                    content = "哇！恭喜你掉落了一个【盘古石】呢",
                    headId = 145.ToString(),
                    isLeft = false,
                    Dubbing = "vo_ly60"
                });
                talks.Add(new TalkContentModel()
                {
                    content = "盘古石有什么作用呢？",
                    isLeft = true
                });
                talks.Add(new TalkContentModel()
                {
                    nickName = "洛怡",
                    content = "在这个世界里面，要生存下去就得学会<color=yellow>技能的配合</color>，不同技能可以相互克制",
                    headId = 145.ToString(),
                    isLeft = false,
                    Dubbing = "vo_ly61"
                });
                talks.Add(new TalkContentModel()
                {
                    nickName = "洛怡",
                    content = "使用盘古石可以让你的生物学习到<color=yellow>新的技能</color>",
                    headId = 145.ToString(),
                    isLeft = false,
                    Dubbing = "vo_ly62"
                });
                return talks;
            // Stage 17: suggests raising the food-chain level and joining events for gold and
            // gear.
            case 17:
                talks = new List<TalkContentModel>();
                talks.Add(new TalkContentModel()
                {
                    nickName = "洛怡",
                    content = "如果刷图太吃力了，不妨去提升食物链等级，参加各种活动，可以获得大量金币，装备，寻找失落的传说碎片",
                    headId = 145.ToString(),
                    isLeft = false,
                    Dubbing = "vo_ly67"
                });
                return talks;
            // Stage 19: describes dragon creatures and the bonus of the mutant form.
            case 19:
                talks = new List<TalkContentModel>();
                talks.Add(new TalkContentModel()
                {
                    nickName = "洛怡",
                    content = "生物里面龙族为贵族象征，在生物之上还有【异形】的存在，异形三围成长上限会额外多15%，并且额外携带一个随机技能。可惜【异形】是可遇不可求啊！",
                    headId = 145.ToString(),
                    isLeft = false,
                    Dubbing = "vo_ly70"
                });
                return talks;
            // Stage 20: about collecting genes, with the shop offering only basic ones.
            case 20:
                talks = new List<TalkContentModel>();
                talks.Add(new TalkContentModel()
                {
                    nickName = "洛怡",
                    content = "这世界上你可以随意进化为328种生物，但是你必须得先获得他们的基因。商店里面只有最基础的基因而已",
                    headId = 145.ToString(),
                    isLeft = false,
                    Dubbing = "vo_ly73"
                });
                return talks;

        }
        // Stages 2 to 5, 7 to 10, 12 to 14 and 18, and any other value, return null.
        return null;
    }
}
