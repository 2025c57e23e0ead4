/*
 * Owns the prop bar. It collects every PropItem under grid, routes gains and uses to the right
 * slot, and saves and restores the slots as JSON. It keeps occupied slots packed at the front and
 * sizes the visible grid to the number of occupied slots. Slots are filled through
 * PropItem.addWpid, and when a stack reaches zero PropItem calls back into updateOrder here.
 * SetPropLine slides the bar in or out and uses isAnim to ignore taps while a tween runs.
 */
using UnityEngine;
using DG.Tweening;
using LitJson;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class UIMZGPropCtrl : MonoBehaviour
{
    /// <summary>
    /// 道具列表
    /// </summary>
    public Transform propLine;
    public Transform grid;

    public UnityEngine.GameObject clickMask;
    /// <summary>
    /// 记录道具列表
    /// </summary>
    private PropItem[] propItems;

    public Transform btTip;

    /// <summary>
    /// isOpenPorp tracks whether the bar is out. isAnim blocks another toggle until the tween's
    /// OnComplete clears it.
    /// </summary>
    private bool isOpenPorp;
    private bool isAnim;

    /// <summary>
    /// One-shot callback: it runs once after the open tween finishes and is then cleared.
    /// </summary>
    public UnityAction afterOpen;

    public Transform beiBaoTf;

    public RectTransform touchMask;
    private void Awake()
    {
        propItems = this.grid.GetComponentsInChildren<PropItem>(true);
        initUI();
    }

    /// <summary>
    /// 初始化道具栏
    /// </summary>
    private void initUI()
    {
        foreach (PropItem prop in propItems)
        {
            prop.updateUI();
        }
    }
    /// <summary>
    /// 获得道具
    /// </summary>
    public PropItem gainWp(string wpid, int count)
    {
        if (string.IsNullOrEmpty(wpid))
        {
            return null;
        }
        // A slot already holding this id takes the whole amount. Otherwise the first slot that
        // accepts it is used, which is the first empty slot, since slots with other ids refuse.
        // Null means no slot took the prop, for example when all slots are full or count is zero
        // or less.
        PropItem propItem = this.containWpid(wpid);
        if (propItem != null)
        {
            if (propItem.addWpid(wpid, count))
            {
                this.UpdateLength();
                return propItem;
            }
        }
        else
        {
            foreach (PropItem current in this.propItems)
            {
                if (current.addWpid(wpid, count))
                {
                    this.UpdateLength();
                    return current;
                }
            }
        }
        return null;
    }

    public PropItem containWpid(string wpid)
    {
        if (string.IsNullOrEmpty(wpid))
        {
            return null;
        }
        foreach (PropItem current in this.propItems)
        {
            if (current.wpid == wpid)
            {
                return current;
            }
        }
        return null;
    }

    public void userWp(string wpid)
    {
        if (string.IsNullOrEmpty(wpid))
        {
            return;
        }
        // Uses one unit from the first slot with this id and skips the movement and fight checks
        // that itemClick makes.
        foreach (PropItem current in this.propItems)
        {
            if (current.wpid == wpid)
            {
                current.useWp(1);
                return;
            }
        }
    }

    public void SetPropLine()
    {
        if (this.isOpenPorp)
        {
            if (this.isAnim)
            {
                return;
            }

            this.isAnim = true;

            // On the closing path clickMask is switched on and left on; only the opening tween's
            // completion switches it off.
            clickMask.SetActive(true);
            this.propLine.DOLocalMoveX(1000f, 0.3f, false).SetEase(Ease.InSine).OnComplete(delegate
            {
                this.isOpenPorp = false;
                this.isAnim = false;
            });
            this.btTip.localEulerAngles = Vector3.zero;
            AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_CLOSE);
        }
        else
        {
            if (this.isAnim)
            {
                return;
            }
            this.isAnim = true;

            clickMask.SetActive(true);
            this.propLine.DOLocalMoveX(150f, 0.3f, false).SetEase(Ease.OutBack).OnComplete(delegate
            {
                this.isAnim = false;
                this.isOpenPorp = true;
                if (this.afterOpen != null)
                {
                    this.afterOpen();
                    this.afterOpen = null;
                }
                clickMask.SetActive(false);
            });
            this.btTip.localEulerAngles = new Vector3(0f, 180f, 0f);
            AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_CLOSE);
        }
    }

    public string getWpInfo()
    {
        // Serialises every slot in slot order as an array of {wpid, count}, empty slots included;
        // loadJson reads it back by position.
        JsonData ret = new JsonData();
        foreach (PropItem current in this.propItems)
        {
            JsonData jsonData = new JsonData();
            jsonData["wpid"] = current.wpid;
            jsonData["count"] = current.count;
            ret.Add(jsonData);
        }
        return ret.ToJson();
    }

    public void loadJson(string playerWps)
    {
        if (this.propItems == null)
        {
            this.propItems = this.grid.GetComponentsInChildren<PropItem>(true);
        }
        JsonData json = JHJsonUtils.getJson(playerWps);
        // Entry i goes into slot i, so the JSON may hold at most as many entries as there are
        // slots. Slots past the JSON's length keep their current contents.
        for (int i = 0; i < json.Count; i++)
        {
            JsonData json2 = json[i];
            PropItem propItem = this.propItems[i];
            propItem.wpid = JHJsonUtils.optionString(json2, "wpid");
            propItem.count = JHJsonUtils.optionString(json2, "count");
            propItem.updateUI();
        }
    }

    public void updateOrder()
    {
        // Packs items toward the front. For each empty slot i, the scan copies the first usable
        // later slot into i and empties that source, and the loop breaks on its next step because
        // i is now usable. For example, [A, -, -, B] becomes [A, B, -, -].
        for (int i = 0; i < this.propItems.Length - 1; i++)
        {
            for (int j = i + 1; j < this.propItems.Length; j++)
            {
                PropItem propItem = this.propItems[i];
                PropItem propItem2 = this.propItems[j];
                if (propItem.canUse())
                {
                    break;
                }
                if (propItem2.canUse())
                {
                    propItem.wpid = propItem2.wpid;
                    propItem.count = propItem2.count;
                    propItem2.wpid = string.Empty;
                    propItem2.count = "0";
                    propItem.updateUI();
                    propItem2.updateUI();
                }
            }
        }
        this.UpdateLength();
    }

    /// <summary>
    /// 根据道具数量显示道具格子的行数
    /// </summary>
    private void UpdateLength()
    {
        // Five slots per row, and the first five are never hidden here. row = (num - 1) / 5, so 7
        // occupied slots give row 1: slots 0-9 are shown and the touch mask is 250 high. With 0
        // occupied the grid collapses to one row, 125 high.
        int num = this.count();
        if (num == 0)
        {
            this.touchMask.sizeDelta = new Vector2(722f, 125f);
            for (int i = 5; i < this.propItems.Length; i++)
            {
                this.propItems[i].gameObject.SetActive(false);
            }
            return;
        }
        int row = (num - 1) / 5;
        for (int i = 5; i < this.propItems.Length; i++)
        {
            bool show = (row == 1 && i <= 9) || (row == 2 && i <= 14) || row == 3;
            this.propItems[i].gameObject.SetActive(show);
        }
        if (row == 1)
        {
            this.touchMask.sizeDelta = new Vector2(722f, 250f);
        }
        if (row == 2)
        {
            this.touchMask.sizeDelta = new Vector2(722f, 375f);
        }
        if (row == 3)
        {
            this.touchMask.sizeDelta = new Vector2(722f, 500f);
        }
        if (row == 0)
        {
            this.touchMask.sizeDelta = new Vector2(722f, 125f);
        }
    }

    public void clearAllPropItems()
    {
        // Empties every slot in place; no compaction or resize follows.
        foreach (PropItem prop in propItems)
        {
            prop.wpid = string.Empty;
            prop.count = "0";
            prop.updateUI();
        }
    }

    /// <summary>
    /// Counts occupied slots, tested with canUse, not their total quantity.
    /// </summary>
    private int count()
    {
        int num = 0;
        foreach (PropItem prop in this.propItems)
        {
            if (prop.canUse())
            {
                num++;
            }
        }
        return num;
    }
}
