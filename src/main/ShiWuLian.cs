/*
 * Drives the food-chain rank panel: each time it is enabled it fetches the server's top rank and
 * next opening time, slides the panel in, plays its music, fills the rank texts and fame bar from
 * UM.level.text, and starts the challenge button bobbing. tiaoZhan checks local adventure gates
 * and posts a challenge. goPK_resultHandler reads the reply, records win or loss in isSl, writes
 * the new rank into UM.level.text and hands the fight to PC.startPK with pkOver as the callback.
 * After the fight, pkOver redraws the texts and, on a win, shows the promotion panel, updates the
 * shouChong object and fires the guide step for the new rank. shiwulianStudy runs a practice fight
 * that changes no rank and has no callback.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine.Events;
using System;

/*
 * 
 * 
 * 食物链PK
 * 
 * 
 * 
 *
 */
public class ShiWuLian : MonoBehaviour
{
    /// <summary>
    /// 下一个等级文本
    /// </summary>
    public Text nextLvTxt;
	
	/// <summary>
	/// Cached from AppGlobal.UM in Awake. Awake runs before OnEnable and Start, so both can use UM.
	/// </summary>
	private UIUtilManager UM;
	
	/// <summary>
	/// 当前食物链等级 文本
	/// </summary>
	public Text currentShiwuLeve;
	/// <summary>
	/// 食物链等级
	/// </summary>
	public Text shiwulianTxt;
	/// <summary>
	/// 名望值 slider
	/// </summary>
	public Slider MWNSlider;

	/// <summary>
	/// Opened by goPK_resultHandler when the challenge reply has state "3". Each getFameList button
	/// closes it again.
	/// </summary>
	public GameObject FameTipsPanel;

	/// <summary>
	/// SetFameTieps wires indices 0, 1 and 2, so the array needs at least three buttons.
	/// </summary>
	public Button[] getFameList;

    //挑战按钮
    public Transform tiaoZhanBt;
	/// <summary>
	/// 当前食物链等级 Object
	/// </summary>
	public GameObject currentLvPanel;

    /// <summary>
    /// 当前等级文本
    /// </summary>
    public Text nowLv;
    /// <summary>
    /// 下次等级开放时间文本
    /// </summary>
    public Text openTime;
    /// <summary>
    /// 晋升动画prefab
    /// </summary>
    public GameObject Anim;
    /// <summary>
    /// 晋升动画物体
    /// </summary>
    private GameObject obj;
    /// <summary>
    /// PK控制器
    /// </summary>
    public PKControl PC;
    /// <summary>
    /// PK结果文本
    /// </summary>
    public Text PkReslutTxt;
    /// <summary>
    /// 是否PK胜利
    /// </summary>
    public bool isSl;
    /// <summary>
    /// PK结束后动画panel
    /// </summary>
    private GameObject pkOverAnimObj;

    /// <summary>
    /// The listeners are added in Start, which runs once. Adding them in OnEnable would add another
    /// copy each time the panel opens.
    /// </summary>
    void Start()
    {
       
		SetFameTieps ();
		
	}
    /// <summary>
    /// Posts an empty form. The reply only fills the nowLv and openTime labels.
    /// </summary>
    private void initShiWuLian() {
        HttpUtil _http = new HttpUtil();
        WWWForm wf = new WWWForm();
        
        _http.resultHandler += goShiWuLian_resultHandler;
        _http.post(AppGlobal.SERVER_IP + ServerAction.getShiWuLianMaxLv, wf);
    }
    private void goShiWuLian_resultHandler(WWW www, JsonData jd) {
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        // Only state "0" counts as a failure here. Any other state goes on to read maxLv and
        // nexOpenTime from the reply.
        if (jd["state"].ToString() == "0")
        {
            UM.messageRect.showMessage("" + jd["msg"].ToString());
            return;
        }
        this.nowLv.text = jd["maxLv"].ToString();
        this.openTime.text = "下次食物链等级开放时间:\n<color=#FFF5BBFF>" + jd["nexOpenTime"].ToString() + "</color>";
    }
    /// <summary>
    /// open新功能
    /// </summary>
    public void openXinMW()
    {
        // Opens the exchange dialog with the code "1020" and passes nothing else.
        AppGlobal.UM.diamondExchangeUICtrl.openDialog("1020");
    }
    void Awake()
    {
        UM = AppGlobal.UM;
    }
	/// <summary>
	/// Runs on every show. The server request, the slide to y -316 over 0.8 s, the music, the texts
	/// and the button loop all restart here.
	/// </summary>
	void OnEnable(){
        
        initShiWuLian();
		this.currentLvPanel.GetComponent<RectTransform> ().DOAnchorPosY (-316,0.8f).SetEase (Ease.InOutBack);
		//播放音乐
		UM.playBackMusic(UM.audioManager.bg_shiWuLian,0.5f);
        //初始化食物链文本
        initShiSwuLianTxt();
        //挑战按钮动画
        tiaoZhanAnim();
	}
	
