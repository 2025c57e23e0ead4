/*
 * Drives the daily activity menu. On enable, the player level shown in the UI text (or
 * maoxianLevel for one entry) toggles each feature's lock mask and its matching NoReachPanel
 * entry, and two server flags decide the red-point tips. Each open method repeats its level check
 * on click. On success it hides this menu and either shows a panel with an animation or
 * instantiates a prefab by path. Closing also removes the red-point tips this menu and the main
 * window show.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;
using DG.Tweening;

public class RiChang : MonoBehaviour {
	public HttpGetMsg HGM;
	public GameObject[] NoReachPanel;
	public GameObject husonMask;
	public GameObject qianCengMask;
	public GameObject tongLingMask;
	public GameObject ranShaoMask;
	public GameObject lingDiMask;
	public GameObject minGameMask;
	public GameObject dantiaoMask;
	public GameObject daTiMask;
	public GameObject moShouMask;
	public GameObject pk3v3Mask;
	public GameObject daoMuMask;
	void OnEnable() {
		// The level comes from the displayed text, so int.Parse throws if that text is not a plain
		// integer.
		int level = int.Parse(AppGlobal.UM.level.text);
		// Only this entry uses maoxianLevel: at 9 or above the mask is hidden and NoReachPanel[0]
		// is shown; below 9 it is the reverse.
		if(AppGlobal.UM.maoxianLevel >= 9)
		{
			daoMuMask.SetActive(false);
			NoReachPanel [0].SetActive (true);
		}
		else
		{
			NoReachPanel [0].SetActive (false);
			daoMuMask.SetActive(true);
		}

		// At level 10 the mask hides and NoReachPanel[1] shows, while at level 9 the mask stays
		// on. The later blocks pair indices 2 to 10 with levels 7, 26, 40, 21, 19, 27, 32, 48 and
		// 44, so NoReachPanel needs at least 11 entries.
		if( level >= 10 )
		{
			daTiMask.SetActive(false);
			NoReachPanel[1].SetActive(true);
		}else{
            daTiMask.SetActive(true);
			NoReachPanel[1].SetActive(false);
		}
		
		if( level >= 7 )
		{
			husonMask.SetActive(false);
			NoReachPanel[2].SetActive(true);
		}else{
			husonMask.SetActive(true);
			NoReachPanel[2].SetActive(false);
		}
		
		if( level >= 26 )
		{
			qianCengMask.SetActive(false);
			NoReachPanel[3].SetActive(true);
		}else{
			qianCengMask.SetActive(true);
			NoReachPanel[3].SetActive(false);
		}
		
		if( level >= 40 )
		{
			ranShaoMask.SetActive(false);
			NoReachPanel[4].SetActive(true);
		}else{
			ranShaoMask.SetActive(true);
			NoReachPanel[4].SetActive(false);
		}
		
		if( level >= 21 )
		{
			minGameMask.SetActive(false);
			NoReachPanel[5].SetActive(true);
		}else{
			minGameMask.SetActive(true);
			NoReachPanel[5].SetActive(false);
		}
		
		if( level >= 19 )
		{
			tongLingMask.SetActive(false);
			NoReachPanel[6].SetActive(true);
		}else{
			tongLingMask.SetActive(true);
			NoReachPanel[6].SetActive(false);
		}
		
		if( level >= 27 )
		{
			lingDiMask.SetActive(false);
			NoReachPanel[7].SetActive(true);
		}else{
			lingDiMask.SetActive(true);
			NoReachPanel[7].SetActive(false);
		}
		
		if( level >= 32 )
		{
			pk3v3Mask.SetActive(false);
			NoReachPanel[8].SetActive(true);
		}else{
			pk3v3Mask.SetActive(true);
			NoReachPanel[8].SetActive(false);
		}

		if( level >= 48 )
		{
			dantiaoMask.SetActive(false);
			NoReachPanel[9].SetActive(true);
		}else{
			dantiaoMask.SetActive(true);
			NoReachPanel[9].SetActive(false);
		}

		if( level >= 44 )
		{
			moShouMask.SetActive(false);
			NoReachPanel[10].SetActive(true);
		}else{
			moShouMask.SetActive(true);
			NoReachPanel[10].SetActive(false);
		}

		// A positive "zlldResult" from HGM places a tip at (74, -24) on the territory entry;
		// otherwise any tip there is removed.
		if( JHJsonUtils.optionInt(HGM.getRedPointData,"zlldResult") > 0 ){
			AppGlobal.UM.ShowTipsHas (lingDiMask.transform.parent, new Vector3 (74, -24, 1), new Vector3 (1, 1, 1));
		}
		else{
			AppGlobal.UM.DestoryTipsHas(lingDiMask.transform.parent);
		}
		// "xyxResult" does the same for the mini-game entry at (109, -16); RiskGame.exit sets this
		// flag to "0".
		if( JHJsonUtils.optionInt(HGM.getRedPointData,"xyxResult") > 0 ){
			AppGlobal.UM.ShowTipsHas (minGameMask.transform.parent, new Vector3 (109, -16, 1), new Vector3 (1, 1, 1));
		}
		else{
			AppGlobal.UM.DestoryTipsHas(minGameMask.transform.parent);
		}
	}

	/// <summary>
	/// Repeats the maoxianLevel 9 check from OnEnable, so a click and the mask agree.
	/// </summary>
	public void openDaoMu(GameObject daoMuGm)
	{
		if(AppGlobal.UM.maoxianLevel < 9)
		{
			AppGlobal.UM.messageRect.showMessage("开启考古，需要食物链等级达到9段哦！");
		}
		else
		{
			gameObject.SetActive(false);
			AppGlobal.UM.setActiveForAnim(daoMuGm, true, 0, true, true);
		}
	}

	/// <summary>
	/// These thresholds match the ones in OnEnable, so a click on a masked entry only shows the
	/// message.
	/// </summary>
	public void openDaTi( GameObject daTiGm)
	{

        if (int.Parse(AppGlobal.UM.level.text) < 10)
		{
			AppGlobal.UM.messageRect.showMessage("开麦迪文考验，需要食物链达到10段哦！");
		}
		else{
            gameObject.SetActive(false);
            AppGlobal.UM.setActiveForAnim(daTiGm, true, 0, true, true);
		}
	}
	public void openHuSongCaiBao( GameObject husonGm)
	{
		
		if (int.Parse (AppGlobal.UM.level.text) < 7) {
			AppGlobal.UM.messageRect.showMessage("开启护送功能，需要食物链达到7段哦！");
		}else{
            gameObject.SetActive(false);
            AppGlobal.UM.setActiveForAnim(husonGm, true, 0, true, true);
		}
	}
	public void openQianCeng( GameObject qianCeng)
	{
		
		if (int.Parse (AppGlobal.UM.level.text) < 26) {
			AppGlobal.UM.messageRect.showMessage("开启千层塔，需要食物链达到26段哦！");
		}else{
            gameObject.SetActive(false);
            AppGlobal.UM.setActiveForAnim(qianCeng, true, 0, true, true);
		}
	}
	public void openLingDi( GameObject lingdi)
	{
		if (int.Parse (AppGlobal.UM.level.text) < 27) {
			AppGlobal.UM.messageRect.showMessage("开启领地之争，需要食物链达到27段哦！");
		}else{
            gameObject.SetActive(false);
            AppGlobal.UM.setActiveForAnim(lingdi, true, 0, true, true);
		}
	}

	/// <summary>
	/// Ranked play needs level 35, and OnEnable sets no mask for it.
	/// </summary>
	public void openPaiWei( GameObject paiwei)
	{
		
		if (int.Parse (AppGlobal.UM.level.text) < 35) {
			AppGlobal.UM.messageRect.showMessage("开启排位赛，需要食物链达到35段哦！");
		}else{
            gameObject.SetActive(false);
            AppGlobal.UM.setActiveForAnim(paiwei, true, 0, true, true);
		}
	}

	/// <summary>
	/// Path-based entries instantiate a prefab through instenceGm and play the click sound instead
	/// of calling setActiveForAnim.
	/// </summary>
	public void opeTongLing(string  path)
	{
		
		if (int.Parse (AppGlobal.UM.level.text) < 19) {
			AppGlobal.UM.messageRect.showMessage("开启通灵神殿，需要食物链达到19段哦！");
		}else{
            gameObject.SetActive(false);
			AppGlobal.UM.instenceGm (path);
			AppGlobal.UM.playBtClickAudio ("click");
		}
	}
	public void opeRanShao( GameObject ranShao)
	{
		
		if (int.Parse (AppGlobal.UM.level.text) < 40) {
			AppGlobal.UM.messageRect.showMessage("开启燃烧军团，需要食物链达到40段哦！");
		}else{
            gameObject.SetActive(false);
            AppGlobal.UM.setActiveForAnim(ranShao, true, 0, true, true);
		}
	}
	public void opPk3V3(string  path)
	{
		if (int.Parse (AppGlobal.UM.level.text) < 32) {
			AppGlobal.UM.messageRect.showMessage("开启战斗到底，需要食物链达到32段哦！");
		}else{
            gameObject.SetActive(false);
			AppGlobal.UM.instenceGm (path);
			AppGlobal.UM.playBtClickAudio ("click");
		}
	}
	public void opeDanTiao(string  path)
	{
		
		if (int.Parse (AppGlobal.UM.level.text) < 48) {
			AppGlobal.UM.messageRect.showMessage("开启单挑之王，需要食物链达到48段哦！");
		}else{
            gameObject.SetActive(false);
			AppGlobal.UM.instenceGm (path);
			AppGlobal.UM.playBtClickAudio ("click");
		}
	}
	public void opeMinGame(string  path)
	{
		
		if (int.Parse (AppGlobal.UM.level.text) < 21) {
			AppGlobal.UM.messageRect.showMessage("开启小游戏大挑战，需要食物链达到21段哦！");
		}else{
            gameObject.SetActive(false);
			AppGlobal.UM.instenceGm (path);
			AppGlobal.UM.playBtClickAudio ("click");
		}
	}
	public void opeMoShou(string  path)
	{
		
		if (int.Parse (AppGlobal.UM.level.text) < 44) {
			AppGlobal.UM.messageRect.showMessage("开启上古魔兽副本，需要食物链达到44段哦！");
		}else{
            gameObject.SetActive(false);
			AppGlobal.UM.instenceGm (path);
			AppGlobal.UM.playBtClickAudio ("click");
		}
	}
	void OnDestory(){
		CloseRedPoint ();
	}
	/// <summary>
	/// Closes through closeGmScritp and then clears the tips.
	/// </summary>
	public void CloseRiChang()
	{
		AppGlobal.UM.closeGmScritp.closeGM (gameObject);
		CloseRedPoint ();
	}
	/// <summary>
	/// The last tip lookup needs an active object named "Window" with the path
	/// "ScenceWinowMain/itemScroll/richang/MarkBG".
	/// </summary>
	private  void  CloseRedPoint(){
		AppGlobal.UM.DestoryTipsHas(lingDiMask.transform.parent);
		AppGlobal.UM.DestoryTipsHas(minGameMask.transform.parent);
		AppGlobal.UM.DestoryTipsHas(GameObject.Find("Window").transform.Find("ScenceWinowMain/itemScroll/richang/MarkBG").transform);
	}
}
