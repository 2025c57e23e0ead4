/*
 * Runs an activity window. On start it asks the server for the activity list and builds one
 * left-hand button for each open activity. Every button click goes through doClick to a request
 * whose handler fills the matching right-hand panel. Most panel handlers close the loading
 * indicator and stop on a network error, a null reply or a non-success state; they then build
 * reward rows whose claim buttons post an id encrypted with MMKey and mark the row claimed on
 * success. The wish panel shares minute and isLingQu, the capture panel keeps its daily window in
 * st1 and end1 for a repeating updateTime, and a box purchase keeps its row in xianGouCurrentItem
 * until the reply arrives.
 */
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using System;
using Encode;

/// <summary>
/// Sits on the window root, so the Destroy(this.gameObject) calls in the recharge and adventure
/// shortcuts close the whole window, not just one panel.
/// </summary>
public class HuoDongCtrl : MonoBehaviour
{
	/// <summary>
	/// Swapped onto the buttons of rows that are claimed, unreached or sold out, so those rows look
	/// disabled next to the prefab's normal button sprite.
	/// </summary>
	public Sprite Bg_Bt; //获取红包按钮背景
	public Button panelColseButton;          //面板关闭按钮
	public Transform leftParent;             //左侧按钮内容父级
	public Transform rightMask;              //右侧遮罩
	public Transform rightLunchUI;           //右侧午餐面板
	public Transform rightChargeUI;          //右侧累计充值面板
	public Transform xianShiChonZhiUI;				//限时充值
	public Transform xianGouLiHeUI;					//限购礼盒
	public Transform rightExchangeUI;        //左侧兑换面板
	public Transform rightWishUI;            //左侧许愿面板
	public Transform danBiUI;						//单笔充值UI
	public Transform LJXHUI;							//累计消耗钻石UI
	public Transform SWLUI;								//食物链UI
	public Transform MXUI;								//冒险UI
	public Transform XSBZUI;							//限时捕捉UI
	public Transform duiHuanPanel;				//兑换面板
	/// <summary>
	/// Read from AssetManager.instance in Start; initPanel builds the list only when this is not
	/// null, so without a manager the window stays empty.
	/// </summary>
	AssetManager aManager;									//整个资源管理器存放的是该面板所有需要显示的信息
	//这里存放的父级，用于生成的
	//创建每个左侧按钮的预制
	public GameObject hd_leftButton;
	public GameObject hd_rightChargeItem;//累计充值Item
	public GameObject hd_DanBiCZItem;//单笔充值Item
	public GameObject hd_LJXHItem;//累计消耗item
	public GameObject hd_SWLItem;//食物链Item
	public GameObject hd_MXItem;//冒险Item
	public GameObject hd_DuiHuanItem;//兑换条目
	public GameObject hd_CreateMonItem;					//创造异形条目
	/// <summary>
	/// Zero opens the first open activity in the reply. Any other value is passed to doClick as an
	/// activity id, and the left button is highlighted only if huoDongNum - 1 equals its index in
	/// the data, where closed entries also count.
	/// </summary>
	public int huoDongNum; //活动序列
	[HideInInspector]
	public ShowFuli showFuli;
	Image wishImage1, wishImage2;						//许愿第一第二个按钮
	/// <summary>
	/// True when the main wish button makes a free new wish (server state 2, or after a prize is
	/// taken). False when it asks for a paid refresh of the running wish.
	/// </summary>
	bool isLingQu;
	Text WishButtonText;
	Text leftTimeText;								//左侧时间
	Text diamondNumText;							//钻石数量显示
	/// <summary>
	/// Minutes left before the current wish can be claimed. getWishResult and DoWish set it from
	/// the server, and showTime counts it down once a minute.
	/// </summary>
	int minute;												//时间
	private Text XSBZShowTxt;					// 限时捕捉说明
	private Text XSBZShowTxt2;					// 限时捕捉倒计时
	/// <summary>
	/// Fractional hours of the day, so 9.5 means 9:30. updateTime compares st1 * 3600 and end1 *
	/// 3600 with seconds since local midnight.
	/// </summary>
	private float st1;								// 开始小时数
	private float end1;								// 结束小时数

	/// <summary>
	/// Activity ids of the open entries, in list order. With huoDongNum 0, element 0 picks the
	/// default panel. updateContent only appends to it.
	/// </summary>
	List<string> huoDongIds = new List<string>();
	/// <summary>
	/// The limited-box row whose purchase is waiting for a reply. buyXianGou_resultHandler updates
	/// whichever row this holds, so starting a second purchase before the first reply moves the
	/// update to the newer row.
	/// </summary>
	Transform xianGouCurrentItem;
	void Start()
	{
		aManager = AssetManager.instance;
		// The list request is posted from a coroutine after a 0.1-second wait, so fields assigned
		// in the same frame the window was instantiated are in place before the reply is handled.
		StartCoroutine(getActivity());
	}
	void show(JsonData jd)
	{
		StartCoroutine(initPanel(jd));
	}
	IEnumerator getActivity()
	{
		yield return new WaitForSeconds(0.1f);
		HttpUtil activityMsg = new HttpUtil();
		activityMsg.resultHandler += new HttpUtil.ResultEvent(activityMsg_resultHandler);
		WWWForm wf = new WWWForm();
		// activityMsg_resultHandler never closes this indicator; the panel handlers reached
		// through updateContent's doClick call closeLoding.
		AppGlobal.UM.loding.showLoding();
		activityMsg.post(AppGlobal.SERVER_IP + ServerAction.getActivity, wf);
	}
	/// <summary>
	/// Success is the string state "1"; any other state shows the server's msg. A network error or
	/// a null body ends here and leaves the left list empty.
	/// </summary>
	void activityMsg_resultHandler(WWW www, JsonData jd)
	{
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
		if (jd["state"].ToString() == "1")
		{
			show(jd);
		}
		else
		{
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
		}
	}

	/// <summary>
	/// 执行打开面板动作
	/// </summary>
	/// <returns>The panel.</returns>
	/// <param name="jd">Jd.</param>
	IEnumerator initPanel(JsonData jd)
	{
		// Waiting zero seconds still yields, so the list is built on a later frame instead of
		// inside the network callback.
		yield return new WaitForSeconds(0.0f);
		if (aManager != null)
		{
			//得到左侧数据
			updateContent(jd);
		}
	}

	/// <summary>
	/// 关闭福利系统
	/// </summary>
	public void ExitPanel()
	{
		// Empties the hDResult array in the red-point data of the HttpGetMsg object at
		// Window/dialog/getMsg, so the per-activity badges that updateContent draws from it are
		// not drawn on the next open. The window is then destroyed.
		JsonData hdResultJd = JHJsonUtils.optionJson(GameObject.Find("Window/dialog/getMsg").GetComponent<HttpGetMsg>().getRedPointData, "hDResult");
		if (hdResultJd != null)
		{
			hdResultJd.Clear();
			GameObject.Find("Window/dialog/getMsg").GetComponent<HttpGetMsg>().getRedPointData["hDResult"] = hdResultJd;
		}
		AppGlobal.UM.destroyGm(gameObject);
	}

	/// <summary>
	/// 刷新左侧USUI
	/// </summary>
	/// <param name="jd">Jd.</param>
	void updateContent(JsonData jd)
	{
		//首先删除所有元素
		deleLeftPanels();
		// Each entry carries huodong (the label), isOpen ("1" to show the entry) and type (the
		// activity id, also used as the sprite name under Resources/Fuli).
		JsonData jsonData = jd["data"];
		// Lists activities with something pending. Entries whose key equals an activity id get a
		// red-dot badge on that activity's button.
		JsonData hdResultJd = JHJsonUtils.optionJson(GameObject.Find("Window/dialog/getMsg").GetComponent<HttpGetMsg>().getRedPointData, "hDResult");
		for (int i = 0; i < jsonData.Count; i++)
		{
			JsonData ad = jsonData[i];

			string huoDongName = ad["huodong"].ToString();
			string IsOpen = ad["isOpen"].ToString();
			string id = ad["type"].ToString();

			if (IsOpen.Equals("1"))
			{

				// Closed entries are skipped, so once any entry is closed the button index and the
				// data index i no longer match.
				GameObject lBut = GameObject.Instantiate(hd_leftButton) as GameObject;
				lBut.transform.SetParent(leftParent, false);

				Text lText = lBut.transform.Find("Text").GetComponent<Text>();
				lText.text = huoDongName;
				Image lImg = lBut.transform.Find("Image").GetComponent<Image>();
				lImg.overrideSprite = Resources.Load<Sprite>("Fuli/" + id);
				lImg.SetNativeSize();

				Button btn = lBut.GetComponent<Button>();

				//给每个按钮添加点击事件
				string tempName = huoDongName;
				//将活动id添加到集合中，用来显示当前点击面板
				huoDongIds.Add(id);
				// Clicking loads that activity's panel and moves the highlight. id and tempName
				// are declared inside the loop body, so every listener keeps its own values
				// instead of the last iteration's.
				btn.onClick.AddListener(delegate ()
				{
					doClick(id);
					ReshLeftBtImage(btn);
					print("ItName=" + tempName);
				});
				//吉领取了第几个，就显示第几个选项
				if (huoDongNum != 0 && huoDongNum - 1 == i)
				{
					ReshLeftBtImage(btn);
				}

				if (hdResultJd != null)
				{
					for (int h = 0; h < hdResultJd.Count; h++)
					{
						if (JHJsonUtils.optionString(hdResultJd[h], "key") == id)
						{
							// Draws the badge at a fixed offset and scale on this button and adds
							// a second listener that removes it on click. Both listeners stay on
							// the button, so later clicks call DestoryTipsHas again.
							AppGlobal.UM.ShowTipsHas(lBut.transform, new Vector3(86, 21, 0), new Vector3(0.9f, 0.9f, 1f));

							btn.onClick.AddListener(delegate ()
							{
								AppGlobal.UM.DestoryTipsHas(btn.transform);
							});
						}
					}
				}
			}
		}
		//打开的是签到系统的打开面板
		if (huoDongNum == 0)
		{
			//默认现实的右侧面板
			doClick(huoDongIds[huoDongNum]);
			// With huoDongNum 0 the first open activity is shown and the first child button is
			// highlighted. Both reads index element 0 directly, so at least one activity must be
			// open.
			ReshLeftBtImage(leftParent.GetChild(0).GetComponent<Button>());
		}
		else
		{
			//默认现实的右侧面板
			doClick(huoDongNum.ToString());
		}
		// During the new-player guide at adventure level 22 with newToEat set, the free-lunch
		// panel (id "1") is requested after the default one. The guide dialog then starts, and the
		// button whose label is 免费大餐 is highlighted by matching its text.
		if (AppGlobal.UM.maoxianLevel == 22 && AppGlobal.UM.newPlayerGuide.newToEat)
		{
			print("引导福利");
			doClick("1");
			AppGlobal.UM.newPlayerGuide.TalkInFistFuLi();
			for (int i = 0; i < leftParent.childCount; i++)
			{
				if (leftParent.GetChild(i).Find("Text").GetComponent<Text>().text == "免费大餐")
				{
					ReshLeftBtImage(leftParent.GetChild(i).GetComponent<Button>());
				}
			}

		}
	}


