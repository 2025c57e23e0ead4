/*
 * Makes a stone tile that shows a one-line dialog beside the player when triggered. After the
 * dialog closes, it plays the plot numbered triggerActNum unless that number is 0, and
 * triggerActNum is the only extra state saved to JSON.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using LitJson;

public class DesStone : UiImageCrl {

    public int triggerActNum;

    public override void moveIn (bool isBorn){
    }
    public override bool isDesStone (){
        return true;
    }
    public override void TriggerEvent (){
        List<TalkContentModel> list = new List<TalkContentModel> ();
        list.Add (new TalkContentModel () { content = "这岩石似乎可以用某种工具砸碎", isLeft = true });
        Explore.Instance.DialogBox.startTk (list,
            ()=>{
                ToDo();
            },
            playerMzgMove.instance.transform,
            null);        
    }
    void ToDo (){
        // 0 means no plot is attached, so only the dialog is shown.
        if(triggerActNum !=0){
            Explore.showPlot(triggerActNum);
        }
    }
    public override string getDesJson (){
        JsonData jData = getOriginalTileData ();
        jData["triggerActNum"] = triggerActNum;
        return jData.ToJson ();
    }
    public override void decodeJson (string json){
        base.decodeJson (json);
        JsonData dArr = JHJsonUtils.getJson (json);
        // Keys other than triggerActNum are ignored, and a missing key keeps the current value.
        foreach (string item in dArr.Keys) {
            switch (item) {
                case "triggerActNum":
                    triggerActNum = JHJsonUtils.optionInt (dArr, item);
                    break;
            }
        }
    }
   

}
