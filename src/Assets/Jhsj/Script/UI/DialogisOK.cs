/*
 * Two-button confirm dialog: openDialog sets the texts and callbacks, and each button hides the
 * dialog before calling its callback.
 */
using UnityEngine;
using UnityEngine.UI;
public class DialogisOK : MonoBehaviour {

	public Text titleTxt;
	public Text bt1Txt;
	public Text bt2Txt;
	public UIUtilManager UM;
	public delegate void DialogDelegate();
	public event DialogDelegate digClick;
    public event DialogDelegate cenClick;
	 public void openDialog(string stitle,string bt1name,string bt2name="取消",DialogDelegate result=null,DialogDelegate cenClick=null)
    {
		 UM.setActiveForAnim(gameObject,true,0,true,true);
		titleTxt.text=stitle;
		bt1Txt.text=bt1name;
		bt2Txt.text=bt2name;
		// Plain assignment replaces any earlier handlers, so only the callbacks from the latest
		// openDialog run; null leaves that button with no action.
		digClick= result;
        this.cenClick = cenClick;
    }
	public void okClick()
	{
		gameObject.SetActive(false);
		if(digClick!=null)
			digClick();
	}
	public void noClick()
	{
		gameObject.SetActive(false);
		if(cenClick!=null)
			cenClick();
	}
}//
