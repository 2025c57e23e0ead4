/*
 * Adds a ranged attack to a BombEnemyBase enemy. Each frame it moves through the base class and
 * counts up a shot timer. When the timer fires, a coroutine charges for 0.9 s with an effect and a
 * direction marker, then spawns a BombBullet along the enemy's facing and registers it with
 * BombGameCtrl. Firing pauses once the player is dead.
 */
using UnityEngine;
using System;
using System.Collections;
public class BombShootEnemy : BombEnemyBase
{
    public BombBullet bombBulletPrefab;

    public GameObject etorageEffect;

    public Transform dirShow;

    private float shootBombInterval = 2;
    /// <summary>
    /// The counter starts equal to the interval, so the first shot begins on the first frame the
    /// player is alive. Later intervals are random between 3 and 5 seconds.
    /// </summary>
    private float shootBombCounter = 2;

    // Update is called once per frame
    void Update()
    {
        updateMove();
        shoot();
    }

    private void shoot()
    {
        if (BombGameCtrl.instance.player.playerState == Bomb_State.Dead)
        {
            return;
        }
        shootBombCounter += Time.deltaTime;
        if (shootBombCounter >= shootBombInterval)
        {
            shootBombCounter = 0;
            shootBombInterval = UnityEngine.Random.Range(3f, 5f);
            // Row and column are taken when charging starts, so the bullet leaves from that cell
            // even if the enemy moves during the charge.
            Vector2 rc = getRowAndCol();
            int r = (int)rc.x;
            int c = (int)rc.y;
            StartCoroutine(startShoot(r, c));
        }
    }


    private IEnumerator startShoot(int r, int c)
    {
        playerState = Bomb_State.Skill;
        etorageEffect.SetActive(true);
        dirShow.gameObject.SetActive(true);
        switch (enemyDir)
        {
            case Bomb_Direction.UP:
                dirShow.localPosition = new Vector3(0, 110, 0);
                dirShow.localEulerAngles = new Vector3(0, 0, 90);
                break;
            case Bomb_Direction.DOWN:
                dirShow.localPosition = new Vector3(0, -20, 0);
                dirShow.localEulerAngles = new Vector3(0, 0, -90);
                break;
            case Bomb_Direction.LEFT:
                dirShow.localPosition = new Vector3(60, 50, 0);
                dirShow.localEulerAngles = Vector3.zero;
                break;
            case Bomb_Direction.RIGHT:
                dirShow.localPosition = new Vector3(60, 50, 0);
                dirShow.localEulerAngles = Vector3.zero;
                break;
            default:
                break;
        }
        yield return new WaitForSeconds(0.9f);
        playerState = Bomb_State.Walk;
        if (this.DistacneForPlayer())
            AppGlobal.UM.playAudio(BombGameCtrl.instance.audio_Shoot, false);
        etorageEffect.SetActive(false);
       
        BombBullet bullet = GameObject.Instantiate(bombBulletPrefab);
        bullet.transform.SetParent(BombGameCtrl.instance.effLayer, false);
        // The bullet travels at 1.5 times the enemy's speed along enemyDir as it is after the
        // charge.
        bullet.setData(this.enemyDir, speed * 1.5f, _girdWidth, _girdHeight, r, c, _mapHeight);
        BombGameCtrl.instance._enemyBullets.Add(bullet);
        dirShow.gameObject.SetActive(false);
    }

}
