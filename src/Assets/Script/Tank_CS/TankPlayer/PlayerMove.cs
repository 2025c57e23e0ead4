/*
 * Moves the player tank from joystick input and keeps the map scrolled to follow it. Awake
 * subscribes OnJoyStickMove to the joystick's move event, which sets the Rigidbody2D velocity from
 * a smoothed direction and the current speed. Update scrolls mapLayer vertically toward the player
 * and runs the speed-boost countdown started by PropAddSpeed. Trigger contacts reorder sibling
 * indices so overlapping sprites draw by their y positions.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerMove : MonoBehaviour
{
    public static PlayerMove instance;

    #region 道具速度
    private Transform speedTips;
    private Text speedTipsText;
    private bool SpeedAdding;
    #endregion

    public Transform shootPos;//发射的点

    private bool isInJump;                          //是否跳
    public bool moveInJump { get { return isInJump; } }

    //声明Tank的方向.
    private Vector3 tankeDir = new Vector3(1, 0, 0);
    private Vector3 oldTankeDir = new Vector3(1, 0, 0);
    public Vector3 TankeDir { get { return tankeDir; } }

    public float addSpeed = 3;
    private float speed = 10f;

    public float initialSpeed = 6f;
    public float propSpeedKeepTiems = 5f;
    private float propSpeedKeepTimer = 5f;

    public float gap = 10f;

    private float windowL;

    private Eat_JoyStick js;
    private Transform mapLayer;
    //声明刚体组件.
    private Rigidbody2D playerRigidbody;

    private void Awake()
    {
        instance = this;

        js = FindObjectOfType<Eat_JoyStick>();
        js.OnJoyStickTouchMove += OnJoyStickMove;

        mapLayer = TankGameCtrl.instance.mapLayer;
        playerRigidbody = GetComponent<Rigidbody2D>();
        shootPos = transform.Find("shootPos");
        speedTips = TankGameCtrl.instance.UILayer.transform.Find("PropSpeedTips");
        speedTipsText = speedTips.transform.Find("Text").GetComponent<Text>();

        speed = initialSpeed;

        windowL = GameObject.Find("Window").GetComponent<RectTransform>().sizeDelta.y;
    }

    private void Update()
    {
        // With half = (1635 - windowL) * 0.5, the map target y is -player y, clamped to ±half. If
        // windowL is 1135, half is 250, so a player at y 300 targets -250 and one at y 100 targets
        // -100. Each frame moves 30% of the way toward the target.
        if (transform.localPosition.y < -((1635 - windowL) * 0.5f) || transform.localPosition.y > (1635 - windowL) * 0.5f)
        {
            mapLayer.localPosition = Vector3.Lerp(new Vector3(mapLayer.localPosition.x, mapLayer.localPosition.y, 0), new Vector3(mapLayer.localPosition.x, transform.localPosition.y > 0 ? -((1635 - windowL) * 0.5f): ((1635 - windowL) * 0.5f), 0), 0.3f);
        }
        else
        {
            mapLayer.localPosition = Vector3.Lerp(new Vector3(mapLayer.localPosition.x, mapLayer.localPosition.y, 0), new Vector3(mapLayer.localPosition.x, -transform.localPosition.y, 0), 0.3f);
        }

        if (SpeedAdding)
            SpeedControl();
    }

    void SpeedControl()
    {
        propSpeedKeepTimer -= Time.deltaTime;
        // Shows whole seconds rounded up, e.g. 4.3 remaining displays "5".
        speedTipsText.text = ((int)propSpeedKeepTimer + 1).ToString();
        if (propSpeedKeepTimer <= 0)
        {
            SpeedAdding = false;
            propSpeedKeepTimer = propSpeedKeepTiems;
            ReductionSpeed();
        }
    }

    void OnTriggerStay2D(Collider2D collider)
    {
        if (collider.tag == TankConstDefine.enemyTag)
        {
            if (collider.transform.localPosition.y - transform.localPosition.y > 7)
            {
                // In a UI hierarchy later siblings draw on top. An enemy more than 7 units higher
                // puts the player after it, one more than 7 lower puts the player before it, and
                // within ±7 the order is left alone.
                transform.SetSiblingIndex(collider.transform.GetSiblingIndex() + 1);
            }
            else if (collider.transform.localPosition.y - transform.localPosition.y < -7)
            {
                transform.SetSiblingIndex(collider.transform.GetSiblingIndex() - 1);
            }
        }
        if (collider.tag == TankConstDefine.baseTag)
        {
            // Same rule against the base, but measured from a point 33 units below the player.
            if (collider.transform.localPosition.y - (transform.localPosition.y - 33) > 7)
            {
                transform.SetSiblingIndex(collider.transform.GetSiblingIndex() + 1);
            }
            else if (collider.transform.localPosition.y - (transform.localPosition.y - 33) < -7)
            {
                transform.SetSiblingIndex(collider.transform.GetSiblingIndex() - 1);
            }
        }
    }

    private void OnJoyStickMove(Vector2 vec)
    {
        if (PlayerInfo.instance.isAlive == false) return;
        if (vec.x == 0 && vec.y == 0) return;
        // The blended direction is not renormalised, so sharp turns slow the tank. From (1, 0) to
        // (-1, 0) the result is (-0.4, 0), moving at 0.4 of speed.
        tankeDir = Vector3.Lerp(oldTankeDir, Vector3.Normalize(vec), 0.7f);
        if (vec.x < 0)
        {
            GetComponent<RectTransform>().localScale = new Vector3(-1, 1, 1);
        }
        else
        {
            GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
        }
        playerRigidbody.velocity = new Vector2(tankeDir.x, tankeDir.y) * speed;
        oldTankeDir = tankeDir;

    }

    /// <summary>
    /// 获取加速道具
    /// </summary>
    public void PropAddSpeed()
    {
        TankGameCtrl.instance.playAudio(TankGameCtrl.instance.audioSpeed, false);
        // A pickup during an active boost only restarts the timer; the speed bonus does not stack.
        if (SpeedAdding)
        {
            propSpeedKeepTimer = propSpeedKeepTiems;
            return;
        }
        speed += addSpeed;
        speedTips.gameObject.SetActive(true);
        SpeedAdding = true;
    }
    /// <summary>
    /// Also called from PlayerInfo.RefreshPlayer; it neither stops the countdown nor clears
    /// SpeedAdding.
    /// </summary>
    public void ReductionSpeed()
    {
        speed = initialSpeed;
        speedTips.gameObject.SetActive(false);
    }
}
