/*
 * Drives the adventure battle screen through Game's scripted clicks, waits and typing, then checks
 * the health sliders, labels, rewards and saved state that each fight leaves behind. Each test
 * logs in first. The fight controller is read from AppGlobal.UM.PC only after a level button has
 * been clicked and a few seconds have passed. The three path constants and Fight share the route
 * from the map list into the first chapter. Tests that need a player past adventure 9, 21 or 25
 * log in from the named battle data instead.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class BattleTests
    {
        /// <summary>
        /// Path of the walkthrough popup. The (Clone) suffix is the name Unity gives an
        /// instantiated prefab, so this path resolves only after gongLvBt has been clicked during a
        /// fight.
        /// </summary>
        const string Gl = "Window/PkEvent/pkView/maoXianGongLv(Clone)";
        const string Chapter1 = "click Window/maps/luoSenDe/Finish/title";
        const string Maps = "click Window/ScenceWinowMain/itemScroll/maps";

        /// <summary>
        /// Logs in fresh, opens the first chapter and clicks the level button in row lv0. The level
        /// is appended to the button path, so Fight(2) clicks Window/Adventure/lv0/2.
        /// </summary>
        static PKControl Fight(int level)
        {
            Game.Login();
            // The one-second wait lets the chapter open before its level button is clicked. The
            // three-second wait lets the fight load before PC is read.
            Game.Type(Maps, Chapter1, "wait 1", "click Window/Adventure/lv0/" + level, "wait 3");
            return AppGlobal.UM.PC;
        }

        [Fact]
        public void AnAdventureFightPlaysItsLogToAWinWithRewardsThenHandsBackToTheChapter()
        {
            Game.Login();
            Game.Type(Maps, Chapter1, "wait 1");
            // a fight refused for broken data leaves the next one free to start
            Game.Answered("battle", "broken", "click Window/Adventure/lv0/2", "wait 1");
            Game.Type("click Window/Adventure/lv0/2", "wait 3");
            PKControl pc = AppGlobal.UM.PC;
            // Index 0 on each side is the first fighter's health bar.
            Slider left = pc.MC.leftXueTiaos[0], right = pc.MC.rightXueTiaos[0];
            Assert.Equal(new[] { 120f, 100f }, new[] { left.value, right.value });
            // Polls in half-second steps, at most 20 times, and stops as soon as the turn label
            // shows the second-round text. The next assert therefore sees the bars after exactly
            // one round: 120 falls to 95 and 100 falls to 40.
            for (int i = 0; i < 20 && pc.huiheTxt.text != "第 2 回合"; i++) Game.Type("wait 0.5");
            Assert.Equal(new[] { 95f, 40f }, new[] { left.value, right.value });
            // Five more seconds are enough for the log to bring the right bar to 0 and open the
            // result dialog with the level-up marker.
            Game.Type("wait 5");
            Assert.Equal(0f, right.value);
            Assert.True(pc.PkResultDialog.activeSelf && pc.shengjiGm.activeSelf);
            Assert.Contains("经验+30", Game.Shown("Window/PkEvent/JL"));
            Assert.Contains("金币+50", Game.Shown("Window/PkEvent/JL"));
            Assert.Contains("mName: 绿角兽", Game.Shown("Window/PkEvent/monsterExpItemParent"));
            // The win's rewards reach the saved tables: item 5001 now counts 6, and the star entry
            // for key "2" holds 2.
            Assert.Equal(6, UserInfoJH.userWupinList["5001"].count);
            Assert.Equal(2, UserInfoJH.userStarInfo["2"]);
            Assert.Contains("AllStart: 5", Game.Shown("Window/Adventure/TitleBg"));

            // A click step may name a component method with an argument; here PKControl.ClosePk is
            // called with True.
            Game.Type("click Window/PkEvent PKControl.ClosePk True");
            Assert.False(pc.pkView.activeSelf);
            // Closing the fight after clearing level 2 leaves maoxianLevel at 3 and returns to the
            // chapter window.
            Assert.Equal(3, AppGlobal.UM.maoxianLevel);
            Assert.True(GameObject.Find("Window/Adventure").activeInHierarchy);
        }

        [Fact]
        public void SpeedIsRefusedBelowAdventureNineAndAFighterShowsItsCard()
        {
            PKControl pc = Fight(2);
            // At adventure 2 the skip button stays hidden.
            Assert.Contains("not shown", Game.Shown("Window/PkEvent/pkView/skipGm"));
            // Passes 9 to canMonInfoClick. The card that opens is checked by the fighter name and
            // health line it shows.
            Game.Type("click Window/PkEvent PKControl.canMonInfoClick 9");
            Assert.Contains("nameTxt: 雪狼", Game.Shown("Window/PkEvent/moInfoGm"));
            Assert.Contains("hp: 生命:100", Game.Shown("Window/PkEvent/moInfoGm"));

            // Pressing speed this early only shows the message naming adventure 9 as the unlock.
            Game.Type("click Window/PkEvent PKControl.jiaSu");
            Assert.Contains("通过冒险9开启更高加速功能", Game.Shown("Window/messageRect"));
        }

        [Fact]
        public void PastAdventureTwentyOneTheChapterShowsItsMiniGameAndSkipEndsTheFight()
        {
            Game.LoginFrom("battle", "adventure25");
            Game.Type(Maps, Chapter1, "wait 1");
            // With the adventure25 data, the chapter's lv0 row shows its gm marker.
            Assert.DoesNotContain("not shown", Game.Shown("Window/Adventure/lv0/gm"));
            Game.Type("click Window/Adventure/lv0/2", "wait 3");
            PKControl pc = AppGlobal.UM.PC;
            Assert.Contains("not shown", Game.Shown("Window/PkEvent/pkView/gongLvBt"));
            // Skip ends the fight within two seconds. The right bar is not yet 0, yet the result
            // dialog and experience reward appear.
            Game.Type("click Window/PkEvent/pkView/skipGm", "wait 2");
            Assert.True(pc.PkResultDialog.activeSelf && pc.shengjiGm.activeSelf);
            Assert.NotEqual(0f, pc.MC.rightXueTiaos[0].value);
            Assert.Contains("经验+30", Game.Shown("Window/PkEvent/JL"));
        }

        [Fact]
        public void TheLevelsTalkPlaysBeforeItsFightAndPastAdventureNineSpeedCycles()
        {
            Game.LoginFrom("battle", "adventure9");
            Game.Type(Maps, Chapter1, "wait 1", "click Window/Adventure/lv0/9", "wait 1");
            // Level 9 opens a talk before its fight, and isPking stays false while the talk is
            // showing.
            Assert.Contains("content: 其实，智慧比蛮力更重要哦！", Game.Shown("Window/TK"));
            PKControl pc = AppGlobal.UM.PC;
            Assert.False(pc.isPking);

            // The speed is stored under the jiasdu key. From a stored 1.5, two presses land on ×4,
            // and a third wraps to ×1 and writes 1 back to the same key.
            PlayerPrefs.SetFloat("jiasdu", 1.5f);
            Game.Type("click Window/TK Talk.nextTk", "wait 1", "click Window/PkEvent PKControl.jiaSu", "click Window/PkEvent PKControl.jiaSu");
            Assert.Equal("×4", pc.jiaSuTxt.text);
            Game.Type("click Window/PkEvent PKControl.jiaSu");
            Assert.Equal(("×1", 1f), (pc.jiaSuTxt.text, PlayerPrefs.GetFloat("jiasdu")));
            // At ×1 speed, twelve seconds finish the fight; by then the talk is closed and the
            // reward is shown.
            Game.Type("wait 12");
            Assert.Contains("not shown", Game.Shown("Window/TK"));
            Assert.Contains("经验+30", Game.Shown("Window/PkEvent/JL"));
        }

        [Fact]
        public void TheMapAndChapterRefuseLockedPlacesAndHardModeNeedsTenStars()
        {
            Game.Login();
            // For a fresh player, level 3 is locked: the chapter hides its gm marker and shows the
            // refusal.
            Game.Type(Maps, Chapter1, "wait 1", "click Window/Adventure/lv0/3");
            Assert.Contains("not shown", Game.Shown("Window/Adventure/lv0/gm"));
            Assert.Contains("您前面关卡还未通过考验", Game.Shown("Window/messageRect"));
            // RightBt switches to hard mode and is refused until normal mode has been cleared.
            Game.Type("click Window/Adventure/levelDifficulty/RightBt");
            Assert.Contains("普通难度通关后才能开启困难难度", Game.Shown("Window/messageRect"));

            Game.Type("click Window/Adventure Adventure.openMaps");
            MapControl map = GameObject.Find("Window/maps").GetComponent<MapControl>();
            // On the map, the first region shows as finished and the second as unfinished;
            // clicking an unfinished region only shows a message.
            Assert.True(map.FinishBtn[0].activeSelf && map.noFinish[1].activeSelf);
            Game.Type("click Window/maps/daLaRan/noFinish");
            Assert.Contains("通关诺森德后开启", Game.Shown("Window/messageRect"));

            Game.LoginFrom("battle", "adventure9");
            Game.Type(Maps, Chapter1, "click Window/Adventure/levelDifficulty/RightBt");
            // Switching difficulty as the adventure9 player writes this file under
            // VersionUpdate.DataPath, and its text must begin with "1/0/".
            string file = VersionUpdate.DataPath + "1/10001/LevelDifficulty/levelDifficulty.txt";
            Assert.StartsWith("1/0/", File.ReadAllText(file));
        }

        [Fact]
        public void WalkthroughsListReadLikeAndWriteButAnEmptyTextIsRefused()
        {
            Game.LoginFrom("battle", "adventure25");
            // Opens the chaoXi chapter, starts level 5 in row lv2, and opens the walkthrough list
            // from the fight.
            Game.Type(Maps, "click Window/maps/chaoXi/Finish/title", "wait 1", "click Window/Adventure/lv2/5", "wait 3", "click Window/PkEvent/pkView/gongLvBt", "wait 0.5");
            string shown = Game.Shown(Gl);
            Assert.Contains("老谷主", shown);
            Assert.Contains("小萌新", shown);
            Assert.Contains("currentTxt: 先让绿角兽用撕咬开场", shown);
            Game.Type("click " + Gl + " MaoXianGongLv.doGood");
            Assert.Contains("点赞成功", Game.Shown("Window/messageRect"));

            // The text typed after the contentTxt path is blank, so upGongLv refuses it with the
            // minimum-length message. The next line types a longer text that is accepted.
            Game.Type("click " + Gl + " MaoXianGongLv.editGongLv", "type " + Gl + "/contentTxt  ", "click " + Gl + " MaoXianGongLv.upGongLv");
            Assert.Contains("攻略最少10个字噢", Game.Shown("Window/messageRect"));
            Game.Type("type " + Gl + "/contentTxt 雪狼怕火，先上高攻击的生物再撕咬", "click " + Gl + " MaoXianGongLv.upGongLv");
            Assert.Contains("攻略发布成功", Game.Shown("Window/messageRect"));
        }
    }
}
