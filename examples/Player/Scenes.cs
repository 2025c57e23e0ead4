// The game's scenes and the prefabs that carry scripts, as the Unity project holds them: which script sits on which object.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds only static setup. Register is the single entry point. It records the loading and main
/// scene builders with Engine, along with the prefab hooks keyed by resource path. The other
/// methods are helpers it calls. The *Scene methods run inside the main builder and look up objects
/// it has already made, and the *Prefabs methods each register one area's hooks.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Each scene body is a lambda passed to Engine.RegisterScene under a name. Program loads the
    /// scene named "loading" first. Each prefab hook is a lambda passed to Engine.RegisterPrefab
    /// under a path, and receives the GameObject it dresses.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene("loading", () =>
        {
            // The loading scene is one root object carrying VersionUpdate.
            Engine.CreateSceneObject("loading").AddComponent<VersionUpdate>();
        });
        Engine.RegisterScene("main", () =>
        {
            // Window is the main scene's root and carries the two managers. The *Scene helpers
            // receive it as window and reach its children by path, such as "NamalTools/Tools" or
            // "PkEvent".
            GameObject window = Engine.CreateSceneObject("Window");
            window.AddComponent<UIUtilManager>();
            window.AddComponent<AssetManager>();
            // ModesScene finds this object by the path "newPlayerGuide" and sets its shiWuLianGo,
            // so the name must stay as it is.
            Engine.CreateSceneObject("newPlayerGuide", window.transform).AddComponent<NewPlayerGuide>();
            // Most panels are children of dialog. A typed path such as Window/dialog/getMsg in
            // Program's Find goes through it.
            GameObject dialog = Engine.CreateSceneObject("dialog", window.transform);
            Engine.CreateSceneObject("getMsg", dialog.transform).AddComponent<HttpGetMsg>();
            GameObject shops = Engine.CreateSceneObject("shops", dialog.transform);
            // The panel is made inactive before its script is added. While inactive, Program's
            // Shown refuses clicks on anything under it, and Texts prints "not shown" for it.
            shops.SetActive(false);
            shops.AddComponent<ShopManager>();
            GameObject smi = Engine.CreateSceneObject("SMI", shops.transform);
            smi.AddComponent<ShopMonsterInfo>();
            // Slots must run before SkillTip. SkillTip adds PKCanMoInfoDown to the first 10
            // children of sksParent, which are the sksParent0..sksParent9 objects that Slots makes
            // here.
            Slots(smi.transform, "sksParent", 10);
            SkillTip(smi.transform.Find("sksParent"), 10);
            // zhuzao gets its 10 imageGroup slots here but no script. ItemsScene later finds
            // dialog/zhuzao, deactivates it and adds ZhuZao, so ItemsScene must run after this
            // line.
            Slots(Engine.CreateSceneObject("zhuzao", dialog.transform).transform, "imageGroup", 10);
            GameObject chat = Engine.CreateSceneObject("Chat", window.transform);
            chat.SetActive(false);
            ChatGetMessage channels = chat.AddComponent<ChatGetMessage>();
            // For i from 0 to 4, a Button goes on the child at btns/i under Chat and is appended
            // to channels.btns. The list order therefore follows the child names 0..4.
            for (int i = 0; i < 5; i++) channels.btns.Add(chat.transform.Find("btns/" + i).gameObject.AddComponent<Button>());
            GameObject card = Engine.CreateSceneObject("SUI", window.transform);
            card.SetActive(false);
            // The Text is added on chengHao/chengHaoTxt under the card, and the same component is
            // stored as SeeUserInfo's chengHaoTxt.
            card.AddComponent<SeeUserInfo>().chengHaoTxt = card.transform.Find("chengHao/chengHaoTxt").gameObject.AddComponent<Text>();
            GameObject firents = Engine.CreateSceneObject("firents", window.transform);
            firents.SetActive(false);
            firents.AddComponent<FirendsControls>();
            // AddFriend sits on bg/selectFirendWindow under firents, not on firents itself.
            // SocialScene later adds a close button directly under firents.
            firents.transform.Find("bg/selectFirendWindow").gameObject.AddComponent<AddFriend>();
            GameObject talk = Engine.CreateSceneObject("TK", window.transform);
            talk.SetActive(false);
            Talk box = talk.AddComponent<Talk>();
            // The two TalkModel objects are children of TK and are assigned to the left and right
            // slots of the same Talk.
            box.leftModel = Engine.CreateSceneObject("leftModel", talk.transform).AddComponent<TalkModel>();
            box.rightModel = Engine.CreateSceneObject("rightModel", talk.transform).AddComponent<TalkModel>();
            // The main screen starts inactive. It is passed as main to each *Scene helper, which
            // finds children such as itemScroll/... and LeftPanel under it.
            GameObject main = Engine.CreateSceneObject("ScenceWinowMain", window.transform);
            main.SetActive(false);
            main.AddComponent<InitScenceWindowMain>();
            Engine.CreateSceneObject("scrollDialog", main.transform).AddComponent<ScrollDialog>();
            // InitJhData is added to Window after all the panels above it exist in the hierarchy.
            window.AddComponent<InitJhData>();
            GameObject games = Engine.CreateSceneObject("otherGameManager", window.transform);
            games.AddComponent<OtherGameManager>();
            GameObject tank = Engine.CreateSceneObject("shouHuGame", games.transform);
            tank.SetActive(false);
            tank.AddComponent<TankGameCtrl>();
            Transform map = Engine.CreateSceneObject("mapLayer", tank.transform).transform;
            GameObject tanker = Engine.CreateSceneObject("player", map);
            // The tank player is tagged with TankConstDefine.playerTag and given a Rigidbody2D
            // with a drag of 3.
            tanker.tag = TankConstDefine.playerTag;
            tanker.AddComponent<Rigidbody2D>().drag = 3f;
            tanker.AddComponent<PlayerInfo>();
            tanker.AddComponent<PlayerMove>();
            tanker.AddComponent<PlayerAttack>();
            // Each PropType value gets a holder named after the value under mapLayer, with a child
            // "prop" whose Prop has pType set to that value. The path is mapLayer/<value>/prop.
            foreach (PropType t in System.Enum.GetValues(typeof(PropType)))
                Engine.CreateSceneObject("prop", Engine.CreateSceneObject(t.ToString(), map).transform).AddComponent<Prop>().pType = t;
            // This UILayer is where GamesScene later looks up otherGameManager/shouHuGame/UILayer
            // to add AttackButton.
            Engine.CreateSceneObject("joyStick", Engine.CreateSceneObject("UILayer", tank.transform).transform).AddComponent<Eat_JoyStick>();
            GameObject bom = Engine.CreateSceneObject("bomGame", games.transform);
            bom.SetActive(false);
            bom.AddComponent<BombGameCtrl>();
            // bomGame gets only gameLayer/player here. GamesScene adds a UILayer with a joystick
            // under it afterwards.
            Engine.CreateSceneObject("player", Engine.CreateSceneObject("gameLayer", bom.transform).transform).AddComponent<BombPlayerCtrl>();
            GameObject adventure = Engine.CreateSceneObject("Adventure", window.transform);
            adventure.SetActive(false);
            // The maps object is created under Window, not under Adventure, so it is a sibling of
            // the panel rather than its child. ModesScene reads adventure.maps, deactivates it and
            // adds MapControl to it.
            adventure.AddComponent<Adventure>().maps = Engine.CreateSceneObject("maps", window.transform);
            Engine.CreateSceneObject("levelDifficulty", adventure.transform).AddComponent<LevelDifficulty>();
            GameObject pk = Engine.CreateSceneObject("PkEvent", window.transform);
            pk.AddComponent<PKControl>();
            Engine.CreateSceneObject("MC", pk.transform).AddComponent<MoveControl>();
            GameObject monsters = Engine.CreateSceneObject("Monsters", dialog.transform);
            monsters.SetActive(false);
            Transform monsterBg = Engine.CreateSceneObject("bg", monsters.transform).transform;
            // The full path is Monsters/bg/MonsterOption/monsterSelect. MonstersScene finds
            // MonsterSelect by exactly this path.
            MonsterSelect monsterSelect = Engine.CreateSceneObject("monsterSelect", Engine.CreateSceneObject("MonsterOption", monsterBg).transform).AddComponent<MonsterSelect>();
            GameObject recolour = Engine.CreateSceneObject("bianSe", monsterSelect.transform.parent);
            // bianSe sits beside monsterSelect, under MonsterOption. Its listener passes bianSe's
            // own transform to OpenBianSe, and Program's plain click invokes that listener through
            // onClick.
            recolour.AddComponent<Button>().onClick.AddPersistentListener(() => monsterSelect.OpenBianSe(recolour.transform));
            GameObject bag = Engine.CreateSceneObject("rightZhuangBei", monsterBg);
            bag.SetActive(false);
            bag.AddComponent<WupinSelect>();
            Transform bagCells = Engine.CreateSceneObject("wupinParent", bag.transform).transform;
            // wupinParent gets 12 unscripted children named "0" through "11".
            for (int i = 0; i < 12; i++) Engine.CreateSceneObject(i.ToString(), bagCells);
            GameObject create = Engine.CreateSceneObject("createMoester", dialog.transform);
            create.SetActive(false);
            CreateMoester creator = create.AddComponent<CreateMoester>();
            // txtCount is a new array of 7 elements that are all null. Nothing here fills it.
            creator.txtCount = new Text[7];
            Image cellTip = Engine.CreateSceneObject("cellTip", create.transform).AddComponent<Image>();
            cellTip.gameObject.SetActive(false);
            // Seven cells, sourceImgs0..sourceImgs6, each carry an Image and a CreateItemDown with
            // its own index. All seven share the single cellTip panel, which starts hidden, and
            // its titleImg and txt children.
            for (int i = 0; i < 7; i++)
            {
                creator.sourceImgs[i] = Engine.CreateSceneObject("sourceImgs" + i, create.transform).AddComponent<Image>();
                CreateItemDown cell = creator.sourceImgs[i].gameObject.AddComponent<CreateItemDown>();
                cell.index = i;
                cell.dialog = cellTip;
                cell.titleImg = cellTip.transform.Find("titleImg").GetComponent<Image>();
                cell.txt = cellTip.transform.Find("txt").GetComponent<Text>();
            }
            // createMoResult starts inactive under createMoester and carries CreateMoResult.
            GameObject oldResult = Engine.CreateSceneObject("createMoResult", create.transform);
            oldResult.SetActive(false);
            oldResult.AddComponent<CreateMoResult>();
            // rongHe is left active, but it sits under createMoester, which is inactive. It is
            // therefore not active in the hierarchy until createMoester is shown. It is also
            // stored as the creator's rongHePanel.
            GameObject fusion = Engine.CreateSceneObject("rongHe", create.transform);
            fusion.AddComponent<FanZhi>();
            creator.rongHePanel = fusion;
            // canMonsterInfo/sksParent gets 10 children named "0".."9", each with one child named
            // "0". CanMonsterInfo is added only after these children exist.
            Transform infoSkills = Engine.CreateSceneObject("sksParent", Engine.CreateSceneObject("canMonsterInfo", window.transform).transform).transform;
            for (int i = 0; i < 10; i++) Engine.CreateSceneObject("0", Engine.CreateSceneObject(i.ToString(), infoSkills).transform);
            infoSkills.parent.gameObject.AddComponent<CanMonsterInfo>();
            GameObject talents = Engine.CreateSceneObject("TalentSystem", dialog.transform);
            talents.SetActive(false);
            TalentSystem talentSystem = talents.AddComponent<TalentSystem>();
            // itemParent is the transform found at bg/Viewport/Talent_Btn under TalentSystem, and
            // the talent rows are made under it.
            talentSystem.itemParent = talents.transform.Find("bg/Viewport/Talent_Btn");
            // Each group of three entries describes one row: the object's name, the itemFd value
            // and the itemName value.
            string[] talentRows = { "GongJi", "gongji", "攻击", "ShengMing", "shengming", "生命" };
            // The step of 3 yields two rows. When i is 0 the row is GongJi with itemFd "gongji",
            // and when i is 3 the row is ShengMing with itemFd "shengming".
            for (int i = 0; i < talentRows.Length; i += 3)
            {
                ItemModel row = Engine.CreateSceneObject(talentRows[i], talentSystem.itemParent).AddComponent<ItemModel>();
                row.itemFd = talentRows[i + 1];
                row.itemName = talentRows[i + 2];
            }
            // NamalTools/Tools holds the toolbar buttons. EventsScene, ItemsScene, ModesScene and
            // SocialScene look it up by this path.
            Transform tools = Engine.CreateSceneObject("Tools", Engine.CreateSceneObject("NamalTools", window.transform).transform).transform;
            // The Monster button passes the whole inactive Monsters panel to initMonsterGB.
            Engine.CreateSceneObject("Monster", tools).AddComponent<Button>().onClick.AddPersistentListener(() => monsterSelect.initMonsterGB(monsters));
            // buluo instantiates the "dialog/buluo" prefab, whose hook SocialPrefabs registers.
            // The clone's parent is whatever UIUtilManager currently holds, which StartScene sets
            // to Window.
            main.transform.Find("itemScroll/buluo").gameObject.AddComponent<Button>().onClick.AddPersistentListener(() => AppGlobal.UM.instenceGm("dialog/buluo"));
            main.transform.Find("itemScroll/createMonster").gameObject.AddComponent<Button>().onClick.AddPersistentListener(() => AppGlobal.UM.showGmScritp.showGM(create));
            // The order matters because later parts read what earlier ones make. ItemsScene needs
            // zhuzao, Monsters and createMoester, and it adds OpenTools on NamalTools/Tools.
            // ModesScene then calls GetComponent<OpenTools>() on that object and would get null if
            // it ran before ItemsScene.
            StartScene(window, dialog, main);
            EventsScene(window, dialog, main);
            ItemsScene(window, dialog, main);
            ModesScene(window, dialog, main);
            MonstersScene(window, dialog, main);
            SocialScene(window, dialog, main);
            GamesScene(window, dialog, main);
        });
        // Each *Prefabs method registers the hooks for one area. The hooks below it cover prefabs
        // outside those areas.
        EventsPrefabs();
        ItemsPrefabs();
        ModesPrefabs();
        MonstersPrefabs();
        SocialPrefabs();
        GamesPrefabs();
        Engine.RegisterPrefab("dialog/blck", blck =>
        {
            // The four objects slot0..slot3 under BlStore's ckParent each get a blckItem.
            Transform slots = blck.AddComponent<BlStore>().ckParent;
            for (int i = 0; i < 4; i++) slots.Find("slot" + i).gameObject.AddComponent<blckItem>();
        });
        Engine.RegisterPrefab("dialog/buluoboss", boss =>
        {
            Transform ranking = boss.AddComponent<TribalPeriphery>().itemParent;
            // The children pai0..pai2 under TribalPeriphery's itemParent each get a Text.
            for (int i = 0; i < 3; i++) ranking.Find("pai" + i).gameObject.AddComponent<Text>();
        });
        Engine.RegisterPrefab("dialog/banpaiFight", war => war.AddComponent<FightOfFaction>());
        Engine.RegisterPrefab("dialog/kuaFuZhan", board =>
        {
            // The five itemParent slots exist before KuaFuZhan is added to the board.
            Slots(board.transform, "itemParent", 5);
            board.AddComponent<KuaFuZhan>();
        });
        // The slider on BianSe has its maximum set to 360.
        Engine.RegisterPrefab("dialog/BianSe", prefab => prefab.AddComponent<BianSe>().bianSeSlider.maxValue = 360);
        Engine.RegisterPrefab("dialog/huishou", prefab => prefab.AddComponent<HuiShou>());
        Engine.RegisterPrefab("dialog/jiaoPei", prefab => prefab.AddComponent<JiaoPei>());
        Engine.RegisterPrefab("dialog/MoGongLv", prefab => prefab.AddComponent<MonGongLve>());
        Engine.RegisterPrefab("dialog/login", login =>
        {
            login.AddComponent<LoginInit>();
            Login form = login.AddComponent<Login>();
            // loginGm is set to the prefab root itself.
            form.loginGm = login;
            // The objects that uname, pwd and loginUiGm point to just after Login is added are
            // destroyed. The next three lines then repoint those fields at the loginUi child and
            // its uname and pwd children, which get InputFields that Program's type command can
            // fill.
            foreach (GameObject blank in new[] { form.uname.gameObject, form.pwd.gameObject, form.loginUiGm }) Object.DestroyImmediate(blank);
            form.loginUiGm = login.transform.Find("loginUi").gameObject;
            form.uname = form.loginUiGm.transform.Find("uname").gameObject.AddComponent<InputField>();
            form.pwd = form.loginUiGm.transform.Find("pwd").gameObject.AddComponent<InputField>();
            // Register sits on the register child. It points loginGm at the login root and RegGm
            // at its own object.
            Register register = login.transform.Find("register").gameObject.AddComponent<Register>();
            register.loginGm = login;
            register.RegGm = register.gameObject;
        });
        // sumZhangJie is set to 1 on the chooser. This is the prefab that StartScene's tanSuo
        // button instantiates.
        Engine.RegisterPrefab("ExploreChooseUI", ui => ui.AddComponent<ExploreChooseUI>().sumZhangJie = 1);
        Engine.RegisterPrefab("dialog/ExploreScence", explore =>
        {
            // UIMZGPropCtrl is found at UILayer/UIPropCtrl. Its propLine is propMask/PropLine, and
            // its grid is the "gird" child of that line, with the name used as it stands.
            UIMZGPropCtrl bar = explore.transform.Find("UILayer/UIPropCtrl").gameObject.AddComponent<UIMZGPropCtrl>();
            bar.propLine = bar.transform.Find("propMask/PropLine");
            bar.grid = bar.propLine.Find("gird");
            // Twenty cells get a PropItem, at paths item0/PropItem through item19/PropItem under
            // the grid.
            for (int i = 0; i < 20; i++) bar.grid.Find("item" + i + "/PropItem").gameObject.AddComponent<PropItem>();
        });
        Engine.RegisterPrefab("tile/Cans", cans =>
        {
            LockBoxEvent jar = cans.AddComponent<LockBoxEvent>();
            // The jar is marked as cans, as an obstacle and as a stay trigger. _keyCount is the
            // string "0", not a number.
            jar.isCans = jar.isObstacle = jar.stayTrigger = true;
            jar._keyCount = "0";
        });
        Engine.RegisterPrefab("dialog/mainTask", task => task.AddComponent<MainTask>());
        Engine.RegisterPrefab("dialog/firstAnim", anim => anim.AddComponent<MZG_FirstAnim>());
        Engine.RegisterPrefab("dialog/FriendInvitation", invite => invite.AddComponent<FriendInvitation>().boxParent.GetChild(4));
        Engine.RegisterPrefab("dialog/HuoDongPanel", panel =>
        {
            HuoDongCtrl welfare = panel.AddComponent<HuoDongCtrl>();
            welfare.hd_DuiHuanItem.transform.Find("DemandObject").GetChild(3);
            // the tabs' panels stand under rightMask, which hides them all before a tab shows its own
            foreach (System.Reflection.FieldInfo right in typeof(HuoDongCtrl).GetFields())
            {
                // GetFields() with no flags returns the public fields. Only those of type
                // Transform are handled, and leftParent and rightMask are skipped. rightMask must
                // stay intact because it becomes the parent of the new objects.
                if (right.FieldType != typeof(Transform) || right.Name == "leftParent" || right.Name == "rightMask") continue;
                // The object the field pointed to is destroyed. A new empty object named after the
                // field is made under rightMask, and the field is set to it. A field named X thus
                // ends up at rightMask/X.
                Object.DestroyImmediate(((Transform)right.GetValue(welfare)).gameObject);
                right.SetValue(welfare, Engine.CreateSceneObject(right.Name, welfare.rightMask).transform);
            }
            // CreateMonster is made under rightMask beside the replaced tab panels, with no
            // script.
            Engine.CreateSceneObject("CreateMonster", welfare.rightMask);
        });
        Engine.RegisterPrefab("dialog/FestivalExchange", fes => fes.AddComponent<FestivalExchange>().fesExchangeItem.transform.Find("DemandObject").GetChild(3));
    }

    /// <summary>The main scene's panels for the start: login, settings and the main screen's own panels.</summary>
    static void StartScene(GameObject window, GameObject dialog, GameObject main)
    {
        // setParent(window.transform) makes Window the default parent for UIUtilManager's clones.
        // EventsScene's Opener restores this after each use.
        window.AddComponent<JHAndroidCallBack>();
        window.GetComponent<UIUtilManager>().setParent(window.transform);
        GameObject settings = Engine.CreateSceneObject("settings", dialog.transform);
        // The settings panel's JhSetting gets an InputField on its cdInputTxt child.
        settings.AddComponent<JhSetting>().cdInputTxt = Engine.CreateSceneObject("cdInputTxt", settings.transform).AddComponent<InputField>();
        Engine.CreateSceneObject("sheZhi", main.transform).AddComponent<Button>().onClick.AddPersistentListener(() => AppGlobal.UM.showGmScritp.showGM(settings));
        // tanSuo instantiates ExploreChooseUI, whose hook is registered in Register.
        main.transform.Find("itemScroll/tanSuo").gameObject.AddComponent<Button>().onClick.AddPersistentListener(() => AppGlobal.UM.instenceGm("ExploreChooseUI"));
        // shareEvent is a root object, not a child of Window. It reaches the manager through the
        // UM field set here.
        Engine.CreateSceneObject("shareEvent").AddComponent<CloseGameObject>().UM = window.GetComponent<UIUtilManager>();
    }

    /// <summary>The main scene's panels for events, sign-ins, welfare and the daily hub.</summary>
    static void EventsScene(GameObject window, GameObject dialog, GameObject main)
    {
        GameObject riChang = Engine.CreateSceneObject("riChang", dialog.transform);
        riChang.SetActive(false);
        RiChang hub = riChang.AddComponent<RiChang>();
        // NoReachPanel is a new array of 11 elements that are all null.
        hub.NoReachPanel = new GameObject[11];
        main.transform.Find("itemScroll/richang").gameObject.AddComponent<Button>().onClick.AddPersistentListener(() => AppGlobal.UM.showGmScritp.showGM(riChang));
        // fuLi is made under main's LeftPanel. Its dialog is the dialog panel, and its CZJM is
        // dialog's chongzhi child. The button opens showFuliPanel with index 0.
        ShowFuli fuLi = Engine.CreateSceneObject("fuLi", main.transform.Find("LeftPanel")).AddComponent<ShowFuli>();
        fuLi.dialog = dialog.transform;
        fuLi.CZJM = dialog.transform.Find("chongzhi").gameObject;
        fuLi.gameObject.AddComponent<Button>().onClick.AddPersistentListener(() => fuLi.showFuliPanel(0));
        GameObject chengJiu = Engine.CreateSceneObject("chengJiu", dialog.transform);
        chengJiu.SetActive(false);
        chengJiu.AddComponent<ChengJiu>();
        // This chengJiu is a button under main/LeftPanel, separate from the dialog/chengJiu panel
        // of the same name. The two are told apart by their parents in a typed path.
        Engine.CreateSceneObject("chengJiu", main.transform.Find("LeftPanel")).AddComponent<Button>().onClick.AddPersistentListener(() => AppGlobal.UM.showGmScritp.showGM(chengJiu));
        GameObject huoYue = Engine.CreateSceneObject("huoyue", dialog.transform);
        huoYue.SetActive(false);
        // rewardNum is the Text added at bg/rewardTips/rewardNum under huoyue.
        huoYue.AddComponent<HuoYue>().rewardNum = huoYue.transform.Find("bg/rewardTips/rewardNum").gameObject.AddComponent<Text>();
        // The guaJi prefab is cloned under huoyue itself, while mainTask is cloned under dialog.
        Opener(huoYue.transform.Find("bg/guaJiTips"), huoYue.transform, "dialog/guaJi");
        Opener(huoYue.transform.Find("bg/main"), dialog.transform, "dialog/mainTask");
        Transform tools = window.transform.Find("NamalTools/Tools");
        // The toolbar button shares the name huoyue with the dialog panel. Program's Find tells
        // them apart by parent path.
        Engine.CreateSceneObject("huoyue", tools).AddComponent<Button>().onClick.AddPersistentListener(() => AppGlobal.UM.showGmScritp.showGM(huoYue));
        Engine.CreateSceneObject("loding", window.transform).AddComponent<LodingUtil>();
        Engine.CreateSceneObject("side", dialog.transform).AddComponent<AnimationPlayer>();
        Opener(main.transform.Find("shouChong"), dialog.transform, "dialog/shouChong");
        // Each of the four names becomes a button under main that opens the prefab at "dialog/"
        // plus the name. For example, "advice" opens "dialog/advice", whose hook EventsPrefabs
        // registers.
        foreach (string panel in new[] { "chenHao", "JiJinPanel", "advice", "sendHongBao" }) Opener(Engine.CreateSceneObject(panel, main.transform).transform, dialog.transform, "dialog/" + panel);

        // a button that opens a prefab under a panel, then leaves the clones' parent at Window as the scene starts it
        void Opener(Transform button, Transform parent, string prefab)
        {
            // setParent must come before instenceGm, because the clone takes the parent held at
            // that moment. Resetting afterwards keeps instenceGm calls elsewhere, such as
            // tanSuo's, cloning under Window. If instenceGm throws, the third call is skipped and
            // the parent stays at the panel.
            button.gameObject.AddComponent<Button>().onClick.AddPersistentListener(() =>
            {
                AppGlobal.UM.setParent(parent);
                AppGlobal.UM.instenceGm(prefab);
                AppGlobal.UM.setParent(window.transform);
            });
        }
    }

    /// <summary>The prefabs for events, sign-ins, welfare and the daily hub.</summary>
    static void EventsPrefabs()
    {
        // The SignSystem prefab's rows are rebuilt to 7.
        Engine.RegisterPrefab("dialog/SignSystem", sign => Rows(sign.AddComponent<SignSystem>().signItemLists, 7));
        Engine.RegisterPrefab("dialog/KaiFuSignSystem", sign =>
        {
            KaiFuSignSys days = sign.AddComponent<KaiFuSignSys>();
            Rows(days.signItemLists, 10);
            // Sign entries from index 10 on are destroyed, and the array is cut to 10. For
            // example, with 15 entries, indexes 10..14 go away. If there are fewer than 10
            // entries, the loop does nothing and Array.Resize pads the array with nulls.
            for (int i = 10; i < days.signs.Length; i++) Object.DestroyImmediate(days.signs[i].gameObject);
            System.Array.Resize(ref days.signs, 10);
        });
        // The skill tip is built for the first 10 children of yanLongShow/monsterInofo/sks under
        // ShouChongGm.
        Engine.RegisterPrefab("dialog/shouChong", gift => SkillTip(gift.AddComponent<ShouChongGm>().transform.Find("yanLongShow/monsterInofo/sks"), 10));
        Engine.RegisterPrefab("dialog/guaJi", guaJi => guaJi.AddComponent<MZG_GuaJi>());
        Engine.RegisterPrefab("dialog/chenHao", titles => titles.AddComponent<UserChenHao>());
        Engine.RegisterPrefab("dialog/JiJinPanel", card => card.AddComponent<JiJinPanel>());
        Engine.RegisterPrefab("dialog/advice", advice => advice.AddComponent<AdvicePanel>());
        Engine.RegisterPrefab("dialog/sendHongBao", hongBao => hongBao.AddComponent<SendHongBao>());
        Engine.RegisterPrefab("dialog/hongBao", hongBao => hongBao.AddComponent<HongBaoJh>());

        // a sign-in prefab's day rows, as many as the days that the code counts, shown
        void Rows(System.Collections.Generic.List<SignItem> rows, int count)
        {
            // The parent is read from the first row before the rows are destroyed, so the list
            // must not be empty. An empty list fails at rows[0].
            Transform prefab = rows[0].transform.parent;
            foreach (SignItem blank in rows) Object.DestroyImmediate(blank.gameObject);
            rows.Clear();
            // The refilled list holds signItem0..signItem(count-1), found under that parent. With
            // a count of 7, that is signItem0..signItem6.
            for (int i = 0; i < count; i++) rows.Add(prefab.Find("signItem" + i).gameObject.AddComponent<SignItem>());
        }
    }

    /// <summary>The main scene's panels for items, shops, forge and warehouse.</summary>
    static void ItemsScene(GameObject window, GameObject dialog, GameObject main)
    {
        Transform tools = window.transform.Find("NamalTools/Tools");
        // zhuzao already exists because the main builder made it with its imageGroup slots. Here
        // it is deactivated and given its script.
        GameObject zhuzao = dialog.transform.Find("zhuzao").gameObject;
        zhuzao.SetActive(false);
        ZhuZao forge = zhuzao.AddComponent<ZhuZao>();
        // Both arrays are new and all null: 5 entries for addZBButtons and 2 for addJYButtons.
        forge.addZBButtons = new Image[5];
        forge.addJYButtons = new Image[2];
        // OpenTools goes on the Tools object itself. ModesScene later fetches it from there to set
        // paihangGm.
        OpenTools openTools = tools.gameObject.AddComponent<OpenTools>();
        openTools.zhuZhaoGm = zhuzao;
        main.transform.Find("itemScroll/zuzao").gameObject.AddComponent<Button>().onClick.AddPersistentListener(() => openTools.openZhuZao());
        GameObject kaoGu = Engine.CreateSceneObject("kaoGu", dialog.transform);
        kaoGu.SetActive(false);
        KaoGu dig = kaoGu.AddComponent<KaoGu>();
        dig.muImgs = new Image[9];
        Engine.CreateSceneObject("bao", kaoGu.transform).AddComponent<Bao>();
        GameObject backpacks = Engine.CreateSceneObject("backpacks", dialog.transform);
        backpacks.SetActive(false);
        Backpacks bag = backpacks.AddComponent<Backpacks>();
        // Backpacks keeps references to the createMoester and Monsters panels made in the main
        // builder and to the kaoGu panel made just above.
        bag.createMoester = dialog.transform.Find("createMoester").gameObject;
        bag.monsterDG = dialog.transform.Find("Monsters").gameObject;
        bag.daomuGM = kaoGu;
        Engine.CreateSceneObject("beiBao", tools).AddComponent<Button>().onClick.AddPersistentListener(() => AppGlobal.UM.showGmScritp.showGM(backpacks));
        GameObject storeHouse = Engine.CreateSceneObject("storeHouse", dialog.transform);
        storeHouse.SetActive(false);
        StoreHouse store = storeHouse.AddComponent<StoreHouse>();
        // btnTrs has 2 entries and cangKuBtImages has 5, all null.
        store.btnTrs = new Transform[2];
        store.cangKuBtImages = new Image[5];
        Engine.CreateSceneObject("cangKu", tools).AddComponent<Button>().onClick.AddPersistentListener(() => AppGlobal.UM.showGmScritp.showGM(storeHouse));
        ShopManager shops = dialog.transform.Find("shops").GetComponent<ShopManager>();
        // jiaoyi calls showShop with false on the ShopManager that the main builder put on
        // dialog/shops.
        Engine.CreateSceneObject("jiaoyi", tools).AddComponent<Button>().onClick.AddPersistentListener(() => shops.showShop(false));
        GameObject pumpingCard = Engine.CreateSceneObject("pumpingCard", dialog.transform);
        pumpingCard.SetActive(false);
        PumpingCard draw = pumpingCard.AddComponent<PumpingCard>();
        // cards has 5 entries and shiwulian has 2, all null.
        draw.cards = new Transform[5];
        draw.shiwulian = new Image[2];
        main.transform.Find("cardLiBao").gameObject.AddComponent<Button>().onClick.AddPersistentListener(() => AppGlobal.UM.showGmScritp.showGM(pumpingCard));
        // zbTuJian instantiates handbookZb, whose hook ItemsPrefabs registers.
        main.transform.Find("RightPanel/zbTuJian").gameObject.AddComponent<Button>().onClick.AddPersistentListener(() => AppGlobal.UM.instenceGm("dialog/handbookZb"));
    }

    /// <summary>The prefabs for items, shops, forge and warehouse.</summary>
    static void ItemsPrefabs()
    {
        Engine.RegisterPrefab("dialog/zhuangBeiXiLian", prefab => prefab.AddComponent<XiLian>());
        Engine.RegisterPrefab("dialog/handbookZb", prefab => prefab.AddComponent<EquipsHandBook>());
        Engine.RegisterPrefab("dialog/jiFenShop", prefab => prefab.AddComponent<JiFenShop>());
        Engine.RegisterPrefab("dialog/ScanJiangLi", prefab => prefab.AddComponent<ScanJiangLi>());
        Engine.RegisterPrefab("dialog/chushouDG", prefab => prefab.AddComponent<ShopChuShouMon>());
    }

    /// <summary>The main scene's panels for fight modes.</summary>
    static void ModesScene(GameObject window, GameObject dialog, GameObject main)
    {
        PKControl fight = window.transform.Find("PkEvent").GetComponent<PKControl>();
        // pkView is a child of PkEvent, and skipGm and gongLvBt are children of pkView. Their
        // listeners are PKControl's own tiaoGuo and openGongLv methods.
        fight.pkView = Engine.CreateSceneObject("pkView", fight.transform);
        fight.skipGm = Engine.CreateSceneObject("skipGm", fight.pkView.transform);
        fight.skipGm.AddComponent<Button>().onClick.AddPersistentListener(fight.tiaoGuo);
        fight.gongLvBt = Engine.CreateSceneObject("gongLvBt", fight.pkView.transform);
        fight.gongLvBt.AddComponent<Button>().onClick.AddPersistentListener(fight.openGongLv);
        GameObject arena = Engine.CreateSceneObject("jingjichang", dialog.transform);
        arena.SetActive(false);
        // The five tiaoZhanParent slots each get a JinjiModel before JinJiChang is added to the
        // arena.
        Slots(arena.transform, "tiaoZhanParent", 5);
        foreach (Transform rival in arena.transform.Find("tiaoZhanParent")) rival.gameObject.AddComponent<JinjiModel>();
        JinJiChang jinJiChang = arena.AddComponent<JinJiChang>();
        // The arena button passes the arena object itself to jingJiClick.
        main.transform.Find("itemScroll/jingjichang").gameObject.AddComponent<Button>().onClick.AddPersistentListener(() => jinJiChang.jingJiClick(arena));
        GameObject foodChain = Engine.CreateSceneObject("shiWuLian", dialog.transform);
        foodChain.SetActive(false);
        // getFameList is a new array of 3 Buttons, all null.
        foodChain.AddComponent<ShiWuLian>().getFameList = new Button[3];
        // The guide made in the main builder is pointed at this panel.
        window.transform.Find("newPlayerGuide").GetComponent<NewPlayerGuide>().shiWuLianGo = foodChain;
        main.transform.Find("itemScroll/shiwulian").gameObject.AddComponent<Button>().onClick.AddPersistentListener(() => AppGlobal.UM.showGmScritp.showGM(foodChain));
        GameObject board = Engine.CreateSceneObject("paihangbang", dialog.transform);
        board.SetActive(false);
        board.AddComponent<PaiHangBang>().firstLeftBts = new Button[4];
        // This reads the OpenTools that ItemsScene added. It is the reason ModesScene runs after
        // ItemsScene.
        window.transform.Find("NamalTools/Tools").GetComponent<OpenTools>().paihangGm = board;
        GameObject tower = Engine.CreateSceneObject("qianCengTa", dialog.transform);
        tower.SetActive(false);
        tower.AddComponent<QianChengTa>();
        GameObject territory = Engine.CreateSceneObject("lingDi", dialog.transform);
        territory.SetActive(false);
        // lingDi gets six parentTf rows. Each row then receives a shiwulian child with a Text and
        // bg, icon and nickName children, where nickName also has a Text. LingDi is added only
        // after all of this exists.
        Slots(territory.transform, "parentTf", 6);
        foreach (Transform row in territory.transform.Find("parentTf"))
        {
            GameObject owner = Engine.CreateSceneObject("shiwulian", row);
            owner.AddComponent<Text>();
            Engine.CreateSceneObject("bg", owner.transform);
            Engine.CreateSceneObject("icon", owner.transform);
            Engine.CreateSceneObject("nickName", owner.transform).AddComponent<Text>();
        }
        territory.AddComponent<LingDi>();
        GameObject boss = Engine.CreateSceneObject("ranShao", dialog.transform);
        boss.SetActive(false);
        // The ten itemParent slots under ranShao each get a Text before RanShaoJunTuan is added.
        Slots(boss.transform, "itemParent", 10);
        foreach (Transform row in boss.transform.Find("itemParent")) row.gameObject.AddComponent<Text>();
        boss.AddComponent<RanShaoJunTuan>();
        // JL is made under PkEvent, not under dialog, and starts inactive.
        GameObject rewards = Engine.CreateSceneObject("JL", window.transform.Find("PkEvent"));
        rewards.SetActive(false);
        rewards.AddComponent<JiangLi>();
        GameObject ranked = Engine.CreateSceneObject("paiWei", dialog.transform);
        ranked.SetActive(false);
        // showVectoryImg is a new array of 2 Images, both null.
        ranked.AddComponent<PaiWei>().showVectoryImg = new Image[2];
        Adventure adventure = window.transform.Find("Adventure").GetComponent<Adventure>();
        // One chapter is made per entry of Adventure.MAPS. For example, with three entries the
        // chapters are lv0, lv1 and lv2 under Adventure, each inactive with an inactive gm child.
        // levelList and mapEffects get the same count.
        Transform[] chapters = new Transform[Adventure.MAPS.Length];
        adventure.levelList = new System.Collections.Generic.List<GameObject>();
        adventure.mapEffects = new GameObject[chapters.Length];
        for (int i = 0; i < chapters.Length; i++)
        {
            chapters[i] = Engine.CreateSceneObject("lv" + i, adventure.transform).transform;
            chapters[i].gameObject.SetActive(false);
            Engine.CreateSceneObject("gm", chapters[i]).SetActive(false);
            adventure.levelList.Add(chapters[i].gameObject);
        }
        // MaoXianControl's lv holds the same chapter transforms that are listed in levelList.
        adventure.gameObject.AddComponent<MaoXianControl>().lv = chapters;
        adventure.gameObject.AddComponent<LevelControl>();
        GameObject maps = adventure.maps;
        maps.SetActive(false);
        MapControl mapControl = maps.AddComponent<MapControl>();
        // Seven lands are made, each under maps. Each has a Finish object with a title button and
        // a noFinish button.
        string[] lands = { "luoSenDe", "daLaRan", "chaoXi", "bianYuan", "wenYi", "baiYangGu", "hanYu" };
        mapControl.lands = new RectTransform[lands.Length];
        mapControl.FinishBtn = new GameObject[lands.Length];
        mapControl.noFinish = new GameObject[lands.Length];
        for (int i = 0; i < lands.Length; i++)
        {
            // The per-iteration copy matters because a for loop shares one variable across
            // iterations. Lambdas that captured i would all see its final value of 7. With the
            // copy, luoSenDe opens level 1 and hanYu opens level 7.
            int level = i + 1;
            mapControl.lands[i] = (RectTransform)Engine.CreateSceneObject(lands[i], maps.transform).transform;
            mapControl.FinishBtn[i] = Engine.CreateSceneObject("Finish", mapControl.lands[i]);
            Engine.CreateSceneObject("title", mapControl.FinishBtn[i].transform).AddComponent<Button>().onClick.AddPersistentListener(() => adventure.openLevel(level));
            mapControl.noFinish[i] = Engine.CreateSceneObject("noFinish", mapControl.lands[i]);
            mapControl.noFinish[i].AddComponent<Button>().onClick.AddPersistentListener(() => adventure.openLevel(level));
        }
        main.transform.Find("itemScroll/maps").gameObject.AddComponent<Button>().onClick.AddPersistentListener(() => AppGlobal.UM.showGmScritp.showGM(maps));
    }

    /// <summary>The prefabs for fight modes.</summary>
    static void ModesPrefabs()
    {
        Engine.RegisterPrefab("dialog/danTiao", prefab => prefab.AddComponent<DanTiao>());
        Engine.RegisterPrefab("dialog/moguzhan", prefab =>
        {
            MoGuZhan fair = prefab.AddComponent<MoGuZhan>();
            // Both lists are cut to their first 5 entries. GetRange throws if a list holds fewer
            // than 5.
            fair.tempSkillList = fair.tempSkillList.GetRange(0, 5);
            fair.currtSkillImgInfos = fair.currtSkillImgInfos.GetRange(0, 5);
        });
        Engine.RegisterPrefab("dialog/defendUI", prefab => prefab.AddComponent<JjDefend>());
        Engine.RegisterPrefab("dialog/buzhuaDG", prefab => prefab.AddComponent<BuZhuo>());
        Engine.RegisterPrefab("dialog/kof", prefab =>
        {
            KofFifger kof = prefab.AddComponent<KofFifger>();
            // The kof image lists are cut to their first 3 entries on each side, and they also
            // need at least that many.
            kof.leftImgs = kof.leftImgs.GetRange(0, 3);
            kof.rightImgs = kof.rightImgs.GetRange(0, 3);
        });
    }

    /// <summary>The main scene's panels for monster screens.</summary>
    static void MonstersScene(GameObject window, GameObject dialog, GameObject main)
    {
        Transform monsters = dialog.transform.Find("Monsters");
        MonsterSelect monsterSelect = monsters.Find("bg/MonsterOption/monsterSelect").GetComponent<MonsterSelect>();
        // xingGeTip starts hidden under monsterSelect. Its descriptionGm Text is wired to the
        // MonCanXingGe that sits beside it.
        GameObject xingGeTip = Engine.CreateSceneObject("xingGeTip", monsterSelect.transform);
        xingGeTip.SetActive(false);
        monsterSelect.monCanXingGe = Engine.CreateSceneObject("monCanXingGe", monsterSelect.transform).AddComponent<MonCanXingGe>();
        monsterSelect.monCanXingGe.descriptionGm = Engine.CreateSceneObject("descriptionGm", xingGeTip.transform).AddComponent<Text>();
        // canMonsterInfo/sksParent's ten children are the ones named "0".."9" in the main builder,
        // so SkillTip finds exactly 10.
        SkillTip(window.transform.Find("canMonsterInfo/sksParent"), 10);
        WupinSelect bag = monsters.Find("bg/rightZhuangBei").GetComponent<WupinSelect>();
        // The two buttons open the equipment panel with indexes 0 and 1 respectively.
        monsters.Find("bg/Below_Left_BG").gameObject.AddComponent<Button>().onClick.AddPersistentListener(() => bag.OpenZhuangbeiPanel(0));
        monsters.Find("bg/Below_Middle_BG/jiyin").gameObject.AddComponent<Button>().onClick.AddPersistentListener(() => bag.OpenZhuangbeiPanel(1));
        GameObject spores = Engine.CreateSceneObject("baozi", monsters);
        spores.SetActive(false);
        BaoZi baoZi = spores.AddComponent<BaoZi>();
        // baoziImgArr and CellPropretyAdd are new arrays of 6, all null. selectBaoZiParent gets 9
        // slots.
        baoZi.baoziImgArr = new Image[6];
        baoZi.CellPropretyAdd = new Text[6];
        Slots(spores.transform, "selectBaoZiParent", 9);
        monsters.Find("item/Anim/baozi").gameObject.AddComponent<Button>().onClick.AddPersistentListener(baoZi.showBaoZi);
        TalentSystem talents = dialog.transform.Find("TalentSystem").GetComponent<TalentSystem>();
        main.transform.Find("info/head/tianfu").gameObject.AddComponent<Button>().onClick.AddPersistentListener(talents.OpenTalentSystem);
        GameObject userInfo = Engine.CreateSceneObject("userInfo", dialog.transform);
        userInfo.SetActive(false);
        // Allzz is a new array of 7 Images, all null. shulianParent gets seven unscripted children
        // with the listed names.
        userInfo.AddComponent<UserScript>().Allzz = new Image[7];
        Transform races = Engine.CreateSceneObject("shulianParent", userInfo.transform).transform;
        foreach (string race in new[] { "wangling", "shouzu", "najia", "juyan", "putong", "jingling", "longzu" }) Engine.CreateSceneObject(race, races);
        main.transform.Find("info/head").gameObject.AddComponent<Button>().onClick.AddPersistentListener(() => AppGlobal.UM.showGmScritp.showGM(userInfo));
        // yaoQing instantiates the FriendInvitation prefab, whose hook Register records.
        Engine.CreateSceneObject("yaoQing", userInfo.transform).AddComponent<Button>().onClick.AddPersistentListener(() => AppGlobal.UM.instenceGm("dialog/FriendInvitation"));
        GameObject changeHead = Engine.CreateSceneObject("changeHead", dialog.transform);
        changeHead.SetActive(false);
        changeHead.AddComponent<ChangeHead>();
        // headImg under userInfo carries both an Image and a Button that shows the changeHead
        // panel.
        GameObject userHead = Engine.CreateSceneObject("headImg", userInfo.transform);
        userHead.AddComponent<Image>();
        userHead.AddComponent<Button>().onClick.AddPersistentListener(() => AppGlobal.UM.showGmScritp.showGM(changeHead));
        GameObject handbook = Engine.CreateSceneObject("handbook", dialog.transform);
        handbook.SetActive(false);
        handbook.AddComponent<HandBook>();
        main.transform.Find("RightPanel/tujian").gameObject.AddComponent<Button>().onClick.AddPersistentListener(() => AppGlobal.UM.showGmScritp.showGM(handbook));
    }

    /// <summary>The prefabs for monster screens.</summary>
    static void MonstersPrefabs()
    {
        Engine.RegisterPrefab("dialog/xiBaoResearch", prefab =>
        {
            ResearchXiBao research = prefab.AddComponent<ResearchXiBao>();
            // The seven cells are named "1" to "7", not starting from 0, under bg/xibaoPanel.
            research.xibaoParent = prefab.transform.Find("bg/xibaoPanel");
            for (int i = 1; i <= 7; i++) research.xibaoParent.Find(i.ToString()).gameObject.AddComponent<Button>();
            // The three beakers are found at bg/beakers/0..2, each gets a Button, and they are
            // stored in order.
            research.beakers = new Transform[3];
            for (int i = 0; i < 3; i++)
            {
                research.beakers[i] = prefab.transform.Find("bg/beakers/" + i);
                research.beakers[i].gameObject.AddComponent<Button>();
            }
        });
        Engine.RegisterPrefab("dialog/eggResult", egg => egg.AddComponent<PetEggControl>());
    }

    /// <summary>The main scene's panels for chat, friends and tribes.</summary>
    static void SocialScene(GameObject window, GameObject dialog, GameObject main)
    {
        ChatGetMessage chat = window.transform.Find("Chat").GetComponent<ChatGetMessage>();
        window.transform.Find("NamalTools/chatBtn/chats/dialogBg").gameObject.AddComponent<Button>().onClick.AddPersistentListener(chat.open);
        GameObject firents = window.transform.Find("firents").gameObject;
        Engine.CreateSceneObject("firends", window.transform.Find("NamalTools/Tools")).AddComponent<Button>().onClick.AddPersistentListener(() => AppGlobal.UM.showGmScritp.showGM(firents));
        Engine.CreateSceneObject("close", firents.transform).AddComponent<Button>().onClick.AddPersistentListener(() => AppGlobal.UM.closeGmScritp.closeGmNotAnim(firents));
    }

    /// <summary>The prefabs for chat, friends and tribes.</summary>
    static void SocialPrefabs()
    {
        Engine.RegisterPrefab("dialog/buluo", buluo =>
        {
            BuLuo tribe = buluo.AddComponent<BuLuo>();
            // inbuluo is set before notBuluo's NotBuluo is given it, so that link points at the
            // same object. Both panels end up inactive.
            tribe.inbuluo = buluo.transform.Find("bg/inbuluo").gameObject;
            tribe.notBuluo.SetActive(false);
            tribe.notBuluo.AddComponent<NotBuluo>().inBuLuo = tribe.inbuluo;
            foreach (string zhongzu in new[] { "jingling", "juyan", "longzu", "putong", "shouzu", "wangling", "najia" }) tribe.notBuluo.transform.Find("zhongzu/" + zhongzu);
            tribe.inbuluo.SetActive(false);
            // buLuoInfoTxt is the Text added at info/buLuoInfoTxt under inbuluo.
            tribe.inbuluo.AddComponent<InBuLuo>().buLuoInfoTxt = tribe.inbuluo.transform.Find("info/buLuoInfoTxt").gameObject.AddComponent<Text>();
            tribe.inbuluo.transform.Find("ck");
        });
        Engine.RegisterPrefab("dialog/tongLing", prefab =>
        {
            Transform seats = prefab.AddComponent<TongLing>().selectRoomParent;
            for (int i = 1; i <= 5; i++) seats.Find(i.ToString());
        });
        Engine.RegisterPrefab("dialog/sgjuntuan", prefab =>
        {
            prefab.AddComponent<OldLegion>();
            // JtMonMap goes on bg/jtMap, while OldLegion stays on the prefab root.
            prefab.transform.Find("bg/jtMap").gameObject.AddComponent<JtMonMap>();
        });
        Engine.RegisterPrefab("dialog/chatSelectMos", prefab =>
        {
            ChatSelectMos select = prefab.AddComponent<ChatSelectMos>();
            select.skParent.GetChild(9);
            // moitemParent is set to bg/MOleft/content under the prefab.
            select.moitemParent = prefab.transform.Find("bg/MOleft/content");
        });
    }

    /// <summary>The main scene's panels for the mini-games and the exploration map.</summary>
    static void GamesScene(GameObject window, GameObject dialog, GameObject main)
    {
        // bomGame had only gameLayer until now. Its UILayer and MEat_JoyStick are made here.
        Engine.CreateSceneObject("joyStick", Engine.CreateSceneObject("UILayer", window.transform.Find("otherGameManager/bomGame")).transform).AddComponent<MEat_JoyStick>();
        // AttackButton goes under the shouHuGame UILayer made in the main builder. Its three shot
        // children start inactive.
        Transform shots = Engine.CreateSceneObject("AttackButton", window.transform.Find("otherGameManager/shouHuGame/UILayer")).transform;
        foreach (string shot in new[] { "PenetrateShoot", "ShotShoot", "multiple" }) Engine.CreateSceneObject(shot, shots).SetActive(false);
        // This reads RiskGame from what Resources.Load returns for dialog/riskGame, the same path
        // whose hook GamesPrefabs registers. It points managerBtn at Window's OtherGameManager.
        Resources.Load<GameObject>("dialog/riskGame").GetComponent<RiskGame>().managerBtn = window.transform.Find("otherGameManager").GetComponent<OtherGameManager>();
    }

    /// <summary>The prefabs for the mini-games and the exploration map.</summary>
    static void GamesPrefabs()
    {
        Engine.RegisterPrefab("dialog/riskGame", prefab =>
        {
            RiskGame risk = prefab.AddComponent<RiskGame>();
            // Array.Resize leaves gameIcons with exactly 7 entries, dropping any extras or padding
            // with nulls.
            System.Array.Resize(ref risk.gameIcons, 7);
            risk.itemParent = prefab.transform.Find("itemParent");
            // The ten pai0..pai9 children under itemParent each get a Text.
            for (int i = 0; i < 10; i++) risk.itemParent.Find("pai" + i).gameObject.AddComponent<Text>();
        });
    }

    /// <summary>A container that the prefab fills with a fixed number of slots, which its script counts.</summary>
    static void Slots(Transform panel, string name, int count)
    {
        // The container takes the given name, and its children are that name followed by an index.
        // For example, Slots(arena, "tiaoZhanParent", 5) gives tiaoZhanParent/tiaoZhanParent0
        // through tiaoZhanParent4.
        GameObject slots = Engine.CreateSceneObject(name, panel);
        for (int i = 0; i < count; i++) Engine.CreateSceneObject(name + i, slots.transform);
    }

    /// <summary>The press-to-show tip of a row of skill slots: one panel beside the row, that each slot fills and shows.</summary>
    static void SkillTip(Transform slots, int count)
    {
        // The tip is made beside the slot row, under the row's parent, and starts inactive. The
        // row needs at least count children because they are reached by GetChild(i).
        GameObject tip = Engine.CreateSceneObject("skillTip", slots.parent);
        tip.SetActive(false);
        // These four Text objects are shared. Every slot in the loop below refers to the same
        // Name, Des, descriptionGm and qiangHuaTxt, so one panel serves the whole row.
        Text name = Engine.CreateSceneObject("Name", tip.transform).AddComponent<Text>(), des = Engine.CreateSceneObject("Des", tip.transform).AddComponent<Text>();
        Text description = Engine.CreateSceneObject("descriptionGm", tip.transform).AddComponent<Text>();
        Text strengthened = Engine.CreateSceneObject("qiangHuaTxt", Engine.CreateSceneObject("qiangHua", tip.transform).transform).AddComponent<Text>();
        for (int i = 0; i < count; i++)
        {
            PKCanMoInfoDown slot = slots.GetChild(i).gameObject.AddComponent<PKCanMoInfoDown>();
            slot.Name = name;
            slot.Des = des;
            slot.descriptionGm = description;
            slot.qiangHuaTxt = strengthened;
        }
    }
}
