/*
 * Runs the cell-combining create screen and the four-tab side menu that switches between the
 * create, fusion, training and recycle panels. initCount reads cell counts from
 * UserInfoJH.userWupinList into countYs. addYs then moves one cell at a time into three slots,
 * tracked by makes, jyList and the cursor mindex. submit posts the three encrypted cell ids, and
 * hu_resultHandler applies a successful reply to local user data, then opens a CreateResult dialog
 * that also clears the slots through initRestart. ClickAnim slides the tab buttons and shows the
 * chosen panel while hiding or destroying the others; the training and recycle panels are built
 * from Resources on demand and kept in fields until destroyed.
 */
using UnityEngine;
using LitJson;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class CreateMoester : MonoBehaviour
{

    //细胞的数量
    public Text[] txtCount;

    /// <summary>
    /// Count per cell type, indexed by cell id minus one (seven entries). initCount fills it and
    /// addYs lowers it as soon as a cell goes into a slot, so the shown counts drop before the
    /// server confirms anything.
    /// </summary>
    int[] countYs;

    public UIUtilManager UM;
    /// <summary>
    /// Next free slot among the three, from 0 to 3; 3 means every slot is filled.
    /// </summary>
    int mindex = 0;
    public Button xunLianBt;
    public Button rongHeBt;

    /// <summary>
    /// Set to this object in OnEnable and cleared in OnDisable. The close buttons of the spawned
    /// training and recycle panels pass it to closeGM to hide this whole screen.
    /// </summary>
    GameObject createMonsterGM;
    // button触发的动画
    public Animator[] sporeAnimArray;

    public Sprite GraySprite;
    public Sprite BlueSprite;
    public Animator submitAnim;

    //获得6个按钮的位置
    public Button[] LeftButton;

    //创造 回收 融合 训练的分别

    public Animator chainAnim;
    public GameObject chuangZaoPanel;
    public GameObject rongHePanel;
    private GameObject huiShouPanel;
    private GameObject xunLianPanel;
    public Transform skItem;

    public Talk TK;
    public InitScenceWindowMain ISWM;
    public Image[] makes = new Image[3];
    /// <summary>
    /// Cell id per slot (button index plus one); 0 marks an empty slot, which submit checks for.
    /// </summary>
    int[] jyList = new int[3];
    /// <summary>
    /// Filled in Start with the icons for cell ids 1 to 7; addYs copies from here into the slot
    /// images.
    /// </summary>
    public Image[] sourceImgs = new Image[7];

    /// <summary>
    /// Tab last selected by ClickAnim, or -1 before any click; used to slide that button back and
    /// recolour it.
    /// </summary>
    int Lastindex = -1;
    int lastIndex = -1;      //记录上次点击index 


    // Use this for initialization
    void Start()
    {
        for (int i = 0; i < sourceImgs.Length; i++)
        {
            // Ids are 1-based, so entry 0 gets the icon for "1".
            sourceImgs[i].overrideSprite = JhUtils.getWuPiIcon((i + 1).ToString(),false);
        }
    }

    void OnEnable()
    {
        // Selects the create tab first, then reloads counts and empties the slots. The training
        // button turns grey below maoxianLevel 23, and the fusion button only turns blue once the
        // level text is 21 or more.
        ClickAnim(0);   
        initRestart();
        createMonsterGM=gameObject;

        if (UM.maoxianLevel < 23)
        {
            xunLianBt.transform.GetChild(0).GetComponent<Text>().text = "训练";
            xunLianBt.GetComponent<Image>().overrideSprite = GraySprite;
        }
        else
        {
            xunLianBt.transform.GetChild(0).GetComponent<Text>().text = "训练";
            xunLianBt.GetComponent<Image>().overrideSprite = BlueSprite;
        }

        if (int.Parse(UM.level.text) >= 21)
        {
            rongHeBt.transform.GetChild(0).GetComponent<Text>().text = "融合";
            rongHeBt.GetComponent<Image>().overrideSprite = BlueSprite;
        }
    }

    void initCount()
    {
        // Rebuilt from zero on each call, so a type with no inventory entry shows 0. Example: a
        // cell item with wpId "3" and count 5 sets countYs[2] to 5.
        countYs = new int[7];
        foreach (WupinData ud in UserInfoJH.userWupinList.Values)
        {
            if (ud.type == "细胞")
            {
                int wid = int.Parse(ud.wpId);
                countYs[wid - 1] = ud.count;
            }
        }
        for (int i = 0; i < txtCount.Length; i++)
        {
            txtCount[i].text = countYs[i].ToString();
        }
    }
    //孢子数量++
    public void addYs(int index)
    {
        // The press animation plays even when the click is then rejected.
        sporeAnimArray[index].SetTrigger("Pressed");
        if (mindex > 2)
        {
            UM.messageRect.showMessage("材料已满，请创造");
            return;
        }
        // Example: with mindex 1 and button 4 pressed, count 4 drops by one, slot 1 takes
        // sourceImgs[4]'s icon, jyList[1] becomes 5 and mindex becomes 2. The third cell raises
        // the submit animator's Full flag.
        if (countYs[index] > 0 && mindex <= 2)
        {
            UM.playAudio(UM.audioManager.b_ding, false);
            countYs[index] = countYs[index] - 1;
            txtCount[index].text = countYs[index].ToString();
            makes[mindex].sprite = sourceImgs[index].overrideSprite;
            jyList[mindex] = index + 1;
            mindex++;
            if (mindex > 2)
            {
                submitAnim.SetBool("Full", true);
            }
        }
        else
        {
            UM.messageRect.showMessage("材料不足,可以去商店购买细胞");
            // With no cells of this type, opens the exchange dialog for that cell id; its callback
            // initRestart reloads counts from inventory and also empties the slots.
            UM.diamondExchangeUICtrl.openDialog((index + 1).ToString(), delegate()
            {
                initRestart();
            }, null);
            return;
        }
    }

    //初始化( lianjie)
    public void initRestart()
    {
        // Nothing is spent until the server replies, so reloading counts from inventory undoes the
        // local decrements made by addYs.
        submitAnim.SetBool("Full", false);
        initCount();
        mindex = 0;
        makes[0].sprite = UM.defaultSkIcon;
        makes[1].sprite = UM.defaultSkIcon;
        makes[2].sprite = UM.defaultSkIcon;
        jyList[0] = 0;
        jyList[1] = 0;
        jyList[2] = 0;
    }

    //点击创造生成怪物
    public void submit()
    {
        // All three slots must be filled before anything is sent.
        for (int i = 0; i < 3; i++)
        {
            if (jyList[i] == 0)
            {
                UM.messageRect.showMessage("请先添加3个细胞");
                return;
            }
        }
        UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm form = new WWWForm();                               //注意是WWWForm
        // Each cell id is encrypted with AppGlobal.MMKey into its own field, jy1 to jy3. The reply
        // arrives later in hu_resultHandler, which closes the loading indicator opened here.
        form.AddField("jy1", JHCodeUtil.Encrypt(jyList[0].ToString(), AppGlobal.MMKey));
        form.AddField("jy2", JHCodeUtil.Encrypt(jyList[1].ToString(), AppGlobal.MMKey));
        form.AddField("jy3", JHCodeUtil.Encrypt(jyList[2].ToString(), AppGlobal.MMKey));

        hu.resultHandler += hu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.createMonster, form, false);
    }

    void hu_resultHandler(WWW www, JsonData tempjd)
    {
        UM.loding.closeLoding();
        // A network error is checked before the JSON, and only state "1" counts as success;
        // otherwise the server's msg is shown.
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
            UserInfoJH.ShuLianDus = (JsonData)tempjd["shuLianArr"];

            JsonData tempmos = tempjd["mos"];
            Monsters mo = JHDataTools.getMonster(tempmos);
            CreateMoResult.currentUserMosId = mo.userMoId; 
            // The new monster is added under its user id, and its id is also stored in
            // CreateMoResult.currentUserMosId.
            UserInfoJH.userMonsters.Add(mo.userMoId, mo);

            // needRemoveId lists three item ids, one per cell used; each removes one unit locally
            // so inventory matches the server.
            JsonData temp = (JsonData)tempjd["needRemoveId"];

            JHDataTools.removeUserWuPin(temp[0].ToString(), 1);
            JHDataTools.removeUserWuPin(temp[1].ToString(), 1);
            JHDataTools.removeUserWuPin(temp[2].ToString(), 1);

            // PlayCreate receives jyList before OpenCreatMonster calls initRestart and zeroes the
            // ids.
            OpenCreatMonster(mo, jyList, tempjd["adMsg"].ToString());
        }
        else
        {
            UM.messageRect.showMessage(tempjd["msg"].ToString());
        }
    }

    //打开产生怪物面板
    void OpenCreatMonster(Monsters moInfo, int[] XiBaoIndexs,String Msg="")
    {
        // The prefab is loaded on each call and parented with worldPositionStays false, so it
        // keeps its own local layout under this screen.
        CreatResult obj = Resources.Load<CreatResult>("dialog/CreateResult");
        var go = Instantiate(obj);
        go.transform.SetParent(transform, false);
        go.PlayCreate(moInfo, XiBaoIndexs, Msg);
        initRestart();
    }



    //首页4个按钮
    public void ClickAnim(int ClickType)
    {
        // ClickType indexes this list (0 create, 1 fusion, 2 training, 3 recycle) and must match
        // the order of LeftButton. The level gates below return before any animation, so a locked
        // tab never becomes the selected one.
        string[] titleList = new string[] { "创造", "融合", "训练", "回收" };

        if(titleList[ClickType]=="融合")
        {
            if (int.Parse(AppGlobal.UM.level.text) < 21)
            {
                UM.messageRect.showMessage("开启融合功能，需食物链到达21级！");
                return;
            }
        }

        if (titleList[ClickType] == "训练")
        {
            if (AppGlobal.UM.maoxianLevel < 23)
            {
                UM.messageRect.showMessage("开启训练功能，需要冒险等级到达22级！");
                return;
            }
        }

        chainAnim.SetTrigger("Pressed");

        //记录上次的按钮x，重置按钮x
        if (Lastindex != -1)
        {
            // The previous tab slides back to x 0 in 0.05 s and turns pale blue; the new one
            // slides to x 25 in 0.1 s and turns yellow only when its tween completes.
            LeftButton[Lastindex].GetComponent<RectTransform>().DOAnchorPosX(0, 0.05f).SetEase(Ease.Linear);
            LeftButton[Lastindex].transform.GetComponentInChildren<Text>().text = "<color=" + "#CBEBFBFF>" + titleList[Lastindex] + "</color>";
        }

        //动画过程中字体为白色，动画结束为黄色  
        LeftButton[ClickType].GetComponent<RectTransform>().DOAnchorPosX(25, 0.1f).SetEase(Ease.Linear).OnComplete(delegate
        {
            LeftButton[ClickType].transform.GetComponentInChildren<Text>().text = "<color=" + "#FFCE00FF>" + titleList[ClickType] + "</color>";
        });

        //保存此次点击位置
        Lastindex = ClickType;
      

        switch (titleList[ClickType])
        {
            case "创造":
                if (chuangZaoPanel.activeSelf)
                {
                    // The panel is already shown, so nothing else is hidden or destroyed.
                    return;
                }
                UM.showGmScritp.showGM(chuangZaoPanel);
                UM.closeGmScritp.closeGmNotAnim(rongHePanel);
                if (xunLianPanel != null)
                {
                    AppGlobal.UM.destroyGm(xunLianPanel);
                }
                if (huiShouPanel != null)
                {
                    AppGlobal.UM.destroyGm(huiShouPanel);
                }
               
              
                break;
            case "融合":
                if (rongHePanel.activeSelf)
                {
                    return;
                }

                OpenRongHe();

                if (lastIndex == 0)
                {
                    initRestart();
                }
                UM.closeGmScritp.closeGM(chuangZaoPanel);
                
                if (xunLianPanel != null)
                {
                    AppGlobal.UM.destroyGm(xunLianPanel);
                }
                if (huiShouPanel != null)
                {
                    AppGlobal.UM.destroyGm(huiShouPanel);
                }               
                break;
            case "训练":
                if (lastIndex == 0)
                {
                    initRestart();
                }
                UM.closeGmScritp.closeGM(chuangZaoPanel);
                UM.closeGmScritp.closeGmNotAnim(rongHePanel);
             
                OpenXunLian();

                // This early return only skips destroying a recycle panel that does not exist.
                if (huiShouPanel == null)
                {
                    return;
                }
                AppGlobal.UM.destroyGm(huiShouPanel); 
                break;
            case "回收":
                if (lastIndex == 0)
                {
                    initRestart();
                }
                UM.closeGmScritp.closeGM(chuangZaoPanel);
                UM.closeGmScritp.closeGmNotAnim(rongHePanel);
            
                OpenHuiShou();

                if (xunLianPanel == null)
                {
                    return;
                }
                AppGlobal.UM.destroyGm(xunLianPanel); 
                break;    
        }
    }

    //交配
    public void OpenXunLian()
    {
        // Only one training panel exists at a time; a second call returns while it is alive.
        if (xunLianPanel != null)
        {
            return;
        }

        if (AppGlobal.UM.maoxianLevel < 23)
        {
            UM.messageRect.showMessage("开启训练功能，需要冒险等级到达22级！");
        }
        else
        {
            xunLianPanel = Instantiate(Resources.Load<GameObject>("dialog/jiaoPei"));
            // The panel is placed under a fixed scene path found by GameObject.Find. Existing
            // close listeners are removed first, so one close click destroys the panel and hides
            // the whole screen.
            xunLianPanel.transform.SetParent(GameObject.Find("Window/dialog/createMoester/SetParent").transform, false);
            xunLianPanel.transform.Find("bg/close").GetComponent<Button>().onClick.RemoveAllListeners();
            xunLianPanel.transform.Find("bg/close").GetComponent<Button>().onClick.AddListener(() =>
            {
                AppGlobal.UM.destroyGm(xunLianPanel);
                AppGlobal.UM.closeGmScritp.closeGM(createMonsterGM);
            });             
        }
    }

    //融合
    public void OpenRongHe()
    {
        // Unlike training and recycle, the fusion panel already exists in the scene and is only
        // shown.
        if(int.Parse(AppGlobal.UM.level.text)<21)
        {
            UM.messageRect.showMessage("开启融合功能，需食物链到达21级！");
        }
        else
        {
            UM.showGmScritp.ShowGmNotAnim(rongHePanel);
        }
    }


    //回收
    public void OpenHuiShou()
    {
        if (huiShouPanel != null)
        {
            return;
        }
        // Follows the same single-instance pattern as OpenXunLian, except that the close button
        // sits at the panel root rather than under bg.
        huiShouPanel = Instantiate(Resources.Load<GameObject>("dialog/huishou"));
        huiShouPanel.transform.SetParent(GameObject.Find("Window/dialog/createMoester/SetParent").transform, false);
        huiShouPanel.transform.Find("close").GetComponent<Button>().onClick.RemoveAllListeners();
        huiShouPanel.transform.Find("close").GetComponent<Button>().onClick.AddListener(() =>
        {
            AppGlobal.UM.destroyGm(huiShouPanel);
            AppGlobal.UM.closeGmScritp.closeGM(createMonsterGM);
        });        
    }
    
    void OnDisable()
    {
        createMonsterGM = null;
    }
}
