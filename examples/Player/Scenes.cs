// The game's scenes and the prefabs that carry scripts, as the Unity project holds them: which script sits on which object.
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    public static void Register()
    {
        Engine.RegisterScene("loading", () =>
        {
            Engine.CreateSceneObject("loading").AddComponent<VersionUpdate>();
        });
        Engine.RegisterScene("main", () =>
        {
            GameObject window = Engine.CreateSceneObject("Window");
            window.AddComponent<UIUtilManager>();
            GameObject dialog = Engine.CreateSceneObject("dialog", window.transform);
            Engine.CreateSceneObject("getMsg", dialog.transform).AddComponent<HttpGetMsg>();
            GameObject main = Engine.CreateSceneObject("ScenceWinowMain", window.transform);
            main.SetActive(false);
            main.AddComponent<InitScenceWindowMain>();
            window.AddComponent<InitJhData>();
            GameObject monsters = Engine.CreateSceneObject("Monsters", dialog.transform);
            monsters.SetActive(false);
            Transform monsterBg = Engine.CreateSceneObject("bg", monsters.transform).transform;
            MonsterSelect monsterSelect = Engine.CreateSceneObject("monsterSelect", Engine.CreateSceneObject("MonsterOption", monsterBg).transform).AddComponent<MonsterSelect>();
            GameObject recolour = Engine.CreateSceneObject("bianSe", monsterSelect.transform.parent);
            recolour.AddComponent<Button>().onClick.AddListener(() => monsterSelect.OpenBianSe(recolour.transform));
            GameObject bag = Engine.CreateSceneObject("rightZhuangBei", monsterBg);
            bag.SetActive(false);
            bag.AddComponent<WupinSelect>();
            Transform bagCells = Engine.CreateSceneObject("wupinParent", bag.transform).transform;
            for (int i = 0; i < 12; i++) Engine.CreateSceneObject(i.ToString(), bagCells);
            GameObject create = Engine.CreateSceneObject("createMoester", dialog.transform);
            create.SetActive(false);
            CreateMoester creator = create.AddComponent<CreateMoester>();
            creator.txtCount = new Text[7];
            GameObject fusion = Engine.CreateSceneObject("rongHe", create.transform);
            fusion.AddComponent<FanZhi>();
            creator.rongHePanel = fusion;
            Transform infoSkills = Engine.CreateSceneObject("sksParent", Engine.CreateSceneObject("canMonsterInfo", window.transform).transform).transform;
            for (int i = 0; i < 10; i++) Engine.CreateSceneObject("0", Engine.CreateSceneObject(i.ToString(), infoSkills).transform);
            infoSkills.parent.gameObject.AddComponent<CanMonsterInfo>();
            GameObject talents = Engine.CreateSceneObject("TalentSystem", dialog.transform);
            talents.SetActive(false);
            talents.AddComponent<TalentSystem>();
            Transform tools = Engine.CreateSceneObject("Tools", Engine.CreateSceneObject("NamalTools", window.transform).transform).transform;
            Engine.CreateSceneObject("Monster", tools).AddComponent<Button>().onClick.AddListener(() => monsterSelect.initMonsterGB(monsters));
            Engine.CreateSceneObject("createMoester", tools).AddComponent<Button>().onClick.AddListener(() => AppGlobal.UM.showGmScritp.showGM(create));
        });
        Engine.RegisterPrefab("dialog/BianSe", prefab => prefab.AddComponent<BianSe>().bianSeSlider.maxValue = 360);
        Engine.RegisterPrefab("dialog/huishou", prefab => prefab.AddComponent<HuiShou>());
        Engine.RegisterPrefab("dialog/MoGongLv", prefab => prefab.AddComponent<MonGongLve>());
        Engine.RegisterPrefab("dialog/login", login =>
        {
            login.AddComponent<LoginInit>();
            login.AddComponent<Login>();
            login.transform.Find("register").gameObject.AddComponent<Register>();
        });
    }
}
