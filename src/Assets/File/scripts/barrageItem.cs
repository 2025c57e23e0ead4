/*
 * One scrolling comment. Init places it off to the right in a lane and GetMove starts the motion.
 * Update slides it left and clears its born flag once it is past x 0, freeing the lane in
 * MonBarrage. After it travels past the canvas reference width, it returns to the pool.
 */
using UnityEngine;
using UnityEngine.UI;

public class barrageItem : MonoBehaviour
{
    public Text content;

    MonBarrage mb;

    float wid;

    bool isBornning;

    bool move;

    public void Init(string content, MonBarrage monBarrage, float posY)
    {
        mb = monBarrage;
        this.content.text = content;
        isBornning = true;
        transform.GetComponent<RectTransform>().anchoredPosition = new Vector3(1000, posY, 0);

        wid = GameObject.Find("Window").GetComponent<CanvasScaler>().referenceResolution.x;
        gameObject.SetActive(true);
        // GetMove runs after about one frame's time and reads the text's sizeDelta once the object
        // is active.
        Invoke("GetMove", Time.deltaTime);
    }


    private void GetMove()
    {
        this.transform.GetComponent<RectTransform>().anchoredPosition = new Vector3(transform.GetComponent<RectTransform>().sizeDelta.x+10, transform.GetComponent<RectTransform>().anchoredPosition.y, 0);
        Debug.Log("产生位置 " + transform.GetComponent<RectTransform>().sizeDelta.x + " 是否显示" + gameObject.activeSelf);
        move = true;
    }

    /// <summary>
    /// 是否进入检测范围
    /// </summary>
    /// <returns></returns>
    public bool GetBornType()
    {
        return isBornning;
    }
    // Update is called once per frame
    void Update()
    {
        if (!move)
        {
            return;
        }

        // Moves 2 units per second in Transform space, not in anchored pixels.
        transform.Translate(Vector3.left * Time.deltaTime * 2);
        if (isBornning)
        {
            if (transform.localPosition.x <= 0)
            {
                isBornning = false;
            }
        }
        if (transform.GetComponent<RectTransform>().anchoredPosition.x <= -wid)
        {
            mb.RecyclingGo(gameObject);
            move = false;
        }
    }

}
