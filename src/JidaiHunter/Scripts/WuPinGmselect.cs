/*
 * References for one backpack tile; Backpacks.ShowItem fills the icon, name, count and usWpId.
 */
using UnityEngine;
using UnityEngine.UI;

public class WuPinGmselect : MonoBehaviour
{
	public Button wpBt;
	public Text wpNum;
	public Text jYname;
	public Text wpName;
	public int inNum;
    public Image selected;
    public Image HeadIcon;
    public Text pingjia;

    [HideInInspector]
    public string usWpId;
}