	/// <summary>
	/// Reverses OnEnable: slides the panel back to y 318, restores the default music, hides the
	/// last result text and clears any leftover promotion panel.
	/// </summary>
	void OnDisable(){
		this.currentLvPanel.GetComponent<RectTransform> ().DOAnchorPosY (318,0.8f);
		UM.playBackMusic(UM.audioManager.bg_Default, 0.5f);
        PkReslutTxt.gameObject.SetActive(false);
        // The bob tween loops forever, so it must be killed here. Without this, every reopen would
        // stack another endless tween on the button.
        tiaoZhanBt.DOKill();//移除按钮上动态效果
        //销毁PK动画物体
        destoryPkOverAnimPanel();
	}

    /// <summary>
    /// 挑战按钮动画
    /// </summary>
    void tiaoZhanAnim()
    {
        // Moves the button to local y -30 over 2 s and back again, with no end (-1 loops, Yoyo).
        tiaoZhanBt.DOLocalMoveY(-30, 2).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
    }

    /// <summary>
    /// 初始化食物链相关文本
    /// </summary>
    void initShiSwuLianTxt() {
        //当前食物链等级
        int lv = int.Parse(UM.level.text);
        // The next tier's deploy cap is fixed at 2, 3, 4 and 5 for ranks 1, 3, 18 and 23. Any
        // other rank shows UM.maxShangZhen, which goPK_resultHandler updates after a win. Example:
        // rank 3 gives "3", rank 7 gives UM.maxShangZhen.
        string shangzhen = "1";
        if (lv == 1)
        {
            shangzhen = "2";
        }
        else if (lv == 3)
        {
            shangzhen = "3";
        }
		else if (lv == 18)
        {
            shangzhen = "4";
        }
        else if (lv == 23)
        {
            shangzhen = "5";
        }
        else
        {
            shangzhen = UM.maxShangZhen;
        }
        // Worked values for rank 5: creature cap 5*2+2 = 12, talent cap 6, proficiency cap (6/2)+1
        // = 4. For rank 4, integer division gives (5/2)+1 = 3.
        currentShiwuLeve.text = "当前食物链:" + UM.level.text + "段\n" +
            "下一段生物等级上限:" + ((lv * 2) + 2) + "\n" +
            "下一段最大上阵数:" + shangzhen + "\n" +
            "下一级天赋等级上限:" + (lv + 1) + "\n" +
            "下一级熟练度上限:" + ((lv + 1) / 2 + 1) + "\n" +
            "提升食物链可以创造更多生物";

        nextLvTxt.text = "食物链到" + (int.Parse(UM.level.text) + 1) + "级";
        shiwulianTxt.text = UM.level.text ;

        //设置名望值
        int currentMWN = int.Parse(AppGlobal.UM.mingWang);
        // mingWangNeed is indexed by the current rank, so the rank must lie inside that array.
        float needMWN = UserInfoJH.mingWangNeed[int.Parse(UM.level.text)];
        // A zero requirement fills the bar instead of dividing by zero. Otherwise the value is the
        // current fame over the need, for example 300/1200 = 0.25.
        if (needMWN != 0)
        {
            MWNSlider.value = (float)currentMWN / needMWN;
        }
        else
        {
            MWNSlider.maxValue = 1;
            MWNSlider.value = 1;
        }
        

        // Only the label changes here. tiaoZhan never reads fame; the tips panel opens only when
        // the server replies with state "3".
        if (currentMWN >= needMWN)
        {
            MWNSlider.transform.Find("MingWangText").GetComponent<Text>().text = "名望满足 允许挑战\n" + currentMWN + "/" + needMWN;
        }
        else
        {
            MWNSlider.transform.Find("MingWangText").GetComponent<Text>().text = "名望不足 无法挑战\n" + currentMWN + "/" + needMWN;
        }
    }
    /// <summary>
    /// 冒险等级警告
    /// </summary>
    private void MaoXianWarning(int lv)
    {
        // The number passed in is the adventure stage named in the message, not the rank being
        // checked.
        AppGlobal.UM.messageRect.showMessage("请先通过冒险关卡" + lv);
    }
	/// <summary>
	/// 设置名望提示按钮的监听
	/// </summary>
	private void SetFameTieps(){
        // Goes to the dungeon map: closes this panel through closeGM, hides the tips panel and
        // shows the "maps" object under "Window".
        getFameList[0].onClick.AddListener (()=>{
			//前往副本
			AppGlobal.UM.closeGmScritp.closeGM (this.gameObject);
			this.FameTipsPanel.SetActive (false);
			AppGlobal.UM.showGmScritp.showGM (GameObject.Find("Window").transform.Find("maps").gameObject);
		});
		// Same steps as button 0, but it shows the "huoyue" object under Window/dialog.
		getFameList [1].onClick.AddListener (()=>{
			//活动副本
			AppGlobal.UM.closeGmScritp.closeGM (this.gameObject);
			this.FameTipsPanel.SetActive (false);
			AppGlobal.UM.showGmScritp.showGM (GameObject.Find("Window/dialog").transform.Find("huoyue").gameObject);
		});
		// Opens the points shop. The prefab is loaded from Resources and parented under
		// Window/dialog with worldPositionStays false, so it keeps its own layout. initShop is
		// called after parenting.
		getFameList [2].onClick.AddListener (()=>{
			this.FameTipsPanel.SetActive (false);
			//积分商店
			var jiFenShop = Resources.Load<JiFenShop>("dialog/jiFenShop");
			var go = GameObject.Instantiate<JiFenShop>(jiFenShop);
			go.transform.SetParent(GameObject.Find("Window/dialog").transform, false);
            go.initShop();
        });
	}
    /// <summary>
    /// 挑战食物链副本
    /// </summary>
    public void tiaoZhan()
    {
        // Clears a promotion panel left from the last win before a new fight starts.
        destoryPkOverAnimPanel();
		//检测食物链等级
		switch (UM.level.text) {

		case "1":
			if (AppGlobal.UM.maoxianLevel < 2) {
				MaoXianWarning (1);
				return;
			}
			break;
		case "2":
			if (AppGlobal.UM.maoxianLevel < 4) {
				MaoXianWarning (3);
				return;
			}
			break;
		}
       
        // Blocks a second request while AppGlobal.UM.PC reports a fight in progress.
        if (AppGlobal.UM.PC.isPking)
        {
            UM.messageRect.showMessage("战斗中，请勿多次操作");
            return;
        }

        // The loading overlay shown here is closed first thing in goPK_resultHandler, so every
        // return path there removes it.
        UM.loding.showLoding();
        HttpUtil _http = new HttpUtil();
        WWWForm wf = new WWWForm();
        _http.resultHandler += goPK_resultHandler;
        _http.post(AppGlobal.SERVER_IP + ServerAction.shiWuLianPk, wf);


         
    }
    /// <summary>
    /// pk结果处理
    /// </summary>
    private void goPK_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        // State "3" shows the server message and opens the fame tips panel.
        if (jd["state"].ToString() == "3") {
            UM.messageRect.showMessage("" + jd["msg"].ToString());
            this.FameTipsPanel.SetActive (true);
            return ;
        }
		// Any state but "1" stops here. State "5" also opens dialog "1004" before the message.
		if (jd ["state"].ToString () != "1") {
            if (jd["state"].ToString() == "5")
            {
                //提示补充体力
                UM.diamondExchangeUICtrl.openDialog("1004");
            }
			UM.messageRect.showMessage ("" + jd ["msg"].ToString ()); 
			return; 
		} 
        //刷新体力值
        UM.TiLi = jd["tili"].ToString();

