using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ExploreTests
    {
        const string Ui = "ExploreScence(Clone)/UILayer";
        const string Next = "click ExploreScence(Clone)/UILayer/dialogBox DialogMZGBox.nextTk";
        const string Yes = "click ExploreScence(Clone)/UILayer/dialogOkLayer(Clone)/ButtonGroup/btn1";
        const string Choose = "click ExploreChooseUI(Clone)/selectMo(Clone)";

        static void Open()
        {
            Game.Login();
            Explore.deleMapJson("1");
            Game.Type("click Window UIUtilManager.instenceGm ExploreChooseUI", "wait 1", "click ExploreChooseUI(Clone)/parent/exploreOption/begin");
        }

        static void Enter()
        {
            Open();
            Game.Type(Choose + " CoMonSelectUI.refreshUI 2", Choose + "/seleParent/seleItem(Clone)/modelButtn", Choose + " CoMonSelectUI.okClick", "wait 2");
        }

        static void Tap(params int[] tiles)
        {
            foreach (int tile in tiles) Game.Type("click ExploreScence(Clone)/" + Explore.Instance.mapInfo.name + " EXTouchLayer.touchIndex " + tile, "wait 3");
        }

        static void Talk(int lines)
        {
            for (int i = 0; i < lines; i++) Game.Type(Next, "wait 0.5");
        }

        static string Item(string wpid)
        {
            PropItem item = Explore.Instance.containWpid(wpid);
            return item == null ? "0" : item.count;
        }

        static bool Stands(int index, string name)
        {
            return Explore.Instance.mapInfo.getTiles(index).Any(t => t.name == name);
        }

        [Fact]
        public void ChoosingAMapRefusesATooStrongCreatureThenBuildsTheMapWithFullHpAndMp()
        {
            Open();
            Assert.Contains("ChapterName: 1.诺森德", Game.Shown("ExploreChooseUI(Clone)"));
            Game.Type(Choose + "/seleParent/seleItem(Clone)/modelButtn", Choose + " CoMonSelectUI.okClick");
            Assert.Contains("你最多只能上阵2级的生物", Game.Shown("Window/messageRect"));

            Game.Type("wait 1", "click ExploreChooseUI(Clone)/parent/exploreOption/begin", Choose + " CoMonSelectUI.refreshUI 2",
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
        public void ATrapHurtsAndAPotionASpringAndAPickUpHelp()
        {
            Enter();
            Tap(66);
            Assert.Contains("hpText: 90%", Game.Shown(Ui));
            Tap(85);
            Assert.Contains("hpText: 100%", Game.Shown(Ui));
            Tap(66, 69);
            Assert.Contains("hpText: 100%", Game.Shown(Ui));
            Tap(69);
            Assert.Contains("泉水已枯竭", Game.Shown(Ui + "/dialogBox"));
            Talk(1);
            Tap(72);
            Assert.Equal("2", Item("1"));
        }
    }
}
