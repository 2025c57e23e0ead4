/*
 * Exercises the welfare, event, daily, social and tutorial screens. Each test logs in, replays
 * scripted clicks, waits and typing through Game, then asserts on the text dump from Game.Shown,
 * on component fields, and on the saved item and monster tables. A test that needs a player other
 * than the default switches login data with LoginFrom or LoginAsVeteran. Some steps go through
 * Game.Answered with a named data set, or point AppGlobal.SERVER_IP at Game.Serve of a folder
 * under tests/Game.Tests/data. The helpers at the top hold the shared paths, the tab switch, a
 * poll loop and a safe item count.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class EventTests
    {
        /// <summary>
        /// Panel names the instantiated welfare window, so it resolves only after OpenWelfare has
        /// clicked the fuLi button.
        /// </summary>
        const string Fuli = "Window/ScenceWinowMain/LeftPanel/fuLi", Panel = "Window/dialog/HuoDongPanel(Clone)";

        /// <summary>
        /// Logs in fresh, then opens the welfare window and waits a second so its tabs exist.
        /// Calling it again in the same test starts over from a new login.
        /// </summary>
        static void OpenWelfare()
        {
            Game.Login();
            Game.Type("click " + Fuli, "wait 1");
        }

        /// <summary>
        /// Calls HuoDongCtrl.doClick with an event type id, waits half a second, then runs any
        /// further lines. The ids are not the button positions: "2" opens the wish tab, but "14"
        /// opens limited recharge and "18" opens the packs.
        /// </summary>
        static void Tab(string type, params string[] lines)
        {
            Game.Type("click " + Panel + " HuoDongCtrl.doClick " + type, "wait 0.5");
            Game.Type(lines);
        }

        /// <summary>Each tab of the open welfare window pressed in turn shows its own panel under rightMask and no other (sign-ins and the festival exchange open windows of their own).</summary>
        static void ChooseEachTab()
        {
            // The loop addresses buttons by their 1-based #i suffix and reads the label of the
            // same button through GetChild(i - 1).
            Transform tabs = GameObject.Find(Panel + "/leftParent").transform, mask = GameObject.Find(Panel + "/rightMask").transform;
            string shown = "";
            for (int i = 1; i <= tabs.childCount; i++)
            {
                Game.Type("click " + Panel + "/leftParent/hd_leftButton(Clone)#" + i, "wait 0.5");
                // Each entry is the tab label, a colon, and the comma-joined names of the active
                // children of rightMask. Adding, removing or reordering a tab changes the
                // thirteen-entry string below.
                shown += tabs.GetChild(i - 1).Find("Text").GetComponent<Text>().text + ":" + string.Join(",", mask.Cast<Transform>().Where(p => p.gameObject.activeSelf).Select(p => p.name)) + " ";
            }
            Assert.Equal("免费大餐:rightLunchUI 免费许愿:rightWishUI 累计充值:rightChargeUI 限时兑换:rightExchangeUI 单笔充值:danBiUI 消耗钻石:LJXHUI 每日签到: 开服签到: "
                + "材料兑换:duiHuanPanel 限时充值:xianShiChonZhiUI 创造异形:CreateMonster 节日兑换: 限购礼盒:xianGouLiHeUI ", shown);
        }

        /// <summary>The login of the test player at food-chain level 20 and adventure level 18 with an achievement reward waiting, from this area's data; the rest from the stand-in.</summary>
        static void LoginAsVeteran()
        {
            Game.LoginFrom("events", "veteran", 2);
        }

        /// <summary>
        /// Polls once a second, at most 20 times, until the text appears. It returns quietly on
        /// timeout, so the caller's own assert reports the failure.
        /// </summary>
        static void WaitFor(string path, string text)
        {
            for (int i = 0; i < 20 && !Game.Shown(path).Contains(text); i++) Game.Type("wait 1");
        }

        /// <summary>
        /// An item id missing from userWupinList reads as 0 instead of throwing
        /// KeyNotFoundException.
        /// </summary>
        static int Count(string userWpId)
        {
            return UserInfoJH.userWupinList.ContainsKey(userWpId) ? UserInfoJH.userWupinList[userWpId].count : 0;
        }

        [Fact]
        public void WelfareWindowListsOpenEventsServesTheFreeMealAndShowsEachTabAlone()
        {
            OpenWelfare();
            string tabs = Game.Shown(Panel + "/leftParent");
            Assert.Contains("免费大餐", tabs);
            Assert.Contains("限购礼盒", tabs);
            // The default player's tab list leaves out the adventure reward tab.
            Assert.DoesNotContain("冒险奖励", tabs);

            // After the free meal, the stamina value reads "90", the meal panel shows it as taken,
            // and a confirm dialog reports the gain. noClick closes that dialog.
            Game.Type("click " + Panel + "/rightMask/rightLunchUI/GetLunch", "wait 0.5");
            Assert.Equal("90", AppGlobal.UM.TiLi);
            Assert.Contains("已经领取", Game.Shown(Panel + "/rightMask/rightLunchUI"));
            Assert.Contains("饱餐一顿，体力+30", Game.Shown("Window/dialogisOK"));
            Game.Type("click Window/dialogisOK DialogisOK.noClick");
            Assert.Contains("not shown", Game.Shown("Window/dialogisOK"));

            ChooseEachTab();
            // After the tab walk, the second tab is chosen again so the wish panel's refresh
            // button can be read.
            Game.Type("click " + Panel + "/leftParent/hd_leftButton(Clone)#2", "wait 0.5");
            Assert.Contains("WishButton: 刷新愿望", Game.Shown(Panel + "/rightMask"));
        }

        [Fact]
        public void WishRefusesAnUnfinishedWishAndRefreshesOnlyAfterTheConfirm()
        {
            OpenWelfare();
            string wish = Panel + "/rightMask/rightWishUI/GetWishUI";
            Tab("2", "click " + wish + "/GetWishButton");
            Assert.Contains("愿望还未实现", Game.Shown("Window/messageRect"));

            // Cancelling the refresh confirm keeps diamonds at 100; confirming spends 20 (100 to
            // 80) and relabels the button.
            Game.Type("click " + wish + "/WishButton", "wait 0.5", "click Window/dialogisOK DialogisOK.noClick");
            Assert.Equal("100", AppGlobal.UM.zuanShi.text);
            Game.Type("click " + wish + "/WishButton", "wait 0.5", "click Window/dialogisOK DialogisOK.okClick", "wait 0.5");
            Assert.Equal("80", AppGlobal.UM.zuanShi.text);
            Assert.Contains("WishButton: 刷新许愿", Game.Shown(wish));
        }

        [Fact]
        public void RechargeRewardsStayLockedForAnUnpaidPlayer()
        {
            OpenWelfare();
            Tab("14");
            Assert.Contains("活动还剩:7天12小时0分钟", Game.Shown(Panel + "/rightMask/xianShiChonZhiUI"));
            // The single-payment reward is refused for a player with no payment.
            Tab("6", "click " + Panel + "/rightMask/danBiUI/GameObject/content/hd_DanBiCZItem(Clone)/Button");
            Assert.Contains("充值该笔订单才能领取奖励!", Game.Shown("Window/messageRect"));

            OpenWelfare();
            Tab("3");
            Assert.Contains("当前充值:0元", Game.Shown(Panel + "/rightMask/rightChargeUI"));
            // With 0 paid, the cumulative recharge claim opens the recharge screen CZJM and hides
            // the welfare window.
            Game.Type("click " + Panel + "/rightMask/rightChargeUI/scrollRect/content/hd_rightChargeItem(Clone)/Button");
            Assert.True(GameObject.Find(Fuli).GetComponent<ShowFuli>().CZJM.activeSelf);
            Assert.Contains("not shown", Game.Shown(Panel));
        }

        [Fact]
        public void ShopSpendRewardsAndPacksTradeDiamondsForItems()
        {
            OpenWelfare();
            // The first exchange row costs 9 diamonds (100 to 91) and raises item 5001 to 6.
            Tab("4", "click " + Panel + "/rightMask/rightExchangeUI/Item1/Button", "wait 0.5");
            Assert.Equal("91", AppGlobal.UM.zuanShi.text);
            Assert.Equal(6, Count("5001"));

            // After one claim, the spend tab shows one row claimed and another still unmet.
            Tab("7", "click " + Panel + "/rightMask/LJXHUI/GameObject/content/hd_LJXHItem(Clone)/Button", "wait 0.5");
            string spend = Game.Shown(Panel + "/rightMask/LJXHUI");
            Assert.Contains("Button: 已领取", spend);
            Assert.Contains("Button: 未满足", spend);

            // A pack costs 20 diamonds (91 to 71). One row then shows one purchase left and
            // another shows none.
            Tab("18", "click " + Panel + "/rightMask/xianGouLiHeUI/scrollRect/content/liHeItem(Clone)/buyBtn", "wait 0.5");
            Assert.Equal("71", AppGlobal.UM.zuanShi.text);
            string packs = Game.Shown(Panel + "/rightMask/xianGouLiHeUI");
            Assert.Contains("剩余购买次数:1", packs);
            Assert.Contains("剩余购买次数:0", packs);
        }

        [Fact]
        public void MaterialExchangeAndCreatingAnAlienRespectTheirLimitsAndTheAlienIsShown()
        {
            OpenWelfare();
            Tab("13");
            string rows = Game.Shown(Panel + "/rightMask/duiHuanPanel");
            // Colour markup stays in the label text, so the assert includes the rich-text tags.
            Assert.Contains("DemandObject1/num: <color=#F0FF00FF>x5</color>", rows);
            Assert.Contains("Button: <color=yellow>兑换</color>", rows);
            Assert.Contains("Button: 材料不足", rows);
            // Clicking exchange only opens a confirm, so item 5001 stays at 5. After okClick it
            // drops to 2 and item 5002 becomes 3.
            Game.Type("click " + Panel + "/rightMask/duiHuanPanel/GameObject/content/hd_DuiHuanItem(Clone)/Button", "wait 0.5");
            Assert.Equal(5, Count("5001"));
            Game.Type("click Window/dialogisOK DialogisOK.okClick", "wait 0.5");
            Assert.Equal(2, Count("5001"));
            Assert.Equal(3, Count("5002"));
            // With the materials spent, no row offers the exchange label any more.
            Assert.DoesNotContain("兑换", Game.Shown(Panel + "/rightMask/duiHuanPanel"));

            // The first create row has no creations left today. The second row, addressed with #2,
            // creates monster 1003 and leaves 20 diamonds.
            Tab("16", "click " + Panel + "/rightMask/CreateMonster/GameObject/content/hd_CreateMonItem(Clone)/Button");
            Assert.Contains("该种族，今天没有创造次数了!", Game.Shown("Window/messageRect"));
            string result = "Window/dialog/CreateResult(Clone)";
            Game.Type("click " + Panel + "/rightMask/CreateMonster/GameObject/content/hd_CreateMonItem(Clone)#2/Button", "wait 0.5");
            Assert.Equal("异形岩石怪", UserInfoJH.userMonsters["1003"].name);
            Assert.Equal("20", AppGlobal.UM.zuanShi.text);
            // The result window appears only after the eight-second wait, and its okBtn hides it.
            Game.Type("wait 8");
            Assert.Contains("resultTitle: 异形岩石怪", Game.Shown(result));
            Game.Type("click " + result + "/okBtn", "wait 0.5");
            Assert.Contains("not shown", Game.Shown(result));
        }

        [Fact]
        public void SignInsOpenAtLevel18AndClaimTheDay()
        {
            OpenWelfare();
            // The default player is below adventure 18, so the daily sign-in only shows its gate
            // message.
            Tab("11");
            Assert.Contains("冒险等级达到18级后开启连续签到！", Game.Shown("Window/messageRect"));

            LoginAsVeteran();
            Game.Type("click " + Fuli, "wait 1");
            Tab("11", "wait 0.5");
            SignSystem sign = GameObject.Find("Window/dialog/SignSystem(Clone)").GetComponent<SignSystem>();
            // For the veteran, the third day shows ×10 and the second day is masked as done.
            // Signing today brings item 5001 to 15.
            Assert.Equal("×10", sign.signItemLists[2].signedText.text);
            Assert.True(sign.signItemLists[1].maskImg.gameObject.activeSelf);
            Game.Type("click Window/dialog/SignSystem(Clone) SignSystem.sign", "wait 1");
            Assert.Equal(15, Count("5001"));

            string kaiFu = "Window/dialog/KaiFuSignSystem(Clone)";
            Tab("12", "wait 0.5");
            string days = Game.Shown(kaiFu);
            // The opening sign-in shows a state per day: claimed, make-up, or claimable.
            Assert.Contains("signs0/signs00: 已领取", days);
            Assert.Contains("signs1/signs10: 补签", days);
            Assert.Contains("signs2/signs20: 可领取", days);
            // A day past today is refused. A make-up sign on day 2 costs 20 diamonds after the
            // confirm and gives item 5002 a count of 3.
            Game.Type("click " + kaiFu + "/signs5");
            Assert.Contains("签到还没有到第6天!", Game.Shown("Window/messageRect"));
            Game.Type("click " + kaiFu + "/signs1", "click Window/dialogisOK DialogisOK.okClick", "wait 1");
            Assert.Equal("80", AppGlobal.UM.zuanShi.text);
            Assert.Equal(3, Count("5002"));
        }

        [Fact]
        public void FestivalExchangeTradesOnceADay()
        {
            OpenWelfare();
            string row = "Window/dialog/FestivalExchange(Clone)/GameObject/content/fesExchangeItem(Clone)";
            Tab("17", "wait 0.5");
            string rows = Game.Shown("Window/dialog/FestivalExchange(Clone)");
            Assert.Contains("春节兑换", rows);
            Assert.Contains("DemandObject0/num: x5", rows);
            Assert.Contains("Button: 材料不足", rows);
            // One festival exchange after the confirm leaves 5001 and 5002 at 3 each and the
            // progress at 1/1; a second try is refused.
            Game.Type("click " + row + "/Button", "click Window/dialogisOK DialogisOK.okClick", "wait 0.5");
            Assert.Equal(3, Count("5001"));
            Assert.Equal(3, Count("5002"));
            Assert.Contains("jindu/Text: 1/1", Game.Shown(row));
            Game.Type("click " + row + "/Button");
            Assert.Contains("今天兑换次数已经用完!", Game.Shown("Window/messageRect"));
        }

        [Fact]
        public void AnnualCardAndFirstRechargeGiftStayLockedForAnUnpaidPlayer()
        {
            Game.Login();
            string card = "Window/dialog/JiJinPanel(Clone)", gift = "Window/dialog/shouChong(Clone)";
            // The annual card claim is refused, and the diamonds stay at 100.
            Game.Type("click Window/ScenceWinowMain/JiJinPanel", "wait 0.5", "click " + card + " JiJinPanel.lingQuYueKa", "wait 0.5");
            Assert.Contains("你不是年卡会员", Game.Shown(card));
            Assert.Contains("你还不是年卡会员", Game.Shown("Window/messageRect"));
            Assert.Equal("100", AppGlobal.UM.zuanShi.text);
            Transform rows = GameObject.Find(card + "/content").transform;
            // The number in the second row is drawn with Image sprites: their names under Num, in
            // child order, must join to "30".
            Assert.Equal("30", string.Concat(rows.GetChild(1).Find("Num").GetComponentsInChildren<Image>().Select(d => d.sprite.name)));
            Assert.Contains("targetIcon/num: 300", Game.Shown(card + "/content"));
            Game.Type("click " + card + "/content/item_pre(Clone)/Button");
            Assert.Contains("你不是年卡会员或者已经到期!", Game.Shown("Window/messageRect"));

            // The first-recharge gift is refused for an unpaid player, shows 6 still to pay, and
            // opens the chongzhi window.
            Game.Type("click Window/ScenceWinowMain/shouChong", "wait 0.5", "click " + gift + " ShouChongGm.drawLibao", "wait 0.5");
            Assert.Contains("还需充值:<color=#FFCE00FF>6元</color>", Game.Shown(gift));
            Assert.Contains("请先充值任意金额后再回来领取大礼包吧！", Game.Shown("Window/messageRect"));
            Assert.True(GameObject.Find("Window/dialog/chongzhi").activeSelf);

            string skills = gift + "/yanLongShow/monsterInofo/sks";
            Game.Type("click " + gift + " ShouChongGm.showYanLong");
            Assert.Contains("infoName: 炎龙", Game.Shown(gift));
            // The fifth skill slot of the dragon preview carries skill id "65".
            Assert.Equal("65", GameObject.Find(skills + "/sks4").GetComponent<PKCanMoInfoDown>().skid);
            // The assert reads the tip from the string this hold command returns while sks0 is
            // pressed for half a second. After release the tip is hidden and the skill slot itself
            // stays visible.
            Assert.Contains("skillTip/Name: 龙息", Game.Type("hold " + skills + "/sks0 0.5 " + gift + "/yanLongShow/monsterInofo/skillTip"));
            Assert.Contains("not shown", Game.Shown(gift + "/yanLongShow/monsterInofo/skillTip"));
            Assert.DoesNotContain("not shown", Game.Shown(skills + "/sks0"));
        }

        [Fact]
        public void InviteFriendsFromTheInfoPanelShowsTheCodeAndTakesOnlyAnExistingCodeFromLevel25()
        {
            // The typed code is appended to the command after its trailing space, so code alone
            // types nothing and the empty code is refused.
            string invite = "Window/FriendInvitation(Clone)", code = "type " + invite + "/DownBlack/EnterNum ", enter = "click " + invite + "/DownBlack/OK";
            string[] open = { "click Window/ScenceWinowMain/info/head", "click Window/dialog/userInfo/yaoQing" };
            Game.Login();
            Game.Type(open);
            // The input placeholder shows the player's own code, and the fifth reward box is still
            // unmet.
            Assert.Contains("Placeholder: MZG10001", Game.Shown(invite));
            Assert.Contains("boxParent4/bt/Text: 未满足", Game.Shown(invite));
            Game.Type(code, enter);
            Assert.Contains("邀请码不能为空", Game.Shown("Window/messageRect"));
            // A default player below food-chain level 25 is refused even with a real code.
            Game.Type(code + "MZG10002", enter);
            Assert.Contains("你未达到食物链25级，不能填写邀请码", Game.Shown("Window/messageRect"));

            Game.LoginFrom("events", "inviter", 1);
            Game.Type(open);
            // For the inviter data, a code that does not exist is refused after the confirm. An
            // existing code is accepted, and the OK label changes to the completed text.
            Game.Answered("events", "inviter", code + "MZG99999", enter, "click Window/dialogisOK DialogisOK.okClick", "wait 0.5");
            Assert.Contains("邀请码不存在", Game.Shown("Window/messageRect"));
            Game.Type(code + "MZG10002", enter, "click Window/dialogisOK DialogisOK.okClick", "wait 0.5");
            Assert.Contains("填写成功", Game.Shown("Window/messageRect"));
            Assert.Contains("OK/Text: 填写完成", Game.Shown(invite));
        }

        [Fact]
        public void AchievementsListRowsClaimARewardAndToastTheNewOne()
        {
            Game.Login();
            // Opens achievements and calls ChengJiu.init with shengWu to list that group.
            Game.Type("click Window/ScenceWinowMain/LeftPanel/chengJiu", "wait 0.5", "click Window/dialog/chengJiu ChengJiu.init shengWu", "wait 0.5");
            string rows = Game.Shown("Window/dialog/chengJiu/itemParent");
            Assert.Contains("name: 初出茅庐", rows);
            Assert.Contains("name: 冒险家", rows);
            // Counts rows whose bt is active; exactly one reward may be claimable for this player.
            int claimable = 0;
            foreach (Transform row in GameObject.Find("Window/dialog/chengJiu/itemParent").transform) if (row.Find("bt").gameObject.activeSelf) claimable++;
            Assert.Equal(1, claimable);

            // Claiming gives item 5001 a count of 10 and shows a toast for the next achievement,
            // which is hidden after three seconds.
            Game.Type("click Window/dialog/chengJiu/itemParent/item(Clone)/bt", "wait 0.5");
            Assert.Contains("领取成功", Game.Shown("Window/messageRect"));
            Assert.Equal(10, Count("5001"));
            Assert.Contains("nameTxt: 成就达人", Game.Shown("Window/chengJiuDg"));
            Game.Type("wait 3");
            Assert.Contains("not shown", Game.Shown("Window/chengJiuDg"));
        }

        [Fact]
        public void MainQuestClaimsItsRewardThenExplainsTheNextOne()
        {
            Game.Login();
            string quest = "Window/dialog/mainTask(Clone)";
            Game.Type("click Window/NamalTools/Tools/huoyue", "wait 0.5", "click Window/dialog/huoyue/bg/main", "wait 0.5");
            Assert.Contains("sumbit0: 可领取", Game.Shown(quest));
            // The first claim gives 10 of item 5001 and moves to the next quest at 3/5 progress.
            Game.Type("click " + quest + "/bg/sumbit", "wait 0.5");
            Assert.Equal(10, Count("5001"));
            string task = Game.Shown(quest);
            Assert.Contains("title: 培养怪物", task);
            Assert.Contains("jindu: 进度:3/5", task);
            // Pressing submit on an unfinished quest only opens a dialog describing it, so the
            // count stays at 10.
            Game.Type("click " + quest + "/bg/sumbit", "wait 0.5");
            Assert.Contains("titleTxt: 将一只怪物升到5级", Game.Shown("Window/dialogisOK"));
            Assert.Equal(10, Count("5001"));
        }

        [Fact]
        public void ToastLoadingBlockerAndTheAndroidCallbackShowAndHide()
        {
            Game.Login();
            // The Android callback is called like a click with its message. The toast it shows is
            // gone after two seconds.
            Game.Type("click Window JHAndroidCallBack.showMeg 支付已取消");
            Assert.Contains("txt: 支付已取消", Game.Shown("Window/messageRect"));
            Game.Type("wait 2");
            Assert.Contains("not shown", Game.Shown("Window/messageRect"));

            LodingUtil loding = AppGlobal.UM.loding;
            // The blocker ldBg shows at once, while the spinner ldAn appears only after a short
            // delay; closeLoding hides both.
            Game.Type("click Window/loding LodingUtil.showLoding");
            Assert.True(loding.ldBg.activeSelf);
            Assert.False(loding.ldAn.activeSelf);
            Game.Type("wait 0.5");
            Assert.True(loding.ldAn.activeSelf);
            Game.Type("click Window/loding LodingUtil.closeLoding");
            Assert.False(loding.ldBg.activeSelf || loding.ldAn.activeSelf);
        }

        [Fact]
        public void PrefabComponentsSlideCountRevealSortTintAndDestroy()
        {
            Game.Login();
            // Sliding the side panel open puts rightRT at x 520. The close button returns it to
            // 845 and hides itself.
            Game.Type("click Window/dialog/side AnimationPlayer.OnPlayAnimClick true", "wait 0.5");
            AnimationPlayer side = GameObject.Find("Window/dialog/side").GetComponent<AnimationPlayer>();
            Assert.Equal(520f, side.rightRT.anchoredPosition.x);
            Game.Type("click Window/dialog/side/closeBtn", "wait 0.5");
            Assert.Equal(845f, side.rightRT.anchoredPosition.x);
            Assert.False(side.closeBtn.gameObject.activeSelf);

            // the rest sit on effect and label prefabs that no screen of the game opens by name: each prefab as Resources gives it, driven by its own calls
            EventAnim anim = Object.Instantiate(Resources.Load<EventAnim>("fire"));
            // playAudio(1) makes audios[1] the clip of the background audio source.
            anim.Play();
            anim.playAudio(1);
            Assert.True(anim.fire.isPlaying);
            Assert.Same(anim.audios[1], AppGlobal.UM.bgAudioSource.clip);

            Object.Instantiate(Resources.Load<FPSshow>("fps"));
            Object.Instantiate(Resources.Load<AutoDes>("boom"));
            UIDepth depth = Object.Instantiate(Resources.Load<UIDepth>("top"));
            // After 1.2 seconds the fps label reads 30 FPS and the top canvas overrides sorting.
            // One more second removes the boom instance.
            Game.Type("wait 1.2");
            Assert.Contains("m_Text: 30 FPS", Game.Shown("fps(Clone)"));
            Assert.True(depth.GetComponent<Canvas>().overrideSorting);
            Game.Type("wait 1");
            Assert.Contains("not shown", Game.Shown("boom(Clone)"));

            // The debug prefab's click leaves maoxianLevel at 1.
            Object.Instantiate(Resources.Load<TestHttp>("debug")).click();
            Assert.Equal(1, AppGlobal.UM.maoxianLevel);

            OnDownScript hold = Object.Instantiate(Resources.Load<OnDownScript>("hold"));
            // The pointer handlers accept null event data: down shows needGm, and up hides it.
            hold.OnPointerDown(null);
            Assert.True(hold.needGm.activeSelf);
            hold.OnPointerUp(null);
            Assert.False(hold.needGm.activeSelf);

            TextJianBian tint = Object.Instantiate(Resources.Load<TextJianBian>("title"));
            // Two vertices at y 0 and y 10; vertex 1 is the higher one, so the gradient must give
            // it topColor.
            UnityEngine.UI.VertexHelper mesh = new UnityEngine.UI.VertexHelper();
            mesh.AddVert(new UIVertex { position = new Vector3(0, 0) });
            mesh.AddVert(new UIVertex { position = new Vector3(0, 10) });
            tint.ModifyMesh(mesh);
            UIVertex top = new UIVertex();
            mesh.PopulateUIVertex(ref top, 1);
            Assert.Equal(tint.topColor, top.color);
        }

        [Fact]
        public void RedEnvelopeIsSentAndOnlyAPlayerAboveLevel8GrabsOneFromTheBanner()
        {
            Game.Login();
            // hbClice 1 sends an envelope for 50 diamonds (100 to 50).
            Game.Type("click Window/ScenceWinowMain/sendHongBao", "wait 0.5", "click Window/dialog/sendHongBao(Clone) SendHongBao.hbClice 1", "wait 0.5");
            Assert.Contains("红包已发出", Game.Shown("Window/messageRect"));
            Assert.Equal("50", AppGlobal.UM.zuanShi.text);

            // The original address is kept so it can be put back before the grab; the guaji test
            // below does not put its address back.
            string main = AppGlobal.SERVER_IP, banner = "Window/dialog/getMsg/JF";
            AppGlobal.SERVER_IP = Game.Serve(Path.Combine(Game.Root(), "tests", "Game.Tests", "data", "events", "hongbao"));
            WaitFor(banner, "大富翁发了一个钻石红包");
            Assert.Contains("大富翁发了一个钻石红包", Game.Shown(banner));
            // The default player sees the banner but gets no grab button. The veteran gets the
            // button and grabs ×5.
            Assert.False(GameObject.Find(banner).GetComponent<JHnotify>().hongBaoBt.gameObject.activeSelf);

            LoginAsVeteran();
            AppGlobal.SERVER_IP = Game.Serve(Path.Combine(Game.Root(), "tests", "Game.Tests", "data", "events", "hongbao"));
            WaitFor(banner, "大富翁发了一个钻石红包");
            AppGlobal.SERVER_IP = main;
            Game.Type("click " + banner + "/hongBaoBt", "wait 0.5");
            Assert.Contains("zuanShiTxt: ×5", Game.Shown("Window/hongBao(Clone)"));
        }

        [Fact]
        public void FeedbackRefusesAnEmptySuggestionReadsTheReplyAndSubmits()
        {
            Game.Login();
            string advice = "Window/dialog/advice(Clone)";
            // Submitting with an empty box is refused, and the red dot shows one unread reply.
            Game.Type("click Window/ScenceWinowMain/advice", "wait 0.5", "click " + advice + " AdvicePanel.submitClick", "wait 0.5");
            Assert.Contains("意见不能为空!", Game.Shown("Window/messageRect"));
            Assert.Contains("redPointImg: 1", Game.Shown(advice + "/redPointImg"));

            // Reading the reply clears the red dot.
            Game.Type("click " + advice + "/msgLooktn", "click " + advice + "/content/content0/Button", "wait 0.5");
            Assert.Contains("replyText: 感谢建议，新怪物正在制作中", Game.Shown(advice));
            Assert.Contains("not shown", Game.Shown(advice + "/redPointImg"));

            // A typed suggestion submits and closes the window.
            Game.Type("type " + advice + "/adviceInput 希望增加更多怪物", "click " + advice + "/submitBtn", "wait 0.5");
            Assert.Contains("提交成功", Game.Shown("Window/messageRect"));
            Assert.Contains("not shown", Game.Shown(advice));
        }

        [Fact]
        public void TitlesAreWornOnceChosenAndTakenOff()
        {
            Game.Login();
            string titles = "Window/dialog/chenHao(Clone)", open = "click Window/ScenceWinowMain/chenHao";
            // Under the notitles data, useCh with nothing chosen is refused. Closing and reopening
            // loads the normal list.
            Game.Answered("events", "notitles", open, "wait 0.5");
            Game.Type("click " + titles + " UserChenHao.useCh");
            Assert.Contains("请先选择要使用的称号!", Game.Shown("Window/messageRect"));
            Game.Type("click " + titles + " UserChenHao.exit", "wait 0.5", open, "wait 0.5");
            Assert.Contains("currentChtext: 初出茅庐", Game.Shown(titles));
            Assert.Contains("冒险王(未获得)", Game.Shown(titles));

            // useCh wears the title 收藏家. Using the worn title again is refused, and cancelCh
            // leaves _selfChenHao as an empty string.
            Game.Type("click " + titles + " UserChenHao.useCh", "wait 0.5");
            Assert.Equal("收藏家", AppGlobal.UM._selfChenHao);
            Game.Type("click " + titles + " UserChenHao.useCh");
            Assert.Contains("你正在使用该称号!", Game.Shown("Window/messageRect"));
            Game.Type("click " + titles + " UserChenHao.cancelCh", "wait 0.5");
            Assert.Equal("", AppGlobal.UM._selfChenHao);
            Assert.Contains("currentChtext: 未使用称号", Game.Shown(titles));
        }

        [Fact]
        public void DailyActivityClaimsATaskAChestTheEggAndIdleEarningsOnce()
        {
            LoginAsVeteran();
            string huoYue = "Window/dialog/huoyue";
            // The task reward brings gold to 5200 and fame to 5. Chest 1 gives item 5002 a count
            // of 3, while chest 2 is refused for lack of activity.
            Game.Type("click Window/ScenceWinowMain/itemScroll/richang", "wait 0.5", "click Window/NamalTools/Tools/huoyue", "wait 0.5", "click " + huoYue + "/itemParent/item(Clone)/bt", "wait 0.5");
            Assert.Equal("5200", AppGlobal.UM.jinBi.text);
            Assert.Equal("5", AppGlobal.UM.mingWang);
            Game.Type("click " + huoYue + " HuoYue.openBox 1", "click " + huoYue + "/bg/BoxRewardShow/bg/close", "wait 0.5");
            Assert.Equal(3, Count("5002"));
            Game.Type("click " + huoYue + " HuoYue.openBox 2", "click " + huoYue + "/bg/BoxRewardShow/bg/close");
            Assert.Contains("你的活跃度不足", Game.Shown("Window/messageRect"));
            Game.Type("click " + huoYue + " HuoYue.fuHuaEggClick", "wait 0.5");
            Assert.Equal("福利绿角兽", UserInfoJH.userMonsters["1004"].name);

            string guaJi = huoYue + "/guaJi(Clone)";
            Game.Type("click " + huoYue + "/bg/guaJiTips", "wait 0.5");
            Assert.Contains("距离上次挂机你一共累计2小时10分钟收益", Game.Shown(guaJi));
            // Claiming the idle earnings with argument 0 adds 260 gold (5200 to 5460) and brings
            // monster 1001 to 50 exp.
            Game.Type("click " + guaJi + " MZG_GuaJi.GetReward 0", "wait 0.5");
            Assert.Equal("5460", AppGlobal.UM.jinBi.text);
            Assert.Equal("50", UserInfoJH.userMonsters["1001"].exp.ToString());
            // With SERVER_IP pointed at the guaji folder, reopening and claiming again is refused
            // as already taken.
            AppGlobal.SERVER_IP = Game.Serve(Path.Combine(Game.Root(), "tests", "Game.Tests", "data", "events", "guaji"));
            Game.Type("click " + guaJi + " MZG_GuaJi.Close", "click " + huoYue + "/bg/guaJiTips", "wait 0.5", "click " + guaJi + " MZG_GuaJi.GetReward 0");
            Assert.Contains("你已领取本次挂机奖励", Game.Shown("Window/messageRect"));

            HuoYue panel = GameObject.Find(huoYue).GetComponent<HuoYue>();
            // Pressing the task row again hides the daily hub and shows daTiGm.
            Game.Type("click " + huoYue + "/itemParent/item(Clone)/bt", "wait 0.5");
            Assert.Contains("not shown", Game.Shown("Window/dialog/riChang"));
            Assert.True(panel.daTiGm.activeSelf);
        }

        [Fact]
        public void DailyHubOpensOnlyWhatTheFoodChainLevelAllows()
        {
            LoginAsVeteran();
            // The mini game needs food-chain level 21, so it is refused and its NoReachPanel entry
            // 6 is shown. The spirit room opens and hides the hub.
            Game.Type("click Window/ScenceWinowMain/itemScroll/richang", "wait 0.5", "click Window/dialog/riChang RiChang.opeMinGame dialog/riskGame");
            Assert.Contains("需要食物链达到21段", Game.Shown("Window/messageRect"));
            Assert.True(GameObject.Find("Window/dialog/riChang").GetComponent<RiChang>().NoReachPanel[6].activeSelf);
            Game.Type("click Window/dialog/riChang RiChang.opeTongLing dialog/tongLing");
            Assert.Contains("not shown", Game.Shown("Window/dialog/riChang"));
            Assert.NotNull(GameObject.Find("Window/tongLing(Clone)"));
        }

        [Fact]
        public void TheTempleDailyTaskOpensTheTempleRooms()
        {
            LoginAsVeteran();
            // Under the temple data, the daily task button opens the temple window with its rooms
            // listed.
            Game.Answered("events", "temple", "click Window/ScenceWinowMain/itemScroll/richang", "click Window/NamalTools/Tools/huoyue", "wait 0.5");
            Game.Type("click Window/dialog/huoyue/itemParent/item(Clone)/bt", "wait 0.5");
            Assert.Contains("岩石王的房间", Game.Shown("Window/dialog/tongLing(Clone)"));
        }

        [Fact]
        public void ShortcutsOpenTheirPanelsAndTheOpenCloseHelpersToggleThem()
        {
            Game.LoginFrom("items", "level21");
            string tools = "Window/NamalTools/Tools";
            Game.Type("click " + tools + " OpenTools.openPaiHang");
            // The ranking is gated at adventure 18.
            Assert.Contains("冒险等级到18级，才可以查看排行数据", Game.Shown("Window/messageRect"));
            OpenTools shortcuts = GameObject.Find(tools).GetComponent<OpenTools>();

            // the open/close helper sits on buttons wired in the Inspector, which pass the panel itself: called as such a button does
            JhGmData buttons = new GameObject("buttons").AddComponent<JhGmData>();
            // closeGm takes effect only after the half-second wait, while closeGmNotAnim hides the
            // panel at once.
            buttons.closeGm(shortcuts.zhuZhaoGm);
            Game.Type("wait 0.5");
            Assert.False(shortcuts.zhuZhaoGm.activeSelf);
            Game.Type("click " + tools + " OpenTools.openZhuZao");
            Assert.True(shortcuts.zhuZhaoGm.activeSelf);
            buttons.closeGm(shortcuts.zhuZhaoGm);
            Game.Type("wait 0.5");
            // showGm shows the panel together with the animPingBi blocker, which clears within
            // half a second while the panel stays shown.
            buttons.showGm(shortcuts.zhuZhaoGm);
            Assert.True(shortcuts.zhuZhaoGm.activeSelf && AppGlobal.UM.animPingBi.activeSelf);
            Game.Type("wait 0.5");
            Assert.True(shortcuts.zhuZhaoGm.activeSelf && !AppGlobal.UM.animPingBi.activeSelf);
            AppGlobal.UM.closeGmScritp.closeGmNotAnim(shortcuts.zhuZhaoGm);
            Assert.False(shortcuts.zhuZhaoGm.activeSelf);
        }

        [Fact]
        public void FirstLoginPlaysTheOpeningCutSceneStepByStepAndSkipsToTheMonsterChoice()
        {
            Game.LoginFrom("events", "newplayer", 0.5f);
            string anim = "Window/login/firstAnim(Clone)";
            // Each dialog click plays one line of the cut scene over five seconds. The skip button
            // ends it and shows the monster choice.
            Game.Type("click " + anim + "/diaLogBt", "wait 5");
            Assert.Contains("Walk: 在古老的澄海遗迹,有一片神秘群岛....", Game.Shown(anim));
            Game.Type("click " + anim + "/diaLogBt", "wait 5");
            Assert.Contains("Walk: 岛屿中生存着各种不可思议的生物。", Game.Shown(anim));
            Game.Type("click " + anim + "/skipBtn", "wait 1");
            Assert.Contains("not shown", Game.Shown(anim));
            Assert.True(GameObject.Find("Window/login/selectMonsterNew").activeSelf);
        }

        [Fact]
        public void TutorialTalksThenSpotlightsTheCellLabOnlyForANewPlayer()
        {
            Game.Login();
            // The default player gets no talk. The tutorial data opens it, and two nextTk clicks
            // close it.
            Assert.Contains("not shown", Game.Shown("Window/TK"));

            Game.LoginFrom("events", "tutorial", 2);
            Assert.Contains("content: 初次见面，请多指教！我叫洛怡。", Game.Shown("Window/TK"));
            Game.Type("click Window/TK Talk.nextTk", "wait 0.5", "click Window/TK Talk.nextTk", "wait 1");
            Assert.Contains("not shown", Game.Shown("Window/TK"));
            // Creating a monster sets isFirstToYanJiu, and the spotlighted lab click then closes
            // the guide view.
            Game.Type("click Window/newPlayerView/createMonster(Clone)", "wait 1");
            Assert.True(AppGlobal.UM.newPlayerGuide.isFirstToYanJiu);
            Game.Type("click Window/newPlayerView/yanjiu", "wait 1");
            Assert.Contains("not shown", Game.Shown("Window/newPlayerView"));
        }

        [Fact]
        public void PastAdventureTenTheWelfareWindowFromTheNoticeShowsEachTabAlone()
        {
            Game.LoginFrom("games", "veteran", 0.5f);
            // The third item of the notice list opens the welfare window for this player, and the
            // tabs are walked as in the first test.
            Game.Type("wait 3", "click Window/ScenceWinowMain InitScenceWindowMain.OpenOpenServiceActivities", "wait 1",
                "click Window/dialog/GongGao(Clone)/temParent/gonggaoItem(Clone)#3", "wait 1");
            string tabs = Game.Shown("Window/dialog/HuoDongPanel(Clone)/leftParent");
            Assert.Contains("免费大餐", tabs);
            Assert.Contains("限购礼盒", tabs);
            ChooseEachTab();
            // The red-point data fetched by getMsg must hold hDResult as a JSON array.
            Assert.True(GameObject.Find("Window/dialog/getMsg").GetComponent<HttpGetMsg>().getRedPointData["hDResult"].IsArray);
        }
    }
}
