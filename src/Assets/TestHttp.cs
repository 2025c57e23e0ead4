/*
 * Test component. On a request result it closes the loading indicator, then shows a connection
 * error, logs empty JSON, or logs the response text. Its buttons reset the level to 1.
 */
using UnityEngine;
using LitJson;

public class TestHttp : MonoBehaviour {
	void hu_resultHandler (WWW www, JsonData jd){
		AppGlobal.UM.loding.closeLoding();
		
		if(www.error != null){
			AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
			return;
		}

		
		if(jd == null){
			Debug.Log ("json空的");

			return;
		}

		
		Debug.Log(www.text);
	}

	public void click(){
		AppGlobal.UM.level.text = "1";
		AppGlobal.UM.maoxianLevel = 1;
	}

	public void close(){
		AppGlobal.UM.loding.closeLoding ();
	}
}
