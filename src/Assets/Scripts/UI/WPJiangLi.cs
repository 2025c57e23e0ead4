/*
 * Shows the items the player actually received from a JSON array. It plays the reward sound, shows
 * the panel, and for each element adds the item to the user's data and clones a slot with its
 * icon, name and count. Clicking a slot opens that owned item's details, and OnDisable clears the
 * slots so the next display starts empty.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using LitJson;
public class WPJiangLi : MonoBehaviour
{
    /// <summary>
    /// 道具物品组
    /// </summary>
    public Transform wpGmItem;
    public Transform wpParent;
    public void showWuPin(JsonData wpDatas)
    {


        if (wpDatas == null || wpDatas.Count < 1)
        {
            return;
        }
        AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_jiangLi, false);
        AppGlobal.UM.setActiveForAnim(this.gameObject, true);
        for (int i =0;i<wpDatas.Count;i++)
        {
            // The "×" label shows the count returned by addUserWuPin, not a field read from the
            // element.
            int count = JHDataTools.addUserWuPin(wpDatas[i]);
            Transform item = Instantiate(wpGmItem);
            item.SetParent(wpParent, false);
            string wpId= wpDatas[i]["wupinId"].ToString();
            // wupinId picks the icon, while id (the user's own item record) is what the click
            // handler passes to openRealZbInfo.
            string usWpId= wpDatas[i]["id"].ToString();
            item.GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon(wpId, false);
            item.Find("name").GetComponent<Text>().text = wpDatas[i]["name"].ToString();       
            wpDatas[i]["name"].ToString();
            item.Find("nm").GetComponent<Text>().text = "×" + count;
            //给按钮添加点击事件
            item.GetComponent<Button>().onClick.AddListener(() => { AppGlobal.UM.zhuangBeiDes.openRealZbInfo(usWpId); });

        }

    }
    void OnDisable()
    {
        // Destroy takes effect at the end of the frame, so childCount does not shrink during the
        // loop and every index stays valid.
        for (int i=0 ;i< wpParent.childCount;i++)
        {
            Destroy(wpParent.GetChild(i).gameObject);
        }
    }



}
