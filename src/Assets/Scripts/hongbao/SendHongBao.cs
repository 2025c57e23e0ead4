/*
 * Posts the encrypted type from hbClice to the server. On success it shows the server message,
 * updates the shared diamond count from syZuanshi and destroys the panel; any failure leaves the
 * panel open.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
public class SendHongBao : MonoBehaviour
{
	public SendHongBao ()
	{
	}

	void Start ()
	{

	}

	void Update ()
	{

	}

	public void close ()
	{
		GameObject.Destroy (this.gameObject);
	}

	public void hbClice (int type)
	{
		AppGlobal.UM.loding.showLoding ();
		HttpUtil hu = new HttpUtil ();
		WWWForm wf = new WWWForm ();
		
		// type is sent as its decimal text before encryption; for example, 2 is sent as "2".
		wf.AddField ("type", JHCodeUtil.Encrypt(type.ToString(),AppGlobal.MMKey));
		hu.resultHandler += hu_resultHandler;
		hu.post (AppGlobal.SERVER_IP + ServerAction.sendRedEnvelope, wf, false);
	}

	void hu_resultHandler (WWW www, JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding ();
		if (www.error != null) {
			AppGlobal.UM.messageRect.showMessage ("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null) {
			Debug.Log ("json空的");
			return;
		}
		if (jd ["state"].ToString () != "1") {
			AppGlobal.UM.messageRect.showMessage (jd ["msg"].ToString ());
			return;
		}
		AppGlobal.UM.messageRect.showMessage (jd ["msg"].ToString ());
		AppGlobal.UM.zuanShi.text = jd ["syZuanshi"].ToString ();
		GameObject.Destroy (this.gameObject);
	}




}
