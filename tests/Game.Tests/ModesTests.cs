using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ModesTests
    {
        static string Message()
        {
            return Game.Shown("Window/messageRect");
        }

        static int Count(string uWpId)
        {
            return UserInfoJH.userWupinList[uWpId].count;
        }

        /// <summary>The fight played both rounds of its log to the result, and its reward panel.</summary>
        static string Won()
        {
            PKControl pc = AppGlobal.UM.PC;
            Assert.Equal("第 3 回合", pc.huiheTxt.text);
            Assert.True(pc.PkResultDialog.activeSelf);
            Assert.Equal("1", pc.shengliWoWPlayer);
            string reward = Game.Shown("Window/PkEvent/JL");
            Game.Type("click Window/PkEvent PKControl.ClosePk True", "wait 0.5");
            return reward;
        }

        [Fact]
        public void OneOnOneIsLockedByRankThenChoosesAChampionAndWinsPointsAndItems()
        {
            Game.Login();
            Game.Type("click Window/dialog/richang RiChang.opeDanTiao dialog/danTiao");
            Assert.Contains("需要食物链达到48段", Message());

            Game.Type("click Window/dialog/danTiao DanTiao.modelClick", "click Window/dialog/danTiao DanTiao.enterSelect 1002", "wait 0.5");
            Assert.Contains("shengyuTxt: 今日剩余:5", Game.Shown("Window/dialog/danTiao"));
            Game.Type("click Window/dialog/danTiao DanTiao.Fight", "wait 12");
            Assert.Contains("魔票+10", Won());
            Assert.Equal(7, Count("5001"));
        }

        [Fact]
        public void ArenaOpensAfterAdventure25AndAChallengeGivesExpAndPoints()
        {
            string open = "click Window/dialog/jingjichang JinJiChang.jingJiClick Window/dialog/jingjichang";
            Game.Login();
            Game.Type(open);
            Assert.Contains("冒险通过25关后开启竞技场", Message());

            Game.LoginFrom("modes", "veteran");
            Game.Type(open, "wait 0.5");
            Assert.Contains("岩石王", Game.Shown("Window/dialog/jingjichang/tiaoZhanParent"));
            Game.Type("click Window/dialog/jingjichang/tiaoZhanParent/tiaoZhanParent4/headBt", "wait 12");
            Assert.Contains("经验+30", Won());
            Assert.Equal(50, UserInfoJH.userMonsters["1001"].exp);
        }

        [Fact]
        public void DefenceLineUpTakesAMonsterAndAFormationAndRefusesAnEmptySlot()
        {
            Game.Login();
            Game.Type("click Window/dialog/defendUI JjDefend.closeSelectMons", "wait 0.5",
                "click Window/dialog/defendUI JjDefend.battle 2", "click Window/dialog/defendUI JjDefend.showChoose",
                "click Window/dialog/defendUI JjDefend.battleEnter 1002", "wait 0.5");
            Assert.Equal("出阵数：2/5", GameObject.Find("Window/dialog/defendUI").GetComponent<JjDefend>().count.text);

            Game.Type("click Window/dialog/defendUI JjDefend.openComZfUI", "wait 0.5",
                "click Window/dialog/defendUI/zhenfaChoose(Clone)/zfParent/zfItem(Clone)", "wait 0.5");
            string shown = Game.Shown("Window/dialog/defendUI");
            Assert.Contains("zfText: 锋矢阵", shown);
            Assert.Contains("(护甲+5%)", shown);

            Game.Type("click Window/dialog/defendUI JjDefend.battle 3", "click Window/dialog/defendUI JjDefend.downBattleEnter");
            Assert.Contains("该位置没有生物!", Message());
        }

        [Fact]
        public void LeaderboardAndRankedMatchChooseFightAndClaimDiamonds()
        {
            Game.Login();
            Game.Type("click Window/dialog/paihangbang PaiHangBang.init paiwei", "wait 0.5");
            string board = Game.Shown("Window/dialog/paihangbang/itemParent");
            Assert.Contains("val1: 黄金3", board);
            Assert.Contains("val2: 小谷主", board);

            Game.Type("click Window/dialog/paiWei PaiWei.modelClick 2", "click Window/dialog/paiWei PaiWei.enterSelect -1");
            Assert.Contains("您还未选择出战生物！", Message());
            Game.Type("click Window/dialog/paiWei PaiWei.enterSelect 1002", "wait 0.5");
            Assert.Contains("当前段位:白银4", Game.Shown("Window/dialog/paiWei"));

            Game.Type("click Window/dialog/paiWei PaiWei.piPei", "wait 12");
            Assert.Contains("首次突破", Won());
            Assert.Equal(8, Count("5001"));
            Game.Type("click Window/dialog/paiWei PaiWei.lingQuJLClick", "wait 0.5");
            Assert.Equal("150", AppGlobal.UM.zuanShi.text);
        }

        [Fact]
        public void KofRefusesATooStrongMonsterThenPlacesOneAndFightsTheMatch()
        {
            Game.Login();
            Game.Type("click Window/dialog/kof KofFifger.modelClick 1", "click Window/dialog/kof KofFifger.SelectMonOk 1001",
                "click Window/dialogisOK DialogisOK.okClick");
            Assert.Contains("需要食物链等级：2", Message());

            Game.Type("click Window/dialog/kof KofFifger.SelectMonOk 1002", "click Window/dialogisOK DialogisOK.okClick", "wait 0.5");
            Assert.Contains("岩石怪", Game.Shown("Window/dialog/kof/RoomContent"));
            Game.Type("click Window/dialog/kof KofFifger.ClickMatch", "wait 15");
            Assert.Contains("魔票+15", Won());
            Assert.Contains("剩余挑战次数:4", Game.Shown("Window/dialog/kof/title"));
        }

        [Fact]
        public void FairFightIsLockedByRankThenRefusesASixthSkillSwapsOneAndMatchesAFight()
        {
            Game.Login();
            Game.Type("click Window/dialog/jingjichang JinJiChang.moGuAndJingJiClick 0");
            Assert.Contains("食物链到达26后开启蘑菇公平战", Message());

            const string mg = "Window/dialog/moguzhan";
            Game.Type("click " + mg + " MoGuZhan.ZhongZuName 兽族", "wait 0.5", "click " + mg + " MoGuZhan.changeSkill",
                "click " + mg + " MoGuZhan.onClick " + mg + "/skillChooseParent/mgzItem(Clone)");
            Assert.Contains("你已经选满了5个技能", Message());
            Game.Type("click " + mg + " MoGuZhan.removeClick " + mg + "/tempSkillList4",
                "click " + mg + " MoGuZhan.onClick " + mg + "/skillChooseParent/mgzItem(Clone)", "click " + mg + " MoGuZhan.saveSkill", "wait 0.3");
            Assert.Equal(106, GameObject.Find(mg).GetComponent<MoGuZhan>().tempSkillList[4].skillId);
            Assert.Contains("技能已保存", Message());
            Game.Type("click " + mg + " MoGuZhan.goMatch", "wait 12", "click " + mg + " MoGuZhan.goMatch");
            Assert.Contains("战斗中无法匹配!", Message());
            Assert.Contains("魔票+10", Won());
            Assert.Contains("2. 小谷主  4", Game.Shown(mg));
        }

        [Fact]
        public void TowerRefusesAutoClimbBelowRank30ThenFightsAFloorAndClaimsThePrize()
        {
            Game.Login();
            Game.Type("click Window/dialog/qianCengTa QianChengTa.AutomaticPk", "wait 0.5");
            Assert.Contains("需要食物链30级", Message());
            Assert.Contains("当前奖金:300", Game.Shown("Window/dialog/qianCengTa"));

            Game.Type("click Window/dialog/qianCengTa QianChengTa.pkGo False", "wait 12");
            Assert.Contains("奖金+100", Won());
            Game.Type("click Window/dialog/qianCengTa QianChengTa.jiangliClick", "click Window/dialogisOK DialogisOK.okClick", "wait 0.3");
            Assert.Equal("5300", AppGlobal.UM.jinBi.text);
        }

        [Fact]
        public void FoodChainWinRaisesTheRankThenAsksForTheNextAdventureLevel()
        {
            Game.Login();
            Game.Type("click Window/dialog/shiwulian ShiWuLian.tiaoZhan", "wait 12");
            Assert.Contains("当前食物链:1段", Game.Shown("Window/dialog/shiwulian"));
            Assert.Contains("经验+30", Won());
            Assert.Equal("2", AppGlobal.UM.level.text);

            Game.Type("click Window/dialog/shiwulian ShiWuLian.tiaoZhan");
            Assert.Contains("请先通过冒险关卡3", Message());
        }

        [Fact]
        public void SpiritTempleRoomSeatsReadiesFightsAndOpensTheChest()
        {
            Game.Login();
            Game.Type("click Window/dialog/richang RiChang.opeTongLing dialog/tongLing");
            Assert.Contains("需要食物链达到19段", Message());

            Game.Type("click Window/dialog/tongLing TongLing.closeSelectMons", "wait 0.5",
                "click Window/dialog/tongLing/seleltRoomParent/seletRoomTtem(Clone)", "wait 0.5",
                "click Window/dialog/tongLing TongLing.battle 2", "click Window/dialog/tongLing TongLing.showChoose",
                "click Window/dialog/tongLing TongLing.battleEnter 1002", "click Window/dialog/tongLing TongLing.ready", "wait 0.3");
            Assert.Equal("7002", TongLing.currentRoomId);
            Assert.Contains("readyText: 已准备", Game.Shown("Window/dialog/tongLing"));

            Game.Type("click Window/dialog/tongLing TongLing.gotlPk", "wait 0.3");
            Assert.Contains("开始挑战", Message());
            string own = AppGlobal.SERVER_IP;
            AppGlobal.SERVER_IP = Game.Serve(Path.Combine(Game.Root(), "tests", "Game.Tests", "data", "modes"));
            Game.Type("wait 15");
            Assert.Contains("名望+10", Won());
            AppGlobal.SERVER_IP = own;
            Game.Type("click Window/dialog/tongLing TongLing.openBaoXiang", "wait 0.3");
            Assert.Contains("你打开终极宝箱获得:野果", Message());
        }

        [Fact]
        public void CrossServerArenaNeedsRank45ThenShowsItsTop5AndAChallengeTakesATry()
        {
            const string kf = "Window/dialog/jingjichang/kuaFuZhan(Clone)";
            Game.Login();
            Game.Type("click Window/dialog/jingjichang JinJiChang.moGuAndJingJiClick 1");
            Assert.Contains("食物链到达45后开启跨服战", Message());

            Game.LoginFrom("modes", "veteran");
            Game.Type("click Window/dialog/jingjichang JinJiChang.moGuAndJingJiClick 1", "wait 0.5");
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
            Game.Login();
            Game.Type("click Window/dialog/ranShao RanShaoJunTuan.tzYanMo", "wait 12");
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
            Game.Login();
            Game.Type("click Window/dialog/lingDi LingDi.occupyLingDi 2", "wait 12");
            Assert.Contains("野果×2", Won());
            string shown = Game.Shown("Window/dialog/lingDi");
            Assert.Contains("今日剩余占领次数：3", shown);
            Assert.Contains("岩石王", shown);

            Game.Type("click Window/dialog/lingDi LingDi.getRewardClick", "click Window/dialogisOK DialogisOK.okClick", "wait 0.3");
            Assert.Equal("5600", AppGlobal.UM.jinBi.text);
            Assert.Equal(8, Count("5001"));
        }
    }
}
