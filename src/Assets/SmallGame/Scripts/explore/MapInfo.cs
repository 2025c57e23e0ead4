/*
 * Holds the exploration map: a grid of empty cell objects that createMap puts under bgLayer, the
 * tiles placed on them from map JSON, the player piece under gameLayer, and bgTiles, which maps
 * each cell number to its tiles. Lookups such as isBarrier and getTiles read bgTiles and count
 * only live, active tiles. getCurrentMapData writes every live tile back in the index, name, type
 * and des form that makeNewMap reads. The rest are visual helpers: short-lived effects from
 * Resources/effect, floating tips and shakes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 探索地图(map/map):格子、格子上的物件、玩家棋子,存档数据的读写和地图表现
/// </summary>
public class MapInfo : MonoBehaviour
{
    public Camera mapsCamera;
    public RectTransform bgLayer;
    public RectTransform gameLayer;

    public int map_Row;
    public int map_Col;
    public int mapLevel;
    public int mapLayer;

    /// <summary>
    /// A value of 1 makes playerMoveIn start the piece one cell higher; any other value starts it
    /// one cell lower.
    /// </summary>
    private int isUpTODown;
    /// <summary>
    /// Candidate start cells for LoadePlayer when no index is given.
    /// </summary>
    private List<int> borns = new List<int>();
    private EXTouchLayer touchLayer;
    /// <summary>
    /// True only while the map itself shakes; object shakes do not set it.
    /// </summary>
    private bool isRocking;
    private Dictionary<int, List<UiImageCrl>> _bgTiles = new Dictionary<int, List<UiImageCrl>>();

    /// <summary>
    /// 代码里按名字生成的物件
    /// </summary>
    private static readonly Dictionary<string, Type> objTypes = new Dictionary<string, Type>
    {
        { "transfer", typeof(TransferEvent) },
        { "floor", typeof(mapTile) },
        { "unusedBox", typeof(UnusedBox) },
        { "Box", typeof(LockBoxEvent) },
        { "Cans", typeof(LockBoxEvent) },
        { "SendDiff", typeof(mapLayerEvent) },
    };

    /// <summary>
    /// 格子序号,格子上的物件
    /// </summary>
    public Dictionary<int, List<UiImageCrl>> bgTiles
    {
        get
        {
            return _bgTiles;
        }
    }

    public EXTouchLayer getExtouchLayer
    {
        get
        {
            return touchLayer;
        }
    }

    private void Awake()
    {
        // Both components are added when missing, so getExtouchLayer has a value once Awake has
        // run.
        touchLayer = GetComponent<EXTouchLayer>();
        if (touchLayer == null)
        {
            touchLayer = gameObject.AddComponent<EXTouchLayer>();
        }
        if (GetComponent<Maps>() == null)
        {
            gameObject.AddComponent<Maps>();
        }
    }

    /// <summary>
    /// 读取第level关的原始地图(Resources/map/levelN)
    /// </summary>
    public static JsonData getOriginalJsonDataByLevel(int level)
    {
        TextAsset asset = Resources.Load<TextAsset>("map/level" + level);
        if (asset == null)
        {
            // A missing level file gives null rather than an error.
            return null;
        }
        return JHJsonUtils.getJson(asset.text);
    }

    public void setLevelAndLayer(int level, int layer)
    {
        mapLevel = level;
        mapLayer = layer;
    }

    public void setRowAndCol(int row, int col, JsonData bornsData, int upToDown)
    {
        map_Row = row;
        map_Col = col;
        isUpTODown = upToDown;
        // borns is replaced, not merged; a null bornsData leaves it empty.
        borns.Clear();
        if (bornsData != null)
        {
            for (int i = 0; i < bornsData.Count; i++)
            {
                borns.Add((int)bornsData[i]);
            }
        }
    }

    public Transform getBgLayer()
    {
        return bgLayer;
    }

    public Transform getGameLayer()
    {
        return gameLayer;
    }

    /// <summary>
    /// 格子中心在层里的位置
    /// </summary>
    public Vector2 getTilePos(int index)
    {
        Vector3 pos = Config.getPosByIndex(index, map_Row, map_Col);
        // Shifts the point from Config.getPosByIndex half a cell right and half a cell down, with
        // y shrinking downward.
        return new Vector2(pos.x + Config.width / 2, pos.y - Config.height / 2);
    }

    /// <summary>
    /// 生成空格子
    /// </summary>
    public void createMap()
    {
        Vector2 size = new Vector2(map_Col * Config.width, map_Row * Config.height);
        // Top-left pivots on both layers put cell 0 at the top-left corner, which matches the
        // negative-y row math in EXTouchLayer.
        bgLayer.pivot = new Vector2(0, 1);
        bgLayer.sizeDelta = size;
        gameLayer.pivot = new Vector2(0, 1);
        gameLayer.sizeDelta = size;
        // Adds one child per cell in index order, so bgLayer.GetChild(index) is cell index, which
        // creatTile, changeIndex and bindCtrlPlaceData rely on; a 3 by 4 map gets children 0 to
        // 11.
        for (int i = 0; i < map_Row * map_Col; i++)
        {
            GameObject cell = new GameObject(i.ToString(), typeof(RectTransform));
            RectTransform rt = (RectTransform)cell.transform;
            rt.SetParent(bgLayer, false);
            rt.anchorMin = new Vector2(0, 1);
            rt.anchorMax = new Vector2(0, 1);
            rt.sizeDelta = new Vector2(Config.width, Config.height);
            rt.anchoredPosition = getTilePos(i);
        }
    }

    /// <summary>
    /// 按地图数据摆放物件:[{index,name,type,des}]
    /// </summary>
    public void makeNewMap(JsonData map)
    {
        for (int i = 0; i < map.Count; i++)
        {
            JsonData item = map[i];
            int index = JHJsonUtils.optionInt(item, "index");
            string tileName = JHJsonUtils.optionString(item, "name");
            string typeName = JHJsonUtils.optionString(item, "type");
            // Items whose type name Type.GetType cannot resolve, or whose index lies outside the
            // grid, are logged and skipped.
            Type type = string.IsNullOrEmpty(typeName) ? null : Type.GetType(typeName);
            if (index < 0 || index >= map_Row * map_Col || type == null)
            {
                Debug.Log("地图物件数据错误:" + item.ToJson());
                continue;
            }
            UiImageCrl crl = creatTile(index, tileName, type);
            JsonData des = JHJsonUtils.optionJson(item, "des");
            if (des != null)
            {
                crl.decodeJson(des.ToJson());
            }
            if (crl.isMon())
            {
                Explore.Instance.upateMon(index, crl);
            }
            // A real-reward box that is not a can, and that was already picked or that updateBox
            // rejects, is replaced by an empty box with the same flag and hidden state.
            if (crl.isBox() && ((LockBoxEvent)crl).isRealReward && !((LockBoxEvent)crl).isCans)
            {
                if (Explore.Instance.havePickBox(index) || !Explore.Instance.updateBox(index, crl))
                {
                    addUnuserBoxAtIndex(index, crl.flag, crl.isHide, tileName);
                    Destroy(crl.gameObject);
                }
            }
        }
    }

    private UiImageCrl creatTile(int index, string tileName, Type type)
    {
        // Loads Resources tile/<name> as the given type and places it in the cell; the type must
        // derive from UiImageCrl for the cast, and a missing prefab makes Instantiate throw.
        UiImageCrl crl = (UiImageCrl)Instantiate(Resources.Load("tile/" + tileName, type), bgLayer.GetChild(index), false);
        crl.name = tileName;
        return crl;
    }

    /// <summary>
    /// 在第index格生成名为name的物件
    /// </summary>
    public UiImageCrl CreatObj(int index, string name)
    {
        // Only names listed in objTypes can be created this way; any other name is logged and
        // gives null.
        if (!objTypes.ContainsKey(name))
        {
            Debug.Log("没有这种物件:" + name);
            return null;
        }
        return creatTile(index, name, objTypes[name]);
    }

    public void LoadePlayer(int playerIndex)
    {
        if (playerIndex < 0)
        {
            // A negative index picks a random entry of borns, or cell 0 when borns is empty.
            playerIndex = borns.Count > 0 ? borns[UnityEngine.Random.Range(0, borns.Count)] : 0;
        }
        playerMzgMove player = Instantiate(Resources.Load<playerMzgMove>("map/player"), gameLayer, false);
        player.name = "player";
        player.setPos(playerIndex);
    }

    /// <summary>
    /// 玩家进入地图:从上方或下方落到出生格
    /// </summary>
    public void playerMoveIn()
    {
        playerMzgMove player = playerMzgMove.instance;
        int index = player.getIndex();
        RectTransform rt = (RectTransform)player.transform;
        Vector2 pos = getTilePos(index);
        // The piece starts one cell above or below its cell and slides onto it in 0.3 s, while
        // every visible tile on that cell gets moveIn(true).
        rt.anchoredPosition = pos + new Vector2(0, isUpTODown == 1 ? Config.height : -Config.height);
        rt.DOAnchorPos(pos, 0.3f);
        List<UiImageCrl> tiles = getTiles(index);
        for (int i = 0; i < tiles.Count; i++)
        {
            tiles[i].moveIn(true);
        }
    }

    public JsonData getCurrentMapData()
    {
        JsonData jd = new JsonData();
        jd["maprow"] = map_Row;
        jd["mapcol"] = map_Col;
        jd["isUpTODown"] = isUpTODown;
        JsonData bornsData = new JsonData();
        // Setting the array type makes an empty list still write out as an empty JSON array.
        bornsData.SetJsonType(JsonType.Array);
        for (int i = 0; i < borns.Count; i++)
        {
            bornsData.Add(borns[i]);
        }
        jd["borns"] = bornsData;
        JsonData map = new JsonData();
        map.SetJsonType(JsonType.Array);
        // Walks the cells in ascending order and skips destroyed tiles, but unlike getTiles it
        // keeps inactive ones, so hidden tiles are saved too.
        for (int index = 0; index < map_Row * map_Col; index++)
        {
            if (!bgTiles.ContainsKey(index))
            {
                continue;
            }
            foreach (UiImageCrl tile in bgTiles[index])
            {
                if (tile == null)
                {
                    continue;
                }
                JsonData item = new JsonData();
                item["index"] = index;
                item["name"] = tile.name;
                item["type"] = tile.getTypeName();
                item["des"] = JHJsonUtils.getJson(tile.getDesJson());
                map.Add(item);
            }
        }
        jd["map"] = map;
        return jd;
    }

    public void addTile(int index, UiImageCrl tile)
    {
        if (!bgTiles.ContainsKey(index))
        {
            bgTiles.Add(index, new List<UiImageCrl>());
        }
        // A tile is listed only once per cell, even if it is added again.
        if (!bgTiles[index].Contains(tile))
        {
            bgTiles[index].Add(tile);
        }
    }

    public void removeTile(int index, UiImageCrl tile)
    {
        if (bgTiles.ContainsKey(index))
        {
            bgTiles[index].Remove(tile);
        }
    }

    /// <summary>
    /// 第index格上显示着的物件
    /// </summary>
    public List<UiImageCrl> getTiles(int index)
    {
        List<UiImageCrl> tiles = new List<UiImageCrl>();
        if (bgTiles.ContainsKey(index))
        {
            foreach (UiImageCrl tile in bgTiles[index])
            {
                // Destroyed objects compare equal to null in Unity and are dropped here, as are
                // inactive ones; the result is a new list, so callers may change bgTiles while
                // looping over it.
                if (tile != null && tile.gameObject.activeSelf)
                {
                    tiles.Add(tile);
                }
            }
        }
        return tiles;
    }

    public bool isBarrier(int index)
    {
        // Indexes outside the grid count as barriers; inside the grid, only an active tile with
        // isObstacle blocks.
        if (index < 0 || index >= map_Row * map_Col)
        {
            return true;
        }
        return getTiles(index).Exists(t => t.isObstacle);
    }

    public UiImageCrl getCanKillMons(int index)
    {
        return getTiles(index).Find(t => t.isMon() && t.canKill);
    }

    public bool isCanChange(int index)
    {
        return getTiles(index).Exists(t => t.canChange);
    }

    /// <summary>
    /// 用石板填平
    /// </summary>
    public void changeIndex(int index)
    {
        // Loops over the copy that getTiles returns, so removeTile inside the loop does not
        // disturb the iteration.
        foreach (UiImageCrl tile in getTiles(index))
        {
            if (tile.canChange)
            {
                removeTile(index, tile);
                Destroy(tile.gameObject);
            }
        }
        // The floor is added even when no tile on the cell could change.
        CreatObj(index, "floor");
        ShowEffect("changeTile", bgLayer.GetChild(index));
        AppGlobal.UM.playAudio(Explore.Instance.sendAudio, false);
    }

    public UiImageCrl haveDesStone(int index)
    {
        return getTiles(index).Find(t => t.isDesStone());
    }

    /// <summary>
    /// open:显示标记为flag的隐藏物件,否则移除标记为flag的物件
    /// </summary>
    public void openHideFlag(int flag, bool open)
    {
        // A flag of 0 or below means no flag and is ignored.
        if (flag <= 0)
        {
            return;
        }
        // Tiles are copied out first because the removing branch edits the bgTiles lists during
        // the loop.
        List<UiImageCrl> all = new List<UiImageCrl>();
        foreach (List<UiImageCrl> tiles in bgTiles.Values)
        {
            all.AddRange(tiles);
        }
        foreach (UiImageCrl tile in all)
        {
            if (tile == null || tile.flag != flag)
            {
                continue;
            }
            if (open)
            {
                if (!tile.isHide)
                {
                    continue;
                }
                tile.isHide = false;
                tile.gameObject.SetActive(true);
                foreach (Image img in tile.GetComponentsInChildren<Image>())
                {
                    Color c = img.color;
                    // Each image starts fully transparent and fades to full alpha over 0.6 s.
                    img.color = new Color(c.r, c.g, c.b, 0);
                    img.DOFade(1, 0.6f);
                }
            }
            else
            {
                // Removal ignores isHide, so every tile with this flag goes, whether shown or
                // hidden.
                removeTile(tile.index, tile);
                Destroy(tile.gameObject);
            }
        }
    }

    /// <summary>
    /// 宝箱打开后留下的空箱子
    /// </summary>
    public void addUnuserBoxAtIndex(int index, int flag, bool isHide, string boxName)
    {
        Debug.Log("空箱子" + boxName + ":" + index);
        UiImageCrl box = CreatObj(index, "unusedBox");
        box.flag = flag;
        box.isHide = isHide;
        // The empty box always blocks movement.
        box.isObstacle = true;
    }

    /// <summary>
    /// 新生成的物件摆在该格最上层
    /// </summary>
    public void bindCtrlPlaceData(mapLayerEvent tile)
    {
        // The parent's sibling index is the cell number, because createMap adds cells in order.
        int index = tile.transform.parent.GetSiblingIndex();
        int top = 0;
        foreach (UiImageCrl other in getTiles(index))
        {
            top = Mathf.Max(top, other.layer);
        }
        // Goes one above the highest visible layer on the cell: layers 0 and 2 give 3, and an
        // empty cell gives 1.
        tile.layer = top + 1;
    }

    public GameObject ShowEffect(string effectName, Transform parent)
    {
        GameObject effect = Instantiate(Resources.Load<GameObject>("effect/" + effectName), parent, false);
        effect.name = effectName;
        // Every effect is removed after 2 s, so any animation on it must end before then.
        Destroy(effect, 2f);
        return effect;
    }

    public GameObject ShowEffect(string effectName, Transform parent, Vector3 pos)
    {
        GameObject effect = ShowEffect(effectName, parent);
        // Sets the world position after the spawn under the parent.
        effect.transform.position = pos;
        return effect;
    }

    /// <summary>
    /// 获得道具的表现,isReal为宝箱里的真实奖励
    /// </summary>
    public void ShowGetProp(bool isReal, string wpid, Transform parent)
    {
        GameObject effect = ShowEffect("GetProp", parent);
        Image propImage = effect.transform.Find("propImage").GetComponent<Image>();
        // Real rewards take their icon from JhUtils.getWuPiIcon; other props load from Resources
        // propImage/<id>.
        propImage.overrideSprite = isReal ? JhUtils.getWuPiIcon(wpid) : Resources.Load<Sprite>("propImage/" + wpid);
        propImage.transform.DOLocalMoveY(80f, 1f);
        // The icon rises for 1 s and then fades over 0.5 s, ending at 1.5 s, before the effect's 2
        // s removal.
        propImage.DOFade(0, 0.5f).SetDelay(1f);
        effect.transform.Find("effect").GetComponent<ParticleSystem>().Play();
        AppGlobal.UM.playAudio(Explore.Instance.getPropAudio, false);
        if (!isReal)
        {
            PropInfo info = Explore.Instance.getPropInfo(wpid);
            if (info != null)
            {
                Explore.Instance.EMR.showMessage("获得道具:" + info.name);
            }
        }
    }

    public void ShowTips(string tips, Color color, Transform parent)
    {
        GameObject tip = Instantiate(Resources.Load<GameObject>("effect/tips"), parent, false);
        Text text = tip.transform.Find("Text").GetComponent<Text>();
        text.text = tips;
        text.color = color;
        tip.transform.DOLocalMoveY(80f, 1f);
        // The text fades from 0.8 s to 1.2 s, the moment the tip is destroyed.
        text.DOFade(0, 0.4f).SetDelay(0.8f);
        Destroy(tip, 1.2f);
    }

    /// <summary>
    /// 玩家头上飘血量或魔法值的变化
    /// </summary>
    public void ShowNum(bool isHp, string num)
    {
        // Red for hit points and blue otherwise, shown above the player piece.
        ShowTips(num, isHp ? Color.red : Color.blue, playerMzgMove.instance.transform);
    }

    public void RockObject(Transform target)
    {
        // Six jolts 0.03 s apart within 6 units; unless the target is the map itself, this neither
        // checks nor sets isRocking.
        StartCoroutine(rock(target, 6, 0.03f, 6f));
    }

    public void RockMap(int times, float interval)
    {
        // While a map shake is running, this call does nothing.
        if (isRocking)
        {
            return;
        }
        StartCoroutine(rock(transform, times, interval, 10f));
    }

    private IEnumerator rock(Transform target, int times, float interval, float range)
    {
        bool isMap = target == transform;
        // Object shakes leave isRocking as it is, and a map shake sets it.
        isRocking = isRocking || isMap;
        // The starting local position is kept and restored at the end, so the target ends where it
        // began; the loop stops early if the target is destroyed.
        Vector3 pos = target.localPosition;
        for (int i = 0; i < times && target != null; i++)
        {
            // Each step moves up to range units on x and y away from the start position, not from
            // the previous step.
            target.localPosition = pos + new Vector3(UnityEngine.Random.Range(-range, range), UnityEngine.Random.Range(-range, range), 0);
            yield return new WaitForSeconds(interval);
        }
        if (target != null)
        {
            target.localPosition = pos;
        }
        if (isMap)
        {
            isRocking = false;
        }
    }
}
