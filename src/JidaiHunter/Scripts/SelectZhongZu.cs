/*
 * Race picker that sends the clicked index to the callback given in openZhongZu, does nothing when
 * none is set, and destroys itself on close.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectZhongZu : MonoBehaviour {
    public delegate void ZzDelegate(int zz);
    private ZzDelegate bk;
    public Text titleTxt;

    public void openZhongZu(string title, ZzDelegate bk)
    {
        titleTxt.text = title;
        this.bk = bk;
    }

    public void click(int zhongzu) {

        if (bk != null) {
            bk.Invoke(zhongzu);
        }
    }

    public void close()
    {
        Destroy(gameObject);
    }

    
}
