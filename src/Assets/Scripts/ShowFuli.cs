/*
 * Spawns the HuoDongPanel prefab under dialog, hands it this component and the huoDongNum value,
 * then plays a click sound.
 */
using UnityEngine;
using UnityEngine.UI;

 
public class ShowFuli:MonoBehaviour
{
	public Sprite	goldSp;

	public GameObject CZJM;
	public Transform dialog;

	public ShowFuli(){}

    public void showFuliPanel(int huoDongNum=0)
	{
		GameObject prefab= Resources.Load<GameObject>("dialog/HuoDongPanel");
		HuoDongCtrl  jCZ = (Instantiate(prefab) as GameObject).GetComponent<HuoDongCtrl>();
		jCZ.showFuli = this;
		jCZ.transform.SetParent(dialog,false);
		// First sibling draws first, so the panel sits behind the dialog's other UI children.
		jCZ.transform.SetAsFirstSibling();
		jCZ.huoDongNum=huoDongNum;
		AppGlobal.UM.playBtClickAudio("click");
	}	
}
