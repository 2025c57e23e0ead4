/*
 * Shows a skill's details while the pointer is held down and hides them on release. A press looks
 * up skid in UserInfoJH.Skills, fills the fields through skillClick, then shows the panel that
 * holds descriptionGm; release hides that panel.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Security.Cryptography;
using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class PKCanMoInfoDown : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public Text Name;
    public Image skill;
    public Text Des;
    public Text descriptionGm;
    public Image zhongzuImg;
    public string skid;
    public Text qiangHuaTxt;
    /// <summary>
    /// "-1" means no enhancement text. Any other string is shown in qiangHuaTxt.
    /// </summary>
    public string qiangHua = "-1";

    public void OnPointerDown(PointerEventData eventData)
    {
        if (skid != null)
        {
            // Unknown ids are ignored, so skillClick's dictionary lookup always finds its key.
            if (!UserInfoJH.Skills.ContainsKey(skid))
            {
                return;
            }
            skillClick();
            descriptionGm.transform.parent.gameObject.SetActive(true);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // This runs even after an ignored press, so the panel just stays hidden.
        descriptionGm.transform.parent.gameObject.SetActive(false);
    }

    public void skillClick()
    {
        SkilsData skillData = UserInfoJH.Skills[skid];

        Name.text = skillData.name + "(<color=#CACACAFF>" + skillData.isZhuDong + "</color>)";
        skill.overrideSprite = JhUtils.getSkillIcon(skid);
        zhongzuImg.overrideSprite = Resources.Load<Sprite>("zhongzu/" + skillData.zhongzu);
        descriptionGm.text = "技能消耗:<color=#00C1FFFF>" + skillData.mp + "mp </color>\n发动机率:<color=#00DA94FF>" + skillData.jiLv + "%</color>\n发动时机:<color=#00DA94FF>" + skillData.shiji + "</color>";
        Des.text = skillData.description;

        // Without qiangHuaTxt, the enhancement part is skipped and the other fields stay filled.
        if (qiangHuaTxt == null)
        {
            return;
        }

        if (qiangHua != "-1")
        {
            qiangHuaTxt.text = qiangHua;
            qiangHuaTxt.transform.parent.gameObject.SetActive(true);
        }
        else
        {
            qiangHuaTxt.transform.parent.gameObject.SetActive(false);
        }



    }


}
