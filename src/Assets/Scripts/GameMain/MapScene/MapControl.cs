/*
 * Drives the world map of seven regions, marking which regions are finished, current or locked
 * from the adventure level. It also asks the server where to place a special "exotic" marker on
 * the level list once the player is past level 12. On Awake it indexes the first seven land images
 * by object name, borrows the Adventure panel's level list and loads or writes a per-server,
 * per-user level-difficulty file. OnEnable and OnDisable rebuild or tear down the highlight
 * effects. Both of them also refresh the marker through an asynchronous server call.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;
using LitJson;
using System.IO;
using System.Collections.Generic;
public class MapControl : MonoBehaviour
{
    public GameObject currentLevParPre;
    public GameObject currentLevParPre2;
    public RectTransform[] lands;
    public GameObject[] noFinish;
    public GameObject[] FinishBtn;
    private GameObject currentLevPar;
    private GameObject currentLevPar2;
    public Transform exoticImage;
    private Dictionary<string, Image> mapBtns = new Dictionary<string, Image>();
    private List<GameObject> levelList;
    public GameObject Yun;
    void Awake()
    {
        // Needs at least seven entries in lands with distinct object names, or Add throws.
        for (int i = 0; i < 7; i++)
        {
            mapBtns.Add(lands[i].gameObject.name, lands[i].GetComponent<Image>());
        }
        levelList = GameObject.Find("Window").transform.Find("Adventure").GetComponent<Adventure>().levelList;
        ReadLevelDiffculty();
       
           
    }
    void doAni(string name,RectTransform t)
    {
        // Builds an endless yoyo scale tween to 1 over two seconds, then pauses it at once.
        t.DOScale(1, 2f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).Pause();

    }
    void OnDisable()
    {
        // The marker is refreshed on disable as well as on enable once the level is above 12.
        if (AppGlobal.UM.maoxianLevel > 12)
        {
            ShowExoticImage();
        }
        if (currentLevPar != null)
        {
            GameObject.Destroy(currentLevPar);
        }
        if (currentLevPar2 != null)
        {
            GameObject.Destroy(currentLevPar2);
        }
    }
    /// <summary>
    ///显示当前关卡
    /// </summary>
    void OnEnable()
    {

        // Ten adventure levels make one region: level 23 gives 22 / 10 + 1 = 3, and level 10 gives
        // region 1.
        int level = (AppGlobal.UM.maoxianLevel - 1) / 10 + 1;
        Debug.Log("MaoX=" + level);
        Debug.Log("MX=" + AppGlobal.UM.maoxianLevel);
        // Levels past the last region are clamped to region 7.
        level = Mathf.Min(level, mapBtns.Count);
        
        if (currentLevPar != null)
        {
            GameObject.Destroy(currentLevPar);
        }
        if (currentLevPar2 != null)
        {
            GameObject.Destroy(currentLevPar2);
        }
        if (AppGlobal.UM.maoxianLevel > 12)
        {
            ShowExoticImage();
        }
        
        // noFinish and FinishBtn need at least as many entries as mapBtns. Earlier regions show as
        // finished, the current one as finished with both effect instances attached, and later
        // ones as not finished.
        for (int i = 1; i <= mapBtns.Count; i++)
        {
             
            noFinish[i - 1].SetActive(false);
            FinishBtn[i - 1].SetActive(false);
            if (i == level)
            {
                currentLevPar = Instantiate(currentLevParPre) as GameObject;
                currentLevPar2 = Instantiate(currentLevParPre2) as GameObject;
                currentLevPar.transform.SetParent(FinishBtn[level - 1].transform, false);
                currentLevPar2.transform.SetParent(FinishBtn[level - 1].transform.Find("title/Image"), false);
                FinishBtn[i - 1].SetActive(true);
            }
            else if (i < level)
            {
                FinishBtn[i - 1].SetActive(true);
            }
            else
            {
                noFinish[i-1].SetActive(true);
            }
        }
    }

    string getKeyByLevel( int level)
    {
        // Levels above the region count yield the literal text "null". Levels below 1 yield an
        // empty string.
        if (level>mapBtns.Count)
        {
            AppGlobal.UM.messageRect.showMessage("关卡错误！");
            return "null";
        }
        string getKeyCell=string.Empty;
        switch (level)
        {
             
            case 1:
                getKeyCell = "luoSenDe";
                break;
            case 2:
                getKeyCell = "daLaRan";
                break;
            case 3:
                getKeyCell = "chaoXi";
                break;
            case 4:
                getKeyCell = "bianYuan";
                break;
            case 5:
                getKeyCell = "wenYi";
                break;
            case 6:
                getKeyCell = "baiYangGu";
                break;
            case 7:
                getKeyCell = "hanYu";
                break;
        }
        return getKeyCell; 

    }
    /// <summary>
    /// 显示异域场景
    /// </summary>
    public void ShowExoticImage()
    {
       
        HttpUtil hUtil = new HttpUtil();
        WWWForm wForm = new WWWForm();
        hUtil.resultHandler += Exotic_resultHandler;
        hUtil.post( AppGlobal.SERVER_IP + ServerAction.getYiYuPos, wForm, false);

    }

    void Exotic_resultHandler(WWW www, LitJson.JsonData jd)
    {
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            return;
        }
        if (jd["state"].ToString() == "1")
        {

            if (jd["canFignt"].ToString() == "1")
            {
                // Maps a level to a group in levelList and a slot child named 1 to 10. Level 23
                // goes to group 2, child "3". Level 20 goes to group 1, child "10".
                int level = int.Parse(jd["level"].ToString());
                exoticImage.gameObject.SetActive(true);
                exoticImage.SetParent(levelList[level % 10 == 0 ? (level / 10 - 1) : (level / 10)].transform.Find(level%10 != 0 ? (level % 10).ToString() :10.ToString()), false);
                

            }
            else
            {
                // The marker is hidden when fighting is not allowed or state is "0". Any other
                // state leaves it unchanged.
                exoticImage.gameObject.SetActive(false);
            }
        }
        else if(jd["state"].ToString() == "0")
        {
            exoticImage.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// 读取等级的难度
    /// </summary>
    void ReadLevelDiffculty()
    {
        // The file is kept per server and per user under the data path.
        string path = VersionUpdate.DataPath + AppGlobal.serverId + "/" + AppGlobal.USER_ID + "/LevelDifficulty";
        
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        if (File.Exists(path + "/levelDifficulty.txt"))
        {
            var txtPath = (path + "/levelDifficulty.txt").Replace('\\', '/');
            string message = File.ReadAllText(txtPath, System.Text.Encoding.UTF8);
            // A file that fails validation is overwritten with the current in-memory value.
            if (JudgeString(message))
            {
                UserInfoJH.userLevelDiffculty = message;
            }
            else
            {
                Save();
            }
           
            
        }
        else
        {
            Save();
        }
    }
    private bool JudgeString(string str)
    {
        // Valid text has exactly eight slash-separated parts, and the first seven are each "0",
        // "1" or "2". For example, "0/1/2/0/0/0/0/" passes, with its eighth part empty. The eighth
        // part is never checked.
        string[] sArr = str.Split('/');
        if (sArr.Length != 8)
        {
            return false;
        }
       
        for (int i = 0; i <7; i++)
        {
            if (sArr[i] != "0" && sArr[i] != "1" && sArr[i] != "2")
            {
                return false;
            }
        }
        return true;
    }
    void Save()
    {
        string path = VersionUpdate.DataPath + AppGlobal.serverId + "/" + AppGlobal.USER_ID + "/LevelDifficulty";
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
        if (!File.Exists(path + "/levelDifficulty.txt"))
        {
            FileStream file1 = new FileStream(path + "/levelDifficulty.txt", FileMode.CreateNew);
            file1.Close();
        }
        // With append set to false, the writer replaces any existing content with
        // userLevelDiffculty.
        StreamWriter fs = new StreamWriter(path + "/levelDifficulty.txt", false);
        fs.Write(UserInfoJH.userLevelDiffculty);
        fs.Flush();
        fs.Close();
    }
     
    public void SetString()
    {
        Save();
    }
}
