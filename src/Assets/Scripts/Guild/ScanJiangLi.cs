/*
 * Shows a preview of rewards from an encoded string, one item per '&'-separated entry in the form
 * id*count, such as "101*3&205*1". Each entry gets its own clone of wpGmItem under wpParent,
 * showing the item's icon and a "×count" label. Clicking a clone opens that item's details by id,
 * and close destroys the whole panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
public class ScanJiangLi : MonoBehaviour
{
    public Transform wpGmItem;
    public Transform wpParent;
    public Text titleTxt;
    public void showWuPin(string strData, string title = "-1")
    {
        string[] wps = strData.Split('&');
        if (wps == null || wps.Length < 1)
        {
            return;
        }
        // The default "-1" means keep whatever title text the panel already has.
        if (title!="-1")
        {
            titleTxt.text = title;
        }
        AppGlobal.UM.setActiveForAnim(this.gameObject, true);
        for (int i = 0; i < wps.Length; i++)
        {
            // For "101*3", wpInfo[0] is "101" (the item id) and wpInfo[1] is "3", shown as "×3".
            string[] wpInfo = wps[i].Split('*');
            Transform item = Instantiate(wpGmItem);
            item.SetParent(wpParent, false);
            item.Find("name").gameObject.SetActive(false);
            // id is declared inside the loop, so each button's lambda captures its own entry's id
            // and not the last one.
            var id= wpInfo[0];
            item.GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon(id, false);
            item.Find("nm").GetComponent<Text>().text = "×" + wpInfo[1];
            item.GetComponent<Button>().onClick.AddListener(()=> { AppGlobal.UM.zhuangBeiDes.openZbInfo(id); });
        }

    }
    public void close()
    {
        Destroy(this.gameObject);
    }
}
