/*
 * Drives the player's firing. Holding a charge fills a power bar over one second, and releasing it
 * fires a single bullet whose damage, penetration, speed and visual child depend on the charge.
 * Three UI buttons fire special shots counted in PlayerInfo: a seven-bullet spread, a penetrating
 * bullet, and a short-lived burst attached to the tank. All shots share the canShoot flag and a
 * cooldown of attackInterval / attackRate seconds counted in Update. isShooting is set from
 * outside through isShoot, and Update reads it each frame to either charge or release. Each shot
 * ends by calling Recoil on the tank's Rigidbody2D.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class PlayerAttack : MonoBehaviour
{
    private Rigidbody2D rB2D;
    /// <summary>
    /// Set in Awake; other scripts reach this component through it.
    /// </summary>
    public static PlayerAttack instance;

    private float timerCounter;
    private bool isShooting;
    private bool canShoot = true;
    /// <summary>
    /// Seconds of holding needed for full charge, since storagePrower = timerCounter / storageTime;
    /// with 1 s, a 0.7 s hold gives 0.7.
    /// </summary>
    private float storageTime = 1f;
    public int bulletSpeed = 5;
    public Transform shootPos;
    public GameObject bullet;
    public GameObject penetrateBullet;
    public GameObject multipleBullet;

    /// <summary>
    /// Base size of the recoil push; Recoil multiplies it by a per-shot ratio.
    /// </summary>
    public float RecoilTemp = 3f;

    private float coldTimer;
    /// <summary>
    /// Together with attackRate this sets the cooldown: 2.0 / 1.0 gives 2 seconds between shots.
    /// </summary>
    public float attackInterval = 2.0f;
    public float attackRate = 1.0f;
    private GameObject AttackPanel;
    private Button shotBulletBt;
    private Button penetrateBulletBt;
    private Button multipleBulletBt;

    private Scrollbar StorageProwerSlider;
    private Image storageHandleImage;
    private GameObject effectStorage1;
    private GameObject effectStorage2;
    private GameObject shootPosEffect;
    private Text storageText;
    /// <summary>
    /// Current charge ratio; it keeps rising past 1 while the hold continues, and shoot receives it
    /// unclamped.
    /// </summary>
    private float storagePrower;
    private bool isStorage1TextTime;
    private bool isStorage2TextTime;

    public bool isShoot
    {
        set
        {
            isShooting = value;
        }
        get
        {
            return isShooting;
        }
    }

    public AudioClip audioShoot;
    public AudioClip audioPenetrateBullet;
    private void Awake()
    {
        instance = this;

        #region 获取组件
        rB2D = GetComponent<Rigidbody2D>();
        #endregion

        // Needs TankGameCtrl.instance and its UILayer to exist before this Awake, and the child
        // names below to match the UI hierarchy; shootPos must already be assigned in the
        // inspector.
        AttackPanel = TankGameCtrl.instance.UILayer.Find("AttackButton").gameObject;
        shotBulletBt = AttackPanel.transform.Find("ShotShoot").GetComponent<Button>();
        penetrateBulletBt = AttackPanel.transform.Find("PenetrateShoot").GetComponent<Button>();
        multipleBulletBt = AttackPanel.transform.Find("multiple").GetComponent<Button>();
        StorageProwerSlider = AttackPanel.transform.Find("StorageLine").GetComponent<Scrollbar>();
        storageHandleImage = StorageProwerSlider.transform.Find("Fill Area/Fill").GetComponent<Image>();
        effectStorage1 = StorageProwerSlider.transform.Find("Effect1").gameObject;
        effectStorage2 = StorageProwerSlider.transform.Find("2Effect").gameObject;
        shootPosEffect = shootPos.Find("Fire").gameObject;
        storageText = StorageProwerSlider.transform.Find("TipsText").GetComponent<Text>();
    }

    void Start()
    {
        // Grey, half-transparent idle colour of the bar handle; the release path restores the same
        // value.
        storageHandleImage.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        shotBulletBt.onClick.AddListener(FireShotButtet);
        penetrateBulletBt.onClick.AddListener(FirePenetrateBullet);
        multipleBulletBt.onClick.AddListener(FireMultipleBullet);

    }

    void Update()
    {
        // While the game is stopped, neither charging nor the cooldown advances.
        if (TankGameCtrl.instance.gameStates == GameStates.Stop) return;

        #region 能量条蓄力
        if (isShooting)
        {
            timerCounter += Time.deltaTime;

            storagePrower = timerCounter / storageTime;
            StorageProwerSlider.size = storagePrower;
            // The handle brightens from grey toward white as charge grows; at 0.5 charge the
            // colour is halfway between them.
            if (storagePrower < 1)
            {
                shootPosEffect.SetActive(true);
                storageHandleImage.color = Color.Lerp(new Color(0.5f, 0.5f, 0.5f, 0.5f), new Color(1f, 1f, 1f, 1f), storagePrower);
            }
            // The flags make each tip appear once per hold instead of restarting its tween every
            // frame.
            if (storagePrower > 0.45f && storagePrower < 1)
            {
                effectStorage1.SetActive(true);
                if (!isStorage1TextTime)
                {
                    ShowStorage1Text();
                    isStorage1TextTime = true;
                }
            }
            if (storagePrower >= 1f)
            {
                effectStorage2.SetActive(true);
                storageHandleImage.color = new Color(1f, 1f, 1f, 1f);
                if (!isStorage2TextTime)
                {
                    ShowStorage2Text();
                    isStorage2TextTime = true;
                }
            }
        }
        else
        {
            // Release path: a positive charge means a hold has just ended. The bullet only fires
            // if the cooldown has finished, but the charge is cleared and the cooldown restarted
            // either way.
            if (storagePrower > 0)
            {
                storageHandleImage.color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
                if (canShoot)
                {
                    shoot(storagePrower);
                }
                storagePrower = 0;
                StorageProwerSlider.size = 0;
                // Setting canShoot false here starts the cooldown counted below.
                canShoot = false;

                timerCounter = 0f;
                effectStorage1.SetActive(false);
                effectStorage2.SetActive(false);
                shootPosEffect.SetActive(false);

                storageText.gameObject.SetActive(false);
                isStorage1TextTime = false;
                isStorage2TextTime = false;
            }
        }
        #endregion

        // Counts up until attackInterval / attackRate is reached, then reopens shooting and resets
        // the timer.
        if (!canShoot)
        {
            coldTimer += Time.deltaTime;
            if (coldTimer >= attackInterval / attackRate)
            {
                canShoot = true;
                coldTimer = 0;
            }
        }
    }

    private void ShowStorage1Text()
    {
        // Tip for the first tier; the text pops from 1.5 scale down to 1 and fades in over 0.3 s.
        storageText.text = "攻击X1.5\n穿透X2";
        storageText.gameObject.SetActive(true);
        storageText.rectTransform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        storageText.color = new Color(1f, 0.643137255f, 0f, 0f);
        storageText.DOColor(new Color(1f, 0.643137255f, 0f, 1f), 0.3f);
        storageText.rectTransform.DOScale(new Vector3(1f, 1f, 1f), 0.3f);
    }
    private void ShowStorage2Text()
    {
        storageText.text = "攻击X3\n穿透X3";
        storageText.gameObject.SetActive(true);
        storageText.rectTransform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        storageText.color = new Color(1f, 0f, 0f, 0f);
        storageText.DOColor(new Color(1f, 0f, 0f, 1f), 0.3f);
        storageText.rectTransform.DOScale(new Vector3(1f, 1f, 1f), 0.3f);
    }

    /// <summary>
    /// Spawns one bullet of PlayerInfo.bType under the map layer at shootPos, with the charge
    /// choosing the tier. Up to 0.5 keeps base level and enables child 0. Above 0.5 and below 1
    /// multiplies level by 1.5, sets penetration 2 and enables child 1. Above 1 multiplies level by
    /// 3, sets penetration 3 and enables child 2. Example: a 0.7 s hold fires at speed 5.7 with
    /// 1.5x level.
    /// </summary>
    public void shoot(float prower = 0f)
    {
        GameObject tempBullet;
        Bullet tempForScrip;

        tempBullet = GameObject.Instantiate(bullet);
        tempBullet.transform.SetParent(TankGameCtrl.instance.mapLayer, false);
        tempBullet.transform.position = shootPos.position;

        tempForScrip = tempBullet.GetComponent<Bullet>();
        tempForScrip.bulletType = PlayerInfo.instance.bType;
        tempForScrip.setFromWhich(true);
        // getBulletSpeed also stores bulletDir, which Recoil at the end of this method reads.
        tempForScrip.setSpeed(getBulletSpeed(prower));
        tempForScrip.level = PlayerInfo.instance.FireLevel;

        if (prower <= 0.5f)
        {
            tempForScrip.transform.GetChild(0).gameObject.SetActive(true);
        }
        if (prower > 0.5f && prower < 1)
        {
            tempForScrip.level *= 1.5f;
            tempForScrip.penetratePrower = 2f;
            tempForScrip.transform.GetChild(1).gameObject.SetActive(true);
        }
        if (prower > 1)
        {
            tempForScrip.level *= 3;
            tempForScrip.penetratePrower = 3f;
            tempForScrip.transform.GetChild(2).gameObject.SetActive(true);
        }
        TankGameCtrl.instance.playAudio(audioShoot, false);
        Recoil(0.1f);
    }

    public void FirePenetrateBullet()
    {
        // Guard shared by the three special fires. The remaining count is not checked here;
        // PlayerInfo hides this button once the count reaches zero.
        if (!canShoot || TankGameCtrl.instance.gameStates == GameStates.Stop || !PlayerInfo.instance.isAlive) return;

        GameObject tempBullet;
        Bullet tempForScrip;

        tempBullet = GameObject.Instantiate(penetrateBullet);
        tempBullet.transform.SetParent(TankGameCtrl.instance.mapLayer, false);
        tempBullet.transform.position = shootPos.position;

        tempForScrip = tempBullet.GetComponent<Bullet>();
        tempForScrip.bulletType = BulletType.Penetrate;
        tempForScrip.setFromWhich(true);
        tempForScrip.setSpeed(getBulletSpeed());
        tempForScrip.level = PlayerInfo.instance.FireLevel * 2;
        tempForScrip.penetratePrower = 15;

        PlayerInfo.instance.PenetrateNum--;

        TankGameCtrl.instance.playAudio(audioPenetrateBullet, false);
        Recoil(1.5f);

        // Clearing isShooting ends any charge in progress. Because canShoot is now false, the next
        // Update clears that charge without firing it.
        canShoot = false;
        isShooting = false;

    }

    public void FireShotButtet()
    {
        if (!canShoot || TankGameCtrl.instance.gameStates == GameStates.Stop || !PlayerInfo.instance.isAlive) return;

        TankGameCtrl.instance.playAudio(audioShoot, false);

        // Fires seven bullets for i = -3..3, spaced 0.6 apart sideways and lowered 0.4 per step
        // from the centre. For example, i = -3 sits 1.8 left of and 1.2 below shootPos, while i =
        // 0 sits on it.
        for (int i = -3; i < 4; i++)
        {
            GameObject tempBullet;
            Bullet tempForScrip;
            tempBullet = GameObject.Instantiate(bullet);
            tempBullet.transform.SetParent(TankGameCtrl.instance.mapLayer, false);
            tempBullet.transform.position = new Vector3(shootPos.position.x + i * 0.6f, shootPos.position.y - Mathf.Abs(i * 0.4f), shootPos.position.z);

            tempForScrip = tempBullet.GetComponent<Bullet>();
            tempForScrip.bulletType = BulletType.Shot;
            tempForScrip.setFromWhich(true);
            tempForScrip.level = PlayerInfo.instance.FireLevel;
            tempForScrip.setSpeed(getBulletSpeed());
            tempForScrip.transform.GetChild(1).gameObject.SetActive(true);

        }

        TankGameCtrl.instance.playAudio(audioShoot, false);

        PlayerInfo.instance.ShotNum--;

        Recoil(1.5f);

        canShoot = false;
        isShooting = false;

    }

    public void FireMultipleBullet()
    {
        if (!canShoot || TankGameCtrl.instance.gameStates == GameStates.Stop || !PlayerInfo.instance.isAlive) return;

        GameObject tempBullet;
        Bullet tempForScrip;
        tempBullet = GameObject.Instantiate(multipleBullet);
        // Parented to the tank itself at its origin with zero speed, so it moves with the tank
        // until it is destroyed 1.2 s later.
        tempBullet.transform.SetParent(transform, false);
        tempBullet.transform.localPosition = Vector3.zero;

        tempForScrip = tempBullet.GetComponent<Bullet>();
        tempForScrip.bulletType = BulletType.Multiple;
        tempForScrip.setFromWhich(true);
        tempForScrip.setSpeed(Vector2.zero);
        tempForScrip.level = PlayerInfo.instance.FireLevel * 3f;
        tempForScrip.penetratePrower = 50f;
        Destroy(tempBullet, 1.2f);
        PlayerInfo.instance.MultipleNum--;

        TankGameCtrl.instance.playAudio(audioPenetrateBullet, false);
        Recoil(1.5f);

        canShoot = false;
        isShooting = false;
    }

    private Vector2 bulletDir;
    private Vector3 playerOffset;
    private Vector3 oldTransform;
    private Vector3 nowTransform;
    /// <summary>
    /// Always aims straight up and returns (0, 1) * (bulletSpeed + charge), e.g. (0, 5) uncharged
    /// or (0, 6) at charge 1. It also stores the direction in bulletDir for Recoil.
    /// </summary>
    Vector2 getBulletSpeed(float prower = 0)
    {
        bulletDir = Vector3.up;
        return new Vector2(bulletDir.x , bulletDir.y) * (bulletSpeed+prower);
    }

    void Recoil(float tempRatio)
    {
        // Pushes the tank against bulletDir: with RecoilTemp 3 and ratio 0.1 the velocity changes
        // by (0, -0.3). Only getBulletSpeed sets bulletDir, so it stays zero until that has run
        // once.
        rB2D.velocity += bulletDir * RecoilTemp * -1f * tempRatio;
    }

    public void BeatBack(Vector3 vec, float prower)
    {
        // This local bulletDir hides the field. The push points from vec toward the tank, so vec
        // is taken in the same space as transform.localPosition, and the velocity change has
        // magnitude prower.
        Vector2 bulletDir = Vector3.Normalize(vec - transform.localPosition);
        rB2D.velocity += bulletDir * prower * -1f;
    }
}
