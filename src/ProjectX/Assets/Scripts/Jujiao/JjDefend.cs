/*
 * Shows the nine defence slots of a formation screen, loads from the server which owned monsters
 * occupy them, and lets the player deploy, replace or remove a monster per slot and pick a
 * formation. Every successful server reply goes through initMons, which rebuilds the ids slot map
 * and the slot visuals from the first monArrs row. refreshZfUI then overlays the formation name
 * and per-slot bonus text, reading both tempMonArrs and the formation data it caches in lastZfJd.
 * battle records the slot, showChoose opens the picker, and the picker's confirm callback
 * battleEnter posts the slot and monster pair.
 */
using DG.Tweening;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class JjDefend : MonoBehaviour
{

    /// <summary>
    /// Slot number 1–9 last chosen through battle; battleEnter and downBattleEnter send it, so
    /// battle must run first.
    /// </summary>
    int currentP;
    /// <summary>
    /// Monster id picked in the selection dialog, or "-1" when nothing is chosen; battleEnter
    /// rejects "-1".
    /// </summary>
    string currentUserMid = "-1";

    public Transform selectRoomParent;
    public GameObject batterOrDownUI;
    public Text shangHeTiHuan;
    public Text count;//出阵数
    CoMonSelectUI comSelectUI;
    public Text zfText;
    /// <summary>
    /// Maps slot number 1–9 to the occupying monster id, with "0" for an empty slot; clear and
    /// initMons rebuild it on every successful reply.
    /// </summary>
    Dictionary<int, string> ids = new Dictionary<int, string>();

    /// <summary>
    /// Last monArrs array from the server; refreshZfUI reads its first row to find each slot's
    /// monster.
    /// </summary>
    private JsonData tempMonArrs;

    /// <summary>
    /// Last formation reply passed to refreshZfUI, kept so downBattle_resultHandler can redraw
    /// bonuses without reading formation data from its own reply.
    /// </summary>
    private JsonData lastZfJd;

    private void OnEnable()
    {
        // Each enable refetches the slots, then gives every slot model an endless squash loop: y
        // scale goes to 0.98 and back, each half lasting a random 0.8–1.2 s, so the slots don't
        // pulse in step.
        getDefendContent();
        for (int i = 0; i < selectRoomParent.childCount; i++)
        {
            var t = selectRoomParent.GetChild(i).Find("model").transform;
            Sequence seq = DOTween.Sequence();
            float time = UnityEngine.Random.Range(0.8f, 1.2f);
            var tw = t.DOScale(new Vector3(1, 0.98f, 1), time);
            seq.Append(tw);
            tw = t.DOScale(new Vector3(1, 1, 1), time);
            seq.Append(tw);
            seq.SetLoops(-1);
        }
    }

    /// <summary>
    /// 获得守护生物内容
    /// </summary>
    public void getDefendContent()
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        hu.resultHandler += getDefendContent_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getDefend, wf, false);
    }

    private void getDefendContent_resultHandler(WWW www, JsonData jd)
    {
        // The loading spinner closes on every path. State "1" is success; tempMonArrs must be
        // stored before refreshZfUI runs because it reads it, and refreshZfUI receives the whole
        // reply, which carries zfInfo.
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
        tempMonArrs = jd["monArrs"];
        initMons(tempMonArrs);
        refreshZfUI(jd);
    }

    /// <summary>
    /// 上阵
    /// </summary>
    public void battle(int p)
    {
        // p is a slot number 1–9, and the ids lookup below throws if initMons has not yet filled
        // ids. The label reads 上阵 for an empty slot ("0") and 替换 for an occupied one.
        currentUserMid = "-1";//判断出战状态的方法
        currentP = p;
        AppGlobal.UM.setActiveForAnim(batterOrDownUI, true, 0.0f, true, true);//上阵替换UI
        shangHeTiHuan.text = "上阵";
        if (ids[currentP] != "0")
        {
            shangHeTiHuan.text = "替换";
        }
    }

    /// <summary>
    /// 打开选择UI
    /// </summary>
    public void showChoose()
    {
        currentUserMid = "-1";
        // The selection dialog is created fresh each time and kept in comSelectUI, which
        // battle_resultHandler uses later; battleEnter is its confirm callback and closeSelectMons
        // its close callback.
        comSelectUI = Instantiate(Resources.Load<CoMonSelectUI>("dialog/selectMo"));
        comSelectUI.transform.SetParent(transform, false);
        comSelectUI.showComSelectUI(battleEnter, closeSelectMons, "选择生物", "-1");
    }

    public void battleEnter(string id)//替换的上阵
    {
        currentUserMid = id;
        if (currentUserMid == "-1")
        {
            AppGlobal.UM.messageRect.showMessage("您还未选择出战生物！");
            return;
        }
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        hu.resultHandler += battle_resultHandler;
        // Both the slot and the monster id are encrypted with AppGlobal.MMKey before posting.
        wf.AddField("p",JHCodeUtil.Encrypt(currentP+"",AppGlobal.MMKey));
        wf.AddField("mid", JHCodeUtil.Encrypt(currentUserMid,AppGlobal.MMKey));
        hu.post(AppGlobal.SERVER_IP + ServerAction.defendBattle, wf, false);
    }

    private void battle_resultHandler(WWW www, JsonData jd)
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
        // The server message is shown for both success and failure.
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());

        if (jd["state"].ToString() != "1")
        {
            return;
        }
        // comSelectUI is the dialog opened by showChoose; this reply only rebuilds the slots, so
        // the formation bonus text is not redrawn here.
        comSelectUI.noClick();
        tempMonArrs = jd["monArrs"];
        initMons(tempMonArrs);

    }

    //关闭生物选择ui
    public void closeSelectMons()//重置判断状态
    {
        currentUserMid = "-1";
    }

    //清空可出战生物集合
    private void clear()
    {
        // Resets all nine slots to "0" so that slots missing from the next reply count as empty.
        ids.Clear();
        for (int i = 1; i < 10; i++)
        {
            ids.Add(i, "0");
        }
    }
    /// <summary>
    /// 初始化监狱守护选项卡
    /// </summary>
    private void initMons(JsonData monArrs)
    {
        clear();
        for (int i = 0; i < selectRoomParent.childCount; i++)
        {
            selectRoomParent.GetChild(i).Find("model").GetComponent<Image>().overrideSprite = AppGlobal.UM.defaultSkIcon;
        }

        // An empty monArrs leaves every slot showing the default icon.
        if (monArrs.Count <= 0)
            return;

        monArrs = monArrs[0];
        int monCount = 0;//出战生物个数
        for (int i = 1; i < 10; i++)
        {
            // Slot i reads field "p"+i of the first row, and int.Parse throws on a non-numeric
            // value. A positive id counts only if the monster is also in UserInfoJH.userMonsters;
            // otherwise the slot shows 空缺 and stays "0" in ids.
            int mid = int.Parse(monArrs["p" + i].ToString());
            if (mid > 0 && UserInfoJH.userMonsters.ContainsKey(mid.ToString()))
            {
                //可出战生物
                monCount++;
                ids[i] = mid.ToString();
                Monsters m;
                UserInfoJH.userMonsters.TryGetValue(mid.ToString(), out m);
                var t = selectRoomParent.GetChild(i - 1);
                t.transform.Find("des").gameObject.SetActive(true);
                var image = t.Find("model").GetComponent<Image>();
                image.overrideSprite = JhUtils.getMonseterModel(m.mid);
                image.SetNativeSize();
                // These factors compound with the unconditional 0.9 below: slots 1, 4 and 7 end at
                // 0.8 × 0.9 = 0.72 of native size, slots 2, 5 and 8 at 0.81, and slots 3, 6 and 9
                // at 0.9.
                if (i == 1 || i == 4 || i == 7)
                {
                    image.rectTransform.sizeDelta = new Vector2(image.rectTransform.sizeDelta.x * 0.8f, image.rectTransform.sizeDelta.y * 0.8f);
                }
                if (i == 2 || i == 5 || i == 8)
                {
                    image.rectTransform.sizeDelta = new Vector2(image.rectTransform.sizeDelta.x * 0.9f, image.rectTransform.sizeDelta.y * 0.9f);
                }
                image.rectTransform.sizeDelta = new Vector2(image.rectTransform.sizeDelta.x * 0.9f, image.rectTransform.sizeDelta.y * 0.9f);
                // Monsters flagged isBY get a tint through setByColor; the others have their
                // material cleared so a tint from a previous occupant doesn't remain.
                if (m.isBY == "1")
                {
                    JhDataInfo.setByColor(m.byColor, image);
                }
                else
                {
                    image.material = null;
                }
                t.transform.Find("name").GetComponent<Text>().text = "<size=22><" + (m.level) + "></size>" + m.name;

            }
            else
            {
                var t = selectRoomParent.GetChild(i - 1);
                t.transform.Find("name").GetComponent<Text>().text = "空缺";
            }
        }
        // Counts only occupied slots whose monster is known locally; the limit of 5 is fixed text.
        count.text = "出阵数：" + monCount + "/5";//可出战生物个数
    }

    public void exit()
    {
        AppGlobal.UM.destroyGm(gameObject);
    }
    /// <summary>
    /// 下阵
    /// </summary>
    public void downBattleEnter()
    {
        // Relies on battle having set currentP; removing a monster from an empty slot is refused
        // without a request.
        if (ids[currentP] == "0")
        {
            AppGlobal.UM.messageRect.showMessage("该位置没有生物!");
            return;
        }

        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();
        hu.resultHandler += downBattle_resultHandler;
        wf.AddField("p", JHCodeUtil.Encrypt(currentP + "", AppGlobal.MMKey));
        hu.post(AppGlobal.SERVER_IP + ServerAction.downBattle, wf, false);
    }

    private void downBattle_resultHandler(WWW www, JsonData jd)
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
        tempMonArrs = jd["monArrs"];
        initMons(tempMonArrs);
        // The formation part of this reply isn't read; the cached lastZfJd redraws the bonus
        // labels over the rebuilt slots.
        refreshZfUI(lastZfJd);
    }

    private void OnDisable()
    {
        // Dropping both caches means a reopened screen depends only on the fresh fetch started in
        // OnEnable.
        tempMonArrs = null;
        lastZfJd = null;
    }

    /// <summary>
    /// 打开阵法选择界面
    /// </summary>
    public void openComZfUI()
    {
        ComZfChoose czc = Instantiate(Resources.Load<ComZfChoose>("dialog/zhenfaChoose"));
        czc.transform.SetParent(transform, false);
        // refreshZfUI is the callback the chooser calls with new formation data.
        czc.openZfComUI("jj", string.Empty, refreshZfUI);

    }

    /// <summary>
    /// 刷新阵法UI
    /// </summary>
    private void refreshZfUI(JsonData jd)
    {
        lastZfJd = jd;
        // An empty zfInfo means the plain formation 普通阵 and no bonus on any slot; otherwise its
        // first entry supplies zName and one field p1–p9 per slot.
        JsonData jdj = jd["zfInfo"];
        zfText.text = "普通阵";
        if (jdj.Count > 0)
        {
            zfText.text = JHJsonUtils.optionString(jdj[0], "zName");
        }
        for (int i = 0; i < selectRoomParent.childCount; i++)
        {
            var t = selectRoomParent.GetChild(i);
            // tempMonArrs must already be set; when it has no rows, every slot is treated as empty
            // (mid 0).
            int mid = tempMonArrs.Count > 0 ? JHJsonUtils.optionInt(tempMonArrs[0], "p" + (i + 1)) : 0;
            Monsters m = null;
            if (mid > 0 && UserInfoJH.userMonsters.ContainsKey(mid.ToString()))
            {
                UserInfoJH.userMonsters.TryGetValue(mid.ToString(), out m);
            }
            if (jdj.Count > 0)
            {
                string s = JHJsonUtils.optionString(jdj[0], "p" + (i + 1));
                // "-1" means the slot gets no bonus.
                if (s.Equals("-1"))
                {
                    if (m != null)
                        t.transform.Find("name").GetComponent<Text>().text = "<size=22><" + m.level + "></size>" + m.name;

                    t.transform.Find("des").GetComponent<Text>().text = "(无加成)";
                }
                else
                {
                    // Any other value has the form "key|factor". For "key|0.15", vv = 15 and the
                    // label reads (name+15%), where name is looked up by key in
                    // UserInfoJH.allSkillCanshu.
                    string key = s.Split('|')[0];
                    float v = float.Parse(s.Split('|')[1]);
                    int vv = (int)(v * 100);
                    string vvv = "+" + vv;
                    if (vv < 0)
                    {
                        vvv = "+" + Mathf.Abs(vv);
                    }
                    if (m != null)
                        t.transform.Find("name").GetComponent<Text>().text = "<size=22><" + m.level + "></size>" + m.name;

                    t.transform.Find("des").GetComponent<Text>().text = "(" + UserInfoJH.allSkillCanshu[key] + vvv + "%)";
                }
            }
            else
            {
                if (m != null)
                    t.transform.Find("name").GetComponent<Text>().text = "<size=22><" + m.level + "></size>" + m.name;

                t.transform.Find("des").GetComponent<Text>().text = "(无加成)";
            }

        }
    }
}
