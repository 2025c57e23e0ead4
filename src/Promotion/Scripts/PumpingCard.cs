/*
 * Runs a pick-one-card reward draw. On enable the cards show face-up with the reward ids dealt at
 * random, and an effect marks the card holding id "54". Begin flips the cards, gathers them,
 * shuffles them visually and spreads them back. Clicking a card back asks the server for the
 * reward; on success the clicked card gets the "54" icon and the other ids are redealt around it.
 * The mask object blocks input during each animation, and clickNum links the click, the server
 * reply and the result animation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using LitJson;


public class PumpingCard : MonoBehaviour
{
    /// <summary>
    /// Each card needs children named "back" (with a Button), "icon" and "grade", and there must be
    /// at least as many cards as rewardId entries, since grade labels are written for every id
    /// index.
    /// </summary>
    public Transform[] cards;
    public Button begin;
    public Text clickText;
    public GameObject mask;
    public Image blackMask;

    /// <summary>
    /// Home positions captured at the start of each shuffle so MoveCard can send the cards back
    /// from the centre.
    /// </summary>
    Vector3[] OriginalPosition;

    public GameObject clickEffect;
    public GameObject LineEffect;
    public GameObject SzbEffect;

    public Slider slider;

    /// <summary>
    /// The last entry, "54", is the one ResultIcon puts on the clicked card, so the redeal refills
    /// only the entries before it.
    /// </summary>
    private string[] rewardId = { "36", "32", "51", "18", "54" };
    /// <summary>
    /// Working pool; randomCard drains it to empty, so it must be refilled before every deal.
    /// </summary>
    private List<string> rewardIdList = new List<string>();

    /// <summary>
    /// Card index where "54" landed in the opening deal; both the marker effect and its removal use
    /// it.
    /// </summary>
    private int originalS_Num = 0;

    /// <summary>
    /// -1 until a card is clicked, so the opening deal skips no slot.
    /// </summary>
    private int clickNum = -1;

    public Image[] shiwulian;

    public AudioClip resultAudio;

    private bool hideButton = false;

    void Awake()
    {
        OriginalPosition = new Vector3[cards.Length];
        for (int i = 0; i < cards.Length; i++)
        {
            // Copies the loop variable so each listener keeps its own index rather than sharing
            // the final value of i.
            int cardIndex = i;
            cards[i].Find("back").GetComponent<Button>().onClick.AddListener(() => { ClickCard(cardIndex); });
        }
        for (int i = 0; i < rewardId.Length; i++)
        {
            rewardIdList.Add(rewardId[i]);
        }
        randomCard(clickNum);
    }
    void OnEnable()
    {
        AppGlobal.UM.playBtClickAudio("click");
        for (int i = 0; i < cards.Length; i++)
        {
            // Turns every card face-up with its back hidden.
            ChangeCard(cards[i], false);
        }
        mask.gameObject.SetActive(true);
        StartCoroutine(ShowS_Effect(true));
        // The flip takes 0.5 s in total, so input stays blocked until it ends.
        Invoke("CloseMask", 0.5f);
        JhDataInfo.TextChangeImage(int.Parse(AppGlobal.UM.level.text), shiwulian[0], shiwulian[1]);

        // The level is read from UI text, capped at 20 and scaled to 0..1: level 13 gives 0.65,
        // and level 35 gives 1.
        float fl = int.Parse(AppGlobal.UM.level.text) >= 20 ? 20 : int.Parse(AppGlobal.UM.level.text);
        slider.value = fl / 20;

    }

    IEnumerator ShowS_Effect(bool show)
    {
        if (show)
        {
            yield return new WaitForSeconds(0.3f);
            GameObject effectGo = Instantiate(SzbEffect, cards[originalS_Num]) as GameObject;
            effectGo.transform.localPosition = new Vector3(0, 80, 0);
        }
        else
        {
            // Unity names an instance after its prefab with "(Clone)" appended, so this finds only
            // an instance of a prefab named Szhuangbei.
            Destroy(cards[originalS_Num].Find("Szhuangbei(Clone)").gameObject);
        }
    }

    void CloseMask()
    {
        mask.gameObject.SetActive(false);
    }
    public void Begin()
    {
        if (int.Parse(AppGlobal.UM.level.text) < 20)
        {
            AppGlobal.UM.messageRect.showMessage("进行开服大礼包抽奖需要食物链到达20级，快去提升食物链吧！！");
            return;
        }
        StartCoroutine(cardShuffleAnim());
        begin.gameObject.SetActive(false);
    }

    IEnumerator cardShuffleAnim()
    {
        for (int i = 0; i < cards.Length; i++)
        {
            OriginalPosition[i] = cards[i].localPosition;
        }
        mask.gameObject.SetActive(true);
        yield return new WaitForSeconds(0.2f);
        // Removes the marker before the cards turn face-down, so the "54" card cannot be followed.
        StartCoroutine(ShowS_Effect(false));

        for (int i = 0; i < cards.Length; i++)
        {
            ChangeCard(cards[i], true);
        }
        yield return new WaitForSeconds(0.7f);

        for (int i = 0; i < cards.Length; i++)
        {
            MoveCard(cards[i], Vector3.zero, OriginalPosition[i]);
        }

        yield return new WaitForSeconds(0.8f);

        // Only positions and draw order change here; the card contents are not redealt, and the
        // reward shown comes from ResultIcon after the click.
        Shuffle();


        yield return new WaitForSeconds(0.6f);

        for (int i = 0; i < cards.Length; i++)
        {
            MoveCard(cards[i], OriginalPosition[i], Vector3.zero);
        }

        yield return new WaitForSeconds(0.5f);

        mask.SetActive(false);
        clickText.gameObject.SetActive(true);
        clickText.DOFade(0.4f, 0.4f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
    }

    void ClickCard(int cardNum)
    {
        GetReward(cardNum);
    }

    /// <summary>
    /// Deals the pool in random order and writes the grade labels. The slot clickNum is skipped, so
    /// after a click four ids fill the other cards: with clickNum 2, the ids go to cards 0, 1, 3
    /// and 4, and card 2 keeps the icon ResultIcon set.
    /// </summary>
    void randomCard(int clickNum)
    {
        string[] Ids = new string[rewardIdList.Count];
        int idIndex = 0;
        while (rewardIdList.Count > 0)
        {
            // Draws without replacement, so every id appears once.
            int i = Random.Range(0, rewardIdList.Count);
            Ids[idIndex] = rewardIdList[i];
            if (Ids[idIndex] == "54")
            {
                originalS_Num = idIndex;
            }
            idIndex++;
            rewardIdList.RemoveAt(i);
        }
        int lastNum = 0;

        for (int i = 0; i < Ids.Length; i++)
        {

            if (i == clickNum)
            {
                lastNum++;
            }
            cards[lastNum].Find("icon").GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon(Ids[i]);
            lastNum++;
        }
        int index = 0;
        // After a click the S label goes on the clicked card; before a click it goes on the card
        // that got "54".
        if (clickNum != -1)
        {
            index = clickNum;
        }
        else
        {
            index = originalS_Num;
        }
        for (int i = 0; i < rewardId.Length; i++)
        {
            if (i == index)
            {
                cards[i].Find("grade").GetComponent<Text>().text = "S级装备";
            }
            else
            {
                cards[i].Find("grade").GetComponent<Text>().text = "A级装备";
            }
        }
    }




    /// <summary>
    /// Runs with all cards stacked at the centre. The last card slides right and becomes the first
    /// sibling, so it draws behind the rest, while the others slide left. All of them are back at x
    /// 0 within 0.4 s.
    /// </summary>
    void Shuffle()
    {
        for (int i = 0; i < cards.Length; i++)
        {
            int cardIndex = i;
            if (i == cards.Length - 1)
            {
                cards[i].DOLocalMoveX(150, 0.2f, false).OnComplete(() =>
                {
                    cards[cardIndex].SetAsFirstSibling();
                    cards[cardIndex].DOLocalMoveX(0, 0.2f, false);
                });

            }
            else
            {
                cards[i].DOLocalMoveX(-150, 0.2f, false).OnComplete(() =>
                {
                    cards[cardIndex].DOLocalMoveX(0, 0.2f, false);
                });
            }

        }
    }

    /// <summary>
    /// Flips in two halves: it turns to 90 degrees, where the card is edge-on, swaps the back face,
    /// then finishes at 180 degrees (back showing) or 0 degrees (front showing).
    /// </summary>
    void ChangeCard(Transform tf, bool open)
    {
        if (open)
        {
            tf.DOLocalRotate(new Vector3(0, 90, 0), 0.25f, RotateMode.Fast).SetEase(Ease.InSine).OnComplete(() =>
            {

                tf.Find("back").gameObject.SetActive(true);
                tf.Find("back").gameObject.SetActive(true);
                tf.DOLocalRotate(new Vector3(0, 180, 0), 0.25f, RotateMode.Fast).SetEase(Ease.OutSine);
            });
        }
        else
        {
            tf.DOLocalRotate(new Vector3(0, 90, 0), 0.25f, RotateMode.Fast).SetEase(Ease.InSine).OnComplete(() =>
            {
                tf.Find("back").gameObject.SetActive(false);

                tf.DOLocalRotate(new Vector3(0, 0, 0), 0.25f, RotateMode.Fast).SetEase(Ease.OutSine);
            });
        }

    }

    void MoveCard(Transform tf, Vector3 toPos, Vector3 fromPos)
    {
        tf.DOLocalMove(toPos, 0.6f, false);
        int Num = 0;
        // Tilts the card toward its travel: +30 degrees around z when moving right, -30 when
        // moving left, and 0 when x is unchanged. The relative turn plays forward and back for 0.3
        // s each, so the card ends level as the 0.6 s move finishes.
        if (toPos.x > fromPos.x)
        {
            Num = 30;
        }
        else if (toPos.x < fromPos.x)
        {
            Num = -30;
        }
        tf.DOLocalRotate(new Vector3(0, 0, Num), 0.3f, RotateMode.LocalAxisAdd).SetEase(Ease.Flash).SetLoops(2, LoopType.Yoyo);
    }
    void GetReward(int num)
    {
        // Stored before the request because the reply handler and ToSucceed both read it.
        clickNum = num;
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm wf = new WWWForm();

        hu.resultHandler += hu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.getKaPaiZhuangBei, wf, false);
    }

    void hu_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        // Every failure clears the mask so another card can be clicked.
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            mask.SetActive(false);
            return;
        }
        if (jd == null)
        {
            Debug.Log("json空的");
            mask.SetActive(false);
            return;
        }

        if (jd["state"].ToString() == "0")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            mask.SetActive(false);
            return;
        }


        StartCoroutine(ToSucceed());
        JHDataTools.addUserWuPin(jd["wpData"]);

        hideButton = true;
    }

    IEnumerator ToSucceed()
    {
        mask.SetActive(true);
        clickText.gameObject.SetActive(false);
        clickText.DOKill(false);
        // Sets the winning icon and redeals the rest before any card turns face-up.
        ResultIcon();
        yield return new WaitForSeconds(0.2f);
        AppGlobal.UM.playAudio(resultAudio, false);
        blackMask.DOFade(0.5f, 0.2f);
        // Moving the card under the dimming image makes it draw above the dim layer.
        cards[clickNum].SetParent(blackMask.transform);
        GameObject clickEffectGo = Instantiate(clickEffect, cards[clickNum].transform) as GameObject;
        clickEffectGo.transform.localPosition = new Vector3(0, 25, 0);
        ChangeCard(cards[clickNum], false);
        cards[clickNum].DOScale(new Vector3(1.1f, 1.1f, 1f), 0.5f).OnComplete(() =>
        {
            GameObject lineEffectGo = Instantiate(LineEffect, cards[clickNum].transform) as GameObject;
            lineEffectGo.transform.localPosition = Vector3.zero;
        });
        cards[clickNum].DOLocalMoveY(cards[clickNum].localPosition.y + 5f, 1.2f, false).SetEase(Ease.InOutSine).SetDelay(0.5f).SetLoops(-1, LoopType.Yoyo);

        yield return new WaitForSeconds(1.2f);
        // The other cards are revealed only after the winner has been shown for 1.2 s.
        for (int i = 0; i < cards.Length; i++)
        {
            if (i == clickNum)
                continue;
            ChangeCard(cards[i], false);
        }
        clickText.text = "恭喜你获得了S级装备【霜剑】！！";
        clickText.gameObject.SetActive(true);
        clickText.color = new Color(255f / 255f, 231f / 255f, 186f / 255f, 1f);
        clickText.DOFade(0.4f, 0.4f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
        yield return new WaitForSeconds(0.5f);
        blackMask.DOFade(0f, 0.2f);
        yield return new WaitForSeconds(0.2f);
        mask.SetActive(false);
    }

    private void ResultIcon()
    {
        // Shows "54" on the clicked card whatever the server sent, then refills the pool with
        // every id except the last and redeals.
        cards[clickNum].Find("icon").GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon("54");
        for (int i = 0; i < rewardId.Length - 1; i++)
        {
            rewardIdList.Add(rewardId[i]);
        }
        randomCard(clickNum);
    }

    public void Close()
    {
        // The panel is destroyed first; then, if a reward was received, the entry button is looked
        // up by its scene path and hidden.
        AppGlobal.UM.destroyGm(this.gameObject);
        if (hideButton)
        {
            GameObject.Find("Window/ScenceWinowMain/cardLiBao").gameObject.SetActive(false);
        }
    }

    public void ClosePanel()
    {
        Close();
    }
}
