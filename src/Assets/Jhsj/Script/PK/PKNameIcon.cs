/*
 * Holds inspector links to an icon Image and a name Text, with no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class PKNameIcon : MonoBehaviour {

	public Image icon;
	public Text nameTxt;
}
