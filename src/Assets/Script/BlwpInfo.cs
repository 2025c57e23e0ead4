/*
 * Item detail panel. show opens it through the shared show helper, sets the icon looked up from
 * the item id and writes the given description, name, grade, type and price texts; close hides it
 * through the matching close helper.
 */
using UnityEngine;
using UnityEngine.UI;


public class BlwpInfo : MonoBehaviour {

    public Image icon;
    public Text des;
    public Text _name;
    public Text pinZhi;
    public Text type;
    public Text gouJia;

    public void show(string wpid,string desc,string nam,string pinzhi, string typ,string gold)
    {
        AppGlobal.UM.showGmScritp.showGM(gameObject);
        icon.overrideSprite = JhUtils.getWuPiIcon(wpid, false);
        des.text = desc;
        _name.text = nam;
        pinZhi.text = pinzhi;
        type.text = typ;
        gouJia.text = gold;
    }

    public void close()
    {
        AppGlobal.UM.closeGmScritp.closeGM(gameObject);
    }
}
