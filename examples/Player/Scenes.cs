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
            GameObject pk = Engine.CreateSceneObject("PK", window.transform);
            pk.AddComponent<PKControl>();
            pk.AddComponent<MoveControl>();
            window.AddComponent<InitJhData>();
        });
        Engine.RegisterPrefab("dialog/login", login =>
        {
            login.AddComponent<LoginInit>();
            login.AddComponent<Login>();
            login.transform.Find("register").gameObject.AddComponent<Register>();
        });
    }
}
