/*
 * Turns a click on the map into a cell index and asks the player piece to move there. Clicks over
 * any active rect in rects, or outside the grid, are dropped. touchIndex also drops clicks while
 * touches are closed or isPlot is set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 探索地图的点击层:把点击换成格子序号交给玩家移动
/// </summary>
public class EXTouchLayer : MonoBehaviour, IPointerClickHandler
{
    /// <summary>
    /// 盖在地图上的界面区域,点在其中不算点地图
    /// </summary>
    public List<RectTransform> rects = new List<RectTransform>();
    [HideInInspector]
    public bool isPlot;
    private bool canTouch = true;

    public bool isTouch
    {
        get
        {
            return canTouch && !isPlot;
        }
    }

    /// <summary>
    /// closeTouch and openTouch set one flag without counting, so a single openTouch undoes any
    /// number of closeTouch calls.
    /// </summary>
    public void closeTouch()
    {
        canTouch = false;
    }

    public void openTouch()
    {
        canTouch = true;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        MapInfo map = GetComponent<MapInfo>();
        Vector3 world = map.mapsCamera.ScreenToWorldPoint(eventData.position);
        for (int i = 0; i < rects.Count; i++)
        {
            RectTransform rt = rects[i];
            if (rt != null && rt.gameObject.activeInHierarchy && rt.rect.Contains(rt.InverseTransformPoint(world)))
            {
                return;
            }
        }
        Vector3 local = map.getGameLayer().InverseTransformPoint(world);
        int col = Mathf.FloorToInt(local.x / Config.width);
        // The game layer's pivot is its top-left corner, so rows grow with negative y: with cells
        // 100 wide and high, local (250, -130) is col 2, row 1, which gives index map_Col + 2.
        int row = Mathf.FloorToInt(-local.y / Config.height);
        if (col < 0 || row < 0 || col >= map.map_Col || row >= map.map_Row)
        {
            return;
        }
        touchIndex(row * map.map_Col + col);
    }

    /// <summary>
    /// 点击了第index个格子
    /// </summary>
    public void touchIndex(int index)
    {
        if (!isTouch || playerMzgMove.instance == null)
        {
            return;
        }
        playerMzgMove.instance.moveTo(index);
    }
}