        // Built before UM.level.text is overwritten, so the fight label shows the rank that was
        // fought. Example: "食物链Lv5" even when the win raises it to 6.
        string[] myPkInfo = new string[] { UM.nickName.text, "食物链Lv" + UM.level.text };
        //当前PK是否成功
        isSl = false;

        // Called with the old rank, so the tip dialogue matches the stage being challenged.
        checkShiWuLianTk(int.Parse(UM.level.text));

        // The server's rank replaces the shown one. pkOver later redraws the texts from this new
        // value.
        UM.level.text = jd["shiwuLevel"].ToString();//食物链等级变化
       
        
        // A reply of shengli "1" is a win. isSl is set true so that pkOverAnim shows the promotion
        // panel.
        if (jd["shengli"].ToString() == "1")
        {
            isSl = true;
            PkReslutTxt.gameObject.SetActive(true);
            PkReslutTxt.text = "生物等级上限+2   ";
            // A non-"0" addPkCount becomes the new UM.maxShangZhen. initShiSwuLianTxt shows that
            // value for ranks without a fixed cap.
            if (jd["addPkCount"].ToString() != "0")
            {
                UM.maxShangZhen = jd["addPkCount"].ToString();
                PkReslutTxt.text += "生物出战数+1,可以上阵<color=yellow>" + UM.maxShangZhen + "</color>只生物啦";
            }

            PC.JL.gameObject.SetActive(true);
            PC.updateMonExp(jd["newMos"]);
            //刷新生物列表
            JhSDKUtils.doSetData("levelup");
            PC.JL.expTxt.text = "经验+" + jd["exp"].ToString();
            // This mode's reward text always shows zero gold.
            PC.JL.jinbiTxt.text = "金币+0";
        }
        else {
            // On a loss the result text is hidden, and pkOverAnim does nothing.
            PkReslutTxt.gameObject.SetActive(false);
        }

