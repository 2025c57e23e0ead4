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
            GameObject shops = Engine.CreateSceneObject("shops", dialog.transform);
            shops.SetActive(false);
            shops.AddComponent<ShopManager>();
            GameObject smi = Engine.CreateSceneObject("SMI", shops.transform);
            smi.AddComponent<ShopMonsterInfo>();
            Slots(smi.transform, "sksParent", 10);
            Slots(Engine.CreateSceneObject("zhuzao", dialog.transform).transform, "imageGroup", 10);
            GameObject main = Engine.CreateSceneObject("ScenceWinowMain", window.transform);
            main.SetActive(false);
            main.AddComponent<InitScenceWindowMain>();
            window.AddComponent<InitJhData>();
        });
        Engine.RegisterPrefab("dialog/login", login =>
        {
            login.AddComponent<LoginInit>();
            login.AddComponent<Login>();
            login.transform.Find("register").gameObject.AddComponent<Register>();
        });
    }

    /// <summary>A container that the prefab fills with a fixed number of slots, which its script counts.</summary>
    static void Slots(Transform panel, string name, int count)
    {
        GameObject slots = Engine.CreateSceneObject(name, panel);
        for (int i = 0; i < count; i++) Engine.CreateSceneObject(name + i, slots.transform);
    }
}
