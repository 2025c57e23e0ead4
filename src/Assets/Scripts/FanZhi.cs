/*
 * Runs the fusion screen: lists the user's monsters, lets the player put two into side-by-side
 * slots, and sends the pair to the server. Slot state lives in currentUserMid (user monster ids,
 * null when empty) and tempMoID (species ids), with a model, shadow, quality badge and ten skill
 * icons per slot. OnEnable clears the slots and rebuilds the list. moSelect checks a clicked
 * monster and fills the first empty slot. fsubmit asks for confirmation, fsubmitOk checks for item
 * "15" and posts, and hu_resultHandler updates local monsters and items, shows the CreateResult
 * dialog and resets the screen.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Collections.Generic;

public class FanZhi : MonoBehaviour
{
    public UIUtilManager UM;

    public Image[] models; //显示交配成功后模型
    public GameObject monItem;
    public Text[] names;
    public Text[] attTxts;
    public Transform[] skParents;
    public Transform monParent;

    public Image[] ShowQuality;

    public AudioClip audioHeChengMove;
    public AudioClip audioHeCheng;


    private Image[] shadows = new Image[2];

    private string[] currentUserMid = new string[2];//记录选择的怪物id

    private Image[,] skills = new Image[2, 10];
    private int[] tempMoID = new int[2];//记录的怪物mId

    public Transform skItem;

    //初始化父容器下技能
    public void Awake()
    {
        for (int i = 0; i < 10; i++)
        {
            for (int j = 0; j < 2; j++)
            {
                // Slot j's icon i is the Image on the second child of skParents[j]'s i-th child,
                // so each parent needs at least ten children.
                skills[j, i] = (Image)skParents[j].GetChild(i).GetChild(1).GetComponent<Image>();
            }
        }
        shadows[0] = transform.Find("m1/Shadow").GetComponent<Image>();
        shadows[1] = transform.Find("m2/Shadow").GetComponent<Image>();
    }

    void OnEnable()
    {
        fClear();
        init();
    }

    //初始化怪物
    public void init()
    {
        // Destroy takes effect at the end of the frame, so childCount stays the same while this
        // loop runs. The list is then rebuilt with one item per monster.
        for (int i = 0; i < monParent.childCount; i++)
        {
            Destroy(monParent.GetChild(i).gameObject);
        }
        for (int i = 0; i < monParent.childCount; i++)
        {
            Destroy(monParent.GetChild(i).gameObject);
        }
        foreach (Monsters mo in UserInfoJH.userMonsters.Values)
        {
            addMonsterItem(mo);
        }

    }

    //怪物item,左侧item(头像，等级，名字，）	
    private void addMonsterItem(Monsters m)
    {
        Button bt = GameObject.Instantiate(monItem).GetComponent<Button>();
        MonsterItemScript mis = bt.gameObject.GetComponent<MonsterItemScript>();
        Sprite sp = JhUtils.getMonseterIcon(m.mid);
        mis.headImg.overrideSprite = sp;
        mis.nameTxt.text = m.name;
        mis.levelTxt.text = "" + m.level;
        // The in-battle marker shows when pkPostion is above 0.
        if (m.pkPostion > 0)
        {
            mis.isChuZhan.SetActive(true);
        }
        bt.transform.SetParent(monParent, false);
        // The lambda captures this monster, so each item passes its own monster to moSelect.
        bt.onClick.AddListener(() => { moSelect(m); });
    }

    //怪物左侧item (点击左侧返回怪物信息)(点击怪物后方法)
    private void moSelect(Monsters mo)
    {
        foreach (WupinData ud in UserInfoJH.userWupinList.Values)
        {
            //生物携带装备
            if (mo.userMoId == ud.guaiWuId)
            {
                UM.messageRect.showMessage("携带装备的生物不允许融合");
                return;
            }
            //生物技能有5个
            if (mo.Skills.Split('|').Length > 6)
            {
                UM.messageRect.showMessage("该生物技能数量超过5个是无法融合的");
                return;
            }

        }

        for (int i = 0; i < 2; i++)
        {
            if (mo.pkPostion > 0)
            {
                UM.messageRect.showMessage("参战的生物不能进行融合");
                return;
            }
            if (int.Parse(mo.jinJie) > 0)
            {
                UM.messageRect.showMessage("进阶后的生物无法融合，请先转生");
                return;
            }
            // Rejects a monster already placed in either slot.
            if (currentUserMid[i] != null && currentUserMid[i] == mo.userMoId)
            {
                UM.messageRect.showMessage("这只生物已经选择,请选择其他生物");
                return;
            }

        }


        for (int i = 0; i < 2; i++)
        {
            //判断哪个，如果没有被选择则被选择，是否获得模型动画	
            if (currentUserMid[i] == null)
            {
                currentUserMid[i] = mo.userMoId;
                models[i].overrideSprite = JhUtils.getMonseterModel(mo.mid);
                tempMoID[i] = int.Parse(mo.mid);
                models[i].SetNativeSize();
                shadows[i].gameObject.SetActive(true);
                if (mo.isBY == ("1"))
                {
                    JhDataInfo.setByColor(mo.byColor, models[i]);
                }
                else
                {
                    models[i].material = null;
                }
                names[i].text = mo.name;
                attTxts[i].text = "力量:" + mo.liliang + "(+" + mo.liliangAdd + ") \n敏捷:" + mo.minjie + "(+" + mo.minjieAdd + ")\n魔力:" + mo.moli + "(+" + mo.moliAdd + ")";
                ShowQuality[i].sprite = JhDataInfo.getMosPjImg(mo.pingJia);
                ShowQuality[i].gameObject.SetActive(true);
                for (int j = 0; j < 10; j++)
                {
                    skills[i, j].overrideSprite = UM.defaultSkIcon;

                }
                string[] strArr = mo.Skills.Split('|');
                if (strArr.Length > 1)
                {
                    // Skill parts start at index 1 and go to icon j-1, and j<11 caps the display
                    // at ten icons.
                    for (int j = 1; j < strArr.Length; j++)
                    {
                        if (j < 11)
                            skills[i, j - 1].overrideSprite = JhUtils.getSkillIcon(strArr[j]);
                    }

                }
                break;
            }
            else if (i == 1)
            {
                UM.messageRect.showMessage("怪物足够,请点击融合");
            }

        }
    }

    //交配退出时怪物清零
    public void clreanIndex(int index)
    {
        // Clears one slot the same way fClear clears both; tempMoID is left as is and is
        // overwritten on the next selection.
        models[index].overrideSprite = UM.defaultSkIcon;
        currentUserMid[index] = null;
        names[index].text = "未选择";
        attTxts[index].text = string.Empty;
        shadows[index].gameObject.SetActive(false);
        ShowQuality[index].gameObject.SetActive(false);
        for (int j = 0; j < 10; j++)
        {
            skills[index, j].overrideSprite = UM.defaultSkIcon;
        }
    }

    //交配初始化
    public void fClear()
    {
        for (int i = 0; i < 2; i++)
        {
            models[i].overrideSprite = UM.defaultSkIcon;
            currentUserMid[i] = null;
            names[i].text = "未选择";
            attTxts[i].text = string.Empty;
            shadows[i].gameObject.SetActive(false);
            ShowQuality[i].gameObject.SetActive(false);
            for (int j = 0; j < 10; j++)
            {
                skills[i, j].overrideSprite = UM.defaultSkIcon;
            }
        }
    }



    //融合提交
    public void fsubmit()
    {
        // Both slots must be filled; fsubmitOk only runs if the player confirms the warning
        // dialog.
        for (int i = 0; i < 2; i++)
        {
            if (currentUserMid[i] == null)
            {
                UM.messageRect.showMessage("融合需要2只生物噢");
                return;
            }

        }
        AppGlobal.UM.dialogisOK.openDialog("融合是娱乐之用,存在<color=red>极大风险</color>,千万不要使用极品宠物参与融合。新人千万别尝试！真的要融合吗？", "融合", "取消", fsubmitOk, null);

    }

    //融合确定
    public void fsubmitOk()
    {
        // Fusion needs one unit of item "15". Without it, the exchange dialog for that item opens
        // instead of a request.
        if (!JHDataTools.checkWuPin("15", 1))
        {
            UM.messageRect.showMessage("融合需要【上古魔环】");
            UM.diamondExchangeUICtrl.openDialog("15", null,null);
            return;
        }

        UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm form = new WWWForm();                               //注意是WWWForm
        // Both user monster ids are encrypted with AppGlobal.MMKey; the reply goes to
        // hu_resultHandler.
        form.AddField("umid1", JHCodeUtil.Encrypt(currentUserMid[0], AppGlobal.MMKey));
        form.AddField("umid2", JHCodeUtil.Encrypt(currentUserMid[1], AppGlobal.MMKey));

        hu.resultHandler += hu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.fanzhiMonster, form, false);

    }

    //融合确定后同时触发事件
    void hu_resultHandler(WWW www, JsonData tempjd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (tempjd == null)
        {
            Debug.Log("json空的");
            return;
        }
        if (tempjd["state"].ToString() == "1")
        {

            // On success, mos[0] is the resulting monster and needRemoveId names the one monster
            // the server consumed.
            JsonData tempmos = tempjd["mos"][0];
            Monsters mo = JHDataTools.getMonster(tempmos);
            CreateMoResult.currentUserMosId = mo.userMoId;

            string removeMoId = tempjd["needRemoveId"].ToString();
            UserInfoJH.userMonsters.Remove(removeMoId);

            // Items carried by the removed monster are gathered into a list first, then removed
            // one unit each, so the inventory is not changed while it is being enumerated.
            List<string> uwpArr = new List<string>();
            foreach (WupinData wd in UserInfoJH.userWupinList.Values)
            {
                if (wd.guaiWuId == removeMoId)
                {
                    uwpArr.Add(wd.uWpId);
                }
            }
            for (int i = 0; i < uwpArr.Count; i++)
            {
                JHDataTools.removeUserWuPin(uwpArr[i], 1);
            }

            JHDataTools.removeUserWuPin(tempjd["wpId"].ToString(), 1);//交配石移除

            // The indexer adds the result or replaces an existing entry with the same id.
            UserInfoJH.userMonsters[mo.userMoId] = mo;

            // The dialog gets the species ids of the two inputs, then the list is rebuilt and both
            // slots are cleared.
            OpenCreatMonster(mo, tempMoID);

            UM.playAudio(audioHeChengMove, false);

            init();
            fClear();
        }
        else
        {
            UM.messageRect.showMessage(tempjd["msg"].ToString());
        }

    }

    //创造面板显示
    private void OpenCreatMonster(Monsters moInfo, int[] intArray)
    {
        Transform go = Resources.Load<Transform>("dialog/CreateResult");
        GameObject tempGo = (GameObject)Instantiate(go.gameObject);
        // Parented to this object's parent rather than to the fusion panel itself.
        tempGo.transform.SetParent(transform.parent, false);
        CreatResult cr = tempGo.GetComponent<CreatResult>();
        cr.PlayRongHe(moInfo, intArray);
    }
}
