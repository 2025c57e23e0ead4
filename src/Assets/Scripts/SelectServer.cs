/*
 * Builds one button per server from the JSON list, with each button storing its id as the last
 * choice, setting AppGlobal.SERVER_IP and swapping this selector for the login panel. initServer
 * then presses the last-chosen server's button, or otherwise the first button, so a server is
 * always picked before login.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using UnityEngine.Networking;


public class SelectServer : MonoBehaviour
{
    public GameObject bt;
    public Transform selectRect;
    public GameObject loginGm;
    public Text serverTxt;
    [HideInInspector]
    public Transform needFirstGm;

    public void initServer(JsonData jd, AudioClip loadingAudioUp)
    {

        // "-1" is the default when no server was chosen before.
        string oldId = PlayerPrefs.GetString("oldServer", "-1");
        bool isNew = false;
        for (int k = 0; k < selectRect.childCount; k++)
        {
            Destroy(selectRect.GetChild(k).gameObject);
        }
        // The list is walked backwards, and each new button is appended as the last child, so
        // servers appear in the reverse of the JSON order.
        for (int i = jd.Count-1; i >= 0; i--)
        {
            JsonData od = jd[i];
            GameObject gm = addServer(od["id"].ToString(), od["name"].ToString(), od["ip"].ToString(), loadingAudioUp, od["des"].ToString());
            if (oldId == od["id"].ToString())
            {
                needFirstGm = gm.transform;
                isNew = true;
            }

        }
        if (!isNew && selectRect.childCount > 0)
        {
            needFirstGm = selectRect.GetChild(0);
            
        }
        if (needFirstGm != null)
        {
            // Invoking the click runs the same path as a real tap, which saves, plays audio and
            // selects the server, before the button is moved to the top.
            needFirstGm.GetComponent<Button>().onClick.Invoke();
            needFirstGm.SetAsFirstSibling();
        }
        
    }


    GameObject addServer(string id, string name, string ip, AudioClip loadingAudio, string des)
    {
        GameObject gm = Instantiate(bt);
        gm.transform.SetParent(selectRect, false);
        Text t = gm.transform.Find("Text").GetComponent<Text>();
        // For example, id "3", name "S" and des "x" give "3-S" followed by "x".
        t.text = id + "-" + name + des;
        gm.GetComponent<Button>().onClick.AddListener(delegate
        {
            PlayerPrefs.SetString("oldServer", id);
            AppGlobal.UM.playAudio(loadingAudio, false);
            clickListen(id,name,ip);
        });
        return gm;
    }

    void clickListen(string id,string name,string ip)
    {
        serverTxt.text = name;
        AppGlobal.SERVER_IP = ip;
        if (!loginGm.activeSelf)
        {
            AppGlobal.UM.setActiveForAnim(loginGm, true, 0, true,true);
        }
        AppGlobal.UM.setActiveForAnim(gameObject, false, 0, true,true);
        AppGlobal.serverId = id;
        AppGlobal.serverName= name;
    }
}
