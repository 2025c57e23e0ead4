/*
 * Shows a four-direction picker for using a prop on a neighbouring map cell, and blocks map
 * touches while it is enabled. show stores a callback, finds the player's row and column, and
 * styles each direction as usable or not through canGo. Both binders attach click with the
 * direction index, so a greyed direction still reports its index. They differ only in look. click
 * calls the stored callback at most once, then destroys the picker, and OnDisable restores touch.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class AtkFwCtrl : MonoBehaviour {

    Action<int> currntAc;

    public Transform t;
    void OnEnable()
    {
        Explore.Instance.mapInfo.getExtouchLayer.closeTouch();
    }

    void OnDisable()
    {
        Explore.Instance.mapInfo.getExtouchLayer.openTouch();
    }


    public void show(Action<int> a,string state)
    {
        // Replaces any callback from an earlier show and resets the button group to the picker's
        // centre.
        currntAc = null;
        currntAc = a;
        gameObject.SetActive(true);
        t.gameObject.SetActive(true);
        t.localPosition = Vector3.zero;

       

        // Row and column come from the player's anchored position divided by the cell size, made
        // non-negative by Mathf.Abs. Example: y -300 with height 100 gives row 3.
        int row = (int)(playerMzgMove.instance.GetComponent<RectTransform>().anchoredPosition.y / Config.height);
       
        row=Mathf.Abs(row);

        int col = (int)(playerMzgMove.instance.GetComponent<RectTransform>().anchoredPosition.x / Config.width);
        col=Mathf.Abs(col);

        // Neighbours in the flat index differ by map_Col vertically and by 1 horizontally. The
        // edge tests below grey out a side at the border before an out-of-row index could be
        // treated as a neighbour.
        int up = playerMzgMove.instance.getIndex() - Explore.Instance.mapInfo.map_Col;
        int left = playerMzgMove.instance.getIndex() + 1;
        int down = playerMzgMove.instance.getIndex() + Explore.Instance.mapInfo.map_Col;
        int right = playerMzgMove.instance.getIndex() - 1;

        if (row == 0 || !canGo(up,state))
        {
            btnBindEvent(t, 0, state);
        }
        else
        {
            btnBindEvent2(t, 0, state);
        }

        if (col == Explore.Instance.mapInfo.map_Col - 1 || !canGo(left, state))
        {
            btnBindEvent(t, 1, state);
        }
        else
        {
            btnBindEvent2(t, 1, state);
        }

        if (row + 1 == Explore.Instance.mapInfo.map_Row || !canGo(down, state))
        {
            btnBindEvent(t, 2, state);
        }
        else
        {
            btnBindEvent2(t, 2, state);
        }

        if (col == 0 || !canGo(right, state))
        {
            btnBindEvent(t, 3, state);
        }
        else
        {
            btnBindEvent2(t, 3, state);

        }
    }
    public void click(int dir)
    {
        AppGlobal.UM.playBtClickAudio("click");
        if (currntAc != null)
        {
            currntAc(dir);
            // Cleared after one call so a second click cannot fire it again; Destroy then triggers
            // OnDisable.
            currntAc = null;
        }
        Destroy(gameObject);
    }
    public void Exit()
    {
        AppGlobal.UM.playBtClickAudio("click");
        Destroy(gameObject);
    }
    //出现的表现不同
    public void btnBindEvent(Transform t, int i, String imgName)
    {
        Image img = t.GetChild(i).GetComponent<Image>();

        img.overrideSprite = Resources.Load<Sprite>("PropUseSprite/propNotUse");//不可用背景框
        img.transform.Find("prop").gameObject.SetActive(false);

        Button bt = t.GetChild(i).GetComponent<Button>();
        bt.onClick.RemoveAllListeners();
        bt.onClick.AddListener(() => { click(i); });

    }



    public void btnBindEvent2(Transform t, int i, String imgName)
    {
        Debug.Log("可使用");
        Button bt = t.GetChild(i).GetComponent<Button>();
        Image img = bt.image;
        img.overrideSprite = Resources.Load<Sprite>("PropUseSprite/propUse");//可用背景框
        Image img2 = img.transform.Find("prop").GetComponent<Image>();
        // The state passed to show is used as the prop id and also picks this icon from propImage.
        img2.overrideSprite = Resources.Load<Sprite>("propImage/" + imgName);//可用道具
        img2.SetNativeSize();
        bt.onClick.RemoveAllListeners();
        bt.onClick.AddListener(() => { click(i); });

    }

    public bool canGo(int index, string wpid)
    {
        // Prop "3" needs a killable monster on the cell, "4" a changeable cell and "7" a stone.
        // Any other id greys out all four directions.
        switch (wpid)
        {
            case "3":
                return Explore.Instance.mapInfo.getCanKillMons(index) != null;

            case "4":
                return Explore.Instance.mapInfo.isCanChange(index);
            case "7":
                return Explore.Instance.mapInfo.haveDesStone(index) != null;
            default:
                return false;
        }
    }
}
