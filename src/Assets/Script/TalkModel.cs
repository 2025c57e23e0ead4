/*
 * Holds the name, text and portrait widgets for one dialogue side.
 */
using UnityEngine;
using UnityEngine.UI;
public class TalkModel : MonoBehaviour {
    public Text nickName;
    public Text content;
    public Image imgModel;
}
