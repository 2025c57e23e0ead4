/*
 * Runs one round of the tank mini-game as a singleton reached through instance. Awake caches the
 * UI texts, and StartGame resets score, base HP and the player. Bullets report kills and base hits
 * back through EnemyKilled and BaseHurt. HP and score travel as "n|" strings, read with getfloat
 * and written with GetString. The round ends when base HP reaches zero or PlayerDeath is called;
 * this sets Stop, so later hits are ignored.
 */
using UnityEngine;
using UnityEngine.UI;

// Controller of the tank mini-game: its layers and state, the values kept as "n|" strings, the score (ScoreManager),
// the base's HP, the prop counters and warnings and the end of the game.
public class TankGameCtrl : MonoBehaviour
{
    public static TankGameCtrl instance;

    public Transform UILayer;
    public Transform mapLayer;
    public GameStates gameStates = GameStates.Ready;

    public AudioClip audioPlayerDeath;
    public AudioClip audioSpeed;
    public AudioClip audioProp;

    public string initialBaseHp = "20|";
    public int enemyScore = 10;

    private string baseHp = "20|";
    private ScoreManager scoreManager = new ScoreManager();
    private bool isStarted;

    private Text stoneNumText;
    private Text leafNumText;
    private Text warningText;
    private Text scoreText;
    private Text baseHpText;
    private GameObject gameOverPanel;
    private Text gameOverScoreText;

    private void Awake()
    {
        instance = this;

        // Each path must exist under UILayer; a missing child makes Find return null and the
        // GetComponent call throw.
        stoneNumText = UILayer.Find("StoneProp/Text").GetComponent<Text>();
        leafNumText = UILayer.Find("LeafProp/Text").GetComponent<Text>();
        warningText = UILayer.Find("Warning").GetComponent<Text>();
        scoreText = UILayer.Find("Score/Text").GetComponent<Text>();
        baseHpText = UILayer.Find("BaseHp/Text").GetComponent<Text>();
        gameOverPanel = UILayer.Find("GameOver").gameObject;
        gameOverScoreText = gameOverPanel.transform.Find("Score").GetComponent<Text>();
    }

    void OnEnable()
    {
        // Unity calls OnEnable before Start on the first activation, so the flag skips that call
        // and only later re-enables restart the round.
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
        scoreManager = new ScoreManager();
        scoreText.text = scoreManager.getScore();
        baseHp = initialBaseHp;
        baseHpText.text = getfloat(baseHp).ToString();
        warningText.gameObject.SetActive(false);
        gameOverPanel.SetActive(false);

        PlayerInfo player = PlayerInfo.instance;
        if (player != null)
        {
            player.RefreshPlayer();
            // Zeroing the velocity clears motion left over from the last round.
            player.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            player.gameObject.SetActive(true);
            player.isAlive = true;
        }
        gameStates = GameStates.Playing;
    }

    public void playAudio(AudioClip clip, bool isStop)
    {
        if (AppGlobal.UM != null)
        {
            AppGlobal.UM.playAudio(clip, isStop);
        }
    }

    public float getfloat(string s)
    {
        // Only the part before the first '|' is parsed, e.g. "20|" gives 20; parsing uses the
        // current culture.
        return float.Parse(s.Split('|')[0]);
    }

    public string GetString(float f)
    {
        return f + "|";
    }

    public void GetStonePropNum(int num)
    {
        stoneNumText.text = num.ToString();
    }

    public void GetLeafPropNum(int num)
    {
        leafNumText.text = num.ToString();
    }

    public void ToShowWarning(string msg, float time)
    {
        warningText.text = msg;
        warningText.gameObject.SetActive(true);
        // Cancelling first restarts the timer, so an earlier warning's timeout cannot hide a newer
        // message early.
        CancelInvoke("HideWarning");
        Invoke("HideWarning", time);
    }

    void HideWarning()
    {
        warningText.gameObject.SetActive(false);
    }

    public void BaseHpAdd(int add)
    {
        // Healing is capped at the starting HP: 15 plus 10 against an initial 20 gives 20.
        baseHp = GetString(Mathf.Min(getfloat(baseHp) + add, getfloat(initialBaseHp)));
        baseHpText.text = getfloat(baseHp).ToString();
    }

    public void BaseHurt(float attack)
    {
        if (gameStates != GameStates.Playing) return;
        baseHp = GetString(getfloat(baseHp) - attack);
        // A hit that goes below zero, such as 3 minus 5, is clamped to "0|" before the game ends.
        if (getfloat(baseHp) <= 0)
        {
            baseHp = "0|";
            GameOver();
        }
        baseHpText.text = getfloat(baseHp).ToString();
    }

    public void EnemyKilled()
    {
        scoreManager.addScore(enemyScore + "|");
        scoreText.text = scoreManager.getScore();
    }

    public void PlayerDeath()
    {
        GameOver();
    }

    void GameOver()
    {
        gameStates = GameStates.Stop;
        gameOverScoreText.text = scoreManager.getScore();
        gameOverPanel.SetActive(true);
        RiskGame risk = FindObjectOfType<RiskGame>();
        // The callback given to tjScore deactivates this object; a later reactivation goes through
        // OnEnable and starts a new round.
        if (risk != null) risk.tjScore(scoreManager.getScore(), "1", () => gameObject.SetActive(false));
    }
}
