using System.IO;
using Xunit;

namespace Game.Tests
{
    public class MonsterTests
    {
        const string M = "Window/dialog/Monsters/bg/MonsterOption/monsterSelect";
        const string W = "Window/dialog/Monsters/bg/rightZhuangBei";
        const string Ok = "click Window/dialogisOK DialogisOK.okClick";

        /// <summary>Logged in, the roster open, and (if asked) the gift code's items taken.</summary>
        static void Open(bool gift = true)
        {
            Game.Login();
            Game.Type("click Window/NamalTools/Tools/Monster");
            if (gift) Game.Type("type Window/dialog/settings/cdInputTxt CODE2016", "click Window/dialog/settings JhSetting.exchangeCdKey", "wait 0.5");
        }

        static string Message() { return Game.Shown("Window/messageRect"); }

        [Fact]
        public void TheRosterListsBothMonstersAndShowsTheChosenOne()
        {
            Open(false);
            string list = Game.Shown(M + "/monsItemParent");
            Assert.Contains("绿角兽", list);
            Assert.Contains("岩石怪", list);
            Assert.Contains("(2/20)", Game.Shown(M + "/shengWuTxt"));
            Assert.Contains("勇敢", Game.Shown(M + "/xingGe"));
            Game.Type("click " + M + " MonsterSelect.moSelect 1002");
            Assert.Contains("nameJh: 岩石怪", Game.Shown(M + "/nameJh"));
            Assert.Contains("巨岩", Game.Shown(M + "/zhongzu"));
            Assert.Contains("坚韧", Game.Shown(M + "/xingGe"));
        }

        [Fact]
        public void RenameNeedsTheStoneAndRefusesABadName()
        {
            Open(false);
            Game.Type("click " + M + " MonsterSelect.gaiMingClick");
            Assert.Contains("生物改名需要生物忘情石", Message());
            Game.Type("type Window/dialog/settings/cdInputTxt CODE2016", "click Window/dialog/settings JhSetting.exchangeCdKey", "wait 0.5",
                "click " + M + " MonsterSelect.gaiMingClick", "type " + M + "/MGM/newNickName 管理员", "click " + M + "/MGM MonGaiMing.submit");
            Assert.Contains("不能包含敏感词：管理员", Message());
            Game.Type("type " + M + "/MGM/newNickName 小绿", "click " + M + "/MGM MonGaiMing.submit", "wait 0.5");
            Assert.Contains("改名成功", Message());
            Assert.Contains("小绿", Game.Shown(M + "/monsItemParent"));
            Assert.Equal(1, UserInfoJH.userWupinList["5004"].count);
        }

        [Fact]
        public void PersonalityRebirthAndGrowthUseTheirItemsAndRefreshTheMonster()
        {
            Open(false);
            Game.Type("click " + M + " MonsterSelect.zhuanSheng");
            Assert.Contains("转生需要【转生罗盘】", Message());
            Open();
            Game.Type("click " + M + " MonsterSelect.xingGeConvet", Ok, "wait 0.5");
            Assert.Contains("成功转换为：【坚韧】性格", Message());
            Game.Type("click " + M + " MonsterSelect.zhuanSheng", Ok, "wait 0.5");
            Assert.Contains("转生成功", Message());
            Assert.Contains("levelTxt: 1", Game.Shown(M + "/monsItemParent"));
            Game.Type("click " + M + " MonsterSelect.reloadAttClick", Ok, "wait 0.5");
            Assert.Contains("strengthChange: <color=#FFFFFFFF>1.5</color>", Game.Shown(M + "/sureRefreshObj"));
            Game.Type("click " + M + " MonsterSelect.doNewAtt", Ok, "wait 0.5");
            Assert.Contains("成长已更新", Message());
            Assert.Contains("+1.5", Game.Shown(M + "/liliang"));
            Assert.False(UserInfoJH.userWupinList.ContainsKey("5006") || UserInfoJH.userWupinList.ContainsKey("5007"));
        }

        [Fact]
        public void BindingASkillSpendsTheBindingStone()
        {
            Open(false);
            Game.Type("click " + M + " MonsterSelect.bangDingSKillClick", "click " + M + " MonsterSelect.BindingPanelSkillClick 0", "click " + M + "/Binding_Btn", Ok);
            Assert.Contains("绑定技能需要【技能绑定石】", Message());
            Game.Type("type Window/dialog/settings/cdInputTxt CODE2016", "click Window/dialog/settings JhSetting.exchangeCdKey", "wait 0.5", "click " + M + "/Binding_Btn", Ok, "wait 0.5");
            Assert.Contains("绑定成功", Message());
            Assert.False(UserInfoJH.userWupinList.ContainsKey("5008"));
        }

