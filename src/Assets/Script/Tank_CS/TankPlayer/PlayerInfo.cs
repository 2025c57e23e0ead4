/*
 * Holds the player's health and item counts and mirrors them in the UI. Health and counts are kept
 * as strings converted through TankGameCtrl.getfloat and GetString, and the integer properties
 * wrap them, so PlayerAttack and Prop work with plain numbers. Setters clamp health to initialHp,
 * cap the three shot counts at 10 and show or hide each shot's button. Stone and leaf changes are
 * passed on to TankGameCtrl. hurt lowers health and reports death to TankGameCtrl, and
 * RefreshPlayer resets the player.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;

public class PlayerInfo : MonoBehaviour
{
    public static PlayerInfo instance;
    public bool isAlive;
    private Image img;
    private Scrollbar hpBar;
    public string initialHp = "10|";
    private string hp = "10|";
    /// <summary>
    /// Any value at or above initialHp is replaced by initialHp, then the bar size becomes their
    /// ratio. With initialHp "10|", setting 12 keeps 10 and a full bar, while setting 7 gives a bar
    /// of 0.7.
    /// </summary>
    public string Hp
    {
        set
        {
            hp = value;
            Debug.Log("血量改变" + hp);
            if (TankGameCtrl.instance.getfloat(hp) >= TankGameCtrl.instance.getfloat(initialHp))
            {
                hp = initialHp;
            }
            hpBar.size = TankGameCtrl.instance.getfloat(hp) / TankGameCtrl.instance.getfloat(initialHp);
        }

        get
        {
            return hp;
        }
    }

    public string stoneNum;
    public string leafNum;
    public BulletType bType;
    public float FireLevel = 1f;

    private string multipleNum = "0|";
    /// <summary>
    /// Capped at 10; a positive count shows the button and its number, and zero or less hides the
    /// button.
    /// </summary>
    public int MultipleNum
    {
        get
        {
            return (int)TankGameCtrl.instance.getfloat(multipleNum);
        }
        set
        {
            multipleNum = TankGameCtrl.instance.GetString(value);
            if (TankGameCtrl.instance.getfloat(multipleNum) >= 10)
            {
                multipleNum = "10|";
            }

            if (TankGameCtrl.instance.getfloat(multipleNum) > 0)
            {
                multipleBt.SetActive(true);
                multipleNumText.text = TankGameCtrl.instance.getfloat(multipleNum).ToString();
            }
            else
            {
                multipleBt.SetActive(false);
            }
        }
    }
    private string penetrateNum = "0|";
    public int PenetrateNum
    {
        get
        {
            return (int)TankGameCtrl.instance.getfloat(penetrateNum);
        }
        set
        {
            penetrateNum = TankGameCtrl.instance.GetString(value);
            if (TankGameCtrl.instance.getfloat(penetrateNum) >= 10)
            {
                penetrateNum = "10|";
            }

            if (TankGameCtrl.instance.getfloat(penetrateNum) > 0)
            {
                penetrateBt.SetActive(true);
                penetrateNumText.text = TankGameCtrl.instance.getfloat(penetrateNum).ToString();
            }
            else
            {
                penetrateBt.SetActive(false);
            }
        }
    }
    public string shotNum = "0|";
    public int ShotNum
    {
        get
        {
            return (int)TankGameCtrl.instance.getfloat(shotNum);
        }
        set
        {
            shotNum = TankGameCtrl.instance.GetString(value);
            if (TankGameCtrl.instance.getfloat(shotNum) >= 10)
            {
                shotNum = "10|";
            }

            if (TankGameCtrl.instance.getfloat(shotNum) > 0)
            {
                shotBt.SetActive(true);
                ShotNumText.text = TankGameCtrl.instance.getfloat(shotNum).ToString();

            }
            else
            {
                shotBt.SetActive(false);
            }

        }
    }

    public int StoneNum
    {
        get
        {
            return (int)TankGameCtrl.instance.getfloat(stoneNum);
        }
        set
        {
            stoneNum = TankGameCtrl.instance.GetString(value);
            // Each change is passed straight on to TankGameCtrl with the new count.
            TankGameCtrl.instance.GetStonePropNum((int)TankGameCtrl.instance.getfloat(stoneNum));
        }
    }
    public int LeafNum
    {
        get
        {
            return (int)TankGameCtrl.instance.getfloat(leafNum);
        }
        set
        {
            leafNum = TankGameCtrl.instance.GetString(value);
            TankGameCtrl.instance.GetLeafPropNum((int)TankGameCtrl.instance.getfloat(leafNum));

        }
    }

    private Transform attackPanel;
    private GameObject penetrateBt;
    private Text penetrateNumText;
    private GameObject multipleBt;
    private Text multipleNumText;
    private GameObject shotBt;
    private Text ShotNumText;

    Color original;

    private void Awake()
    {
        instance = this;

        // Runs in Awake so the fields the setters use are assigned early; it needs
        // TankGameCtrl.instance already set.
        Initialize();
    }

    void Initialize()
    {
        //声明Img.
        img = transform.Find("PlayerImage").GetComponent<Image>();
        //设置img的颜色为原始颜色.
        original = img.color;
        hpBar = transform.Find("PlayerImage/Slider").GetComponent<Scrollbar>();
        // Assigned to the field directly, bypassing the Hp setter's clamp and bar update.
        hp = initialHp;
        LeafNum = 2;
        StoneNum = 2;
        hpBar.value = 0.5f;

        // These buttons must be found before PenetrateNum, ShotNum or MultipleNum is first set,
        // since those setters use them.
        attackPanel = TankGameCtrl.instance.UILayer.transform.Find("AttackButton");
        penetrateBt = attackPanel.transform.Find("PenetrateShoot").gameObject;
        penetrateNumText = penetrateBt.transform.Find("Text").GetComponent<Text>();
        shotBt = attackPanel.transform.Find("ShotShoot").gameObject;
        ShotNumText = shotBt.transform.Find("Text").GetComponent<Text>();
        multipleBt = attackPanel.transform.Find("multiple").gameObject;
        multipleNumText = multipleBt.transform.Find("Text").GetComponent<Text>();
    }

    void Start()
    {
        // Halves the sprite's native size, makes the root RectTransform match it, and sizes the
        // collider to 80% of its width and 90% of its height.
        img.SetNativeSize();
        img.rectTransform.sizeDelta = new Vector2(img.rectTransform.sizeDelta.x * 0.5f, img.rectTransform.sizeDelta.y * 0.5f);
        gameObject.GetComponent<RectTransform>().sizeDelta = img.rectTransform.sizeDelta;
        gameObject.GetComponent<BoxCollider2D>().size = new Vector2(img.rectTransform.sizeDelta.x * 0.8f, img.rectTransform.sizeDelta.y * 0.9f);

        // Endless yoyo bob of the image toward local (0, 3.5, 0) over 1 s.
        DOTween.To(() => img.gameObject.transform.localPosition, (x) => img.gameObject.transform.localPosition = x, new Vector3(0, 3.5f, 0), 1f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
    }

    public void hurt(float attack)
    {
        // Health drops by the raw attack value, and the Hp setter updates the bar.
        Hp = TankGameCtrl.instance.GetString(TankGameCtrl.instance.getfloat(Hp) - attack);
        StopCoroutine("goRed");
        // At zero or below, health is pinned to "0|" and TankGameCtrl handles the death. The hit
        // effect below still shows on the killing blow.
        if (TankGameCtrl.instance.getfloat(Hp) <= 0)
        {
            Hp = "0|";
            isAlive = false;
            TankGameCtrl.instance.PlayerDeath();
            TankGameCtrl.instance.playAudio(TankGameCtrl.instance.audioPlayerDeath,true);

        }
        transform.Find("Hit").gameObject.SetActive(true);
        // Each hit schedules its own hide after 1.2 s, so the earliest pending call hides the
        // effect even if newer hits followed.
        Invoke("CloseHitEffect", 1.2f);
    }
    void CloseHitEffect()
    {
        transform.Find("Hit").gameObject.SetActive(false);
    }
    IEnumerator goRed()
    {
        img.DOColor(Color.red, 0.25f);
        yield return new WaitForSeconds(0.5f);
        img.color = original;
    }

    /// <summary>
    /// Increments go through the setters, so the cap of 10 and button visibility both apply.
    /// </summary>
    public void GetPenetrateBullet()
    {
        PenetrateNum++;
    }
    public void GetShotBullet()
    {
        ShotNum++;
    }
    public void GetMultipleBullet()
    {
        MultipleNum++;
    }
    public void RefreshPlayer()
    {
        // Resets health, hides the player, restores normal speed and moves it to local (100, -390,
        // 0), leaving isAlive false.
        Hp = initialHp;
        gameObject.SetActive(false);
        PlayerMove.instance.ReductionSpeed();
        transform.localPosition = new Vector3(100, -390, 0);
        isAlive = false;
    }
}
