/*
 * Queues achievement popups and shows them one at a time. addChengJiuDg appends a name, value and
 * description per entry and starts goCj. goCj shows the head of the queue for 2 seconds, hides it,
 * waits 0.5 seconds and restarts itself until the queue is empty.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

public class ChengJiuDg : MonoBehaviour
{
	private List<string[]> lis = new List<string[]> ();
	private bool isGo = false;
	public Text cjValueTxt;

	public Text nameTxt;

	public Text desTxt;

	public void addChengJiuDg (JsonData chengJiuJh)
	{
		for (int i = 0; i < chengJiuJh.Count; i++) {
			print (chengJiuJh[i]["name"].ToString());
			lis.Add (new string[]{ chengJiuJh [i] ["name"].ToString (),chengJiuJh [i] ["addCj"].ToString (),chengJiuJh [i] ["des"].ToString () });
		}
		this.gameObject.SetActive (true);
		AppGlobal.UM.StartCoroutine (goCj ());
	}

	IEnumerator goCj ()
	{
		// isGo stops a second chain from starting, and entries added meanwhile are picked up by
		// the running chain; three entries take about 7.5 seconds.
		if (!isGo) {
			isGo = true;
			if (lis.Count > 0) {
				AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_ding,false);
				AppGlobal.UM.setActiveForAnim (this.gameObject, true, 0, false, true);
				nameTxt.text = lis [0] [0];
				cjValueTxt.text = lis [0] [1];
				desTxt.text = lis [0] [2];
				lis.RemoveAt (0);
				Debug.Log(lis.Count);
				yield return new WaitForSeconds (2);
				AppGlobal.UM.setActiveForAnim (this.gameObject, false, 0, false, true);
				yield return new WaitForSeconds (0.5f);
				isGo = false;
				AppGlobal.UM.StartCoroutine (goCj ());
			} else {
				isGo = false;
			}
		}
	}
}
