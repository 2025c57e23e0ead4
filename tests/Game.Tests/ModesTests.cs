/*
 * Drives game modes opened from the main screen, the arena dialog and the daily hub through
 * Game.Type, reading UI text back with Game.Shown. Most tests first check a lock message for a
 * player below the needed rank or stage, then log in again from the "modes" data as a stronger
 * player, play a fight and check its rewards. Each fight gets a fixed 12 or 15 s wait and is then
 * checked by Won, which asserts that the fight reached its result with player 1 as the winner,
 * returns the reward text and closes the fight. Message reads the shared message rect, and Count
 * reads owned item counts.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ModesTests
    {
        /// <summary>
        /// Main-screen arena button; most arena steps wait 0.5 s after it before clicking inside
        /// the dialog.
        /// </summary>
        const string Arena = "click Window/ScenceWinowMain/itemScroll/jingjichang";

        static string Message()
        {
            return Game.Shown("Window/messageRect");
        }

        /// <summary>The daily hub opened by its main-screen button, then one of its entries.</summary>
        static void Hub(string entry)
        {
            // Opens the daily hub, then calls the named RiChang method; the entry string carries
            // that method's name and its argument, a dialog path.
            Game.Type("click Window/ScenceWinowMain/itemScroll/richang", "click Window/dialog/riChang RiChang." + entry);
        }

        static int Count(string uWpId)
        {
            // Reads how many of one item id the player owns, which the reward checks compare
            // against.
            return UserInfoJH.userWupinList[uWpId].count;
        }

        /// <summary>The fight played both rounds of its log to the result, and its reward panel.</summary>
        static string Won()
        {
            PKControl pc = AppGlobal.UM.PC;
            // The round counter and the open result dialog show that the fight ran to its end
            // rather than stopping partway.
            Assert.Equal("第 3 回合", pc.huiheTxt.text);
            Assert.True(pc.PkResultDialog.activeSelf);
            Assert.Equal("1", pc.shengliWoWPlayer);
            // The reward text is read before the close click, so the returned text comes from the
            // panel while it is still open.
            string reward = Game.Shown("Window/PkEvent/JL");
            Game.Type("click Window/PkEvent PKControl.ClosePk True", "wait 0.5");
            return reward;
        }

        [Fact]
        public void OneOnOneIsLockedByRankThenChoosesAChampionAndWinsPointsAndItems()
        {
            const string dt = "Window/danTiao(Clone)";
            Game.Login();
            Hub("opeDanTiao dialog/danTiao");
            Assert.Contains("需要食物链达到48段", Message());

            Game.LoginFrom("modes", "veteran");
            Hub("opeDanTiao dialog/danTiao");
            // Opens model selection and enters monster 1002; after a half-second wait the
            // remaining daily count reads 5.
            Game.Type("click " + dt + " DanTiao.modelClick", "click " + dt + " DanTiao.enterSelect 1002", "wait 0.5");
            Assert.Contains("shengyuTxt: 今日剩余:5", Game.Shown(dt));
            Game.Type("click " + dt + " DanTiao.Fight", "wait 12");
            Assert.Contains("魔票+10", Won());
            // After the win, item 5001 stands at 7.
            Assert.Equal(7, Count("5001"));
        }

        [Fact]
        public void ArenaOpensAfterAdventure25AndAChallengeGivesExpAndPoints()
        {
            Game.Login();
            Game.Type(Arena);
            Assert.Contains("冒险通过25关后开启竞技场", Message());

            Game.LoginFrom("modes", "veteran");
            Game.Type(Arena, "wait 0.5");
            Assert.Contains("岩石王", Game.Shown("Window/dialog/jingjichang/tiaoZhanParent"));
            // Challenges the fifth entry on the challenge list; the win raises monster 1001's exp
            // to 50.
            Game.Type("click Window/dialog/jingjichang/tiaoZhanParent/tiaoZhanParent4/headBt", "wait 12");
            Assert.Contains("经验+30", Won());
            Assert.Equal(50, UserInfoJH.userMonsters["1001"].exp);
        }

        [Fact]
        public void DefenceLineUpTakesAMonsterAndAFormationAndRefusesAnEmptySlot()
        {
            const string d = "Window/dialog/defendUI(Clone)";
            Game.LoginFrom("modes", "veteran");
            // Closes monster selection, chooses slot 2 and places monster 1002 there, bringing the
            // line-up to 2 of 5.
            Game.Type(Arena, "wait 0.5", "click Window/dialog/jingjichang JinJiChang.showDefendUI Window/dialog",
                "click " + d + " JjDefend.closeSelectMons", "wait 0.5",
                "click " + d + " JjDefend.battle 2", "click " + d + " JjDefend.showChoose",
                "click " + d + " JjDefend.battleEnter 1002", "wait 0.5");
            Assert.Equal("出阵数：2/5", GameObject.Find(d).GetComponent<JjDefend>().count.text);

            // Picking the first formation item shows its name and its +5% armour bonus.
            Game.Type("click " + d + " JjDefend.openComZfUI", "wait 0.5",
                "click " + d + "/zhenfaChoose(Clone)/zfParent/zfItem(Clone)", "wait 0.5");
            string shown = Game.Shown(d);
            Assert.Contains("zfText: 锋矢阵", shown);
            Assert.Contains("(护甲+5%)", shown);

            // Slot 3 holds no monster, so taking it down is refused with a message.
            Game.Type("click " + d + " JjDefend.battle 3", "click " + d + " JjDefend.downBattleEnter");
            Assert.Contains("该位置没有生物!", Message());
        }

        [Fact]
        public void LeaderboardAndRankedMatchChooseFightAndClaimDiamonds()
        {
            Game.LoginFrom("modes", "veteran");
            Game.Type("click Window/NamalTools/Tools OpenTools.openPaiHang", "wait 0.5", "click Window/dialog/paihangbang/scondBtParent/leftBtItem(Clone)#3", "wait 0.5");
            string board = Game.Shown("Window/dialog/paihangbang/itemParent");
            Assert.Contains("val1: 黄金3", board);
            Assert.Contains("val2: 小谷主", board);
            Hub("openPaiWei Window/dialog/paiWei");

            // enterSelect with -1 stands for no monster chosen and is refused; 1002 is then
            // accepted and the current tier is shown.
            Game.Type("click Window/dialog/paiWei PaiWei.modelClick 2", "click Window/dialog/paiWei PaiWei.enterSelect -1");
            Assert.Contains("您还未选择出战生物！", Message());
            Game.Type("click Window/dialog/paiWei PaiWei.enterSelect 1002", "wait 0.5");
            Assert.Contains("当前段位:白银4", Game.Shown("Window/dialog/paiWei"));

            Game.Type("click Window/dialog/paiWei PaiWei.piPei", "wait 12");
            Assert.Contains("首次突破", Won());
            Assert.Equal(8, Count("5001"));
            // Claiming the ranked reward brings diamonds to 150.
            Game.Answered("modes", "ranked", "click Window/dialog/paiWei PaiWei.lingQuJLClick");
            Assert.Equal("150", AppGlobal.UM.zuanShi.text);
        }

        [Fact]
        public void KofIsLockedByRankThenRefusesATooStrongMonsterPlacesOneAndFightsTheMatch()
        {
            const string kof = "Window/kof(Clone)";
            Game.Login();
            Hub("opPk3V3 dialog/kof");
            Assert.Contains("需要食物链达到32段", Message());

            Game.LoginFrom("modes", "kof");
            Hub("opPk3V3 dialog/kof");
            // Monster 1001 needs a higher rank than this player has, so the confirm step is
            // refused with the required level.
            Game.Type("wait 0.5", "click " + kof + " KofFifger.modelClick 1", "click " + kof + " KofFifger.SelectMonOk 1001", "click Window/dialogisOK DialogisOK.okClick");
            Assert.Contains("需要食物链等级：33", Message());

            // Monster 1002 is accepted and appears in the room list before the match starts.
            Game.Type("click " + kof + " KofFifger.SelectMonOk 1002", "click Window/dialogisOK DialogisOK.okClick", "wait 0.5");
            Assert.Contains("岩石怪", Game.Shown(kof + "/RoomContent"));
            Game.Type("click " + kof + " KofFifger.ClickMatch", "wait 15");
            Assert.Contains("魔票+15", Won());
            // The match uses one try, leaving 4.
            Assert.Contains("剩余挑战次数:4", Game.Shown(kof + "/title"));
        }

        [Fact]
        public void FairFightIsLockedByRankThenRefusesASixthSkillSwapsOneAndMatchesAFight()
        {
            Game.LoginFrom("modes", "arena");
            Game.Type(Arena, "wait 0.5", "click Window/dialog/jingjichang JinJiChang.moGuAndJingJiClick 0");
            Assert.Contains("食物链到达26后开启蘑菇公平战", Message());

            Game.LoginFrom("modes", "veteran");
            Game.Type(Arena, "wait 0.5", "click Window/dialog/jingjichang JinJiChang.moGuAndJingJiClick 0");
            const string mg = "Window/dialog/moguzhan(Clone)";
            // Five skills are already chosen, so adding another is refused.
            Game.Type("click " + mg + " MoGuZhan.ZhongZuName 兽族", "wait 0.5", "click " + mg + " MoGuZhan.changeSkill",
                "click " + mg + " MoGuZhan.onClick " + mg + "/skillChooseParent/mgzItem(Clone)");
            Assert.Contains("你已经选满了5个技能", Message());
            // Removing slot 4 frees a place; the same item then fills it, and saving stores skill
            // 106 in slot 4.
            Game.Type("click " + mg + " MoGuZhan.removeClick " + mg + "/tempSkillList4",
                "click " + mg + " MoGuZhan.onClick " + mg + "/skillChooseParent/mgzItem(Clone)", "click " + mg + " MoGuZhan.saveSkill", "wait 0.3");
            Assert.Equal(106, GameObject.Find(mg).GetComponent<MoGuZhan>().tempSkillList[4].skillId);
            Assert.Contains("技能已保存", Message());
            // The second goMatch comes while the first match's fight is still open and is refused;
            // Won then closes that fight.
            Game.Type("click " + mg + " MoGuZhan.goMatch", "wait 12", "click " + mg + " MoGuZhan.goMatch");
            Assert.Contains("战斗中无法匹配!", Message());
            Assert.Contains("魔票+10", Won());
            Assert.Contains("2. 小谷主  4", Game.Shown(mg));
        }

        [Fact]
        public void TowerRefusesAutoClimbBelowRank30ThenFightsAFloorAndClaimsThePrize()
        {
            Game.LoginFrom("modes", "tower");
            Hub("openQianCeng Window/dialog/qianCengTa");
            // Auto-climb is refused for this player's rank, while the dialog still shows the
            // current prize of 300.
            Game.Type("click Window/dialog/qianCengTa QianChengTa.AutomaticPk", "wait 0.5");
            Assert.Contains("需要食物链30级", Message());
            Assert.Contains("当前奖金:300", Game.Shown("Window/dialog/qianCengTa"));

            // The argument False runs one floor's fight; its win adds 100 to the prize.
            Game.Type("click Window/dialog/qianCengTa QianChengTa.pkGo False", "wait 12");
            Assert.Contains("奖金+100", Won());
            // Claiming the prize and confirming it brings gold to 5300.
            Game.Type("click Window/dialog/qianCengTa QianChengTa.jiangliClick", "click Window/dialogisOK DialogisOK.okClick", "wait 0.3");
            Assert.Equal("5300", AppGlobal.UM.jinBi.text);
        }

        [Fact]
        public void FoodChainWinRaisesTheRankThenAsksForTheNextAdventureLevel()
        {
            Game.Login();
            Game.Type("click Window/ScenceWinowMain/itemScroll/shiwulian", "click Window/dialog/shiWuLian ShiWuLian.tiaoZhan", "wait 12");
            // Winning the food-chain fight sets rank 1 and raises the player's level to 2.
            Assert.Contains("当前食物链:1段", Game.Shown("Window/dialog/shiWuLian"));
            Assert.Contains("经验+30", Won());
            Assert.Equal("2", AppGlobal.UM.level.text);

            // The next challenge is refused until the next adventure level is cleared.
            Game.Type("click Window/dialog/shiWuLian ShiWuLian.tiaoZhan");
            Assert.Contains("请先通过冒险关卡3", Message());
        }

        [Fact]
        public void SpiritTempleRoomSeatsReadiesFightsAndOpensTheChest()
        {
            const string tl = "Window/tongLing(Clone)";
            Game.Login();
            Hub("opeTongLing dialog/tongLing");
            Assert.Contains("需要食物链达到19段", Message());

            Game.LoginFrom("modes", "veteran");
            Hub("opeTongLing dialog/tongLing");
            // Closes monster selection, joins the first room, places monster 1002 in slot 2 and
            // readies; the room id becomes 7002.
            Game.Type("click " + tl + " TongLing.closeSelectMons", "wait 0.5",
                "click " + tl + "/seleltRoomParent/seletRoomTtem(Clone)", "wait 0.5",
                "click " + tl + " TongLing.battle 2", "click " + tl + " TongLing.showChoose",
                "click " + tl + " TongLing.battleEnter 1002", "click " + tl + " TongLing.ready", "wait 0.3");
            Assert.Equal("7002", TongLing.currentRoomId);
            Assert.Contains("readyText: 已准备", Game.Shown(tl));

            Game.Type("click " + tl + " TongLing.gotlPk", "wait 0.3");
            Assert.Contains("开始挑战", Message());
            // SERVER_IP points at the server that Game.Serve starts from the "modes" data while
            // the fight plays out, and is restored before the chest is opened.
            string own = AppGlobal.SERVER_IP;
            AppGlobal.SERVER_IP = Game.Serve(Path.Combine(Game.Root(), "tests", "Game.Tests", "data", "modes"));
            Game.Type("wait 15");
            Assert.Contains("名望+10", Won());
            AppGlobal.SERVER_IP = own;
            Game.Type("click " + tl + " TongLing.openBaoXiang", "wait 0.3");
            Assert.Contains("你打开终极宝箱获得:野果", Message());
        }

        [Fact]
        public void CrossServerArenaNeedsRank45ThenShowsItsTop5AndAChallengeTakesATry()
        {
            const string kf = "Window/dialog/jingjichang/kuaFuZhan(Clone)";
            Game.LoginFrom("modes", "arena");
            Game.Type(Arena, "wait 0.5", "click Window/dialog/jingjichang JinJiChang.moGuAndJingJiClick 1");
            Assert.Contains("食物链到达45后开启跨服战", Message());

            Game.LoginFrom("modes", "veteran");
            // The first board entry shows 60 win points and 3 tries remain; one challenge leaves
            // 2.
            Game.Type(Arena, "wait 0.5", "click Window/dialog/jingjichang JinJiChang.moGuAndJingJiClick 1", "wait 0.5");
            string board = Game.Shown(kf);
            Assert.Contains("itemParent1/shengdian: 胜点:60", board);
            Assert.Contains("剩余挑战次数:3", board);
            Game.Type("click " + kf + " KuaFuZhan.worldPk 1", "wait 12");
            Won();
            Assert.Contains("剩余挑战次数:2", Game.Shown(kf));
        }

        [Fact]
        public void WorldBossShowsItsBoardAndAFightGivesExpAndGold()
        {
            Game.LoginFrom("modes", "veteran");
            Hub("opeRanShao Window/dialog/ranShao");
            Game.Type("click Window/dialog/ranShao RanShaoJunTuan.tzYanMo", "wait 12");
            // The fight's reward reports 1200 damage and raises monster 1001's exp to 50; after 3
            // s more the board shows the boss's remaining HP and the top entry.
            Assert.Contains("造成伤害1200", Won());
            Assert.Equal(50, UserInfoJH.userMonsters["1001"].exp);
            Game.Type("wait 3");
            string shown = Game.Shown("Window/dialog/ranShao");
            Assert.Contains("炎魔剩余生命值:980000", shown);
            Assert.Contains("1.</color></size>岩石王", shown);
        }

        [Fact]
        public void TerritoryListOccupyAndCollect()
        {
            Game.LoginFrom("modes", "veteran");
            Hub("openLingDi Window/dialog/lingDi");
            string first = Game.Shown("Window/dialog/lingDi");
            // Before any fight, the first territory shows its rank value and its holder.
            Assert.Contains("parentTf0/shiwulian: 30", first);
            Assert.Contains("parentTf0/shiwulian/nickName: 岩石王", first);
            // Occupying territory 2 gives its reward and leaves 3 occupations for today.
            Game.Type("click Window/dialog/lingDi LingDi.occupyLingDi 2", "wait 12");
            Assert.Contains("野果×2", Won());
            string shown = Game.Shown("Window/dialog/lingDi");
            Assert.Contains("今日剩余占领次数：3", shown);
            Assert.Contains("岩石王", shown);

            // Collecting and confirming brings gold to 5600 and item 5001 to 8.
            Game.Type("click Window/dialog/lingDi LingDi.getRewardClick", "click Window/dialogisOK DialogisOK.okClick", "wait 0.3");
            Assert.Equal("5600", AppGlobal.UM.jinBi.text);
            Assert.Equal(8, Count("5001"));
        }
    }
}
