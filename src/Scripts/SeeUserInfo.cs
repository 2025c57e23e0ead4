/*
 * Shows another player's profile panel. showUsInfo stores the player id, opens the panel and posts
 * the encrypted id to the server. Its callback either fills the texts, head icon, title and
 * add-friend button from the reply, or closes the panel. The block toggle reads the block list for
 * that same stored id, and its label refreshes after each load and each toggle.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class SeeUserInfo : MonoBehaviour 
{
	public Text jinjichangTxt;
	public Text lvTxt;
	public Text buluoTxt;
	public Text maoxianTxt;
	public Text maoxianAdd;
	public Text tujianTxt;
	public Text nickNameTxt;
	public Text chengJiuTxt;
	public Text chengHaoTxt;
	public Image headImg;
	public AddFriend af;
	public GameObject addFBt;
	public Text pingBiText;
	public GameObject pingbiObj;

	/// <summary>
	/// Last id passed to showUsInfo; pingBi, pingBi2 and updatePingBi all read it.
	/// </summary>
	string fuid = "-1";
	public void showUsInfo(string suid)
	{
		// The block toggle stays hidden while loading; updatePingBi shows it again once a reply is
		// handled.
		if(pingbiObj.activeSelf)
		{
			pingbiObj.SetActive(false);
		}
		fuid = suid;
		this.gameObject.SetActive(true);

		AppGlobal.UM.loding.showLoding();
		HttpUtil http=new HttpUtil();
		WWWForm form=new WWWForm(); 
		form.AddField("suid",JHCodeUtil.Encrypt(suid,AppGlobal.MMKey));
		http.resultHandler += new HttpUtil.ResultEvent(canUsInfo_resultHandler);
		http.post(AppGlobal.SERVER_IP+ServerAction.canUsInfo,form,false);
	}

	void canUsInfo_resultHandler (WWW www, JsonData jd)
	{
		// Closed first so the loading indicator goes away on every path, errors included.
		AppGlobal.UM.loding.closeLoding();
		if (www.error != null) 
		{
			this.gameObject.SetActive(false);
			return;
		}
		if (jd == null) 
		{
			this.gameObject.SetActive(false);
			Debug.Log ("json空的");
			return;
		}
		if (jd["state"].ToString()=="1") 
		{
			JsonData usInfo=jd["usInfo"];
			// headGid is an icon id with an optional color joined by '&'. For example, "12&3"
			// gives icon "12" and color "3", while no '&' keeps "0" and clears the material.
			string[] gidsz=usInfo["headGid"].ToString().Split('&');
			string sse="0";
			if(gidsz.Length>1)
			{
				sse=gidsz[1];
			}
			headImg.overrideSprite=JhUtils.getMonseterIcon( gidsz[0]);

			if(sse!="0")
			{
				
				JhDataInfo.setByColor(sse,headImg);
			}
			else
			{
				headImg.material = null;
			}

			lvTxt.text="Lv."+usInfo["level"];
			if(usInfo["blName"]!=null)
			{
				// zhiweiLv is parsed as an index into InBuLuo.zhiweiLevel, so non-numeric text
				// throws.
				buluoTxt.text=usInfo["blName"]+"("+InBuLuo.zhiweiLevel[int.Parse(usInfo["zhiweiLv"].ToString())]+")";
			}
			else
			{
				buluoTxt.text="暂无";
			}
			chengJiuTxt.text=string.Empty+usInfo["chengJiu"];
			maoxianTxt.text=string.Empty+usInfo["maoxianlevel"];
			maoxianAdd.text="<color=#EC5463FF>"+usInfo["mxSumXing"]+"</color>";
			tujianTxt.text=string.Empty+usInfo["tjCt"];
			nickNameTxt.text=usInfo["nickName"].ToString();
			jinjichangTxt.text=usInfo["paiMin"].ToString();

			addFBt.SetActive(true);
			// Friends are matched by nickname, not by id.
			foreach (FriendInfo fri in UserInfoJH.friends.Values) 
			{
				if(fri.nickName==nickNameTxt.text)
				{
					addFBt.SetActive(false);
					break;
				}
			}

			JsonData tchengG=jd["data"];
			// The title row shows only when data has entries, and then only the first name.
			chengHaoTxt.transform.parent.gameObject.SetActive(false);
			if(tchengG.Count>0)
			{
				chengHaoTxt.transform.parent.gameObject.SetActive(true);
				chengHaoTxt.text=JHJsonUtils.optionString(tchengG[0],"name");
			}

		}
		else
		{
			AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
			this.gameObject.SetActive(false);
		}
		updatePingBi();
	}

	public void addFriend()
	{
		// The player's own level is parsed from UI text.
		if(int.Parse(AppGlobal.UM.level.text)<19)
		{
			AppGlobal.UM.messageRect.showMessage("开启好友功能需要食物链达到19段，快去提升食物链吧！");
			return;
		}
		af.FC.gameObject.SetActive(true);
		af.FC.gameObject.SetActive(false);
		af.addFriendForNcikName(nickNameTxt.text);
	}

	public void pingBi()
	{
		// Only blocking asks for confirmation; unblocking runs at once.
		if(BlackPlayerList.isInBlackList(fuid)==-1)
		{
			AppGlobal.UM.dialogisOK.openDialog ("你确定要屏蔽该玩家？以后都看不到他的存在了噢？","屏蔽","取消",pingBi2,null);
		}
		else
		{
			pingBi2();
		}
	}

	public void pingBi2()
	{		
		// Re-checking the list makes this a toggle of whatever state fuid has now.
		if(BlackPlayerList.isInBlackList(fuid)==-1)
		{
			BlackPlayerList.addIntoList(fuid);
		}
		else
		{
			BlackPlayerList.removeList(fuid);
		}
		AppGlobal.UM.messageRect.showMessage("操作成功");
		updatePingBi();
	}

	void updatePingBi()
	{
		if(!pingbiObj.activeSelf)
		{
			pingbiObj.SetActive(true);
		}
		if(BlackPlayerList.isInBlackList(fuid)==-1)
		{
			pingBiText.text="屏蔽此人";
		}
		else
		{
			pingBiText.text="取消屏蔽";
		}
	}
}
