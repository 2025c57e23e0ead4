/*
 * Wires the stage buttons on every map page and paints their progress. Each page in lv holds ten
 * buttons named 1 to 10, which map to global stage numbers, and a click goes to LC.goLevel,
 * sometimes after a confirmation dialog. Stages below maoxianLevel are shown as open with their
 * earned stars. The selection marker sits on the current stage, and each of the first three pages
 * shows its gm object once its ten stages are passed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using LitJson;
using UnityEngine.Events;

public class MaoXianControl : MonoBehaviour
{
    /// <summary>
    /// 冒险关卡
    /// </summary>
    [HideInInspector]
    public List<Button> maoxians = new List<Button>();
    LevelControl LC;

    void Awake()
    {

        // LevelControl on this same GameObject.
        LC = GetComponent<LevelControl>();
        //注册点击事件
        for (int i = 0; i < lv.Length; i++)
        {
            for (int j = 0; j < 10; j++)
            {
                // Global stage number; for example page 1, button 5 is stage 15. It is a fresh
                // local on each pass, so each listener keeps its own value.
                int it = i * 10 + j + 1;
                Button btn1 = lv[i].Find((j + 1).ToString()).GetComponent<Button>();
                // The dialog appears only for the current stage above 14 when the parsed UM.level
                // text is below it / 2. For stage 20 that means level 9 or less, and the suggested
                // value is (int)(20 * 0.6 + 1) = 13.
                btn1.onClick.AddListener(delegate ()
                {
                    //如果是当前关卡，且食物链小于建议值，则弹出建议框
                    if (AppGlobal.UM.maoxianLevel == it && int.Parse(AppGlobal.UM.level.text) < (it / 2) && it > 14)
                    {

                        AppGlobal.UM.dialogisOK.openDialog("当前关卡为:" + it + "  建议你的<color=yellow>食物链</color>达到【" + ((int)(it * 0.6f + 1)) + "】段再挑战，确定继续挑战吗？", "继续挑战", "提升食物链", delegate ()
                        {
                            LC.goLevel(it);
                        }, goShiWuLian);


                    }
                    else
                    {
                        LC.goLevel(it);
                    }

                });
                // maoxians is in global stage order, so index i is stage i + 1.
                maoxians.Add(btn1);
            }
        }

        //表示开放多少关卡
        for (int i = 0; i < maoxians.Count; i++)
        {
            // Stage i + 1 counts as open while maoxianLevel is above i. For a stored count of N,
            // its first N star images are lit, inactive ones included.
            if (AppGlobal.UM.maoxianLevel > i)
            {

                maoxians[i].image.color = new Color(1, 1, 1, 1);
                //已打过的关卡
                if (UserInfoJH.userStarInfo.ContainsKey((i + 1).ToString()))
                {
                    Image[] Stars = maoxians[i].transform.Find("Grade").GetComponentsInChildren<Image>(true);
                    int c = 0;
                    while (c < UserInfoJH.userStarInfo[(i + 1).ToString()])
                    {
                        Stars[c].color = new Color(1, 1, 1, 1);
                        c++;
                    }
                }

            }

            updateMinGame();
        }
        //选中效果
        if (AppGlobal.UM.maoxianLevel - 1 < maoxians.Count)
        {
            // When maoxianLevel points past the last button, the marker is hidden instead.
            LC.selectEffGm.SetParent(maoxians[AppGlobal.UM.maoxianLevel - 1].transform, false);
            LC.selectEffGm.anchoredPosition = new Vector2(0, 0);
        }
        else
        {
            LC.selectEffGm.gameObject.SetActive(false);
        }

    }

    void goShiWuLian()
    {
        // Hides the open map page and this object, shows newPlayerGuide.shiWuLianGo, and destroys
        // the effects under LC.AD.effectParent.
        lv[LC.AD.openMap].gameObject.SetActive(false);
        gameObject.SetActive(false);
        AppGlobal.UM.newPlayerGuide.shiWuLianGo.SetActive(true);
        for (int i = 0; i < LC.AD.effectParent.childCount; i++)
        {
            Destroy(LC.AD.effectParent.GetChild(i).gameObject);
        }

    }
    public Transform[] lv;
    //开启小游戏
    public void updateMinGame()
    {
        // The thresholds 10, 20 and 30 are each page's last stage, so a page's gm appears once
        // stage 11, 21 or 31 is reached.
        if (AppGlobal.UM.maoxianLevel > 10)
        {
            lv[0].Find("gm").gameObject.SetActive(true);
        }

        if (AppGlobal.UM.maoxianLevel > 20)
        {
            lv[1].Find("gm").gameObject.SetActive(true);
        }
        if (AppGlobal.UM.maoxianLevel > 30)
        {

            lv[2].Find("gm").gameObject.SetActive(true);
        }
    }


}
