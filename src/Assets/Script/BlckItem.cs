/*
 * Holds the button and icon of one storage slot, filled by BlStore.
 */
using UnityEngine;
using UnityEngine.UI;

public class blckItem : MonoBehaviour {
    public Button btn;
    public Image icon;
}
