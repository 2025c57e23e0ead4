/*
 * Holds the UI references for one chat entry; it has fields only and no logic.
 */
using UnityEngine;
using UnityEngine.UI;

// 聊天消息条目：ChatGetMessage 复制后填写昵称、时间、食物链等级、称号、内容和头像(头像上带按钮)
public class CharItem : MonoBehaviour
{
    public Text nickName;
    public Text timeTxt;
    public Text level;
    public Text chengHaoText;
    public Text content;
    public Image head;
    public Button btn;
}
