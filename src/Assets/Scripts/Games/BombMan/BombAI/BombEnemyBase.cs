/*
 * Drives one grid-based enemy in a bomb game. initEnemyData sizes and places it from the grid
 * dimensions, and scales its speed, hit points and score by stage level. Each frame, Update steps
 * it along enemyDir. A collision with a wall, soft block or bomb undoes the step and picks a
 * random new direction, and changDir periodically turns chasing types toward the player when both
 * share a row or column with a clear line between them. All collision and grid lookups go through
 * BombGameCtrl.instance, and hits go through isDeadByHurt, which either kills the enemy or starts
 * a blinking, invulnerable recovery.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

public class BombEnemyBase : MonoBehaviour
{
    public bombEnemyType enemyType { get; set; }//敌人类型
	public Image showImg;                       //显示图像
    public string hp { get; set; }              //敌人血量
    public string score { get; set; }           //敌人击杀分数

    /// <summary>
    /// Set only by initEnemyData. getRowAndCol, isValidPos and limitInValidPos divide by the grid
    /// sizes, so initEnemyData must run before any of them.
    /// </summary>
    protected float _girdWidth;                 //网格宽度
    protected float _girdHeight;                //网格高度
    protected float _mapHeight;                 //地图高度
    /// <summary>
    /// Display size after fitting into one cell; getCollisionRect builds the hit box from 70% of
    /// these.
    /// </summary>
    public float _width;                        //显示宽度
    public float _height;                       //显示高度

    /// <summary>
    /// Per-frame step is speed * 60 * Time.deltaTime, so speed 2 at 60 fps moves 2 local units per
    /// frame. initEnemyData scales it, and ghost mode halves and later doubles it.
    /// </summary>
    public float speed =2f;                     //移动速度
    protected int stageLv = 1;                  //留在场景关卡等级

    protected float plSpeed;                    //玩家移动速度

    public Bomb_Direction enemyDir { get; set; }//敌人方向
	public Bomb_State playerState { get; set; } //敌人状态

    protected UnityEngine.Color original;       //原色

    public int attackLevel;                     //敌人攻击模式

    protected bool isTrackIng;                  //是否正在追踪玩家
    /// <summary>
    /// changDir evaluates chasing at most once per this many seconds.
    /// </summary>
    protected float change_interval = 0.2f;     //改变方向的间隔时间
    private float chang_counter;                //改变方向计时器
    public Slider slider;                       //UI slider
    /// <summary>
    /// Counts soft blocks overlapped in one collision pass; it is reset to 0 whenever a pass found
    /// any.
    /// </summary>
    private int GhostGirds = 0;                 //鬼魂类型敌人当前位置网格数
    /// <summary>
    /// Either one grid cell or the sprite's native size, chosen in initEnemyData.
    /// </summary>
    private Vector2 size;                       //敌人图像大小
    /// <summary>
    /// True while goBlink runs; isDeadByHurt ignores all damage while it is set.
    /// </summary>
    public bool isWhoseYourDaddy = false;       //无敌时间
    /// <summary>
    /// Guards BeGhost and OutGhost so the speed halving is applied once and undone once.
    /// </summary>
    private bool isGhost = false;               //是否是鬼魂类型敌人

    private void Awake()
    {
		playerState = Bomb_State.Idle;//起始状态设置为Idle
        // Random.Range with int arguments excludes the upper bound, giving 0 to 3, which are cast
        // to the first four direction values.
        Bomb_Direction r= (Bomb_Direction)UnityEngine.Random.Range(0, 4);//设置初始方向为四个方向的随机一个
		SetDir(r);
        // Captured before any tint so goBlink can restore the exact starting colour, alpha
        // included.
        original = showImg.color;
        // Invoke looks the method up by name, so renaming BornWait would silently leave the enemy
        // Idle forever.
        Invoke("BornWait", 2.3f);                                                //2.3秒后状态由Idle转化为Walk
	}
    void BornWait()//生成出来的当前不会马上移动，等待两秒多播放预备动画
    {
        playerState = Bomb_State.Walk;
    }

    //更新slider的值（用于更新敌人显示的血量）---------------------
    void updateSlider()
    {
        // hp is kept as a string and turned back into a number through GetInt on every refresh.
        slider.value = BombGameCtrl.instance.GetInt(hp);
        slider.GetComponentInChildren<Text>().text = slider.value + "/" + slider.maxValue;
    }

    //更新---------------------------------
    void Update()
    {
        updateMove();
    }

    //更新移动
	public void updateMove()
	{
		if (BombGameCtrl.instance.player.playerState == Bomb_State.Dead) return;//如果玩家已死亡不再更新
		// The step for this frame is taken before changDir, so a new direction only applies from
		// the next frame.
		move();
        changDir();
	}

    //每帧都走------------------------
    public void move()
    {
        //根据状态判断敌人走动还是静止
        if (playerState == Bomb_State.Walk)
        {
            // The first overlapping player bomb decides this frame. Its return skips normal
            // walking, the collision rollbacks and the isValidPos check at the end of move.
            for (int i = 0; i < BombGameCtrl.instance._bombs.Count; i++)//都会被很近的已经确定的炸弹挤开
            {
                if (BombGameCtrl.instance._bombs[i].sureReadyBomb && BombGameCtrl.instance._bombs[i].isFromPlayer)
                {
                    if (getCollisionRect().Overlaps(BombGameCtrl.instance._bombs[i].getCollisionRect()))
                    {
                        float distanceX = Mathf.Abs(transform.localPosition.x - BombGameCtrl.instance._bombs[i].transform.localPosition.x);
                        float distanceY = Mathf.Abs(transform.localPosition.y - BombGameCtrl.instance._bombs[i].transform.localPosition.y);
                        // The push follows the dominant axis of the offset from the bomb, and ties
                        // go horizontal. Example: enemy at (110,100) and bomb at (100,95) give dx
                        // 10 and dy 5, and the enemy is right of the bomb, so it is pushed right.
                        if (transform.localPosition.x > BombGameCtrl.instance._bombs[i].transform.localPosition.x && distanceY <= distanceX)
                        {
                            Crowding(Vector2.right, BombGameCtrl.instance._bombs[i]);
                            return;
                        }
                        else if (transform.localPosition.x < BombGameCtrl.instance._bombs[i].transform.localPosition.x && distanceY <= distanceX)
                        {
                            Crowding(Vector2.left, BombGameCtrl.instance._bombs[i]);
                            return;
                        }
                        else if (transform.localPosition.y < BombGameCtrl.instance._bombs[i].transform.localPosition.y && distanceX < distanceY)
                        {
                            Crowding(Vector2.down, BombGameCtrl.instance._bombs[i]);
                            return;
                        }
                        else if (transform.localPosition.y > BombGameCtrl.instance._bombs[i].transform.localPosition.y && distanceX < distanceY)
                        {
                            Crowding(Vector2.up, BombGameCtrl.instance._bombs[i]);
                            return;
                        }
                    }
                }
            }

            // The step is taken first; each overlap check below then undoes it with resertWalk,
            // which also picks a new random direction.
            goWalk();//根据方向直接移动

            // break keeps the rollback to one per obstacle kind even if several walls overlap.
            for (int i = 0; i < BombGameCtrl.instance._walls.Count; i++)//如果和固定障碍物碰撞回退
            {
                if (getCollisionRect().Overlaps(BombGameCtrl.instance._walls[i].getCollisionRect()))
                {
                    resertWalk();
                    break;
                }
            }

            // PassWall enemies count overlaps here instead of stopping, which drives ghost mode
            // below.
            for (int i = 0; i < BombGameCtrl.instance._girds.Count; i++)//和软障碍物碰撞
            {
                if (getCollisionRect().Overlaps(BombGameCtrl.instance._girds[i].getCollisionRect()))
                {
                    if (enemyType != bombEnemyType.PassWall)
                    {
                        resertWalk();
                        break;
                    }
                    else GhostGirds++;//如果是鬼魂类型敌人和其碰撞穿透而过
                }
            }
            // Ghost mode starts on the first frame inside a soft block and ends on the first frame
            // the enemy overlaps none.
            if (GhostGirds > 0)//如果有鬼魂类型敌人穿透而过继续移动时
            {
                if (!isGhost) BeGhost();
                GhostGirds = 0;
            }
            else if (isGhost) OutGhost();//如果走出了软障碍离开鬼魂状态

            // Unlike the push loop, bombs from any source block here, except those whose
            // cantCollisionObjs list contains this enemy.
            for (int i = 0; i < BombGameCtrl.instance._bombs.Count; i++)//如果和炸弹碰撞
            {
                if (BombGameCtrl.instance._bombs[i].sureReadyBomb && !BombGameCtrl.instance._bombs[i].cantCollisionObjs.Contains(this))
                {
                    if (getCollisionRect().Overlaps(BombGameCtrl.instance._bombs[i].getCollisionRect()))
                    {
                        resertWalk();
                        break;
                    }
                }
            }
        }
        // This runs in every state, not only while walking, and pulls the enemy back one step
        // along enemyDir.
        if (!isValidPos())    //限制敌人运动范围
        {
            Debug.LogError("超出距离 拉回");
            resertWalk();
        }
    }

    //如果敌人和炸弹过近时产生互相拥挤效果-------------------------------------------
    void Crowding(Vector2 readyDir, Bomb b)
    {
        // Open directions are collected in the order down, up, right, left; the fallback branch
        // below depends on that order.
        List<Vector2> haveDirs = CheckOpenLoad(b);//寻找炸弹四个方向没有障碍方向
        if (haveDirs.Contains(readyDir * -1)) haveDirs.Remove(readyDir * -1);//移除和敌人当前方向相反的方向的值，不重复运动
        if (haveDirs.Count == 0) return;//没有任何可运动方向时直接返回

        // When the push direction is open, the enemy is first pulled halfway onto the bomb's line
        // on the cross axis, and then stepped. Example: a horizontal push with enemy y 80 and bomb
        // y 100 lerps y halfway to 115, giving 97.5.
        if (haveDirs.Contains(readyDir))//如果目标移动方向没有被障碍物阻塞时沿着敌人当前运动方向移动
        {
            if (readyDir.x > 0 || readyDir.x < 0)
            {
                transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(transform.localPosition.x, b.transform.localPosition.y+15, transform.localPosition.z),0.5f);
            }
            if (readyDir.y > 0 || readyDir.y < 0)
            {
                transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(b.transform.localPosition.x, transform.localPosition.y, transform.localPosition.z), 0.5f);
            }
            Vector2 add = readyDir * speed * 60 * Time.deltaTime;
            transform.localPosition = new Vector3(transform.localPosition.x + add.x, transform.localPosition.y + add.y, 0);
        }
        else
        {
            // Otherwise the enemy moves along the first remaining open direction, so down wins
            // over up, up over right, and so on.
            if (haveDirs[0].x > 0 || haveDirs[0].x < 0)
            {
                transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(transform.localPosition.x, b.transform.localPosition.y + 15, transform.localPosition.z), 0.5f);
            }
            if (haveDirs[0].y > 0 || haveDirs[0].y < 0)
            {
                transform.localPosition = Vector3.Lerp(transform.localPosition, new Vector3(b.transform.localPosition.x, transform.localPosition.y, transform.localPosition.z), 0.5f);
            }
            Vector2 add = haveDirs[0] * speed * 60 * Time.deltaTime;
            transform.localPosition = new Vector3(transform.localPosition.x + add.x, transform.localPosition.y + add.y, 0);
        }
    }
    //寻找炸弹四周没有障碍物围堵的方向-----------------------
    List<Vector2> CheckOpenLoad(Bomb b)
    {
        List<Vector2> canDir = new List<Vector2>();
        // Rows grow downward on screen, because getRowAndCol measures from _mapHeight, so row + 1
        // is the cell below.
        if (!BombGameCtrl.instance.isHaveThing(new Vector2(b.row + 1, b.col))) canDir.Add(Vector2.down);
        if (!BombGameCtrl.instance.isHaveThing(new Vector2(b.row - 1, b.col))) canDir.Add(Vector2.up);
        if (!BombGameCtrl.instance.isHaveThing(new Vector2(b.row, b.col + 1))) canDir.Add(Vector2.right);
        if (!BombGameCtrl.instance.isHaveThing(new Vector2(b.row, b.col - 1))) canDir.Add(Vector2.left);
        return canDir;
    }

    //改变方向-------------------------------
    public void changDir()
    {
        if (playerState == Bomb_State.Walk)//只有当前运动状态时改变
        {
            // The timer only advances while walking, so time spent Idle does not count toward the
            // next check.
            chang_counter += Time.deltaTime;
            if (chang_counter < change_interval) return;
            chang_counter = 0;
            //判断敌人和玩家坐标大致关系
            if (BombGameCtrl.instance.player != null && BombGameCtrl.instance.player.playerState != Bomb_State.Dead && enemyType != bombEnemyType.PassWall && enemyType != bombEnemyType.Normal)
            {
                // In these vectors x holds the row and y holds the column.
                Vector2 playerPos = BombGameCtrl.instance.player.getRowAndCol();
                Vector2 enemyPos = getRowAndCol();
                if (playerPos.x == enemyPos.x)//玩家坐标x值和敌人坐标x值相同
                {
                    // Same row: the check skips when both are in the same column, and otherwise
                    // skips 2 of 10 times, since the int Random.Range(1, 11) yields 1 to 10.
                    if (Mathf.Abs(playerPos.y - enemyPos.y) < 1 || Random.Range(1, 11) <= 2) return; 
                    int rowIndex = (int)playerPos.x;
                    int minCol = (int)Mathf.Min(playerPos.y, enemyPos.y);//比较最小列坐标
                    int maxCol = (int)Mathf.Max(playerPos.y, enemyPos.y);//比较最大列坐标
                    bool haveBarrier_ = false;
                    // Only the cells strictly between the two are tested, so neither end cell can
                    // block the chase.
                    for (int i = minCol + 1; i < maxCol; i++)//从minCol到maxCol列有没有障碍封闭
                    {
                        if (haveBarrier(new Vector2(rowIndex, i))) haveBarrier_ = true;
                    }
                    if (!haveBarrier_)//无障碍封闭时改变方向靠近玩家
                    {
                        // An enemy column at or right of the player's column sends it LEFT, toward
                        // the player.
                        if (enemyPos.y >= playerPos.y) //目标在玩家左边或者同列
                        {
                            if (canGo(Bomb_Direction.LEFT)) SetDir(Bomb_Direction.LEFT);
                        }
                        else
                        {
                            if (canGo(Bomb_Direction.RIGHT)) SetDir(Bomb_Direction.RIGHT);
                        }
                    }
                }
                else if (playerPos.y == enemyPos.y)
                {
                    // Same column: 9 of 10 checks return here, so vertical chasing is much rarer
                    // than horizontal chasing, which proceeds 8 of 10 times.
                    if (Mathf.Abs(playerPos.x - enemyPos.x) < 1||Random.Range(1,11)<=9) return;
                    int colIndex = (int)playerPos.y;
                    int minRow = (int)Mathf.Min(playerPos.x, enemyPos.x);
                    int maxRow = (int)Mathf.Max(playerPos.x, enemyPos.x);
                    bool haveBarrier_ = false;
                    for (int i = minRow + 1; i < maxRow; i++)
                    {
                        if (haveBarrier(new Vector2(i, colIndex))) haveBarrier_ = true;
                    }
                    if (!haveBarrier_)
                    {
                        // A larger row is lower on screen, so an enemy at or below the player
                        // turns UP.
                        if (enemyPos.x >= playerPos.x)
                        {
                            if (canGo(Bomb_Direction.UP)) SetDir(Bomb_Direction.UP);
                        }
                        else
                        {
                            if (canGo(Bomb_Direction.DOWN)) SetDir(Bomb_Direction.DOWN);
                        }
                    }
                }
            }
        }
    }

    //像某个方向走会不会碰撞墙体障碍物-----------------------------------------
    bool canGo(Bomb_Direction dir)
    {
        // This probes by really stepping one frame in dir, testing overlaps and then stepping back
        // with resetMove on every path. On PassWall enemies the probe can also toggle ghost mode
        // as a side effect.
        goMove(dir);
        for (int i = 0; i < BombGameCtrl.instance._walls.Count; i++)
        {
            if (getCollisionRect().Overlaps(BombGameCtrl.instance._walls[i].getCollisionRect()))
            {
                resetMove(dir);
                return false;
            }
        }
        for (int i = 0; i < BombGameCtrl.instance._girds.Count; i++)
        {
            if (getCollisionRect().Overlaps(BombGameCtrl.instance._girds[i].getCollisionRect()))
            {
                if (enemyType != bombEnemyType.PassWall)
                {
                    resetMove(dir);
                    return false;
                }
                else GhostGirds++;
            }
        }
        if (GhostGirds > 0)
        {
            if (!isGhost) BeGhost();
            GhostGirds = 0;
        }
        else if (isGhost) OutGhost();
        // Only player bombs block the probe, while move's own collision pass also counts other
        // bombs.
        for (int i = 0; i < BombGameCtrl.instance._bombs.Count; i++)
        {
            if (BombGameCtrl.instance._bombs[i].sureReadyBomb && BombGameCtrl.instance._bombs[i].isFromPlayer)
            {
                if (getCollisionRect().Overlaps(BombGameCtrl.instance._bombs[i].getCollisionRect()))
                {
                    resetMove(dir);
                    return false;
                }
            }
        }
        resetMove(dir);
        return true;
    }

    //该逻辑已经被废弃
    void inBombsDistance()
    {
        if (enemyType == bombEnemyType.Boss2 || enemyType == bombEnemyType.Boss1)
        {
            for (int i = 0; i < BombGameCtrl.instance._bombs.Count; i++)
            {
                Vector2 result = BombAttackRange(BombGameCtrl.instance._bombs[i]);
                if (result == Vector2.left && canGo(Bomb_Direction.LEFT)) { SetDir(Bomb_Direction.LEFT); return; }
                if (result == Vector2.right && canGo(Bomb_Direction.RIGHT)) { SetDir(Bomb_Direction.RIGHT); return; }
                if (result == Vector2.up && canGo(Bomb_Direction.UP)) { SetDir(Bomb_Direction.UP); return; }
                if (result == Vector2.down && canGo(Bomb_Direction.DOWN)) { SetDir(Bomb_Direction.DOWN); return; }
            }
        }
    }

    //该逻辑已经被废弃
    Vector2 BombAttackRange(Bomb b)
    {
        // Returns the escape direction when the enemy is within fwLevel + 1 cells of the bomb on a
        // clear line. Example: bomb in column 5 with fwLevel 2 and enemy in column 7 gives 7 <= 8
        // and 7 >= 5, so the result is right.
        Vector2 enemyPos = getRowAndCol();
        Vector2 bombPOs = new Vector2(b.row, b.col);
        if (enemyPos.x == bombPOs.x)
        {
            int rowIndex = (int)enemyPos.x;
            int minCol = (int)Mathf.Min(bombPOs.y, enemyPos.y);
            int maxCol = (int)Mathf.Max(bombPOs.y, enemyPos.y);
            bool haveBarrier_ = false;
            for (int i = minCol + 1; i < maxCol; i++)
            {
                if (haveBarrier(new Vector2(rowIndex, i))) haveBarrier_ = true;
            }
            if (!haveBarrier_)
            {
                if (enemyPos.y <= bombPOs.y + (b.fwLevel + 1) && enemyPos.y >= bombPOs.y)
                {
                    Debug.LogError(" " + enemyPos.y + "  " + bombPOs.y + "向右逃走");
                    return Vector2.right;
                }
                else if (enemyPos.y >= bombPOs.y - (b.fwLevel + 1) && enemyPos.y <= bombPOs.y)
                {
                    Debug.LogError("" + enemyPos.y + "  " + bombPOs.y + "向左逃走");
                    return Vector2.left;
                }
            }
        }
        else if (enemyPos.y == bombPOs.y)
        {
            int colIndex = (int)enemyPos.y;
            int minRow = (int)Mathf.Min(bombPOs.x, enemyPos.x);
            int maxRow = (int)Mathf.Max(bombPOs.x, enemyPos.x);
            bool haveBarrier_ = false;
            for (int i = minRow + 1; i < maxRow; i++)
            {
                if (haveBarrier(new Vector2(i, colIndex))) haveBarrier_ = true;
            }
            if (!haveBarrier_)
            {
                if (enemyPos.x <= bombPOs.x + (b.fwLevel + 1) && enemyPos.x >= bombPOs.x)
                {
                    Debug.LogError(" " + enemyPos.x + " " + bombPOs.x + "向下逃走");
                    return Vector2.down;
                }
                else if (enemyPos.x >= bombPOs.x - (b.fwLevel + 1) && enemyPos.x <= bombPOs.x)
                {
                    Debug.LogError(" " + enemyPos.x + " " + bombPOs.x + "向上逃走");
                    return Vector2.up;
                }
            }
        }
        return Vector2.zero;
    }

    //判断指定网格点是否有障碍物阻塞--------------------------------
    bool haveBarrier(Vector2 pos)
    {
        // Ordinary enemies are blocked by anything isHaveThing reports; PassWall enemies are
        // blocked only by isInTieKuai cells and bombs, so soft blocks never stop their chase.
        if (enemyType != bombEnemyType.PassWall)
        {
            if (BombGameCtrl.instance.isHaveThing(pos)) return true;
        }
        else
        {
            if (BombGameCtrl.instance.isInTieKuai((int)pos.x, (int)pos.y) || BombGameCtrl.instance.isHaveBombInPos(pos)) return true;
        }
        return false;
    }

    //根据不同类型设置敌人的状态，位置等和速度---------------------------------------------------
    public void initEnemyData(float w,float h,int row, int col,float mapHeight, bombEnemyType type, string score, int stageLv,int hp = 1,bool showSlider = true,bool isBOss = false)
	{
        _girdWidth = w;
        _girdHeight = h;
        _mapHeight = mapHeight;
        this.stageLv = stageLv;
        // Without an override sprite, the enemy fills exactly one cell. Otherwise its native size
        // is scaled so the longer side fits the cell. Example: native 60x120 in a 50x50 cell gives
        // percent 50/120, so height is 50 and width is 25.
        if (showImg.overrideSprite == null)
        {
            _width = w * 1f;
            _height = h * 1f;
            size = new Vector2(_width, _height);
        }
        else
        {
            showImg.SetNativeSize();
            // size keeps the native size, while only _width and _height are fitted to the cell.
            size = showImg.GetComponent<RectTransform>().sizeDelta;
            if (size.y >= size.x)
            {
                float percent = _girdHeight / size.y;
                _height = _girdHeight;
                _width = size.x * percent;
            }
            else
            {
                float percent = _girdWidth / size.x;
                _width = _girdWidth;
                _height = size.y * percent;
            }
        }
        if (isBOss)
        {
            showImg.GetComponent<RectTransform>().sizeDelta = size;
        }
        else 
        {
            showImg.GetComponent<RectTransform>().sizeDelta = size * 0.75f;
        }
        showImg.GetComponent<RectTransform>().sizeDelta = size * 0.75f;
        // The shadow is half the image width and a tenth of its height.
        transform.Find("Shadow").GetComponent<RectTransform>().sizeDelta = new Vector2(size.x * 0.5f,size.y * 0.1f);

        // x is the column centre; y is the bottom of the row, counting rows down from mapHeight.
        // Example: w 50, h 50, col 2, row 0, mapHeight 500 gives x 125 and y 450, and adding 2 +
        // 0.18 * 50 gives 461.
        float newCellX = (col + 0.5f) * w;
        float newCellY = mapHeight - (row + 1) * h;
        transform.localPosition = new Vector3(newCellX, newCellY+2 + _height * 0.18f);

        //尝试缓动
        Sequence s = DOTween.Sequence();
        // Each enemy gets its own random duration, so the squash animations are not in step. The
        // Yoyo loop of -1 runs until the tween is killed.
        float _duration = Random.Range(0.3f,0.8f);
        Tweener t1 = showImg.GetComponent<RectTransform>().DOScaleY(0.98f, _duration);
        s.Append(t1);
        Tweener t2 = showImg.GetComponent<RectTransform>().DOScaleY(1.0f, _duration);
        s.Append(t2);
        s.SetLoops(-1, LoopType.Yoyo);

        // This must be set before the switch below, because the speed factor depends on it.
        enemyType = type;

        // int.Parse throws if GetScore does not return an integer string. Each stage above 1 adds
        // 20, so base 100 at stage 3 becomes 140.
        int s_ = int.Parse(BombGameCtrl.instance.GetScore(score));
        s_ += (stageLv - 1) * 20;
        this.score = BombGameCtrl.instance.SetScore(s_.ToString());

        // This multiplies the current speed, so calling initEnemyData twice compounds it. Example:
        // Shoot at stage 2 gives 2 * 1.3 + 0.6 = 3.2. Types without a case keep their speed.
        switch (enemyType)
        {
            case bombEnemyType.Normal:
                speed = speed + (stageLv - 1) * 0.4f;
                break;
            case bombEnemyType.Bomb:
                speed = speed * 1.1f + (stageLv - 1) * 0.4f;
                break;
            case bombEnemyType.Shoot:
                speed = speed * 1.3f + (stageLv - 1) * 0.6f;
                break;
            case bombEnemyType.PassWall:
                speed = speed * 0.8f + (stageLv - 1) * 0.7f;
                break;
            case bombEnemyType.Boss2:
                speed = speed * 1.2f + (stageLv - 1) * 0.4f;
                break;
            case bombEnemyType.Accelerate:
                speed = speed * 1.5f + (stageLv - 1) * 0.6f;
                break;
            default:
                break;
        }
        // Bosses gain 4 hit points per stage above 1, and others gain 1. Example: a base of 3 at
        // stage 3 gives 11 for a boss and 5 otherwise.
        if (isBOss)
        {
            this.hp = BombGameCtrl.instance.GetString(hp + (stageLv - 1) * 4);
        }
        else
        {
            this.hp = BombGameCtrl.instance.GetString(hp + (stageLv - 1));
        }
        slider.maxValue = BombGameCtrl.instance.GetInt(this.hp) ;
        slider.value = BombGameCtrl.instance.GetInt(this.hp);

        // From stage 2 on, the bar is shown even when showSlider is false.
        if (showSlider || stageLv >= 2)
            slider.gameObject.SetActive(true);
        else
            slider.gameObject.SetActive(false);
        updateSlider();
	}

    //设置敌人方向-----------------------------------
	public void SetDir(Bomb_Direction d)
	{
        // Only LEFT and RIGHT change rotation, so moving up or down keeps the last horizontal
        // facing.
        if (enemyDir != d)
        {
            enemyDir = d;
            switch (enemyDir)
            {
                case Bomb_Direction.LEFT:
                    transform.rotation = Quaternion.Euler(0, 180, 0);
                    // The slider's world rotation is reset so it does not flip with the parent's
                    // 180-degree turn.
                    slider.transform.rotation = Quaternion.Euler(0,0,0);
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

    //设置显示图像---------------------------------
	public void setSprite(Sprite sp)
	{
        showImg.overrideSprite = sp;
	}

    //沿着当前方向移动---------------------------------------------------------
    public void goMove(Bomb_Direction dir)
    {
        // goMove and resetMove use the same magnitude within one frame, so calling them in
        // sequence for the same dir and speed returns the enemy to where it started.
        Vector2 add = Vector2.zero;
        switch (dir)
        {
            case Bomb_Direction.UP:
                add = new Vector2(0, speed * 60 * Time.deltaTime);
                break;
            case Bomb_Direction.DOWN:
                add = new Vector2(0, -speed * 60 * Time.deltaTime);
                break;
            case Bomb_Direction.LEFT:
                add = new Vector2(-speed * 60 * Time.deltaTime, 0);
                break;
            case Bomb_Direction.RIGHT:
                add = new Vector2(speed * 60 * Time.deltaTime, 0);
                break;
            default:
                break;
        }
        transform.localPosition = new Vector3(transform.localPosition.x + add.x, transform.localPosition.y + add.y, 0);
    }

    //回退-------------------------------
    public void resetMove(Bomb_Direction dir)
    {
        Vector2 add = Vector2.zero;
        switch (dir)
        {
            case Bomb_Direction.UP:
                add = new Vector2(0, -speed * 60 * Time.deltaTime);
                break;
            case Bomb_Direction.DOWN:
                add = new Vector2(0, speed * 60 * Time.deltaTime);
                break;
            case Bomb_Direction.LEFT:
                add = new Vector2(speed * 60 * Time.deltaTime, 0);
                break;
            case Bomb_Direction.RIGHT:
                add = new Vector2(-speed * 60 * Time.deltaTime, 0);
                break;
            default:
                break;
        }
        transform.localPosition = new Vector3(transform.localPosition.x + add.x, transform.localPosition.y + add.y, 0);
    }

    //继续走（和其他物体碰撞回退需要）------------------------------
    public void goWalk()
    {
        // The same step as goMove, but along the stored enemyDir.
        Vector2 add = Vector2.zero;
        switch (enemyDir)
        {
            case Bomb_Direction.UP:
                add = new Vector2(0, speed * 60 * Time.deltaTime);
                break;
            case Bomb_Direction.DOWN:
                add = new Vector2(0, -speed * 60 * Time.deltaTime);
                break;
            case Bomb_Direction.LEFT:
                add = new Vector2(-speed * 60 * Time.deltaTime, 0);
                break;
            case Bomb_Direction.RIGHT:
                add = new Vector2(speed * 60 * Time.deltaTime, 0);
                break;
            default:
                break;
        }
        transform.localPosition = new Vector3(transform.localPosition.x + add.x, transform.localPosition.y + add.y, 0);
    }

    public void resertWalk()//回退敌人移动-----------------------
    {
        // This reverses goWalk's step, again using enemyDir, so it must run before SetDir changes
        // the direction below.
        Vector2 add = Vector2.zero;
        switch (enemyDir)
        {
            case Bomb_Direction.UP:
                add = new Vector2(0, -speed * 60 * Time.deltaTime);
                break;
            case Bomb_Direction.DOWN:
                add = new Vector2(0, speed * 60 * Time.deltaTime);
                break;
            case Bomb_Direction.LEFT:
                add = new Vector2(speed * 60 * Time.deltaTime, 0);
                break;
            case Bomb_Direction.RIGHT:
                add = new Vector2(-speed * 60 * Time.deltaTime, 0);
                break;
            default:
                break;
        }
        transform.localPosition = new Vector3(transform.localPosition.x + add.x, transform.localPosition.y + add.y, 0);


        //自动改变方向--------------------------------------------
        ArrayList temp = new ArrayList();
        // temp holds the direction values 0 to 3 except the current one, so each of the other
        // three is picked with one-third chance.
        int m = 3;
        int c = (int)enemyDir;
        for (int i = 0; i <= m; i++)
        {
            if (i != c)
            {
                temp.Add(i);
            }
        }
        SetDir((Bomb_Direction)temp[Random.Range(0, temp.Count)]);
    }

    //拿到碰撞盒大小-------------------------------------
    public Rect getCollisionRect()
    {
        // The hit box is 70% of the display size. It is centred horizontally on the position and
        // spans from 0.25h below y to 0.75h above it. Example: a 50x50 display gives a 35x35 box
        // starting at x - 17.5 and y - 8.75.
        float w = _width*0.7f;
        float h = _height*0.7f;
        float pX = transform.localPosition.x - w * 0.5f;
        float pY = transform.localPosition.y;
        return new Rect(pX, pY - 0.25f * h, w, h);
    }

    //拿到敌人行列下标
    public Vector2 getRowAndCol()
    {
        Vector2 E_RowAndCol = Vector2.zero;
        float pX = transform.localPosition.x;
        // The 30-unit lift shifts which cell counts as occupied. Example: mapHeight 500, y 461 and
        // cell height 50 give (500 - 491) / 50 = 0.18, so row 0. The int cast truncates toward
        // zero.
        float pY = transform.localPosition.y+30f;
        int c = (int)(pX / _girdWidth);
        int r = (int)((_mapHeight - pY) / _girdHeight);
        E_RowAndCol.x = r;
        E_RowAndCol.y = c;
        return E_RowAndCol;
    }

    //敌人死亡
    public void goDie(bool isFormPLayer)
    {
        playerState = Bomb_State.Dead;
        // Score is only awarded when the player caused the death.
        if(isFormPLayer)BombGameCtrl.instance.addScore(score);
    }

    //敌人受伤------------
    public virtual bool isDeadByHurt(int damage, bool isFormPlayer)//敌人受伤 damge--伤害 isFormPlayer是否是玩家引发
    {
        if (!isWhoseYourDaddy)//无敌时间为0时执行
        {
            // hp is decoded, reduced, and stored again as a string. The method returns true only
            // on the hit that brings it to 0 or below.
            int _hp = BombGameCtrl.instance.GetInt(hp);
            _hp -= damage;
            hp = BombGameCtrl.instance.GetString(_hp);
            if (_hp <= 0)
            {
                hp = "0|";
                goDie(isFormPlayer);
                updateSlider();
                return true;
            }
            else
            {
                // Stopping by name first makes a new hit restart the blink instead of running two
                // copies at once.
                StopCoroutine("goBlink");
                StartCoroutine("goBlink");
                updateSlider();
                return false;
            }
        }
        return false;
    }

    //协程控制闪烁--------------------
    protected virtual IEnumerator goBlink()
    {
        if (enemyType == bombEnemyType.Accelerate)
        {
            // The cast assumes every Accelerate enemy is a BombAccelerate; any other object of
            // that type would throw here.
            BombAccelerate bombAccelerate = (BombAccelerate)this;
            bombAccelerate.endAcc();
        }
        // The enemy is invulnerable for the full second and stands Idle for the first half of it.
        isWhoseYourDaddy = true;
        playerState = Bomb_State.Idle;

        // The fade loops indefinitely and is only stopped by the Kill after the second wait.
        Tweener t = showImg.DOFade(0.1f,0.1f).SetLoops(-1, LoopType.Yoyo);
        showImg.DOColor(new UnityEngine.Color(1, 0, 0), 0.25f);

        yield return new WaitForSeconds(0.5f);
        playerState = Bomb_State.Walk;
        // The three-argument Color has alpha 1, so the enemy is shown fully opaque while the fade
        // tween keeps running.
        showImg.color = new UnityEngine.Color(original.r, original.g, original.b);

        yield return new WaitForSeconds(0.5f);
        if(t!=null)
        {
            t.Pause();
            t.Kill(false);
        }
        showImg.color = original;
        isWhoseYourDaddy = false;
    }

    //进入鬼魂模式和退出--------------
    void BeGhost()
    {
        isGhost = true;
        showImg.color = new Color(1, 1, 1, 0.5f);
        // This is undone exactly by OutGhost's doubling, as long as isGhost keeps the two calls
        // paired.
        speed *= 0.5f;
        transform.Find("Shadow").gameObject.SetActive(false);
    }
    void OutGhost()
    {
        isGhost = false;
        // Exit restores plain white, not the colour captured in Awake.
        showImg.color = Color.white;
        speed *= 2;
        transform.Find("Shadow").gameObject.SetActive(true);
    }

    //判断敌人和玩家的距离过近时不出生敌人------------------------
     public bool DistacneForPlayer()
	{
		Vector2 pLayerIndex = BombGameCtrl.instance.player.getRowAndCol();
		Vector2 enemyIndex= getRowAndCol();
        //敌人和玩家在这个范围重叠会引发同地互相踢不动问题
		if (enemyIndex.x < pLayerIndex.x - 6 || enemyIndex.x > pLayerIndex.x + 6 || enemyIndex.y < pLayerIndex.y - 8 || enemyIndex.y > pLayerIndex.y + 8) return false;
		return true;
	}

   //判断敌人自身坐标是否在地图内
    public bool isValidPos()
    {
        float py = _mapHeight - transform.localPosition.y;
        float px = transform.localPosition.x;

        // The cast truncates toward zero, so a point just above the map gives row 0. The py >= 0
        // and px >= 0 tests catch that case.
        int row = (int)(py / _girdHeight);
        int col = (int)(px / _girdWidth);

        if (row >= 0 && row < BombGameCtrl.instance.totalRow && col >= 0 && col < BombGameCtrl.instance.totalcol 
            && py >= 0 && px >= 0)
        {
            return true;
        }
        return false;
    }
    //地图改变的时候可能敌人自身坐标超过地图会回地图终点的缩小的地图------------
    public void limitInValidPos()
    {
        if(!isValidPos())
        {
            Debug.LogError("不合格的位置type=" + this.GetType().Name + "@gameobjectname=" + gameObject.name);
            // limitInMapPos supplies the row in x and the column in y, and the enemy is placed
            // with the same formula as initEnemyData.
            Vector2 V2 = BombGameCtrl.instance.limitInMapPos();
            int r = (int)V2.x;
            int c = (int)V2.y;

            float newCellX = (c + 0.5f) * _girdWidth;
            float newCellY = _mapHeight - (r + 1) * _girdHeight;
            transform.localPosition = new Vector3(newCellX, newCellY+2 + _height * 0.18f);

        }
    }
}