	/// <summary>
	/// 刷新左侧按钮【当点击左侧按钮时】
	/// </summary>
	/// <param name="bt">Bt.</param>
	void ReshLeftBtImage(Button bt)
	{
		// Turns off the show child of every left button and then turns it on for bt, so exactly
		// one button looks selected. Passing null clears them all.
		for (int i = 0; i < leftParent.childCount; i++)
		{
			leftParent.GetChild(i).Find("show").gameObject.SetActive(false);
		}
		if (bt != null)
		{
			bt.transform.Find("show").gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// 点击左侧活动id  会接收  左侧活动  和  右侧活动
	/// 【目前只有右侧活动】
	/// </summary>
	/// <param name="hdId">Hd identifier.</param>
	public void doClick(string hdId)
	{
		//1、当点击左侧按钮时：
		//获取点击按钮的活动id，然后根据活动id去获取右侧信息
		//添加一个活动的加载圈
		getRightInfoMessageByAcName(hdId);
	}

	/// <summary>
	/// 参数是活动id  
	/// 【目前只有右侧活动需要】左侧不需要，左侧按钮点击
	/// 想通，名称通过名称判断是哪个面板的信息
	/// </summary>
	void getRightInfoMessageByAcName(string hdId)
	{
		// The form stays empty for every case. The shared HttpUtil gets exactly one result handler
		// from the chosen case before it posts.
		WWWForm wwwForm = new WWWForm();
		AppGlobal.UM.loding.showLoding();
		// All right-hand panels are hidden first, so after a click only the panel turned on by the
		// matching case is visible.
		HttpUtil getRightMessage = new HttpUtil();

		//禁用所有名片条目
		HideRightPanels();

		//先隐藏所有面板，然后找到对应name面板（面板为父级），然后开启，在该面板下找
		//到content将信息显示出来

		//获取活动信息：根据活动id获取  1-免费大餐  2-免费许愿
		switch (hdId)
		{
			// Cases that rebuild rows destroy the old rows here. Destroy takes effect at the end
			// of the frame, and the new rows are added only when the reply arrives on a later
			// frame.
			case "3":
				Transform hdContent = rightChargeUI.Find("scrollRect/content");
				//先销毁content下的所有子物体
				foreach (Transform t in hdContent)
				{
					Destroy(t.gameObject);
				}
				getRightMessage.resultHandler += new HttpUtil.ResultEvent(TotalChargeRightInfoResult);
				getRightMessage.post(AppGlobal.SERVER_IP + ServerAction.getLJCZActivity, wwwForm);
				rightChargeUI.gameObject.SetActive(true);

				break;
			case "4":
				getRightMessage.resultHandler += new HttpUtil.ResultEvent(ExchangInTimeRightInfoResult);
				getRightMessage.post(AppGlobal.SERVER_IP + ServerAction.getExchangeActivity, wwwForm);
				rightExchangeUI.gameObject.SetActive(true);
				break;
			// The switch keys are the type ids from the activity list; an id with no case posts
			// nothing and leaves every right panel hidden.
			case "1":
				getRightMessage.resultHandler += new HttpUtil.ResultEvent(getFreeLunchResult);
				getRightMessage.post(AppGlobal.SERVER_IP + ServerAction.getLunchInfoUrl, wwwForm);
				rightLunchUI.gameObject.SetActive(true);
				break;
			case "2":
				getRightMessage.resultHandler += new HttpUtil.ResultEvent(getWishResult);
				getRightMessage.post(AppGlobal.SERVER_IP + ServerAction.getWishInfoUrl, wwwForm);
				rightWishUI.gameObject.SetActive(true);

				break;
			case "6":
				Transform danBiContent = danBiUI.Find("GameObject/content");
				//先销毁content下的所有子物体
				foreach (Transform t in danBiContent)
				{
					Destroy(t.gameObject);
				}
				getRightMessage.resultHandler += new HttpUtil.ResultEvent(getDanBiResult);
				getRightMessage.post(AppGlobal.SERVER_IP + ServerAction.getDailyCZ, wwwForm);
				danBiUI.gameObject.SetActive(true);
				break;
			case "7":
				Transform LJXHContent = LJXHUI.Find("GameObject/content");
				//先销毁content下的所有子物体
				foreach (Transform t in LJXHContent)
				{
					Destroy(t.gameObject);
				}
				getRightMessage.resultHandler += new HttpUtil.ResultEvent(getLJXHResult);
				getRightMessage.post(AppGlobal.SERVER_IP + ServerAction.getHdXhzs, wwwForm);
				LJXHUI.gameObject.SetActive(true);
				break;
			case "8":
				Transform SWLContent = SWLUI.Find("GameObject/content");
				//先销毁content下的所有子物体
				foreach (Transform t in SWLContent)
				{
					Destroy(t.gameObject);
				}
				getRightMessage.resultHandler += new HttpUtil.ResultEvent(getSWLResult);
				getRightMessage.post(AppGlobal.SERVER_IP + ServerAction.getSWL, wwwForm);
				SWLUI.gameObject.SetActive(true);
				break;
			case "9":
				Transform MXContent = MXUI.Find("GameObject/content");
				//先销毁content下的所有子物体
				foreach (Transform t in MXContent)
				{
					Destroy(t.gameObject);
				}
				getRightMessage.resultHandler += new HttpUtil.ResultEvent(getMXResult);
				getRightMessage.post(AppGlobal.SERVER_IP + ServerAction.getMx, wwwForm);
				MXUI.gameObject.SetActive(true);
				break;
			case "10":
				getRightMessage.resultHandler += new HttpUtil.ResultEvent(getXSBZResult);
				getRightMessage.post(AppGlobal.SERVER_IP + ServerAction.getXSBZ, wwwForm);
				XSBZUI.gameObject.SetActive(true);
				break;
			// Cases 11, 12 and 17 post nothing and open their own dialog under Window/dialog
			// instead, so they close the loading indicator that was shown above.
			case "11":
				AppGlobal.UM.loding.closeLoding();
				SignSystem s = Instantiate(Resources.Load<SignSystem>("dialog/SignSystem"));
				s.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
				s.openSign(false);
				break;
			case "12":
				AppGlobal.UM.loding.closeLoding();
				KaiFuSignSys ks = GameObject.Instantiate(Resources.Load<KaiFuSignSys>("dialog/KaiFuSignSystem"));
				ks.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
				ks.openSign(false);
				break;
			case "13":
				Transform transform = duiHuanPanel.Find("GameObject/content");
				foreach (Transform t in transform)
				{
					Destroy(t.gameObject);
				}

				getRightMessage.resultHandler += new HttpUtil.ResultEvent(getDuiHuanResult);
				getRightMessage.post(AppGlobal.SERVER_IP + ServerAction.getBzdhInfo, wwwForm);
				duiHuanPanel.gameObject.SetActive(true);
				break;
			case "14":
				Transform xianshiChongZhiContent = xianShiChonZhiUI.Find("scrollRect/content");
				//先销毁content下的所有子物体
				foreach (Transform t in xianshiChongZhiContent)
				{
					Destroy(t.gameObject);
				}
				getRightMessage.resultHandler += new HttpUtil.ResultEvent(xianShiChongZhiResult);
				getRightMessage.post(AppGlobal.SERVER_IP + ServerAction.getXianShiChongZhi, wwwForm);
				xianShiChonZhiUI.gameObject.SetActive(true);
				break;
			// The creation panel is found by name under rightMask, not through a serialized field.
			// Its hint text is blanked until refreshUi fills it from the reply.
			case "16":
				Transform root = rightMask.transform.Find("CreateMonster");
				Transform content = root.Find("GameObject/content");
				foreach (Transform t in content)
				{
					Destroy(t.gameObject);
				}
				Text yxtext = root.Find("yxtext").GetComponent<Text>();
				yxtext.text = string.Empty;
				getRightMessage.resultHandler += CreateMon_result;
				getRightMessage.post(AppGlobal.SERVER_IP + ServerAction.getZSCreateMonsterInfo, wwwForm);
				root.gameObject.SetActive(true);
				break;
			case "17":
				AppGlobal.UM.loding.closeLoding();
				FestivalExchange festivalExchange = GameObject.Instantiate(Resources.Load<FestivalExchange>("dialog/FestivalExchange"));
				festivalExchange.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
				break;
			case "18":
				Transform xgLiHeContent = xianGouLiHeUI.Find("scrollRect/content");
				//先销毁content下的所有子物体
				foreach (Transform t in xgLiHeContent)
				{
					Destroy(t.gameObject);
				}
				getRightMessage.resultHandler += new HttpUtil.ResultEvent(getXSLHResult);
				getRightMessage.post(AppGlobal.SERVER_IP + ServerAction.getXianGouList, wwwForm);
				xianGouLiHeUI.gameObject.SetActive(true);
				break;

		}

	}
	/// <summary>
	/// 限时充值
	/// </summary>
	/// <param name="www">Www.</param>
	/// <param name="jd">Jd.</param>
	void xianShiChongZhiResult(WWW www, JsonData jd)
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
		Transform content = xianShiChonZhiUI.Find("scrollRect/content");
		// rechargeRMB is parsed as a float and shown with no decimals, so 128.6 is shown as 129.
		// The same value is compared with each tier below.
		float totalRechargeMoney = float.Parse(jd["rechargeRMB"].ToString());
		Text currentChongzhiText = xianShiChonZhiUI.Find("Image/chongzhiTxt").GetComponent<Text>();
		currentChongzhiText.text = "当前充值:" + string.Format("{0:F0}", totalRechargeMoney) + "元";
		DateTime lastDateTime = DateTime.Parse(jd["time"]["lastTime"].ToString());
		DateTime startDateTime = DateTime.Parse(jd["time"]["starttime"].ToString());
		// The span is the server's lastTime minus starttime. 365 days or more is shown as a
		// permanent activity; anything shorter is shown as days, hours and minutes, for example
		// 2天3小时15分钟.
		TimeSpan deadline = lastDateTime - startDateTime;
		Text hdTimeTxt = xianShiChonZhiUI.Find("hdTime").GetComponent<Text>();
		if (deadline.Days < 365)
		{
			hdTimeTxt.text = "活动还剩:" + deadline.Days + "天" + deadline.Hours + "小时" + deadline.Minutes + "分钟";
		}
		else
		{
			hdTimeTxt.text = "活动长期有效";
		}
		JsonData sumChongZhiData = jd["sumChongZhiData"];
		List<GameObject> hdObjFinishList = new List<GameObject>();
		for (int i = 0; i < sumChongZhiData.Count; i++)
		{
			JsonData t_jd = sumChongZhiData[i];
			int hdid = JHJsonUtils.optionInt(t_jd, "id");
			float tagetRmb = float.Parse(t_jd["tagetRmb"].ToString());
			// Each reward field jl1 to jl4 is "iconId*count". A missing field leaves the id at 0
			// and hides that slot, while "1001*5" shows icon 1001 with ×5 and opens its details
			// when clicked.
			int jlIconId1 = 0, Count1 = 0, jlIconId2 = 0, Count2 = 0, jlIconId3 = 0, Count3 = 0, jlIconId4 = 0, Count4 = 0;
			if (JHJsonUtils.optionString(t_jd, "jl1") != null)
			{
				jlIconId1 = int.Parse(JHJsonUtils.optionString(t_jd, "jl1").Split('*')[0]);
				Count1 = int.Parse(JHJsonUtils.optionString(t_jd, "jl1").Split('*')[1]);
			}
			if (JHJsonUtils.optionString(t_jd, "jl2") != null)
			{
				jlIconId2 = int.Parse(JHJsonUtils.optionString(t_jd, "jl2").Split('*')[0]);
				Count2 = int.Parse(JHJsonUtils.optionString(t_jd, "jl2").Split('*')[1]);
			}
			if (JHJsonUtils.optionString(t_jd, "jl3") != null)
			{
				jlIconId3 = int.Parse(JHJsonUtils.optionString(t_jd, "jl3").Split('*')[0]);
				Count3 = int.Parse(JHJsonUtils.optionString(t_jd, "jl3").Split('*')[1]);
			}
			if (JHJsonUtils.optionString(t_jd, "jl4") != null)
			{
				jlIconId4 = int.Parse(JHJsonUtils.optionString(t_jd, "jl4").Split('*')[0]);
				Count4 = int.Parse(JHJsonUtils.optionString(t_jd, "jl4").Split('*')[1]);
			}
			// Slot 5 has no source field in this reply, so its id stays 0 and the fifth slot is
			// always hidden.
			int jlIconId5 = 0;
			int isLq = JHJsonUtils.optionInt(t_jd, "isLq");
			GameObject hdObj = GameObject.Instantiate(hd_rightChargeItem) as GameObject;
			hdObj.transform.SetParent(content, false);
			Image jlImg1 = hdObj.transform.Find("1/Image").GetComponent<Image>();
			if (jlIconId1 != 0)
			{
				jlImg1.overrideSprite = JhUtils.getWuPiIcon(jlIconId1.ToString());
				jlImg1.GetComponent<Button>().onClick.AddListener(() =>
				{
					AppGlobal.UM.zhuangBeiDes.openZbInfo(jlIconId1.ToString());
				});
				Text num1 = jlImg1.transform.Find("num").GetComponent<Text>();
				num1.text = "×" + Count1.ToString();
			}
			else
			{
				jlImg1.transform.parent.gameObject.SetActive(false);
			}
			Image jlImg2 = hdObj.transform.Find("2/Image").GetComponent<Image>();
			if (jlIconId2 != 0)
			{
				jlImg2.overrideSprite = JhUtils.getWuPiIcon(jlIconId2.ToString());
				jlImg2.GetComponent<Button>().onClick.AddListener(() =>
				{
					AppGlobal.UM.zhuangBeiDes.openZbInfo(jlIconId2.ToString());
				});
				Text num2 = jlImg2.transform.Find("num").GetComponent<Text>();
				num2.text = "×" + Count2.ToString();
			}

			else
			{
				jlImg2.transform.parent.gameObject.SetActive(false);
			}

			Image jlImg3 = hdObj.transform.Find("3/Image").GetComponent<Image>();
			if (jlIconId3 != 0)
			{
				jlImg3.overrideSprite = JhUtils.getWuPiIcon(jlIconId3.ToString());
				jlImg3.GetComponent<Button>().onClick.AddListener(() =>
				{
					AppGlobal.UM.zhuangBeiDes.openZbInfo(jlIconId3.ToString());
				});
				Text num3 = jlImg3.transform.Find("num").GetComponent<Text>();
				num3.text = "×" + Count3.ToString();
			}
			else
			{
				jlImg3.transform.parent.gameObject.SetActive(false);
			}
			Image jlImg4 = hdObj.transform.Find("4/Image").GetComponent<Image>();
			if (jlIconId4 != 0)
			{
				jlImg4.overrideSprite = JhUtils.getWuPiIcon(jlIconId4.ToString());
				jlImg4.GetComponent<Button>().onClick.AddListener(() =>
				{
					AppGlobal.UM.zhuangBeiDes.openZbInfo(jlIconId4.ToString());
				});
				Text num4 = jlImg4.transform.Find("num").GetComponent<Text>();
				num4.text = "×" + Count4.ToString();
			}
			else
			{
				jlImg4.transform.parent.gameObject.SetActive(false);
			}
			Image jlImg5 = hdObj.transform.Find("5/Image").GetComponent<Image>();
			if (jlIconId5 != 0)
			{
				jlImg5.overrideSprite = JhUtils.getWuPiIcon(jlIconId5.ToString());
				jlImg5.GetComponent<Button>().onClick.AddListener(() =>
				{
					AppGlobal.UM.zhuangBeiDes.openZbInfo(jlIconId5.ToString());
				});
			}
			else
			{
				jlImg5.transform.parent.gameObject.SetActive(false);
			}
			Text XSCZTimeText = hdObj.transform.Find("czbg/Text").GetComponent<Text>();
			XSCZTimeText.text = "充值满\n" + tagetRmb.ToString() + "元";
			Button czBtn = hdObj.transform.Find("Button").GetComponent<Button>();
			Text btnDes = czBtn.GetComponentInChildren<Text>();
			Image btnImg = hdObj.transform.Find("Button").GetComponent<Image>();
			// A reached tier shows 可领取 until it is claimed. A claimed tier gets the disabled
			// sprite and is queued for the end of the list. An unreached tier keeps the prefab's
			// label.
			if (totalRechargeMoney >= tagetRmb)
			{
				if (isLq == 0)
				{
					btnDes.text = "<color=yellow>可领取</color>";
				}
				else
				{
					btnDes.text = "已领取";
					btnImg.sprite = Bg_Bt;
					hdObjFinishList.Add(hdObj);
				}
			}
			// Decisions use values captured when the row was built. A reached, unclaimed tier
			// posts its id as hid. An unreached tier opens the recharge screen and destroys this
			// window. A reached, claimed tier only logs.
			czBtn.onClick.AddListener(delegate ()
			{
				if (totalRechargeMoney >= tagetRmb)
				{
					if (isLq == 0)
					{
						print("领取");
						WWWForm wf = new WWWForm();
						AppGlobal.UM.loding.showLoding();
						//请求网络，然后通知给后台领取的是哪个钱数
						wf.AddField("hid", JHCodeUtil.Encrypt(hdid.ToString(), AppGlobal.MMKey));
						HttpUtil lq = new HttpUtil();
						lq.resultHandler += new HttpUtil.ResultEvent(delegate (WWW tempWWW, JsonData tempJd)
						{
							AppGlobal.UM.loding.closeLoding();
							if (tempWWW.error != null)
							{
								AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
								return;
							}
							if (jd == null)
							{
								Debug.Log("json空的");
								return;
							}
							if (tempJd["state"].ToString() != "1")
							{
								AppGlobal.UM.messageRect.showMessage(tempJd["msg"].ToString());
								return;
							}
							// On success the rewards are shown, the button is marked claimed, and
							// every listener is removed so the same tier cannot be posted twice.
							AppGlobal.UM.wuPinJLDig.showWuPin(tempJd["wuPins"]);
							btnDes.text = "已领取";
							btnImg.sprite = Bg_Bt;
							czBtn.transform.SetAsLastSibling();
							czBtn.onClick.RemoveAllListeners(); //移除点击事件
						});
						lq.post(AppGlobal.SERVER_IP + ServerAction.getXianShiChongZhiLQ, wf);
					}
					else
					{
						print("不能够领取");
					}
				}
				else
				{
					showFuli.CZJM.SetActive(true);
					Destroy(this.gameObject);
				}
			});
			// This runs inside the row loop, so each pass pushes the claimed rows behind every row
			// built so far. After the last pass all claimed rows sit at the end in their original
			// order.
			foreach (GameObject item in hdObjFinishList)
			{
				item.transform.SetAsLastSibling();
			}
		}
	}
	/// <summary>
	/// 累计充值
	/// </summary>
	/// <param name="www">Www.</param>
	/// <param name="jd">Jd.</param>
	void TotalChargeRightInfoResult(WWW www, JsonData jd)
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
		Transform content = rightChargeUI.Find("scrollRect/content");
		float totalRechargeMoney = float.Parse(jd["rechargeRMB"].ToString());
		Text currentChongzhiText = rightChargeUI.Find("Image/chongzhiTxt").GetComponent<Text>();
		currentChongzhiText.text = "当前充值:" + string.Format("{0:F0}", totalRechargeMoney) + "元";
		JsonData jsonData = jd["sumChongZhiData"];
		List<GameObject> hdObjFinishList = new List<GameObject>();
		// Counts tiers not yet reached. The loop stops after four such tiers have been built: with
		// 50 recharged and tiers 6, 30, 98, 198, 328, 648, 1000 in that order, six rows are built
		// and 1000 is skipped.
		int noMet = 0;
		for (int i = 0; i < jsonData.Count; i++)
		{
			if (noMet >= 4) break;
			JsonData t_jd = jsonData[i];
			int isLq = JHJsonUtils.optionInt(t_jd, "isLq");
			int hdid = JHJsonUtils.optionInt(t_jd, "id");
			float tagetRmb = float.Parse(t_jd["tagetRmb"].ToString());
			int jlIconId1 = 0, Count1 = 0, jlIconId2 = 0, Count2 = 0, jlIconId3 = 0, Count3 = 0, jlIconId4 = 0, Count4 = 0;
			if (JHJsonUtils.optionString(t_jd, "jl1") != null)
			{
				jlIconId1 = int.Parse(JHJsonUtils.optionString(t_jd, "jl1").Split('*')[0]);
				Count1 = int.Parse(JHJsonUtils.optionString(t_jd, "jl1").Split('*')[1]);
			}
			if (JHJsonUtils.optionString(t_jd, "jl2") != null)
			{
				jlIconId2 = int.Parse(JHJsonUtils.optionString(t_jd, "jl2").Split('*')[0]);
				Count2 = int.Parse(JHJsonUtils.optionString(t_jd, "jl2").Split('*')[1]);
			}
			if (JHJsonUtils.optionString(t_jd, "jl3") != null)
			{
				jlIconId3 = int.Parse(JHJsonUtils.optionString(t_jd, "jl3").Split('*')[0]);
				Count3 = int.Parse(JHJsonUtils.optionString(t_jd, "jl3").Split('*')[1]);
			}
			if (JHJsonUtils.optionString(t_jd, "jl4") != null)
			{
				jlIconId4 = int.Parse(JHJsonUtils.optionString(t_jd, "jl4").Split('*')[0]);
				Count4 = int.Parse(JHJsonUtils.optionString(t_jd, "jl4").Split('*')[1]);
			}
			int jlIconId5 = 0;
			GameObject hdObj = GameObject.Instantiate(hd_rightChargeItem) as GameObject;
			hdObj.transform.SetParent(content, false);
			Image jlImg1 = hdObj.transform.Find("1/Image").GetComponent<Image>();
			if (jlIconId1 != 0)
			{
				jlImg1.overrideSprite = JhUtils.getWuPiIcon(jlIconId1.ToString());
				jlImg1.GetComponent<Button>().onClick.AddListener(() =>
				{
					AppGlobal.UM.zhuangBeiDes.openZbInfo(jlIconId1.ToString());
				});
				Text num1 = jlImg1.transform.Find("num").GetComponent<Text>();
				num1.text = "×" + Count1.ToString();
			}
			else
			{
				jlImg1.transform.parent.gameObject.SetActive(false);
			}
			Image jlImg2 = hdObj.transform.Find("2/Image").GetComponent<Image>();
			if (jlIconId2 != 0)
			{
				jlImg2.overrideSprite = JhUtils.getWuPiIcon(jlIconId2.ToString());
				jlImg2.GetComponent<Button>().onClick.AddListener(() =>
				{
					AppGlobal.UM.zhuangBeiDes.openZbInfo(jlIconId2.ToString());
				});
				Text num2 = jlImg2.transform.Find("num").GetComponent<Text>();
				num2.text = "×" + Count2.ToString();
			}
			else
			{
				jlImg2.transform.parent.gameObject.SetActive(false);
			}

			Image jlImg3 = hdObj.transform.Find("3/Image").GetComponent<Image>();
			if (jlIconId3 != 0)
			{
				jlImg3.overrideSprite = JhUtils.getWuPiIcon(jlIconId3.ToString());
				jlImg3.GetComponent<Button>().onClick.AddListener(() =>
				{
					AppGlobal.UM.zhuangBeiDes.openZbInfo(jlIconId3.ToString());
				});
				Text num3 = jlImg3.transform.Find("num").GetComponent<Text>();
				num3.text = "×" + Count3.ToString();
			}
			else
			{
				jlImg3.transform.parent.gameObject.SetActive(false);
			}
			Image jlImg4 = hdObj.transform.Find("4/Image").GetComponent<Image>();
			if (jlIconId4 != 0)
			{
				jlImg4.overrideSprite = JhUtils.getWuPiIcon(jlIconId4.ToString());
				jlImg4.GetComponent<Button>().onClick.AddListener(() =>
				{
					AppGlobal.UM.zhuangBeiDes.openZbInfo(jlIconId4.ToString());
				});
				Text num4 = jlImg4.transform.Find("num").GetComponent<Text>();
				num4.text = "×" + Count4.ToString();
			}
			else
			{
				jlImg4.transform.parent.gameObject.SetActive(false);
			}
			Image jlImg5 = hdObj.transform.Find("5/Image").GetComponent<Image>();
			if (jlIconId5 != 0)
			{
				jlImg5.overrideSprite = JhUtils.getWuPiIcon(jlIconId5.ToString());
				jlImg5.GetComponent<Button>().onClick.AddListener(() =>
				{
					AppGlobal.UM.zhuangBeiDes.openZbInfo(jlIconId5.ToString());
				});
			}
			else
			{
				jlImg5.transform.parent.gameObject.SetActive(false);
			}
			Text LJCZTimeText = hdObj.transform.Find("czbg/Text").GetComponent<Text>();
			// Same row layout as the limited-time list; only the label, the four-tier cut-off and
			// the claim URL differ.
			LJCZTimeText.text = "累计充值\n" + tagetRmb.ToString() + "元";
			Button czBtn = hdObj.transform.Find("Button").GetComponent<Button>();
			Text btnDes = czBtn.GetComponentInChildren<Text>();
			Image btnImg = hdObj.transform.Find("Button").GetComponent<Image>();
			if (totalRechargeMoney >= tagetRmb)
			{
				if (isLq == 0)
				{
					btnDes.text = "<color=yellow>可领取</color>";
				}
				else
				{
					btnDes.text = "已领取";
					btnImg.sprite = Bg_Bt;
					hdObjFinishList.Add(hdObj);
				}
			}
			else
			{
				noMet++;
			}
			czBtn.onClick.AddListener(delegate ()
			{
				if (totalRechargeMoney >= tagetRmb)
				{
					if (isLq == 0)
					{
						print("领取");
						WWWForm wf = new WWWForm();
						AppGlobal.UM.loding.showLoding();
						//请求网络，然后通知给后台领取的是哪个钱数
						wf.AddField("hid", JHCodeUtil.Encrypt(hdid.ToString(), AppGlobal.MMKey));
						HttpUtil lq = new HttpUtil();
						lq.resultHandler += new HttpUtil.ResultEvent(delegate (WWW tempWWW, JsonData tempJd)
						{
							AppGlobal.UM.loding.closeLoding();
							if (tempWWW.error != null)
							{
								AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
								return;
							}
							if (jd == null)
							{
								Debug.Log("json空的");
								return;
							}
							if (tempJd["state"].ToString() != "1")
							{
								AppGlobal.UM.messageRect.showMessage(tempJd["msg"].ToString());
								return;
							}
							AppGlobal.UM.wuPinJLDig.showWuPin(tempJd["wuPins"]);
							btnDes.text = "已领取";
							btnImg.sprite = Bg_Bt;
							czBtn.transform.SetAsLastSibling();
							czBtn.onClick.RemoveAllListeners(); //移除点击事件
						});
						lq.post(AppGlobal.SERVER_IP + ServerAction.getLqLJCZ, wf);
					}
					else
					{
						print("不能够领取");
					}
				}
				else
				{
					showFuli.CZJM.SetActive(true);
					Destroy(this.gameObject);
				}
			});
			foreach (GameObject item in hdObjFinishList)
			{
				item.transform.SetAsLastSibling();
			}

		}
	}
	/// <summary>
	/// 限时兑换
	/// </summary>
	/// <param name="www">Www.</param>
	/// <param name="jd">Jd.</param>
	void ExchangInTimeRightInfoResult(WWW www, JsonData jd)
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
		GameObject p1 = rightExchangeUI.gameObject;
		Text leftTopDiamondNum = p1.transform.Find("Diamond/Button/Text").GetComponent<Text>();
		// The diamond and gold counters are copied from the main UI texts, not from this reply.
		leftTopDiamondNum.text = AppGlobal.UM.zuanShi.text;
		Text leftTopGoldNum = p1.transform.Find("gold/Text").GetComponent<Text>();
		leftTopGoldNum.text = AppGlobal.UM.jinBi.text;
		// Gold/Text and gold/Text are different children, because Transform.Find matches names
		// case-sensitively.
		Text discountTip = p1.transform.Find("Gold/Text").GetComponent<Text>();

