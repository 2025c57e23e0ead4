/*
 * One slot in the prop bar: it holds one prop id and its stack count, shows them on an Image and a
 * Text, and runs the use flow when clicked. itemClick checks the player's animation and fight
 * flags before calling useWp. useWp validates the slot, looks up its PropInfo and opens a dialog
 * through PropUseOrNot. For directional props the dialog receives a callback, and UsePropDir turns
 * the chosen direction into a neighbouring tile index. Every count change goes through addCount,
 * which refreshes the slot and asks the Explore prop controller to compact the slots when a stack
 * reaches zero.
 */
using LitJson;
using System;
using UnityEngine;
using UnityEngine.UI;

public class PropItem : MonoBehaviour
{
    /// <summary>
    /// 道具图片
    /// </summary>
    public Image wpImg;
    public Text num_text;

    /// <summary>
    /// 道具数量
    /// </summary>
    public string _count;

    /// <summary>
    /// Returns "0" while the backing field is null or empty, so int.Parse in addCount and canUse
    /// works on a fresh slot. A null assignment is ignored and keeps the previous value.
    /// </summary>
    public string count
    {
        get
        {
            if (string.IsNullOrEmpty(this._count))
            {
                return "0";
            }
            return JHCodeUtil.Decrypt(this._count, "PLACEHOLDER_KEY1");
        }
        set
        {
            if (value == null)
            {
                return;
            }
            this._count = JHCodeUtil.Encrypt(value, "PLACEHOLDER_KEY1");
            return;
        }
    }

    /// <summary>
    /// 父节点在道具栏中的序号
    /// </summary>
    public int index
    {
        get
        {
            // Reads the parent's sibling index, so the item must have a parent transform.
            return base.transform.parent.GetSiblingIndex();
        }
    }

    /// <summary>
    /// 道具id
    /// </summary>
    public string _wpid;

    /// <summary>
    /// An empty string marks an empty slot; canUse and addWpid rely on this.
    /// </summary>
    public string wpid
    {
        get
        {
            if (string.IsNullOrEmpty(this._wpid))
            {
                return string.Empty;
            }
            return JHCodeUtil.Decrypt(this._wpid, "PLACEHOLDER_KEY1");
        }
        set
        {
            if (value == null)
            {
                return;
            }
            this._wpid = JHCodeUtil.Encrypt(value, "PLACEHOLDER_KEY1");
            return;
        }
    }
    /// <summary>
    /// 有道具使用
    /// </summary>
    public void itemClick()
    {
        AppGlobal.UM.playAudio(AppGlobal.UM.audioManager.b_OPEN);
        // Use is refused during a special animated move or a fight; otherwise one unit goes
        // through useWp.
        if (playerMzgMove.instance.isAni)
        {
            Explore.Instance.EMR.showMessage("特殊运动中无法使用道具");
            return;
        }
        if (playerMzgMove.instance.isPking)
        {
            Explore.Instance.EMR.showMessage("战斗中无法使用道具");
            return;
        }
        Debug.Log("使用道具" + this.wpid);
        this.useWp(1);
    }

    /// <summary>
    /// A slot counts as usable only when both id and count parse as positive integers. A
    /// non-numeric value is caught, logged and treated as empty. updateUI and the controller's
    /// count and updateOrder use this as the test for an occupied slot.
    /// </summary>
    public bool canUse()
    {
        if (string.IsNullOrEmpty(this.wpid) || string.IsNullOrEmpty(this.count))
        {
            return false;
        }
        try
        {
            int wpidNum = int.Parse(this.wpid);
            int countNum = int.Parse(this.count);
            if (!(wpidNum > 0) || !(countNum > 0))
            {
                Debug.Log("道具id" + wpidNum + "  道具数量" + countNum);
                return false;
            }
        }
        catch (Exception ex)
        {
            Debug.Log(ex);
            return false;
        }
        return true;
    }

