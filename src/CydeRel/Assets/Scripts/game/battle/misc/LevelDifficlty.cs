/*
 * Stores one difficulty (0 to 2) per map, moves the selector to match, recolours the level
 * background, and saves the choices as a slash-separated string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LevelDifficulty : MonoBehaviour {

    #region 变量声明
    /// <summary>
    /// Index into currentDifficulty; set from Adventure.openMap when ReshLevelDifficlty runs.
    /// </summary>
    public int currentMap;
    public GameObject shaEffect;

    private MapControl MC;

    private Button leftBt;
    private Button rightBt;
    private Transform group;
    private GameObject DC;

    /// <summary>
    /// Seven slots, one per map; ReadInfo fills them from saved data in Awake.
    /// </summary>
    public int[] currentDifficulty = new int[7];
    /// <summary>
    /// Total stars of the current map; it stays 0 until ReshLevelDifficlty runs, so difficulties 1
    /// and 2 stay locked until then.
    /// </summary>
    private int star;
    private Adventure adv;

    public GameObject mask;
    public Button nextNanDu;

    #endregion

    #region 生命周期
    void Awake()
    {
        // Runs first, so the saved string must already hold at least seven numeric parts when
        // Awake runs.
        ReadInfo();
        MC = GameObject.Find("Window/maps").GetComponent<MapControl>();
        adv = transform.parent.GetComponent<Adventure>();
        leftBt = this.transform.Find("LeftBt").GetComponent<Button>();
        rightBt = this.transform.Find("RightBt").GetComponent<Button>();
        group = this.transform.Find("DifficultyDisplay/group");        
        InitEvent();
    }
    #endregion

    #region 方法
    void InitEvent()
    {
         
        leftBt.onClick.AddListener(delegate
        {
            // From difficulty 0 this passes -1, which SetDifficulty ignores.
            SetDifficulty(currentDifficulty[currentMap] - 1);
        });
        nextNanDu.onClick.AddListener(delegate
        {
            // Both this button and rightBt raise the difficulty by one; from 2 they pass 3, which
            // is ignored.
            SetDifficulty(currentDifficulty[currentMap] + 1);
        });
        rightBt.onClick.AddListener(delegate
        {
            SetDifficulty(currentDifficulty[currentMap] + 1);
        });

   }

    /// <summary>
    /// 将难度状态发送给背景切换方法并切换背景
    /// </summary>
    /// <param name="difficultCount"></param>
    public void SetDifficulty(int difficultCount)
    {
        switch (difficultCount)
        {
            case -1:
                return;
            case 0:
                group.DOLocalMoveX(0, 0.2f).SetEase(Ease.Flash);
                break;
            case 1:
                // Unlock thresholds: 10 stars for difficulty 1 and 20 for difficulty 2; each step
                // moves the group 70 units left.
                if (star >= 10)
                    group.DOLocalMoveX( - 70, 0.2f).SetEase(Ease.Flash);
                else
                {
                    AppGlobal.UM.messageRect.showMessage("普通难度通关后才能开启困难难度");
                    return;
                }
                break;
            case 2:
                if (star >= 20)
                    group.DOLocalMoveX(- 140, 0.2f).SetEase(Ease.Flash);
                else
                {
                    AppGlobal.UM.messageRect.showMessage("困难难度通关后才能开启地狱难度");
                    return;
                }
                break;
            case 3:
                return;
        }
        // The transition effect plays only when the value changes; otherwise the background colour
        // is set at once, with key difficulty*50, e.g. 2 gives "100".
        if (currentDifficulty[currentMap] != difficultCount)
            StartCoroutine(ChangeMapColor(difficultCount));
        else
            JhDataInfo.setByColor((difficultCount*50).ToString(),adv.currentLevel.transform.Find("BG").GetComponent<Image>());
        currentDifficulty[currentMap] = difficultCount;
        SaveInfo();
    }

    IEnumerator ChangeMapColor(int level)
    {
        mask.SetActive(true);
        // Waits one frame after showing the mask, spawns the effect, recolours after 0.9 s, then
        // hides the mask 1 s later.
        yield return null;
        Instantiate(shaEffect, adv.effectParent);
        yield return new WaitForSeconds(0.9f);
        JhDataInfo.setByColor((level * 50).ToString(), adv.currentLevel.transform.Find("BG").GetComponent<Image>());
        yield return new WaitForSeconds(1);
        mask.SetActive(false);
    }

    /// <summary>
    /// 获取当前难度状态给难度切换方法使用
    /// </summary>
    public int GetDifficulty()
    {
        return currentDifficulty[currentMap];
    }

    /// <summary>
    /// 刷新难度选择器状态
    /// </summary>
    /// <param name="ad"></param>
    public void ReshLevelDifficlty(Adventure ad)
    {
        currentMap = ad.openMap;
        star = ad.GetSumStar(currentMap + 1);
        // Clamps the stored choice to the stars earned: with 15 stars, star/10 is 1, so a stored 2
        // drops to 1.
        if (currentDifficulty[currentMap] > star / 10)
            currentDifficulty[currentMap] = star / 10;
        SetDifficulty(currentDifficulty[currentMap]);
    }

    /// <summary>
    /// 保存当前难度状态
    /// </summary>
    private void SaveInfo()
    {
        string mapDifficult = string.Empty;
        for (int i = 0; i < currentDifficulty.Length; i++)
            mapDifficult += currentDifficulty[i] + "/";
        UserInfoJH.userLevelDiffculty = mapDifficult;
        MC.SetString();
    }

    /// <summary>
    /// 初始化读取当前难度状态到难道选择器
    /// </summary>
    private void ReadInfo()
    {
        string[] levelDifficult = UserInfoJH.userLevelDiffculty.Split('/');
        for (int i = 0; i < currentDifficulty.Length; i++)
            currentDifficulty[i] = int.Parse(levelDifficult[i]);
    }
    #endregion

}
