/*
 * Runs a cross-server PK screen. On Start it sends two separate requests: one for the ranking
 * entries shown under itemParent, and one for the player's own slct and remaining ct. worldPk
 * checks the displayed level and, for type 2, asks for confirmation before goKuaFuPk posts the
 * encrypted server id and type. A state 1 reply hands pkData to AppGlobal.UM.PC.startPK. Its
 * completion callback calls pkOver to update the diamonds and slct, then refreshes the challenge
 * count text.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

//跨服战界面
public class KuaFuZhan : MonoBehaviour
{
    //倒计时
    public Text ctTxt;
    public Transform itemParent;
    public Text shengDianTxt;
    private void Start()
    {
        init();
        shengDianTxt.text = "0";
    }
    //进入界面的时候
    private void init()
    {
        //查看排行榜
        AppGlobal.UM.loding.showLoding();
        // Only the ranking request shows the loading indicator, and only its handler closes it.
        HttpUtil hp = new HttpUtil();
        WWWForm fm = new WWWForm();
        hp.resultHandler += new HttpUtil.ResultEvent(mian_GetWorldFirst5Data_resultHandler);
        // The ranking comes from MAIN_SERVER_IP, while the player's data and the PK itself use
        // SERVER_IP.
        hp.post(AppGlobal.MAIN_SERVER_IP + ServerAction.mian_GetWorldFirst5Data, fm);

        //进行查看对战数据
        HttpUtil hu = new HttpUtil();
        fm = new WWWForm();
        // sid is AppGlobal.serverId encrypted with AppGlobal.MMKey, as in goKuaFuPk.
        fm.AddField("sid", JHCodeUtil.Encrypt(AppGlobal.serverId, AppGlobal.MMKey));
        hu.resultHandler += new HttpUtil.ResultEvent(getWorldPkInfo_resultHandler);
        hu.post(AppGlobal.SERVER_IP + ServerAction.getWorldPkInfo, fm);
    }
    #region 请求
    private void getWorldPkInfo_resultHandler(WWW www, JsonData jd)
    {
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
        }
        else//-服务器返回正确的结果#
        {
            if (jd == null)
            {
                Debug.Log("json空的");
            }
            else
            {
                // Any state other than 1 is ignored without a message.
                if (jd["state"].ToString().Equals("1"))
                {
                    shengDianTxt.text = jd["slct"].ToString();
                    ctTxt.text = "剩余挑战次数:" + jd["ct"];
                }

            }
        }
    }

    //查看排名回调
    private void mian_GetWorldFirst5Data_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
        }
        else//-服务器返回正确的结果#
        {
            if (jd == null)
            {
                Debug.Log("json空的");
            }
            else
            {
                JsonData slwList = jd["data"];
                if (jd["state"].ToString().Equals("1"))
                {
                    // Each child of itemParent is a fixed slot. Slots at or beyond slwList.Count
                    // are hidden, so a shorter list leaves the remaining slots off.
                    for (int i = 0; i < itemParent.childCount; i++)
                    {
                        GameObject go = itemParent.GetChild(i).gameObject;
                        //判定 输出
                        if (i >= slwList.Count)
                        {
                            go.SetActive(false);
                        }
                        else
                        {
                            Image mon = go.transform.Find("mons").GetComponent<Image>();
                            string pingzhi = "0";
                            // hid is split on '&'. The first part picks the monster model, and an
                            // optional second part is passed to setByColor; when it is absent or
                            // "0", the material is cleared. For example, "12&3" loads model "12"
                            // with color "3".
                            string[] moarr = slwList[i]["hid"].ToString().Split('&');
                            if (moarr.Length > 1)
                            {
                                pingzhi = moarr[1];
                            }
                            mon.overrideSprite = JhUtils.getMonseterModel(moarr[0]);
                            // SetNativeSize resizes the image to match the newly assigned sprite.
                            mon.SetNativeSize();
                            if (!pingzhi.Equals("0"))
                            {
                                JhDataInfo.setByColor(pingzhi, mon);
                            }
                            else
                            {
                                mon.material = null;
                            }
                            go.transform.Find("name").GetComponent<Text>().text = slwList[i]["serverName"].ToString() + "\n<color=#06D390FF>" + slwList[i]["nickName"].ToString() + "</color>";
                            go.transform.Find("shengdian").GetComponent<Text>().text = "胜点:" + slwList[i]["slct"].ToString();
                        }
                    }
                }
            }
        }
    }

    #endregion

    //开始挑战
    public void worldPk(int type)
    {
        // The level check parses the displayed level text; int.Parse throws if that text is not a
        // number.
        if (int.Parse(AppGlobal.UM.level.text) < 45)
        {
            AppGlobal.UM.messageRect.showMessage("食物链45才可以参加荣耀的跨服战！");
            return;
        }
        // Type 2 must be confirmed in a dialog first; other types post immediately.
        if (type == 2)
        {
            AppGlobal.UM.dialogisOK.openDialog("是否确定挑战神话(会消耗1000钻石,具体查看游戏规则)", "参加", "取消", () =>
            {
                goKuaFuPk(type);
            }, null);
        }
        else
        {
            goKuaFuPk(type);
        }

    }
    private void goKuaFuPk(int type)
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm fm = new WWWForm();
        fm.AddField("sid", JHCodeUtil.Encrypt(AppGlobal.serverId, AppGlobal.MMKey));
        fm.AddField("type", JHCodeUtil.Encrypt(type.ToString(), AppGlobal.MMKey));
        hu.resultHandler += new HttpUtil.ResultEvent(hu_resultHandler);
        hu.post(AppGlobal.SERVER_IP + ServerAction.startWorldPk, fm);
    }

    private void hu_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
        }
        else//-服务器返回正确的结果#
        {
            if (jd == null)
            {
                Debug.Log("json空的");
            }
            else
            {
                // currentMaoXianLv is set to -2 for every parsed reply, even when the PK does not
                // start.
                AppGlobal.UM.PC.currentMaoXianLv = -2;

                if (jd["state"].ToString().Equals("1"))
                {
                    //开始PK
                    JsonData pkDt = jd["pkData"];
                    string[] nameAr = { AppGlobal.UM.nickName.text, jd["p2NickName"].ToString() };
                    // The lambda runs when startPK calls it back and reads the values captured
                    // from this reply and pkDt.
                    AppGlobal.UM.PC.startPK(pkDt, nameAr, () =>
                    {
                        // pkOver shows xianShiZuan as the diamond text and pkDt's shengDian as
                        // slct, then opens a dialog with msg.
                        pkOver(jd["xianShiZuan"].ToString(), pkDt["shengDian"].ToString(),
                                                           jd["zuanshi"].ToString(), jd["msg"].ToString());
                        ctTxt.text = "剩余挑战次数:" + jd["tzCt"].ToString();
                    }, -1,0, AppGlobal.UM.audioManager.bg_jingJiChang);
                }
                else
                {
                    AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
                }
            }
        }
    }

    private void pkOver(string zuanShi, string sd, string nowzuanshi, string msg)
    {
        AppGlobal.UM.zuanShi.text = zuanShi;
        shengDianTxt.text = sd;
        AppGlobal.UM.dialogisOK.openDialog(msg, "确定", "关闭", null, null);
    }

    public void ClosePanel()
    {
        AppGlobal.UM.destroyGm(gameObject);
    }
}