    public void useWp(int user_count = 1)
    {
        if (!this.canUse())
        {
            AppGlobal.UM.messageRect.showMessage("没有物品可以使用");
            return;
        }        
        // An id with no catalog entry shows an error and consumes nothing.
        PropInfo propInfo = Explore.Instance.getPropInfo(this.wpid);
        if (propInfo == null)
        {
            Explore.Instance.EMR.showMessage("一个不存在的ID" + this.wpid);
            return;
        }
        string propId = this.wpid;
        switch (propId)
        {
            // Ids 1 and 2 restore HP and MP. Use is refused at 99 or more, and the unit is only
            // consumed inside the confirm action, after the dialog.
            case "1":
            case "2":
                if (this.wpid == "1")
                {
                    if (playerMzgInfo.getValueByStr(Explore.Instance.playerInfo.Hp) >= 99)
                    {
                        Explore.Instance.EMR.showMessage("你现在生命足够，不需要使用红药水");
                        break;
                    }
                }
                else if (playerMzgInfo.getValueByStr(Explore.Instance.playerInfo.Mp) >= 99)
                {
                    Explore.Instance.EMR.showMessage("你现在魔法足够，不需要使用蓝药水");
                    break;
                }
                // Runs on confirm. If addCount(-user_count) fails because the stack is too small,
                // nothing is applied. Otherwise the catalog hp and mp values are parsed and added;
                // for example hp 30 and mp 0 add 30 HP and play the HP sound.
                Action input = delegate()
                {
                    if (this.addCount(user_count * -1))
                    {
                        Explore.Instance.mapInfo.ShowEffect(propInfo.eff, playerMzgMove.instance.transform);
                        int hp = int.Parse(propInfo.getHp());
                        int mp = int.Parse(propInfo.getMp());
                        Debug.Log("加血" + hp + "加蓝" + mp);
                        if (hp > 0)
                        {
                            AppGlobal.UM.playAudio(Explore.Instance.hpAudio);
                        }
                        if (mp > 0)
                        {
                            AppGlobal.UM.playAudio(Explore.Instance.mpAudio);
                        }
                        Explore.Instance.addHp(hp);
                        Explore.Instance.addMp(mp);
                        AppGlobal.UM.playAudio(Explore.Instance.hpAudio);
                    }
                };
                this.PropUseOrNot(propInfo, null, input);
                break;
            // Ids 3, 4 and 7 act on an adjacent tile, so they are only offered while lastIndex is
            // -1. Any other value is treated as walking. The dialog passes the chosen direction to
            // the matching callback.
            case "3":
                if (playerMzgMove.instance.lastIndex == -1)
                {
                    this.PropUseOrNot(propInfo, new Action<int>(this.getKinfeCall), null);
                }
                else
                {
                    AppGlobal.UM.messageRect.showMessage("行走中无法使用该道具!");
                }
                break;
            case "4":
                if (playerMzgMove.instance.lastIndex == -1)
                {
                    this.PropUseOrNot(propInfo, new Action<int>(this.getChangeTileCall), null);
                }
                else
                {
                    AppGlobal.UM.messageRect.showMessage("行走中无法使用该道具!");
                }
                break;
            // Ids 5, 6 and 8 still open the dialog, so they can be discarded (except id 5).
            // Confirming only shows a message that they cannot be used actively.
            case "5":
            case "6":
            case "8":
                {
                    Action tip = delegate()
                    {
                        Explore.Instance.EMR.showMessage("该物品无法主动使用");
                    };
                    this.PropUseOrNot(propInfo, null, tip);
                    break;
                }
            case "7":
                if (playerMzgMove.instance.lastIndex == -1)
                {
                    this.PropUseOrNot(propInfo, new Action<int>(this.getDesStoneCall), null);
                }
                else
                {
                    AppGlobal.UM.messageRect.showMessage("行走中无法使用该道具!");
                }
                break;
            // Any other id does nothing, even though canUse passed.
            default:
                break;
        }
    }
    /// <summary>
    /// 使用小刀
    /// </summary>
    private void getKinfeCall(int dir)
    {
        // The monster on the chosen neighbour tile is killed only when getCanKillMons returns a
        // MonEvent and no fight is running, and then one knife is spent. Otherwise the prop's
        // exception text is shown and nothing is spent.
        int index = UsePropDir(dir);
        MonEvent me = Explore.Instance.mapInfo.getCanKillMons(index) as MonEvent;
        PropInfo propInfo = Explore.Instance.getPropInfo(this.wpid);
        if (me != null && !playerMzgMove.instance.isPking)
        {
            me.KillMon(0.4f);
            Explore.Instance.mapInfo.ShowEffect(propInfo.eff, me.transform);
            Explore.Instance.mapInfo.RockObject(me.transform);
            AppGlobal.UM.playAudio(Explore.Instance.attackAudio);
            this.addCount(-1);
            return;
        }
        Explore.Instance.EMR.showMessage(propInfo.exception);
    }

    public void getChangeTileCall(int dir)
    {
        int tileIndex = this.UsePropDir(dir);
        PropInfo propInfo = Explore.Instance.getPropInfo(this.wpid);
        // One unit is consumed and the tile changed only when isCanChange accepts the target
        // index; otherwise only the exception message appears.
        if (Explore.Instance.mapInfo.isCanChange(tileIndex))
        {
            this.addCount(-1);
            Explore.Instance.mapInfo.changeIndex(tileIndex);
            return;
        }
        Explore.Instance.EMR.showMessage(propInfo.exception);
    }

