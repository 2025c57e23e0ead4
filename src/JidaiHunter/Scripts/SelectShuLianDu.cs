/*
 * Race picker for a single item use. openSelect stores the stack id, sets the title by type (0 or
 * any other value) and shows the panel. click posts useWuPin with the encrypted stack id and the
 * race index as pm1, and sends the reply to Backpacks.hu_resultHandler, which closes the loading
 * overlay.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectShuLianDu : MonoBehaviour {
    public Backpacks BK;
    public Text titleTxt;
    string currentUsWpId;
    public UIUtilManager UM;
   

    public void openSelect(string userWpId,int type=0)
    {
        if (type == 0)
        {
            titleTxt.text = "选择你需要增加熟练度的种族";
        }
        else
        {
            titleTxt.text = "请选择您部落的新的种族";
        }
        currentUsWpId = userWpId;
        UM.setActiveForAnim(gameObject, true, 0, true);
    }

    public void click(int zhongzu) {
        UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm form = new WWWForm();
        form.AddField("uwpId", JHCodeUtil.Encrypt(currentUsWpId, AppGlobal.MMKey));
        form.AddField("pm1", zhongzu);
        hu.resultHandler += new HttpUtil.ResultEvent(BK.hu_resultHandler);

        hu.post(AppGlobal.SERVER_IP + ServerAction.useWuPin, form, false);
    }
}
