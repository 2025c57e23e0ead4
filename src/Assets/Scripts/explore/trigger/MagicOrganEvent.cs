/*
 * Runs a turret tile facing one of four directions. Triggering it offers two choices: fire a ball
 * along the facing, or turn a quarter step clockwise. dir drives both the image rotation and the
 * ball's travel vector. The damage string is encrypted in Start and decrypted into each ball, and
 * dir and damage are saved to and read from JSON.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using LitJson;

public class MagicOrganEvent : UiImageCrl {

    private const string keyStr = "YOUR_KEY_16CHARS";

    public int dir = 1;//1,2,3,4
    public string damage = "0";
    public MagicBall magicBallPre;
    public Image image;

    public string Damage {
        get {
            return JHCodeUtil.Decrypt (damage, keyStr);
        }
    }
    public void Start () {
        base.Start ();
        image.transform.rotation = Quaternion.Euler (new Vector3 (0, 0, getRotatonByDir ()));
        damage = JHCodeUtil.Encrypt (damage, keyStr);
    }
    public override void moveIn (bool isBorn){
    }
    //机关点击事件,显示选择面板，绑定操作，包括发射子弹，和转向
    public override void TriggerEvent (){
        // The two lists pair by position, so the first text runs shoot and the second runs rotate.
        List<System.Action> methodList = new List<System.Action> ();
        methodList.Add (shoot);
        methodList.Add (rotate);
        List<string> textList = new List<string> ();
        textList.Add ("释放火球");
        textList.Add ("旋转攻击方向");
        Explore.getExdialogLayer (Explore.Instance.getUILayer ()).showManyChoice ("你要怎么使用它呢", methodList, textList, true);
    }
    public void shoot (){
        MagicBall ball = Instantiate<MagicBall> (magicBallPre, Explore.Instance.mapInfo.getGameLayer (), false);
        // The ball starts half a unit above the turret and carries its start tile and the
        // decrypted damage.
        ball.transform.position = new Vector3 (transform.position.x, transform.position.y + 0.5f, transform.position.z);
        ball.startIndex = index;
        ball.damage = Damage;
        ball.transform.rotation = Quaternion.Euler (new Vector3 (0, 0, getRotatonByDir ()));
        // Moves by the direction vector over 2 seconds at constant speed, then shows the ballDie
        // effect at the ball's position and stops its particles.
        ball.transform.DOBlendableLocalMoveBy (getMoveVecByDir (), 2f).SetEase (Ease.Linear).OnComplete (() => {
            Explore.Instance.mapInfo.ShowEffect ("ballDie", ball.transform.parent, ball.transform.position);
            ball.GetComponentInChildren<ParticleSystem> ().Stop ();
        });
    }
    Tweener tw;
    public void rotate (){
        // Example: dir 4 becomes 5, wraps to 1, and the image turns to 0 degrees.
        dir ++ ;
        if (dir > 4) {
            dir = 1;
        }
        // A running turn is killed without jumping to its end, so the new tween starts from the
        // current angle.
        if (tw != null) {
            tw.Kill (false);
            tw = null;
        }
        tw = image.transform.DORotate (new Vector3 (0, 0, getRotatonByDir ()), 0.5f, RotateMode.Fast);
    }

    public override string getDesJson (){
        JsonData jData = getOriginalTileData ();
        jData["dir"] = dir;
        if (isRunning ()) {
            jData["damage"] = Damage;
        } else {
            jData["damage"] = damage;
        }
        return jData.ToJson ();
    }
    public override void decodeJson (string json){
        base.decodeJson (json);
        JsonData dArr = JHJsonUtils.getJson (json);
        foreach (string item in dArr.Keys) {
            switch (item) {
                case "dir":
                    dir = JHJsonUtils.optionInt (dArr, item);
                    break;
                case "damage":
                    damage = JHJsonUtils.optionString (dArr, item);
                    break;
            }
        }
    }

    /// <summary>
    /// dir values 1 to 4 map to 0, -90, -180 and -270 degrees; any other value gives 0.
    /// </summary>
    int getRotatonByDir () {
        int rotate = 0;
        switch (dir) {
            case 1:
                rotate = 0;
                break;
            case 2:
                rotate = -90;
                break;
            case 3:
                rotate = -180;
                break;
            case 4:
                rotate = -270;
                break;
        }
        return rotate;
    }
    /// <summary>
    /// dir values 1 to 4 move right, down, left and up by ten times Config.width; any other value
    /// gives a zero vector, so the ball stays where it spawned.
    /// </summary>
    Vector3 getMoveVecByDir () {
        Vector3 moveDir = Vector3.zero;
        switch (dir) {
            case 1:
                moveDir = new Vector3 (1, 0, 0) * Config.width * 10;
                break;
            case 2:
                moveDir = new Vector3 (0, -1, 0) * Config.width * 10;
                break;
            case 3:
                moveDir = new Vector3 (-1, 0, 0) * Config.width * 10;
                break;
            case 4:
                moveDir = new Vector3 (0, 1, 0) * Config.width * 10;
                break;
        }
        return moveDir;
    }

}
