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
            GameObject chat = Engine.CreateSceneObject("Chat", window.transform);
            chat.SetActive(false);
            ChatGetMessage channels = chat.AddComponent<ChatGetMessage>();
            for (int i = 0; i < 5; i++) channels.btns.Add(chat.transform.Find("btns/" + i).gameObject.AddComponent<Button>());
            GameObject card = Engine.CreateSceneObject("SUI", window.transform);
            card.SetActive(false);
            card.AddComponent<SeeUserInfo>().chengHaoTxt = card.transform.Find("chengHao/chengHaoTxt").gameObject.AddComponent<Text>();
            GameObject firents = Engine.CreateSceneObject("firents", window.transform);
            firents.SetActive(false);
            firents.AddComponent<FirendsControls>();
            firents.transform.Find("bg/selectFirendWindow").gameObject.AddComponent<AddFriend>();
            GameObject talk = Engine.CreateSceneObject("TK", window.transform);
            talk.SetActive(false);
            Talk box = talk.AddComponent<Talk>();
            box.leftModel = Engine.CreateSceneObject("leftModel", talk.transform).AddComponent<TalkModel>();
            box.rightModel = Engine.CreateSceneObject("rightModel", talk.transform).AddComponent<TalkModel>();
            GameObject legion = Engine.CreateSceneObject("oldLegion", dialog.transform);
            legion.SetActive(false);
            legion.AddComponent<OldLegion>();
            legion.transform.Find("bg/jtMap").gameObject.AddComponent<JtMonMap>();
            GameObject main = Engine.CreateSceneObject("ScenceWinowMain", window.transform);
            main.SetActive(false);
            main.AddComponent<InitScenceWindowMain>();
            Engine.CreateSceneObject("scrollDialog", main.transform).AddComponent<ScrollDialog>();
            window.AddComponent<InitJhData>();
        });
        Engine.RegisterPrefab("dialog/chatSelectMos", select => select.AddComponent<ChatSelectMos>().skParent.GetChild(9));
        Engine.RegisterPrefab("dialog/buluo", buluo =>
        {
            BuLuo tribe = buluo.AddComponent<BuLuo>();
            tribe.inbuluo = buluo.transform.Find("bg/inbuluo").gameObject;
            tribe.notBuluo.SetActive(false);
            tribe.notBuluo.AddComponent<NotBuluo>().inBuLuo = tribe.inbuluo;
            tribe.inbuluo.SetActive(false);
            tribe.inbuluo.AddComponent<InBuLuo>().buLuoInfoTxt = tribe.inbuluo.transform.Find("info/buLuoInfoTxt").gameObject.AddComponent<Text>();
        });
        Engine.RegisterPrefab("dialog/blck", blck =>
        {
            Transform slots = blck.AddComponent<BlStore>().ckParent;
            for (int i = 0; i < 4; i++) slots.Find("slot" + i).gameObject.AddComponent<blckItem>();
        });
        Engine.RegisterPrefab("dialog/buluoboss", boss =>
        {
            Transform ranking = boss.AddComponent<TribalPeriphery>().itemParent;
            for (int i = 0; i < 3; i++) ranking.Find("pai" + i).gameObject.AddComponent<Text>();
        });
        Engine.RegisterPrefab("dialog/banpaiFight", war => war.AddComponent<FightOfFaction>());
        Engine.RegisterPrefab("dialog/login", login =>
        {
            login.AddComponent<LoginInit>();
            login.AddComponent<Login>();
            login.transform.Find("register").gameObject.AddComponent<Register>();
        });
    }
}
