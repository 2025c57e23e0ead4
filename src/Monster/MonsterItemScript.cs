/// <summary>
/// Holds inspector references for one monster list entry (head image, name and level texts, the
/// isChuZhan object and MosSkillCount) and has no behavior of its own.
/// </summary>
public class MonsterItemScript : UnityEngine.MonoBehaviour {
    public UnityEngine.UI.Image headImg;
    public UnityEngine.UI.Text nameTxt;
    public UnityEngine.UI.Text levelTxt;
    public UnityEngine.GameObject isChuZhan;
    public int MosSkillCount;

    public MonsterItemScript() {
    }
}
