using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Text;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

public class HttpGetMsg : MonoBehaviour {

	public	JHnotify JF;
	public	bool isGetMsg;
	public	FirendsControls FC;
	public	int sysMessageId = 0;

	private Transform chengJiuBt;
	private Transform jiYinTiQuBt;
	private Transform huoYueBt;
	private Transform shengWuBt;
	private Transform riChangBt;
	private Transform buLuoBt;
	
	HttpUtil huGetMsg = new HttpUtil();
	
	public	float waitTime = 8;

	public Coroutine cortine;

	//通讯列表
	public  Dictionary<string,List<JsonData>> msgNewList = new Dictionary<string, List<JsonData>>();
	public	List<string[]> sysMessages = new List<string[]>();

	public UIUtilManager UM;

	public	JsonData getRedPointData;
	HttpUtil huGetRedPointMsg = new HttpUtil();
	public  void RecMsg(int wait = 0)
	{
		isGetMsg = true;
		StartCoroutine(getMsg(wait));
		StartCoroutine(readNewMessage());
		cortine = StartCoroutine(getRedPointMsg(wait));
	}

	[HideInInspector]
	public bool isFirst = true;

	void Awake()
	{
		huGetMsg.resultHandler += new HttpUtil.ResultEvent(huGetMsg_resultHandler);

		huGetRedPointMsg.resultHandler += new HttpUtil.ResultEvent(getRedPoint_resultHandler);

		chengJiuBt = GameObject.Find("Window").transform.Find("ScenceWinowMain/LeftPanel/chengJiu");

		jiYinTiQuBt = GameObject.Find("Window").transform.Find("ScenceWinowMain/itemScroll/createMonster");
		jiYinTiQuBt.GetComponent<Button>().onClick.AddListener(()=>{
			AppGlobal.UM.DestoryTipsHas(jiYinTiQuBt.Find("MarkBG"));
		});

		riChangBt = GameObject.Find("Window").transform.Find("ScenceWinowMain/itemScroll/richang");
		buLuoBt = GameObject.Find("Window").transform.Find("ScenceWinowMain/itemScroll/buluo");
		huoYueBt =GameObject.Find("Window").transform.Find("NamalTools/Tools/huoyue");
		shengWuBt =GameObject.Find("Window").transform.Find("NamalTools/Tools/Monster");
		shengWuBt.GetComponent<Button>().onClick.AddListener(()=>{
			AppGlobal.UM.DestoryTipsHas(shengWuBt);
		});
	}

	public  IEnumerator getMsg(float wait)
	{
		yield return new WaitForSeconds(wait * Time.timeScale);

		yield return new WaitForSeconds(AppGlobal.tagTime);

		AppGlobal.tagTime = 0;

		if(isGetMsg)
		{
			WWWForm form = new WWWForm();
			form.AddField("msgId", JHCodeUtil.Encrypt(sysMessageId.ToString(),AppGlobal.MMKey));
			huGetMsg.post(AppGlobal.SERVER_IP+ServerAction.getFirendMessage, form, false);
		}
		else
		{
			StartCoroutine(getMsg(wait*Time.timeScale));
		}
	}
	
