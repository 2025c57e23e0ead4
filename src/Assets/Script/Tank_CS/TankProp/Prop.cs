/*
 * Runs a pickup that drifts downward, bobs and flickers, and applies its effect when the player
 * touches it. pType picks the effect, which is sent to PlayerInfo, PlayerMove or TankGameCtrl.
 * Drift, draw order and destruction all act on the parent object, while the bob tween moves this
 * object inside it.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class Prop : MonoBehaviour
{
    public PropType pType;
    private GameObject parent;
    public int imageId;
    public ImageType imageType = ImageType.New;

    private void Start()
    {
        parent = transform.parent.gameObject;
        // 沿Y轴上下浮动
        Tween tw2 = DOTween.To(() => transform.localPosition, (r) => { transform.localPosition = r; }, new Vector3(transform.localPosition.x, transform.localPosition.y + 8, 0f), 1);
        tw2.SetEase(Ease.InOutSine);
        // Keeps the tween after it completes, so the endless loop is not discarded.
        tw2.SetAutoKill(false);
        tw2.SetLoops(-1, LoopType.Yoyo);
        tw2.PlayForward();

        //明暗闪烁
        Image imge = GetComponent<Image>();
        // After a 4 s delay the image fades between its colour and dark grey every 0.3 s, forever.
        imge.DOColor(new Color(0.4f, 0.4f, 0.4f, 1), 0.3f).SetLoops(-1, LoopType.Yoyo).SetDelay(4f);
    }

    private void OnTriggerEnter2D(Collider2D collider2D)
    {
        if (collider2D.tag == TankConstDefine.playerTag)
        {
            switch (pType)
            {
                case PropType.PenetrateBullet:
                    PlayerInfo.instance.GetPenetrateBullet();
                    break;
                case PropType.ShotBullet:
                    PlayerInfo.instance.GetShotBullet();
                    break;
                case PropType.MultipleBullet:
                    PlayerInfo.instance.GetMultipleBullet();
                    break;
                case PropType.StoneProp:
                    PlayerInfo.instance.StoneNum++;
                    break;
                case PropType.LeafProp:
                    PlayerInfo.instance.LeafNum++;
                    break;
                case PropType.HpProp:
                    // Adds 5 health; the Hp setter caps the result at initialHp.
                    PlayerInfo.instance.Hp = TankGameCtrl.instance.GetString(TankGameCtrl.instance.getfloat(PlayerInfo.instance.Hp) + 5);
                    TankGameCtrl.instance.ToShowWarning("<color=blue>守护者血量恢复！</color>", 1f);
                    break;
                case PropType.SpeedProp:
                    PlayerMove.instance.PropAddSpeed();
                    break;
                case PropType.BaseHpProp:
                    TankGameCtrl.instance.BaseHpAdd(5);
                    break;
            }

            Destroy(parent);//这里要用父物体，因为自身转了,父物体没转
            // Destroy takes effect at the end of the frame, so this line still runs and the sound
            // plays.
            TankGameCtrl.instance.playAudio(TankGameCtrl.instance.audioProp, false);
        }
    }

    void OnTriggerStay2D(Collider2D collider)
    {
        if (collider.tag == TankConstDefine.enemyTag || collider.tag == TankConstDefine.baseTag)
        {
            // Compares against a point 10 units above the parent, with a ±2 dead zone. The parent
            // then draws after enemies or bases above it and before those below.
            if (collider.transform.localPosition.y - (transform.parent.localPosition.y + 10) > 2)
            {
                transform.parent.SetSiblingIndex(collider.transform.GetSiblingIndex() + 1);
            }
            else if (collider.transform.localPosition.y - (transform.parent.localPosition.y + 10) < -2)
            {
                transform.parent.SetSiblingIndex(collider.transform.GetSiblingIndex() - 1);
            }
        }
    }

    void Update()
    {
        // Drifts the parent down at 1 unit per second and removes it once its local y is below
        // -870.
        parent.transform.Translate(Vector2.down * Time.deltaTime);
        if (parent.transform.localPosition.y < -870)
        {
            Destroy(parent);
        }
    }


}
