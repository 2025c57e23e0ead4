/*
 * Drives chat, friends, tribes, tribe war and team features through scripted UI steps, then checks
 * the screen, game state and files under Application.persistentDataPath. Each step names a verb
 * (click, type or wait) and a hierarchy path, sometimes with a component method and its argument.
 * The assertions read Game.Shown as "path: text" lines for a subtree, or "not shown" when the
 * subtree is inactive. OpenChat, OpenTribe and JoinTribe build on one another, so each test starts
 * logged in, with chat open or inside a tribe. Most features are gated by the food-chain level,
 * which LevelUp raises by writing to the level label.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SocialTests
    {
        /// <summary>
        /// Writing 20 into the level label passes the gates of 11 for speaking, 19 for friends and
        /// 8 for tribes. It does not reach the 44 the legion needs, so that test uses LoginFrom
        /// instead.
        /// </summary>
        const string LevelUp = "click Window/level Text.set_text 20";

        /// <summary>
        /// Logs in and waits two seconds before opening the chat panel, which gives the polled
        /// messages time to arrive.
        /// </summary>
        static void OpenChat()
        {
            Game.Login();
            Game.Type("wait 2", "click Window/NamalTools/chatBtn/chats/dialogBg");
        }

        [Fact]
        public void ChatPollsMessagesWithLinksAndTheTicker()
        {
            OpenChat();
            string chat = Game.Shown("Window/Chat/content");
            // Another player's message shows their nickname followed by the world channel tag. Its
            // item link is rendered as a sized, coloured tag.
            Assert.Contains("chatItemOther(Clone)/nickName: 阿花<color=white>[世界]</color>", chat);
            Assert.Contains("chengHaoText: 勇者", chat);
            Assert.Contains("content: <color=#272783FF><size=30>【绿角兽】</size></color>", chat);
            // The same world message also scrolls in the main screen's ticker, prefixed with the
            // sender's name.
            Assert.Contains("阿花</color>:大家好，有人一起打部落BO.", Game.Shown("Window/ScenceWinowMain/scrollDialog"));
        }

        [Fact]
        public void ChatRefusesEmptyRefusedWordsAndLowLevelThenSends()
        {
            OpenChat();
            // Sends are checked in this order: empty text, then a reserved word, then the level
            // gate of 11. Only the last attempt, made after LevelUp, reaches the channel.
            Game.Type("click Window/Chat ChatGetMessage.sendMessageJH");
            Assert.Contains("请输入聊天内容", Game.Shown("Window/messageRect"));
            Game.Type("type Window/Chat/contxt 管理员你好", "click Window/Chat ChatGetMessage.sendMessageJH");
            Assert.Contains("不能包含敏感词：管理员", Game.Shown("Window/messageRect"));
            Game.Type("type Window/Chat/contxt 你好", "click Window/Chat ChatGetMessage.sendMessageJH");
            Assert.Contains("食物链达到11级才可以发言噢！", Game.Shown("Window/messageRect"));
            // The player's own entry shows "刚刚" as its time and the raised level of 20.
            Game.Type(LevelUp, "wait 5", "type Window/Chat/contxt 大家好", "click Window/Chat ChatGetMessage.sendMessageJH");
            Assert.Contains("content/chatItemMe(Clone)/nickName: <color=white>[世界]</color>小谷主\ncontent/chatItemMe(Clone)/timeTxt: 刚刚\ncontent/chatItemMe(Clone)/level: 食物链:20\ncontent/chatItemMe(Clone)/content: 大家好", Game.Shown("Window/Chat/content"));
        }

        [Fact]
        public void ChatSharesAMonsterAndAnItemLink()
        {
            OpenChat();
            // openMonster opens a picker of the player's own monsters, and sending from it posts a
            // monster link.
            Game.Type(LevelUp, "click Window/Chat ChatGetMessage.openMonster Window/Chat");
            Assert.Contains("nameJh: 绿角兽", Game.Shown("Window/Chat/chatSelectMos(Clone)"));
            // The second round switches the picker to its item tab (ShowWuPin) and takes the first
            // item. Two links are therefore sent, the monster first and then the item.
            Game.Type("click Window/Chat/chatSelectMos(Clone) ChatSelectMos.sendMsg", "wait 5",
                "click Window/Chat ChatGetMessage.openMonster Window/Chat", "click Window/Chat/chatSelectMos(Clone)/bg/ShowWuPin",
                "click Window/Chat/chatSelectMos(Clone)/bg/WPleft/content/wpItem(Clone)", "click Window/Chat/chatSelectMos(Clone) ChatSelectMos.sendMsg");
            string chat = Game.Shown("Window/Chat/content");
            // The item link was sent last but is expected at the start of the content dump, with
            // the monster link after it.
            Assert.StartsWith("content/chatItemMe(Clone)/nickName: <color=white>[世界]</color>小谷主\ncontent/chatItemMe(Clone)/timeTxt: 刚刚\ncontent/chatItemMe(Clone)/level: 食物链:20\ncontent/chatItemMe(Clone)/content: <color=#272783FF><size=30>【野果】", chat);
            Assert.Contains("小谷主\ncontent/chatItemMe(Clone)/timeTxt: 刚刚\ncontent/chatItemMe(Clone)/level: 食物链:20\ncontent/chatItemMe(Clone)/content: <color=#272783FF><size=30>【绿角兽】", chat);
        }

        [Fact]
        public void ACardBlocksAPlayerInItsFileAndAddsAFriendFromLevel19()
        {
            OpenChat();
            // Clicking another player's head opens that player's info card, which shows no tribe.
            Game.Type("click Window/Chat/content/chatItemOther(Clone)/head");
            Assert.Contains("SUI/nickNameTxt: 路人甲", Game.Shown("Window/SUI"));
            Assert.Contains("SUI/buluoTxt: 暂无", Game.Shown("Window/SUI"));
            // Blocking asks for confirmation through the shared OK dialog. Once confirmed, the
            // button switches to unblock.
            Game.Type("click Window/SUI SeeUserInfo.pingBi", "click Window/dialogisOK DialogisOK.okClick");
            Assert.Contains("取消屏蔽", Game.Shown("Window/SUI"));
            // The block list is saved as a file under the folders for server id 1 and user id
            // 10001. It holds the blocked uid as a quoted string.
            Assert.Contains("\"10002\"", File.ReadAllText(Path.Combine(Application.persistentDataPath, "1", "10001", "black_uids")));
            // Reloading the world channel through its tab hides the blocked player's messages.
            Game.Type("click Window/Chat ChatGetMessage.leftClick Window/Chat/btns/1", "wait 1");
            Assert.DoesNotContain("路人甲", Game.Shown("Window/Chat/content"));
            // Clicking pingBi again unblocks the player, after which isInBlackList reports -1 for
            // that uid.
            Game.Type("click Window/SUI SeeUserInfo.pingBi");
            Assert.Equal(-1, BlackPlayerList.isInBlackList("10002"));

            // Adding a friend needs level 19. After LevelUp the request completes, and the friends
            // map, keyed by uid, holds the player's nickname.
            Game.Type("click Window/SUI SeeUserInfo.addFriend");
            Assert.Contains("开启好友功能需要食物链达到19段", Game.Shown("Window/messageRect"));
            Game.Type(LevelUp, "click Window/SUI SeeUserInfo.addFriend", "wait 0.5");
            Assert.Equal("路人甲", UserInfoJH.friends["10002"].nickName);
        }

        [Fact]
        public void FriendsAddByNicknameAndKeepThePrivateChat()
        {
            Game.Login();
            Game.Type("click Window/NamalTools/Tools/firends",
                "type Window/firents/bg/selectFirendWindow/nickNameInput 小谷主", "click Window/firents/bg/selectFirendWindow/addBtn");
            // Adding one's own nickname as a friend is refused.
            Assert.Contains("不能添加自己为好友噢！", Game.Shown("Window/messageRect"));
            // The friend is added and sent a private message, then the window is closed and
            // reopened. The friend is still listed and the message is shown again.
            Game.Type("type Window/firents/bg/selectFirendWindow/nickNameInput 路人甲", "click Window/firents/bg/selectFirendWindow/addBtn",
                "click Window/firents/firendParent/firendItem(Clone)", "type Window/firents/contxt 你好呀", "click Window/firents/sendBtn", "wait 0.5",
                "click Window/firents/close", "click Window/NamalTools/Tools/firends",
                "click Window/firents/firendParent/firendItem(Clone)");
            Assert.Contains("firendItem(Clone)/name: 路人甲", Game.Shown("Window/firents/firendParent"));
            Assert.Contains("content/chatItemMe(Clone)/content: 你好呀", Game.Shown("Window/firents/content"));
            // Private messages are kept per friend, in a firendMsg file named by the friend's uid.
            Assert.Contains("你好呀", File.ReadAllText(Path.Combine(Application.persistentDataPath, "1", "10001", "firendMsg", "10002")));
        }
        [Fact]
        public void FriendsSystemMessageGivesItsItemsAndAFriendIsChallenged()
        {
            Game.Login();
            // The steps run under the sysmsg case of the social data. The friends window stays
            // open for ten seconds before the system list is read.
            Game.Answered("social", "sysmsg", "click Window/NamalTools/Tools/firends", "wait 10");
            Assert.Contains("sysItem(Clone)/msg: 部落首领战奖励已发放", Game.Shown("Window/firents/content"));
            Game.Type("click Window/firents/content/sysItem(Clone)/lq", "wait 0.5");
            // Claiming shows a reward panel with two of item 5001, which raises its count to 7.
            // The tribe shop test reaches 6 by buying one, so both tests start from 5.
            Assert.Contains("name: 野果\nwuPinJLDig/wpParent/wpGmItem(Clone)/nm: ×2", Game.Shown("Window/wuPinJLDig"));
            Assert.Equal(7, UserInfoJH.userWupinList["5001"].count);

            Game.Type(LevelUp, "type Window/firents/bg/selectFirendWindow/nickNameInput 路人甲", "click Window/firents/bg/selectFirendWindow/addBtn",
                "click Window/firents/firendParent/firendItem(Clone)");
            // The friend's chat already holds a challenge, and its pk button starts a fight.
            // Played then checks how the fight ended.
            Assert.Contains("content/chatItemOther(Clone)/content: 谷主，来切磋一下", Game.Shown("Window/firents/content"));
            Game.Type("click Window/firents/item/content/pk", "wait 12");
            Assert.Contains("nameTxts1/left: 路人甲", Game.Shown("Window/PkEvent"));
            Played();
        }

        static void OpenTribe()
        {
            Game.Login();
            // Opens the tribe list from the main screen's scroll. Without LevelUp the level-8 gate
            // refuses, as the next test shows.
            Game.Type(LevelUp, "click Window/ScenceWinowMain/itemScroll/buluo");
        }

        [Fact]
        public void TheTribeWindowOpensFromFoodChain8()
        {
            Game.Login();
            Game.Type("click Window/ScenceWinowMain/itemScroll/buluo");
            Assert.Contains("食物链到达8段后开启部落！", Game.Shown("Window/messageRect"));
            // A refused opening leaves the tribe window inactive.
            Assert.Contains("not shown", Game.Shown("Window/buluo(Clone)"));
        }

        [Fact]
        public void WithoutATribeTheListAppliesAndCreatesOne()
        {
            OpenTribe();
            // Without a tribe, the list shows other tribes by race and name, and val3 of a row is
            // the apply button.
            Assert.Contains("item(Clone)/mingci: 兽族\nbuluo(Clone)/notBuluo/itemParent/item(Clone)/val1: 狂野部落", Game.Shown("Window/buluo(Clone)"));
            Game.Type("click Window/buluo(Clone)/notBuluo/itemParent/item(Clone)/val3");
            Assert.Contains("申请已提交", Game.Shown("Window/messageRect"));
            // Creating a tribe needs a race. The first attempt, with only a name, is refused; the
            // second picks shouzu and succeeds.
            Game.Type("type Window/buluo(Clone)/notBuluo/blNameTxt 谷主部落", "click Window/buluo(Clone)/notBuluo NotBuluo.createBl");
            Assert.Contains("请选择你部落的种族", Game.Shown("Window/messageRect"));
            Game.Type("click Window/buluo(Clone)/notBuluo NotBuluo.zhongzuClick Window/buluo(Clone)/notBuluo/zhongzu/shouzu", "click Window/buluo(Clone)/notBuluo NotBuluo.createBl", "click Window/buluo(Clone)/bg/inbuluo InBuLuo.click 0");
            // The new tribe id comes from the create reply and is held on the UI hub. The info tab
            // (click 0) then shows level 2 with 30 of 200 points.
            Assert.Equal("9", AppGlobal.UM.blId);
            Assert.Contains("部落：谷主部落\n\n等级:2(30/200)", Game.Shown("Window/buluo(Clone)/bg/inbuluo/info"));
        }

        [Fact]
        public void InATribeMembersBuildingShopAndRequests()
        {
            JoinTribe();
            // Tab 1 lists the members and sortCYByIndex 3 reorders them. The first row then holds
            // rank 12, the other player and the member role.
            Game.Type("click Window/buluo(Clone)/bg/inbuluo InBuLuo.click 1", "click Window/buluo(Clone)/bg/inbuluo InBuLuo.sortCYByIndex 3");
            Assert.StartsWith("itemParent/item(Clone)/mingci: 12\nitemParent/item(Clone)/val1: 路人甲\nitemParent/item(Clone)/val2: 村民", Game.Shown("Window/buluo(Clone)/bg/inbuluo/itemParent"));
            // Building for the shouzu race on tab 2 costs 1000 gold: login shows 5000, and the
            // label then reads 4000.
            Game.Type("click Window/buluo(Clone)/bg/inbuluo InBuLuo.click 2", "click Window/buluo(Clone)/bg/inbuluo InBuLuo.jianShe 1", "click Window/buluo(Clone)/bg/inbuluo InBuLuo.goJianShe shouzu");
            Assert.Equal("4000", AppGlobal.UM.jinBi.text);
            // Buying shop goods 1 adds one of item 5001, taking it from 5 to 6, and leaves the
            // contribution label at 30.
            Game.Type("click Window/buluo(Clone)/bg/inbuluo InBuLuo.click 3", "click Window/buluo(Clone)/bg/inbuluo InBuLuo.buyGoods 1", "click Window/dialogisOK DialogisOK.okClick");
            Assert.Equal(6, UserInfoJH.userWupinList["5001"].count);
            Assert.Contains("currentGongXianTxt: 30", Game.Shown("Window/buluo(Clone)/bg/inbuluo/currentGongXianTxt"));
            // On the requests tab, optShenQing 1 with no row chosen asks for a choice. After the
            // request row is picked, the same call approves the join.
            Game.Type("click Window/buluo(Clone)/bg/inbuluo InBuLuo.click 4", "click Window/buluo(Clone)/bg/inbuluo InBuLuo.optShenQing 1");
            Assert.Contains("你还未选择", Game.Shown("Window/messageRect"));
            Game.Type("click Window/buluo(Clone)/bg/inbuluo/addItemParent/shenQingItem(Clone)", "click Window/buluo(Clone)/bg/inbuluo InBuLuo.optShenQing 1");
            Assert.Contains("已同意该玩家加入部落", Game.Shown("Window/messageRect"));
        }
        /// <summary>
        /// Opens the tribe list at level 20, picks the shouzu race, types the name and creates the
        /// tribe in one pass, ending inside the new tribe's window.
        /// </summary>
        static void JoinTribe()
        {
            OpenTribe();
            Game.Type("click Window/buluo(Clone)/notBuluo NotBuluo.zhongzuClick Window/buluo(Clone)/notBuluo/zhongzu/shouzu", "type Window/buluo(Clone)/notBuluo/blNameTxt 谷主部落",
                "click Window/buluo(Clone)/notBuluo NotBuluo.createBl");
        }

        [Fact]
        public void TheWarehouseShowsGivesAndDestroysAnItem()
        {
            JoinTribe();
            // showWZCK creates the warehouse panel under ck, and every later step reaches it
            // through this path.
            const string store = "Window/buluo(Clone)/bg/inbuluo/ck/blck(Clone)";
            // Destroying with nothing selected is refused with a prompt to select an item first.
            Game.Type("click Window/buluo(Clone)/bg/inbuluo InBuLuo.showWZCK Window/buluo(Clone)/bg/inbuluo/ck", "click " + store + " BlStore.destroy");
            Assert.Contains("请先选择要销毁的物品!", Game.Shown("Window/messageRect"));
            Game.Type("click " + store + "/ckParent/slot0/btn");
            // Selecting slot 0 fills the info pane with the item's name, grade and type.
            Assert.Contains("bInfo/_name: 霜剑\nbInfo/pinZhi: S\nbInfo/type: 类型:装备", Game.Shown(store + "/bInfo"));
            // Giving opens the member list, and choosing a member asks for confirmation naming the
            // item and the receiver.
            Game.Type("click " + store + " BlStore.showJlUI", "click " + store + "/itemParent/item(Clone)");
            Assert.Contains("确定将<color=red>【霜剑】</color>赠予<color=Yellow>小谷主</color>?", Game.Shown("Window/dialogisOK"));
            Game.Type("click Window/dialogisOK DialogisOK.okClick");
            Assert.Contains("赠送成功", Game.Shown("Window/messageRect"));
            // Slot 0 is selected again before destroying, because destroy needs a selection, as
            // checked above.
            Game.Type("click " + store + "/ckParent/slot0/btn", "click " + store + " BlStore.destroy", "click Window/dialogisOK DialogisOK.okClick");
            Assert.Contains("摧毁成功", Game.Shown("Window/messageRect"));
        }
        [Fact]
        public void TheTribeBossShowsItsRankingAndIsChallenged()
        {
            JoinTribe();
            // Tab 7 opens the tribe boss panel. It shows the tribe ranking, the boss's health of
            // 8000 and one attempt left.
            Game.Type("click Window/buluo(Clone)/bg/inbuluo InBuLuo.click 7");
            string boss = Game.Shown("Window/buluo(Clone)/bg/inbuluo/buluoboss(Clone)");
            Assert.Contains("pai0: 1. 狂野部落<size=25><color=#FB4848FF> 1200</color></size>", boss);
            Assert.Contains("shengMing: 当前生命值:8000\nbuluoboss(Clone)/coldText: 可挑战次数：1", boss);
            // tzBoss starts the fight. After twelve seconds, its reward texts report 60 damage, 20
            // resources and 10 contribution.
            Game.Type("click Window/buluo(Clone)/bg/inbuluo/buluoboss(Clone) TribalPeriphery.tzBoss", "wait 12");
            Assert.Contains("JL/msgTxt: 对首领造成了60点伤害\nJL/expTxt: 资源+20\nJL/jinbiTxt: 贡献+10", Played());
        }
        /// <summary>The fight played its log to the result; its reward panel, then closed.</summary>
        static string Played()
        {
            // Confirms the fight has ended: the round label reads three, the right side's first
            // health bar is at 0 and the result dialog is open.
            PKControl pc = AppGlobal.UM.PC;
            Assert.Equal(("第 3 回合", 0f), (pc.huiheTxt.text, pc.MC.rightXueTiaos[0].value));
            Assert.True(pc.PkResultDialog.activeSelf);
            // The reward texts are captured before ClosePk, after which the fight view is expected
            // to be inactive.
            string shown = Game.Shown("Window/PkEvent/JL");
            Game.Type("click Window/PkEvent PKControl.ClosePk True");
            Assert.False(pc.pkView.activeSelf);
            return shown;
        }

        [Fact]
        public void TheTribeWarMapLetsTheLeaderAttackAndOpensTheTeamChannel()
        {
            JoinTribe();
            // Chat is opened before the war map because the test later switches it to its team tab
            // (btns/3). Tab 6 shows the war map and hides the tribe window.
            Game.Type("wait 2", "click Window/NamalTools/chatBtn/chats/dialogBg", "click Window/buluo(Clone)/bg/inbuluo InBuLuo.click 6");
            string map = Game.Shown("Window/dialog/banpaiFight(Clone)");
            Assert.Contains("titleTxt: 谷主部落", map);
            // Each enemy tribe button shows the tribe's name, its title and the size of its team.
            Assert.Contains("facMonBtn(Clone): 狂野部落(勇者)\n<color=yellow>(2人队伍)</color>", map);
            Assert.Contains("not shown", Game.Shown("Window/buluo(Clone)"));
            Game.Type("click Window/Chat ChatGetMessage.leftClick Window/Chat/btns/3", "click Window/dialog/banpaiFight(Clone)/map/mapContent/facMonBtn(Clone)");
            // As leader, picking the enemy sets the team type to tribe war, and the map then waits
            // for the other team to enter.
            Assert.Equal("部争", AppGlobal.duiWuType);
            Assert.Contains("bgClose: 开战！等待对方队伍入场", Game.Shown("Window/dialog/banpaiFight(Clone)"));
        }

        [Fact]
        public void OnlyTheTeamLeaderPicksAWarTarget()
        {
            JoinTribe();
            // From here on, requests go to a server over the social data folder. Its replies leave
            // the player without the leader role, so the same pick is refused.
            AppGlobal.SERVER_IP = Game.Serve(Path.Combine(Game.Root(), "tests", "Game.Tests", "data", "social"));
            Game.Type("click Window/buluo(Clone)/bg/inbuluo InBuLuo.click 6", "click Window/dialog/banpaiFight(Clone)/map/mapContent/facMonBtn(Clone)");
            Assert.Contains("你不是队长,无法进行该操作!", Game.Shown("Window/messageRect"));
        }

        [Fact]
        public void TheLegionNeedsFoodChain44ThenItsBossMapShowsLiveBossesAndTheLeaderPicksOne()
        {
            const string legion = "Window/sgjuntuan(Clone)";
            // The daily-tasks dialog's opeMoShou opens the legion panel. At the login level it is
            // refused with the level-44 gate.
            const string hub = "click Window/dialog/riChang RiChang.opeMoShou dialog/sgjuntuan";
            Game.Login();
            Game.Type("click Window/ScenceWinowMain/itemScroll/richang", hub);
            Assert.Contains("开启上古魔兽副本，需要食物链达到44段哦！", Game.Shown("Window/messageRect"));

            // A second login from the social legion profile passes the gate. The exact match on
            // the dump shows the map holds a single boss button, with its star count.
            Game.LoginFrom("social", "legion");
            Game.Type("click Window/ScenceWinowMain/itemScroll/richang", hub, "wait 0.5");
            Assert.Equal("sgjuntuan(Clone)/bg/jtMap/mapContent/monBtn(Clone): 雪狼王<color=yellow>(2星)</color>\n", Game.Shown(legion));
            Game.Type("click " + legion + "/bg/jtMap/mapContent/monBtn(Clone)");
            // Picking the boss covers the panel with a mask saying the leader has chosen a target
            // and the fight will start soon.
            Assert.Equal("sgjuntuan(Clone)/zheZhaoGm: 队长选定目标,即将开始战斗!\n", Game.Shown(legion));
        }

        [Fact]
        public void TheSpiritTempleRoomPicksItsTeamFormationAndBarsFriendChallenges()
        {
            Game.Login();
            const string room = "Window/tongLing(Clone)";
            // Joins the first listed room, then opens the formation chooser.
            Game.Type(LevelUp, "click Window/ScenceWinowMain/itemScroll/richang", "click Window/dialog/riChang RiChang.opeTongLing dialog/tongLing", "wait 0.5",
                "click " + room + "/seleltRoomParent/seletRoomTtem(Clone)", "wait 0.5", "click " + room + " TongLing.openComZfUI", "wait 0.5");
            Assert.Contains("zfItem(Clone)/des: 1号位:速度+10%\n2号位:无加成", Game.Shown(room + "/zhenfaChoose(Clone)"));
            // Picking a formation confirms the change, names it on the room panel and closes the
            // chooser.
            Game.Type("click " + room + "/zhenfaChoose(Clone)/zfParent/zfItem(Clone)", "wait 0.5");
            Assert.Contains("阵法已更换", Game.Shown("Window/messageRect"));
            Assert.Contains("zfText: 雁行阵", Game.Shown(room));
            Assert.Contains("not shown", Game.Shown(room + "/zhenfaChoose(Clone)"));
            // While the player is in the room's team, challenging a friend is refused.
            Game.Type("click Window/NamalTools/Tools/firends", "type Window/firents/bg/selectFirendWindow/nickNameInput 路人甲",
                "click Window/firents/bg/selectFirendWindow/addBtn", "click Window/firents/firendParent/firendItem(Clone)", "click Window/firents/item/content/pk");
            Assert.Contains("组队中无法挑战好友噢！", Game.Shown("Window/messageRect"));
        }

        [Fact]
        public void TheTribeGuideTalksAfterFoodChain8AndOnTheTribeList()
        {
            Game.Login();
            // The level is set to 7, one below the tribe gate, before a food-chain challenge is
            // fought under the guide case. The guide talk is only checked after that fight has
            // been played and the new-player view closed.
            Game.Answered("social", "guide", "click Window/level Text.set_text 7", "click Window/ScenceWinowMain/itemScroll/shiwulian", "click Window/dialog/shiWuLian ShiWuLian.tiaoZhan", "wait 12");
            Played();
            Game.Type("wait 2", "click Window/newPlayerView/close", "wait 0.3");
            Assert.Contains("rightModel/content: 现在可以加入部落", Game.Shown("Window/TK"));
            // nextTk advances the talk, and after the second line the talk panel hides.
            Game.Type("click Window/TK Talk.nextTk", "wait 0.3");
            Assert.Contains("rightModel/content: 完成部落任务能获得部落<color=yellow>贡献度</color>", Game.Shown("Window/TK"));
            Game.Type("click Window/TK Talk.nextTk", "wait 0.3");
            Assert.Contains("not shown", Game.Shown("Window/TK"));
            // Opening the tribe list from the new-player view shows the list and a further guide
            // line pointing at the apply button.
            Game.Type("click Window/newPlayerView/buluo(Clone)", "wait 1");
            Assert.Contains("val1: 狂野部落", Game.Shown("Window/buluo(Clone)/notBuluo"));
            Assert.Contains("rightModel/content: <color=yellow>点击申请</color>就可以申请进入该部落了", Game.Shown("Window/TK"));
        }
    }
}
