/*
 * Shows other players' strategy notes for one adventure level and lets the player read, like and
 * write them. `openGl` fetches the list and builds one button per author id, and each button loads
 * that note into `currentTxt`. `dic` keeps an author from being listed twice, and `zanS` remembers
 * the notes liked in this session so the like button stays hidden for them. Writing is only
 * allowed once the player's adventure level is past the opened level `opLv`.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class MaoXianGongLv : MonoBehaviour
{
	public void openGl(string lv)
	{
		opLv = int.Parse(lv);
		goodBt.gameObject.SetActive(false);
		AppGlobal.UM.loding.showLoding();
		HttpUtil httpUtil = new HttpUtil();
		WWWForm wWWForm = new WWWForm();
		wWWForm.AddField("lv", JHCodeUtil.Encrypt(lv, AppGlobal.MMKey));
		httpUtil.resultHandler += new HttpUtil.ResultEvent(getMaoXianGlv_resultHandler);
		httpUtil.post(AppGlobal.SERVER_IP + ServerAction.getMaoXianGlv, wWWForm, false);
	}

	/// <summary>
	/// A network error or empty reply destroys the whole window, while a non-"1" state only shows
	/// the message.
	/// </summary>
	private void getMaoXianGlv_resultHandler(WWW www, JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding();
		if (www.error != null)
		{
			AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
			UnityEngine.Object.Destroy(base.gameObject);
			return;
		}
		if (jd == null)
		{
			UnityEngine.Object.Destroy(base.gameObject);
			Debug.Log("json空的");
			return;
		}
		if (jd["state"].ToString() != "1")
		{
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
			return;
		}
		for (int i = 0; i < parentContent.childCount; i++)
		{
			// `Destroy` is deferred to the end of the frame, so the old buttons stay in
			// `parentContent` until then.
			UnityEngine.Object.Destroy(parentContent.GetChild(i).gameObject);
		}
		JsonData d1 = jd["d1"];
		for (int j = 0; j < d1.Count; j++)
		{
			// `d1` and `d2` are built the same way, and ids already in `dic` are skipped across
			// both lists. Only the first `d1` entry is selected automatically.
			if (!dic.Contains(d1[j]["id"].ToString()))
			{
				dic.Add(d1[j]["id"].ToString());
				Button button = UnityEngine.Object.Instantiate<Button>(maoXianItem);
				button.transform.Find("Text").GetComponent<Text>().text = d1[j]["nickName"].ToString();
				int childCount = button.transform.Find("good/san").childCount;
				Image[] goodImgs = new Image[childCount];
				for (int k = 0; k < childCount; k++)
				{
					goodImgs[k] = button.transform.Find("good/san").GetChild(k).GetComponent<Image>();
				}
				JhDataInfo.ShowChongZhi(int.Parse(d1[j]["good"].ToString()), goodImgs);
				button.transform.SetParent(parentContent, false);
				// Each iteration copies the id into its own local so every button's listener keeps
				// its own id.
				string tId = d1[j]["id"].ToString();
				if (j == 0)
				{
					itemClick(tId);
				}
				button.onClick.AddListener(delegate()
				{
					itemClick(tId);
				});
			}
		}
		JsonData d2 = jd["d2"];
		for (int l = 0; l < d2.Count; l++)
		{
			if (!dic.Contains(d2[l]["id"].ToString()))
			{
				dic.Add(d2[l]["id"].ToString());
				Button button = UnityEngine.Object.Instantiate<Button>(maoXianItem);
				button.transform.Find("Text").GetComponent<Text>().text = d2[l]["nickName"].ToString();
				int childCount = button.transform.Find("good/san").childCount;
				Image[] goodImgs = new Image[childCount];
				for (int m = 0; m < childCount; m++)
				{
					goodImgs[m] = button.transform.Find("good/san").GetChild(m).GetComponent<Image>();
				}
				JhDataInfo.ShowChongZhi(int.Parse(d2[l]["good"].ToString()), goodImgs);
				button.transform.SetParent(parentContent, false);
				string tId = d2[l]["id"].ToString();
				button.onClick.AddListener(delegate()
				{
					itemClick(tId);
				});
			}
		}
	}

	/// <summary>
	/// The like button shows only for ids not liked yet in this session. The input field is cleared
	/// on each selection.
	/// </summary>
	private void itemClick(string id)
	{
		if (!zanS.Contains(id))
		{
			goodBt.gameObject.SetActive(true);
		}
		else
		{
			goodBt.gameObject.SetActive(false);
		}
		contentTxt.text = string.Empty;
		currentId = id;
		AppGlobal.UM.loding.showLoding();
		HttpUtil httpUtil = new HttpUtil();
		WWWForm wWWForm = new WWWForm();
		wWWForm.AddField("id", JHCodeUtil.Encrypt(id, AppGlobal.MMKey));
		httpUtil.resultHandler += new HttpUtil.ResultEvent(getMaoXianGlvInfo_resultHandler);
		httpUtil.post(AppGlobal.SERVER_IP + ServerAction.getMaoXianGlvInfo, wWWForm, false);
	}

	private void getMaoXianGlvInfo_resultHandler(WWW www, JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding();
		if (www.error != null)
		{
			AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null)
		{
			Debug.Log("json空的");
			return;
		}
		if (jd["state"].ToString() != "1")
		{
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
			return;
		}
		currentTxt.text = jd["des"].ToString();
	}

	public void close()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void doGood()
	{
		// The id is recorded and the button hidden before the request is sent, so the like stays
		// disabled even if the request fails.
		zanS.Add(currentId);
		AppGlobal.UM.loding.showLoding();
		goodBt.gameObject.SetActive(false);
		HttpUtil httpUtil = new HttpUtil();
		WWWForm wWWForm = new WWWForm();
		wWWForm.AddField("currentId", JHCodeUtil.Encrypt(currentId, AppGlobal.MMKey));
		httpUtil.resultHandler += new HttpUtil.ResultEvent(doGood_resultHandler);
		httpUtil.post(AppGlobal.SERVER_IP + ServerAction.doGood, wWWForm, false);
	}

	private void doGood_resultHandler(WWW www, JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding();
		if (www.error != null)
		{
			AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null)
		{
			Debug.Log("json空的");
			return;
		}
		AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
	}

	public void editGongLv()
	{
		// Writing needs an adventure level above the opened level; for example, `opLv` 5 needs
		// `maoxianLevel` 6 or more.
		if (AppGlobal.UM.maoxianLevel <= opLv)
		{
			AppGlobal.UM.messageRect.showMessage("通过本关卡，即可编写该关卡攻略！");
			return;
		}
		editorGm.SetActive(true);
	}

	public void edCloseOk()
	{
		editorGm.SetActive(false);
	}

	public void upGongLv()
	{
		// The minimum counts trimmed text but the maximum counts raw text; for example, "  abc  "
		// fails as 3 characters, and 389 characters with spaces still fails.
		if (contentTxt.text.Trim().Length < 10)
		{
			AppGlobal.UM.messageRect.showMessage("攻略最少10个字噢");
			return;
		}
		if (contentTxt.text.Length > 388)
		{
			AppGlobal.UM.messageRect.showMessage("攻略最高支持388个字符,当前：" + contentTxt.text.Length);
			return;
		}
		AppGlobal.UM.loding.showLoding();
		HttpUtil httpUtil = new HttpUtil();
		WWWForm wWWForm = new WWWForm();
		wWWForm.AddField("txt", JHCodeUtil.Encrypt(contentTxt.text, AppGlobal.MMKey));
		wWWForm.AddField("lv", JHCodeUtil.Encrypt(opLv.ToString(), AppGlobal.MMKey));
		httpUtil.resultHandler += new HttpUtil.ResultEvent(upGongLv_resultHandler);
		httpUtil.post(AppGlobal.SERVER_IP + ServerAction.upGongLv, wWWForm, false);
	}

	private void upGongLv_resultHandler(WWW www, JsonData jd)
	{
		AppGlobal.UM.loding.closeLoding();
		if (www.error != null)
		{
			AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
			return;
		}
		if (jd == null)
		{
			Debug.Log("json空的");
			return;
		}
		AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
		if (jd["state"].ToString() != "1")
		{
			return;
		}
		// The editor closes only when the server accepts; otherwise it stays open with the text
		// kept.
		editorGm.SetActive(false);
	}

	public Button maoXianItem;

	public Transform parentContent;

	public Text currentTxt;

	private int opLv = 1;

	private List<string> dic = new List<string>();

	private List<string> zanS = new List<string>();

	private string currentId = "-1";

	public Button goodBt;

	public GameObject editorGm;

	public InputField contentTxt;
}
