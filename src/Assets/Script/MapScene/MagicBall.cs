/*
 * Magic-ball projectile on the exploration grid. Each frame it maps its anchored position to a
 * cell and, in any cell other than its start, hits a killable monster, the player or a barrier,
 * checked in that order, then destroys itself. It never moves itself; it only tests where it is.
 */
using UnityEngine;

public class MagicBall : MonoBehaviour {

    public int startIndex;
    public string damage;

    private void Update()
    {
        //这是最迷雾飞行的魔球
        if (Explore.Instance == null || Explore.Instance.mapInfo == null)
        {
            return;
        }
        RectTransform tf = (RectTransform)transform;
        // Cells lie right of and below the origin, so a positive y or negative x is off the map.
        if (tf.anchoredPosition.y > 0 || tf.anchoredPosition.x < 0)
        {
            return;
        }
        // Truncating division gives the cell: with width and height 100, position (250,-130) gives
        // column 2, row 1 and index map_Col+2.
        int r = (int)(tf.anchoredPosition.y / Config.height);
        r = Mathf.Abs(r);
        int c = (int)(tf.anchoredPosition.x / Config.width);
        c = Mathf.Abs(c);
        if (r >= Explore.Instance.mapInfo.map_Row || c >= Explore.Instance.mapInfo.map_Col)
        {
            return;
        }
        int index = r * Explore.Instance.mapInfo.map_Col + c;
        // The launch cell is skipped.
        if (index == startIndex)
        {
            return;
        }
        UiImageCrl crl = Explore.Instance.mapInfo.getCanKillMons(index);
        if (crl != null)
        {//击中怪
            Explore.Instance.mapInfo.ShowEffect("mofaBromb",crl.transform.parent);
            Explore.Instance.mapInfo.RockObject(crl.transform);
            ((MonEvent)crl).KillToDeath();
            AppGlobal.UM.playAudio(Explore.Instance.attackAudio);
            Destroy(gameObject);
        }
        else if (index == playerMzgMove.instance.getIndex())
        {
            Explore.Instance.mapInfo.ShowEffect("mofaBromb", playerMzgMove.instance.transform);
            Explore.Instance.mapInfo.RockMap(4, 0.025f);
            Explore.Instance.RedShady();
            AppGlobal.UM.playAudio(Explore.Instance.attackAudio);
            // The damage string is converted by playerMzgInfo and passed to addHp unchanged.
            int playerToDMG = playerMzgInfo.getValueByStr(damage);
            Debug.Log(playerToDMG);
            Explore.Instance.addHp(playerToDMG);
            Destroy(gameObject);
        }
        else if (Explore.Instance.mapInfo.isBarrier(index))
        {//击中障碍
            Explore.Instance.mapInfo.ShowEffect("ballDie",transform.parent,transform.position);
            Destroy(gameObject);
        }
    }
}
