/*
 * Plays a one-shot evolution animation over a dimmed backdrop. AnimBegin sets the monster, item
 * and optional skill images, then DOTween completion callbacks chain the stone drop, a burst, four
 * fragments flying out and back into the monster, and finally the reveal of the close button, tips
 * text and new skill icon. Awake must run before AnimBegin because AnimBegin relies on the child
 * references cached there. Pressing close destroys the whole object.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class evolution : MonoBehaviour {
    public Text resultTxt;
    Image blackView;
    Image evolutionStone;
    Image monImage;
    public Transform[] Fragments;//碎片对象
    GameObject burstEffect;
    GameObject monEffect;
    Button closeBt;
    Image newSkill;
    /// <summary>
    /// Set by AnimBegin when skillId is positive and read at the end of the chain to reveal the
    /// skill icon.
    /// </summary>
    bool haveNewSkill = false;
    Text tips;

    /// <summary>
    /// Looks up children by name, so the prefab needs children named BlackView, stone, monImage,
    /// burstEffect, MonEffect, Close, Skill and Text.
    /// </summary>
    void Awake() {
        blackView = transform.Find("BlackView").GetComponent<Image>();
        evolutionStone = transform.Find("stone").GetComponent<Image>();
        monImage = transform.Find("monImage").GetComponent<Image>();
        burstEffect = transform.Find("burstEffect").gameObject;
        monEffect = transform.Find("MonEffect").gameObject;
        closeBt = transform.Find("Close").GetComponent<Button>();
        newSkill = transform.Find("Skill").GetComponent<Image>();
        tips = transform.Find("Text").GetComponent<Text>();
        closeBt.onClick.AddListener(DestroyEvo);
    }

	void Start () {
        // Endless yoyo on Y scale toward 1.03, taking 0.85 s each way.
        monImage.transform.DOScaleY(1.03f, 0.85f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
    }

    /// <summary>
    /// 开始执行动画
    /// </summary>
    public void AnimBegin(string monId,string wpId,string skillId,string msg) {
        // skillId must parse as an integer; a value of 0 or less means no new skill.
        if(int.Parse(skillId) > 0) {
            haveNewSkill = true;
            newSkill.overrideSprite = JhUtils.getSkillIcon(skillId);
        }
        resultTxt.text = msg;
        blackView.DOFade(0.8f, 0.3f);//黑框动画
        monImage.overrideSprite = JhUtils.getMonseterModel(monId);
        monImage.SetNativeSize();
        monImage.DOFade(1.0f, 2f);
        monImage.transform.DOLocalMoveY(0f, 2f);//怪物动画
        evolutionStone.overrideSprite = JhUtils.getWuPiIcon(wpId,false);
        // The rest of the sequence runs in completion callbacks. After the 2 s drop the burst
        // appears and the stone fades out in 0.1 s, then it is hidden and the fragments start.
        evolutionStone.transform.DOLocalMoveY(-165, 2f).SetEase(Ease.OutBack).OnComplete(()=> {
            burstEffect.SetActive(true);
            evolutionStone.DOFade(0f, 0.1f).OnComplete(()=> {
                evolutionStone.gameObject.SetActive(false);
                MoveFragment();
            });
        });
    }

    /// <summary>
    /// All four fragments fly out together for 1 s. Only the last one's completion continues the
    /// chain, which holds because all four share the same duration and ease.
    /// </summary>
    void MoveFragment() {
        Fragments[0].gameObject.SetActive(true);
        Fragments[0].DOLocalMove(new Vector2(242f, 250f), 1f).SetEase(Ease.InSine).OnComplete(()=> {
        });
        Fragments[1].gameObject.SetActive(true);
        Fragments[1].DOLocalMove(new Vector3(-255f, 288f,0), 1f).SetEase(Ease.InSine).OnComplete(()=> {
        });
        Fragments[2].gameObject.SetActive(true);
        Fragments[2].DOLocalMove(new Vector3(-370f, -126f, 0), 1f).SetEase(Ease.InSine).OnComplete(()=> {
        });
        Fragments[3].gameObject.SetActive(true);
        Fragments[3].DOLocalMove(new Vector3(360f, -50, 0), 1f).SetEase(Ease.InSine).OnComplete(()=> {
            FragmentToMon();
        });
    }

    void FragmentToMon() {
        monEffect.SetActive(true);
        // Each fragment converges on (0, -50) and hides itself; the final stage hangs off fragment
        // 3's completion.
        Fragments[0].DOLocalMove(new Vector3(0, -50, 0), 1f).SetEase(Ease.InSine).OnComplete(() => {
            Fragments[0].gameObject.SetActive(false);
        });
        Fragments[1].DOLocalMove(new Vector3(0, -50, 0), 1f).SetEase(Ease.InSine).OnComplete(() => {
            Fragments[1].gameObject.SetActive(false);
        });
        Fragments[2].DOLocalMove(new Vector3(0, -50, 0), 1f).SetEase(Ease.InSine).OnComplete(() => {
            Fragments[2].gameObject.SetActive(false);
        });
        Fragments[3].DOLocalMove(new Vector3(0, -50, 0), 1f).SetEase(Ease.InSine).OnComplete(() => {
            Fragments[3].gameObject.SetActive(false);
            monImage.transform.DOLocalMoveY(0f, 1.1f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
            //执行成功
            float x = monImage.rectTransform.sizeDelta.x;
            float y = monImage.rectTransform.sizeDelta.y;
            monImage.rectTransform.sizeDelta = new Vector2(x * 1.5f,y* 1.5f);
            monImage.color = new Color(1f,1f,1f,0f);
            monImage.rectTransform.DOSizeDelta(new Vector2(x, y), 0.5f);
            monImage.DOFade(1f, 0.5f).OnComplete(() => {
                closeBt.gameObject.SetActive(true);
                if (haveNewSkill) {
                    newSkill.gameObject.SetActive(true);
                    // White minus one unit of alpha is fully transparent white, which is the
                    // starting point for the fade-in.
                    newSkill.color = Color.white - new Color(0f, 0f, 0f, 1f);
                    newSkill.DOFade(1f, 0.5f);
                }
            });
            tips.gameObject.SetActive(true);
            tips.color = Color.white - new Color(0f, 0f, 0f, 1f);
            tips.DOFade(1f, 1f);
            tips.transform.DOLocalMoveY(250, 2f).SetEase(Ease.InOutSine);
            tips.transform.DOScale(Vector2.one, 1f);
        });
    }

    /// <summary>
    /// Hooked to the Close button in Awake.
    /// </summary>
    public void DestroyEvo() {
        Destroy(this.gameObject);
    }
}
