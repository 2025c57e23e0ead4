using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class ItemTests
    {
        /// <summary>
        /// The popup where refusals and successes are reported.
        /// </summary>
        static string Message() { return Game.Shown("Window/messageRect"); }
        /// <summary>
        /// Tests by bag entry id (usWpId), not by item kind. An entry removed by the test reads as
        /// absent.
        /// </summary>
        static bool InBag(string usWpId) { return UserInfoJH.userWupinList.ContainsKey(usWpId); }
        [Fact]
        public void BackpackShowsItemsUsesSomeAndSellsOne()
        {
            Game.Login();
            Game.Type("click Window/NamalTools/Tools/beiBao", "click Window/dialog/backpacks Backpacks.OpenDaoju");
            Assert.Contains("wpName: 野果", Game.Shown("Window/dialog/backpacks/backPackParent"));
            Assert.Contains("wpName: 灵魂锁链", Game.Shown("Window/dialog/backpacks/backPackParent"));

            // After selecting the first cell, a count of 9 is refused because the player holds
            // fewer. The item detail stays open.
            Game.Type("click Window/dialog/backpacks/backPackParent/wupinItemGm(Clone)", "click Window/dialog/backpacks Backpacks.dialogOkClick",
                "type Window/dialog/backpacks/useCtNumTxt 9", "click Window/dialog/backpacks Backpacks.dialogOkClickOk");
            Assert.Contains("desName: 野果", Game.Shown("Window/dialog/backpacks"));
            Assert.Contains("你没有这么多道具噢！", Message());

            // Using two of entry "5001" takes it from five to three. AppGlobal.UM.TiLi then reads
            // "100".
            Game.Type("type Window/dialog/backpacks/useCtNumTxt 2", "click Window/dialog/backpacks Backpacks.dialogOkClickOk", "wait 0.5");
            Assert.Contains("体力+40", Message());
            Assert.Equal(3, UserInfoJH.userWupinList["5001"].count);
            Assert.Equal("100", AppGlobal.UM.TiLi);

            // Selling one more leaves ×2 in the cell. Gold then reads 5010.
            Game.Type("click Window/dialog/backpacks/backPackParent/wupinItemGm(Clone)", "click Window/dialog/backpacks Backpacks.chushou", "wait 0.5");
            Assert.Contains("wpNum: ×2", Game.Shown("Window/dialog/backpacks/backPackParent/wupinItemGm(Clone)"));
            Assert.Equal("5010", AppGlobal.UM.jinBi.text);
        }

        [Fact]
        public void BackpackTurnsPagesOfTwenty()
        {
            Game.Login();
            // Adds 21 bag entries with distinct keys "x0" to "x20", each with count 1, on top of
            // those from login.
            for (int i = 0; i < 21; i++)
                UserInfoJH.userWupinList.Add("x" + i, new WupinData { uWpId = "x" + i, wpId = "12", name = "野果" + i, type = "道具", guaiWuId = "0", count = 1 });
            Game.Type("click Window/NamalTools/Tools/beiBao", "click Window/dialog/backpacks Backpacks.OpenDaoju", "click Window/dialog/backpacks Backpacks.NextPageOnClick",
                "click Window/dialog/backpacks Backpacks.NextPageOnClick");
            // Shown gives "path: text", so Trim and then element 1 of the split on spaces is the
            // page text. Two next-page clicks still show "2/2", and three cells remain on that
            // last page.
            Assert.Equal("2/2", Game.Shown("Window/dialog/backpacks/showPage").Trim().Split(' ')[1]);
            Assert.Equal(3, GameObject.Find("Window/dialog/backpacks/backPackParent").transform.childCount);
        }

        [Fact]
        public void WarehouseRefusesZeroAndTooManyThenStoresTakesAndUnlocksAPage()
        {
            Game.Login();
            Game.Type("click Window/NamalTools/Tools/cangKu", "wait 0.5");
            Assert.Contains("wpName: 地精的金币", Game.Shown("Window/dialog/storeHouse/cangKuParent_wp"));

            string cell = "click Window/dialog/storeHouse/backPackParent_wp/wupinItemGm(Clone)", ok = "click Window/dialog/storeHouse/sDialog StoreDialog.okClick";
            // A count of 0 and then of 9 are each refused, and both leave entry "5001" at five.
            Game.Type(cell, "type Window/dialog/storeHouse/sDialog/inputNum 0", ok, "wait 0.5");
            Assert.Contains("存储数量必须大于0!", Message());
            Game.Type(cell, "type Window/dialog/storeHouse/sDialog/inputNum 9", ok, "wait 0.5");
            Assert.Contains("存储数量不能大于拥有数量", Message());
            Assert.Equal(5, UserInfoJH.userWupinList["5001"].count);

            // Storing two drops the bag count to three and shows x2 in the warehouse.
            Game.Type(cell, "type Window/dialog/storeHouse/sDialog/inputNum 2", ok, "wait 0.5");
            Assert.Contains("存入成功", Message());
            Assert.Equal(3, UserInfoJH.userWupinList["5001"].count);
            Assert.Contains("wpNum: x2", Game.Shown("Window/dialog/storeHouse/cangKuParent_wp"));

            // Taking three from the warehouse cell leaves three of entry "5003" in the bag.
            Game.Type("click Window/dialog/storeHouse/cangKuParent_wp/wupinItemGm(Clone)", "type Window/dialog/storeHouse/sDialog/inputNum 3", ok, "wait 0.5");
            Assert.Contains("取出成功", Message());
            Assert.Equal(3, UserInfoJH.userWupinList["5003"].count);

            // StoreHouse.nextCK with 2 asks for confirmation. Unlocking leaves zuanShi at "0".
            Game.Type("click Window/dialog/storeHouse StoreHouse.nextCK 2", "click Window/dialogisOK DialogisOK.okClick", "wait 0.5");
            Assert.Contains("解锁成功", Message());
            Assert.Equal("0", AppGlobal.UM.zuanShi.text);
        }

        [Fact]
        public void WarehouseStoresAndTakesMonsters()
        {
            Game.Login();
            Game.Type("click Window/NamalTools/Tools/cangKu", "wait 0.5", "click Window/dialog/storeHouse StoreHouse.clickMon", "wait 0.5");
            Assert.Contains("moName: 林间狐", Game.Shown("Window/dialog/storeHouse/cangKuParent_sw"));

            // Both Answered steps use the monstore folder. Storing creature 1002 removes it from
            // userMonsters.
            Game.Answered("items", "monstore", "click Window/dialog/storeHouse StoreHouse.showChoose", "click Window/dialog/storeHouse StoreHouse.ConfrimMos 1002");
            Assert.Contains("存入成功", Message());
            Assert.False(UserInfoJH.userMonsters.ContainsKey("1002"));

            // Taking from the warehouse adds creature 1004 to userMonsters.
            Game.Answered("items", "monstore", "click Window/dialog/storeHouse/cangKuParent_sw/model(Clone)/modelButtn", "click Window/dialog/storeHouse/monsInfo StoreMonsInfo.Get");
            Assert.Contains("取出成功", Message());
            Assert.Equal("林间狐", UserInfoJH.userMonsters["1004"].name);
        }

        [Fact]
        public void ChestGivesThePickShowsTheMissedAndTakesNoSecondPick()
        {
            const string room = "Window/tongLing(Clone)";
            Game.LoginFrom("items", "level21");
            Game.Type("click Window/ScenceWinowMain/itemScroll/richang", "click Window/dialog/riChang RiChang.opeTongLing dialog/tongLing", "wait 0.5",
                "click " + room + "/seleltRoomParent/seletRoomTtem(Clone)", "wait 0.5", "click " + room + " TongLing.battle 2", "click " + room + " TongLing.showChoose",
                "click " + room + " TongLing.battleEnter 1002", "click " + room + " TongLing.ready", "wait 0.3", "click " + room + " TongLing.gotlPk", "wait 0.3");
            // Only the fight wait is answered from the temple folder. The chest steps after it use
            // the default server.
            Game.Answered("items", "temple", "wait 15");
            Game.Type("click Window/PkEvent PKControl.ClosePk True", "wait 0.5", "click Window/baoXiang BaoXiang.openBaoXiang 1", "wait 0.5");
            Assert.Equal("铁剑", UserInfoJH.userWupinList["5031"].name);

            // Removing the picked sword lets the next assertion see whether a second pick adds it
            // back. It must not.
            UserInfoJH.userWupinList.Remove("5031");
            Game.Type("click Window/baoXiang BaoXiang.openBaoXiang 2", "wait 0.5");
            Assert.False(InBag("5031"));

            // The first chest slot still opens the details of an item that was not picked.
            Game.Type("click Window/baoXiang/baoxiangs0", "wait 0.5");
            Assert.Contains("wpName: 霜剑", Game.Shown("Window/zhuangBeiDes"));
            Assert.Contains("购价:2000", Game.Shown("Window/zhuangBeiDes"));
        }

        [Fact]
        public void ReRollWithoutScrollsOpensQuickBuyWhichRefusesBadAmountsThenBuysAndReRolls()
        {
            Game.LoginFrom("items", "scroll");
            const string reRoll = "Window/dialog/zhuangBeiXiLian(Clone)";
            Game.Type("click Window/NamalTools/Tools/beiBao", "click Window/dialog/backpacks Backpacks.OpenDaoju",
                "click Window/dialog/backpacks/backPackParent/wupinItemGm(Clone)#3", "click Window/dialog/backpacks Backpacks.dialogOkClick",
                "click " + reRoll + " XiLian.selectZb", "click " + reRoll + "/wuPinParent/wpItem(Clone)/wpBt", "click " + reRoll + " XiLian.enterZb",
                "click " + reRoll + " XiLian.xiLian", "wait 0.5");
            // Without scrolls the re-roll is refused, and the quick-buy window opens for them.
            Assert.Contains("本装备洗练需要【洗练符】*2", Message());
            Assert.Contains("exchangeImgName: 洗练符", Game.Shown("Window/diamondExchangeUICtrl"));

            // A count of 0 is refused, and diamonds stay at 100.
            Game.Type("type Window/diamondExchangeUICtrl/inputTxt 0", "click Window/diamondExchangeUICtrl DiamondExchangeUICtrl.queDing 2", "wait 0.5");
            Assert.Contains("购买数量必须大于零!", Message());
            Assert.Equal("100", AppGlobal.UM.zuanShi.text);

            // Buying one costs 20 diamonds (100 to 80), and the owned count then reads 2.
            Game.Type("type Window/diamondExchangeUICtrl/inputTxt 1", "click Window/diamondExchangeUICtrl DiamondExchangeUICtrl.queDing 2", "wait 0.5");
            Assert.Contains("name: 洗练符", Game.Shown("Window/wuPinJLDig"));
            Assert.Equal("80", AppGlobal.UM.zuanShi.text);
            Assert.Contains("拥有洗练符:2", Game.Shown(reRoll + "/hasCtTxt"));

            // The re-roll succeeds, and afterwards neither entry "5031" nor "5004" is left in the
            // bag.
            Game.Type("click " + reRoll + " XiLian.xiLian", "wait 0.5");
            Assert.Contains("洗练成功", Message());
            Assert.Contains("攻击力+14", Game.Shown(reRoll + "/mainDesTxt"));
            Assert.False(InBag("5031"));
            Assert.False(InBag("5004"));
        }

        [Fact]
        public void ForgeIsLockedBelowLevel17ThenDrawsTenAndFusesFive()
        {
            Game.Login();
            // Under the default login the forge is refused by message, and the zhuzao panel stays
            // inactive.
            Game.Type("click Window/ScenceWinowMain/itemScroll/zuzao");
            Assert.Contains("提取功能需要食物链达到17级", Message());
            Assert.False(GameObject.Find("Window/dialog").transform.Find("zhuzao").gameObject.activeSelf);

            Game.LoginFrom("items", "level21");
            // ZhuZao.Open10Extract with false is confirmed, and the five-second wait lets all ten
            // results show.
            Game.Type("click Window/ScenceWinowMain/itemScroll/zuzao", "wait 0.5", "click Window/dialog/zhuzao ZhuZao.Open10Extract false", "click Window/dialogisOK DialogisOK.okClick", "wait 5");
            Assert.Contains("再提取8次至少获得S级装备", Game.Shown("Window/dialog/zhuzao/zbCt"));
            // Splitting on the name yields one piece more than the number of matches. Ten swords
            // give 11 pieces, hence the minus one.
            Assert.Equal(10, Game.Shown("Window/dialog/zhuzao/itemGroup").Split("zname: 铁剑").Length - 1);
            Game.Type("click Window/dialog/zhuzao/TenExtractOkBtn", "wait 0.5");
            Assert.Contains("name: 洗练符", Game.Shown("Window/wuPinJLDig"));
            Assert.True(InBag("5019"));

            // Fusing with nothing selected is refused by message. Five select-and-confirm rounds
            // then fill the slots.
            Game.Type("click Window/dialog/zhuzao ZhuZao.goHeCheng");
            Assert.Contains("请添加满5个同等级材料", Message());
            Game.Type("click Window/dialog/zhuzao ZhuZao.OpenSelectPanel");
            for (int i = 0; i < 5; i++) Game.Type("click Window/dialog/zhuzao/zhuangBeiParent/wpItem(Clone)/wpBt", "click Window/dialog/zhuzao ZhuZao.enterClick");
            Assert.Contains("需要:500金币", Game.Shown("Window/dialog/zhuzao/needGoldTxtZB"));
            Game.Type("click Window/dialog/zhuzao ZhuZao.goHeCheng", "wait 4");
            Assert.Contains("showFinishNameZB: 精钢剑", Game.Shown("Window/dialog/zhuzao/showFinishNameZB"));
            Assert.True(InBag("5020"));
            Assert.Equal(5, UserInfoJH.userWupinList.Values.Count(w => w.wpId == "50"));
            // The shown fee is 500 gold, and 4500 remains afterwards. Five entries of kind "50"
            // are left, and the fused sword is entry "5020".
            Assert.Equal("4500", AppGlobal.UM.jinBi.text);
        }

        [Fact]
        public void GeneFusionNeedsTwoGenesThenFusesThem()
        {
            Game.LoginFrom("items", "level21");
            string forge = "Window/dialog/zhuzao", gene = "click Window/dialog/zhuzao/jiYinParent/wpItem(Clone)/wpBt";
            // Only one gene is selected before the first goHeCheng, so it is refused by message.
            Game.Type("click Window/ScenceWinowMain/itemScroll/zuzao", "wait 0.5", "click " + forge + "/TipTitleBG/fuseBt", "click " + forge + " ZhuZao.OpenSelectPanel",
                gene, "click " + forge + " ZhuZao.enterClick", "click " + forge + " ZhuZao.goHeCheng");
            Assert.Contains("请添加2相同基因", Message());

            Game.Type(gene, "click " + forge + " ZhuZao.enterClick", "click " + forge + " ZhuZao.goHeCheng", "wait 4");
            Assert.Contains("兽族基因", Game.Shown(forge + "/showFinishNameJY"));
            Assert.True(InBag("5053"));
            // The second gene completes the fusion. Both source entries "5051" and "5052" are
            // gone, "5053" appears, and gold reads 10000.
            Assert.False(InBag("5051") || InBag("5052"));
            Assert.Equal("10000", AppGlobal.UM.jinBi.text);
        }

        [Fact]
        public void CatalogueListsAGradeAndOpensAnItemNotInTheBag()
        {
            Game.Login();
            // EquipsHandBook.GetEquipsInfo with 4 shows the S-grade page listing both swords.
            Game.Type("click Window/ScenceWinowMain/RightPanel/zbTuJian", "wait 0.5", "click Window/handbookZb(Clone) EquipsHandBook.GetEquipsInfo 4", "wait 0.5");
            string shown = Game.Shown("Window/handbookZb(Clone)");
            Assert.Contains("PanelName: S 装备图鉴", shown);
            Assert.Contains("nameAndLevel: 铁剑", shown);
            Assert.Contains("nameAndLevel: 霜剑", shown);

            // The first catalogue entry opens its details even though the item is not in the bag.
            Game.Type("click Window/handbookZb(Clone)/Bg/scollView/content/equipItem(Clone)", "wait 0.5");
            Assert.Contains("wpDes: S级装备", Game.Shown("Window/zhuangBeiDes"));
        }

        [Fact]
        public void ArchaeologyIgnoresDigsBeforeTheBoardAndOnOpenCellsThenDigsReloadsAndOffersMapsWhenOut()
        {
            Game.LoginFrom("items", "digger");
            // After these opening clicks the map count still reads ×3 and entry "5032" is absent,
            // so no dig happened yet.
            Game.Type("click Window/ScenceWinowMain/itemScroll/richang", "click Window/dialog/riChang RiChang.openDaoMu Window/dialog/kaoGu",
                "click Window/dialog/kaoGu KaoGu.openDaoMu 0", "wait 2", "click Window/dialog/kaoGu KaoGu.openDaoMu 3", "wait 1");
            Assert.Contains("×3", Game.Shown("Window/dialog/kaoGu/baoTuTxt"));
            Assert.False(InBag("5032"));

            // The next openDaoMu with 0 digs, reports the find and luck 12, and adds entry "5032".
            Game.Type("click Window/dialog/kaoGu KaoGu.openDaoMu 0", "wait 1");
            Assert.Contains("挖到了体力药剂", Game.Shown("Window/dialog/kaoGu/daomuMsgTxt"));
            Assert.Contains("幸运值:12", Game.Shown("Window/dialog/kaoGu/xinYunTxt"));
            Assert.True(InBag("5032"));

            Game.Type("click Window/dialog/kaoGu/bao Bao.hideWp", "click Window/dialog/kaoGu KaoGu.reloadDaomu", "wait 2");
            Assert.Contains("墓地已刷新", Game.Shown("Window/dialog/kaoGu/daomuMsgTxt"));

            // Only this click uses the nomaps folder. Being out of maps is refused, and the
            // quick-buy window offers more.
            Game.Answered("items", "nomaps", "click Window/dialog/kaoGu KaoGu.openDaoMu 1", "wait 0.5");
            Assert.Contains("藏宝图不足", Message());
            Assert.Contains("exchangeImgName: 藏宝图", Game.Shown("Window/diamondExchangeUICtrl"));
        }

        [Fact]
        public void ShopListsGoodsInPagesRefusesABadCountAndBuys()
        {
            Game.Login();
            Game.Type("click Window/NamalTools/Tools/jiaoyi", "wait 0.5");
            string goods = Game.Shown("Window/dialog/shops/itemContent");
            Assert.Contains("nameTxt: 绿角兽细胞", goods);
            Assert.Contains("nameTxt: 撕咬古书", goods);
            Assert.Contains("goumai: 500", goods);

            // The next page's first good shows its description. The gushu filter with PGSaiXuan 5
            // then shows its tag.
            Game.Type("click Window/dialog/shops ShopManager.NextPage", "wait 0.5", "click Window/dialog/shops/itemContent/shopItem(Clone)/bt");
            Assert.Contains("【撕咬】", Game.Shown("Window/dialog/shops/itDesc"));
            Game.Type("click Window/dialog/shops ShopManager.select gushu", "click Window/dialog/shops ShopManager.PGSaiXuan 5", "wait 0.5");
            Assert.Contains("pgTagTxt: 兽族", Game.Shown("Window/dialog/shops"));

            // A count of 0 falls outside the allowed range and is refused.
            Game.Type("click Window/dialog/shops ShopManager.LastPage", "wait 0.5", "click Window/dialog/shops/itemContent/shopItem(Clone)/bt",
                "type Window/dialog/shops/wpCountTxt 0", "click Window/dialog/shops ShopManager.goumai");
            Assert.Contains("数量错误，应该在1-100", Message());
            // Buying two leaves 4000 gold and two of entry "5004". The good's price then reads
            // 530, up from 500.
            Game.Type("type Window/dialog/shops/wpCountTxt 2", "click Window/dialog/shops ShopManager.goumai", "wait 0.5");
            Assert.Contains("购买成功", Message());
            Assert.Equal("4000", Game.Shown("Window/dialog/shops/ShowGold").Trim().Split(' ')[1]);
            Assert.Contains("goumai: 530", Game.Shown("Window/dialog/shops/itemContent"));
            Assert.Equal(2, UserInfoJH.userWupinList["5004"].count);
        }

        [Fact]
        public void MarketBuysAMonsterNowAndBidsOnAnAuction()
        {
            Game.Login();
            // The monster tab lists goods that can be bought directly.
            Game.Type("click Window/NamalTools/Tools/jiaoyi", "wait 0.5", "click Window/dialog/shops ShopManager.monsterItemClick", "wait 0.5");
            Assert.Contains("nameTxt: 火焰鸟", Game.Shown("Window/dialog/shops/itemContent"));
            Game.Type("click Window/dialog/shops/itemContent/shopItem(Clone)/bt", "wait 0.5");
            Assert.Contains("lostTimeTxt: 可直接购买", Game.Shown("Window/dialog/shops/SMI"));
            // The direct buy, once confirmed, adds creature 1003 and leaves zuanShi at "50".
            Game.Type("click Window/dialog/shops ShopManager.goumaiMon", "click Window/dialogisOK DialogisOK.okClick", "wait 0.5");
            Assert.Equal("林间狐", UserInfoJH.userMonsters["1003"].name);
            Assert.Equal("50", AppGlobal.UM.zuanShi.text);

            // With the bid folder, the same good shows time remaining instead.
            Game.Answered("items", "bid", "click Window/dialog/shops/itemContent/shopItem(Clone)/bt");
            Assert.Contains("剩余时间:2小时", Game.Shown("Window/dialog/shops/SMI/lostTimeTxt"));
            Game.Answered("items", "bid", "click Window/dialog/shops ShopManager.goumaiMon", "click Window/dialogisOK DialogisOK.okClick");
            Assert.Contains("已有人出价更高", Game.Shown("Window/dialogisOK"));
            // The bid is refused because a higher bid exists. The price in ShopMonsterInfo is read
            // while the panel may be inactive, hence GetComponentInChildren with true.
            Assert.Equal("166", AppGlobal.UM.GetComponentInChildren<ShopMonsterInfo>(true).currentPriceTxt.text);
        }

        [Fact]
        public void SellingAMonsterNeedsLevel21AndAPriceOfAtLeast10()
        {
            Game.Login();
            // Under the default login, chuShou reports that a deployed creature cannot be sold,
            // and submit is refused on level.
            Game.Type("click Window/NamalTools/Tools/jiaoyi", "wait 0.5", "click Window/dialog/shops ShopManager.chuShou");
            Assert.Contains("上阵的怪物不能出售", Message());
            string sell = "click Window/dialog/shops/chushouDG(Clone) ShopChuShouMon.submit";
            Game.Type(sell);
            Assert.Contains("食物链达到21才可以出售生物", Message());

            Game.LoginFrom("items", "level21");
            // At level 21, submitting with no creature chosen is refused by message.
            Game.Type("click Window/NamalTools/Tools/jiaoyi", "wait 0.5", "click Window/dialog/shops ShopManager.chuShou",
                "type Window/dialog/shops/chushouDG(Clone)/priceValueTxt 50", sell);
            Assert.Contains("没有选择怪物", Message());
            Game.Type("click Window/dialog/shops/chushouDG(Clone)/monParent/monItem(Clone)#2");
            // A price of 5 is refused. A price of 50 lists the creature, removing 1002 and keeping
            // 1001.
            Game.Type("type Window/dialog/shops/chushouDG(Clone)/priceValueTxt 5", sell);
            Assert.Contains("价格至少为10钻石", Message());
            Game.Type("type Window/dialog/shops/chushouDG(Clone)/priceValueTxt 50", sell, "wait 0.5");
            Assert.Contains("上架成功", Message());
            Assert.False(UserInfoJH.userMonsters.ContainsKey("1002"));
            Assert.True(UserInfoJH.userMonsters.ContainsKey("1001"));
        }

        [Fact]
        public void PointsShopExchangesAndRefusesWithTooFewPoints()
        {
            Game.Login();
            Game.Type("click Window/NamalTools/Tools/jiaoyi", "wait 0.5", "click Window/dialog/shops ShopManager.openJFShop", "wait 0.5", "click Window/dialog/jiFenShop(Clone)/shopItemParent/shopItem(Clone)");
            Assert.Contains("info: 30", Game.Shown("Window/dialog/jiFenShop(Clone)/shopItemParent"));
            Assert.Contains("【兽族】", Game.Shown("Window/dialog/jiFenShop(Clone)/wuPinDes"));
            Game.Type("click Window/dialog/jiFenShop(Clone)/exchangeBt", "wait 0.5");
            Assert.Contains("name: 撕咬古书", Game.Shown("Window/wuPinJLDig"));
            // The exchange adds entry "5033" and leaves 60 points.
            Assert.Contains("60", Game.Shown("Window/dialog/jiFenShop(Clone)/keYonJiFenTxt"));
            Assert.True(InBag("5033"));

            Game.Type("click Window/wuPinJLDig/wpParent/wpGmItem(Clone)");
            Assert.Contains("类型:盘古石", Game.Shown("Window/zhuangBeiDes"));

            // With the entry removed, reopening the reward cell still shows its details. The
            // nopoints folder then refuses the exchange, and no entry is added.
            UserInfoJH.userWupinList.Remove("5033");
            Game.Type("click Window/zhuangBeiDes ZhuangBeiDes.close", "click Window/wuPinJLDig/wpParent/wpGmItem(Clone)", "wait 1");
            Assert.Contains("wpName: 撕咬古书", Game.Shown("Window/zhuangBeiDes"));
            Game.Answered("items", "nopoints", "click Window/dialog/jiFenShop(Clone)/exchangeBt");
            Assert.Contains("魔票不足", Message());
            Assert.False(InBag("5033"));
        }

        [Fact]
        public void GiftDrawNeedsLevel20ThenGivesTheSword()
        {
            // Both logins wait four seconds. The gift folder's player is refused for level.
            Game.LoginFrom("items", "gift", 4);
            Game.Type("click Window/ScenceWinowMain/cardLiBao", "wait 1", "click Window/dialog/pumpingCard PumpingCard.Begin");
            Assert.Contains("开服大礼包抽奖需要食物链到达20级", Message());

            Game.LoginFrom("items", "level21", 4);
            // The level-21 player draws, turns card 2, and receives entry "5030".
            Game.Type("click Window/ScenceWinowMain/cardLiBao", "wait 1", "click Window/dialog/pumpingCard PumpingCard.Begin", "wait 4", "click Window/dialog/pumpingCard/cards2/back", "wait 3");
            Assert.Equal("霜剑", UserInfoJH.userWupinList["5030"].name);
            Assert.Contains("恭喜你获得了S级装备【霜剑】", Game.Shown("Window/dialog/pumpingCard/clickText"));
        }

        [Fact]
        public void RewardPreviewShowsCountsAndOpensDetails()
        {
            const string welfare = "Window/dialog/HuoDongPanel(Clone)", preview = welfare + "/ScanJiangLi(Clone)";
            Game.Login();
            // HuoDongCtrl.doClick with 18 opens the tab whose first box has the preview button.
            Game.Type("click Window/ScenceWinowMain/LeftPanel/fuLi", "wait 1", "click " + welfare + " HuoDongCtrl.doClick 18", "wait 0.5",
                "click " + welfare + "/rightMask/xianGouLiHeUI/scrollRect/content/liHeItem(Clone)/previewBtn");
            string shown = Game.Shown(preview);
            Assert.Contains("nm: ×5", shown);
            // Clicking the preview's first item opens its details.
            Game.Type("click " + preview + "/wpParent/wpGmItem(Clone)", "wait 0.5");
            Assert.Contains("wpName: 野果", Game.Shown("Window/zhuangBeiDes"));
        }
    }
}
