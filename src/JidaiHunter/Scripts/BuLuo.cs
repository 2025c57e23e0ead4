using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class BuLuo : MonoBehaviour
{
    private UIUtilManager UM;
    public GameObject inbuluo;
    public GameObject notBuluo;

    void Awake()
    {
        UM = AppGlobal.UM;
        if (int.Parse(UM.level.text) < 8)
        {
            UM.messageRect.showMessage("食物链到达8段后开启部落！");
            Destroy(gameObject);
        }
    }


    void OnEnable()
    {
        if (UM.blId == "0")
        {
            notBuluo.SetActive(true);
        }
        else
        {
            inbuluo.SetActive(true);
        }
    }

    public void closeGm(GameObject gm)
    {
        UM.closeGmScritp.closeGM(gm);
    }
    public void openGm(GameObject gm)
    {
        UM.showGmScritp.showGM(gm);
    }

    public void exit()
    {
        UM.destroyGm(gameObject);
    }

}
