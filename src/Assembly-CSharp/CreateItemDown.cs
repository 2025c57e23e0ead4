/*
 * Shows a cell-info dialog after the pointer is held on a slot for 0.6 s and hides it on release.
 * Each press increments clickCount and starts a timer holding that count, so the dialog opens only
 * if no newer press came and the pointer is still down.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CreateItemDown : MonoBehaviour ,IPointerDownHandler ,IPointerUpHandler {

	public Image dialog;
	public Image titleImg;
	public Text txt;
	public CreateMoester cm;
	public int index;
	private int clickCount;  //确认当前按下的次数
	private bool isOpen; //是否已经按下了

	/// <summary>
	/// Entry 0 is left empty; slot index n reads entry n+1, so index must be 0 to 6.
	/// </summary>
	private string[] infos = new string[8];
	private string[] infosDes = new string[8];
	public CreateItemDown ()
	{

		infos [1] = "普通细胞";
		infos [2] = "兽族细胞";
		infos [3] = "亡灵细胞";
		infos [4] = "精灵细胞";
		infos [5] = "巨岩细胞";
		infos [6] = "娜迦细胞";
		infos [7] = "龙族细胞";

		infosDes [1] = "普通的细胞";
		infosDes [2] = "兽族的细胞";
		infosDes [3] = "亡灵的细胞";
		infosDes [4] = "精灵的细胞";
		infosDes [5] = "巨岩的细胞";
		infosDes [6] = "娜迦的细胞";
		infosDes [7] = "龙族的细胞";
	}

	public void OnPointerUp (UnityEngine.EventSystems.PointerEventData eventData)
	{
		//当前鼠标，手指松开
		isOpen = false;
		dialog.gameObject.SetActive (false);
	}

	public void OnPointerDown (UnityEngine.EventSystems.PointerEventData eventData)
	{
		//当前鼠标，手指按下
		isOpen = true;
		clickCount++;
		StartCoroutine (opend (clickCount));
	}

	IEnumerator opend (int num)
	{
		//当前不仅按下状态，并且点击次数符合
		//避免误触发情况
		yield return new WaitForSeconds (0.6f);
		// Clearing clickCount after opening restarts the count for the next press.
		if(clickCount == num && isOpen){
			titleImg.sprite = cm.sourceImgs [index].overrideSprite;
			txt.text = infos [index + 1]+"\n"+infosDes [index + 1];
			dialog.gameObject.SetActive (true);
			clickCount = 0;
		}
	}
}
