// The game's scenes and the prefabs that carry scripts, as the Unity project holds them: which script sits on which object.
using UnityEngine;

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
            GameObject pk = Engine.CreateSceneObject("PkEvent", window.transform);
            pk.AddComponent<PKControl>();
            Engine.CreateSceneObject("MC", pk.transform).AddComponent<MoveControl>();
        });
        Engine.RegisterPrefab("dialog/login", login =>
        {
            login.AddComponent<LoginInit>();
            login.AddComponent<Login>();
            login.transform.Find("register").gameObject.AddComponent<Register>();
        });
        Engine.RegisterPrefab("ExploreChooseUI", ui => ui.AddComponent<ExploreChooseUI>().sumZhangJie = 1);
        Engine.RegisterPrefab("dialog/ExploreScence", explore =>
        {
            UIMZGPropCtrl bar = explore.transform.Find("UILayer/UIPropCtrl").gameObject.AddComponent<UIMZGPropCtrl>();
            bar.propLine = bar.transform.Find("propMask/PropLine");
            bar.grid = bar.propLine.Find("gird");
            for (int i = 0; i < 20; i++) bar.grid.Find("item" + i + "/PropItem").gameObject.AddComponent<PropItem>();
        });
        Engine.RegisterPrefab("tile/Cans", cans =>
        {
            LockBoxEvent jar = cans.AddComponent<LockBoxEvent>();
            jar.isCans = jar.isObstacle = jar.stayTrigger = true;
            jar._keyCount = "0";
        });
    }
}
