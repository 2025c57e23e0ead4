/*
 * Handles one bomb from drop to explosion on a grid whose rows count down from the map top.
 * setWHRC must run first, because it fixes the cell size used by the collision rect and the fire
 * positions. readyBomb starts the fuse with Invoke. goBomb updates BombGameCtrl's lists, spreads
 * fire and damages units on the burning cells.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

// A bomb of the bomber mini-game: it sits on a cell, blocks whoever did not stand on it when it was dropped, and after
// its fuse explodes along the four directions up to fwLevel + 1 cells, stopping at walls (TieKuai), breaking the first
// block it meets, setting off the bombs it reaches, and hurting the player and the enemies on the burning cells.
public class Bomb : MonoBehaviour
{
    public Image showImg;

    public int row;
    public int col;
    public int fwLevel;
    public int harm = 1;
    public bool isFromPlayer;
    public bool sureReadyBomb;
    public float bombTime = 2.5f;
    public Tween normalTween;
    public List<MonoBehaviour> cantCollisionObjs = new List<MonoBehaviour>();

    private float _girdWidth;
    private float _girdHeight;
    private float _mapHeight;
    private bool isBombed;

    public void setSprite(Sprite sp)
    {
        showImg.overrideSprite = sp;
    }

    public void setWHRC(float w, float h, int r, int c, float mapHeight)
    {
        _girdWidth = w;
        _girdHeight = h;
        _mapHeight = mapHeight;
        row = r;
        col = c;
        showImg.GetComponent<RectTransform>().sizeDelta = new Vector2(w * 0.8f, h * 0.8f);
        // To find the cell centre: with 100x100 cells and mapHeight 1000, row 2, col 3 sits at
        // (350, 750).
        transform.localPosition = new Vector3((col + 0.5f) * w, mapHeight - (row + 0.5f) * h, 0);
    }

    public Rect getCollisionRect()
    {
        float x = transform.localPosition.x - 0.5f * _girdWidth;
        float y = transform.localPosition.y - 0.5f * _girdHeight;
        return new Rect(x, y, _girdWidth, _girdHeight);
    }

    public void readyBomb(bool fromPlayer)
    {
        isFromPlayer = fromPlayer;

        BombGameCtrl ctrl = BombGameCtrl.instance;
        Rect rect = getCollisionRect();
        cantCollisionObjs.Clear();
        // Units overlapping the cell at drop time are listed so they can walk off the bomb; Update
        // drops each entry once it stops overlapping or is destroyed.
        if (ctrl.player.getCollisionRect().Overlaps(rect))
        {
            cantCollisionObjs.Add(ctrl.player);
        }
        for (int i = 0; i < ctrl._enemys.Count; i++)
        {
            if (ctrl._enemys[i].getCollisionRect().Overlaps(rect))
            {
                cantCollisionObjs.Add(ctrl._enemys[i]);
            }
        }
        sureReadyBomb = true;

        // The pulse tween is created paused, and goBomb kills it.
        normalTween = transform.DOScale(1.15f, 0.3f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo).Pause();
        Invoke("goBomb", bombTime);
    }

    void Update()
    {
        Rect rect = getCollisionRect();
        for (int i = cantCollisionObjs.Count - 1; i >= 0; i--)
        {
            MonoBehaviour m = cantCollisionObjs[i];
            if (m == null || !objRect(m).Overlaps(rect))
            {
                cantCollisionObjs.RemoveAt(i);
            }
        }
    }

    Rect objRect(MonoBehaviour m)
    {
        if (m is BombPlayerCtrl)
        {
            return ((BombPlayerCtrl)m).getCollisionRect();
        }
        // readyBomb fills the list only with the player or enemies, so anything that is not the
        // player is treated as an enemy.
        return ((BombEnemyBase)m).getCollisionRect();
    }

    void goBomb()
    {
        // Another bomb can set this one off before its own Invoke fires; the flag and CancelInvoke
        // make it explode only once.
        if (isBombed) return;
        isBombed = true;
        CancelInvoke("goBomb");
        sureReadyBomb = false;
        if (normalTween != null)
        {
            normalTween.Kill();
        }

        BombGameCtrl ctrl = BombGameCtrl.instance;
        // Removed before the fire spreads, so a bomb set off by this one cannot find it again.
        ctrl._bombs.Remove(this);
        if (isFromPlayer && ctrl.player.currentBombCount > 0)
        {
            ctrl.player.currentBombCount--;
        }

        List<Vector2> fireCells = new List<Vector2>();
        // Cells are stored as (row, col), so x is the row and y is the column when fire is placed
        // below.
        fireCells.Add(new Vector2(row, col));
        int[] dr = { -1, 1, 0, 0 };
        int[] dc = { 0, 0, -1, 1 };
        for (int d = 0; d < 4; d++)
        {
            // Reach is fwLevel + 1, so fwLevel 0 burns one cell each way. A wall stops the line
            // before its cell; a block or bomb cell burns and then stops the line.
            for (int i = 1; i <= fwLevel + 1; i++)
            {
                int r = row + dr[d] * i;
                int c = col + dc[d] * i;
                if (ctrl.isInTieKuai(r, c)) break;
                fireCells.Add(new Vector2(r, c));

                BombGird gird = ctrl._girds.Find(g => g.row == r && g.col == c);
                if (gird != null)
                {
                    ctrl._girds.Remove(gird);
                    gird.ShowProp();
                    break;
                }
                Bomb other = ctrl._bombs.Find(b => b.row == r && b.col == c);
                if (other != null)
                {
                    // Runs the other explosion at once, nested inside this one.
                    other.goBomb();
                    break;
                }
            }
        }

        for (int i = 0; i < fireCells.Count; i++)
        {
            GameObject fire = Instantiate(ctrl.bombEffect);
            fire.transform.SetParent(ctrl.effLayer, false);
            fire.transform.localPosition = new Vector3((fireCells[i].y + 0.5f) * _girdWidth, _mapHeight - (fireCells[i].x + 0.5f) * _girdHeight, 0);
            Destroy(fire, 0.5f);
        }

        if (ctrl.player.playerState != Bomb_State.Dead && fireCells.Contains(ctrl.player.getRowAndCol()))
        {
            ctrl.player.isDeadByHurt(harm);
        }
        // Loops backwards because enemies are removed inside the loop; only those whose
        // isDeadByHurt returns true are removed.
        for (int i = ctrl._enemys.Count - 1; i >= 0; i--)
        {
            BombEnemyBase enemy = ctrl._enemys[i];
            if (fireCells.Contains(enemy.getRowAndCol()) && enemy.isDeadByHurt(harm, isFromPlayer))
            {
                ctrl._enemys.Remove(enemy);
                Destroy(enemy.gameObject, 0.5f);
            }
        }

        Destroy(gameObject);
    }
}