		// gmct is how many items have been bought. A gmct of 0 or 1 gives v of 10 or more, so the
		// tip reads 购买任意打折 and prices stay whole; a gmct of 3 gives v = 8, shown as 8折.
		int v = 10 - int.Parse(jd["gmct"].ToString()) + 1;
		//10-已经购买的次数为可用的最大折扣值+1=折数
		if (v >= 10)
		{
			discountTip.text = "购买任意打折";
		}
		else
		{
			discountTip.text = "当前折扣:" + v + "折";
		}
		JsonData data = jd["data"];
		// Fixed slots Item1, Item2 and so on are filled from keys w1, w2 and so on, starting at 1
		// and stopping one short of the entry count of data. A value of "-1" marks the slot 已售完
		// and leaves its button and icon as they were.
		for (int i = 1; i < data.Count; i++)
		{
			int wpId_i;//索引
			string wpId;//物品id
			string buf = data["w" + i].ToString();
			string Item_i = string.Format("Item{0}", i);
			string diamondNumPath = Item_i + "/diamondNum";
			Text diamondTxt = p1.transform.Find(diamondNumPath).GetComponent<Text>();
			if (buf == "-1")
			{
				diamondTxt.text = "已售完";
				continue;
			}
			// A slot value is id|price|priceType|title. A priceType of "price" swaps the currency
			// icon to gold; any other value keeps the prefab's diamond.
			string[] des = buf.Split('|');
			//1170|1|zuanShi|蚩吻
			wpId_i = i;
			wpId = des[0];
			string diamondNum = des[1];
			// With a discount the shown price is (int)(price * v * 0.1) - 1, so 100 at v = 8 gives
			// 80 - 1 = 79. The figure is only displayed; the purchase sends just the slot index.
			if (v < 10)
			{
				//折扣小于10  应该判断他的折扣了
				diamondNum = ((int)(int.Parse(diamondNum) * (v * 0.1)) - 1).ToString();
			}
			string jgType = des[2];
			string title = des[3];

			string btnPath = Item_i + "/Button";
			//给每个购买按钮添加点击事件
			Button buyBtn = p1.transform.Find(btnPath).GetComponent<Button>();
			// The same slot objects are reused each time this panel loads, so old listeners are
			// removed before new ones are added.
			buyBtn.onClick.RemoveAllListeners();//移除
			//添加点击
			buyBtn.onClick.AddListener(delegate ()
			{
				//发送需要购买的那个的索引 wpId_1、wpId_2、wpId_3、wpId_4
				WWWForm wf = new WWWForm();
				AppGlobal.UM.loding.showLoding();
				// Sends the slot number, encrypted with MMKey, not the item id.
				wf.AddField("id", JHCodeUtil.Encrypt(wpId_i.ToString(), AppGlobal.MMKey));
				HttpUtil exchange = new HttpUtil();
				exchange.resultHandler += new HttpUtil.ResultEvent(delegate (WWW tempWWW, JsonData tempJd)
				{
					AppGlobal.UM.loding.closeLoding();
					if (tempWWW.error != null)
					{
						AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
						return;
					}
					if (jd == null)
					{
						Debug.Log("json空的");
						return;
					}
					if (tempJd["state"].ToString() != "1")
					{
						AppGlobal.UM.messageRect.showMessage(tempJd["msg"].ToString());
						return;
					}
					diamondTxt.text = "已售完";
					AppGlobal.UM.wuPinJLDig.showWuPin(tempJd["wuPins"]);
					AppGlobal.UM.zuanShi.text = tempJd["zuanShi"].ToString();
					AppGlobal.UM.jinBi.text = tempJd["jinbi"].ToString();
					leftTopDiamondNum.text = AppGlobal.UM.zuanShi.text;
					// After a purchase the panel reloads itself through id "4", which refreshes
					// the discount and every slot from the server.
					getRightInfoMessageByAcName("4");
				});
				exchange.post(AppGlobal.SERVER_IP + ServerAction.getExchangeUrl, wf);
			});
			string ttlePath = Item_i + "/title";
			Text ttleTxt = p1.transform.Find(ttlePath).GetComponent<Text>();
			ttleTxt.text = title;

			string diamondPath = Item_i + "/diamond";
			Image diamond = p1.transform.Find(diamondPath).GetComponent<Image>();

			//价格类型
			if (jgType == "price")
			{
				diamond.overrideSprite = showFuli.goldSp;
			}
			//显示对应钱
			diamondTxt.text = diamondNum;

			string picturePath = Item_i + "/Image/Icon";
			Image pictureImg = p1.transform.Find(picturePath).GetComponent<Image>();
			pictureImg.overrideSprite = JhUtils.getWuPiIcon(wpId);
			pictureImg.GetComponent<Button>().onClick.RemoveAllListeners();//移除
			pictureImg.GetComponent<Button>().onClick.AddListener(delegate ()
			{
				AppGlobal.UM.zhuangBeiDes.openZbInfo(wpId);
			});
		}
	}
	/// <summary>
	/// 午餐
	/// </summary>
	/// <param name="www">Www.</param>
	/// <param name="jd">Jd.</param>
	void getFreeLunchResult(WWW www, JsonData jd)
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
			AppGlobal.UM.messageRect.showMessage("" + jd["msg"]);
			return;
		}
		// Only canEat 1 lets the current meal be claimed. Any other value greys the button, and
		// clicking it then only shows a message.
		int canEat = JHJsonUtils.optionInt(jd, "canEat");
		GameObject lunchPanel = rightLunchUI.gameObject;
		Button getLunch = lunchPanel.transform.Find("GetLunch").GetComponent<Button>();
		getLunch.onClick.RemoveAllListeners();//移除
		if (canEat != 1)
		{
			getLunch.GetComponentInChildren<Text>().text = "已经领取";
			getLunch.GetComponent<Image>().color = Color.gray;
		}
		else
		{
			getLunch.GetComponentInChildren<Text>().text = "领取食物";
			getLunch.GetComponent<Image>().color = new Color(1, 1, 1, 1);
		}
		getLunch.onClick.AddListener(delegate ()
		{
			if (canEat != 1)
			{
				AppGlobal.UM.messageRect.showMessage("你这个点已经领取过体力了噢！");
			}
			else
			{
				WWWForm wf = new WWWForm();
				AppGlobal.UM.loding.showLoding();
				HttpUtil lunchPost = new HttpUtil();
				lunchPost.resultHandler += new HttpUtil.ResultEvent(delegate (WWW tempWWW, JsonData tempJd)
				{
					AppGlobal.UM.loding.closeLoding();
					if (tempWWW.error != null)
					{
						AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
						return;
					}
					if (jd == null)
					{
						Debug.Log("json空的");
						return;
					}
					if (tempJd["state"].ToString() != "1")
					{
						AppGlobal.UM.messageRect.showMessage("" + tempJd["msg"]);
						return;
					}
					//宴会按钮不可点击
					getLunch.GetComponentInChildren<Text>().text = "已经领取";
					getLunch.GetComponent<Image>().color = Color.gray;
					// Stamina in the main UI is replaced with the server's tiLi, and the server
					// msg is shown in a confirm dialog with no callbacks.
					AppGlobal.UM.TiLi = tempJd["tiLi"].ToString();
					AppGlobal.UM.dialogisOK.openDialog(tempJd["msg"].ToString(), "好的", "退出", null, null);
				});
				lunchPost.post(AppGlobal.SERVER_IP + ServerAction.getLunch, wf);
			}
		});
	}
	/// <summary>
	/// 许愿
	/// </summary>
	/// <param name="www">Www.</param>
	/// <param name="jd">Jd.</param>
	void getWishResult(WWW www, JsonData jd)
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
		// The wish panel is moved under rightMask so HideRightPanels, which walks rightMask's
		// children, hides it with the other panels. The references cached below are reused by
		// DoWish, getWishPrizeResult and showTime.
		GameObject wishPanel = rightWishUI.gameObject;
		//放入许愿面板
		wishPanel.transform.SetParent(rightMask, false);//重新设置父级即可

		//给许愿按钮绑定所需单价
		diamondNumText = wishPanel.transform.Find("GetWishUI/tip").GetComponent<Text>();
		wishImage1 = wishPanel.transform.Find("GetWishUI/Wish1/WishImage1").GetComponent<Image>();
		wishImage2 = wishPanel.transform.Find("GetWishUI/Wish2/WishImage2").GetComponent<Image>();
		leftTimeText = wishPanel.transform.Find("GetWishUI/OutTime").GetComponent<Text>();

		Button WishButton = wishPanel.transform.Find("GetWishUI/WishButton").GetComponent<Button>();
		WishButtonText = WishButton.GetComponentInChildren<Text>();

		//隐藏钻石数量
		diamondNumText.text = string.Empty;
		// State 0 is an error with a message. State 1 is a wish in progress with t minutes left
		// before the prize. State 2 means no wish is active and a free one can be made. Other
		// states only rebind the buttons.
		if (jd["state"].ToString() == "0")
		{
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
			return;
		}
		if (jd["state"].ToString() == "1")
		{
			JsonData tempjdd = jd["data"];

			//显示端没做相应验证,如果这两个id对应的不是武器,显示端会报错
			string wpAr_1 = JHJsonUtils.optionString(tempjdd, "wpId1");
			string wpAr_2 = JHJsonUtils.optionString(tempjdd, "wpId2");
			wishImage1.overrideSprite = JhUtils.getWuPiIcon(wpAr_1);
			wishImage1.GetComponent<Button>().onClick.RemoveAllListeners();
			wishImage1.GetComponent<Button>().onClick.AddListener(delegate ()
			{
				AppGlobal.UM.zhuangBeiDes.openZbInfo(wpAr_1);
			});
			wishImage2.overrideSprite = JhUtils.getWuPiIcon(wpAr_2);
			wishImage2.GetComponent<Button>().onClick.RemoveAllListeners();
			wishImage2.GetComponent<Button>().onClick.AddListener(delegate ()
			{
				AppGlobal.UM.zhuangBeiDes.openZbInfo(wpAr_2);

			});
			// A t above 0 restarts showTime by name; otherwise the prize is ready now.
			// StopCoroutine with a string only stops coroutines started with the same string,
			// which is why both calls use the name.
			leftTimeText.text = JHJsonUtils.optionInt(tempjdd, "t").ToString();
			minute = JHJsonUtils.optionInt(tempjdd, "t");
			isLingQu = false;
			WishButtonText.text = "刷新愿望";
			//如果是大于零说明，还没到时间领取愿望、、大于零，会显示倒计时

			if (minute > 0)
			{
				StopCoroutine("showTime");
				StartCoroutine("showTime");
				diamondNumText.text = "刷新愿望需花费";
				wishPanel.transform.Find("GetWishUI/tip/zuan").gameObject.SetActive(true);
			}
			else
			{
				diamondNumText.text = "刷新愿望需花费";
				leftTimeText.text = string.Format("可以领取愿望了");
				wishPanel.transform.Find("GetWishUI/tip/zuan").gameObject.SetActive(true);
			}
		}
		/*
		 * 当状态为：2的时候表示
		 * 1、是刚开始的状态
		 * */
		if (jd["state"].ToString() == "2")
		{
			diamondNumText.text = string.Empty;
			isLingQu = true;
			WishButtonText.text = "立即许愿";
			// With no active wish the timer reads 00:00 and both item slots show the default icon.
			leftTimeText.text = string.Format("剩余时间\n<size=30>{0:D2}:{1:D2}</size>", 0, 0);
			diamondNumText.text = "当前可以免费许愿";
			wishPanel.transform.Find("GetWishUI/tip/zuan").gameObject.SetActive(false);
			//物品清0
			wishImage1.overrideSprite = AppGlobal.UM.defaultSkIcon;
			wishImage2.overrideSprite = AppGlobal.UM.defaultSkIcon;
		}

		//如果按钮被点击

		WishButton.onClick.RemoveAllListeners();
		// isLingQu is read when the button is clicked, not when the listener is added, so DoWish
		// and getWishPrizeResult switch the button between a free wish and a 20-diamond refresh
		// without rebinding it. Both paths end in DoWish.
		WishButton.onClick.AddListener(delegate ()
		{


			//刷新愿望 或者 免费领取物品
			//刷新愿望表示:点击已经领取的愿望，刷新愿望为2
			if (isLingQu)
			{
				WWWForm wf = new WWWForm();
				AppGlobal.UM.loding.showLoding();
				HttpUtil getWish = new HttpUtil();
				//重新设置回调参数,对应面板请求处理结果
				getWish.resultHandler += new HttpUtil.ResultEvent(DoWish);
				//发送验证即点击免费领取还是刷新愿望
				//扣钻石动作刚开始是不收费的
				getWish.post(AppGlobal.SERVER_IP + ServerAction.getWishImgsUrl, wf);
			}
			else //点击刷新愿望
			{
				AppGlobal.UM.dialogisOK.openDialog("正在许愿中,刷新许愿需要20钻石!", "刷新愿望", "取消",
					new DialogisOK.DialogDelegate(refreshWish), null);
			}
		});

		// Claims the finished wish; getWishPrizeResult handles the reply.
		Button getPrizeButton = wishPanel.transform.Find("GetWishUI/GetWishButton").GetComponent<Button>();
		getPrizeButton.onClick.RemoveAllListeners();
		getPrizeButton.onClick.AddListener(delegate ()
		{
			WWWForm wf = new WWWForm();
			AppGlobal.UM.loding.showLoding();
			HttpUtil getWish = new HttpUtil();
			//重新设置回调参数,对应面板请求处理结果
			getWish.resultHandler += new HttpUtil.ResultEvent(getWishPrizeResult);
			getWish.post(AppGlobal.SERVER_IP + ServerAction.getWishPrize, wf);
		});
	}
	/// <summary>
	/// 刷新愿望
	/// </summary>
	void refreshWish()
	{
		//这是以钻石刷新愿望
		WWWForm wf = new WWWForm();
		// Runs only after the player confirms the refresh dialog. It posts the same URL, with the
		// same empty form and the same handler, as a free wish, so the client sends nothing to
		// tell the two apart.
		AppGlobal.UM.loding.showLoding();
		HttpUtil getWish = new HttpUtil();

		//重新设置回调参数,对应面板请求处理结果
		getWish.resultHandler += new HttpUtil.ResultEvent(DoWish);
		getWish.post(AppGlobal.SERVER_IP + ServerAction.getWishImgsUrl, wf);
	}
	/// <summary>
	/// 刷新愿望执行逻辑
	/// </summary>
	/// <param name="tempWWW">Temp WW.</param>
	/// <param name="tempJd">Temp jd.</param>
	void DoWish(WWW tempWWW, JsonData tempJd)
	{
		AppGlobal.UM.loding.closeLoding();
		if (tempWWW.error != null)
		{
			AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
			return;
		}
		if (tempJd == null)
		{
			Debug.Log("json空的");
			return;
		}
		if (tempJd["state"].ToString() == "0")
		{
			AppGlobal.UM.messageRect.showMessage(tempJd["msg"].ToString());
			return;
		}

		// wpArr must hold at least two entries. Their wpId values become the two wish icons, and
		// each icon opens its item's details.
		JsonData tempWpAr = tempJd["wpArr"];
		string wpAr1 = JHJsonUtils.optionString(tempWpAr[0], "wpId");
		string wpAr2 = JHJsonUtils.optionString(tempWpAr[1], "wpId");
		wishImage1.overrideSprite = JhUtils.getWuPiIcon(wpAr1);
		wishImage1.GetComponent<Button>().onClick.RemoveAllListeners();
		wishImage1.GetComponent<Button>().onClick.AddListener(delegate ()
		{
			AppGlobal.UM.zhuangBeiDes.openZbInfo(wpAr1);
		});
		wishImage2.overrideSprite = JhUtils.getWuPiIcon(wpAr2);
		wishImage2.GetComponent<Button>().onClick.RemoveAllListeners();
		wishImage2.GetComponent<Button>().onClick.AddListener(delegate ()
		{
			AppGlobal.UM.zhuangBeiDes.openZbInfo(wpAr2);
		});

		// The diamond count is replaced with the server's zuanshi. The countdown then restarts
		// from minute and the button switches to paid-refresh mode.
		AppGlobal.UM.zuanShi.text = tempJd["zuanshi"].ToString();

		isLingQu = false;
		minute = JHJsonUtils.optionInt(tempJd, "minute");
		isLingQu = false;
		diamondNumText.text = "刷新愿望需花费";
		rightWishUI.transform.Find("GetWishUI/tip/zuan").gameObject.SetActive(true);//显示钻石
		WishButtonText.text = "刷新许愿";
		StopCoroutine("showTime");
		StartCoroutine("showTime");
	}
	void getWishPrizeResult(WWW www, JsonData tempJd)
	{
		AppGlobal.UM.loding.closeLoding();
		if (www.error != null)
		{
			AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
			return;
		}
		if (tempJd == null)
		{
			Debug.Log("json空的");
			return;
		}
		if (tempJd["state"].ToString() == "0")
		{
			AppGlobal.UM.messageRect.showMessage(tempJd["msg"].ToString());
			return;
		}
		// After the prize is shown the button goes back to free-wish mode, and doClick("2")
		// reloads the wish panel from the server.
		isLingQu = true;
		WishButtonText.text = "立即许愿";
		AppGlobal.UM.wuPinJLDig.showWuPin(tempJd["wpData"]);
		diamondNumText.text = "当前可以免费许愿";
		rightWishUI.transform.Find("GetWishUI/tip/zuan").gameObject.SetActive(false);//隐藏钻石
		doClick("2");
	}
	//---------------------------
	/// <summary>
	/// 删除左侧按钮
	/// </summary>
	void deleLeftPanels()
	{
		// Destroy is deferred, so the old buttons stay children of leftParent until the end of the
		// frame.
		foreach (Transform item in leftParent)
		{
			Destroy(item.gameObject);
		}
	}
	/// <summary>
	/// 隐藏右侧名片条目
	/// </summary>
	void HideRightPanels()
	{
		// Children that carry a FriendInvitation are closed through its ClosePanel; every other
		// child is simply deactivated.
		foreach (Transform item in rightMask)
		{
			if (item.GetComponent<FriendInvitation>() != null)
			{
				item.GetComponent<FriendInvitation>().ClosePanel();
			}
			else
			{
				item.gameObject.SetActive(false);
			}
		}
	}

	//底部时间倒计时
	IEnumerator showTime()
	{
		// Shows hours and minutes from minute, then decreases it every 60 seconds: 125 shows
		// 02时05分, and a minute later 02时04分. The loop still runs at 0, so the ready text appears
		// one minute after 00时00分. Without leftTimeText the coroutine ends at once.
		if (leftTimeText)
		{
			while (minute >= 0)
			{
				int h = minute / 60;
				int min = minute % 60;
				leftTimeText.text = string.Format("领取愿望倒计时\n<size=30>{0:D2}时{1:D2}分</size>", h, min);//初始化
				yield return new WaitForSeconds(60f);
				minute--;
			}
			leftTimeText.text = string.Format("可以领取愿望了");
		}
	}
	/// <summary>
	/// 单笔充值
	/// </summary>
	void getDanBiResult(WWW www, JsonData jd)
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
		Transform content = danBiUI.Find("GameObject/content");

		// The countdown text is set only when the first timeData entry has both starttime and
		// lastTime, so timeData needs at least one entry.
		if (JHJsonUtils.optionString(jd["timeData"][0], "starttime") != null && JHJsonUtils.optionString(jd["timeData"][0], "lastTime") != null)
		{
			Text djMsg = danBiUI.Find("Explain/shuom").GetComponent<Text>();
			DateTime lastDateTime = DateTime.Parse(jd["timeData"][0]["lastTime"].ToString());
			DateTime startDateTime = DateTime.Parse(jd["timeData"][0]["starttime"].ToString());
			TimeSpan deadline = lastDateTime - startDateTime;
			if (deadline.Days < 365)
			{
				djMsg.text = "活动还剩:" + deadline.Days + "天" + deadline.Hours + "小时" + deadline.Minutes + "分钟";
			}
			else
			{
				djMsg.text = "活动长期有效";
			}
		}
		JsonData data1 = jd["data1"];
		List<GameObject> hdObjFinishList = new List<GameObject>();
		for (int i = 0; i < data1.Count; i++)
		{
			JsonData t_jd = data1[i];
			//获取条件
			int money = JHJsonUtils.optionInt(t_jd, "money");
			//获取其他条件
			string[] jls = JHJsonUtils.optionString(t_jd, "czjl").Split('|');
			// A user_id of 0 means no recharge of this amount is on record. Claims are looked up
			// in data2 by amount.
			int user_id = JHJsonUtils.optionInt(t_jd, "user_id");
			//是否领取过
			int lq_czb = WhetherLqczByid(money, jd["data2"]);
			//生成条目
			GameObject go = GameObject.Instantiate(hd_DanBiCZItem) as GameObject;
			go.transform.SetParent(content, false);
			for (int j = 0; j < 5; j++)
			{
				Image jlImg = go.transform.Find((j + 1) + "/Image").GetComponent<Image>();
				Text numText = jlImg.transform.Find("num").GetComponent<Text>();
				numText.text = string.Empty;
				if (j < jls.Length)
				{
					string jlIconId1 = jls[j].Split('*')[0];
					string Count1 = jls[j].Split('*')[1];
					int jlIconId = int.Parse(jlIconId1);
					numText.text = "×" + Count1;
					if (jlIconId != 0)
					{
						jlImg.overrideSprite = JhUtils.getWuPiIcon(jlIconId.ToString());
						jlImg.GetComponent<Button>().onClick.AddListener(() =>
						{
							AppGlobal.UM.zhuangBeiDes.openZbInfo(jlIconId.ToString());
						});
					}
				}
				else
				{
					jlImg.transform.parent.gameObject.SetActive(false);
				}
			}
			Text czTimeText = go.transform.Find("czbg/Text").GetComponent<Text>();
			czTimeText.text = "单笔充\n" + money + "元";
			Button czBtn = go.transform.Find("Button").GetComponent<Button>();
			Text btnDes = czBtn.GetComponentInChildren<Text>();
			Image btnImg = go.transform.Find("Button").GetComponent<Image>();
			// Not recharged: the button opens the recharge screen. Recharged but unclaimed: the
			// row moves to the top, and the claim posts the amount as hid. Claimed: the row is
			// collected and moved to the end after the loop.
			if (user_id == 0)
			{
				//没充值
				btnDes.text = "充值";
				czBtn.onClick.AddListener(delegate ()
				{
					showFuli.CZJM.SetActive(true);
					Destroy(this.gameObject);
					AppGlobal.UM.messageRect.showMessage("充值该笔订单才能领取奖励!");
				});
			}
			else if (lq_czb == 0)
			{
				//充值未领取
				go.transform.SetAsFirstSibling();
				btnDes.text = "<color=yellow>可领取</color>";
				czBtn.onClick.AddListener(delegate ()
				{
					WWWForm wf = new WWWForm();
					AppGlobal.UM.loding.showLoding();
					//请求网络，然后通知给后台领取的是哪个钱数
					wf.AddField("hid", JHCodeUtil.Encrypt(money.ToString(), AppGlobal.MMKey));
					HttpUtil lq = new HttpUtil();
					lq.resultHandler += new HttpUtil.ResultEvent(delegate (WWW tempWWW, JsonData tempJd)
					{
						AppGlobal.UM.loding.closeLoding();
						if (tempWWW.error != null)
						{
							AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
							return;
						}
						if (jd == null)
						{
							Debug.Log("json空的");
							return;
						}
						if (tempJd["state"].ToString() != "1")
						{
							AppGlobal.UM.messageRect.showMessage(tempJd["msg"].ToString());
							return;
						}
						btnDes.text = "已领取";
						btnImg.sprite = Bg_Bt;
						czBtn.transform.SetAsLastSibling();
						czBtn.onClick.RemoveAllListeners(); //移除点击事件
						AppGlobal.UM.wuPinJLDig.showWuPin(tempJd["wuPins"]);
					});
					lq.post(AppGlobal.SERVER_IP + ServerAction.getDailyCZLq, wf);
				});
			}
			else
			{
				//领取过
				btnDes.text = "已领取";
				btnImg.sprite = Bg_Bt;
				hdObjFinishList.Add(go);
			}
		}
		foreach (GameObject item in hdObjFinishList)
			item.transform.SetAsLastSibling();
	}
	int WhetherLqczByid(int id, JsonData json)
	{
		// Returns 1 if any entry's czMoney equals id and 0 otherwise; an empty array returns 0
		// without looping.
		if (json.Count <= 0) return 0;
		for (int i = 0; i < json.Count; i++)
		{
			JsonData t_json = json[i];
			if (JHJsonUtils.optionInt(t_json, "czMoney") == id)
			{
				return 1;
			}
		}
		return 0;
	}
	/// <summary>
	/// 累计消耗钻石
	/// </summary>
	/// <param name="www">Www.</param>
	/// <param name="jd">Jd.</param>
	void getLJXHResult(WWW www, JsonData jd)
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
		Transform content = LJXHUI.Find("GameObject/content");
		if (JHJsonUtils.optionString(jd["timeData"][0], "starttime") != null && JHJsonUtils.optionString(jd["timeData"][0], "lastTime") != null)
		{
			Text djMsg = LJXHUI.Find("Explain/shuom").GetComponent<Text>();
			DateTime lastDateTime = DateTime.Parse(jd["timeData"][0]["lastTime"].ToString());
			DateTime startDateTime = DateTime.Parse(jd["timeData"][0]["starttime"].ToString());
			TimeSpan deadline = lastDateTime - startDateTime;
			if (deadline.Days < 365)
			{
				djMsg.text = "活动还剩:" + deadline.Days + "天" + deadline.Hours + "小时" + deadline.Minutes + "分钟";
			}
			else
			{
				djMsg.text = "活动长期有效";
			}
		}
		JsonData data1 = jd["data1"];
		// xiaoHao is taken as an absolute value, so a spend reported as -350 counts as 350 against
		// each threshold.
		int cost = Mathf.Abs(JHJsonUtils.optionInt(jd, "xiaoHao"));
		Text xhTop = LJXHUI.Find("Explain/dia/Button/Text").GetComponent<Text>();
		xhTop.text = cost.ToString();
		List<GameObject> hdObjFinishList = new List<GameObject>();
		// Counts rows that are unreached or claimable. Building stops once five such rows exist,
		// and claimed rows never count toward the limit.
		int noMet = 0;
		for (int i = 0; i < data1.Count; i++)
		{
			if (noMet >= 5) break;
			JsonData t_jd = data1[i];
			//{"id":"2","xhzsjl":"ZUANSHI*10","xiaohaozuanshi":"10"}
			int id = JHJsonUtils.optionInt(t_jd, "id");
			string[] jls = JHJsonUtils.optionString(t_jd, "xhzsjl").Split('|');//"ZUANSHI*10|ZUANSHI*20|0*1"
			int xhfz = JHJsonUtils.optionInt(t_jd, "xiaohaozuanshi");
			// A row counts as claimed when any data2 entry's type equals the row id.
			int lqCount = WhetherLqxhByid(id, jd["data2"]);
			//生成条目
			GameObject go = GameObject.Instantiate(hd_LJXHItem) as GameObject;
			go.transform.SetParent(content, false);
			for (int j = 0; j < 5; j++)
			{
				Image jlImg = go.transform.Find((j + 1) + "/Image").GetComponent<Image>();
				Text numText = jlImg.transform.Find("num").GetComponent<Text>();
				numText.text = string.Empty;
				if (j < jls.Length)
				{
					string jlIconId1 = jls[j].Split('*')[0];
					string Count1 = jls[j].Split('*')[1];
					int jlIconId = int.Parse(jlIconId1);
					numText.text = "×" + Count1;
					if (jlIconId != 0)
					{
						jlImg.overrideSprite = JhUtils.getWuPiIcon(jlIconId.ToString());
						jlImg.GetComponent<Button>().onClick.AddListener(() =>
						{
							AppGlobal.UM.zhuangBeiDes.openZbInfo(jlIconId.ToString());
						});
					}
				}
				else
				{
					jlImg.transform.parent.gameObject.SetActive(false);
				}
			}
			Text xhText = go.transform.Find("czbg/Text").GetComponent<Text>();
			xhText.text = "消耗满\n" + xhfz.ToString();
			Button czBtn = go.transform.Find("Button").GetComponent<Button>();
			Text btnDes = czBtn.GetComponentInChildren<Text>();
			Image btnImg = go.transform.Find("Button").GetComponent<Image>();
			// Unreached rows get the disabled sprite but keep their place. Claimable rows post the
			// row id as hid, and claimed rows move to the end.
			if (cost < xhfz)
			{
				noMet++;
				//未满足
				btnDes.text = "未满足";
				btnImg.sprite = Bg_Bt;
			}
			else if (lqCount == 0)
			{
				noMet++;
				//充值未领取
				btnDes.text = "<color=yellow>可领取</color>";
				czBtn.onClick.AddListener(delegate ()
				{
					WWWForm wf = new WWWForm();
					AppGlobal.UM.loding.showLoding();
					//请求网络，然后通知给后台领取的是哪个钱数
					wf.AddField("hid", JHCodeUtil.Encrypt(id.ToString(), AppGlobal.MMKey));
					HttpUtil lq = new HttpUtil();
					lq.resultHandler += new HttpUtil.ResultEvent(delegate (WWW tempWWW, JsonData tempJd)
					{
						AppGlobal.UM.loding.closeLoding();
						if (tempWWW.error != null)
						{
							AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
							return;
						}
						if (jd == null)
						{
							Debug.Log("json空的");
							return;
						}
						if (tempJd["state"].ToString() != "1")
						{
							AppGlobal.UM.messageRect.showMessage(tempJd["msg"].ToString());
							return;
						}
						btnDes.text = "已领取";
						btnImg.sprite = Bg_Bt;
						czBtn.transform.SetAsLastSibling();
						czBtn.onClick.RemoveAllListeners(); //移除点击事件
						AppGlobal.UM.wuPinJLDig.showWuPin(tempJd["wuPins"]);
					});
					lq.post(AppGlobal.SERVER_IP + ServerAction.getHdXhzsLq, wf);
				});
			}
			else
			{
				//领取过
				btnDes.text = "已领取";
				btnImg.sprite = Bg_Bt;
				hdObjFinishList.Add(go);
			}
		}
		foreach (GameObject item in hdObjFinishList)
			item.transform.SetAsLastSibling();
	}
	int WhetherLqxhByid(int id, JsonData json)
	{
		// Same lookup as WhetherLqczByid, but it matches on type instead of czMoney.
		if (json.Count <= 0) return 0;
		for (int i = 0; i < json.Count; i++)
		{
			JsonData t_json = json[i];
			if (JHJsonUtils.optionInt(t_json, "type") == id)
			{
				return 1;
			}
		}
		return 0;
	}

	/// <summary>
	/// 食物链
	/// </summary>
	/// <param name="www">Www.</param>
	/// <param name="jd">Jd.</param>
	void getSWLResult(WWW www, JsonData jd)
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
		Transform content = SWLUI.Find("GameObject/content");
		if (JHJsonUtils.optionString(jd["timeData"][0], "starttime") != null && JHJsonUtils.optionString(jd["timeData"][0], "lastTime") != null)
		{
			Text djMsg = SWLUI.Find("Explain/shuom").GetComponent<Text>();
			DateTime lastDateTime = DateTime.Parse(jd["timeData"][0]["lastTime"].ToString());
			DateTime startDateTime = DateTime.Parse(jd["timeData"][0]["starttime"].ToString());
			TimeSpan deadline = lastDateTime - startDateTime;
			if (deadline.Days < 365)
			{
				djMsg.text = "活动还剩:" + deadline.Days + "天" + deadline.Hours + "小时" + deadline.Minutes + "分钟";
			}
			else
			{
				djMsg.text = "活动长期有效";
			}
		}
		JsonData data1 = jd["data1"];
		JsonData data2 = jd["data2"];
		// Truncated to an integer, so a recharge of 0.5 counts as no recharge in the
		// competitive-reward check below.
		int rechageRMB = (int)float.Parse(jd["rechargeRMB"].ToString());

		List<GameObject> hdObjFinishList = new List<GameObject>();

		// 先把成功竞争人数存进去
		Dictionary<string, int> dataInfo = new Dictionary<string, int>();
		// Maps each level (lvType) to the number of players who already hold its competitive
		// reward. lvType must be unique in data2, because Dictionary.Add throws on a repeated key.
		for (int i = 0; i < data2.Count; i++)
		{
			JsonData tempData = data2[i];
			string lv = JHJsonUtils.optionString(tempData, "lvType");
			int ct = JHJsonUtils.optionInt(tempData, "ct");
			dataInfo.Add(lv, ct);
		}


		for (int i = 0; i < data1.Count; i++)
		{
			JsonData t_jd = data1[i];
			string[] allJl = JHJsonUtils.optionString(t_jd, "allJl").Split('|');//"ZUANSHI*10|ZUANSHI*20|0*1"
			string[] jzJls = JHJsonUtils.optionString(t_jd, "jls").Split('|');
			int isLqQuanMingJiangLi = JHJsonUtils.optionInt(t_jd, "lqqm");
			int isLqJingZhengJiangLi = JHJsonUtils.optionInt(t_jd, "lqjz");

			GameObject go = GameObject.Instantiate(hd_SWLItem) as GameObject;
			go.transform.SetParent(content, false);
			string lv = JHJsonUtils.optionString(t_jd, "lv");
			int maxC = JHJsonUtils.optionInt(t_jd, "maxCt");
			Text lvText = go.transform.Find("czbg/Text").GetComponent<Text>();
			lvText.text = "食物链\n" + lv;

			Text SWLLNumTxt = go.transform.Find("num/Text").GetComponent<Text>();
			// Places left are maxCt minus the taken count, floored at 0: maxCt 10 with 7 taken
			// shows 3, and with 12 taken shows 0.
			int c_out = 0;
			if (dataInfo.ContainsKey(lv))
			{
				dataInfo.TryGetValue(lv, out c_out);
			}
			int c = 0;
			if (c_out < maxC)
			{
				c = (maxC - c_out);
			}
			SWLLNumTxt.text = c.ToString();
			// Two slots each for the reward everyone gets (allJl, under qmjl) and the competitive
			// reward (jls, under jzjl), both in the id*count format.
			for (int j = 0; j < 2; j++)
			{
				Image jlImg = go.transform.Find("qmjl/" + (j + 1) + "/Image").GetComponent<Image>();
				Text numText = jlImg.transform.Find("num").GetComponent<Text>();
				numText.text = string.Empty;
				if (j < allJl.Length)
				{
					string jlIconId1 = allJl[j].Split('*')[0];
					string Count1 = allJl[j].Split('*')[1];
					int jlIconId = int.Parse(jlIconId1);
					numText.text = "×" + Count1;
					if (jlIconId != 0)
					{
						jlImg.overrideSprite = JhUtils.getWuPiIcon(jlIconId.ToString());
						jlImg.GetComponent<Button>().onClick.AddListener(() =>
						{
							AppGlobal.UM.zhuangBeiDes.openZbInfo(jlIconId.ToString());
						});
					}
				}
				else
				{
					jlImg.transform.parent.gameObject.SetActive(false);
				}
			}
			for (int j = 0; j < 2; j++)
			{
				Image jlImg = go.transform.Find("jzjl/" + (j + 1) + "/Image").GetComponent<Image>();
				Text numText = jlImg.transform.Find("num").GetComponent<Text>();
				numText.text = string.Empty;
				if (j < jzJls.Length)
				{
					string jlIconId1 = jzJls[j].Split('*')[0];
					string Count1 = jzJls[j].Split('*')[1];
					int jlIconId = int.Parse(jlIconId1);
					numText.text = "×" + Count1;
					if (jlIconId != 0)
					{
						jlImg.overrideSprite = JhUtils.getWuPiIcon(jlIconId.ToString());
						jlImg.GetComponent<Button>().onClick.AddListener(() =>
						{
							AppGlobal.UM.zhuangBeiDes.openZbInfo(jlIconId.ToString());
						});
					}
				}
				else
				{
					jlImg.transform.parent.gameObject.SetActive(false);
				}
			}
			Button czBtn = go.transform.Find("Button").GetComponent<Button>();
			Text btnDes = czBtn.GetComponentInChildren<Text>();
			Image btnImg = go.transform.Find("Button").GetComponent<Image>();
			// The player's level is parsed from the main UI level text. A row counts as taken when
			// either reward flag is non-zero.
			int swlLv = int.Parse(AppGlobal.UM.level.text);
			int needLv = int.Parse(lv);
			if (isLqQuanMingJiangLi == 0 && isLqJingZhengJiangLi == 0)
			{
				//未领取过
				if (swlLv < needLv)
				{
					//未进入食物链
					btnDes.text = "未满足";
					btnImg.sprite = Bg_Bt;
					hdObjFinishList.Add(go);
				}
				else
				{
					//充值未领取
					btnDes.text = "<color=yellow>可领取</color>";
					// With places left, a player who has recharged claims directly. One who has
					// not is told that claiming now gives up the competitive reward and is offered
					// recharge. With no places left the claim goes straight through. c_out is the
					// count from when the list was built.
					czBtn.onClick.AddListener(delegate ()
					{
						if (swlLv < needLv)
						{
							AppGlobal.UM.messageRect.showMessage("食物链等级不够!");
							return;
						}
						if (maxC - c_out > 0)
						{
							if (rechageRMB > 0)
							{
								LQSWL(needLv, jd, btnDes, btnImg, czBtn, SWLLNumTxt, maxC, c_out);
							}
							else
							{
								AppGlobal.UM.dialogisOK.openDialog("充值任意金额可以领取更好的竞争奖励,是否充值？(领取普通奖励后无法领取竞争奖励)", "领取普通奖励", "充值", delegate ()
								{
									LQSWL(needLv, jd, btnDes, btnImg, czBtn, SWLLNumTxt, maxC, c_out);
								}, delegate ()
								{
									showFuli.CZJM.SetActive(true);
									Destroy(this.gameObject);
								});
							}
						}
						else
						{
							LQSWL(needLv, jd, btnDes, btnImg, czBtn, SWLLNumTxt, maxC, c_out);
						}
					});
				}
			}
			else
			{
				//已经领取过
				btnDes.text = "已领取";
				btnImg.sprite = Bg_Bt;
				hdObjFinishList.Add(go);
			}
		}
		foreach (GameObject item in hdObjFinishList)
			item.transform.SetAsLastSibling();
	}
	/// <summary>
	/// 领取食物链奖励
	/// </summary>
	void LQSWL(int needLv, JsonData jd, Text btnDes, Image btnImg, Button czBtn, Text SWLLNumTxt, int maxC, int c_out)
	{
		//充值未领取
		WWWForm wf = new WWWForm();
		// Posts the level, encrypted, as hid. On success it marks the passed-in button claimed and
		// shows the rewards.
		AppGlobal.UM.loding.showLoding();
		//请求网络，然后通知给后台领取的是哪个食物链等级
		wf.AddField("hid", JHCodeUtil.Encrypt(needLv.ToString(), AppGlobal.MMKey));
		HttpUtil lq = new HttpUtil();
		lq.resultHandler += new HttpUtil.ResultEvent(delegate (WWW tempWWW, JsonData tempJd)
		{
			AppGlobal.UM.loding.closeLoding();
			if (tempWWW.error != null)
			{
				AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
				return;
			}
			if (jd == null)
			{
				Debug.Log("json空的");
				return;
			}
			if (tempJd["state"].ToString() != "1")
			{
				AppGlobal.UM.messageRect.showMessage(tempJd["msg"].ToString());
				return;
			}
			btnDes.text = "已领取";
			btnImg.sprite = Bg_Bt;
			czBtn.transform.SetAsLastSibling();
			czBtn.onClick.RemoveAllListeners(); //移除点击事件
			AppGlobal.UM.wuPinJLDig.showWuPin(tempJd["wuPins"]);
		});
		lq.post(AppGlobal.SERVER_IP + ServerAction.getSWLLq, wf);
	}
	/// <summary>
	/// 冒险
	/// </summary>
	/// <param name="www">Www.</param>
	/// <param name="jd">Jd.</param>
	void getMXResult(WWW www, JsonData jd)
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
		Transform content = MXUI.Find("GameObject/content");
		Text MXTimeText = MXUI.Find("Explain/shuomTxt").GetComponent<Text>();
		DateTime lastDateTime = DateTime.Parse(jd["timeData"][0]["lastTime"].ToString());
		DateTime startDateTime = DateTime.Parse(jd["timeData"][0]["starttime"].ToString());
		TimeSpan deadline = lastDateTime - startDateTime;
		if (deadline.Days < 365)
		{
			MXTimeText.text = "活动还剩:" + deadline.Days + "天" + deadline.Hours + "小时" + deadline.Minutes + "分钟";
		}
		else
		{
			MXTimeText.text = "活动长期有效";
		}
		JsonData data1 = jd["data"];
		List<GameObject> hdObjFinishList = new List<GameObject>();
		for (int i = 0; i < data1.Count; i++)
		{
			JsonData t_jd = data1[i];
			int mxLv = JHJsonUtils.optionInt(t_jd, "mxLv");
			string[] dowJls = JHJsonUtils.optionString(t_jd, "mxJl").Split('|');//"ZUANSHI*10|ZUANSHI*20|0*1"
			// A non-zero uid means the level reward is already claimed. An unclaimed row becomes
			// claimable once maoxianLevel reaches mxLv, and its claim posts mxLv as hid.
			int isLq = JHJsonUtils.optionInt(t_jd, "uid");
			GameObject go = GameObject.Instantiate(hd_MXItem) as GameObject;
			go.transform.SetParent(content, false);
			for (int j = 0; j < 5; j++)
			{
				Image jlImg = go.transform.Find((j + 1) + "/Image").GetComponent<Image>();
				Text numText = jlImg.transform.Find("num").GetComponent<Text>();
				numText.text = string.Empty;
				if (j < dowJls.Length)
				{
					string jlIconId1 = dowJls[j].Split('*')[0];
					string Count1 = dowJls[j].Split('*')[1];
					int jlIconId = int.Parse(jlIconId1);
					numText.text = "×" + Count1;
					if (jlIconId != 0)
					{
						jlImg.overrideSprite = JhUtils.getWuPiIcon(jlIconId.ToString());
						jlImg.GetComponent<Button>().onClick.AddListener(() =>
						{
							AppGlobal.UM.zhuangBeiDes.openZbInfo(jlIconId.ToString());
						});
					}
				}
				else
				{
					jlImg.transform.parent.gameObject.SetActive(false);
				}
			}
			Text XSCZTimeText = go.transform.Find("czbg/Text").GetComponent<Text>();
			XSCZTimeText.text = "冒险等级" + mxLv.ToString();
			Button czBtn = go.transform.Find("Button").GetComponent<Button>();
			Text btnDes = czBtn.GetComponentInChildren<Text>();
			Image btnImg = go.transform.Find("Button").GetComponent<Image>();
			if (isLq == 0)
			{
				//未领取过
				if (AppGlobal.UM.maoxianLevel >= mxLv)
				{
					//充值未领取
					btnDes.text = "<color=yellow>可领取</color>";
					czBtn.onClick.AddListener(delegate ()
					{
						//可领取
						WWWForm wf = new WWWForm();
						AppGlobal.UM.loding.showLoding();
						//请求网络，然后通知给后台领取的是哪个钱数
						wf.AddField("hid", JHCodeUtil.Encrypt(mxLv.ToString(), AppGlobal.MMKey));
						HttpUtil lq = new HttpUtil();
						lq.resultHandler += new HttpUtil.ResultEvent(delegate (WWW tempWWW, JsonData tempJd)
						{
							AppGlobal.UM.loding.closeLoding();
							if (tempWWW.error != null)
							{
								AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
								return;
							}
							if (jd == null)
							{
								Debug.Log("json空的");
								return;
							}
							if (tempJd["state"].ToString() != "1")
							{
								AppGlobal.UM.messageRect.showMessage(tempJd["msg"].ToString());
								return;
							}
							btnDes.text = "已领取";
							btnImg.sprite = Bg_Bt;
							czBtn.transform.SetAsLastSibling();
							czBtn.onClick.RemoveAllListeners(); //移除点击事件
							AppGlobal.UM.wuPinJLDig.showWuPin(tempJd["wuPins"]);
						});
						lq.post(AppGlobal.SERVER_IP + ServerAction.getMxLq, wf);
					});
				}
				else
				{
					//未充值
					btnDes.text = "未满足";
					btnImg.sprite = Bg_Bt;
				}
			}
			else
			{
				//领取过
				btnDes.text = "已领取";
				btnImg.sprite = Bg_Bt;
				hdObjFinishList.Add(go);
			}
		}
		foreach (GameObject item in hdObjFinishList)
			item.transform.SetAsLastSibling();

	}
	/// <summary>
	/// 限时抢购
	/// </summary>
	/// <param name="www">Www.</param>
	/// <param name="jd">Jd.</param>
	void getXSLHResult(WWW www, JsonData jd)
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
		Text hdTimeTxt = xianGouLiHeUI.Find("time").GetComponent<Text>();
		DateTime lastDateTime = DateTime.Parse(jd["timeData"][0]["lastTime"].ToString());
		DateTime startDateTime = DateTime.Parse(jd["timeData"][0]["starttime"].ToString());
		TimeSpan deadline = lastDateTime - startDateTime;
		if (deadline.Days < 365)
		{
			hdTimeTxt.text = "活动还剩:" + deadline.Days + "天" + deadline.Hours + "小时" + deadline.Minutes + "分钟";
		}
		else
		{
			hdTimeTxt.text = "活动长期有效";
		}
		JsonData xiangouList = jd["xiangouList"];
		List<Transform> haveFinishedObjList = new List<Transform>();
		for (int i = 0; i < xiangouList.Count; i++)
		{
			// ct starts at the box's purchase limit, and each userData entry with the same typeId
			// subtracts its gct, so a limit of 3 with 2 bought leaves 1. Below 1 the buy button
			// gets the disabled sprite and the row moves to the end.
			int ct = int.Parse(xiangouList[i]["ct"].ToString());
			// Rows come from the liHeItem prefab under Resources rather than from a serialized
			// field.
			GameObject liHeObj = GameObject.Instantiate(Resources.Load<GameObject>("liHeItem")) as GameObject;
			liHeObj.transform.SetParent(xianGouLiHeUI.Find("scrollRect/content"), false);
			string typeId = xiangouList[i]["typeId"].ToString();
			liHeObj.transform.Find("titleTxt").GetComponent<Text>().text = xiangouList[i]["itName"].ToString();
			liHeObj.transform.Find("diamond/Text").GetComponent<Text>().text = xiangouList[i]["needZuan"].ToString();
			string wps = xiangouList[i]["wps"].ToString();
			// Preview opens a ScanJiangLi dialog under this window with the box's wps string and
			// "-1".
			liHeObj.transform.Find("previewBtn").GetComponent<Button>().onClick.AddListener(() =>
			{
				ScanJiangLi scanWuP = GameObject.Instantiate(Resources.Load<ScanJiangLi>("dialog/ScanJiangLi"));
				scanWuP.transform.SetParent(transform, false);
				scanWuP.showWuPin(wps, "-1");
			});
			liHeObj.transform.Find("buyBtn").GetComponent<Button>().onClick.AddListener(() =>
			{
				// typeId and liHeObj are declared inside the loop, so each row's buy listener
				// keeps its own values.
				buyLiHe(typeId, liHeObj.transform);
			});
			JsonData userData = jd["userData"];
			for (int j = 0; j < userData.Count; j++)
			{
				if (xiangouList[i]["typeId"].ToString() == userData[j]["typeId"].ToString())
				{
					ct -= int.Parse(userData[j]["gct"].ToString());
				}
			}
			if (ct < 1)
			{
				haveFinishedObjList.Add(liHeObj.transform);
				liHeObj.transform.Find("buyBtn").GetComponent<Image>().overrideSprite = Bg_Bt;
			}
			liHeObj.transform.Find("syTx").GetComponent<Text>().text = "剩余购买次数:" + ct;
		}
		for (int j = 0; j < haveFinishedObjList.Count; j++)
		{
			haveFinishedObjList[j].SetAsLastSibling();
		}
	}
	void buyLiHe(string typeId, Transform currentItem)
	{
		// Records the row before posting so the one shared reply handler knows which row to
		// update; the type id is encrypted with MMKey.
		xianGouCurrentItem = currentItem;
		AppGlobal.UM.loding.showLoding();
		WWWForm wf = new WWWForm();
		HttpUtil buyPost = new HttpUtil();

		wf.AddField("type", JHCodeUtil.Encrypt(typeId, AppGlobal.MMKey));
		buyPost.resultHandler += new HttpUtil.ResultEvent(buyXianGou_resultHandler);
		buyPost.post(AppGlobal.SERVER_IP + ServerAction.buyXianGou, wf);
	}
	/// <summary>
	/// 礼盒购买成功
	/// </summary>
	/// <param name="www">Www.</param>
	/// <param name="jd">Jd.</param>
	void buyXianGou_resultHandler(WWW www, JsonData jd)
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
		// Diamonds are reduced locally by needZuan instead of replaced, so 500 with a 120 box
		// shows 380. syCt is the number of purchases left; below 1 the row moves to the end with
		// the disabled sprite.
		AppGlobal.UM.zuanShi.text = (int.Parse(AppGlobal.UM.zuanShi.text) - int.Parse(jd["needZuan"].ToString())).ToString();
		AppGlobal.UM.wuPinJLDig.showWuPin(jd["wps"]);
		AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
		int ct = int.Parse(jd["syCt"].ToString());
		if (ct < 1)
		{
			xianGouCurrentItem.SetAsLastSibling();
			xianGouCurrentItem.Find("buyBtn").GetComponent<Image>().overrideSprite = Bg_Bt;
		}
		xianGouCurrentItem.Find("syTx").GetComponent<Text>().text = "剩余购买次数:" + ct;

	}
	void getXSBZResult(WWW www, JsonData jd)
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
		Text xsTimeText = XSBZUI.Find("Explain/Days").GetComponent<Text>();
		// The period line shows the start and end dates formatted as yyyy-MM-dd.
		xsTimeText.text = "活动期间:" + DateTime.Parse(jd["timeData"][0]["starttime"].ToString()).ToString("yyyy-MM-dd")
						+ "日-" + DateTime.Parse(jd["timeData"][0]["lastTime"].ToString()).ToString("yyyy-MM-dd") + "日";

		Text hdTimeTex = XSBZUI.Find("Explain/TipsTime").GetComponent<Text>();

		JsonData data = jd["data"];
		//{"start1":"9","end1":"10","start2":"22","end2":"23","money":"1X3","wpId":"1A1A40001A1A10101A1A70101A1A400001A1A40002A1A"}

		st1 = float.Parse(data["start1"].ToString());
		// start1 and end1 are fractional hours, so 9.5 splits into hh 9 and min 30 and is shown as
		// 9点30分.
		int hh = (int)st1;
		int min = (int)((st1 - hh) * 60);
		end1 = float.Parse(data["end1"].ToString());
		int hh2 = (int)end1;
		int min2 = (int)((end1 - hh2) * 60);


		hdTimeTex.text = "活动时间: 每天" + hh + "点" + min.ToString("D2") + "分—" + hh2 + "点" + min2.ToString("D2") + "分";

		XSBZShowTxt = XSBZUI.Find("Explain/Tips2").GetComponent<Text>();//"限时捕捉已经开始！\n本轮剩余时间:";
		XSBZShowTxt2 = XSBZUI.Find("Explain/leftTime").GetComponent<Text>();//"10:00:00";

		Button XSBZBtn = XSBZUI.transform.Find("MXBtn").GetComponent<Button>();
		XSBZBtn.onClick.RemoveAllListeners();
		// The adventure button only closes this window.
		XSBZBtn.onClick.AddListener(delegate ()
		{
			Destroy(this.gameObject);
		});
		//执行倒计时
		CancelInvoke("updateTime");
		// CancelInvoke above keeps a reopened panel from stacking a second updateTime. The first
		// update runs at once and then repeats every second.
		InvokeRepeating("updateTime", 0.0f, 1.0f);
	}

	/// <summary>
	/// 兑换【兑换物品】
	/// </summary>
	/// <param name="www">Www.</param>
	/// <param name="jd">Jd.</param>
	void getDuiHuanResult(WWW www, JsonData jd)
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
			AppGlobal.UM.messageRect.showMessage("" + jd["msg"]);
			return;
		}
		refreshBZUI(jd);
	}

	/// <summary>
	/// 刷新兑换值
	/// </summary>
	/// <param name="jd">Jd.</param>
	void refreshBZUI(JsonData jd)
	{
		// Used for the first load and after each exchange; it clears and rebuilds every row from
		// data.
		Transform content = duiHuanPanel.Find("GameObject/content");
		foreach (Transform t in content)
		{
			Destroy(t.gameObject);
		}
		JsonData data = jd["data"];
		List<string> needList = new List<string>();
		List<string> needcountList = new List<string>();
		for (int i = 0; i < data.Count; i++)
		{
			needcountList.Clear();
			needList.Clear();
			JsonData t_data = data[i];
			string targetObjectId = JHJsonUtils.optionString(t_data, "tagWpid");
			string id = JHJsonUtils.optionString(t_data, "id");
			GameObject go = GameObject.Instantiate(hd_DuiHuanItem) as GameObject;
			go.transform.SetParent(content, false);
			Image targetImg = go.transform.Find("TargetBg/targetIcon").GetComponent<Image>();
			targetImg.overrideSprite = JhUtils.getWuPiIcon(targetObjectId);
			targetImg.GetComponent<Button>().onClick.AddListener(() =>
			{
				AppGlobal.UM.zhuangBeiDes.openZbInfo(targetObjectId);
			});
			// Up to four requirement buttons are taken from DemandObject's children, one per wp
			// field.
			Button[] needObjBtn = new Button[4];

			for (int j = 0; j < go.transform.Find("DemandObject").childCount; j++)
			{
				needObjBtn[j] = go.transform.Find("DemandObject").GetChild(j).GetComponent<Button>();
			}
			//点击兑换按钮
			Button exchangeBtn = go.transform.Find("Button").GetComponent<Button>();
			// Counts the requirements the inventory meets. Exchange is offered only when this
			// equals the number of requirements listed.
			int xx = 0;
			for (int j = 0; j < 4; j++)
			{
				// Each wpN is "itemId|count". A missing field, or one without '|', is skipped and
				// not counted as a requirement.
				string wpStr = JHJsonUtils.optionString(t_data, "wp" + (j + 1));

				//1873|2,1684|1,1871|1
				if (wpStr != null)
				{
					//1873|2
					string[] wps = wpStr.Split('|');
					if (wps.Length < 2)
					{
						continue;
					}
					needList.Add(wps[0]);
					needcountList.Add(wps[1]);
					needObjBtn[j].image.overrideSprite = JhUtils.getWuPiIcon(wps[0]);
					needObjBtn[j].GetComponent<Button>().onClick.AddListener(() =>
					{
						AppGlobal.UM.zhuangBeiDes.openZbInfo(wps[0]);
					});
					needObjBtn[j].gameObject.SetActive(true);
					needObjBtn[j].image.color = new Color(0.6f, 0.6f, 0.6f, 1f);
					// Only the first inventory entry with this wpId and guaiWuId "0" is checked.
					// With wp1 "1873|2", holding 3 turns the icon white and adds 1 to xx, and
					// holding 1 darkens it to 0.4. With no such entry the icon stays at 0.6 and
					// the requirement is unmet.
					needObjBtn[j].transform.Find("num").GetComponent<Text>().text = "<color=#F0FF00FF>x" + wps[1] + "</color>";


					//显示物件对应的数量、没有达到需求的时候，显示黑色
					foreach (WupinData tWpData in UserInfoJH.userWupinList.Values)
					{
						//野兽之家
						if (tWpData.wpId == wps[0] && tWpData.guaiWuId == "0")
						{
							if (tWpData.count >= (int.Parse(wps[1])))
							{
								needObjBtn[j].image.color = new Color(1f, 1f, 1f, 1f);
								xx++;
							}
							else
							{
								needObjBtn[j].image.color = new Color(0.4f, 0.4f, 0.4f, 1f);
							}
							break;
						}
					}

				}
			}
			//如果兑换物品数量符合，则允许兑换
			int needNum = needList.Count;
			// A row with no valid requirements has needNum 0 and xx 0, so it is offered for
			// exchange.
			if (xx == needNum)
			{
				exchangeBtn.GetComponentInChildren<Text>().text = "<color=yellow>兑换</color>";
				exchangeBtn.onClick.AddListener(delegate ()
				{
					// Asks for confirmation first, because the exchange consumes every listed
					// material.
					AppGlobal.UM.dialogisOK.openDialog("是否兑换该道具，你将会失去所有兑换材料", "兑换", "不兑换", new DialogisOK.DialogDelegate(delegate ()
					{
						ExchangeObj(id);

					}), null);

				});
			}
			else
			{
				exchangeBtn.GetComponentInChildren<Text>().text = "材料不足";
				exchangeBtn.GetComponent<Image>().sprite = Bg_Bt;
			}
		}
	}

	/// <summary>
	/// 发送兑换请求
	/// </summary>
	/// <param name="id">Identifier.</param>

	void ExchangeObj(string id)
	{
		AppGlobal.UM.loding.showLoding();
		HttpUtil maichuwuPost = new HttpUtil();
		WWWForm wf = new WWWForm();
		// Sends the exchange row's id encrypted with MMKey; maichu_resultHandler handles the
		// reply.
		wf.AddField("id", JHCodeUtil.Encrypt("" + id, AppGlobal.MMKey));
		maichuwuPost.resultHandler += new HttpUtil.ResultEvent(maichu_resultHandler);
		maichuwuPost.post(AppGlobal.SERVER_IP + ServerAction.sureBzdh, wf);
	}

	/// <summary>
	/// 兑换材料的消耗
	/// </summary>
	/// <param name="www">Www.</param>
	/// <param name="jd">Jd.</param>
	void maichu_resultHandler(WWW www, JsonData jd)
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
			AppGlobal.UM.messageRect.showMessage("" + jd["msg"]);
			return;
		}

		/*清除正在使用的物品*/
		JsonData delList = jd["dele"];
		// Each dele entry gives an item id and a count to remove from the local inventory. This
		// has to happen before refreshBZUI, whose material check reads UserInfoJH.userWupinList.
		for (int i = 0; i < delList.Count; i++)
		{
			string wpId = JHJsonUtils.optionString(delList[i], "id");
			int ct = JHJsonUtils.optionInt(delList[i], "ct");
			JHDataTools.removeUserWuPin(wpId, ct);
		}
		AppGlobal.UM.wuPinJLDig.showWuPin(jd["wuPins"]);
		refreshBZUI(jd);
	}

	/// <summary>
	/// 限时捕捉更新时间（东八区）
	/// </summary>
	void updateTime()
	{
		if (XSBZShowTxt2 != null)
		{
			// loginTime is read as seconds. Adding 28800 shifts it to UTC+8, and the modulo leaves
			// seconds since local midnight. With st1 9 and end1 10 at 9:30 (34200), 36000 - 34200
			// = 1800 seconds remain, shown as 00, 30, 00.
			long ms = long.Parse(AppGlobal.loginTime);
			ms += 28800;
			ms %= 86400;
			if (st1 * 3600 <= ms && ms <= end1 * 3600)
			{
				XSBZShowTxt.text = "限时捕捉已经开始！\n本轮剩余时间：";
				ms = (long)(end1 * 3600 - ms);
				int hh = (int)(ms / 3600);
				long hhms = ms % 3600;
				int min = (int)(hhms / 60);
				int ms1 = (int)(hhms % 60);
				if (!XSBZShowTxt2.gameObject.activeSelf)
				{
					XSBZShowTxt2.gameObject.SetActive(true);
				}
				XSBZShowTxt2.text = "<color=green>:</color>" + hh.ToString("D2") + "<color=green>:</color>" + min.ToString("D2") +
					"<color=green>:</color>" + ms1.ToString("D2");
			}
			else
			{
				// Outside the daily window, before it starts or after it ends, the countdown is
				// hidden and the not-started text is shown.
				if (XSBZShowTxt2.gameObject.activeSelf)
				{
					XSBZShowTxt2.gameObject.SetActive(false);
				}
				XSBZShowTxt.text = "活动尚未开始";
			}
		}
	}

	/// <summary>
	/// 创造异形活动结果
	/// </summary>
	public void CreateMon_result(WWW www, JsonData jd)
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
			// A non-success state returns without a message, leaving the panel's rows and hint
			// empty.
			return;
		}
		refreshUi(jd);
	}

	/// <summary>
	/// UI界面
	/// </summary>
	void refreshUi(JsonData jd)
	{
		Transform root = rightMask.transform.Find("CreateMonster");
		Transform content = root.Find("GameObject/content");

		//清空元素
		foreach (Transform t in content)
		{
			Destroy(t.gameObject);
		}
		int maxCount = JHJsonUtils.optionInt(jd, "maxCount");
		int yxcount = JHJsonUtils.optionInt(jd, "yxcount");
		JsonData result = JHJsonUtils.optionJson(jd, "result");
		int r = JHJsonUtils.optionInt(result, "allcount");
		// r is the total number of creations modulo yxcount. With yxcount 10 and allcount 23, r is
		// 3 and the hint reads 7 more.
		r %= yxcount;
		Text yxtext = root.Find("yxtext").GetComponent<Text>();
		yxtext.text = "再创造<color=#FF4F4FFF>" + (yxcount - r) + "</color>次,必出异形";
		Text timeText = root.Find("timebg/timetext").GetComponent<Text>();
		TimeSpan deadline = DateTime.Parse(jd["timeData"][0]["lastTime"].ToString()) - DateTime.Parse(jd["timeData"][0]["starttime"].ToString());
		if (deadline.Days < 365)
		{
			timeText.text = "活动还剩:" + deadline.Days + "天" + deadline.Hours + "小时" + deadline.Minutes + "分钟";
		}
		else
		{
			timeText.text = "活动长期有效";
		}
		JsonData infoJsonDta = JHJsonUtils.optionJson(jd, "info");
		// info has one entry per race, numbered from 1. Entry i - 1 gives the diamond cost, and
		// result's count{i} gives creations already made. Left count is maxCount minus that,
		// clamped to 0..maxCount, so 3 with 5 used shows 0.
		for (int i = 1; i <= infoJsonDta.Count; i++)
		{
			int creatCount = JHJsonUtils.optionInt(result, "count" + i);
			GameObject go = GameObject.Instantiate(hd_CreateMonItem, content, false);
			Image img = go.transform.Find("ItemBg/Image").GetComponent<Image>();
			// The race number itself is passed as the icon id.
			img.overrideSprite = JhUtils.getWuPiIcon(i.ToString());
			Text des = go.transform.Find("Ex/des").GetComponent<Text>();
			des.text = getOppositiveStr(i);
			Text zs = go.transform.Find("zs/Text").GetComponent<Text>();
			zs.text = JHJsonUtils.optionString(infoJsonDta[i - 1], "zs");
			Text leftCount = go.transform.Find("Ex/leftcountText").GetComponent<Text>();
			int ct = Mathf.Clamp(maxCount - creatCount, 0, maxCount);
			leftCount.text = "剩余次数:" + ct;
			Button btn = go.transform.Find("Button").GetComponent<Button>();
			if (ct <= 0)
			{
				btn.onClick.AddListener(() =>
				{
					AppGlobal.UM.messageRect.showMessage("该种族，今天没有创造次数了!");
				});
			}
			else
			{
				// index copies i because the for variable is shared by every iteration. Capturing
				// i directly would give every listener the value left after the loop.
				int index = i;
				btn.onClick.AddListener(() =>
				{
					create_monster(index);
				});
			}
		}
	}

	string getOppositiveStr(int id)
	{
		// Numbers 1 to 7 insert a race name; any other number gives just 高概率创造出异形.
		string str = "高概率创造出";
		switch (id)
		{
			case 1:
				str += "<color=yellow>普通</color>";
				break;
			case 2:
				str += "<color=yellow>兽族</color>";
				break;
			case 3:
				str += "<color=yellow>亡灵</color>";
				break;
			case 4:
				str += "<color=yellow>精灵</color>";
				break;
			case 5:
				str += "<color=yellow>巨岩</color>";
				break;
			case 6:
				str += "<color=yellow>娜迦</color>";
				break;
			case 7:
				str += "<color=yellow>龙族</color>";
				break;
		}
		str += "异形";
		return str;
	}
	/// <summary>
	/// 创造操作
	/// </summary>
	public void create_monster(int index)
	{
		AppGlobal.UM.loding.showLoding();
		HttpUtil get = new HttpUtil();
		WWWForm wf = new WWWForm();
		// Sends the race index encrypted with MMKey; create_monster_resultHandler handles the
		// reply.
		wf.AddField("index", JHCodeUtil.Encrypt(index.ToString(), AppGlobal.MMKey));
		get.resultHandler += new HttpUtil.ResultEvent(create_monster_resultHandler);
		get.post(AppGlobal.SERVER_IP + ServerAction.create_monster, wf);
	}

	/// <summary>
	/// 获取创造返回结果
	/// </summary>
	void create_monster_resultHandler(WWW www, JsonData tempjd)
	{
		AppGlobal.UM.loding.closeLoding();
		if (www.error != null)
		{
			AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
			return;
		}
		if (tempjd == null)
		{
			Debug.Log("json空的");
			return;
		}
		if (tempjd["state"].ToString() != "1")
		{
			AppGlobal.UM.messageRect.showMessage(tempjd["msg"].ToString());
			return;
		}

		// The panel is rebuilt from this same reply, so result, info and timeData must come back
		// alongside the new monster.
		refreshUi(tempjd);
		//提示语
		AppGlobal.UM.messageRect.showMessage(tempjd["adMsg"].ToString());
		//请求的就是创造的异形怪
		//"mos":{}
		JsonData monster = tempjd["mos"];
		Monsters mo = JHDataTools.getMonster(monster);
		// The new monster is added under its userMoId; Dictionary.Add throws if that id is already
		// present.
		UserInfoJH.userMonsters.Add(mo.userMoId, mo);

		int cost = JHJsonUtils.optionInt(tempjd, "cost");
		// Diamonds are reduced locally by the reply's cost instead of being replaced.
		AppGlobal.UM.zuanShi.text = (int.Parse(AppGlobal.UM.zuanShi.text) - cost).ToString();
		//"cost":"400",

		int index = JHJsonUtils.optionInt(tempjd, "index");
		//播放显示
		CreatResult result = GameObject.Instantiate(Resources.Load<CreatResult>("dialog/CreateResult"));
		result.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
		// The result dialog is given the reply's index three times.
		result.PlayCreate(mo, new int[] { index, index, index });
	}
}
