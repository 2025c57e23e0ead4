/*
 * Marks a tile as an unused item box; it keeps only the base flags in its JSON and does nothing
 * when entered.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;
public class UnusedBox : UiImageCrl
{
    public override void moveIn(bool isBorn = false)
    {
    }
    public override string getDesJson()
    {
        JsonData jd = getOriginalTileData();
        return jd.ToJson();
    }
    public override  void decodeJson(string json)
    {
        base.decodeJson(json);
    }
    public override bool isUnusedBox()
    {
        return true;
    }
}
