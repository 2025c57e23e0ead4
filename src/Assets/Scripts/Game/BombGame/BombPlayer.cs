/*
 * Drives the player piece of the bomb game. Awake binds HUD texts from BombGameCtrl.instance and
 * builds a paused blink tween; initPlayerData then sizes, places and resets the player for a
 * round. Each frame Update turns WASD keys on Windows, or dirKey elsewhere, into a facing and a
 * Walk or Idle state. Stepping, collision tests, bomb drops and pickups are public methods for
 * other code to call. Damage goes through isDeadByHurt, which updates HP, starts a short
 * invincibility window, refreshes the slider or three HP icons and ends the game at zero.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
public class BombPlayerCtrl : MonoBehaviour
{
    /// <summary>
    /// Direction code for non-Windows input, set from outside: 0 stop, 1 up, 2 right, 3 down, 4
    /// left. Any other value leaves the state unchanged in Update.
    /// </summary>
    [HideInInspector]
    public int dirKey;
    public Image showImg;

    private float _girdWidth;
    private float _girdHeight;
    private float _mapHeight;

    //角色宽高
    private float _width;
    private float _height;

    public Bomb bombPrefab;


    /// <summary>
    /// baseSpeed is what walkSpeed falls back to when the speed boost ends. initPlayerData
    /// overwrites both.
    /// </summary>
    public float baseSpeed = 2;
    public float walkSpeed = 2;

    /// <summary>
    /// Counts bombs this player has placed. dropBombPos raises it, and Awake and initPlayerData
    /// reset it to 0.
    /// </summary>
    public int currentBombCount;

    //携带数量和威力等级
    private int level = 0;
    private int levelMax = 3;

    private int powMax = 2;

    private bool isInvincible = false;
    private Tween invincibleTween;
    private GameObject prowTips;
    private Text prowTipsText;
    private GameObject CountTips;
    private Text countTipsText;
    private Text SpeedTime;

    private int _powFWLv = 0;
    public int powFWLv
    {
        get
        {
            return _powFWLv;
        }
        set
        {
            _powFWLv = value;
        }
    }

    public Bomb_Direction playerDir { get; set; }

    public Bomb_State playerState { get; set; }

    public Slider slider;

    /// <summary>
    /// HP is kept as text and turned into numbers only through BombGameCtrl.GetInt and GetString,
    /// so every read and write goes through that controller.
    /// </summary>
    private string hp_Max = "5|";
    public string Hp_Max
    {
        get
        {
            return hp_Max;
        }
        set
        {
            hp_Max = value;
        }
    }

    private string currentHp = "5|";
    public string CurrentHp
    {
        get
        {
            return currentHp;
        }
        set
        {
            currentHp = value;
        }
    }
    public int harm { get; set; }


    private MEat_JoyStick js;

    private Vector2 moveDir = Vector2.zero;

    /// <summary>
    /// Reads BombGameCtrl.instance and its tip objects, so those must already exist when this
    /// component wakes.
    /// </summary>
    private void Awake()
    {
        prowTips = BombGameCtrl.instance.prowTips;
        prowTipsText = prowTips.transform.Find("Text").GetComponent<Text>();
        CountTips = BombGameCtrl.instance.CountTips;
        countTipsText = CountTips.transform.Find("Text").GetComponent<Text>();
        prowTipsText.text = "爆炸范围X" + (powFWLv + 1);
        countTipsText.text = "炸弹数量X" + (level + 1);
        SpeedTime= BombGameCtrl.instance.transform.Find("UILayer/PropTips/SpeedTime").GetComponent<Text>();
        SpeedTime.text = string.Empty;
        SpeedTime.gameObject.SetActive(false);
        prowTips.transform.parent.gameObject.SetActive(true);
        playerState = Bomb_State.Idle;
        SetDir(Bomb_Direction.RIGHT);
        currentBombCount = 0;

        // An endless yoyo between full and 0.4 alpha, created paused. Invincible plays it during
        // the hit window and StopInvincible pauses it.
        invincibleTween = showImg.DOColor(new Color(1, 1, 1, 0.4f), 0.1f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).Pause();
    }
    private Vector2 size;
    private bool isShowHPimg;
    private Image[] tempShowPlayerHP;
    /// <summary>
    /// Sets cell size and map height for later grid maths, plus display and collision size, spawn
    /// position, stage-based caps, HP and speed. When isShowHPImg is true, showPlayerHP needs at
    /// least three images because updateSlider indexes 0 to 2.
    /// </summary>
    public void initPlayerData(float w, float h, int row, int col, float mapHeight, float speed, string initHp, int harm = 1,bool isShowHPImg=false,Image[] showPlayerHP=null)
    {
        isShowHPimg = isShowHPImg;
        tempShowPlayerHP = showPlayerHP;
        _girdWidth = w;
        _girdHeight = h;
        _mapHeight = mapHeight;
        // With no sprite, the collision size is a fixed share of the cell. With one, the native
        // size is scaled so its longer side fills the cell: a 100x100 cell and a 200x300 sprite
        // give 66.7x100.
        if (showImg.overrideSprite == null)
        {
           
            _width = w * 0.8f;
            _height = h * 0.9f;
            size.x = _width;
            size.y = _height;
        }
        else
        {
            showImg.SetNativeSize();
            // size keeps the native pixel size. Only _width and _height are fitted to the cell,
            // and size alone drives the drawn image and shadow below.
            size = showImg.GetComponent<RectTransform>().sizeDelta;
            if (size.y >= size.x)
            {
                float ratio = _girdHeight / size.y;
                _height = _girdHeight;
                _width = size.x * ratio;
            }
            else
            {
                float ratio = _girdWidth / size.x;
                _width = _girdWidth;
                _height = size.y * ratio;
            }
        }
        // The image is drawn at three quarters of size; the shadow gets half its width and a tenth
        // of its height.
        showImg.GetComponent<RectTransform>().sizeDelta = size * 0.75f;
        transform.Find("Shadow").GetComponent<RectTransform>().sizeDelta=new Vector2(size.x*0.5f,size.y*0.1f);

        float px = (col + 0.5f) * w;
        // py is the bottom edge of the spawn cell, and the piece sits 20 units above it.
        // getRowAndCol adds another 20 when mapping back to a cell.
        float py = mapHeight - (row + 1) * h;
        transform.localPosition = new Vector3(px, py + 20, 0);

        //携带数量和威力等级
        levelMax = 2 + (BombGameCtrl.instance.stageLv - 1);
        powMax = 1 + (BombGameCtrl.instance.stageLv - 1);
        _powFWLv = 0;
        level = 0;
        currentBombCount = 0;
        prowTipsText.text = "爆炸范围X" + (powFWLv + 1);
        countTipsText.text = "炸弹数量X" + (level + 1);

        hp_Max = initHp;
        currentHp = hp_Max;
        if (isShowHPImg)
        {
            updateSlider(isShowHPImg, showPlayerHP);
        }
        else
        {
            updateSlider(false, null);
        }



        // Endless up-and-down bob of the image toward local y 6 over 0.8 s.
        showImg.GetComponent<RectTransform>().DOLocalMoveY(6, 0.8f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);

        this.baseSpeed = speed;
        this.walkSpeed = speed;
        this.harm = harm;
        // Stops a speed countdown still running from before. walkSpeed was already reset to the
        // new speed above.
        base.StopAllCoroutines();
    }
    public void setSprite(Sprite sp)
    {
        showImg.overrideSprite = sp;
    }



    /// <summary>
    /// Only turns input into a direction and a state; it does not move the piece.
    /// </summary>
    void Update()
    {

        // Keys are checked in the order W, S, A, D, so only one axis is used per frame. moveDir is
        // cleared after each call, so releasing the keys gives Idle on the next frame.
        if (Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor)
        {
            if (Input.GetKey(KeyCode.W))
            {
                moveDir.y = 1;
                moveDir.x = 0;
            }
            else if (Input.GetKey(KeyCode.S))
            {
                moveDir.y = -1;
                moveDir.x = 0;
            }
            else if (Input.GetKey(KeyCode.A))
            {
                moveDir.y = 0;
                moveDir.x = -1;
            }
            else if (Input.GetKey(KeyCode.D))
            {
                moveDir.y = 0;
                moveDir.x = 1;
            }

            OnJoyStickMove(moveDir);
             moveDir = Vector2.zero;
        } else
        {
            // dirKey is read every frame. 0 sends a zero vector, which OnJoyStickMove treats as a
            // release.
            if (dirKey == 0)
            {
                moveDir =Vector2.zero;
                OnJoyStickMove(moveDir);
            }
            if (dirKey == 1)
            {
                moveDir.y = 1;
                moveDir.x = 0;
                OnJoyStickMove(moveDir);
            }
            if (dirKey == 2)
            {
                moveDir.y = 0;
                moveDir.x = 1;
                OnJoyStickMove(moveDir);
            }
            if (dirKey == 3)
            {
                moveDir.y = -1;
                moveDir.x = 0;
                OnJoyStickMove(moveDir);
            }
            if (dirKey == 4)
            {
                moveDir.y = 0;
                moveDir.x = -1;
                OnJoyStickMove(moveDir);
            }
        }

        
       
    }


    void OnJoyStickMove(Vector2 vec)
    {
        // Vectors of length 0.2 or less count as no input. Every vector Update sends has length 0
        // or 1.
        if (vec.magnitude <= 0.2f)
        {
            OnJoyStickEnd();
            return;
        }
        // A dead player keeps its Dead state and facing whatever input arrives.
        if (playerState != Bomb_State.Dead)
        {
            SetDir(getStateByVec(vec));
            playerState = Bomb_State.Walk;
        }
    }
    void OnJoyStickEnd()
    {
        if (playerState != Bomb_State.Dead)
        {
            playerState = Bomb_State.Idle;
        }
    }

    /// <summary>
    /// Picks the axis closest to v. Right and left use a strict 45 degree test and up and down an
    /// inclusive one, so an exact diagonal such as (1,1) gives UP. RIGHT is the fallback.
    /// </summary>
    private Bomb_Direction getStateByVec(Vector2 v)
    {
        Bomb_Direction state = Bomb_Direction.RIGHT;
        if (Vector2.Angle(v, new Vector2(1, 0)) < 45)
        {
            state = Bomb_Direction.RIGHT;
        }
        else if (Vector2.Angle(v, new Vector2(0, 1)) <= 45)
        {
            state = Bomb_Direction.UP;
        }
        else if (Vector2.Angle(v, new Vector2(-1, 0)) < 45)
        {
            state = Bomb_Direction.LEFT;
        }
        else if (Vector2.Angle(v, new Vector2(0, -1)) <= 45)
        {
            state = Bomb_Direction.DOWN;
        }


        return state;

    }
    /// <summary>
    /// Only LEFT and RIGHT change the look: the piece is mirrored by a 180 degree turn about Y, and
    /// the slider's world rotation is reset so its bar and text are not mirrored. UP and DOWN keep
    /// the last horizontal facing.
    /// </summary>
    public void SetDir(Bomb_Direction d)
    {
        if (playerDir != d)
        {
            playerDir = d;
            switch (playerDir)
            {
                case Bomb_Direction.LEFT:
                    transform.rotation = Quaternion.Euler(0, 180, 0);
                    slider.transform.rotation = Quaternion.Euler(0, 0, 0);
                    break;
                case Bomb_Direction.RIGHT:
                    transform.rotation = Quaternion.Euler(0, 0, 0);
                    slider.transform.rotation = Quaternion.Euler(0, 0, 0);
                    break;
                default:
                    break;
            }
        }
    }


    /// <summary>
    /// Narrower than the drawn piece: half its width and 70 percent of its height, starting
    /// slightly below the position and spanning 80 percent of that height. For _width 80 and
    /// _height 90 the rect is 40 wide, starts 9.45 below the position and is 50.4 tall.
    /// </summary>
    public Rect getCollisionRect()
    {
        float width = _width * 0.5f;
        float height = _height * 0.7f;
        float x = transform.localPosition.x - 0.5f * width;
        float y = transform.localPosition.y;

        return new Rect(x, y - 0.3f * height * 0.5f, width, height * 0.8f);
    }



    /// <summary>
    /// Moves one frame's step in playerDir with no collision check. walkSpeed*60*deltaTime is
    /// walkSpeed units per frame at 60 fps; speed 2 at deltaTime 0.02 moves 2.4 units.
    /// </summary>
    public void goWalk()
    {
        Vector2 addP = Vector2.zero;

        switch (playerDir)
        {
            case Bomb_Direction.UP:
                {
                    addP = new Vector2(0, walkSpeed * 60 * Time.deltaTime);
                }
                break;
            case Bomb_Direction.DOWN:
                {
                    addP = new Vector2(0, -walkSpeed * 60 * Time.deltaTime);
                }
                break;
            case Bomb_Direction.LEFT:
                {
                    addP = new Vector2(-walkSpeed * 60 * Time.deltaTime, 0);
                }
                break;
            case Bomb_Direction.RIGHT:
                {
                    addP = new Vector2(walkSpeed * 60 * Time.deltaTime, 0);
                }
                break;
            default:
                break;
        }

        transform.localPosition = new Vector3(transform.localPosition.x + addP.x, transform.localPosition.y + addP.y, 0);

    }

    /// <summary>
    /// Applies the opposite of goWalk's step. It cancels that step exactly only within the same
    /// frame and with the same walkSpeed and playerDir.
    /// </summary>
    public void resertWalk()
    {
        Vector2 addP = Vector2.zero;

        switch (playerDir)
        {
            case Bomb_Direction.UP:
                {
                    addP = new Vector2(0, -walkSpeed * 60 * Time.deltaTime);
                }
                break;
            case Bomb_Direction.DOWN:
                {
                    addP = new Vector2(0, walkSpeed * 60 * Time.deltaTime);
                }
                break;
            case Bomb_Direction.LEFT:
                {
                    addP = new Vector2(walkSpeed * 60 * Time.deltaTime, 0);
                }
                break;
            case Bomb_Direction.RIGHT:
                {
                    addP = new Vector2(-walkSpeed * 60 * Time.deltaTime, 0);
                }
                break;
            default:
                break;
        }

        transform.localPosition = new Vector3(transform.localPosition.x + addP.x, transform.localPosition.y + addP.y, 0);

    }


    /// <summary>
    /// A dead player places no bomb. The bomb takes the current cell size, range level and harm, is
    /// registered in BombGameCtrl._bombs and starts its normal tween.
    /// </summary>
    public void dropBombPos(int r, int c)
    {
        if (playerState != Bomb_State.Dead)
        {
            Bomb bomb = GameObject.Instantiate(bombPrefab);
            bomb.transform.SetParent(BombGameCtrl.instance.gameLayer, false);
            // As first sibling it is drawn beneath the other pieces on the game layer.
            bomb.transform.SetAsFirstSibling();
            bomb.setSprite(BombGameCtrl.instance.bombSp[0]);
            bomb.setWHRC(_girdWidth, _girdHeight, r, c, _mapHeight);
            bomb.fwLevel = powFWLv;
            bomb.harm = harm;
            bomb.readyBomb(true);

            BombGameCtrl.instance._bombs.Add(bomb);
            currentBombCount++;
            bomb.normalTween.Play();

        }

    }

    /// <returns>TRUE可掉增加</returns>
    public bool addDBCount()
    {

        // Returns false once the cap is reached, with level clamped to levelMax. With levelMax 2,
        // the first call moves level from 0 to 1 and returns true; the second clamps at 2, shows 3
        // MAX and returns false.
        level++;

        if (level >= levelMax)
        {
            //大于炸弹携带数量
            level = levelMax;
            countTipsText.text = "炸弹数量X" + (level + 1) +" MAX";
            Emphasize(countTipsText.transform);
            return false;
        }
        countTipsText.text = "炸弹数量X" + (level + 1);
        Emphasize(countTipsText.transform);
        return true;
    }

    /// <summary>
    /// Capacity is level+1, so it tops out at levelMax+1.
    /// </summary>
    public int getMaxCount()
    {
        return (level + 1);
    }

    /// <summary>
    /// x row  y col
    /// </summary>
    /// <returns></returns>
    public Vector2 getRowAndCol()
    {
        // Row goes in x and column in y. With the 20 spawn offset plus the 20 added here, a piece
        // spawned in row r with cell height 100 maps to r+0.6, which truncates back to r.
        Vector2 rc = Vector2.zero;
        float px = transform.localPosition.x;
        float py = transform.localPosition.y + 20;

        // The int cast truncates toward zero, so positions slightly left of or above the map still
        // give column or row 0.
        int col = (int)(px / _girdWidth);
        int row = (int)((_mapHeight - py) / _girdHeight);
        rc.x = row;
        rc.y = col;
        return rc;
    }

    /// <summary>
    /// Dead blocks further state changes from input and any bomb drop, and the controller is told
    /// the game is over.
    /// </summary>
    public void goDie()
    {
        playerState = Bomb_State.Dead;
        BombGameCtrl.instance.GameOver();
    }

    /// <summary>
    /// Raises walkSpeed to 1.3 times baseSpeed. Stopping the coroutine by name before starting it
    /// again restarts the 10 second countdown on each pickup instead of running two at once.
    /// </summary>
    public void openExtraSpeed()
    {
        walkSpeed = baseSpeed * 1.3f;
        StopCoroutine("jiaSu");
        StartCoroutine("jiaSu");
    }
    /// <summary>
    /// Shows the remaining seconds from 10 down to 1, once a second, then hides the text and
    /// restores baseSpeed.
    /// </summary>
    private IEnumerator jiaSu()
    {
        int time = 10;
        while (time > 0)
        {
            SpeedTime.text = "加速 " + time + "s";
            SpeedTime.gameObject.SetActive(true);
            yield return new WaitForSeconds(1);
            time--;
           
        }
        SpeedTime.text = string.Empty;
        SpeedTime.gameObject.SetActive(false);
        walkSpeed = baseSpeed;
    }


    /// <summary>
    /// Raises the blast range level up to powMax. The label shows level+1 and marks the cap; with
    /// powMax 1 the first call already reaches it.
    /// </summary>
    public void addPowLv()
    {
        this.powFWLv++;
        string isMax = string.Empty;
        if (powFWLv >= powMax)
        {
            powFWLv = powMax;
            isMax = " Max";
        }
        prowTipsText.text = "爆炸范围X" + (powFWLv + 1)+ isMax;
        Emphasize(prowTipsText.transform);
    }

    /// <summary>
    /// Pops a HUD label to 1.5 times its size and tweens it back over 0.6 s. Resetting the scale
    /// first keeps quick repeats from growing it further.
    /// </summary>
    private void Emphasize(Transform t)
    {
        t.localScale = Vector3.one;
        t.localScale *= 1.5f;
        t.DOScale(Vector3.one, 0.6f).SetEase(Ease.Flash);
    }

    public void isDeadByHurt(int damage)
    {
        // Hits during the 0.7 s invincibility window and damage of zero or less are ignored.
        if (isInvincible || damage <= 0) return;

        int hp = BombGameCtrl.instance.GetInt(CurrentHp);
        hp -= damage;
        CurrentHp = BombGameCtrl.instance.GetString(hp);

        // Invincibility starts on every accepted hit, including the fatal one.
        Invincible();

        // At zero or below, the text is pinned to zero so it never shows a negative HP. The player
        // dies before the display update, so updateSlider sees the Dead state.
        if (hp <= 0)
        {
            CurrentHp = "0" + "|";
            goDie();
            if (isShowHPimg)
            {
                updateSlider(isShowHPimg, tempShowPlayerHP);
            }else
            {
                updateSlider(false, null);
            }
            return;
        }else
        {
            if (isShowHPimg)
            {
                updateSlider(isShowHPimg, tempShowPlayerHP);
            }else
            {
                updateSlider(false, null);
            }
        }
    }

    /// <summary>
    /// In image mode, icons are greyed to match HP: 1 greys the second and third, 2 the third, and
    /// 3 whitens all three. Any other value greys all three only once the player is dead; HP above
    /// 3 while alive changes nothing. Slider mode shows current over maximum as a ratio and text: 3
    /// and 5 give 0.6 and 3/5.
    /// </summary>
    private void updateSlider(bool isShowHPImg=false, Image[] showPlayerHP = null)
    {
        Debug.LogError(BombGameCtrl.instance.GetInt(CurrentHp));
        if (isShowHPImg)
        {
            if (BombGameCtrl.instance.GetInt(CurrentHp) == 1)
            {
                showPlayerHP[1].color = new Color(64 / 255f, 58 / 255f, 58 / 255f);
                showPlayerHP[2].color = new Color(64 / 255f, 58 / 255f, 58 / 255f);
            }
            else if (BombGameCtrl.instance.GetInt(CurrentHp) == 2)
            {
                showPlayerHP[2].color = new Color(64 / 255f, 58 / 255f, 58 / 255f);
            }
            else if (BombGameCtrl.instance.GetInt(CurrentHp) == 3)
            {
                showPlayerHP[0].color = new Color(1, 1, 1);
                showPlayerHP[1].color = new Color(1, 1, 1);
                showPlayerHP[2].color = new Color(1, 1, 1);
            }
            else if (playerState == Bomb_State.Dead)
            {
                showPlayerHP[0].color = new Color(64 / 255f, 58 / 255f, 58 / 255f);
                showPlayerHP[1].color = new Color(64 / 255f, 58 / 255f, 58 / 255f);
                showPlayerHP[2].color = new Color(64 / 255f, 58 / 255f, 58 / 255f);
            }
        }
        else
        {
            slider.value = (float)BombGameCtrl.instance.GetInt(CurrentHp) / BombGameCtrl.instance.GetInt(Hp_Max);
            slider.GetComponentInChildren<Text>().text = BombGameCtrl.instance.GetInt(CurrentHp) + "/" + BombGameCtrl.instance.GetInt(Hp_Max);
        }
    }

    private void Invincible()
    {
        isInvincible = true;
        invincibleTween.Play();
        // Invoke by name runs StopInvincible after 0.7 s, which ends the window.
        Invoke("StopInvincible", 0.7f);
    }
    private void StopInvincible()
    {
        isInvincible = false;
        invincibleTween.Pause();
        // Pausing leaves the colour mid-fade, so it is forced back to opaque white.
        showImg.color = Color.white;
    }

    private  Vector2  deviation = Vector2.zero;
    /// <summary>
    /// Slides the player sideways relative to v2 while v2 lies ahead in playerDir. More than 20
    /// units off v2 on the cross axis, the player is nudged further to that side at 0.6 of walk
    /// speed; within 20 units the step is zero. Heading LEFT with y 30 above v2.y, speed 2 and
    /// deltaTime 1/60, the step is 1.2 up.
    /// </summary>
    public void VerticalOffset(Vector2 v2)
    {
        // Reset each call so a player within 20 units passes a zero step to canGo.
        deviation = Vector2.zero;
        switch (playerDir)
        {
            case Bomb_Direction.LEFT:
                if (transform.localPosition.x < v2.x)
                {
                    return;
                }
                else
                {
                    if (transform.localPosition.y < v2.y -20)
                    {
                        deviation = new Vector2(0, -(walkSpeed * 0.6f * 60 * Time.deltaTime));
                    }
                    if (transform.localPosition.y > v2.y + 20)
                    {
                        deviation = new Vector2(0, (walkSpeed * 0.6f * 60 * Time.deltaTime));
                    }
                }
                break;
            case Bomb_Direction.RIGHT:
                if (transform.localPosition.x > v2.x)
                {
                    return;
                }
                else
                {
                    if (transform.localPosition.y  < v2.y - 20)
                    {
                        deviation = new Vector2(0 , -(walkSpeed * 0.6f * 60 * Time.deltaTime));
                    }
                    if (transform.localPosition.y > v2.y + 20)
                    {
                        deviation = new Vector2(0,  (walkSpeed * 0.6f * 60 * Time.deltaTime));
                    } 
                }
                break;
            case Bomb_Direction.UP:
                if (transform.localPosition.y > v2.y)
                {
                    return;
                }
                else
                {
                    if (transform.localPosition.x < v2.x - 20)
                    {
                        deviation = new Vector2(-(walkSpeed * 0.6f * 60 * Time.deltaTime), 0);
                    }
                    if (transform.localPosition.x > v2.x + 20)
                    {
                        deviation = new Vector2((walkSpeed * 0.6f * 60 * Time.deltaTime), 0);
                    }
                }
                break;
            case Bomb_Direction.DOWN:
                if (transform.localPosition.y < v2.y)
                {
                    return;
                }
                else
                {
                    if (transform.localPosition.x < v2.x - 20)
                    {
                        deviation = new Vector2(-(walkSpeed * 0.6f * 60 * Time.deltaTime), 0);
                    }
                    if (transform.localPosition.x > v2.x + 20)
                    {
                        deviation = new Vector2((walkSpeed * 0.6f * 60 * Time.deltaTime), 0);
                    }
                }
                break;
            default:
                break;
        }
        // canGo undoes the step itself when it would overlap something.
        canGo(deviation);
    }



    /// <summary>
    /// Tries a move by applying it first, then testing the new rect against every wall, grid cell
    /// and armed bomb. On the first overlap it restores the old position and returns false.
    /// </summary>
    private bool canGo(Vector2 v)
    {
        Vector3 oldPosition = transform.localPosition;
        transform.localPosition = new Vector3(transform.localPosition.x + v.x, transform.localPosition.y + v.y, 0);
        for (int i = 0; i < BombGameCtrl.instance._walls.Count; i++)
        {
            if (getCollisionRect().Overlaps(BombGameCtrl.instance._walls[i].getCollisionRect()))
            {
                transform.localPosition = oldPosition;
                return false;
            }
        }
        for (int i = 0; i < BombGameCtrl.instance._girds.Count; i++)
        {
            if (getCollisionRect().Overlaps(BombGameCtrl.instance._girds[i].getCollisionRect()))
            {
                transform.localPosition = oldPosition;
                return false;
            }
        }
        for (int i = 0; i < BombGameCtrl.instance._bombs.Count; i++)
        {
            // Only bombs with sureReadyBomb set block movement, and not for objects in their
            // cantCollisionObjs list, so a player listed there can walk off a bomb it overlaps.
            if (BombGameCtrl.instance._bombs[i].sureReadyBomb && !BombGameCtrl.instance._bombs[i].cantCollisionObjs.Contains(this))
            {
                if (getCollisionRect().Overlaps(BombGameCtrl.instance._bombs[i].getCollisionRect()))
                {
                    transform.localPosition = oldPosition;
                    return false;
                }
            }
        }
        return true;
    }
}
