/*
 * Start, or any later re-enable, calls StartGame, which resets the game-over flag, score and stage
 * and then calls BuildStage. BuildStage destroys everything in the six tracking lists before it
 * lays out a new grid. Each Update steps a walking player and undoes any step that overlaps a
 * wall, block or ready bomb, applies and removes the props it touches, calls isDeadByHurt on enemy
 * contact, and schedules BuildStage for the next stage once _enemys is empty. GameOver cancels
 * that schedule and shows the final score. Scores pass around as "n|" strings and are read back
 * through GetInt.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

// Controller of the bomber mini-game: builds the stage grid when it opens (a border and pillars of walls, breakable
// blocks, the player at row 1 col 1, a few enemies), moves the player and keeps it out of walls, blocks and bombs,
// drops its bombs (putBomb), gives the props it picks up, hurts it on enemy contact, keeps the score and the values
// as "n|" strings, goes to the next stage when no enemy is left, and ends the game.
public class BombGameCtrl : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; MEat_JoyStick reaches the player through it.
    /// </summary>
    public static BombGameCtrl instance;

    public Transform gameLayer;
    public Transform effLayer;
    public GameObject prowTips;
    public GameObject CountTips;

    public BombPlayerCtrl player;
    public BombGird wallPrefab;
    public BombGird girdPrefab;
    public BombProp propPrefab;
    public BombEnemyBase enemyPrefab;
    public BombShootEnemy shootEnemyPrefab;
    public BombAccelerate accelerateEnemyPrefab;
    public GameObject bombEffect;

    public Sprite[] bombSp;
    public Sprite[] propSp;
    public AudioClip audio_Shoot;

    public int totalRow = 13;
    public int totalcol = 11;
    public float girdWidth = 90f;
    public float girdHeight = 90f;
    /// <summary>
    /// Awake copies this into firstStageLv, so every new game restarts from the inspector value
    /// even after stage clears have raised it.
    /// </summary>
    public int stageLv = 1;
    /// <summary>
    /// Passed unchanged to initPlayerData; GetInt reads "3|" as 3.
    /// </summary>
    public string playerHp = "3|";
    public float playerSpeed = 2f;
    /// <summary>
    /// Handed to every enemy in initEnemyData, in the same "n|" form that addScore adds up.
    /// </summary>
    public string enemyScore = "100|";

    public List<BombGird> _walls = new List<BombGird>();
    public List<BombGird> _girds = new List<BombGird>();
    public List<Bomb> _bombs = new List<Bomb>();
    public List<BombBullet> _enemyBullets = new List<BombBullet>();
    public List<BombEnemyBase> _enemys = new List<BombEnemyBase>();
    public List<BombProp> _props = new List<BombProp>();

    [HideInInspector]
    public bool isGameOver;

    private string score = "0|";
    private float mapHeight;
    private bool isStarted;
    private bool isStageClear;
    private int firstStageLv = 1;

    private Text scoreText;
    private Text stageText;
    private GameObject gameOverPanel;
    private Text gameOverScoreText;

    private void Awake()
    {
        instance = this;
        firstStageLv = stageLv;

        scoreText = transform.Find("UILayer/Score/Text").GetComponent<Text>();
        stageText = transform.Find("UILayer/Stage/Text").GetComponent<Text>();
        gameOverPanel = transform.Find("UILayer/GameOver").gameObject;
        gameOverScoreText = gameOverPanel.transform.Find("Score").GetComponent<Text>();
    }

    void OnEnable()
    {
        // OnEnable runs before Start on the first activation, so isStarted keeps the first game
        // from starting twice; later re-activations restart the game here.
        if (isStarted)
        {
            StartGame();
        }
    }

    void Start()
    {
        isStarted = true;
        StartGame();
    }

    void StartGame()
    {
        isGameOver = false;
        stageLv = firstStageLv;
        score = "0|";
        scoreText.text = "0";
        gameOverPanel.SetActive(false);
        BuildStage();
    }

    void BuildStage()
    {
        isStageClear = false;
        // ClearStage must run before the layout, and mapHeight must be set before addGird passes
        // it to setWHRC.
        ClearStage();
        mapHeight = totalRow * girdHeight;
        stageText.text = stageLv.ToString();

        for (int r = 0; r < totalRow; r++)
        {
            for (int c = 0; c < totalcol; c++)
            {
                // The border and every cell whose row and column are both even become walls; on 13
                // by 11 that gives a frame plus pillars at (2,2), (2,4) and so on.
                if (r == 0 || c == 0 || r == totalRow - 1 || c == totalcol - 1 || (r % 2 == 0 && c % 2 == 0))
                {
                    _walls.Add(addGird(wallPrefab, BombGirdType.TieKuai, r, c));
                }
                else if (r + c > 3 && Random.Range(0, 10) < 4)
                {
                    // Every other cell gets a block with a chance of 4 in 10 (Random.Range(0,10)
                    // gives 0 to 9), but only when r + c > 3, which keeps (1,1), (1,2) and (2,1)
                    // open around the player's start.
                    _girds.Add(addGird(girdPrefab, BombGirdType.Gird, r, c));
                }
            }
        }

        player.playerState = Bomb_State.Idle;
        player.dirKey = 0;
        // The player always starts at row 1, col 1.
        player.initPlayerData(girdWidth, girdHeight, 1, 1, mapHeight, playerSpeed, playerHp);

        List<Vector2> cells = new List<Vector2>();
        for (int r = 1; r < totalRow - 1; r++)
        {
            for (int c = 1; c < totalcol - 1; c++)
            {
                // Enemy cells need r + c of at least 8, which keeps them away from the start, and
                // must hold no wall, block or bomb.
                if (r + c >= 8 && !isHaveThing(new Vector2(r, c)))
                {
                    cells.Add(new Vector2(r, c));
                }
            }
        }
        bombEnemyType[] types = { bombEnemyType.Normal, bombEnemyType.Shoot, bombEnemyType.PassWall, bombEnemyType.Accelerate };
        // Stage 1 places 3 enemies (Normal, Shoot, PassWall), and stage 3 places 5, the fifth
        // cycling back to Normal; the loop stops early if free cells run out.
        int count = 2 + stageLv;
        for (int i = 0; i < count && cells.Count > 0; i++)
        {
            int index = Random.Range(0, cells.Count);
            addEnemy(types[i % types.Length], (int)cells[index].x, (int)cells[index].y);
            // Removing the chosen cell keeps two enemies off the same cell.
            cells.RemoveAt(index);
        }
    }

    void ClearStage()
    {
        foreach (BombGird g in _walls) Destroy(g.gameObject);
        foreach (BombGird g in _girds) Destroy(g.gameObject);
        foreach (Bomb b in _bombs)
        {
            b.CancelInvoke();
            Destroy(b.gameObject);
        }
        foreach (BombBullet b in _enemyBullets) Destroy(b.gameObject);
        foreach (BombEnemyBase e in _enemys) Destroy(e.gameObject);
        foreach (BombProp p in _props) Destroy(p.gameObject);
        _walls.Clear();
        _girds.Clear();
        _bombs.Clear();
        _enemyBullets.Clear();
        _enemys.Clear();
        _props.Clear();
    }

    BombGird addGird(BombGird prefab, BombGirdType type, int r, int c)
    {
        BombGird gird = Instantiate(prefab);
        gird.transform.SetParent(gameLayer, false);
        gird.gird_type = type;
        gird.setWHRC(girdWidth, girdHeight, r, c, mapHeight);
        return gird;
    }

    void addEnemy(bombEnemyType type, int r, int c)
    {
        // Only Shoot and Accelerate have their own prefabs; Normal and PassWall both use
        // enemyPrefab and differ only in the type passed to initEnemyData.
        BombEnemyBase prefab = enemyPrefab;
        if (type == bombEnemyType.Shoot)
        {
            prefab = shootEnemyPrefab;
        }
        else if (type == bombEnemyType.Accelerate)
        {
            prefab = accelerateEnemyPrefab;
        }
        BombEnemyBase enemy = Instantiate(prefab);
        enemy.transform.SetParent(gameLayer, false);
        enemy.initEnemyData(girdWidth, girdHeight, r, c, mapHeight, type, enemyScore, stageLv);
        _enemys.Add(enemy);
    }

    public void addProp(int r, int c)
    {
        BombProp prop = Instantiate(propPrefab);
        prop.transform.SetParent(gameLayer, false);
        // Integer Random.Range excludes its upper bound, so the value is 2, 3 or 4, the three
        // BombPropType values.
        prop.initProp((BombPropType)Random.Range(2, 5), r, c, girdWidth, girdHeight, mapHeight);
        _props.Add(prop);
    }

    public void putBomb()
    {
        if (isGameOver || player.playerState == Bomb_State.Dead) return;
        // A bomb is refused when the player already has its maximum number out, or when its
        // current cell already holds one.
        if (player.currentBombCount >= player.getMaxCount()) return;
        Vector2 rc = player.getRowAndCol();
        if (isHaveBombInPos(rc)) return;
        player.dropBombPos((int)rc.x, (int)rc.y);
    }

    void Update()
    {
        if (isGameOver || player.playerState == Bomb_State.Dead) return;

        // Only a walking player moves; a blocked step is undone with resertWalk, and the blocking
        // cell's standPos is then passed to VerticalOffset.
        if (player.playerState == Bomb_State.Walk)
        {
            player.goWalk();
            Vector2 block;
            if (isPlayerBlocked(out block))
            {
                player.resertWalk();
                player.VerticalOffset(block);
            }
        }

        Rect rect = player.getCollisionRect();
        // The loop runs backwards so that RemoveAt does not skip the next prop; every prop touched
        // in one frame is applied.
        for (int i = _props.Count - 1; i >= 0; i--)
        {
            if (!_props[i].getCollisionRect().Overlaps(rect)) continue;
            switch (_props[i]._type)
            {
                case BombPropType.BombCount:
                    player.addDBCount();
                    break;
                case BombPropType.BombRange:
                    player.addPowLv();
                    break;
                case BombPropType.Speed:
                    player.openExtraSpeed();
                    break;
            }
            Destroy(_props[i].gameObject);
            _props.RemoveAt(i);
        }

        for (int i = 0; i < _enemys.Count; i++)
        {
            if (_enemys[i].playerState != Bomb_State.Dead && _enemys[i].getCollisionRect().Overlaps(rect))
            {
                // Because of the break, at most one enemy hurts the player per frame; enemies in
                // the Dead state are ignored even while they are still listed.
                player.isDeadByHurt(1);
                break;
            }
        }

        // isStageClear stops a second Invoke during the 1.5 s before BuildStage runs, and
        // BuildStage resets it; GameOver cancels this pending call.
        if (!isGameOver && !isStageClear && _enemys.Count == 0)
        {
            isStageClear = true;
            stageLv++;
            Invoke("BuildStage", 1.5f);
        }
    }

    bool isPlayerBlocked(out Vector2 block)
    {
        // Checks walls, then blocks, then bombs, and reports only the first overlap it finds.
        Rect rect = player.getCollisionRect();
        block = Vector2.zero;
        for (int i = 0; i < _walls.Count; i++)
        {
            if (rect.Overlaps(_walls[i].getCollisionRect()))
            {
                block = standPos(_walls[i].row, _walls[i].col);
                return true;
            }
        }
        for (int i = 0; i < _girds.Count; i++)
        {
            if (rect.Overlaps(_girds[i].getCollisionRect()))
            {
                block = standPos(_girds[i].row, _girds[i].col);
                return true;
            }
        }
        for (int i = 0; i < _bombs.Count; i++)
        {
            // A bomb blocks only once its sureReadyBomb flag is set and the player is not in its
            // cantCollisionObjs.
            if (_bombs[i].sureReadyBomb && !_bombs[i].cantCollisionObjs.Contains(player) && rect.Overlaps(_bombs[i].getCollisionRect()))
            {
                block = standPos(_bombs[i].row, _bombs[i].col);
                return true;
            }
        }
        return false;
    }

    Vector2 standPos(int r, int c)
    {
        // Gives a point centred horizontally and 20 units above the bottom edge of cell (r, c),
        // with row 0 at the top: with 90-unit cells and 13 rows, mapHeight is 1170, so (1, 2)
        // gives (225, 1010).
        return new Vector2((c + 0.5f) * girdWidth, mapHeight - (r + 1) * girdHeight + 20);
    }

    public bool isInTieKuai(int r, int c)
    {
        // Any cell outside the grid counts as a wall, so callers need no bounds check of their
        // own.
        if (r < 0 || c < 0 || r >= totalRow || c >= totalcol) return true;
        return _walls.Exists(w => w.row == r && w.col == c);
    }

    public bool isHaveBombInPos(Vector2 pos)
    {
        // Throughout this class a Vector2 cell carries the row in x and the column in y.
        return _bombs.Exists(b => b.row == (int)pos.x && b.col == (int)pos.y);
    }

    public bool isHaveThing(Vector2 pos)
    {
        int r = (int)pos.x;
        int c = (int)pos.y;
        return isInTieKuai(r, c) || _girds.Exists(g => g.row == r && g.col == c) || isHaveBombInPos(pos);
    }

    public Vector2 limitInMapPos()
    {
        List<Vector2> cells = new List<Vector2>();
        for (int r = 0; r < totalRow; r++)
        {
            for (int c = 0; c < totalcol; c++)
            {
                // Scans the whole grid, border included, although border cells are walls and never
                // qualify.
                if (!isHaveThing(new Vector2(r, c)))
                {
                    cells.Add(new Vector2(r, c));
                }
            }
        }
        // Falls back to (1, 1) when every cell is taken.
        if (cells.Count == 0) return new Vector2(1, 1);
        return cells[Random.Range(0, cells.Count)];
    }

    public int GetInt(string s)
    {
        // Parses the text before the first '|', so "100|" gives 100; a string that does not start
        // with a number makes int.Parse throw.
        return int.Parse(s.Split('|')[0]);
    }

    public string GetString(int n)
    {
        return n + "|";
    }

    public string GetScore(string s)
    {
        return s.Split('|')[0];
    }

    public string SetScore(string s)
    {
        return s + "|";
    }

    public void addScore(string s)
    {
        // Both values are parsed, summed and stored back in "n|" form: a score of "0|" plus "100|"
        // becomes "100|", shown as 100.
        score = GetString(GetInt(score) + GetInt(s));
        scoreText.text = GetInt(score).ToString();
    }

    public void GameOver()
    {
        isGameOver = true;
        // Cancels a stage switch that Update has already scheduled, so a game that ends just after
        // a clear builds no further stage.
        CancelInvoke("BuildStage");
        gameOverScoreText.text = GetInt(score).ToString();
        gameOverPanel.SetActive(true);
        RiskGame risk = FindObjectOfType<RiskGame>();
        // When a RiskGame exists, the score number goes to tjScore along with "7", and its
        // callback deactivates this object; without one, the game-over panel stays up.
        if (risk != null) risk.tjScore(GetScore(score), "7", () => gameObject.SetActive(false));
    }
}