	void huGetMsg_resultHandler(WWW www, JsonData jd)
	{
		StartCoroutine(getMsg(waitTime*Time.timeScale));
		if (www.error != null) {
			return;
		}
		
		if (jd == null) {
			Debug.Log("json空的");
			return;
		}
		
		if (jd["state"].ToString() != "1") {
			Debug.Log("失败");
			return;
		}
		
		JsonData msgs = jd["msgs"];
		JsonData userInfo = jd["userInfo"];
		if (userInfo != null) {
			//资源
			UM.jinBi.text = userInfo["jinbi"].ToString();
			UM.zuanShi.text = userInfo["zuanshi"].ToString();
			UM.vipLevel = int.Parse(userInfo["vipLevel"].ToString());
			JhDataInfo.TextChangeImage(AppGlobal.UM.vipLevel,AppGlobal.UM.ShowVIPNum1,AppGlobal.UM.ShowVIPNum2);
			UM.maxTiLi = (60 + (UM.vipLevel * 10)).ToString();
			UM.TiLi = userInfo["tiLi"].ToString();
			UM.blId = userInfo["blId"].ToString();
			UM.mingWang = userInfo["mingWang"].ToString();
			UM.chongzhiRMB = (int)float.Parse(userInfo["rechargeRMB"].ToString());
		}
		
		sysMessageId = int.Parse(jd["syslastId"].ToString());
		//逐个解析
		for (int i=msgs.Count-1;i>=0;i--) {
			if (msgs[i]["jhType"].ToString() == "sys") {
				if (msgs[i]["isNotify"].ToString() == "1") {
					if (!isFirst) {
						StartCoroutine(JF.addMes(msgs[i]["msg"].ToString(),msgs[i]["waitTime"].ToString(),msgs[i]["wpInfo"].ToString()));
					}
				} else {
					if (!FC.gameObject.activeSelf) {
						FC.noftyButGm.SetActive(true) ;
					}
					if (sysMessages.Count > 40) {
						sysMessages.RemoveRange(0, 9);
					}
					string[] newStr = new string[4];
					newStr[0] = msgs[i]["msg"].ToString();
					newStr[1] = msgs[i]["createTime"].ToString();
					newStr[2] = msgs[i]["wpInfo"].ToString();
					newStr[3] = msgs[i]["id"].ToString();
					sysMessages.Add(newStr);
					
					string oo= "$$$";
					int aa = msgs[i]["msg"].ToString().IndexOf(oo);
					int ss = -1;
					if(aa != -1 )
					{
						ss = msgs[i]["msg"].ToString().IndexOf("$$$",aa+oo.Length);
					}
					if(aa != -1&& ss != -1)
					{
						string ssStr = newStr[0].Substring(aa+oo.Length,ss-aa-3);
						Debug.Log("orderandpriceStr="+ssStr);
					}
					
					if (FC.currentFid == "-1") {
						FC.addSysMesg(newStr.Length - 1, newStr[0], newStr[1], newStr[2], newStr[3]);//只要要新的那么一条
					} else {
						FC.sysTishi.gameObject.SetActive(true);
					}
				}
			} else {
				    
				print("friendNotice="+msgs[i]);
				
				if (!FC.gameObject.activeSelf) {
					FC.noftyButGm.SetActive(true) ;
				}
				//当前接受的ID
				string currentId = msgs[i]["uid"].ToString();
				if (FC.currentFid == currentId) {
					//给当前小窗口推送消息
					List<JsonData> allNewByid = FC.readContentWithUid(currentId);
					allNewByid.Add(msgs[i]);
					FC.addMeg(msgs[i]["uid"].ToString(), FC.currentNickName, msgs[i]["content"].ToString(), msgs[i]["headGid"].ToString(), msgs[i]["createTime"].ToString());
					FC.saveContentWithUid(currentId, allNewByid);
				} else {
					//先本地保存，
					if (msgNewList.ContainsKey(currentId)) {
						msgNewList[currentId].Add(msgs[i]);
					} else {
						List<JsonData> alist = new List<JsonData>();
						alist.Add(msgs[i]);
						msgNewList.Add(currentId, alist);
					}
				}
			}
		}
		
		foreach (string uid1 in msgNewList.Keys) {
			if (!FC.hasMsgListGms.ContainsKey(uid1)) {
				//添加到列表
				FC.addFirendView(uid1, msgNewList[uid1][0]["nickName"].ToString(), msgNewList[uid1][0]["headGid"].ToString(), msgNewList[uid1][0]["level"].ToString(), msgNewList[uid1][0]["vipLevel"].ToString(), false);
			}
			FC.hasMsgListGms[uid1].GetComponent<RectTransform>().parent.SetSiblingIndex(1);
			FC.hasMsgListGms[uid1].gameObject.SetActive(true);
		}
		
		//添加到本地
		saveNewMessage();
		isFirst = false;
	}
	
