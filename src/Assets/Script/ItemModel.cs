/*
 * Holds one talent row's level images, texts, display name and JSON key.
 */
using UnityEngine;
using UnityEngine.UI;
public class ItemModel : MonoBehaviour {

    public Image Lv1;
    public Image Lv2;
    public Text expText;
    public Text desTxt;
    public string itemName;
    public string itemFd;
}
