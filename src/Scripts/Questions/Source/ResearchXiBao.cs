/*
 * Runs a once-a-day research minigame. On enable it posts type "0" to ask whether research is
 * still open. Either way it starts idle tweens on the cells, and a non-"1" reply marks the day as
 * done so clicks are ignored. Picking a cell sends a star effect into one of three beakers chosen
 * at random. The beakers are then shuffled by pairwise swaps until the player clicks one. A wrong
 * pick reshuffles; the right one posts type "1" with the cell index and plays the reward
 * animation. The flags hasSetXiBao, havenResearch and finsishConfuse gate each step, and mask is
 * shown during animations.
 */
using DG.Tweening;
using LitJson;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ResearchXiBao : MonoBehaviour
{
    public GameObject mask;
    public GameObject starEffect;
    public Transform xibaoParent;
    private Transform[] xibaoBts;
    public GameObject clickXiBaoEffect;
    public Transform[] beakers;
    public Transform selectPos;
    public Text beakerTip;
    private bool havenResearch;
    private Image propImage;
    public AudioClip audioXiBaoMove;
    public AudioClip audioMonShow;
    private bool isNewPlayer;
    private bool hasSetXiBao;
    public Button closeBtn;
    /// <summary>
    /// Zero-based child index of the chosen cell; its icon id is this value plus one.
    /// </summary>
    private int correctXiBao;
    /// <summary>
    /// Index into beakers of the beaker holding the cell; always 0–2.
    /// </summary>
    private int correctBeaker;
    private bool finsishConfuse;
    private string propName;
    private string wpNumTxt;
    private Image shady;
    /// <summary>
    /// Slot table: posFixs[i] is the beaker currently standing at slot i, kept in step with every
    /// swap in moveBeakers.
    /// </summary>
    private Transform[] posFixs = new Transform[3];

    private void Awake()
    {
        shady = transform.Find("bg/shady").GetComponent<Image>();
        xibaoBts = new Transform[xibaoParent.childCount];
        beakerTip.DOFade(0.4f, 0.6f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        propImage = transform.Find("bg/PropPanel/PropImage").GetComponent<Image>();
        for (int i = 0; i < xibaoParent.childCount; i++)
        {
            xibaoBts[i] = xibaoParent.GetChild(i);
            // Cell icons use ids 1..N in child order, matching correctXiBao + 1 used later.
            xibaoBts[i].GetComponent<Image>().overrideSprite = JhUtils.getWuPiIcon((i + 1).ToString(), false);
        }

        for (int i = 0; i < beakers.Length; i++)
        {
            // Copies i so each listener captures its own index rather than the final loop value.
            int k = i;
            beakers[i].GetComponent<Button>().onClick.AddListener(() => ClickBeaker(k));
        }
        ChangeRightAnim(false);
        ChangeShady();
    }

    private void OnEnable()
    {
        AppGlobal.UM.playBtClickAudio("click");
        InquireInfo();
    }

    private void InquireInfo()
    {
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm wwwF = new WWWForm();
        wwwF.AddField("type", JHCodeUtil.Encrypt("0", AppGlobal.MMKey));
        hu.resultHandler += hu_resultInquireInfo;
        hu.post(AppGlobal.SERVER_IP + ServerAction.everyDayResearch, wwwF, false);
    }

    private void hu_resultInquireInfo(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
        if (www.error != null)
        {
            AppGlobal.UM.messageRect.showMessage("服务器连接失败,请检查网络");
            // The panel is destroyed when the status query fails or returns nothing.
            Destroy(gameObject);
            return;
        }

        if (jd == null)
        {
            Debug.Log("json空的");
            Destroy(gameObject);
            return;
        }

        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            // A non-"1" status blocks every cell and beaker click; moveXiBao still runs so the
            // idle animation plays.
            havenResearch = true;
            beakerTip.text = "你今天已经研究过了，明天再来吧";
            beakerTip.gameObject.SetActive(true);
            if (AppGlobal.UM.newPlayerGuide.isFirstToYanJiu)
            {
                AppGlobal.UM.newPlayerGuide.addEvent2(transform.Find("bg/close").GetComponent<Button>(), AppGlobal.UM.newPlayerGuide.OverYanJiu, 0.13f);
                isNewPlayer = true;
            }
        }
        moveXiBao();
    }

    private void moveXiBao() //设置缓动
    {
        AppGlobal.UM.playAudio(audioXiBaoMove, false);

        mask.SetActive(true);

        for (int i = 0; i < xibaoBts.Length; i++)
        {
            int k = i;
            xibaoBts[k].DOScale(1 + Random.Range(0.01f, 0.05f), Random.Range(0.9f, 1.2f)).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
            if (k == xibaoBts.Length - 1)
            {
                mask.SetActive(false);
                if (!havenResearch)
                {
                    beakerTip.gameObject.SetActive(true);
                    beakerTip.text = "请选择今天要进行研究的细胞";
                    if (AppGlobal.UM.newPlayerGuide.isFirstToYanJiu)
                    {
                        AppGlobal.UM.newPlayerGuide.InYanJiu1();
                        isNewPlayer = true;
                    }
                }
            }
            xibaoBts[k].GetComponent<Button>().onClick.AddListener(() => ClickXiBao(k));
        }
    }

    private void ClickXiBao(int num)//点击细胞
    {
        // hasSetXiBao is never reset, so only the first cell click per panel instance is accepted.
        if (!hasSetXiBao && !havenResearch)
        {
            Instantiate(clickXiBaoEffect, xibaoBts[num]);
            closeBtn.interactable = false;
            StartCoroutine(moveStar(num));
            correctXiBao = num;
            hasSetXiBao = true;
            beakerTip.gameObject.SetActive(false);
        }
    }

    private IEnumerator moveStar(int num)
    {
        CloseLeftAnim();
        ChangeRightAnim(true);
        mask.SetActive(true);
        yield return null;
        // The integer overload excludes the upper bound, giving 0, 1 or 2; this assumes exactly
        // three beakers.
        int randomNum = Random.Range(0, 3);
        correctBeaker = randomNum;
        GameObject starEffectGo = Instantiate(starEffect, transform.Find("bg/CarGrid"));
        starEffectGo.transform.position = xibaoBts[num].position;
        xibaoBts[correctXiBao].GetComponent<Image>().DOFade(0, 0.6f);
        xibaoBts[correctXiBao].GetChild(0).GetComponent<ParticleSystem>().Stop();
        yield return new WaitForSeconds(1);
        starEffectGo.transform.DOMove(beakers[randomNum].Find("pos").position, 0.5f).SetEase(Ease.Linear);
        yield return new WaitForSeconds(0.5f);
        starEffectGo.GetComponent<ParticleSystem>().Stop();
        StartCoroutine(moveBeakers(false));
    }

    private IEnumerator moveBeakers(bool isAgain)
    {
        mask.SetActive(true);
        for (int i = 0; i < beakers.Length; i++)
        {
            // Restores sibling order by array index before any swap changes it.
            beakers[i].SetSiblingIndex(i);
            // The first run maps slots to beakers by index. A reshuffle keeps the current mapping
            // because the beakers stand where the last shuffle left them.
            if (!isAgain) posFixs[i] = beakers[i];
        }

        beakers[correctBeaker].Find("effect").GetComponent<ParticleSystem>().Play();
        Image xiBaoImage = beakers[correctBeaker].Find("xiBao").GetComponent<Image>();
        if (!isAgain)
            xiBaoImage.overrideSprite = JhUtils.getWuPiIcon((correctXiBao + 1).ToString(), false);
        xiBaoImage.DOFade(0.7f, 0.3f);
        Shake(beakers[correctBeaker]);
        yield return new WaitForSeconds(2);
        xiBaoImage.DOFade(0, 0.3f);
        beakers[correctBeaker].Find("effect").GetComponent<ParticleSystem>().Stop();
        yield return new WaitForSeconds(0.3f);
        beakerTip.gameObject.SetActive(false);
        // Seven swaps at 0.27 s plus a 0.05 s pause each take about 2.24 s.
        int time = 7;
        List<int> randomRecord = new List<int>();
        while (time > 0)
        {
            int moveType = Random.Range(0, 3);
            randomRecord.Add(moveType);
            // Moves are read from randomRecord[0], which lags behind the newest roll. Once three
            // rolls are held, a second roll equal to the first is rerolled to one of the other two
            // values, and then the oldest is dropped.
            if (randomRecord.Count > 2)
            {
                if (randomRecord[0] == randomRecord[1])
                {
                    List<int> randomRecords = new List<int>();
                    randomRecords.Add(0);
                    randomRecords.Add(1);
                    randomRecords.Add(2);
                    randomRecords.Remove(randomRecord[1]);
                    randomRecord[1] = randomRecords[Random.Range(0, randomRecords.Count)];
                }
                randomRecord.RemoveAt(0);
            }

            // Type 0 swaps slots 0 and 1, type 1 swaps slots 1 and 2, and type 2 swaps slots 2 and
            // 0.
            if (randomRecord[0] == 0)
            {
                Vector3 tarPos0 = posFixs[1].localPosition;
                Vector3 tarPos1 = posFixs[0].localPosition;
                posFixs[0].DOLocalMove(tarPos0, 0.27f);
                posFixs[1].DOLocalMove(tarPos1, 0.27f);
                // The moving beaker becomes the first sibling so it draws behind the others during
                // the swap.
                posFixs[1].SetAsFirstSibling();
                yield return new WaitForSeconds(0.27f);
                // The array entries are exchanged after the tween so posFixs still matches the
                // on-screen slots.
                Transform relay = posFixs[0];
                posFixs[0] = posFixs[1];
                posFixs[1] = relay;
            }

            else if (randomRecord[0] == 1)
            {
                Vector3 tarPos1 = posFixs[2].localPosition;
                Vector3 tarPos2 = posFixs[1].localPosition;
                posFixs[1].DOLocalMove(tarPos1, 0.27f);
                posFixs[2].DOLocalMove(tarPos2, 0.27f);
                posFixs[1].SetAsFirstSibling();
                yield return new WaitForSeconds(0.27f);
                Transform relay = posFixs[2];
                posFixs[2] = posFixs[1];
                posFixs[1] = relay;
            }

            else if (randomRecord[0] == 2)
            {
                Vector3 tarPos2 = posFixs[0].localPosition;
                Vector3 tarPos0 = posFixs[2].localPosition;
                posFixs[2].DOLocalMove(tarPos2, 0.27f);
                posFixs[0].DOLocalMove(tarPos0, 0.27f);
                posFixs[2].SetAsFirstSibling();
                yield return new WaitForSeconds(0.27f);
                Transform relay = posFixs[0];
                posFixs[0] = posFixs[2];
                posFixs[2] = relay;
            }
            yield return new WaitForSeconds(0.05f);
            time--;
        }
        // This flag is what lets ClickBeaker accept a pick.
        finsishConfuse = true;
        mask.SetActive(false);
        beakerTip.gameObject.SetActive(true);
        beakerTip.text = "请点击装有细胞的试验瓶进行研究";
        if (isNewPlayer)
            AppGlobal.UM.newPlayerGuide.addEvent(beakers[correctBeaker].GetComponent<Button>(), beakers[correctBeaker].GetChild(0).transform.position, NewPlayerClickYanJiu, 0.13f, string.Empty, null);
        closeBtn.interactable = true;
    }


    private void NewPlayerClickYanJiu()
    {
        AppGlobal.UM.newPlayerGuide.clearClick(NewPlayerClickYanJiu, true);
        ClickBeaker(correctBeaker);
    }

    private void ClickBeaker(int beakerNum)
    {
        // A pick counts only after a cell is chosen, before research is done, and once shuffling
        // has finished.
        if (!hasSetXiBao || havenResearch || !finsishConfuse)
            return;
        if (beakerNum == correctBeaker)
        {
            GetCorrectBeaker();
            mask.SetActive(true);
        }
        else
        {
            beakerTip.text = "选择错误，请重新选取试验瓶";
            // A wrong pick replays the reveal and shuffle from the current slots; the same beaker
            // still holds the cell.
            StartCoroutine(moveBeakers(true));
            finsishConfuse = true;
        }
    }

    private void Shake(Transform tf)
    {
        // Tilts to -15° in 0.1 s, swings to +15° and back over 0.4 s, then returns to 0° in 0.1 s,
        // about 0.6 s in all.
        tf.DOLocalRotate(new Vector3(0, 0, -15), 0.1f).OnComplete(() =>
        {
            tf.DOLocalRotate(new Vector3(0, 0, 15), 0.2f).SetEase(Ease.Linear).SetLoops(2, LoopType.Yoyo).OnComplete(() =>
            {
                tf.DOLocalRotate(Vector3.zero, 0.1f);
            });
        });
    }

    private void GetCorrectBeaker()
    {
        beakerTip.gameObject.SetActive(false);
        AppGlobal.UM.loding.showLoding();
        HttpUtil hu = new HttpUtil();
        WWWForm wwwF = new WWWForm();
        Debug.Log(correctXiBao.ToString());
        wwwF.AddField("type", JHCodeUtil.Encrypt("1", AppGlobal.MMKey));
        // The server receives the zero-based cell index, not the icon id.
        wwwF.AddField("xbId", JHCodeUtil.Encrypt((correctXiBao).ToString(), AppGlobal.MMKey));
        hu.resultHandler += hu_resultHandler;
        hu.post(AppGlobal.SERVER_IP + ServerAction.everyDayResearch, wwwF, false);
    }

    private void hu_resultHandler(WWW www, JsonData jd)
    {
        AppGlobal.UM.loding.closeLoding();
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

        if (jd["state"].ToString() != "1")
        {
            AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());
            // Failure paths only hide the mask; havenResearch stays false, so the player can click
            // the beaker again to retry.
            mask.SetActive(false);
            return;
        }
        AppGlobal.UM.messageRect.showMessage(jd["msg"].ToString());

        JHDataTools.addUserWuPin(jd["wpData"]);
        // Server-side values returned with the reward replace UserInfoJH.ShuLianDus.
        UserInfoJH.ShuLianDus = jd["shulianArr"];
        JsonData propInfo = jd["wpData"];
        string propNum = propInfo["wupinId"].ToString();
        propName = propInfo["name"].ToString();
        wpNumTxt = jd["ct"].ToString();
        propImage.overrideSprite = JhUtils.getWuPiIcon(propNum, false);
        // Set before the animation so no further beaker click is accepted.
        havenResearch = true;
        StartCoroutine(GetRewardAnim());
    }

    public void Test()
    {
        propName = string.Empty;
        // Plays the reward animation without a server call, showing the chosen cell's icon and an
        // empty item name.
        propImage.overrideSprite = JhUtils.getWuPiIcon((correctXiBao + 1).ToString(), false);
        havenResearch = true;
        StartCoroutine(GetRewardAnim());
    }

    private IEnumerator GetRewardAnim()
    {
        mask.SetActive(true);
        AppGlobal.UM.playAudio(audioMonShow, false);
        yield return null;
        for (int i = 0; i < beakers.Length; i++)
        {
            int k = i;
            // The other beakers fade out and are then disabled; the chosen one rises to 130 units
            // above selectPos.
            if (i != correctBeaker)
            {
                beakers[i].GetComponent<Image>().DOFade(0, 0.2f).OnComplete(() =>
                {
                    beakers[k].gameObject.SetActive(false);
                });
            }
            else
            {
                beakers[i].DOLocalMove(selectPos.localPosition + new Vector3(0, 130, 0), 0.2f);
            }
        }
        // 0.21 s lets the 0.2 s fades and moves finish before the shake starts.
        yield return new WaitForSeconds(0.21f);
        Shake(beakers[correctBeaker]);
        beakers[correctBeaker].Find("xiBao").GetComponent<Image>().DOFade(0.7f, 0.2f);
        beakers[correctBeaker].Find("effect").GetComponent<ParticleSystem>().Play();
        yield return new WaitForSeconds(1.1f);
        propImage.gameObject.SetActive(true);
        // The reward icon bobs 10 units up and down for as long as the panel exists.
        propImage.rectTransform.DOLocalMoveY(propImage.rectTransform.localPosition.y + 10, 0.9f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
        beakerTip.gameObject.SetActive(true); ;
        // Uses propName and wpNumTxt stored by hu_resultHandler, e.g. name and count "×2".
        beakerTip.text = "恭喜你研究出了【" + propName + "】×" + wpNumTxt;
        beakers[correctBeaker].gameObject.SetActive(false);
        mask.SetActive(false);
        if (isNewPlayer)
            AppGlobal.UM.newPlayerGuide.addEvent2(transform.Find("bg/close").GetComponent<Button>(), AppGlobal.UM.newPlayerGuide.OverYanJiu, 0.13f);
    }

    public void Close()
    {
        if (isNewPlayer)
            isNewPlayer = false;
        AppGlobal.UM.destroyGm(gameObject);
    }

    public void CloseLeftAnim()
    {
        for (int i = 0; i < xibaoBts.Length; i++)
        {
            xibaoBts[i].Find("effect").GetComponent<ParticleSystem>().Stop();
        }
        // Stops the cell effects and the bg/zhen effect once a cell has been picked.
        transform.Find("bg/zhen").GetComponent<ParticleSystem>().Stop();
    }

    public void ChangeRightAnim(bool isOpen)
    {
        transform.Find("qipao").gameObject.SetActive(isOpen);
    }

    private void ChangeShady()
    {
        float scaleNum = Random.Range(2.5f, 2.8f);
        // Each OnComplete starts a new tween with a fresh target of 2.5–2.8 and a fresh duration
        // of 0.5–0.9 s, so the pulsing never ends while the panel exists.
        shady.transform.DOScale(scaleNum, Random.Range(0.5f, 0.9f)).SetEase(Ease.Linear).OnComplete(() =>
        {
            ChangeShady();
        });
    }
}
