/*
 * Holds lookup tables and turns game values into display strings, sprites and levels. The two
 * dictionaries start empty here, so getZhongzu, ShowZhongZuFount and getMonPingJiaTxt give
 * fallbacks until something fills them. Sprites load by name from Resources folders, and the digit
 * helpers switch Image objects on and off to draw numbers.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

// 游戏数据表与显示工具：种族名、生物评价、成长颜色、异色、数字图片、种族熟练度、装备品级
public class JhDataInfo
{
    public static Dictionary<int, string> PingJia = new Dictionary<int, string>();
    public static Dictionary<string, string> zhongzuDic = new Dictionary<string, string>();
    /// <summary>
    /// Cumulative proficiency thresholds in ascending order; getShuLianLevel counts how many are
    /// reached.
    /// </summary>
    public static int[] shulianLevels = { 100, 300, 600, 1000, 1500, 2100, 2800, 3600, 4500, 5500, 6600, 7800, 9100, 10500, 12000, 13600 };
    private static readonly string[] zhuangBeiPinJi = { "-", "C", "B", "A", "S", "SS", "SSS" };

    /// <summary>
    /// 种族Id(如 shouzu)转种族名(兽族)
    /// </summary>
    public static string getZhongzu(string zz)
    {
        if (zz != null && zhongzuDic.ContainsKey(zz))
        {
            return zhongzuDic[zz];
        }
        // A null or unknown id is returned unchanged, so the caller still has text to show.
        return zz;
    }

    /// <summary>
    /// 种族名转种族字体图片名(种族Id)
    /// </summary>
    public static string ShowZhongZuFount(string zz)
    {
        // Reverse lookup: the first key whose value equals the name wins, and no match returns the
        // input.
        foreach (KeyValuePair<string, string> kv in zhongzuDic)
        {
            if (kv.Value == zz)
            {
                return kv.Key;
            }
        }
        return zz;
    }

    /// <summary>
    /// 生物评价等级(C/B/A/S/SS/SSS/SSR)
    /// </summary>
    public static string getMonPingJiaTxt(float pingJia)
    {
        string txt = "-";
        int maxKey = int.MinValue;
        foreach (KeyValuePair<int, string> kv in PingJia)
        {
            // Picks the entry with the largest key not above pingJia; e.g. with keys 60 and 80, a
            // score of 75 gives the text for 60, and a score below every key keeps "-".
            if (pingJia >= kv.Key && kv.Key > maxKey)
            {
                maxKey = kv.Key;
                txt = kv.Value;
            }
        }
        return txt;
    }

    /// <summary>
    /// 生物评价图片
    /// </summary>
    public static Sprite getMosPjImg(float pingJia)
    {
        return Resources.Load<Sprite>("pingjia/" + getMonPingJiaTxt(pingJia));
    }

    /// <summary>
    /// 成长值颜色(富文本色值)
    /// </summary>
    public static string getMonsterAttColor(float add)
    {
        // Checked from the highest threshold down, so 5.5 stops at the second branch; anything
        // below 2 gets the last value.
        if (add >= 6)
        {
            return "FF3A3AFF";
        }
        if (add >= 5)
        {
            return "FF8A00FF";
        }
        if (add >= 4)
        {
            return "D057FFFF";
        }
        if (add >= 3)
        {
            return "00AAFFFF";
        }
        if (add >= 2)
        {
            return "00DA94FF";
        }
        return "FFFFFFFF";
    }

    /// <summary>
    /// 异色生物：按颜色值给图片换色相
    /// </summary>
    public static void setByColor(string color, Image img)
    {
        float hue;
        // A value that does not parse leaves hue at 0.
        float.TryParse(color, NumberStyles.Float, CultureInfo.InvariantCulture, out hue);
        // Each call creates a new Material, so every image gets its own hue.
        Material mat = new Material(Shader.Find("yixing"));
        mat.renderQueue = 3000;
        mat.SetFloat("_Hue", hue);
        img.material = mat;
    }

    /// <summary>
    /// 删除所有子物体
    /// </summary>
    public static void clearAllGm(Transform parent)
    {
        // Object.Destroy only takes effect after the current frame, so childCount and the child
        // indices stay fixed while looping.
        for (int i = 0; i < parent.childCount; i++)
        {
            Object.Destroy(parent.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// 两位数字显示为数字图片
    /// </summary>
    public static void TextChangeImage(int num, Image im1, Image im2)
    {
        string s = num.ToString();
        if (num >= 10)
        {
            im1.gameObject.SetActive(true);
            im2.gameObject.SetActive(true);
            // For 47, im1 shows sprite "4" and im2 shows sprite "7".
            im1.sprite = Resources.Load<Sprite>("VIPNumber/" + s.Substring(0, 1));
            im2.sprite = Resources.Load<Sprite>("VIPNumber/" + s.Substring(1, 1));
        }
        else
        {
            im1.gameObject.SetActive(true);
            im2.gameObject.SetActive(false);
            im1.sprite = Resources.Load<Sprite>("VIPNumber/" + s);
        }
    }

    /// <summary>
    /// 数字显示为数字图片：三位用0~2，两位用3~4，一位用1
    /// </summary>
    public static void ShowChongZhi(int num, Image[] images)
    {
        foreach (Image im in images)
        {
            // All slots are hidden first so digits from an earlier, longer number do not stay
            // visible.
            im.gameObject.SetActive(false);
        }
        string s = num.ToString();
        if (num >= 100)
        {
            showNum(images, 0, s.Substring(0, 1));
            showNum(images, 1, s.Substring(1, 1));
            showNum(images, 2, s.Substring(2, 1));
        }
        else if (num >= 10)
        {
            showNum(images, 3, s.Substring(0, 1));
            showNum(images, 4, s.Substring(1, 1));
        }
        else
        {
            // A single digit uses slot 1, the middle of the three-digit slots; e.g. 7 lights only
            // images[1].
            showNum(images, 1, s);
        }
    }

    private static void showNum(Image[] images, int index, string n)
    {
        // An index past the array end is skipped, so a shorter array simply shows fewer digits.
        if (index < images.Length)
        {
            images[index].gameObject.SetActive(true);
            images[index].sprite = Resources.Load<Sprite>("VIPNumber/" + n);
        }
    }

    /// <summary>
    /// 熟练度经验对应的等级
    /// </summary>
    public static int getShuLianLevel(int exp)
    {
        int lv = 0;
        // The loop stops at the last index, so levels run 0 to 15; e.g. 350 passes 100 and 300 but
        // not 600, giving 2.
        while (lv < shulianLevels.Length - 1 && exp >= shulianLevels[lv])
        {
            lv++;
        }
        return lv;
    }

    /// <summary>
    /// 装备品级
    /// </summary>
    public static string getZhuangBeiPinJi(int wpLevel)
    {
        // Level 1 maps to "C" and 6 to "SSS"; 0 and anything out of range show "-".
        if (wpLevel < 0 || wpLevel >= zhuangBeiPinJi.Length)
        {
            return "-";
        }
        return zhuangBeiPinJi[wpLevel];
    }
}