	/*
	 * 保存新消息
	 */
	private void saveNewMessage() {
		string path = VersionUpdate.DataPath + AppGlobal.serverId + "/" + AppGlobal.USER_ID + "/newMsg";//存储路径
		
		foreach (string key in msgNewList.Keys) {
			List<JsonData> values = msgNewList[key];
			string saveStr = "[";
			for (int i=0;i<values.Count;i++) {
				JsonData adat = values[i];
				string aa = adat.ToJson();
				saveStr += aa;
				if (i != values.Count - 1) {
					saveStr += ",";
				}
			}
			saveStr += "]";
			
			
			if (!Directory.Exists(path)) {
				Directory.CreateDirectory(path);
			}

			//创建个文件
			if (!File.Exists(path+"/"+key)) {
				FileStream fs1 = new FileStream(path+"/"+key,FileMode.Create);//创建写入文件
				fs1.Close();
			}
			
			//开始写东西
			StreamWriter sw = new StreamWriter(path+"/"+key,false);
			sw.Write(saveStr);
			sw.Flush();//清空缓存
			sw.Close();
		}
	}
		
	// 读取新消息
	private IEnumerator readNewMessage() {
		yield return new WaitForSeconds(0);
		
		string path = VersionUpdate.DataPath + AppGlobal.serverId + "/" + AppGlobal.USER_ID + "/newMsg";//存储路径
		if (Directory.Exists(path)) {
			string[] filePaths = Directory.GetFiles(path);			
			foreach (string filePath in filePaths) {
				string extension1 = Path.GetExtension(filePath);
				if (extension1.Equals(".meta"))
					continue;

				string fpath = filePath.Replace('\\', '/');
				string fileString = File.ReadAllText(fpath,Encoding.UTF8);				//读取文件中所有内容
				
				string[] pp =fpath.Split('/');
				string key = pp[pp.Length-1];//user_id
				
				if (!fileString.Equals(string.Empty)) {
					List<JsonData> jsons = new List<JsonData>();
					#region
					JsonData jsonData = JHJsonUtils.getJson(fileString);

					for (int i=0;i<jsonData.Count;i++) {
						JsonData sCharacterData = jsonData[i];

						if(UserInfoJH.friends.ContainsKey(key))
						{
							FriendInfo fInfo = UserInfoJH.friends[key];
							sCharacterData["headGid"] =fInfo.headId;
							sCharacterData["nickName"] = fInfo.nickName;
						}
						jsons.Add(sCharacterData);
					}

					if (msgNewList.ContainsKey(key)) {
						foreach (JsonData dd in jsons) {
							msgNewList[key].Add(dd);
						}
					} else {
						msgNewList.Add(key, jsons);//将新数据存到消息列表里
					}
					#endregion
				}
			}
		}
	}
	
	/**
	 * 清空某个人的本地存储的新消息
	 */
	public void clearNewMsgByKey(string key) {
		if (File.Exists(VersionUpdate.DataPath+AppGlobal.serverId+"/"+AppGlobal.USER_ID+"/newMsg/"+key)) {
			StreamWriter sw = new StreamWriter(VersionUpdate.DataPath+AppGlobal.serverId+"/"+AppGlobal.USER_ID+"/newMsg/"+key, false);
			sw.Write(string.Empty);
			sw.Flush();
			sw.Close();
		}
	}

	public  IEnumerator getRedPointMsg(float wait)
	{
		Debug.Log("开始接受红点消息");
		yield return new WaitForSeconds(wait * Time.timeScale+1);
		if(AppGlobal.UM.maoxianLevel < 10)
		{
			getRedPoint_resultHandler(null,null);
			yield break;
		}
		WWWForm form = new WWWForm();
		huGetRedPointMsg.post(AppGlobal.SERVER_IP+ServerAction.getRedPointMsg, form, false);
	}
	
