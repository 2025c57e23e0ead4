/*
 * Drives the exploration mode end to end: it types player lines through Game.Type, then checks the
 * texts from Game.Shown along with the state held in Explore.Instance, playerMzgMove.instance and
 * UserInfoJH. Open logs in and opens the map chooser. Enter also picks a creature and confirms, so
 * most tests start on the same new first floor. Tap, Talk, Use and Guided turn tile indices,
 * dialog steps, prop-bar slots and guide clicks into typed lines. Each fact then walks a fixed
 * route of tiles and asserts on the tiles, items, HP and position it reaches.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ExploreTests
    {
        /// <summary>
        /// Root of the exploration UI. The other paths, and most Shown calls, are built from it.
        /// </summary>
        const string Ui = "ExploreScence(Clone)/UILayer";
        /// <summary>
        /// Advances the dialog box by one line by calling DialogMZGBox.nextTk on it. Talk and the
        /// refused-fight step both use it.
        /// </summary>
        const string Next = "click ExploreScence(Clone)/UILayer/dialogBox DialogMZGBox.nextTk";
        /// <summary>
        /// The first button of the confirmation layer. It accepts every "yes or no" prompt in these
        /// tests: portals, challenges, boxes and prop use.
        /// </summary>
        const string Yes = "click ExploreScence(Clone)/UILayer/dialogOkLayer(Clone)/ButtonGroup/btn1";
        const string Choose = "click Window/ExploreChooseUI(Clone)/selectMo(Clone)";
        /// <summary>
        /// Ends in a slash so that a guide-panel child name can be appended directly, as in Copy +
        /// "GuideBt".
        /// </summary>
        const string Copy = Ui + "/Plot(Clone)/GuidePanel/";
        const string Guide = "click " + Copy + "GuideBt";

        /// <summary>
        /// Calls Explore.deleMapJson("1") before opening the chooser.
        /// LeavingSavesTheMapWhichTheChoiceOffersToLoad shows that a saved map adds a load prompt,
        /// and Enter never clicks through that prompt.
        /// </summary>
        static void Open()
        {
            Game.Login();
            Explore.deleMapJson("1");
            Game.Type("click Window/ScenceWinowMain/itemScroll/tanSuo", "wait 1", "click Window/ExploreChooseUI(Clone)/parent/exploreOption/begin");
        }

        /// <summary>
        /// Calls CoMonSelectUI.refreshUI with 2 before picking. The first fact shows that picking
        /// without it is refused with the level message. The final two-second wait lets the map
        /// build; afterwards the player stands on tile 76 at full HP and MP.
        /// </summary>
        static void Enter()
        {
            Open();
            Game.Type(Choose + " CoMonSelectUI.refreshUI 2", Choose + "/seleParent/seleItem(Clone)/modelButtn", Choose + " CoMonSelectUI.okClick", "wait 2");
        }

        /// <summary>
        /// Reads the map object name from Explore.Instance.mapInfo on every tile, so taps made
        /// after a floor change reach the new map. The three-second wait lets each move finish
        /// before the next touch.
        /// </summary>
        static void Tap(params int[] tiles)
        {
            foreach (int tile in tiles) Game.Type("click ExploreScence(Clone)/" + Explore.Instance.mapInfo.name + " EXTouchLayer.touchIndex " + tile, "wait 3");
        }

        /// <summary>
        /// One Next click per line with a half-second wait. A count of zero clicks nothing.
        /// </summary>
        static void Talk(int lines)
        {
            for (int i = 0; i < lines; i++) Game.Type(Next, "wait 0.5");
        }

        /// <summary>
        /// Gives the count as a string, or "0" when Explore.Instance.containWpid finds no item.
        /// Tests therefore assert "0" for a used-up item whether its entry is gone or not.
        /// </summary>
        static string Item(string wpid)
        {
            PropItem item = Explore.Instance.containWpid(wpid);
            return item == null ? "0" : item.count;
        }

        /// <summary>
        /// Clicks the prop in grid slot item&lt;item&gt;, confirms, then presses direction button
        /// t&lt;dir&gt;. For example, Use(1, 3) clicks item1 and then t3.
        /// </summary>
        static void Use(int item, int dir)
        {
            Game.Type("click " + Ui + "/UIPropCtrl/propMask/PropLine/gird/item" + item + "/PropItem PropItem.itemClick", Yes, "click " + Ui + "/atkFwCtrlPre(Clone)/t/t" + dir, "wait 1");
        }

        /// <summary>
        /// Walks the guide panel's prop flow: it opens the prop line, then the cloned bag button,
        /// then the cloned PropItem, which gets both an itemClick call and a plain click. It then
        /// confirms, presses the cloned btn1, and only afterwards runs the extra lines. An empty
        /// then runs nothing more.
        /// </summary>
        static void Guided(params string[] then)
        {
            Game.Type("click " + Ui + "/UIPropCtrl UIMZGPropCtrl.SetPropLine", "click " + Copy + "bagBt(Clone)", "wait 1",
                "click " + Copy + "PropItem(Clone) PropItem.itemClick", "click " + Copy + "PropItem(Clone)", "wait 1", Yes, "click " + Copy + "btn1(Clone)", "wait 1");
            Game.Type(then);
        }

        /// <summary>
        /// Taps 43 and then the portal on tile 3, whose confirmation leads to floor 2. It reads HP
        /// after arrival, steps onto tile 7 and reads one dialog line. It returns the HP change
        /// parsed by playerMzgInfo.getValueByStr. The tests expect 0 after the dagger was used on
        /// the dog, and -50 while the dagger is still carried.
        /// </summary>
        static int Assassin()
        {
            Tap(43, 3);
            Game.Type(Yes, "wait 3");
            int hp = playerMzgInfo.getValueByStr(Explore.Instance.playerInfo.Hp);
            Tap(7);
            Talk(1);
            return playerMzgInfo.getValueByStr(Explore.Instance.playerInfo.Hp) - hp;
        }

        /// <summary>
        /// getTiles can hold several objects at one index, so this matches any of them by exact
        /// name.
        /// </summary>
        static bool Stands(int index, string name)
        {
            return Explore.Instance.mapInfo.getTiles(index).Any(t => t.name == name);
        }

        [Fact]
        public void ChoosingAMapRefusesATooStrongCreatureThenBuildsTheMapWithFullHpAndMp()
        {
            Open();
            // Before any pick, the chooser text names chapter 1.
            Assert.Contains("ChapterName: 1.诺森德", Game.Shown("Window/ExploreChooseUI(Clone)"));
            // Picking without refreshUI 2 must be refused by the level-limit message in
            // messageRect.
            Game.Type(Choose + "/seleParent/seleItem(Clone)/modelButtn", Choose + " CoMonSelectUI.okClick");
            Assert.Contains("你最多只能上阵2级的生物", Game.Shown("Window/messageRect"));

            // The retry repeats Enter's steps after a one-second wait that lets the refusal
            // message pass.
            Game.Type("wait 1", "click Window/ExploreChooseUI(Clone)/parent/exploreOption/begin", Choose + " CoMonSelectUI.refreshUI 2",
                Choose + "/seleParent/seleItem(Clone)/modelButtn", Choose + " CoMonSelectUI.okClick", "wait 2");
            string shown = Game.Shown(Ui);
            Assert.Contains("hpText: 100%", shown);
            Assert.Contains("mpText: 100%", shown);
            Assert.Contains("layer: 1/2层", shown);
            Assert.Contains("位置: 4,5", shown);
            Assert.Equal(76, playerMzgMove.instance.getIndex());
            Assert.Equal("1002", Explore.Instance.playerInfo.userMonId);
        }

        [Fact]
        public void PastAdventureTwelveTheAdventureOptionShowsTheEnvoyOnItsLevel()
        {
            // The login answer comes from tests/Game.Tests/data/games/veteran, so this player is
            // past the point the test name describes.
            Game.LoginFrom("games", "veteran");
            Game.Type("click Window/ScenceWinowMain/itemScroll/tanSuo", "wait 1", "click Window/ExploreChooseUI(Clone) ExploreChooseUI.OpenMaoXianPanel", "wait 1");
            Assert.DoesNotContain("服务器连接失败", Game.Shown("Window/messageRect"));
            // exoticImage is reached from the MapControl on Window/maps. Its parent's name "3" is
            // the level slot it sits in.
            Transform envoy = GameObject.Find("Window").transform.Find("maps").GetComponent<MapControl>().exoticImage;
            Assert.True(envoy.gameObject.activeSelf);
            Assert.Equal("3", envoy.parent.name);
        }

        [Fact]
        public void ATrapHurtsAndAPotionASpringAndAPickUpHelp()
        {
            Enter();
            // Tile 90 hurts the player down to 90%, and tile 85 then brings HP back to 100%.
            Tap(90);
            Assert.Contains("hpText: 90%", Game.Shown(Ui));
            Tap(85);
            Assert.Contains("hpText: 100%", Game.Shown(Ui));
            // Returning to the trap and then the spring on tile 69 restores HP again. The second
            // use of 69 must show the exhausted-spring text.
            Tap(90, 69);
            Assert.Contains("hpText: 100%", Game.Shown(Ui));
            Tap(69);
            Assert.Contains("泉水已枯竭", Game.Shown(Ui + "/dialogBox"));
            Talk(1);
            Tap(72);
            // The pickup on tile 72 leaves two of item "1".
            Assert.Equal("2", Item("1"));
        }
        [Fact]
        public void AFightKillsTheDogWhichCountsTheHuntersTaskAndHisRewardIsAHoe()
        {
            Enter();
            Tap(50);
            Assert.Contains("汪！汪汪！", Game.Shown(Ui + "/dialogBox"));
            // a fight the server refuses leaves the dog free to be fought again
            Game.Answered("explore", "refused", Next, "wait 1");
            // After the refused fight the dog stays on tile 50, so a second tap starts the real
            // fight. Closing the PK window after 15 seconds returns to the map.
            Tap(50);
            Game.Type("wait 15", "click Window/PkEvent PKControl.ClosePk True", "wait 2");
            // The fight leaves 78% HP, counts once toward task "1" and drops one of item "1".
            Assert.Contains("hpText: 78%", Game.Shown(Ui));
            Assert.Equal(1, Explore.Instance.getCurrentTaskCount("1"));
            Assert.Equal("1", Item("1"));
            // The hunter on tile 63 gives item "7" after one dialog line.
            Tap(63);
            Assert.Contains("这把锄头送给你", Game.Shown(Ui + "/dialogBox"));
            Talk(1);
            Assert.Equal("1", Item("7"));
        }

        [Fact]
        public void TheGuardIsChallengedAndLeavesAJarWithAPotion()
        {
            Enter();
            // Tiles 43 and 25 lead to the guard's line and then its challenge prompt.
            Tap(43, 25);
            Talk(1);
            Assert.Contains("是否挑战", Game.Shown(Ui + "/dialogOkLayer(Clone)"));
            Game.Type(Yes, "wait 15", "click Window/PkEvent PKControl.ClosePk True", "wait 2");
            // After the won fight, a "Cans" tile stands on 25. Tapping it yields one of item "1".
            Assert.True(Stands(25, "Cans"));
            Tap(25);
            Assert.Equal("1", Item("1"));
        }

        [Fact]
        public void TheGamblerRefusesWithoutDiceAndPlaysWithOne()
        {
            Enter();
            // The second tap on 48 interacts with the gambler. With no item "6" held, the
            // confirmation is refused in messageRect.
            Tap(48, 48);
            Game.Type(Yes);
            Assert.Contains("你没有骰子,不能进行赌博!", Game.Shown("Window/messageRect"));
            // Tile 71 supplies the die. The result text may be either outcome, and the die is then
            // gone.
            Tap(71, 48);
            Game.Type(Yes, "wait 2");
            Assert.Matches("你(赢|输)了", Game.Shown("ExploreScence(Clone)/" + Explore.Instance.mapInfo.name));
            Assert.Equal("0", Item("6"));
        }

        [Fact]
        public void TheApothecaryTakesTheRatsBluePotionForARedOne()
        {
            Enter();
            // The first visit to tile 61 asks for a blue potion. Tile 53 supplies one (item "2").
            Tap(61);
            Assert.Contains("能帮我找一瓶蓝药水吗？", Game.Shown(Ui + "/dialogBox"));
            Talk(2);
            Tap(53);
            Talk(1);
            Assert.Equal("1", Item("2"));
            Tap(61);
            Talk(1);
            // Confirming the hand-over swaps item "2" for item "1" and removes the npc from tile
            // 61.
            Assert.Contains("是否交出1瓶蓝药水？", Game.Shown(Ui + "/dialogOkLayer(Clone)"));
            Game.Type(Yes, "wait 1");
            Assert.Equal("0", Item("2"));
            Assert.Equal("1", Item("1"));
            Assert.False(Stands(61, "npc"));
        }

        [Fact]
        public void TheAltarShowsALockedBoxThatRefusesWithoutItsKeyAndOpensWithIt()
        {
            Enter();
            Tap(43, 33);
            Assert.Contains("祭坛亮起来了", Game.Shown(Ui + "/dialogBox"));
            Talk(1);
            // Without item "5", the box on tile 2 is refused in messageRect.
            Tap(2);
            Game.Type(Yes);
            Assert.Contains("你没有钥匙,无法开启宝箱!", Game.Shown("Window/messageRect"));
            // Tile 64 gives both item "5" and item "3". The later dagger tests rely on this item
            // "3".
            Tap(64);
            Game.Type("wait 3");
            Assert.Equal("1", Item("5"));
            Assert.Equal("1", Item("3"));
            Tap(2);
            Game.Type(Yes, "wait 1");
            // Opening the box consumes item "5", raises the box count to 1/1, and leaves a single
            // UnusedBox on tile 2.
            Assert.Contains("boxAmount: 1/1", Game.Shown(Ui));
            Assert.Equal("0", Item("5"));
            Assert.True(Explore.Instance.mapInfo.getTiles(2).Single() is UnusedBox);
        }

        [Fact]
        public void AStonePushedOntoThePlateBringsDownTheWall()
        {
            Enter();
            // Walking 66 and then 58 leaves the stone on tile 58. Stepping to 59 and pushing
            // toward 58 moves it on to 57, the plate, which clears the barrier at 42.
            Tap(66, 58);
            Assert.True(Stands(58, "stone"));
            Tap(59, 58);
            Assert.Contains("远处传来石墙倒塌的声音", Game.Shown(Ui + "/dialogBox"));
            Talk(1);
            Game.Type("wait 1");
            Assert.True(Stands(57, "stone"));
            Assert.False(Explore.Instance.mapInfo.isBarrier(42));
        }

        [Fact]
        public void AMagicOrgansBallKillsTheBatAndTheTurretHitsThePlayer()
        {
            Enter();
            // Tile 36 offers the magic organ's ball. Confirming it removes the monster on 37.
            Tap(43, 36);
            Assert.Contains("你要怎么使用它呢", Game.Shown(Ui + "/dialogOkLayer(Clone)"));
            Game.Type(Yes, "wait 2");
            Assert.False(Stands(37, "mon"));
            // Moving to tile 30 still completes, but the turret leaves HP below 100%.
            Tap(30);
            Assert.Equal(30, playerMzgMove.instance.getIndex());
            Assert.DoesNotContain("hpText: 100%", Game.Shown(Ui));
        }

        [Fact]
        public void ACrackedWallHidesAPotionAndATriggerTileTalks()
        {
            Enter();
            // Touching 68 breaks the cracked wall. The potion behind it on tile 60 then becomes
            // reachable.
            Tap(68);
            Game.Type("wait 1");
            Assert.False(Stands(68, "crackWall"));
            Tap(60);
            Assert.Equal("1", Item("1"));
            Tap(87);
            // The trigger tile 87 shows its text without stopping the move there.
            Assert.Contains("这里就是诺森德遗迹了", Game.Shown(Ui + "/dialogBox"));
            Assert.Equal(87, playerMzgMove.instance.getIndex());
        }

        [Fact]
        public void ATeleportCarriesThePlayerAndObstaclesTalk()
        {
            Enter();
            Tap(43, 38);
            Assert.Contains("水坑似乎可以用地板填平", Game.Shown(Ui + "/dialogBox"));
            Talk(1);
            // Tiles 38 and 19 each show an obstacle hint, the second one needing two dialog lines.
            Tap(19);
            Assert.Contains("石头可以推到机关上", Game.Shown(Ui + "/dialogBox"));
            Talk(2);
            // The second tap on 12 uses the teleport, which leaves the player on tile 15 rather
            // than 12.
            Tap(12, 12);
            Assert.Equal(15, playerMzgMove.instance.getIndex());
        }

        [Fact]
        public void ThePropBarUsesAPotionAndTheSlabFillsThePitInItsDirection()
        {
            Enter();
            Tap(72);
            // Using the slot-0 potion at full HP is refused with a message instead of a
            // confirmation.
            Game.Type("click " + Ui + "/UIPropCtrl/propMask/PropLine/gird/item0/PropItem PropItem.itemClick");
            Assert.Contains("你现在生命足够", Game.Shown(Ui + "/message"));
            Tap(90);
            // After the trap on 90, the same slot confirms, heals back to 100% and leaves one of
            // item "1" from the two picked up.
            Game.Type("click " + Ui + "/UIPropCtrl/propMask/PropLine/gird/item0/PropItem PropItem.itemClick", Yes);
            Assert.Contains("hpText: 100%", Game.Shown(Ui));
            Assert.Equal("1", Item("1"));
            Tap(79, 52);
            // Direction t3 from tile 52 finds no pit. Direction t0 fills the pit so that 44 is no
            // longer a barrier, and consumes item "4".
            Game.Type("click " + Ui + "/UIPropCtrl/propMask/PropLine/gird/item1/PropItem PropItem.itemClick", Yes, "click " + Ui + "/atkFwCtrlPre(Clone)/t/t3");
            Assert.Contains("附近没有可以填平的坑洞", Game.Shown(Ui + "/message"));
            Game.Type("click " + Ui + "/UIPropCtrl/propMask/PropLine/gird/item1/PropItem PropItem.itemClick", Yes, "click " + Ui + "/atkFwCtrlPre(Clone)/t/t0", "wait 1");
            Assert.False(Explore.Instance.mapInfo.isBarrier(44));
            Assert.Equal("0", Item("4"));
        }

        [Fact]
        public void TheFirstChapterGuidesTheFirstStep()
        {
            Enter();
            Tap(100);
            Assert.Contains("远处传来敲击声", Game.Shown(Ui + "/dialogBox"));
            Talk(2);
            // PlotEvent.magBallMove brings in the guiding ball, whose text takes three dialog
            // lines.
            Game.Type("click " + Ui + "/Plot(Clone) PlotEvent.magBallMove", "wait 3");
            Assert.Contains("我是指引你的魔法球", Game.Shown(Ui + "/dialogBox"));
            Talk(3);
            // While the guide waits, a tap on 92 leaves the player on 100. After GuideBt is
            // clicked, the same tap moves the player.
            Tap(92);
            Assert.Equal(100, playerMzgMove.instance.getIndex());
            Game.Type("click " + Ui + "/Plot(Clone)/GuidePanel/GuideBt", "wait 1");
            Tap(92);
            Assert.Equal(92, playerMzgMove.instance.getIndex());
        }

        [Fact]
        public void ThePortalLeadsToTheSecondFloorWhoseExitSettlesTheBox()
        {
            Enter();
            Tap(43, 3);
            Assert.Contains("是否传送至第2层地图", Game.Shown(Ui + "/dialogOkLayer(Clone)"));
            // Confirming the portal loads floor 2 of 2. There the exit on tile 2 opens the
            // settlement.
            Game.Type(Yes, "wait 3");
            Assert.Contains("layer: 2/2层", Game.Shown(Ui));
            Tap(2);
            Game.Type(Yes, "wait 1");
            string shown = Game.Shown(Ui + "/Settlement");
            Assert.Contains("完成", shown);
            Assert.Contains("wpName: 野果", shown);
            Assert.Contains("名望+10", shown);
            // ItemTests sees five of bag entry "5001" after the default login, so six means the
            // settlement added one. userExploreMapInfo then reads "1".
            Assert.Equal(6, UserInfoJH.userWupinList["5001"].count);
            Assert.Equal("1", UserInfoJH.userExploreMapInfo);
        }

        [Fact]
        public void LeavingSavesTheMapWhichTheChoiceOffersToLoad()
        {
            Enter();
            Tap(72);
            // Explore.ExitGameBt with confirmation leaves the map with the pickup from 72 taken,
            // and returns to the chooser.
            Game.Type("click ExploreScence(Clone) Explore.ExitGameBt", Yes, "wait 2");
            Assert.Contains("1.诺森德", Game.Shown("Window/ExploreChooseUI(Clone)"));
            Game.Type("click Window/ExploreChooseUI(Clone)/parent/exploreOption/begin", Choose + " CoMonSelectUI.refreshUI 2",
                Choose + "/seleParent/seleItem(Clone)/modelButtn", Choose + " CoMonSelectUI.okClick");
            // Starting the same chapter again now asks whether to load the save. Accepting
            // restores the two of item "1" and the position on tile 72.
            Assert.Contains("是否读取上次存档", Game.Shown("Window/dialogisOK"));
            Game.Type("click Window/dialogisOK DialogisOK.okClick", "wait 2");
            Assert.Equal("2", Item("1"));
            Assert.Equal(72, playerMzgMove.instance.getIndex());
        }

        [Fact]
        public void TheRockNeedsAToolAndTheHoeBreaksItOnlyWhereItStands()
        {
            Enter();
            Tap(50);
            Talk(1);
            // This is the dog fight and the hunter's hoe from the earlier test, repeated to get
            // item "7" into prop slot 1.
            Game.Type("wait 15", "click Window/PkEvent PKControl.ClosePk True", "wait 2");
            Tap(63);
            Talk(1);
            Tap(43, 21, 20);
            Assert.Contains("这岩石似乎可以用某种工具砸碎", Game.Shown(Ui + "/dialogBox"));
            Talk(1);
            // Facing t0 from tile 20 finds no rock. Facing t3 breaks the desStone on tile 20 and
            // uses up the hoe.
            Use(1, 0);
            Assert.Contains("附近没有可以砸碎的岩石", Game.Shown(Ui + "/message"));
            Use(1, 3);
            Assert.False(Stands(20, "desStone"));
            Assert.Equal("0", Item("7"));
        }

        [Fact]
        public void TheDaggerKillsTheDogAndTheAssassinOnlyTaunts()
        {
            Enter();
            // Tile 64 gives the dagger (item "3"). From 51, Use(0, 3) kills the dog on 50 and
            // counts toward task "1".
            Tap(64, 51);
            Use(0, 3);
            Assert.False(Stands(50, "mon"));
            Assert.Equal(1, Explore.Instance.getCurrentTaskCount("1"));
            Assert.Equal(0, Assassin());
            Assert.Contains("看我匕首是不是特别帅", Game.Shown(Ui + "/dialogBox"));
        }

        [Fact]
        public void TheAssassinTakesTheDaggerAndHalfTheHp()
        {
            Enter();
            Tap(64);
            // Without the dog kill, the dagger is still carried. The assassin removes 50 HP and
            // the dagger.
            Assert.Equal(-50, Assassin());
            Assert.Contains("幻影刺客偷袭了你", Game.Shown(Ui + "/message"));
            Assert.Equal("0", Item("3"));
        }

        [Fact]
        public void TheCrackedWallChapterHoldsThePlayerUntilTheGuideIsTapped()
        {
            Enter();
            // Tile 94 starts the cracked-wall chapter. The tap on 60 is held at 94 until GuideBt
            // is clicked.
            Tap(94);
            Assert.Contains("这面墙有裂缝", Game.Shown(Ui + "/dialogBox"));
            Talk(1);
            Tap(60);
            Assert.Equal(94, playerMzgMove.instance.getIndex());
            Game.Type("click " + Ui + "/Plot(Clone)/GuidePanel/GuideBt", "wait 1");
            Tap(68);
            Assert.False(Stands(68, "crackWall"));
        }

        [Fact]
        public void TheJarAndStoneChaptersHoldThePlayerUntilTheGuideIsTapped()
        {
            Enter();
            Tap(75, 105);
            Assert.Contains("旁边的箱子里似乎有东西", Game.Shown(Ui + "/dialogBox"));
            Talk(1);
            Tap(113);
            // The jar chapter holds the player on 105 until the guide is tapped. Then tile 104
            // yields item "3".
            Assert.Equal(105, playerMzgMove.instance.getIndex());
            Game.Type(Guide, "wait 1");
            Tap(104);
            Assert.Equal("1", Item("3"));
            // A second Enter logs in again and starts a new map for the stone chapter.
            Enter();
            Tap(93, 109);
            Assert.Contains("石头可以推动", Game.Shown(Ui + "/dialogBox"));
            Talk(1);
            Game.Type(Guide, "wait 1");
            Tap(110);
            Assert.True(Stands(111, "stone"));
        }

        [Fact]
        public void TheWoundChapterGuidesThroughTheBarToAPotion()
        {
            Enter();
            Tap(72, 90, 98);
            Assert.Contains("你受伤了", Game.Shown(Ui + "/dialogBox"));
            Talk(1);
            // Guided with no extra lines uses the potion from the bar. Afterwards HP is full, one
            // of item "1" remains and isPlot is false again.
            Guided();
            Assert.Contains("hpText: 100%", Game.Shown(Ui));
            Assert.Equal("1", Item("1"));
            Assert.False(Explore.Instance.mapInfo.getExtouchLayer.isPlot);
        }

        [Fact]
        public void TheDaggerAndSlabChaptersGuideTheirUseThroughTheBar()
        {
            Enter();
            Tap(75, 105);
            Talk(1);
            Game.Type(Guide, "wait 1");
            Tap(104, 113);
            Assert.Contains("用匕首可以刺杀身边的怪物", Game.Shown(Ui + "/dialogBox"));
            Talk(1);
            // For the dagger, Guided then aims t3 and presses the panel's right button. Afterwards
            // item "3" is gone and the plot has ended.
            Guided("click " + Ui + "/atkFwCtrlPre(Clone)/t/t3", "click " + Copy + "right", "wait 1");
            Assert.Equal("0", Item("3"));
            Assert.False(Explore.Instance.mapInfo.getExtouchLayer.isPlot);
            Enter();
            Tap(79, 76, 93, 102);
            // The slab chapter reached through 79, 76, 93 and 102 aims t0 and uses up item "4".
            Guided("click " + Ui + "/atkFwCtrlPre(Clone)/t/t0", "click " + Copy + "right", "wait 1");
            Assert.Equal("0", Item("4"));
            Assert.False(Explore.Instance.mapInfo.getExtouchLayer.isPlot);
        }

        [Fact]
        public void TheHoeChapterGuidesItsUseThroughTheBar()
        {
            Enter();
            Tap(50);
            Talk(1);
            Game.Type("wait 15", "click Window/PkEvent PKControl.ClosePk True", "wait 2");
            Tap(63);
            Talk(1);
            Assert.Equal("1", Item("7"));
            Tap(55);
            // The hoe chapter, reached from tile 55, aims t0, presses the panel's up button and
            // uses up item "7".
            Guided("click " + Ui + "/atkFwCtrlPre(Clone)/t/t0", "click " + Copy + "up", "wait 1");
            Assert.Equal("0", Item("7"));
            Assert.False(Explore.Instance.mapInfo.getExtouchLayer.isPlot);
        }
    }
}
