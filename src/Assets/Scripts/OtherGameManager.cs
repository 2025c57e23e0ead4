/*
 * Opens each mini-game by activating its panel object; the game scripts on those panels react to
 * activation, as BombGameCtrl restarts from OnEnable. Each open method only sets one panel active,
 * and nothing here deactivates any of them.
 */
using UnityEngine;

/// <summary>
/// 小游戏入口：打开各小游戏的面板（面板激活即开始游戏），成绩提交后由 needCloseFun 关闭
/// </summary>
public class OtherGameManager : MonoBehaviour
{
    public delegate void needCloseFun();

    public GameObject shouHuGame;
    public GameObject shiZheShengCunGame;
    public GameObject flyGame;
    public GameObject yingXiongWuDiGame;
    public GameObject sanXiaoGame;
    public GameObject tanChiSheGame;
    public GameObject bomGame;

    public void openShouHuGame1()
    {
        shouHuGame.SetActive(true);
    }

    public void openShiZheShengCun1()
    {
        shiZheShengCunGame.SetActive(true);
    }

    public void openFlyGame1()
    {
        flyGame.SetActive(true);
    }

    public void openYingXiongWuDi1()
    {
        yingXiongWuDiGame.SetActive(true);
    }

    public void openSanXiao1()
    {
        sanXiaoGame.SetActive(true);
    }

    public void openTanChiShe1()
    {
        tanChiSheGame.SetActive(true);
    }

    public void openBom1()
    {
        bomGame.SetActive(true);
    }
}