    public void getDesStoneCall(int dir)
    {
        int index = this.UsePropDir(dir);
        PropInfo propInfo = Explore.Instance.getPropInfo(this.wpid);
        UiImageCrl uiImageCrl = Explore.Instance.mapInfo.haveDesStone(index);
        // A non-null result is the stone image on that tile. The digging effect is placed on its
        // parent before the image is destroyed and one unit is spent.
        if (uiImageCrl != null)
        {
            Explore.Instance.mapInfo.ShowEffect("digging", uiImageCrl.transform.parent);
            UnityEngine.Object.Destroy(uiImageCrl.gameObject);
            this.addCount(-1);
            AppGlobal.UM.playAudio(Explore.Instance.stoneBroken);
            return;
        }
        Explore.Instance.EMR.showMessage(propInfo.exception);
    }
    public void ExternalUse(int num)
    {
        // Lets other code spend num units. addCount refuses a change that would go below zero, and
        // the outcome is not returned.
        this.addCount(-num);
    }

    /// <summary>
    /// Maps a direction code to a neighbour's index in the row-major map: 0 is up (minus map_Col),
    /// 1 right, 2 down, 3 left. For example, index 12 on a 5-column map gives 7, 13, 17 and 11.
    /// Unknown codes give -1.
    /// </summary>
    private int UsePropDir(int dir)
    {
        int result = -1;
        switch (dir)
        {
            case 0:
                Debug.Log("SHANG!");
                result = playerMzgMove.instance.getIndex() - Explore.Instance.mapInfo.map_Col;
                break;
            case 1:
                Debug.Log("YOU!");
                result = playerMzgMove.instance.getIndex() + 1;
                break;
            case 2:
                Debug.Log("XIA!");
                result = playerMzgMove.instance.getIndex() + Explore.Instance.mapInfo.map_Col;
                break;
            case 3:
                Debug.Log("ZUO!");
                result = playerMzgMove.instance.getIndex() - 1;
                break;
            default:
                break;
        }
        return result;
    }
    /// <summary>
    /// Opens the prop dialog with the description, the direction callback act, the confirm action
    /// sure2 and a discard action. Discarding is blocked for id 5; for other ids a yes/no dialog
    /// removes one unit on yes.
    /// </summary>
    private void PropUseOrNot(PropInfo propInfo, Action<int> act, Action sure2)
    {
        Action tip = delegate ()
        {
            if (this.wpid == "5")
            {
                Explore.Instance.EMR.showMessage("钥匙是重要道具不能丢弃");
                return;
            }
            Explore.getExdialogLayer(Explore.Instance.getUILayer()).showDialogYesOrNo("确定丢弃此道具？", delegate ()
            {
                this.addCount(-1);

            }, null, "丢弃", "取消", this.wpid);

        };        
        //显示可用方向
        Explore.getExdialogLayer(Explore.Instance.getUILayer()).showDialog(propInfo.des, act, sure2, tip, this.wpid); 
    }
    public void updateUI()
    {
        // Unity's overloaded equality makes this true for a destroyed component, so refreshing a
        // destroyed slot does nothing.
        if (this == null)
        {
            return;
        }
        // A usable slot shows the icon from Resources path propImage/<id> and the text xN.
        // Otherwise both are hidden and the slot is reset to an empty id and count "0", so an
        // invalid entry is cleared on its next refresh.
        if (this.canUse())
        {
            this.wpImg.overrideSprite = Resources.Load<Sprite>("propImage/" + this.wpid);
            this.wpImg.SetNativeSize();
            this.num_text.text = "x" + this.count;
            if (!this.wpImg.gameObject.activeSelf)
            {
                this.wpImg.gameObject.SetActive(true);
            }
            if (!this.num_text.gameObject.activeSelf)
            {
                this.num_text.gameObject.SetActive(true);
            }
        }
        else
        {
            if (this.wpImg.gameObject.activeSelf)
            {
                this.wpImg.gameObject.SetActive(false);
            }
            if (this.num_text.gameObject.activeSelf)
            {
                this.num_text.gameObject.SetActive(false);
            }
            this.count = "0";
            this.wpid = string.Empty;
        }
    }

    /// <summary>
    /// Fills an empty slot or tops up a slot that already holds this id. A different id, an empty
    /// id or a non-positive amount returns false, so the caller can try another slot.
    /// </summary>
    public bool addWpid(string wpid, int c)
    {
        if (string.IsNullOrEmpty(wpid) || c <= 0)
        {
            return false;
        }
        if (string.IsNullOrEmpty(this.wpid) || this.wpid == wpid)
        {
            this.wpid = wpid;
            this.addCount(c);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Applies a signed change to the stack. A result below zero is rejected and nothing changes;
    /// for example count 1 with -2 returns false. Reaching exactly zero calls updateOrder after
    /// updateUI has cleared the slot, so later items shift into the gap.
    /// </summary>
    private bool addCount(int num)
    {
        int newCount = int.Parse(this.count);
        newCount += num;
        if (newCount < 0)
        {
            return false;
        }
        this.count = newCount.ToString();
        this.updateUI();
        if (newCount == 0)
        {
            Explore.Instance.PropCtrl.updateOrder();
        }
        return true;
    }
}
