/*
 * Holds one buff's remaining count and icon object; each checkBuff call counts down one and, once
 * the count drops below one, destroys the icon and this GameObject and returns true.
 */
using UnityEngine;

public class BuffData : MonoBehaviour {
	public  int bfCcount;
	public string buffName="无";
	public int pkPostion=-1;
	public GameObject  gmImg;//图标
	void Start () {
	
	}
	/// <summary>
	/// The icon starts inactive and keeps its local layout under p.
	/// </summary>
	public GameObject initSkImg (string skId,Transform p){
		gmImg = new GameObject ("buff");
		gmImg.SetActive (false);
		gmImg.transform.SetParent (p, false);
		UnityEngine.UI.Image img = gmImg.AddComponent<UnityEngine.UI.Image> ();
		img.overrideSprite = JhUtils.getSkillIcon (skId);
		return gmImg;
	}
	public void init () {
		
	}
	public  bool  checkBuff()
	{
		this.bfCcount--;
		if (bfCcount < 1) {
			deleteRes ();
			return true;
		}
		return false;
	}
	public  void deleteRes()
	{
		UnityEngine.Object.Destroy (gmImg.gameObject);
		UnityEngine.Object.Destroy (gameObject);
	}
}
