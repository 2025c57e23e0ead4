using UnityEngine;

// A bomber enemy that dashes: every accInterval seconds of walking it runs accRatio times faster for accTime seconds;
// endAcc (also called when it is hurt) ends the dash.
public class BombAccelerate : BombEnemyBase
{
    public float accInterval = 4f;
    public float accTime = 1.5f;
    public float accRatio = 2f;

    private float accCounter;
    private bool isAcc;

    void Update()
    {
        updateMove();
        if (isAcc || playerState != Bomb_State.Walk) return;
        accCounter += Time.deltaTime;
        if (accCounter >= accInterval)
        {
            accCounter = 0;
            isAcc = true;
            speed *= accRatio;
            Invoke("endAcc", accTime);
        }
    }

    public void endAcc()
    {
        if (!isAcc) return;
        isAcc = false;
        speed /= accRatio;
        CancelInvoke("endAcc");
    }
}
