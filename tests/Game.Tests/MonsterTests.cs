/*
 * Drives the game's monster screens end to end through scripted commands, and checks what each
 * screen shows and what the player's stored monsters and items become. Each test first reaches a
 * starting state through Open, OpenStrong or Game.Login. It then feeds Game.Type command strings
 * of the forms click, type, wait and hold, and reads panel text through Game.Shown. Assertions
 * check messages, the UserInfoJH monster and item tables, and AppGlobal.UM values. Game.Answered
 * wraps the steps that need a named answer set, as OpenStrong's summary describes for the login.
 * Most actions are followed by a wait, so that the next read sees the finished result.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class MonsterTests
    {
        /// <summary>
        /// Path prefix of the roster's monster panel; most MonsterSelect calls and roster reads are
        /// built on it.
        /// </summary>
        const string M = "Window/dialog/Monsters/bg/MonsterOption/monsterSelect";
        /// <summary>
        /// Path prefix of the side panel whose wupinParent list shows bag equipment, genes and
        /// skill stones, depending on which tab was clicked last.
        /// </summary>
        const string W = "Window/dialog/Monsters/bg/rightZhuangBei";
        /// <summary>
        /// Accepts the yes/no dialog; tests append it to actions that ask for confirmation, while
        /// the refusal cases read the message without it or use noClick instead.
        /// </summary>
        const string Ok = "click Window/dialogisOK DialogisOK.okClick";
        /// <summary>
        /// Redeems the gift code through the settings dialog and closes the dialog again. The items
        /// it grants turn the refusals in several tests into successes, so it must run after the
        /// refusal is checked and before the retry.
        /// </summary>
        static readonly string[] Gift = { "click Window/ScenceWinowMain/sheZhi", "type Window/dialog/settings/cdInputTxt CODE2016", "click Window/dialog/settings JhSetting.exchangeCdKey", "wait 0.5", "click Window/dialog/settings JhSetting.CloseSetting" };

        /// <summary>Logged in, the roster open, and (if asked) the gift code's items taken.</summary>
        static void Open(bool gift = true)
        {
            Game.Login();
            Game.Type("click Window/NamalTools/Tools/Monster");
            // Game.Type takes the Gift array as its command list, just as it takes several
            // separate strings, and runs the commands in order.
            if (gift) Game.Type(Gift);
        }

        /// <summary>
        /// Reads the message area where success and refusal texts appear; tests call it straight
        /// after an action, or after a short wait when the action completes later.
        /// </summary>
        static string Message() { return Game.Shown("Window/messageRect"); }

        /// <summary>Logged in with this area's login answer (food chain and adventure 30, 5000 diamonds; monsters of level 50 and 55 sharing three skills, a third of level 10; a proficiency draught, a legendary stone, advance stones and an affinity knot), the roster open.</summary>
        static void OpenStrong()
        {
            Game.Start();
            // The notice popup is dismissed before the login steps run.
            Game.Type("click Window/login/GongGao(Clone) GongGao.DestoryGm");
            Game.Answered("monsters", "strong", "type Window/login/loginUi/uname tester", "type Window/login/loginUi/pwd 123456", "click Window/login Login.LoginGo");
            // The one-second wait comes between the login and the roster click.
            Game.Type("wait 1", "click Window/NamalTools/Tools/Monster");
        }

        [Fact]
        public void TheRosterListsBothMonstersAndShowsTheChosenOne()
        {
            // Without the gift, the roster holds only the two starting monsters, which the counter
            // text reflects as 2 of 20.
            Open(false);
            string list = Game.Shown(M + "/monsItemParent");
            Assert.Contains("绿角兽", list);
            Assert.Contains("岩石怪", list);
            Assert.Contains("(2/20)", Game.Shown(M + "/shengWuTxt"));
            Assert.Contains("勇敢", Game.Shown(M + "/xingGe"));
            // Selecting monster 1002 swaps the name, race and personality fields, so the second
            // set of checks differs from the first.
            Game.Type("click " + M + " MonsterSelect.moSelect 1002");
            Assert.Contains("nameJh: 岩石怪", Game.Shown(M + "/nameJh"));
            Assert.Contains("巨岩", Game.Shown(M + "/zhongzu"));
            Assert.Contains("坚韧", Game.Shown(M + "/xingGe"));
        }

        [Fact]
        public void RenameNeedsTheStoneAndRefusesABadName()
        {
            Open(false);
            // The first attempt comes before any gift, so it must be refused for lack of the
            // rename stone.
            Game.Type("click " + M + " MonsterSelect.gaiMingClick");
            Assert.Contains("生物改名需要生物忘情石", Message());
            Game.Type(Gift);
            // The first name tried is expected to be rejected by the word filter, which leaves the
            // rename dialog open for the second name.
            Game.Type("click " + M + " MonsterSelect.gaiMingClick", "type " + M + "/MGM/newNickName 管理员", "click " + M + "/MGM MonGaiMing.submit");
            Assert.Contains("不能包含敏感词：管理员", Message());
            // The wait lets the rename complete before the message, the roster list and the stone
            // count are read.
            Game.Type("type " + M + "/MGM/newNickName 小绿", "click " + M + "/MGM MonGaiMing.submit", "wait 0.5");
            Assert.Contains("改名成功", Message());
            Assert.Contains("小绿", Game.Shown(M + "/monsItemParent"));
            // After the successful rename, item 5004 is left at a count of 1.
            Assert.Equal(1, UserInfoJH.userWupinList["5004"].count);
        }

        [Fact]
        public void PersonalityRebirthAndGrowthUseTheirItemsAndRefreshTheMonster()
        {
            Open(false);
            // Rebirth is tried before any gift to see the missing-compass refusal.
            Game.Type("click " + M + " MonsterSelect.zhuanSheng");
            Assert.Contains("转生需要【转生罗盘】", Message());
            // Open() runs the login and roster steps again, this time followed by the gift
            // sequence, so the retries below have their items.
            Open();
            // Personality conversion, rebirth and growth run in this order, each confirmed with Ok
            // and followed by a wait, on the same selected monster.
            Game.Type("click " + M + " MonsterSelect.xingGeConvet", Ok, "wait 0.5");
            Assert.Contains("成功转换为：【坚韧】性格", Message());
            Game.Type("click " + M + " MonsterSelect.zhuanSheng", Ok, "wait 0.5");
            Assert.Contains("转生成功", Message());
            // Rebirth shows the monster at level 1 in the roster list.
            Assert.Contains("levelTxt: 1", Game.Shown(M + "/monsItemParent"));
            Game.Type("click " + M + " MonsterSelect.reloadAttClick", Ok, "wait 0.5");
            // reloadAttClick only offers the new growth in sureRefreshObj; doNewAtt then applies
            // it, and the +1.5 on the liliang field is checked only after that.
            Assert.Contains("strengthChange: <color=#FFFFFFFF>1.5</color>", Game.Shown(M + "/sureRefreshObj"));
            Game.Type("click " + M + " MonsterSelect.doNewAtt", Ok, "wait 0.5");
            Assert.Contains("成长已更新", Message());
            Assert.Contains("+1.5", Game.Shown(M + "/liliang"));
            // Both growth items are expected to be fully spent, so neither key may remain in the
            // item table.
            Assert.False(UserInfoJH.userWupinList.ContainsKey("5006") || UserInfoJH.userWupinList.ContainsKey("5007"));
        }

        [Fact]
        public void BindingASkillSpendsTheBindingStone()
        {
            Open(false);
            // The skill panel is opened and skill 0 picked before the bind button, so the refusal
            // comes from the missing stone and not from a missing choice.
            Game.Type("click " + M + " MonsterSelect.bangDingSKillClick", "click " + M + " MonsterSelect.BindingPanelSkillClick 0", "click " + M + "/Binding_Btn", Ok);
            Assert.Contains("绑定技能需要【技能绑定石】", Message());
            Game.Type(Gift);
            // After the gift, the panel and the chosen skill are still in place, so only the
            // button and the confirmation are repeated.
            Game.Type("click " + M + "/Binding_Btn", Ok, "wait 0.5");
            Assert.Contains("绑定成功", Message());
            // Item 5008 disappears from the table once its last stone is spent.
            Assert.False(UserInfoJH.userWupinList.ContainsKey("5008"));
        }

        [Fact]
        public void ASporeMustBeChosenBeforeItIsImplanted()
        {
            Open();
            const string B = "Window/dialog/Monsters/baozi";
            // Opening slot 1 and confirming without picking a spore must produce the please-choose
            // message.
            Game.Type("click Window/dialog/Monsters/item/Anim/baozi", "wait 0.3", "click " + B + " BaoZi.baoziClick 1", "click " + B + " BaoZi.selectBaoZiEnter");
            Assert.Contains("请选择需要移植的孢子！", Message());
            // Spore 3000 is picked, then confirmed through both the panel and the Ok dialog.
            Game.Type("click " + B + " BaoZi.selectBaoZi 3000", "click " + B + " BaoZi.selectBaoZiEnter", Ok, "wait 0.5");
            Assert.Contains("孢子植入成功", Message());
            Assert.Contains("攻击孢子", Game.Shown(B));
            Game.Type("click " + B + " BaoZi.baoziClick 0", "wait 0.3");
            // Selecting slot 0 shows that slot's level on the BaoZi component's baoziItem, found
            // by walking item/Headline_BG/lv; the implanted spore is expected at Lv.1.
            Assert.Equal("Lv.1", GameObject.Find(B).GetComponent<BaoZi>().baoziItem.transform.Find("item/Headline_BG/lv").GetComponent<Text>().text);
            // One item 5011 remains after the implant.
            Assert.Equal(1, UserInfoJH.userWupinList["5011"].count);
        }

        [Fact]
        public void EquipmentGenesAndSkillStonesGoOnAndOff()
        {
            Open();
            // The Below_Left_BG tab fills wupinParent with bag equipment, listed by index as 0 and
            // 1.
            Game.Type("click Window/dialog/Monsters/bg/Below_Left_BG");
            string bag = Game.Shown(W + "/wupinParent");
            Assert.Contains("0/name: 铁爪", bag);
            Assert.Contains("1/name: 皮甲", bag);
            // Equipping bag item 0 ties item 5013 to monster 1001 through its guaiWuId.
            Game.Type("click " + W + " WupinSelect.zhuangBeiClickItem 0", "click " + W + " WupinSelect.zhuangbeiZb", "wait 0.5");
            Assert.Contains("装备成功", Message());
            Assert.Equal("1001", UserInfoJH.userWupinList["5013"].guaiWuId);
            // Unequipping slot 0 sets guaiWuId back to "0", which the table uses for an item held
            // by no monster.
            Game.Type("click " + W + " WupinSelect.zhuangbeiUP 0", "click " + W + " WupinSelect.zhuangbeiZb", "wait 0.5");
            Assert.Contains("操作成功", Message());
            Assert.Equal("0", UserInfoJH.userWupinList["5013"].guaiWuId);
            // The jiyin tab switches the same list to genes, and OpenPanGuShi switches it to skill
            // stones before item 0 is used.
            Game.Type("click Window/dialog/Monsters/bg/Below_Middle_BG/jiyin");
            Assert.Contains("绿角兽基因", Game.Shown(W + "/wupinParent"));
            Game.Type("click " + W + " WupinSelect.OpenPanGuShi", "click " + W + " WupinSelect.zhuangBeiClickItem 0", "click " + W + " WupinSelect.zhuangbeiZb", "wait 0.5");
            Assert.Contains("学会了岩石护甲", Message());
            // Skills is one string of skill ids, each preceded by a bar; learning the stone must
            // leave exactly 101 and 102.
            Assert.Equal("|101|102", UserInfoJH.userMonsters["1001"].Skills);
        }

        /// <summary>
        /// Path of the monster creation dialog, shared by the creation, fusion, training, recycling
        /// and cell-tip tests.
        /// </summary>
        const string C = "Window/dialog/createMoester";

        static void Create()
        {
            // Resets the cell slots, adds cell 0 three times and submits, then waits eight seconds
            // for the result screen. The caller must already hold the gift's cells, because adding
            // a cell without materials is refused.
            Game.Type("click Window/ScenceWinowMain/itemScroll/createMonster", "click " + C + " CreateMoester.initRestart", "click " + C + " CreateMoester.addYs 0",
                "click " + C + " CreateMoester.addYs 0", "click " + C + " CreateMoester.addYs 0", "click " + C + " CreateMoester.submit", "wait 8");
        }

        [Fact]
        public void CreationTakesThreeCellsAndShowsTheNewMutant()
        {
            Open(false);
            // Submitting with no cells must ask for three cells first.
            Game.Type("click Window/ScenceWinowMain/itemScroll/createMonster", "click " + C + " CreateMoester.submit");
            Assert.Contains("请先添加3个细胞", Message());
            // Adding a cell before the gift must report missing materials.
            Game.Type("click " + C + " CreateMoester.addYs 0");
            Assert.Contains("材料不足", Message());
            Game.Type(Gift);
            Create();
            // The result screen names the new monster and marks it as a mutant; the new monster is
            // stored as 1003, item 5010 is used up, and CreateMoResult records 1003 as the current
            // monster.
            string result = Game.Shown(C + "/CreateResult(Clone)");
            Assert.Contains("resultTitle: 幻影狐", result);
            Assert.Contains("异形", result);
            Assert.True(UserInfoJH.userMonsters.ContainsKey("1003"));
            Assert.False(UserInfoJH.userWupinList.ContainsKey("5010"));
            Assert.Equal("1003", CreateMoResult.currentUserMosId);
            // The inactive createMoResult child is reached through transform.Find, because
            // GameObject.Find skips inactive objects.
            GameObject old = GameObject.Find(C).transform.Find("createMoResult").gameObject;
            // Its creation sound is played on the shared audio source, and the object is then
            // switched on and off. The final assertion holds only if that enable and disable cycle
            // stops the source.
            AppGlobal.UM.audioSource.clip = old.GetComponent<CreateMoResult>().createAudio;
            AppGlobal.UM.audioSource.Play();
            old.SetActive(true);
            old.SetActive(false);
            Assert.False(AppGlobal.UM.audioSource.isPlaying);
        }

        [Fact]
        public void OnlyAMutantIsRecolouredAndASacrificeLeavesTheRoster()
        {
            Open();
            Create();
            // Reopening the roster leaves the previously selected monster chosen; it is not a
            // mutant, so recolouring must be refused.
            Game.Type("click Window/NamalTools/Tools/Monster", "click Window/dialog/Monsters/bg/MonsterOption/bianSe");
            Assert.Contains("该生物不是异形不能变色", Message());
            const string BS = "Window/dialog/Monsters/bg/MonsterOption/BianSe";
            // The slider's value is set to 200 through its set_value method, then submitted and
            // confirmed; the one-second wait lets the colour be stored.
            Game.Type("click " + M + " MonsterSelect.moSelect 1003", "click Window/dialog/Monsters/bg/MonsterOption/bianSe",
                "click " + BS + "/bianSeSlider Slider.set_value 200", "click " + BS + "/sumbitBt", Ok, "wait 1");
            Assert.Contains("变色成功", Message());
            // byColor is stored as a string, so the expected value is "200" and not a number.
            Assert.Equal("200", UserInfoJH.userMonsters["1003"].byColor);

            // Declining the sacrifice with noClick must leave monster 1002 in the table.
            Game.Type("click " + M + " MonsterSelect.moSelect 1002", "click " + M + " MonsterSelect.xianjiMos", "click Window/dialogisOK DialogisOK.noClick");
            Assert.True(UserInfoJH.userMonsters.ContainsKey("1002"));
            // The same request accepted with Ok removes 1002, and its name disappears from the
            // roster list.
            Game.Type("click " + M + " MonsterSelect.xianjiMos", Ok, "wait 0.5");
            Assert.Contains("献祭成功", Message());
            Assert.DoesNotContain("岩石怪", Game.Shown(M + "/monsItemParent"));
        }

        [Fact]
        public void RefiningRaisesATrackAndSpendsStones()
        {
            Open();
            const string R = "Window/dialog/Monsters/bg/refining(Clone)";
            Game.Type("click " + M + " MonsterSelect.reFineClick", "wait 0.5");
            // Track i1 starts with 30 of the 60 needed shown.
            Assert.Contains("i1/s: 30/60", Game.Shown(R));
            // upReFine 1 raises track 1 to Lv:1 and leaves the yinziCount display at ×7.
            Game.Type("click " + R + " Refining.upReFine 1", "wait 0.5");
            Assert.Contains("精炼成功", Message());
            string shown = Game.Shown(R);
            Assert.Contains("i1/lv: Lv:1", shown);
            Assert.Contains("yinziCount/ct: ×7", shown);
        }

        [Fact]
        public void AdvanceAndFateWaitForLevelFifty()
        {
            Open(false);
            // Both unlocks are tried on the level-limited starting roster; each refusal names the
            // level-50 requirement.
            Game.Type("click " + M + " MonsterSelect.jinJieClick");
            Assert.Contains("生物达到50级，可开启进阶功能", Message());
            Game.Type("click " + M + " MonsterSelect.reloadYuanFenClick");
            Assert.Contains("怪物等级达到50级解锁缘分", Message());
            // After the refusal, the jinJie panel must not be on screen.
            Assert.Contains("not shown", Game.Shown("Window/dialog/Monsters/bg/jinJie(Clone)"));
        }

        [Fact]
        public void AMonstersSheetAndTooltipsShowItsSkillAndPersonality()
        {
            Open(false);
            // getMonsterInfo 1002 fills the info sheet for that monster without selecting it in
            // the roster.
            Game.Type("click Window/canMonsterInfo CanMonsterInfo.getMonsterInfo 1002", "wait 0.5");
            string sheet = Game.Shown("Window/canMonsterInfo");
            Assert.Contains("nameJh: 岩石怪", sheet);
            Assert.Contains("性格:    坚韧", sheet);
            // A hold command with a third path makes Game.Type return that path's text, read while
            // the press lasts, so the tip is checked while held and checked hidden after release.
            Assert.Contains("skillTip/Des: 受到攻击时护甲提高20%", Game.Type("hold Window/canMonsterInfo/sksParent/0 0.5 Window/canMonsterInfo/skillTip"));
            Assert.Contains("not shown", Game.Shown("Window/canMonsterInfo/skillTip"));
            // The personality tip follows the same hold-then-release pattern on the roster's
            // monCanXingGe icon.
            Assert.Contains("xingGeTip/descriptionGm: 【勇敢】", Game.Type("hold " + M + "/monCanXingGe 0.5 " + M + "/xingGeTip"));
            Assert.Contains("not shown", Game.Shown(M + "/xingGeTip"));
        }

        [Fact]
        public void TalentsFusionAndTrainingAreLockedForALowLevelPlayer()
        {
            Open(false);
            // Each locked feature is opened from its own button and must name its own adventure or
            // food chain level.
            Game.Type("click Window/ScenceWinowMain/info/head/tianfu");
            Assert.Contains("开启天赋功能需要达到冒险等级9", Message());
            // ClickAnim picks a tab of the creation dialog: 1 fusion and 2 training here, 3
            // recycling later.
            Game.Type("click Window/ScenceWinowMain/itemScroll/createMonster", "click " + C + " CreateMoester.ClickAnim 1");
            Assert.Contains("开启融合功能，需食物链到达21级！", Message());
            Game.Type("click " + C + " CreateMoester.ClickAnim 2");
            Assert.Contains("开启训练功能，需要冒险等级到达22级！", Message());
        }

        [Fact]
        public void TheHeadPictureIsChosenFromTheRoster()
        {
            Open(false);
            // Submitting with no picture chosen must be refused.
            Game.Type("click Window/ScenceWinowMain/info/head", "click Window/dialog/userInfo/headImg", "click Window/dialog/changeHead ChangeHead.submit");
            Assert.Contains("请选择要更换的头像", Message());
            // The first headItem in the list is chosen, and HeadId becomes "1".
            Game.Type("click Window/dialog/changeHead/headList/headItem(Clone)", "click Window/dialog/changeHead ChangeHead.submit", "wait 0.5");
            Assert.Contains("头像更换成功", Message());
            Assert.Equal("1", AppGlobal.UM.HeadId);
        }

        [Fact]
        public void SwappingRaceProficiencyNeedsTwoRacesAndDiamonds()
        {
            Open(false);
            const string U = "Window/dialog/userInfo";
            // Picking race 1 twice must be refused, since the two races may not be the same.
            Game.Type("click Window/ScenceWinowMain/info/head", "click " + U + " UserScript.openJiaoHuanGm", "click " + U + " UserScript.clickJiaoHuanZz 1", "click " + U + " UserScript.clickJiaoHuanZz 1");
            Assert.Contains("交换的2个种族不能相同", Message());
            // With races 1 and 3 chosen, confirming must fail for lack of diamonds, and the
            // zuanShi text reads "100" after the refusal.
            Game.Type("click " + U + " UserScript.clickJiaoHuanZz 3", Ok, "wait 0.5");
            Assert.Contains("钻石不足", Message());
            Assert.Equal("100", AppGlobal.UM.zuanShi.text);
        }

        [Fact]
        public void RecyclingHandsInTheMonsterChosenInThePicker()
        {
            Open(false);
            const string H = C + "/SetParent/huishou(Clone)", S = "Window/dialog/selectMo(Clone)";
            // Tab 3 opens the recycling panel, which lists the monster.
            Game.Type("click Window/ScenceWinowMain/itemScroll/createMonster", "click " + C + " CreateMoester.ClickAnim 3", "wait 0.5");
            Assert.Contains("绿角兽", Game.Shown(H));
            // Confirming the picker with nothing selected must be refused; its page counter reads
            // 1/1.
            Game.Type("click " + H + " HuiShou.lqHuiShou", "click " + S + " CoMonSelectUI.okClick");
            Assert.Contains("请先选择一只生物！", Message());
            Assert.Contains("1/1", Game.Shown(S + "/showPageTxt"));
            // Selecting the picker's first item and confirming hands monster 1001 in and removes
            // it from the table.
            Game.Type("click " + S + "/seleParent/seleItem(Clone)/modelButtn", "click " + S + " CoMonSelectUI.okClick", "wait 0.5");
            Assert.Contains("回收成功", Message());
            Assert.False(UserInfoJH.userMonsters.ContainsKey("1001"));
        }

        [Fact]
        public void TheHandbookShowsAMonsterItsGuidesAndComments()
        {
            Open(false);
            const string HB = "Window/dialog/handbook", G = "Window/dialog/MoGongLv(Clone)";
            Game.Type("click Window/ScenceWinowMain/RightPanel/tujian", "wait 0.5");
            // The handbook lists both monsters and a total collected count of 2.
            string book = Game.Shown(HB);
            Assert.Contains("骷髅兵", book);
            Assert.Contains("幽灵", book);
            Assert.Contains("总收集数量:2", book);
            // Opening the first entry shows the uncollected notice and the comment stream.
            Game.Type("click " + HB + "/monParent/monItem(Clone)", "wait 1");
            Assert.Contains("还未收集该生物", Game.Shown(HB + "/MonsterProperty"));
            Assert.Contains("先手撕咬，护甲保命", Game.Shown(HB + "/barrageS"));
            // ShowMonRecommend opens the guide panel, whose current text matches that comment.
            Game.Type("click " + HB + " HandBook.ShowMonRecommend", "wait 0.5");
            Assert.Contains("currentTxt: 先手撕咬，护甲保命", Game.Shown(G));
            // Writing a guide must be refused at this food chain level and without the monster,
            // while the like on the next line still succeeds.
            Game.Type("click " + G + " MonGongLve.editGongLv");
            Assert.Contains("食物链达到24并拥有该生物才能写攻略", Message());
            Game.Type("click " + G + " MonGongLve.doGood", "wait 0.5");
            Assert.Contains("点赞成功", Message());
        }

        [Fact]
        public void HatchingRevealsTheNewMonster()
        {
            Open(false);
            // The daily panel's hatch button hatches an egg; the 1.5-second wait lets the result
            // panel appear before its text is read.
            Game.Type("click Window/NamalTools/Tools/huoyue", "wait 0.5", "click Window/dialog/huoyue HuoYue.fuHuaEggClick", "wait 1.5");
            Assert.Contains("成功孵化一只[<color=#D900D7FF>福利绿角兽</color>]", Game.Shown("Window/dialog/eggResult(Clone)"));
        }

        [Fact]
        public void AdvanceTakesAMaterialSharingThreeSkillsAndPlaysTheEvolution()
        {
            OpenStrong();
            const string J = "Window/dialog/Monsters/bg/jinJie(Clone)", E = "Window/dialog/EnhancedAnim(Clone)";
            // Monster 1001 is selected first, so the advance panel belongs to it; confirming with
            // no material must be refused.
            Game.Type("click " + M + " MonsterSelect.moSelect 1001", "click " + M + " MonsterSelect.jinJieClick", "wait 0.5", "click " + J + " JinJie.jinJieIsOk");
            Assert.Contains("请选择进阶材料！", Message());
            // The panel shows the preview text for advancing.
            Assert.Contains("进阶+3三围增加171,速度+10", Game.Shown(J + "/bg/bg2"));
            // The picker's first monster is chosen as material and confirmed, and the six-second
            // wait covers the evolution animation.
            Game.Type("click " + J + " JinJie.showSelectJiPin", "click " + J + "/selectMo(Clone)/seleParent/seleItem(Clone)/modelButtn",
                "click " + J + "/selectMo(Clone) CoMonSelectUI.okClick", "click " + J + " JinJie.jinJieIsOk", "wait 6");
            // The result text reports the stat gain, and the Close button must be active once the
            // animation ends.
            Assert.Contains("resultTxt: 进阶成功，三围+110", Game.Shown(E));
            Assert.True(GameObject.Find(E + "/Close").activeSelf);
            Assert.Contains("进阶:1阶", Game.Shown(M + "/attParent"));
            // The material monster 1002 is consumed, and one item 5042 remains.
            Assert.False(UserInfoJH.userMonsters.ContainsKey("1002"));
            Assert.Equal(1, UserInfoJH.userWupinList["5042"].count);
            // Closing the animation must hide its panel.
            Game.Type("click " + E + "/Close");
            Assert.Contains("not shown", Game.Shown(E));
        }

        [Fact]
        public void ResettingAffinitySpendsTheKnotAndShowsTheNewBonds()
        {
            OpenStrong();
            // The first reset spends the affinity knot and fills yuanFenGm with new bonds.
            Game.Type("click " + M + " MonsterSelect.reloadYuanFenClick", Ok, "wait 0.5");
            Assert.Contains("缘分已重置", Message());
            string bonds = Game.Shown(M + "/yuanFenGm");
            Assert.Contains("att: 力量+5%", bonds);
            Assert.Contains("des: 装备铁爪", bonds);
            // A second reset right after must be refused, because the knot is gone.
            Game.Type("click " + M + " MonsterSelect.reloadYuanFenClick");
            Assert.Contains("重置缘分需要【缘分结】", Message());
        }

        [Fact]
        public void TrainingPostsAMonsterInvitesAnotherAndReturnsItWithNewGrowth()
        {
            OpenStrong();
            const string P = C + "/SetParent/jiaoPei(Clone)";
            // Tab 2 opens training; collecting before anything is posted must be refused.
            Game.Type("click Window/ScenceWinowMain/itemScroll/createMonster", "click " + C + " CreateMoester.ClickAnim 2", "wait 1", "click " + P + " JiaoPei.lQSW");
            Assert.Contains("没有发布生物,无法领取生物!", Message());
            // An invitation from another player's monster is already listed in contentParent.
            Assert.Contains("moName: 阿花", Game.Shown(P + "/contentParent"));
            // Ok on the refusal is followed by picking a monster and confirming, which posts it;
            // while posted, 1002 leaves the player's table.
            Game.Type(Ok, "click " + P + "/selectMo(Clone)/seleParent/seleItem(Clone)/modelButtn", "click " + P + "/selectMo(Clone) CoMonSelectUI.okClick", "wait 0.5");
            Assert.Contains("title: 等待训练", Game.Shown(P + "/bg"));
            Assert.False(UserInfoJH.userMonsters.ContainsKey("1002"));
            // Accepting the listed invitation moves the panel title from waiting to training.
            Game.Type("click " + P + "/contentParent/jiaoPeiItem(Clone)/ok", Ok, "wait 0.5");
            Assert.Contains("title: 训练中", Game.Shown(P + "/bg"));
            // Collecting returns 1002 with growth 1.2, shown in SureRefresh and stored as
            // liliangAdd.
            Game.Type("click " + P + " JiaoPei.lQSW", "wait 0.5");
            Assert.Contains("领取成功", Message());
            Assert.Contains("strengthChange: <color=#FFFFFFFF>1.2</color>", Game.Shown(P + "/SureRefresh"));
            Assert.Equal(1.2f, UserInfoJH.userMonsters["1002"].liliangAdd);
        }

        [Fact]
        public void FusionRefusesAFighterAndNeedsTheRingThenMakesOneOfTwo()
        {
            OpenStrong();
            const string R = C + "/rongHe", L = R + "/monParent";
            Game.Type("click Window/ScenceWinowMain/itemScroll/createMonster", "click " + C + " CreateMoester.ClickAnim 1", "wait 0.5");
            // The #n suffix picks the nth of several items with the same name; the second is in
            // battle, so fusion must refuse it.
            Game.Type("click " + L + "/monItem(Clone)#2");
            Assert.Contains("参战的生物不能进行融合", Message());
            // The first and third monsters are picked instead.
            Game.Type("click " + L + "/monItem(Clone)#1", "click " + L + "/monItem(Clone)#3");
            // Submitting before the gift must be refused for lack of the ring.
            Game.Type("click " + R + " FanZhi.fsubmit", Ok);
            Assert.Contains("融合需要【上古魔环】", Message());
            Game.Type(Gift);
            // After the gift, submitting again creates the new monster; the eight-second wait
            // covers the result screen.
            Game.Type("click " + R + " FanZhi.fsubmit", Ok, "wait 8");
            Assert.Contains("resultTitle: 林间狐", Game.Shown(C + "/CreateResult(Clone)"));
            // Monster 1011 and item 5009 must be gone, and CreateMoResult records 1002 as the
            // current monster.
            Assert.False(UserInfoJH.userMonsters.ContainsKey("1011") || UserInfoJH.userWupinList.ContainsKey("5009"));
            Assert.Equal("1002", CreateMoResult.currentUserMosId);
            // The fusion list shows two entries afterwards.
            Assert.Equal(2, GameObject.Find(L).transform.childCount);
        }

        [Fact]
        public void ATalentIsChosenThenRaisedForGold()
        {
            OpenStrong();
            const string T = "Window/dialog/TalentSystem";
            // Raising with no talent chosen must not spend gold, so jinBi still reads 5000.
            Game.Type("click Window/ScenceWinowMain/info/head/tianfu", "wait 0.5", "click " + T + " TalentSystem.upLv", "wait 0.5");
            Assert.Equal("5000", AppGlobal.UM.jinBi.text);
            string rows = Game.Shown(T + "/bg");
            Assert.Contains("GongJi/desTxt: 攻击+15", rows);
            Assert.Contains("ShengMing/desTxt: 生命+20", rows);
            // Talent 0 is chosen and raised; attack goes from +15 to +20, and jinBi falls from
            // 5000 to 4932, a cost of 68.
            Game.Type("click " + T + " TalentSystem.TalentOnClick 0", "click " + T + " TalentSystem.upLv", "wait 0.5");
            Assert.Contains("天赋升级成功", Message());
            Assert.Contains("GongJi/desTxt: 攻击+20", Game.Shown(T + "/bg"));
            Assert.Equal("4932", AppGlobal.UM.jinBi.text);
        }

        [Fact]
        public void ARichPlayerSwapsTwoRacesProficiency()
        {
            OpenStrong();
            const string U = "Window/dialog/userInfo";
            // The swap runs under the strong answer set; races 1 and 3 are picked and confirmed.
            Game.Answered("monsters", "strong", "click Window/ScenceWinowMain/info/head", "click " + U + " UserScript.openJiaoHuanGm", "click " + U + " UserScript.clickJiaoHuanZz 1", "click " + U + " UserScript.clickJiaoHuanZz 3", Ok, "wait 0.5");
            Assert.Contains("交换成功", Message());
            // The zuanShi text reads 2000 after the swap.
            Assert.Equal("2000", AppGlobal.UM.zuanShi.text);
            // ShuLianDus values are compared through ToString, so both sides are strings, and the
            // tuple checks both races at once.
            Assert.Equal(("10", "20"), (UserInfoJH.ShuLianDus["shouzu"].ToString(), UserInfoJH.ShuLianDus["juyan"].ToString()));
        }

        [Fact]
        public void AfterAFightTheFoeIsCapturedWithAChain()
        {
            Game.Login();
            const string B = "Window/PkEvent/pkView/buzhuaDG(Clone)";
            // The map is opened and a stage entered, then the fight starts under the strong answer
            // set.
            Game.Type("click Window/ScenceWinowMain/itemScroll/maps", "wait 0.5", "click Window/maps/luoSenDe/Finish/title", "wait 1");
            Game.Answered("monsters", "strong", "click Window/Adventure/lv0/2");
            // The ten-second wait covers the fight; trying to close the capture panel asks for
            // confirmation, and noClick keeps it open with two chains left.
            Game.Type("wait 10", "click " + B + " BuZhuo.closeClick", "click Window/dialogisOK DialogisOK.noClick");
            Assert.Contains("剩余锁链：2", Game.Shown(B));
            // Capturing costs a chain and stores the foe as monster 1003; one item 5002 is left
            // afterwards.
            Game.Type("click " + B + " BuZhuo.buzhuo", Ok, "wait 5");
            Assert.Contains("捕捉成功，获得林间狐", Message());
            Assert.Equal("林间狐", UserInfoJH.userMonsters["1003"].name);
            Assert.Equal(1, UserInfoJH.userWupinList["5002"].count);
            // Accepting the final dialog closes the capture panel.
            Game.Type(Ok, "wait 1");
            Assert.Contains("not shown", Game.Shown(B));
        }

        [Fact]
        public void AStoredMonsterIsPreviewedFromTheWarehouse()
        {
            Game.Login();
            const string S = "Window/dialog/storeHouse";
            // The monster tab of the warehouse is opened and its first stored model is clicked to
            // fill monsInfo.
            Game.Type("click Window/NamalTools/Tools/cangKu", "wait 0.5", "click " + S + " StoreHouse.clickMon", "wait 0.5", "click " + S + "/cangKuParent_sw/model(Clone)/modelButtn");
            string info = Game.Shown(S + "/monsInfo");
            Assert.Contains("infoName: 林间狐", info);
            Assert.Contains("infoLevel: 等级:4", info);
            Assert.Contains("敏捷：20", info);
            // The first child of skPrentGm carries a PKCanMoInfoDown whose skid must be "101".
            Assert.Equal("101", GameObject.Find(S + "/monsInfo").GetComponent<StoreMonsInfo>().skPrentGm.GetChild(0).GetComponent<PKCanMoInfoDown>().skid);
        }

        /// <summary>The path of a research beaker that holds the cell (or, if not, one that does not), as the eye follows it.</summary>
        static string Beaker(bool holding)
        {
            // Beakers are named 0, 1, 2 and so on under this prefix; each one's xiBao image counts
            // as holding the cell when it has an override sprite.
            const string X = "Window/dialog/xiBaoResearch(Clone)/bg/beakers/";
            // The loop stops only at the first beaker whose state matches, so such a beaker must
            // exist; past the last beaker, GameObject.Find returns null and the transform access
            // throws.
            for (int i = 0; ; i++)
                if ((GameObject.Find(X + i).transform.Find("xiBao").GetComponent<Image>().overrideSprite != null) == holding) return X + i;
        }

        [Fact]
        public void CellResearchFindsTheBeakerWithTheCellAfterAMiss()
        {
            Game.Login();
            const string X = "Window/dialog/xiBaoResearch(Clone)";
            Game.Answered("monsters", "strong", "click Window/NamalTools/Tools/huoyue");
            // Option 2 of the research panel starts the round, and the eight-second wait lets the
            // beakers settle before Beaker looks at them.
            Game.Type("wait 0.5", "click Window/dialog/huoyue/itemParent/item(Clone)/bt", "wait 0.5", "click " + X + "/bg/xibaoPanel/2", "wait 8");
            // Beaker is evaluated before this Game.Type call runs, so it sees the scene as left by
            // the previous line's waits.
            Game.Type("click " + Beaker(false));
            Assert.Contains("选择错误，请重新选取试验瓶", Game.Shown(X));
            // The wait gets its own call, so Beaker(true) on the next line searches only after
            // these eight seconds; put in the same call, it would search before waiting.
            Game.Type("wait 8");
            Game.Type("click " + Beaker(true), "wait 3");
            Assert.Contains("恭喜你研究出了【兽族细胞】×2", Game.Shown(X));
            // The found beaker yields two item 5043, and the shouzu count reads "25".
            Assert.Equal(2, UserInfoJH.userWupinList["5043"].count);
            Assert.Equal("25", UserInfoJH.ShuLianDus["shouzu"].ToString());
        }

        [Fact]
        public void RacePickersAddProficiencyAndConvertALegendaryMonster()
        {
            OpenStrong();
            const string K = "Window/dialog/backpacks", Z = K + "/selectZhonZu(Clone)";
            // The first consumable in the bag is used, and its dialog opens the race picker for
            // proficiency.
            Game.Type("click Window/NamalTools/Tools/beiBao", "wait 0.5", "click " + K + " Backpacks.OpenDaoju", "click " + K + "/backPackParent/wupinItemGm(Clone)", "click " + K + " Backpacks.dialogOkClick");
            Assert.Contains("选择你需要增加熟练度的种族", Game.Shown(K + "/selectShuLianGm"));
            // Race 1 is chosen under the strong answer set; shouzu then reads "120", and one item
            // 5044 is left.
            Game.Answered("monsters", "strong", "click " + K + "/selectShuLianGm SelectShuLianDu.click 1");
            Game.Type("wait 0.5");
            Assert.Contains("兽族熟练度+100", Message());
            Assert.Equal(("120", 1), (UserInfoJH.ShuLianDus["shouzu"].ToString(), UserInfoJH.userWupinList["5044"].count));
            // The second consumable leads to the monster picker and then to the race picker, where
            // race 6 is chosen.
            Game.Type("click " + K + "/backPackParent/wupinItemGm(Clone)#2", "click " + K + " Backpacks.dialogOkClick", "click " + K + "/selectMo(Clone)/seleParent/seleItem(Clone)/modelButtn",
                "click " + K + "/selectMo(Clone) CoMonSelectUI.okClick", "click " + Z + " SelectZhongZu.click 6");
            // The confirm dialog names the target race; declining and choosing again shows that
            // the picker stays open after a refusal.
            Assert.Contains("目标种族:龙族", Game.Shown("Window/dialogisOK"));
            Game.Type("click Window/dialogisOK DialogisOK.noClick", "click " + Z + " SelectZhongZu.click 6");
            // The conversion is accepted under the legend answer set, and monster 1002's zhongzu
            // changes to the chosen race.
            Game.Answered("monsters", "legend", Ok);
            Game.Type("wait 0.5");
            Assert.Contains("转换成功", Message());
            Assert.Equal("龙族", UserInfoJH.userMonsters["1002"].zhongzu);
            // Item 5045 is used up, and the race picker must be closed.
            Assert.False(UserInfoJH.userWupinList.ContainsKey("5045"));
            Assert.Contains("not shown", Game.Shown(Z));
        }

        [Fact]
        public void HoldingACellShowsItsNameButATapDoesNot()
        {
            Open(false);
            Game.Type("click Window/ScenceWinowMain/itemScroll/createMonster");
            // A 0.2-second hold is too short to show the cell tip.
            Game.Type("hold " + C + "/sourceImgs1 0.2", "wait 1");
            Assert.Contains("not shown", Game.Shown(C + "/cellTip"));
            // A one-second hold on sourceImgs1 shows the tip, which is hidden after release;
            // sourceImgs4 shows a different cell in the same tip.
            Assert.Contains("cellTip/txt: 兽族细胞\n兽族的细胞", Game.Type("hold " + C + "/sourceImgs1 1 " + C + "/cellTip"));
            Assert.Contains("not shown", Game.Shown(C + "/cellTip"));
            Assert.Contains("cellTip/txt: 巨岩细胞\n巨岩的细胞", Game.Type("hold " + C + "/sourceImgs4 1 " + C + "/cellTip"));
        }
    }
}
