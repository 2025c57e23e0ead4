/*
 * Holds the inspector-set images, texts and object for one list entry; it has no logic.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SignItem : MonoBehaviour {
    public Image wupin;
    public Image maskImg;
    public Text signedText;
    public Text signedName;
    public Text signedTime;
    public GameObject yiXing;
}
