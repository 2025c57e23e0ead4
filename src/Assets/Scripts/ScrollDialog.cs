/*
 * Keeps the two newest chat lines as short coloured previews and writes them newest first into one
 * Text. addMeg builds and stores a preview, and reloadMsg redraws the Text from the list.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ScrollDialog : MonoBehaviour
{
    public Text scrollText;
    [HideInInspector]
    public List<string> itemList = new List<string>();
    public void reloadMsg()
    {
        scrollText.text = string.Empty;
        for (int i = itemList.Count - 1; i >= 0; i--)
        {
            scrollText.text += itemList[i];
            // The list holds at most two entries, so the only line break comes after the newer
            // entry.
            if (i == 1 || i == 2)
            {
                scrollText.text += "\n";
            }
        }
    }
    public void addMeg(string nickName, string contentTxt)
    {
        string secondString = contentTxt.Split('\n')[0];
        int length = Mathf.Min(secondString.Length, 13);
        // Tagged messages such as "¤88¤【X】¤SW" show part 2, "【X】". Plain text uses its first line
        // cut to 13 characters, with a "." added when that line has 10 or more characters.
        string[] content = contentTxt.Split('¤');
        if (content.Length > 1)
        {
            secondString = "<color=#00F4FFFF>" + nickName + "</color>:" + content[2];
        }
        else
        {
            if (secondString.Length < 10)
            {
                secondString = "<color=#00F4FFFF>" + nickName + "</color>:" + secondString.Substring(0, length);
            }
            else
            {
                secondString = "<color=#00F4FFFF>" + nickName + "</color>:" + secondString.Substring(0, length) + ".";
            }
        }
        itemList.Add(secondString);
        if (itemList.Count > 2)
        {
            itemList.RemoveAt(0);
        }
    }
}
