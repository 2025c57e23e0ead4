/*
 * Spawns a MagicBall from this tile every two seconds and sends it in a straight line, ten
 * Config.width lengths along one of four directions chosen by dir. rotate() turns the image and
 * all later shots a quarter step. The damage string is encrypted in Start and decrypted for each
 * ball and when saving.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using LitJson;

public class MutlMagicOrganEvent : UiImageCrl
{
    //直线移动的小法阵
    public Image image;
    public MagicBall magicBallPre;
    Tweener tw;
    bool isShoot = false;
    float Timer =0;
    public int dir = 1;
    /// <summary>
    /// Plain text until Start runs, then its encrypted form; read it through Damage.
    /// </summary>
    public string damage = "0";

    public string Damage {
        get { return JHCodeUtil.Decrypt(damage, "YOUR_16CHAR_KEY!"); }
    }

    public void Start()
    {
        base.Start();
        image.transform.rotation = Quaternion.Euler(new Vector3(0, 0, getRotatonByDir()));
        damage = JHCodeUtil.Encrypt(damage, "YOUR_16CHAR_KEY!");
        // Starting the timer here delays the first shot by two seconds.
        Timer = Time.time;
    }
    public override void moveIn(bool isBorn)
    {

    }

    public override void TriggerEvent()
    {
    }

    public void shoot()
    {
        var ball = GameObject.Instantiate(magicBallPre, Explore.Instance.mapInfo.getGameLayer(), false);
        ball.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + 0.5f, this.transform.position.z);
        ball.startIndex = index;
        ball.damage = Damage;
        ball.transform.rotation = Quaternion.Euler(new Vector3(0, 0, getRotatonByDir()));
        // Linear two-second move. When it ends, a ballDie effect plays at the ball's position and
        // its particles stop.
        ball.transform.DOBlendableLocalMoveBy(getMoveVecByDir(), 2).SetEase(Ease.Linear).OnComplete(() =>
        {
            Explore.Instance.mapInfo.ShowEffect("ballDie", ball.transform.parent, ball.transform.position);
            ball.GetComponentInChildren<ParticleSystem>().Stop();
        });

    }
    
    void Update()
    {
        // After two seconds the timer restarts and one ball is fired, so a slow frame never queues
        // extra shots.
        if (Time.time>Timer+2f)
        {
            Timer = Time.time;
            isShoot = true;
        }
        if (isShoot)
        {
            shoot();
            isShoot = false;
        }
    }

    public void rotate()
    {
        // dir cycles 1, 2, 3, 4, 1. The running tween is killed first so two tweens never drive
        // the image at once.
        dir++;
        if (dir > 4)
            dir = 1;
        if (tw != null)
        {
            tw.Kill();
            tw = null;
        }
        tw = image.transform.DORotate(new Vector3(0, 0, getRotatonByDir()), 0.5f);
    }

    public override string getDesJson()
    {
        var jd = getOriginalTileData();
        jd["dir"] = dir;
        if (isRunning())
        {
            // The decrypted damage is saved while isRunning() is true, and the field as held
            // otherwise.
            jd["damage"] = Damage;
        }
        else
        {
            jd["damage"] = damage;
        }
        return jd.ToJson();
    }

    public override void decodeJson(string json)
    {
        base.decodeJson(json);
        JsonData jd = JHJsonUtils.getJson(json);
        IDictionary dic = jd as IDictionary;
        foreach (string key in dic.Keys)
        {
            switch (key)
            {
                case "dir":
                    dir = JHJsonUtils.optionInt(jd, key);
                    break;
                case "damage":
                    damage = JHJsonUtils.optionString(jd, key);
                    break;
            }
        }
    }

    int getRotatonByDir()
    {
        // dir 1..4 maps to 0, -90, -180 and -270 degrees, a quarter turn clockwise each step. Any
        // other value gives 0.
        int r = 0;
        switch (dir)
        {
            case 1:
                r = 0;
                break;
            case 2:
                r = -90;
                break;
            case 3:
                r = -180;
                break;
            case 4:
                r = -270;
                break;
        }
        return r;
    }

    Vector3 getMoveVecByDir()
    {
        // Matches getRotatonByDir: 1 moves right, 2 down, 3 left and 4 up. Any other dir yields a
        // zero vector, so the ball stays where it spawned.
        var vec = Vector3.zero;

        switch (dir)
        {
            case 1:
                vec = new Vector3(1,0,0)*Config.width*10;
                break;
            case 2:
                vec = new Vector3(0, -1, 0) * Config.width * 10;
                break;
            case 3:
                vec = new Vector3(-1,0,0) * Config.width * 10;
                break;
            case 4:
                vec = new Vector3(0, 1, 0) * Config.width * 10;
                break;
        }
        return vec;
    }
}
