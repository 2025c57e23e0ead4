/*
 * Dice mini-game against a map monster. Begin locks map touch, rolls both dice with no tie and
 * starts both shuffle animations; Result runs 1.8s later, reports the outcome, grants the reward
 * on a win, unlocks touch and destroys the object, so each instance plays once.
 */
using UnityEngine.UI;

using UnityEngine;
using JH.UI;
using System.Collections;

public class GamBling : MonoBehaviour
{

    public Image playerDice;
    public Image monDice;

    public Sprite[] diceSprites;

    bool playerWin = false;
    Transform monTF;

    string reward;

    /// <summary>
    /// 开始
    /// </summary>
    public void Begin(Transform monPos,string getReward)
    {
        monTF = monPos;
        reward = getReward;
        Explore.Instance.mapInfo.getExtouchLayer.closeTouch();
        // The monster's die floats 0.5 units above it.
        monDice.transform.position = new Vector3(monPos.position.x,monPos.position.y+0.5f,monPos.position.z);
        int playerResult = UnityEngine.Random.Range(1, 7);
        int monkResult;
      
        // Rerolls until the faces differ, so there is never a tie; player 4 against monster 2 sets
        // playerWin.
        do
        {
            monkResult = UnityEngine.Random.Range(1, 7);
        } while (monkResult == playerResult);
        if (playerResult > monkResult)
        {
            playerWin = true;
        }
        StartCoroutine(ShakeTheDice(playerDice,playerResult));
        StartCoroutine(ShakeTheDice(monDice, monkResult));
        // 1.8s covers the shuffle (0.05s plus 15 frames of 0.05s, about 0.8s) and about a second
        // with the final faces shown.
        Invoke("Result", 1.8f);
    }

    IEnumerator ShakeTheDice(Image img,int resultNum)
    {
        int times = 0;
        img.overrideSprite = diceSprites[0];
        yield return new WaitForSeconds(0.05f);
        int oldRandom = 0;
        // Each frame picks a face different from the previous one; oldRandom starts at 0, so the
        // first pick is free. resultNum must be 1–6 to index diceSprites.
        while (times < 15)
        {
            int useRandom = 0;
            do
            {
                useRandom = UnityEngine.Random.Range(1, 7);
            } while (useRandom == oldRandom);
            oldRandom = useRandom;
            img.overrideSprite = diceSprites[oldRandom - 1];
            times++;
            yield return new WaitForSeconds(0.05f);
        }
        img.overrideSprite = diceSprites[resultNum - 1];
        yield return new WaitForSeconds(1.0f);

    }

    void Result()
    {
        if (playerWin)
        {
            Debug.Log("胜利");
            Explore.Instance.mapInfo.ShowTips("你赢了", Color.yellow, playerMzgMove.instance.transform);
            var ret = Explore.Instance.gainWps(reward, 1);
            // A null from gainWps leads to the full-bag message, and item "6" is given instead.
            if (ret != null)
            {
                Explore.Instance.mapInfo.ShowGetProp(false,reward, monTF.parent);
            }
            else
            {
                Explore.Instance.EMR.showMessage("你的背包已满，不能获得道具了", null);
                Explore.Instance.gainWps("6", 1);
            }
        }
        else
        {
            Debug.Log("失败");
            Explore.Instance.mapInfo.ShowTips("你输了", Color.white, playerMzgMove.instance.transform);
        }
        Explore.Instance.mapInfo.getExtouchLayer.openTouch();
        Destroy(this.gameObject);
    }
}