        [Fact]
        public void ASporeMustBeChosenBeforeItIsImplanted()
        {
            Open();
            const string B = "Window/dialog/Monsters/bg/BaoZi";
            Game.Type("click " + B + " BaoZi.showBaoZi", "wait 0.3", "click " + B + " BaoZi.baoziClick 1", "click " + B + " BaoZi.selectBaoZiEnter");
            Assert.Contains("请选择需要移植的孢子！", Message());
            Game.Type("click " + B + " BaoZi.selectBaoZi 3000", "click " + B + " BaoZi.selectBaoZiEnter", Ok, "wait 0.5");
            Assert.Contains("孢子植入成功", Message());
            Assert.Contains("攻击孢子", Game.Shown(B));
            Assert.Equal(1, UserInfoJH.userWupinList["5011"].count);
        }

        [Fact]
        public void EquipmentGenesAndSkillStonesGoOnAndOff()
        {
            Open();
            Game.Type("click " + W + " WupinSelect.OpenZhuangbeiPanel 0");
            string bag = Game.Shown(W + "/wupinParent");
            Assert.Contains("0/name: 铁爪", bag);
            Assert.Contains("1/name: 皮甲", bag);
            Game.Type("click " + W + " WupinSelect.zhuangBeiClickItem 0", "click " + W + " WupinSelect.zhuangbeiZb", "wait 0.5");
            Assert.Contains("装备成功", Message());
            Assert.Equal("1001", UserInfoJH.userWupinList["5013"].guaiWuId);
            Game.Type("click " + W + " WupinSelect.zhuangbeiUP 0", "click " + W + " WupinSelect.zhuangbeiZb", "wait 0.5");
            Assert.Contains("操作成功", Message());
            Assert.Equal("0", UserInfoJH.userWupinList["5013"].guaiWuId);
            Game.Type("click " + W + " WupinSelect.OpenZhuangbeiPanel 1");
            Assert.Contains("绿角兽基因", Game.Shown(W + "/wupinParent"));
            Game.Type("click " + W + " WupinSelect.OpenPanGuShi", "click " + W + " WupinSelect.zhuangBeiClickItem 0", "click " + W + " WupinSelect.zhuangbeiZb", "wait 0.5");
            Assert.Contains("学会了岩石护甲", Message());
            Assert.Equal("|101|102", UserInfoJH.userMonsters["1001"].Skills);
        }

        const string C = "Window/dialog/createMoester";

        static void Create()
        {
            Game.Type("click Window/NamalTools/Tools/createMoester", "click " + C + " CreateMoester.initRestart", "click " + C + " CreateMoester.addYs 0",
                "click " + C + " CreateMoester.addYs 0", "click " + C + " CreateMoester.addYs 0", "click " + C + " CreateMoester.submit", "wait 8");
        }

        [Fact]
        public void CreationTakesThreeCellsAndShowsTheNewMutant()
        {
            Open(false);
            Game.Type("click Window/NamalTools/Tools/createMoester", "click " + C + " CreateMoester.submit");
            Assert.Contains("请先添加3个细胞", Message());
            Game.Type("click " + C + " CreateMoester.addYs 0");
            Assert.Contains("材料不足", Message());
            Game.Type("type Window/dialog/settings/cdInputTxt CODE2016", "click Window/dialog/settings JhSetting.exchangeCdKey", "wait 0.5");
            Create();
            string result = Game.Shown(C + "/CreateResult(Clone)");
            Assert.Contains("resultTitle: 幻影狐", result);
            Assert.Contains("异形", result);
            Assert.True(UserInfoJH.userMonsters.ContainsKey("1003"));
            Assert.False(UserInfoJH.userWupinList.ContainsKey("5010"));
        }

        [Fact]
        public void OnlyAMutantIsRecolouredAndASacrificeLeavesTheRoster()
        {
            Open();
            Create();
            Game.Type("click Window/NamalTools/Tools/Monster", "click Window/dialog/Monsters/bg/MonsterOption/bianSe");
            Assert.Contains("该生物不是异形不能变色", Message());
            const string BS = "Window/dialog/Monsters/bg/MonsterOption/BianSe";
            Game.Type("click " + M + " MonsterSelect.moSelect 1003", "click Window/dialog/Monsters/bg/MonsterOption/bianSe",
                "click " + BS + "/bianSeSlider Slider.set_value 200", "click " + BS + "/sumbitBt", Ok, "wait 1");
            Assert.Contains("变色成功", Message());
            Assert.Equal("200", UserInfoJH.userMonsters["1003"].byColor);

            Game.Type("click " + M + " MonsterSelect.moSelect 1002", "click " + M + " MonsterSelect.xianjiMos", "click Window/dialogisOK DialogisOK.noClick");
            Assert.True(UserInfoJH.userMonsters.ContainsKey("1002"));
            Game.Type("click " + M + " MonsterSelect.xianjiMos", Ok, "wait 0.5");
            Assert.Contains("献祭成功", Message());
            Assert.DoesNotContain("岩石怪", Game.Shown(M + "/monsItemParent"));
        }
    }
}
