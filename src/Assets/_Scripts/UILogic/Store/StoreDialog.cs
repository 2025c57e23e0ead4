/*
 * Runs a store item dialog. openDialog shows the object, fills the item fields only when type is
 * "wupin", resets the quantity to "1" and stores the confirm and cancel callbacks. okClick hands
 * the quantity text to the confirm callback, and noClick runs the cancel callback. Both then hide
 * the object through AppGlobal.UM.setActiveForAnim, whether or not a callback was set.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class StoreDialog : MonoBehaviour
{
    public Image wpimg;
    public Text wpname;
    public Text wpdes;
    public Text shuxing;
    public InputField inputNum;
    public Text wpType;
    public Text wpGold;
    public Text pingjiaTxt;
    public Text OutRoIn;
    public GameObject wpbg;
   
    public delegate void storeDialogDelegate(string count);
    public event storeDialogDelegate digClick;
    public event UnityAction cenClick;

    public void openDialog(string imgid, string name, string des,string grade, string wpType, string gold,string bt1name,string bt2name,
        bool show, string type, Monsters m, storeDialogDelegate result, UnityAction cancel = null)
    {
        this.gameObject.SetActive(true);

        if (type == "wupin")
        {
            wpbg.SetActive(true);
            
            wpimg.overrideSprite = JhUtils.getWuPiIcon(imgid, false);
            wpname.text = name;
            string nn = des;
            // Text after the first '|' goes to shuxing and anything past a second '|' is dropped,
            // so "a|b|c" shows "a" and "b". With no '|', shuxing is cleared.
            string[] a = nn.Split('|');
            wpdes.text = a[0];
            if (a.Length > 1)
            {
                shuxing.text = a[1];
            }
            else
            {
                shuxing.text = "";
            }
            pingjiaTxt.text = grade;
            this.wpType.text = wpType;
            wpGold.text = gold;
            Debug.Log(bt1name);
            OutRoIn.text = bt1name;
         
        }
        inputNum.text = "1";
        
        // Plain assignment replaces earlier handlers, so only the callbacks from the latest
        // openDialog call fire.
        digClick = result;
        cenClick = cancel;
    }

    public void okClick()
    {
        if (digClick != null)
        {
            // The raw input text is passed unparsed, so the receiver does any conversion to a
            // number.
            digClick(inputNum.text);
        }
        AppGlobal.UM.setActiveForAnim(this.gameObject, false, 0, true, true);
    }

    public void noClick()
    {
        if (cenClick != null)
        {
            cenClick();
        }
        AppGlobal.UM.setActiveForAnim(this.gameObject, false, 0, true, true);
    }
}
