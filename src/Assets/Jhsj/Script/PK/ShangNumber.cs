/*
 * Holds digit sprite sets and crit effect prefabs for damage numbers; Awake creates one instance
 * of each of the three prefabs and destroys it at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShangNumber : MonoBehaviour {
    public GameObject baojiGm;
    public GameObject baojiGmJiaXue;
    public GameObject mfBaoJiGm;
    public Image numImg;
    public Sprite[] numbers=new Sprite[10];
    public Sprite[] shNumbers = new Sprite[10];
    public Sprite[] bjNumbers = new Sprite[10];
    public Sprite[] mfshNumbers = new Sprite[10];
    public Sprite[] mfbjNumbers = new Sprite[10];
    void Awake()
    {
        GameObject g = Instantiate(baojiGm) as GameObject;
        Destroy(g);
        g = Instantiate(baojiGmJiaXue) as GameObject;
        Destroy(g);
        g = Instantiate(mfBaoJiGm) as GameObject;
        Destroy(g);
    }
}
