/*
 * Stone tile that can sit on a fall-type agency tile at its map index. ChangeType switches the
 * agency's StoneMove state and the stone's active effect together. Recovery moves the stone back
 * to originalIndex in the background layer and map tile lists, releasing the old agency first and
 * then trying to activate one at the new spot. isActive and originalIndex are saved.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using LitJson;
using System.Collections.Generic;

public class StoneFallEvent : UiImageCrl
{
    public bool isActive = false;

    /// <summary>
    /// Background-layer child index the stone returns to in Recovery.
    /// </summary>
    public int originalIndex;
    public GameObject agencyEffect;
    public override void moveIn(bool isBorn)
    {

    }

    void Start()
    {
        base.Start();
        if (isActive)
        {
            agencyEffect.SetActive(true);
        }
        else
        {
            agencyEffect.SetActive(false);
        }

    }

    public void ChangeType(bool isGoingMove)
    {

        // Leaving: any agency under the stone is released, and the stone is always deactivated.
        if (isGoingMove)//移动动作
        {
            var agency = (AgencyEvent)getAgency();
            if (agency != null)
            {
                agency.StoneMove(false);
            }
            agencyEffect.SetActive(false);
            isActive = false;
        }
        else//之前的动作
        {
            // Arriving: the stone activates and plays its sound only when an agency tile is found
            // at index.
            var agency = (AgencyEvent)getAgency();
            if (agency != null)
            {
                agency.StoneMove(true);
                agencyEffect.SetActive(true);
                isActive = true;
                AppGlobal.UM.playAudio(Explore.Instance.dibanAudio, false);
            }

        }
    }

    UiImageCrl getAgency()
    {
        // Returns the first tile at index whose isAgencyFall() is true, or null when there is
        // none.
        if (Explore.Instance.mapInfo.bgTiles.ContainsKey(index))
        {
            List<UiImageCrl> list = Explore.Instance.mapInfo.bgTiles[index];
            foreach (var tile in list)
            {
                if (tile.isAgencyFall())
                {
                    return tile;
                }
            }
        }
        return null;
    }

    public override string getDesJson()
    {
        JsonData jd = getOriginalTileData();
        jd["isActive"] = isActive ? 1 : 0;
        jd["originalIndex"] = originalIndex;
        return jd.ToJson();
    }

    public override void decodeJson(string json)
    {
        base.decodeJson(json);
        JsonData jd = JHJsonUtils.getJson(json);
        IDictionary dic = jd as IDictionary;
        foreach (string key in dic.Keys)
        {
            switch (key)
            {
                case "isActive":
                    isActive = (JHJsonUtils.optionInt(jd, key) == 1 ? true : false);
                    break;
                case "originalIndex":
                    originalIndex = JHJsonUtils.optionInt(jd, key);
                    break;
            }
        }
    }

    public override bool isStoneFall()
    {
        return true;
    }

    public void Recovery()
    {//转换类型

        // The old agency must be released before the stone leaves its index, because getAgency
        // looks it up by that index.
        ChangeType(true);

        // The stone is removed from the old index's tile list, parented under the originalIndex
        // background child, centred, and then added to that index's list.
        Explore.Instance.mapInfo.removeTile(index, this);
        this.transform.SetParent(Explore.Instance.mapInfo.getBgLayer().GetChild(originalIndex), false);
        this.GetComponent<RectTransform>().anchoredPosition = Vector3.zero;
        Explore.Instance.mapInfo.addTile(originalIndex, this);
        //去掉的部分重置类型
        ChangeType(false);
    }
}