	public void setRedPointData(string str,string v){
		if (getRedPointData == null) {
			return;
		}
		if (JHJsonUtils.optionString(getRedPointData,str) != null) {
			getRedPointData[str] = v;
		}
	}

	void getRedPoint_resultHandler(WWW www, JsonData jd)
	{
		int wt = UnityEngine.Random.Range(30,60);
		cortine =StartCoroutine(getRedPointMsg(wt));
		if (www == null) 
		{
			Debug.Log("等级不够");
			return;
		}
		if (www.error != null) {
			return;
		}
		if (jd == null) {
			Debug.Log("json空的");
			return;
		}
		
		if (jd["state"].ToString() != "1") {
			Debug.Log("失败");
			return;
		}

		JsonData al = jd["data"];
		//成就
		getRedPointData = al;

		int Ret1 = JHJsonUtils.optionInt(al,"cJResult"); //成就结果 1--有奖励 0--无奖励
		if (Ret1 > 0) {
			AppGlobal.UM.ShowTipsHas(chengJiuBt,new Vector3(97,11,0),new Vector3(0.9f, 0.9f, 1));
		} else {
			AppGlobal.UM.DestoryTipsHas(chengJiuBt);
		}
		//好东西
		JsonData arrList = jd["data"]["hDResult"]; //好东西结果 1--有未领 0--无未领
		//是否开启
		if (int.Parse(AppGlobal.UM.level.text) < 17) {
			setRedPointData("jYResult","0");
		}
		int Ret2 = JHJsonUtils.optionInt(al,"jYResult");//幻兽结果 1--有捕兽 0--无捕兽
		if (Ret2 > 0) {
			AppGlobal.UM.ShowTipsHas(jiYinTiQuBt.Find("MarkBG"),new Vector3(98,18,0),new Vector3(1,1,1));
		} else {
			AppGlobal.UM.DestoryTipsHas(jiYinTiQuBt.Find("MarkBG"));
		}
		//幻兽红警
		foreach (Monsters monster in UserInfoJH.userMonsters.Values) {
			if (monster.pkPostion > 0 && monster.huiGen > 0) {
				AppGlobal.UM.ShowTipsHas(shengWuBt,new Vector3(54.8f,36.9f,0),new Vector3(0.9f, 0.9f, 1));
				break;
			}
		}


		if (Ret1 > 0 || Ret2 > 0 || JHJsonUtils.optionInt(al,"zlldResult") > 0 || JHJsonUtils.optionInt(al,"lDResult") > 0 || JHJsonUtils.optionInt(al,"xyxResult") > 0 || JHJsonUtils.optionInt(al,"hSResult") > 0 || JHJsonUtils.optionInt(al,"xLResult") > 0 || JHJsonUtils.optionInt(al,"blgzResult") > 0) {
			AppGlobal.UM.ShowTipsHas(huoYueBt,new Vector3(45,37,0),new Vector3(0.9f, 0.9f, 1));//活跃
		} else {
			AppGlobal.UM.DestoryTipsHas(huoYueBt);
		}

		if (JHJsonUtils.optionInt(al,"xyxResult") > 0 || JHJsonUtils.optionInt(al,"zlldResult") > 0) {
			AppGlobal.UM.ShowTipsHas(riChangBt.Find("MarkBG"),new Vector3(100,14,0),new Vector3(0.9f, 0.9f, 1));//日常
		} else {
			AppGlobal.UM.DestoryTipsHas(riChangBt.Find("MarkBG"));
		}

		if (JHJsonUtils.optionInt(al,"blzzResult") > 0 || JHJsonUtils.optionInt(al,"blbsResult") > 0 || JHJsonUtils.optionInt(al,"blgzResult") > 0) {
			AppGlobal.UM.ShowTipsHas(buLuoBt,new Vector3(85.5f,-51.5f,1),new Vector3(1f, 1f, 1)); 
		} else {
			AppGlobal.UM.DestoryTipsHas(buLuoBt);
		}
	}
}
