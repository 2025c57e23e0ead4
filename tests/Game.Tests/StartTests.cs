/*
 * Runs the login flow end to end through the Game helper. Each test starts with Game.Start or
 * Game.Login. It drives the UI with Game.Type command strings such as "click path Type.Method",
 * "type path text" and "wait seconds". It then checks text read back with Game.Shown, static
 * fields on AppGlobal and UserInfoJH, and PlayerPrefs.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void LoadingShowsTheNoticeThenChoosesAServer()
        {
            Game.Start();
            string notice = Game.Shown("Window/login/GongGao(Clone)");
            Assert.Contains("titleTxt: 公告", notice);
            Assert.Contains("开服公告", notice);
            Assert.Contains("祝您游戏愉快", notice);

            // The server fields are checked only after the notice is closed. SERVER_IP is expected
            // to point at the loopback address, with any port.
            Game.Type("click Window/login/GongGao(Clone) GongGao.DestoryGm");
            Assert.Equal("本地一区", AppGlobal.serverName);
            Assert.Equal("1", AppGlobal.serverId);
            Assert.StartsWith("http://127.0.0.1:", AppGlobal.SERVER_IP);
        }

        [Fact]
        public void RegisterRefusesEmptyAndBadNamesAndPostsAGoodOne()
        {
            Game.Start();
            Game.Type("click Window/login/register Register.submit");
            Assert.Contains("内容不能为空", Game.Shown("Window/messageRect"));

            // Both passwords match, so the name is the only field that can trigger the refusal
            // asserted next.
            Game.Type("type Window/login/register/uname 管理员01", "type Window/login/register/pwd1 123456",
                "type Window/login/register/pwd2 123456", "click Window/login/register Register.submit");
            Assert.Contains("不能包含敏感词：管理员", Game.Shown("Window/messageRect"));

            // Only uname is retyped and the password fields keep 123456, so the underscore alone
            // must cause this refusal.
            Game.Type("type Window/login/register/uname new_one", "click Window/login/register Register.submit");
            Assert.Contains("账号只能是字母和数字", Game.Shown("Window/messageRect"));

            // The half-second wait lets the submitted registration finish before the message and
            // stored prefs are read.
            Game.Type("type Window/login/register/uname newone", "click Window/login/register Register.submit", "wait 0.5");
            Assert.Contains("注册成功，请登录", Game.Shown("Window/messageRect"));
            Assert.Equal("newone", PlayerPrefs.GetString("uName"));
            // The stored password must differ from what was typed, while the login field below is
            // expected to hold the plain text.
            Assert.NotEqual("123456", PlayerPrefs.GetString("pwd"));
            Assert.Equal("123456", GameObject.Find("Window/login/loginUi/pwd").GetComponent<InputField>().text);
        }

        [Fact]
        public void LoginRefusesAnEmptyPasswordThenFillsTheMainScreen()
        {
            Game.Start();
            Game.Type("click Window/login/GongGao(Clone) GongGao.DestoryGm", "type Window/login/loginUi/uname tester",
                "type Window/login/loginUi/pwd  ", "click Window/login Login.LoginGo");
            Assert.Contains("请输入账号密码", Game.Shown("Window/messageRect"));

            Game.Type("type Window/login/loginUi/pwd 123456", "click Window/login Login.LoginGo", "wait 1");
            Assert.Equal("小谷主", AppGlobal.UM.nickName.text);
            Assert.Equal("1", AppGlobal.UM.level.text);
            Assert.Equal("5000", AppGlobal.UM.jinBi.text);
            Assert.Equal("100", AppGlobal.UM.zuanShi.text);
            Assert.Equal("10001", AppGlobal.USER_ID);
            Assert.NotEqual("123456", PlayerPrefs.GetString("pwd"));
            Assert.Equal(2, UserInfoJH.userMonsters.Count);
            Assert.True(GameObject.Find("Window/ScenceWinowMain").activeInHierarchy);
        }

        [Fact]
        public void SettingsKeepSoundInPlayerPrefsExchangeACodeAndLogOut()
        {
            Game.Login();
            // Defaulting to 1 covers an unset key, and the BGM click must flip whatever value is
            // stored.
            int before = PlayerPrefs.GetInt("canAudio", 1);
            Game.Type("click Window/ScenceWinowMain/sheZhi", "click Window/dialog/settings JhSetting.BGMSetting");
            Assert.NotEqual(before, PlayerPrefs.GetInt("canAudio", 1));

            Game.Type("type Window/dialog/settings/cdInputTxt CODE2016", "click Window/dialog/settings JhSetting.exchangeCdKey", "wait 0.5");
            Assert.True(UserInfoJH.userWupinList.ContainsKey("5003"));

            // Keeping this reference lets NotSame prove that logging out replaced AppGlobal.UM
            // with a new instance.
            UIUtilManager hub = AppGlobal.UM;
            Game.Type("click Window/dialog/settings JhSetting.loginOut", "click Window/dialogisOK DialogisOK.okClick", "wait 1");
            Assert.NotSame(hub, AppGlobal.UM);
            Assert.Contains("titleTxt: 公告", Game.Shown("Window/login/GongGao(Clone)"));
        }

        [Fact]
        public void AnExpiredSessionReturnsToLoadingWithItsMessage()
        {
            Game.Login();
            // Pointing SERVER_IP at a server built from the data/expired folder and waiting nine
            // seconds must send the game back to the loading scene.
            AppGlobal.SERVER_IP = Game.Serve(Path.Combine(Game.Root(), "tests", "Game.Tests", "data", "expired"));
            Game.Type("wait 9");
            Assert.Equal("loading", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
            Assert.Contains("登录超时", Game.Shown("loading"));
        }
    }
}
