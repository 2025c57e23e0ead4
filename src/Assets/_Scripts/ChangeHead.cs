/*
 * Lets the player pick a new head picture from their monsters. Enabling builds one button per
 * owned monster, and clicking a button previews that monster on userHead. submit posts the chosen
 * monster's userMoId, and a successful reply stores the choice in UM. Disabling removes the
 * buttons and redraws userHead from UM, so an unsaved preview is discarded.
 */
using LitJson;
using UnityEngine;
using UnityEngine.PlayerLoop;
using UnityEngine.UI;

public class ChangeHead : MonoBehaviour
{
    public Transform headList;

    public Button headItem;
    public Image userHead;

    public UIUtilManager UM;

    /// <summary>
    /// Monster id of the previewed head; null means nothing is picked, and submit rejects that.
    /// </summary>
    private string currentMid;
    /// <summary>
    /// The userMoId sent to the server, set by the button click rather than by headSelect.
    /// </summary>
    private string currentUsMid = "-1";
    private string currentMcolor = "0";

    void OnEnable()
    {
        foreach (Monsters mm in UserInfoJH.userMonsters.Values)
        {
            Button nb =Instantiate(headItem);
            nb.transform.SetParent(headList,false);
            nb.image.sprite = JhUtils.getMonseterIcon(mm.mid);

            string mId = mm.mid;
            // Buttons for monsters with isBY "1" get their byColor applied to the icon.
            if (mm.isBY == "1")
            {
                JhDataInfo.setByColor(mm.byColor,nb.image);
            }

            string bColor = mm.byColor;
            
            string usMid = mm.userMoId;
            nb.onClick.AddListener(() =>
            {
                currentUsMid = usMid;
                headSelect(mId,bColor);
            });
        }
    }

    void OnDisable()
    {
        // Destroy is deferred to the end of the frame, so childCount stays stable while the loop
        // indexes the children.
        for (int i = 0; i < headList.childCount; i++)
        {
            Destroy(headList.GetChild(i).gameObject);
        }
        userHead.overrideSprite = JhUtils.getMonseterIcon(UM.HeadId);
        
        if (UM.headIdColor != "0")
        {
            JhDataInfo.setByColor(UM.headIdColor,userHead);
        }
        else
        {
            userHead.material = null;
        }
        // Clearing this forces a fresh pick after the panel is reopened.
        currentMid = null;
    }

    public void headSelect(string mid,string bC)
    {
        currentMid = mid;
        currentMcolor = bC;
        userHead.overrideSprite = JhUtils.getMonseterIcon(mid);
        if (bC != "0")
        {
            JhDataInfo.setByColor(bC,userHead);
        }
        else
        {
            userHead.material = null;
        }

    }

    public void submit()
    {
        if (currentMid == null)
        {
            UM.messageRect.showMessage("请选择要更换的头像");
            return;
        }
        UM.loding.showLoding();
        
        HttpUtil hu = new HttpUtil();
        WWWForm form = new WWWForm();
        form.AddField("userMid", JHCodeUtil.Encrypt(currentUsMid, AppGlobal.MMKey));
        
        hu.resultHandler += hu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.changeHead,form,false);
    }

    private void hu_resultHandler(WWW www, JsonData jd)
    {
        UM.loding.closeLoding();
        if (www.error != null)
        {
            UM.messageRect.showMessage("服务器连接失败,请检查网络");
            UM.setActiveForAnim(gameObject,false);
            return;
        }

        if (jd == null)
        {
            Debug.Log("json空的");
            UM.setActiveForAnim(gameObject,false);
            return;
        }
        
        
        // The server message is shown for both success and failure.
        UM.messageRect.showMessage(jd["msg"].ToString());
        if (jd["state"].ToString() == "1")
        {
            // UM is updated before the object is deactivated, so OnDisable redraws userHead with
            // the newly saved head and colour.
            UM.headIdColor = currentMcolor;
            UM.HeadId =currentMid;
            gameObject.SetActive(false);
        }
    }
}
