/*
 * Fills a player profile panel and handles swapping two races for diamonds. Awake maps each child
 * of shulianParent by name to its exp and lv Text, and OnEnable uses those maps to show each
 * child's ShuLianDus value and level, along with name, gold, diamonds, summed stars, VIP, head
 * icon and title taken from UM. openJiaoHuanGm resets the choice, clickJiaoHuanZz collects two
 * different races and asks for confirmation, and jiaoHuan posts both indices. On state "1" the
 * result handler stores the returned ShuLianDus and diamond count and reruns OnEnable.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UserScript : MonoBehaviour
{
    /// <summary>
    /// Keyed by the names of shulianParent's children and filled once in Awake, which Unity runs
    /// before the first OnEnable.
    /// </summary>
    public Dictionary<string, Text> shulianduLits = new Dictionary<string, Text>();

    public Dictionary<string, Text> levelLits = new Dictionary<string, Text>();

    public Transform shulianParent;

    public Text nickName;

    public Text duanwei;

    public Text gold;

    public Text zuanshi;

    public Text maoxian;

    public Text mingWangTxt;

    public Text playerName;

    public Image FirstChoose;

    public Image SecondChoose;

    public UIUtilManager UM;

    public Image headImg;

    public Image ShowVIPLv1;

    public Image ShowVIPLv2;

    public Text chenHaoTxt;

    public Sprite tranNull;

    public GameObject selectZhongZuGm;

    /// <summary>
    /// -1 means no first race is picked yet; clickJiaoHuanZz checks it to tell the first click from
    /// the second.
    /// </summary>
    public int seleZhongZu1 = -1;

    public int seleZhongZu2 = -1;

    public Text selectTitle;

    /// <summary>
    /// Indexed by race number 0 to 6, the same order as the name array in clickJiaoHuanZz.
    /// </summary>
    public Image[] Allzz;

    private void OnEnable()
    {
        for (int i = 0; i < this.shulianParent.childCount; i++)
        {
            Transform child = this.shulianParent.GetChild(i);
            // The child's name keys ShuLianDus; its value is parsed as an int for the level, and
            // the text shows the raw value over the shulianLevels entry at that level.
            int shuLianLevel = JhDataInfo.getShuLianLevel(int.Parse(((JsonData)UserInfoJH.ShuLianDus[child.name]).ToString()));
            this.shulianduLits[child.name].text = ((JsonData)UserInfoJH.ShuLianDus[child.name]).ToString() + "/" + JhDataInfo.shulianLevels[shuLianLevel];
            this.levelLits[child.name].text = "Lv" + shuLianLevel;
        }
        this.nickName.text = this.UM.nickName.text;
        this.playerName.text = this.UM.nickName.text;
        this.duanwei.text = this.UM.level.text;
        this.gold.text = this.UM.jinBi.text;
        // Stars are summed over every value in userStarInfo; e.g. values 3, 2 and 1 show as the
        // maoxianLevel followed by ★6.
        int num = 0;
        foreach (int current in UserInfoJH.userStarInfo.Values)
        {
            num += current;
        }
        this.maoxian.text = string.Concat(new object[]
        {
            this.UM.maoxianLevel,
            "<color=#FF3AB0FF>★",
            num,
            "</color>"
        });
        JhDataInfo.TextChangeImage(AppGlobal.UM.vipLevel, this.ShowVIPLv1, this.ShowVIPLv2);
        this.mingWangTxt.text = this.UM.mingWang.ToString();
        this.zuanshi.text = this.UM.zuanShi.text;
        this.headImg.sprite = JhUtils.getMonseterIcon(this.UM.HeadId);
        // For "0" the material is set to null so a material applied on an earlier opening does not
        // remain.
        if (this.UM.headIdColor != "0")
        {
            JhDataInfo.setByColor(this.UM.headIdColor, this.headImg);
        }
        else
        {
            this.headImg.material = null;
        }
        if (string.IsNullOrEmpty(AppGlobal.UM._selfChenHao))
        {
            this.chenHaoTxt.text = "暂无称号";
        }
        else
        {
            this.chenHaoTxt.text = AppGlobal.UM._selfChenHao;
        }
    }

    private void Awake()
    {
        for (int i = 0; i < this.shulianParent.childCount; i++)
        {
            Transform child = this.shulianParent.GetChild(i);
            // Dictionary.Add throws on a repeated key, so each child of shulianParent needs a
            // distinct name.
            this.shulianduLits.Add(child.name, child.Find("exp").GetComponent<Text>());
            this.levelLits.Add(child.name, child.Find("lv").GetComponent<Text>());
        }
    }

    public void openJiaoHuanGm()
    {
        this.FirstChoose.overrideSprite = this.tranNull;
        this.SecondChoose.overrideSprite = this.tranNull;
        this.selectTitle.text = "请选择要交换的种族1";
        // Only the first choice is reset; seleZhongZu2 is simply overwritten on the next valid
        // second pick.
        this.seleZhongZu1 = -1;
        AppGlobal.UM.setActiveForAnim(this.selectZhongZuGm, true, 0f, true, true);
    }

    public void clickJiaoHuanZz(int zhongzu)
    {
        string[] array = new string[]
        {
            "亡灵",
            "兽族",
            "娜迦",
            "巨岩",
            "普通",
            "精灵",
            "龙族"
        };
        // The first click stores the race and returns; any later click is the second pick, and
        // choosing the same race again is refused.
        if (this.seleZhongZu1 == -1)
        {
            this.seleZhongZu1 = zhongzu;
            this.FirstChoose.overrideSprite = this.Allzz[this.seleZhongZu1].sprite;
            this.selectTitle.text = "请选择要交换的种族2(已选" + array[this.seleZhongZu1] + ")";
            return;
        }
        if (this.seleZhongZu1 == zhongzu)
        {
            this.UM.messageRect.showMessage("交换的2个种族不能相同，请重新选择");
            return;
        }
        this.seleZhongZu2 = zhongzu;
        this.SecondChoose.overrideSprite = this.Allzz[this.seleZhongZu2].sprite;
        // jiaoHuan runs only on confirm; cancel hides the picker but leaves seleZhongZu1 set until
        // openJiaoHuanGm resets it.
        AppGlobal.UM.dialogisOK.openDialog("是否消耗3000钻石完成本次交换？\n" + array[this.seleZhongZu1] + "<-->" + array[this.seleZhongZu2], "交换", "取消", new DialogisOK.DialogDelegate(this.jiaoHuan), delegate
        {
            this.selectZhongZuGm.gameObject.SetActive(false);
        });
    }

    private void jiaoHuan()
    {
        this.UM.loding.showLoding();
        HttpUtil httpUtil = new HttpUtil();
        WWWForm wWWForm = new WWWForm();
        // Both race indices are sent as strings encrypted with AppGlobal.MMKey.
        wWWForm.AddField("z1", JHCodeUtil.Encrypt(this.seleZhongZu1.ToString(), AppGlobal.MMKey));
        wWWForm.AddField("z2", JHCodeUtil.Encrypt(this.seleZhongZu2.ToString(), AppGlobal.MMKey));
        httpUtil.resultHandler += new HttpUtil.ResultEvent(this.jiaoHuanZhongZu_resultHandler);
        httpUtil.post(AppGlobal.SERVER_IP + ServerAction.jiaoHuanZhongZu, wWWForm, false);
    }

    private void jiaoHuanZhongZu_resultHandler(WWW www, JsonData jd)
    {
        this.UM.loding.closeLoding();
        if (www.error != null)
        {
            this.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        // msg is shown for any state; only state "1" goes on to close the picker and apply the
        // returned data.
        this.UM.messageRect.showMessage(((JsonData)jd["msg"]).ToString());
        if (((JsonData)jd["state"]).ToString() != "1")
        {
            return;
        }
        this.selectZhongZuGm.gameObject.SetActive(false);
        UserInfoJH.ShuLianDus = jd["data"];
        this.UM.zuanShi.text = ((JsonData)jd["zuan"]).ToString();
        // OnEnable is called directly to redraw from the new ShuLianDus and diamond count while
        // the panel stays enabled.
        this.OnEnable();
    }
}
