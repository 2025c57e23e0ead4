/*
 * Holds the widgets of one selectable list entry, which ZhuZao.refreshUI fills in and wires to a
 * click handler.
 */
using UnityEngine;
using UnityEngine.UI;

public class WuPinGmselect : MonoBehaviour {

	public Image selected;
	public Text pingjia;
	public Text jYname;
	public Button wpBt;

}