        // -1 marks this fight as a food-chain challenge; practice fights set 0.
        PC.currentMaoXianLv = -1;//非冒险PK
        // pkOver is passed as the callback, so the texts and promotion run after the fight.
        PC.startPK(jd, myPkInfo, pkOver, -1, 0, UM.audioManager.bg_shiWuLian);
    }

    /// <summary>
    /// 进入食物链挑战前显示对话
    /// </summary>
    /// <param name="lv">等级</param>
    void checkShiWuLianTk(int lv)
    {
        // Ranks 2–5 call guide methods. The other listed ranks queue a one-line hint shown after 2
        // s. Ranks with no case show nothing.
        switch (lv)
        {
            case 2:
                AppGlobal.UM.newPlayerGuide.TalkInShiWuLian2Begin();
                break;
            case 3:
                AppGlobal.UM.newPlayerGuide.TalkInShiWuLian3Begin();
                break;
            case 4:
                AppGlobal.UM.newPlayerGuide.TalkInShiWuLian4Begin();
                break;
			case 5:
				 AppGlobal.UM.newPlayerGuide.InShiWuLian5Begin ();
				break;
            case 6:
                // datas is declared in this section but reused by later sections. C# gives all
                // sections of one switch a shared scope, so later cases only assign it.
                List<TalkContentModel> datas = new List<TalkContentModel>();
                datas.Add(new TalkContentModel()
                {
                    nickName = "洛怡",
                    content = "该关卡敌人只有一个，使用人海战术(以多胜少)，或者使用控制，死死的控住敌人让其无法出手！（这个世界里面，如果对面速度快于你，你是无法控制住对方的噢！）",
                    headId = "145",
                    isLeft = false
                });
                StartCoroutine(doPkTk(2, datas));
                break;
            case 8:
                datas = new List<TalkContentModel>();
                datas.Add(new TalkContentModel()
                {
                    nickName = "洛怡",
                    content = "牛头人酋长，可以造成大范围眩晕，最好的克制办法就是你的速度比他快！那么他的眩晕就无法控制住你啦！",
                    headId = "145",
                    isLeft = false
                });
                StartCoroutine(doPkTk(2, datas));
                break;
            case 11:
                datas = new List<TalkContentModel>();
                datas.Add(new TalkContentModel()
                {
                    nickName = "洛怡",
                    content = "【流浪卫兵】拥有超高的输出能力，尝试着把输出放到3，6，9号位置先秒掉刀客！",
                    headId = "145",
                    isLeft = false
                });
                StartCoroutine(doPkTk(2, datas));
                break;
            case 12:
                datas = new List<TalkContentModel>();
                datas.Add(new TalkContentModel()
                {
                    nickName = "洛怡",
                    content = "或许你应该集火一只对面伤害比较高的，试一试？",
                    headId = "145",
                    isLeft = false
                });
                StartCoroutine(doPkTk(2, datas));
                break;
            case 13:
                datas = new List<TalkContentModel>();
                datas.Add(new TalkContentModel()
                {
                    nickName = "洛怡",
                    content = "有时候奶妈阵容也挺无奈的！",
                    headId = "145",
                    isLeft = false
                });
                StartCoroutine(doPkTk(2, datas));
                break;
            case 14:
                datas = new List<TalkContentModel>();
                datas.Add(new TalkContentModel()
                {
                    nickName = "洛怡",
                    content = "【乌特加】拥有强大的魔法攻击，并且会复活（反击类技能可以无视复活，另外【追魂】【毒系】等技能都可以克制复活！）",
                    headId = "145",
                    isLeft = false
                });
                StartCoroutine(doPkTk(2, datas));
                break;
            case 15:
                datas = new List<TalkContentModel>();
                datas.Add(new TalkContentModel()
                {
                    nickName = "洛怡",
                    content = "千万不要被一群野狼吓住了，查看他们属性，发现法抗低是他们弱点对吧？那么就用群体<color=yellow>魔法伤害</color>，肯定可以轻松过去拉！",
                    headId = "145",
                    isLeft = false
                });
                StartCoroutine(doPkTk(2, datas));
                break;
            case 16:
                datas = new List<TalkContentModel>();
                datas.Add(new TalkContentModel()
                {
                    nickName = "洛怡",
                    content = "源自黑暗的亡灵战马，具有超强的控制和输出。据说他最害怕的是【迅猛怪】的暗杀",
                    headId = "145",
                    isLeft = false
                });
                StartCoroutine(doPkTk(2, datas));
                break;
            case 17:
                datas = new List<TalkContentModel>();
                datas.Add(new TalkContentModel()
                {
                    nickName = "洛怡",
                    content = "牛头人酋长可以无限大范围眩晕敌人，怎么样？你有好的解决办法吗？",
                    headId = "145",
                    isLeft = false
                });
                StartCoroutine(doPkTk(2, datas));
                break;
            case 20:
                datas = new List<TalkContentModel>();
                datas.Add(new TalkContentModel()
                {
                    nickName = "洛怡",
                    content = "【月魔】是食物链20的守护者，你能找到他的破绽击败他吗？",
                    headId = "145",
                    isLeft = false
                });
                StartCoroutine(doPkTk(2, datas));
                break;
            case 22:
                datas = new List<TalkContentModel>();
                datas.Add(new TalkContentModel()
                {
                    nickName = "洛怡",
                    content = "战狼拥有一列输出的能力，千万不要站到同一列，不然。。。。",
                    headId = "145",
                    isLeft = false
                });
                StartCoroutine(doPkTk(2, datas));
                break;
            case 23:
                datas = new List<TalkContentModel>();
                datas.Add(new TalkContentModel()
                {
                    nickName = "洛怡",
                    content = "【流浪卫兵】躲到了敌人后面，这下无法攻击他了！但是携带有【暗杀】技能的生物可以轻松击倒他噢！(刀客生命值少输出高，建议先切掉，如果一次没有触发暗杀可以多尝试几次噢！)",
                    headId = "145",
                    isLeft = false
                });
                StartCoroutine(doPkTk(2, datas));
                break;
            case 25:
                datas = new List<TalkContentModel>();
                datas.Add(new TalkContentModel()
                {
                    nickName = "洛怡",
                    content = "【海妖之歌】拥有混乱类技能，受到蛊惑后，会自相残杀。这下充满智慧的支配者们应该如何应对呢？",
                    headId = "145",
                    isLeft = false
                });
                StartCoroutine(doPkTk(2, datas));
                break;
            case 24:
                datas = new List<TalkContentModel>();
                datas.Add(new TalkContentModel()
                {
                    nickName = "洛怡",
                    content = "【钢铁泥潭】拥有绝对的物理防御力，但是他非常惧怕魔法攻击！试一试魔法攻击！",
                    headId = "145",
                    isLeft = false
                });
                StartCoroutine(doPkTk(2, datas));
                break;
			case 33:
                datas = new List<TalkContentModel>();
                datas.Add(new TalkContentModel()
                {
                    nickName = "洛怡",
                    content = "【钢铁牛】拥有绝对的物理防御力，但是他非常惧怕魔法攻击！试一试魔法攻击！",
                    headId = "145",
                    isLeft = false
                });
                StartCoroutine(doPkTk(2, datas));
                break;
        }
    }

    /// <summary>
    /// After the delay, clears isGoPkAnim on AppGlobal.UM.PC and starts the dialogue. BeginPK is
    /// passed as the function to run once the talk ends.
    /// </summary>
    private IEnumerator doPkTk(float wait, List<TalkContentModel> tc) {
        yield return new WaitForSeconds(wait);
        AppGlobal.UM.PC.isGoPkAnim = false;
        AppGlobal.UM.TK.startTk(tc, AppGlobal.UM.newPlayerGuide.BeginPK);
    }
    //战斗结束后动画
    public  void pkOver()
    {
        initShiSwuLianTxt();

        StartCoroutine(pkOverAnim());
    }
    /// <summary>
    /// Does nothing unless isSl is true, so a loss ends here at once.
    /// </summary>
    private IEnumerator pkOverAnim()
    {

        //判断PK是否成功
        if (isSl)
        {
            //显示等级晋升动画
            pkOverAnimObj = Instantiate(Anim, transform, false) as GameObject;
            UM.playAudio(UM.audioManager.b_ding);
            pkOverAnimObj.transform.Find("TextBG").GetComponent<Animator>().SetTrigger("open");
            // Joins the new rank with the reward text built in goPK_resultHandler.
            pkOverAnimObj.transform.Find("TextBG/Text").GetComponent<Text>().text = "恭喜你，成功达到食物链:" + UM.level.text + " ," + PkReslutTxt.text;


            // For the first 1.2 s, clicks do not close the panel. RemoveAllListeners then drops
            // any listeners the prefab came with.
            yield return new WaitForSeconds(1.2f);
            //晋升动画过程中 点击晋升面板提前移除动画
            pkOverAnimObj.GetComponent<Button>().onClick.RemoveAllListeners();
            // A click plays the close trigger and destroys the panel 0.333 s later. Invoke finds
            // the method by its name string, so renaming destoryPkOverAnimPanel would silently
            // stop the destroy.
            pkOverAnimObj.GetComponent<Button>().onClick.AddListener(delegate { pkOverAnimObj.transform.Find("TextBG").GetComponent<Animator>().SetTrigger("close"); Invoke("destoryPkOverAnimPanel", 0.333f); });

            
            // -1 leaves the object as it is. Otherwise it is hidden, then shown for value 0, for 1
            // at rank ≥ 20, for 2 at rank ≥ 25, or for 3 at rank ≥ 30. Example: value 2 at rank 22
            // stays hidden.
            int shouchonglvl = AppGlobal.shouChongLv;
            if (shouchonglvl != -1)
            {
                //是否隐藏
                GameObject shouchong = this.transform.parent.parent.Find("ScenceWinowMain/shouChong").gameObject;
                shouchong.gameObject.SetActive(false);
                if (shouchonglvl == 0)
                {
                    shouchong.SetActive(true);
                    Debug.Log("1");
                }

                if (shouchonglvl == 1 && (int.Parse(AppGlobal.UM.level.text) >= 20))
                {
                    shouchong.SetActive(true);
                    Debug.Log("2");
                }
                if (shouchonglvl == 2 && (int.Parse(AppGlobal.UM.level.text) >= 25))
                {
                    shouchong.SetActive(true);
                    Debug.Log("3");

                }
                if (shouchonglvl == 3 && (int.Parse(AppGlobal.UM.level.text) >= 30))
                {
                    shouchong.SetActive(true);
                    Debug.Log("4");

                }
            }
            #region 新手指引
            // The guide steps are keyed on the new rank. The rank text equals one value at a time,
            // so at most one of these ifs fires.
            if (UM.level.text == "2")
            {
                AppGlobal.UM.newPlayerGuide.firstOverShiWuLian();
            }
            if (UM.level.text == "3")
            {
                AppGlobal.UM.newPlayerGuide.Over2ToShiWuLian3();
            }
            if (UM.level.text == "4")
            {
                AppGlobal.UM.newPlayerGuide.NormalOverShiWuLian(AppGlobal.UM.newPlayerGuide.mapClick);
            }
            if (UM.level.text == "6")
            {
                AppGlobal.UM.newPlayerGuide.OverShiWuLian5();
            }
            if (UM.level.text == "7")
            {
                AppGlobal.UM.newPlayerGuide.huSongCaiBao();
            }
            if (UM.level.text == "8")
            {
                AppGlobal.UM.newPlayerGuide.ReadyToBuLuo();
            }
            if (UM.level.text == "9")
            {
                AppGlobal.UM.newPlayerGuide.Over8ToShiWuLian9();
            }
            if (UM.level.text == "10")
            {
                AppGlobal.UM.newPlayerGuide.DaTi();
            }
            if (UM.level.text == "11")
            {
                AppGlobal.UM.newPlayerGuide.WordTalk();
            }
            if (UM.level.text == "17")
            {
                AppGlobal.UM.newPlayerGuide.FirstTiQu();
            }
            if (UM.level.text == "19")
            {
                AppGlobal.UM.newPlayerGuide.tongLing();
            }
			if (UM.level.text == "20")
			{
				AppGlobal.UM.newPlayerGuide.ChallengeGoodFreind();
			}
            if (UM.level.text == "21")
            {
                AppGlobal.UM.newPlayerGuide.FirstToRongHe();
            }
            if (UM.level.text == "26")
            {
                AppGlobal.UM.newPlayerGuide.qianCengTa();
            }
            if (UM.level.text == "27")
            {
                AppGlobal.UM.newPlayerGuide.lingdiZhiZheng();
            }
            if (UM.level.text == "32")
            {
                AppGlobal.UM.newPlayerGuide.zhanDouDaoDi();
            }
            if (UM.level.text == "35")
            {
                AppGlobal.UM.newPlayerGuide.paiWei();
            }
            if (UM.level.text == "40")
            {
                AppGlobal.UM.newPlayerGuide.ranShaoJunTuan();
            }
            if (UM.level.text == "44")
            {
                AppGlobal.UM.newPlayerGuide.ShangGuMoShou();
            }
            if (UM.level.text == "48")
            {
                AppGlobal.UM.newPlayerGuide.DanTiaoZhiWang();
            }
            #endregion
        }

    }
    /// <summary>
    /// Unity treats a destroyed object as null, so repeat calls after a destroy are skipped.
    /// </summary>
    private void destoryPkOverAnimPanel()
    {
        if (pkOverAnimObj != null)
        {
            Destroy(pkOverAnimObj);
        }
    }

    #region 食物链PK练习
    /// <summary>
    /// Practice fight: posts a request with an empty form and starts a fight from the reply.
    /// </summary>
    public void shiwulianStudy()
    {
        UM.loding.showLoding();
        HttpUtil _http = new HttpUtil();
        WWWForm wf = new WWWForm();
        _http.resultHandler += shiwulianStudy_resultHandler;
        _http.post(AppGlobal.SERVER_IP + ServerAction.shiwulianStudy, wf);

    }
    private void shiwulianStudy_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() != "1")
        {
            UM.messageRect.showMessage("" + jd["msg"].ToString());
            return;
        }
        // The first label entry is the server's bNickName rather than the player's nickname.
        string[] myPkInfo = new string[] { jd["bNickName"].ToString(), "食物链Lv" + UM.level.text };

        PC.currentMaoXianLv = 0;
        // The null callback means pkOver never runs, so the rank texts and the promotion stay
        // unchanged.
        PC.startPK(jd, myPkInfo, null, -1, 0, null);
    }
    #endregion
}
