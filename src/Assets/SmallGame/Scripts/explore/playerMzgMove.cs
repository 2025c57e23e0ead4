/*
 * Moves the player's piece across a row-major tile grid one step at a time toward a clicked tile,
 * rerunning a breadth-first search before every step so the route follows barriers as they change.
 * A click stores targetIndex; if no walk coroutine is running, one starts, otherwise the running
 * one takes the new target on its next loop. When the piece reaches the target, or stands beside a
 * target that is a barrier, it touches that tile: stones are pushed and other tiles run
 * TriggerEvent. Each arrival fires moveIn on the tiles underneath and can halt at neighbouring
 * stay-trigger tiles. The camera follows in LateUpdate, and the static canWorlk gates both walking
 * and automatic triggers.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 探索地图上的玩家棋子(map/player):点哪走哪,一格一格走,触发走到和点到的物件
/// </summary>
public class playerMzgMove : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; cleared on destroy only if it still refers to this piece.
    /// </summary>
    public static playerMzgMove instance;
    /// <summary>
    /// 剧情中为false:不能走动,物件不会自动触发
    /// </summary>
    public static bool canWorlk = true;

    public Image image;
    /// <summary>
    /// 走动时为上一格,停下时为-1
    /// </summary>
    [HideInInspector]
    public int lastIndex = -1;
    /// <summary>
    /// 引导时只能点这一格
    /// </summary>
    [HideInInspector]
    public int MandatoryPos = -1;
    /// <summary>
    /// Set by Invisible and NormalAttack, cleared by endAni; moveTo ignores clicks meanwhile.
    /// Invisible never clears it, so Form has to follow it.
    /// </summary>
    [HideInInspector]
    public bool isAni;
    /// <summary>
    /// moveTo ignores clicks while this is true.
    /// </summary>
    [HideInInspector]
    public bool isPking;

    /// <summary>
    /// Current tile, row-major: row = index / map_Col, col = index % map_Col.
    /// </summary>
    private int index;
    /// <summary>
    /// -1 means no pending target; moveTo writes it even mid-walk so the running coroutine
    /// retargets.
    /// </summary>
    private int targetIndex = -1;
    /// <summary>
    /// Ends the walk loop and skips the neighbour stay-trigger checks in arrive; moveTo resets it.
    /// </summary>
    private bool stopped;
    /// <summary>
    /// Used both as the step tween length and as the coroutine wait, so each step's tween has its
    /// full time before the next step begins; stone pushes use it too.
    /// </summary>
    private const float moveTime = 0.2f;

    private void Awake()
    {
        instance = this;
        // canWorlk is static and outlives this object, so each new piece starts with walking
        // allowed.
        canWorlk = true;
    }

    private void Start()
    {
        if (Explore.Instance != null)
        {
            image.overrideSprite = Explore.Instance.playerInfo.image.overrideSprite;
        }
        Canvas canvas = GetComponent<Canvas>();
        if (canvas == null)
        {
            canvas = gameObject.AddComponent<Canvas>();
        }
        canvas.overrideSorting = true;
        canvas.sortingOrder = -900;
    }

    private void LateUpdate()
    {
        if (Explore.Instance == null || Explore.Instance.mapInfo == null)
        {
            return;
        }
        Camera cam = Explore.Instance.mapInfo.mapsCamera;
        // Runs after movement in the frame; the camera keeps its own z and centres on the piece.
        cam.transform.position = new Vector3(transform.position.x, transform.position.y, cam.transform.position.z);
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    private MapInfo map
    {
        get
        {
            return Explore.Instance.mapInfo;
        }
    }

    public int getIndex()
    {
        return index;
    }

    public void setPos(int pos)
    {
        index = pos;
        RectTransform rt = (RectTransform)transform;
        // Kills any running step tween so it cannot move the piece away from the new spot.
        rt.DOKill(false);
        rt.anchoredPosition = map.getTilePos(pos);
        // showPlayerPos takes (row, col): with map_Col 10, pos 23 gives (2, 3).
        Explore.Instance.showPlayerPos(new Vector2(pos / map.map_Col, pos % map.map_Col));
    }

    /// <summary>
    /// 点了第target格:走过去,到了(或挨着障碍)就触发那一格
    /// </summary>
    public void moveTo(int target)
    {
        // Out-of-range tiles, a running animation or a blocked state make the click a no-op.
        if (!canWorlk || isAni || isPking || target < 0 || target >= map.map_Row * map.map_Col)
        {
            return;
        }
        if (MandatoryPos != -1 && target != MandatoryPos)
        {
            return;
        }
        targetIndex = target;
        stopped = false;
        // lastIndex is -1 only when no walk is running; otherwise the new target is picked up by
        // the existing loop.
        if (lastIndex == -1)
        {
            StartCoroutine(walk());
        }
    }

    private IEnumerator walk()
    {
        lastIndex = index;
        while (targetIndex != -1 && !stopped && canWorlk && map.getExtouchLayer.isTouch)
        {
            int target = targetIndex;
            bool blocked = map.isBarrier(target);
            // Example: target 15 is a barrier and the piece is at 14 in the same row, so the tile
            // is touched without moving.
            if (target == index || (blocked && isNear(index, target)))
            {
                targetIndex = -1;
                touchTile(target);
                break;
            }
            // The route is recomputed each step, so a new target or a changed barrier takes effect
            // immediately.
            int next = nextStep(target, blocked);
            if (next == -1)
            {
                targetIndex = -1;
                AppGlobal.UM.playAudio(Explore.Instance.cantMoveAudio, false);
                break;
            }
            lastIndex = index;
            index = next;
            AppGlobal.UM.playAudio(Explore.Instance.moveAudio, false);
            ((RectTransform)transform).DOAnchorPos(map.getTilePos(next), moveTime);
            yield return new WaitForSeconds(moveTime);
            // arrive runs after the wait, so tile triggers fire once the tween has had its full
            // duration.
            arrive();
        }
        // Both are reset so the next moveTo starts a fresh coroutine.
        targetIndex = -1;
        lastIndex = -1;
    }

    private void arrive()
    {
        Explore.Instance.showPlayerPos(new Vector2(index / map.map_Col, index % map.map_Col));
        // With walking disabled, only the position display updates.
        if (!canWorlk)
        {
            return;
        }
        foreach (UiImageCrl tile in map.getTiles(index))
        {
            tile.moveIn(false);
        }
        // A moveIn handler can stop the walk; the neighbour checks are then skipped.
        if (stopped)
        {
            return;
        }
        // The loop does not break, so several stay-trigger neighbours can all fire on the same
        // arrival.
        foreach (int near in getNears(index))
        {
            foreach (UiImageCrl tile in map.getTiles(near))
            {
                if (tile.stayTrigger)
                {
                    stopCurrentMove();
                    tile.stayTriggerEvent();
                }
            }
        }
    }

    /// <summary>
    /// 点到的格子:石头被推开,其他物件触发点击事件
    /// </summary>
    private void touchTile(int target)
    {
        foreach (UiImageCrl tile in map.getTiles(target))
        {
            if (tile.isStoneFall())
            {
                pushStone((StoneFallEvent)tile, target);
            }
            else
            {
                tile.TriggerEvent();
            }
        }
    }

    private void pushStone(StoneFallEvent stone, int from)
    {
        // step points from the piece to the stone and the stone moves one more step the same way.
        // With map_Col 10, piece 12 and stone 13 give to = 14 in the same row; piece 18 and stone
        // 19 give 20, which is on the next row, so the push is refused. A vertical step skips the
        // row check.
        int step = from - index;
        int to = from + step;
        bool sameRow = (step != 1 && step != -1) || to / map.map_Col == from / map.map_Col;
        // from == index means the piece stands on the stone's own tile, leaving no direction.
        if (from == index || !sameRow || map.isBarrier(to))
        {
            AppGlobal.UM.playAudio(Explore.Instance.cantMoveAudio, false);
            return;
        }
        stone.ChangeType(true);
        map.removeTile(from, stone);
        stone.transform.SetParent(map.getBgLayer().GetChild(to), true);
        ((RectTransform)stone.transform).DOAnchorPos(Vector2.zero, moveTime);
        map.addTile(to, stone);
        stone.ChangeType(false);
        AppGlobal.UM.playAudio(Explore.Instance.stoneMoveBroken, false);
    }

    /// <summary>
    /// 从当前格走向target的下一格(target是障碍时走到它旁边),走不到为-1
    /// </summary>
    private int nextStep(int target, bool blocked)
    {
        // prev holds -2 for unvisited tiles, -1 for the start, otherwise the tile it was reached
        // from. On finding a goal, the code walks back until the parent is the start and returns
        // that first step. Example on one row: piece 0, target 2 gives prev[2] = 1 and prev[1] =
        // 0, so it returns 1.
        int count = map.map_Row * map.map_Col;
        int[] prev = new int[count];
        for (int i = 0; i < count; i++)
        {
            prev[i] = -2;
        }
        Queue<int> queue = new Queue<int>();
        prev[index] = -1;
        queue.Enqueue(index);
        while (queue.Count > 0)
        {
            int cur = queue.Dequeue();
            // Barrier tiles are never enqueued, so for a blocked target any tile beside it counts
            // as the goal; the start tile is excluded, since walk handles that case before
            // calling.
            if (cur != index && (cur == target || (blocked && isNear(cur, target))))
            {
                while (prev[cur] != index)
                {
                    cur = prev[cur];
                }
                return cur;
            }
            foreach (int near in getNears(cur))
            {
                if (prev[near] != -2 || map.isBarrier(near))
                {
                    continue;
                }
                prev[near] = cur;
                queue.Enqueue(near);
            }
        }
        return -1;
    }

    /// <summary>
    /// Row and column checks keep edge tiles from wrapping to the next row; the order up, down,
    /// left, right decides which of several equal routes BFS takes.
    /// </summary>
    private List<int> getNears(int pos)
    {
        List<int> nears = new List<int>();
        int row = pos / map.map_Col;
        int col = pos % map.map_Col;
        if (row > 0)
        {
            nears.Add(pos - map.map_Col);
        }
        if (row < map.map_Row - 1)
        {
            nears.Add(pos + map.map_Col);
        }
        if (col > 0)
        {
            nears.Add(pos - 1);
        }
        if (col < map.map_Col - 1)
        {
            nears.Add(pos + 1);
        }
        return nears;
    }

    private bool isNear(int a, int b)
    {
        return getNears(a).Contains(b);
    }

    /// <summary>
    /// 停下,这一步不再触发别的物件
    /// </summary>
    public void StopTrigger()
    {
        stopped = true;
    }

    public void stopCurrentMove()
    {
        targetIndex = -1;
        stopped = true;
    }

    public void stopAllTtigger()
    {
        // Stays in force until startAllTtigger re-enables walking.
        canWorlk = false;
        stopCurrentMove();
    }

    public void startAllTtigger()
    {
        canWorlk = true;
    }

    /// <summary>
    /// 消失(传送)
    /// </summary>
    public void Invisible(float time)
    {
        isAni = true;
        foreach (Image img in GetComponentsInChildren<Image>())
        {
            img.DOFade(0, time);
        }
    }

    /// <summary>
    /// 重新出现
    /// </summary>
    public void Form()
    {
        foreach (Image img in GetComponentsInChildren<Image>())
        {
            img.DOFade(1, 0.3f);
        }
        // endAni clears isAni after the 0.3 second fade, re-enabling clicks.
        Invoke("endAni", 0.3f);
    }

    /// <summary>
    /// 朝第target格撞一下
    /// </summary>
    public void NormalAttack(int target)
    {
        isAni = true;
        RectTransform rt = (RectTransform)transform;
        Vector2 pos = map.getTilePos(index);
        // Lunges 30 units toward the target tile in 0.1 s and returns in 0.1 s; isAni clears when
        // the return completes.
        Vector2 dir = (map.getTilePos(target) - pos).normalized * 30f;
        rt.DOAnchorPos(pos + dir, 0.1f).OnComplete(delegate ()
        {
            rt.DOAnchorPos(pos, 0.1f).OnComplete(endAni);
        });
    }

    private void endAni()
    {
        isAni = false;
    }
}
