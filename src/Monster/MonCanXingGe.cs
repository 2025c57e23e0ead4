/// <summary>
/// Shows a trait description only while the pointer is held down: a press fills descriptionGm with
/// the name and description from UserInfoJH.XingGes[xinggeId] and shows its parent, and a release
/// hides that parent again.
/// </summary>
public class MonCanXingGe : UnityEngine.MonoBehaviour, UnityEngine.EventSystems.IPointerDownHandler,
    UnityEngine.EventSystems.IPointerUpHandler, UnityEngine.EventSystems.IEventSystemHandler {
    public UnityEngine.UI.Text descriptionGm;
    public string xinggeId;

    public MonCanXingGe() {
    }

    public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData) {
        // With no xinggeId set, a press does nothing.
        if(this.xinggeId != null) {
            this.skillClick();
            this.descriptionGm.transform.parent.gameObject.SetActive(true);
        }
    }

    public void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData) {
        this.descriptionGm.transform.parent.gameObject.SetActive(false);
    }

    public void skillClick() {
        // An id missing from XingGes makes this dictionary lookup throw KeyNotFoundException.
        System.Collections.Generic.Dictionary<string, string> skillMap = UserInfoJH.XingGes[this.xinggeId];
        this.descriptionGm.text = "【" + skillMap["xname"] + "】\n" + skillMap["des"];
    }
}
