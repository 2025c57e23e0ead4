/*
 * Data holder grouping an icon, name, grade and path with two callback fields, flags, numeric
 * settings and a list of game objects.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AssistantItemInfo {
    public Sprite icon;
    public string Name;
    public int grade;
    public string path;
    public danTiaodelegate openDanTiaoEvt;
    public HttpUtil.ResultEvent openRiChange;
    public bool isEvent;
    public int special = 0;
    public int talkId = 0;
    /// <summary>
    /// Starts as an empty list, so callers can add without a null check.
    /// </summary>
    public List<GameObject> openGo=new List<GameObject>();
    public delegate void danTiaodelegate();
}
