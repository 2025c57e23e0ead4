/*
 * Plays a reveal animation for a newly hatched monster. Awake hides the message, model, chuangZao
 * and light children. initEggPanelAnim sets the text and sprite, and one second later eggAnimPlay
 * shows these children and chains the tweens. The close background can destroy the panel only
 * after the first fade ends.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PetEggControl : MonoBehaviour {

    Image mosModel;
    public AudioClip audioMonShow;

    void Awake() {
        transform.Find("Msg").gameObject.SetActive(false);
        mosModel = transform.Find("model").GetComponent<Image>();
        mosModel.gameObject.SetActive(false);
        transform.Find("chuangZao").gameObject.SetActive(false);
        gameObject.transform.Find("light").gameObject.SetActive(false);
    }

    public void initEggPanelAnim(string mosId, string name) {
        Sprite monSprite = JhUtils.getMonseterModel(mosId);
        transform.Find("Msg").GetComponent<Text>().text = "恭喜你成功孵化一只[<color=#D900D7FF>" + name + "</color>]";
        mosModel.overrideSprite = monSprite;
        mosModel.SetNativeSize();
        // Clears close listeners so the panel cannot be closed before eggAnimPlay's first fade
        // finishes; Invoke finds eggAnimPlay by name, so renaming it breaks the call.
        transform.Find("closeBG").GetComponent<Button>().onClick.RemoveAllListeners();
        Invoke("eggAnimPlay", 1);
    }

    void eggAnimPlay() {
        transform.Find("chuangZao").gameObject.SetActive(true);
        // The model starts at half scale and 10% alpha grey. It fades to white in 0.3s, grows to
        // full size in 0.4s, then pulses its Y scale between 1 and 1.025 every 1.3s forever.
        mosModel.rectTransform.localScale = new Vector3(0.5f, 0.5f, 1f);
        mosModel.color = new Color(0.5f, 0.5f, 0.5f, 0.1f);
        mosModel.gameObject.SetActive(true);
        transform.Find("light").gameObject.SetActive(true);
        AppGlobal.UM.playAudio(audioMonShow, false);
        transform.Find("Msg").gameObject.SetActive(true);
        mosModel.DOColor(Color.white, 0.3f).OnComplete(() => {
            mosModel.rectTransform.DOScale(Vector3.one, 0.4f).SetEase(Ease.InSine).OnComplete(() => {
                mosModel.rectTransform.DOScaleY(1.025f, 1.3f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
            });
            // DOKill stops the endless pulse tween before the object is destroyed.
            transform.Find("closeBG").GetComponent<Button>().onClick.AddListener(() => { mosModel.rectTransform.DOKill(); Destroy(gameObject); });
        });
    }
}
