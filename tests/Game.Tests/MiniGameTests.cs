/*
 * Exercises a tank mini-game and a bomber mini-game by sending command strings through Game.Type
 * and checking the UI text that Game.Shown returns, together with the TankGameCtrl, PlayerInfo and
 * BombGameCtrl singletons. A click command names a scene path, then a component method and its
 * arguments, and "wait" lets game time pass. Bomber tests start from OpenBomber, which seeds
 * Random before opening so the stage layout is fixed, and Drop reseeds Random so each dropped prop
 * is of a known kind. The last test takes the daily challenge through a game's end, the score post
 * and a fresh restart of both games.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class MiniGameTests
    {
        /// <summary>
        /// Tank and Bom are built from Games, so every path below for the two mini-games hangs
        /// under the same root object.
        /// </summary>
        const string Games = "Window/otherGameManager", Tank = Games + "/shouHuGame", Bom = Games + "/bomGame";
        const string OpenTank = "click " + Games + " OtherGameManager.openShouHuGame1", OpenBom = "click " + Games + " OtherGameManager.openBom1";
        /// <summary>
        /// Tanker ends with a space and no method, so callers append the component method and its
        /// arguments. Stop ends a joystick move that Walk began.
        /// </summary>
        const string Tanker = "click " + Tank + "/mapLayer/player ", Stop = "click " + Bom + "/UILayer/joyStick MEat_JoyStick.touchEnd";
        const string PutBomb = "click " + Bom + " BombGameCtrl.putBomb";

        /// <summary>
        /// Fires the player's trigger-enter against the named prop, so the tank collects it without
        /// driving to it.
        /// </summary>
        static string Pick(string prop) { return Tanker + "BoxCollider2D.EnterTrigger " + Tank + "/mapLayer/" + prop + "/prop"; }
        /// <summary>
        /// The joystick keeps moving the player in direction (x, y) until Stop or another Walk, so
        /// each Walk below is followed by a wait.
        /// </summary>
        static string Walk(int x, int y) { return "click " + Bom + "/UILayer/joyStick MEat_JoyStick.touchMove " + x + " " + y; }
        static BombGameCtrl Bomber { get { return BombGameCtrl.instance; } }

        /// <summary>The bomber opened on the stage of seed 1: blocks at (1,3), (1,4), (3,1), (3,2) around the player at (1,1).</summary>
        static void OpenBomber()
        {
            Game.Login();
            // Seeded before the open command, so the stage is built from seed 1.
            Random.InitState(1);
            Game.Type(OpenBom);
        }

        /// <summary>A prop dropped where the player stands, of the kind that the seed draws.</summary>
        static void Drop(int seed)
        {
            // Reseeding just before addProp makes the prop's kind depend only on the seed
            // argument. Cell 1 1 is the player's starting cell, so the prop lands under the
            // player.
            Random.InitState(seed);
            Game.Type("click " + Bom + " BombGameCtrl.addProp 1 1");
        }

        /// <summary>A bomb at (1,2), the player back in the safe cell (2,1).</summary>
        static void BombNextToTheBlock()
        {
            // Trace: a second of Walk(1,0) reaches column 2, where the bomb is placed; Walk(-1,0)
            // returns to (1,1); 0.3 s of Walk(0,-1) steps into row 2; Stop then halts the player
            // at (2,1), which shares neither a row nor a column with the bomb.
            Game.Type(Walk(1, 0), "wait 1", PutBomb, Walk(-1, 0), "wait 1", Walk(0, -1), "wait 0.3", Stop);
        }

        [Fact]
        public void TheJoystickDrivesTheTankAndTheMapFollows()
        {
            Game.Login();
            // The joystick pushes diagonally for a second, then is released, and 2 s more let the
            // tank and map settle.
            Game.Type(OpenTank, "click " + Tank + "/UILayer/joyStick Eat_JoyStick.touchMove 1 1", "wait 1", "click " + Tank + "/UILayer/joyStick Eat_JoyStick.touchEnd", "wait 2");
            Vector3 p = PlayerInfo.instance.transform.localPosition;
            Assert.True(p.x > 102 && p.y > -388);
            // Precision 0 compares after rounding to whole units, so the map layer must scroll
            // down exactly as far as the tank moved up.
            Assert.Equal(-p.y, TankGameCtrl.instance.mapLayer.localPosition.y, 0);
        }

        [Fact]
        public void AChargedShotHitsHarderAndEachSpecialShotSpendsItsAmmoOnceCooledDown()
        {
            Game.Login();
            // One "show" query for each special-shot button; their combined output comes back from
            // a single Game.Type call.
            string[] special = new[] { "ShotShoot", "PenetrateShoot", "multiple" }.Select(b => "show " + Tank + "/UILayer/AttackButton/" + b).ToArray();
            Game.Type(OpenTank);
            // Splitting on "not shown" yields one more piece than there are matches, so 3 means
            // all three buttons are hidden at the start.
            Assert.Equal(3, Game.Type(special).Split("not shown").Length - 1);
            // Holding shoot for 1.2 s charges the shot until the storage line reads X3; releasing
            // it fires exactly one bullet of level 3.
            Game.Type(Tanker + "PlayerAttack.set_isShoot true", "wait 1.2");
            Assert.Contains("攻击X3", Game.Shown(Tank + "/UILayer/AttackButton/StorageLine"));
            Game.Type(Tanker + "PlayerAttack.set_isShoot false");
            Assert.Equal(3f, TankGameCtrl.instance.mapLayer.GetComponentsInChildren<Bullet>().Single().level);

            // One pickup of each special prop, then a first ShotShoot click leaves 1 on that
            // button's counter.
            Game.Type(Pick("ShotBullet"), Pick("PenetrateBullet"), Pick("MultipleBullet"), "click " + Tank + "/UILayer/AttackButton/ShotShoot");
            Assert.Contains("ShotShoot/Text: 1", Game.Shown(Tank + "/UILayer/AttackButton"));
            // The 2 s waits separate the clicks so each button has cooled down before it is
            // pressed.
            Game.Type("wait 2", "click " + Tank + "/UILayer/AttackButton/ShotShoot", "wait 2", "click " + Tank + "/UILayer/AttackButton/PenetrateShoot",
                "wait 2", "click " + Tank + "/UILayer/AttackButton/multiple");
            // Two ShotShoot clicks and one each of the other two empty all three counters, so the
            // buttons hide again.
            Assert.Equal(new[] { 0, 0, 0 }, new[] { PlayerInfo.instance.ShotNum, PlayerInfo.instance.PenetrateNum, PlayerInfo.instance.MultipleNum });
            Assert.Equal(3, Game.Type(special).Split("not shown").Length - 1);
            // The map then holds 1 + 7 + 1 + 1 = 10 bullets in all, including the charged one.
            Assert.Equal(1 + 7 + 1 + 1, TankGameCtrl.instance.mapLayer.GetComponentsInChildren<Bullet>().Length);
        }

        [Fact]
        public void EachPropGivesItsGoods()
        {
            Game.Login();
            // The base is hurt by 8 before BaseHpProp and the tank by 6 before HpProp, so both
            // healing props act on damaged values.
            Game.Type(OpenTank, Pick("StoneProp"), Pick("LeafProp"), "click " + Tank + " TankGameCtrl.BaseHurt 8", Pick("BaseHpProp"),
                Tanker + "PlayerInfo.hurt 6", Pick("HpProp"));
            string ui = Game.Shown(Tank + "/UILayer");
            Assert.Contains("StoneProp/Text: 3", ui);
            Assert.Contains("LeafProp/Text: 3", ui);
            Assert.Contains("BaseHp/Text: 17", ui);
            Assert.Contains("守护者血量恢复", ui);
            Assert.Equal("9|", PlayerInfo.instance.Hp);

            Game.Type(Pick("SpeedProp"));
            Assert.Contains("PropSpeedTips/Text: 5", Game.Shown(Tank + "/UILayer"));
            // The speed tip starts at 5 and is hidden once 5 s have passed.
            Game.Type("wait 5");
            Assert.Contains("PropSpeedTips: not shown", Game.Shown(Tank + "/UILayer/PropSpeedTips"));
        }

        [Fact]
        public void TheTankDestroyedEndsTheGame()
        {
            Game.Login();
            // Damage of 4 keeps the game playing; another 6, 10 in all, stops it with a score of
            // 0.
            Game.Type(OpenTank, Tanker + "PlayerInfo.hurt 4");
            Assert.Equal(GameStates.Playing, TankGameCtrl.instance.gameStates);
            Game.Type(Tanker + "PlayerInfo.hurt 6");
            Assert.Equal(GameStates.Stop, TankGameCtrl.instance.gameStates);
            Assert.Contains("GameOver/Score: 0", Game.Shown(Tank + "/UILayer"));
        }

        [Fact]
        public void ThePlayerWalksTheGridUntilAWallOrABlock()
        {
            OpenBomber();
            Transform player = Bomber.player.transform;
            // The y value is captured before moving, so the assert below bounds the distance
            // walked upward.
            float y = player.localPosition.y;
            Game.Type(Walk(0, 1), "wait 1", Stop);
            Assert.InRange(player.localPosition.y, y + 1, y + 40);
            // Block (1,3) lies right of the player, so a 1.5 s walk to the right ends at column 2.
            Game.Type(Walk(1, 0), "wait 1.5", Stop);
            Assert.Equal(new Vector2(1, 2), Bomber.player.getRowAndCol());
        }

        [Fact]
        public void EachPropDroppedOnThePlayerRaisesItsPower()
        {
            OpenBomber();
            Drop(1);
            Drop(5);
            Drop(2);
            string tips = Game.Shown(Bom);
            Assert.Contains("CountTips/Text: 炸弹数量X2", tips);
            Assert.Contains("prowTips/Text: 爆炸范围X2 Max", tips);
            Assert.Contains("SpeedTime: 加速 10s", tips);
            // Each prop lands on the player's cell and is picked up at once, leaving _props empty.
            Assert.Empty(Bomber._props);
        }

        [Fact]
        public void ABombBreaksTheFirstBlockInItsRangeAfterItsFuseAndStopsAtWalls()
        {
            OpenBomber();
            Drop(5);
            BombNextToTheBlock();
            // A second PutBomb right after still leaves one bomb on the board, and block (1,3)
            // stands until that bomb's fuse ends.
            Game.Type(PutBomb);
            Assert.Single(Bomber._bombs);
            Assert.Contains(Bomber._girds, g => g.row == 1 && g.col == 3);
            // After one more second the bomb is gone: (1,3) is broken, while (1,4) behind it and
            // (3,2) remain, and the player at (2,1) keeps full HP.
            Game.Type("wait 1");
            Assert.Empty(Bomber._bombs);
            Assert.DoesNotContain(Bomber._girds, g => g.row == 1 && g.col == 3);
            Assert.Contains(Bomber._girds, g => g.row == 1 && g.col == 4);
            Assert.Contains(Bomber._girds, g => g.row == 3 && g.col == 2);
            Assert.Equal("3/3", Hp());
        }

        [Fact]
        public void APlayerWalksOffItsOwnBombPicksUpThePropsBeyondAndIsUnhurt()
        {
            OpenBomber();
            // Two props placed on (2,1), the cell where BombNextToTheBlock leaves the player, so
            // reaching it picks up both.
            Game.Type("click " + Bom + " BombGameCtrl.addProp 2 1", "click " + Bom + " BombGameCtrl.addProp 2 1");
            BombNextToTheBlock();
            Assert.Equal(new Vector2(2, 1), Bomber.player.getRowAndCol());
            Assert.Empty(Bomber._props);
            // The bomb sits in column 2, the player in column 1 of row 2, so the blast leaves HP
            // at 3/3.
            Assert.Equal(2, Bomber._bombs.Single().col);
            Game.Type("wait 1");
            Assert.Empty(Bomber._bombs);
            Assert.Equal("3/3", Hp());
        }

        [Fact]
        public void AnEnemyCaughtInABlastDiesAndTheScoreRises()
        {
            OpenBomber();
            BombNextToTheBlock();
            Game.Type("wait 0.2");
            BombEnemyBase enemy = Bomber._enemys[0];
            // Puts the enemy beside the bomb: x = 1.5 * 90 = 135, y = 1170 - 180 + 2 + 0.18 *
            // height = 992 + 0.18 * height.
            enemy.transform.localPosition = new Vector3(1.5f * 90, 1170 - 2 * 90 + 2 + enemy._height * 0.18f);
            Game.Type("wait 0.4");
            Assert.DoesNotContain(enemy, Bomber._enemys);
            Assert.Contains("Score/Text: 100", Game.Shown(Bom + "/UILayer"));
        }

        [Fact]
        public void BlastsAndBulletsHurtThePlayerAndTheGameEndsAtZero()
        {
            OpenBomber();
            // Standing on one's own bomb for 3.2 s costs one HP, taking 3/3 to 2/3.
            Game.Type(PutBomb, "wait 3.2");
            Assert.Equal("2/3", Hp());
            // A bullet cloned from the first shooting enemy's prefab, parented under effLayer and
            // added to _enemyBullets, hits the player within a second.
            BombBullet bullet = Object.Instantiate(Bomber._enemys.OfType<BombShootEnemy>().First().bombBulletPrefab);
            bullet.transform.SetParent(Bomber.effLayer, false);
            bullet.setData(Bomb_Direction.LEFT, 3, 90, 90, 1, 2, 1170);
            Bomber._enemyBullets.Add(bullet);
            Game.Type("wait 1");
            Assert.Equal("1/3", Hp());
            Assert.False(Bomber.isGameOver);
            // A third bomb under the player brings HP to 0/3 and shows the game-over panel with
            // score 0.
            Game.Type(PutBomb, "wait 2.6");
            Assert.Equal("0/3", Hp());
            Assert.Contains("GameOver/Score: 0", Game.Shown(Bom + "/UILayer"));
        }

        [Fact]
        public void MiniGameChallengeIsLockedByRankThenPlaysTodaysGameToItsEndPostsTheScoreAndStartsItAfresh()
        {
            // Hub opens the challenge dialog from the daily panel; Risk starts the day's game from
            // that dialog.
            const string Hub = "click Window/dialog/riChang RiChang.opeMinGame dialog/riskGame", Risk = "click Window/riskGame(Clone) RiskGame.risk";
            Game.Login();
            Game.Type("click Window/ScenceWinowMain/itemScroll/richang", Hub);
            // The default login is below the needed rank and gets only the lock message.
            Assert.Contains("需要食物链达到21段", Game.Shown("Window/messageRect"));

            Game.LoginFrom("games", "veteran");
            Game.Type("click Window/ScenceWinowMain/itemScroll/richang", Hub, "click Window/riskGame(Clone) RiskGame.openShop", "wait 0.5");
            Assert.Contains("1.岩石王</size><color=#31C3FFFF>9800", Game.Shown("Window/riskGame(Clone)/itemParent"));
            // The first argument names the same data set as the LoginFrom call above; the entry
            // name picks which game this challenge opens.
            Game.Answered("games", "tank", Risk, "wait 0.3");
            Assert.True(GameObject.Find(Tank).activeSelf);
            Assert.Equal(4, UserInfoJH.userWupinList["5001"].count);

            // One kill, then 10 damage, ends the tank game; the score is posted, the board gains a
            // second entry with 0, and item 5002 reaches 3.
            Game.Type("click " + Tank + " TankGameCtrl.EnemyKilled", Tanker + "PlayerInfo.hurt 10", "wait 0.5");
            Assert.Contains("成绩已提交", Game.Shown("Window/messageRect"));
            Assert.Contains("2.tester</size><color=#31C3FFFF>0", Game.Shown("Window/riskGame(Clone)/itemParent"));
            Assert.Equal(3, UserInfoJH.userWupinList["5002"].count);
            // GameObject.Find returns only active objects, so the now inactive game object is
            // reached by Transform.Find from its active parent.
            Assert.False(GameObject.Find(Games).transform.Find("shouHuGame").gameObject.activeSelf);

            // A second challenge into the tank game must start fresh: playing state, score 0 and
            // the game-over panel hidden.
            Game.Answered("games", "tank", Risk, "wait 0.3");
            Assert.Equal(GameStates.Playing, TankGameCtrl.instance.gameStates);
            Assert.Contains("Score/Text: 0", Game.Shown(Tank + "/UILayer"));
            Assert.Contains("GameOver: not shown", Game.Shown(Tank + "/UILayer/GameOver"));

            Game.Answered("games", "bomber", Risk, "wait 0.3");
            Assert.True(GameObject.Find(Bom).activeSelf);
            // Hurting the bomber player by 3 ends that game too and deactivates its object.
            Game.Type("click " + Bom + "/gameLayer/player BombPlayerCtrl.isDeadByHurt 3", "wait 0.5");
            Assert.False(GameObject.Find(Games).transform.Find("bomGame").gameObject.activeSelf);
        }

        /// <summary>
        /// Reads the first Text under the player's HP slider, whose value has the form
        /// "current/max", as the asserts above expect.
        /// </summary>
        static string Hp() { return Bomber.player.slider.GetComponentInChildren<UnityEngine.UI.Text>().text; }
    }
}
