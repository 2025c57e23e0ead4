/*
 * Shows a number as a row of digit images that pop in one after another, rise, fade and then
 * remove the whole object. setText builds the digit images and an optional crit effect, and starts
 * one WaitAndPrint coroutine per digit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
public class Shanghai : MonoBehaviour
{
    public Sprite[] numbers;
    public Sprite[] bjNumbers;
    public Sprite[] shNumbers;
    public GameObject baojiGm;
    public GameObject baojiGmJiaXue;
    public GameObject  mfBaoJiGm;
    public Image numImg;
    List<Image> numImages;
    IEnumerator WaitAndPrint(Image im, float waitTime,bool isbaoji,bool isShanghai)
    {
        yield return new WaitForSeconds(waitTime);
        im.DOColor(new Color(1, 1, 1, 1), 0.3f);
        if (isbaoji)
        {
            // Crit digits start at scale 1.3; From() sets them to 2 and shrinks them back to 1.3
            // after 0.3 s.
            im.rectTransform.localScale = new Vector3(1.3f, 1.3f, 0);
            im.rectTransform.DOScale(new Vector3(2, 2, 0), 0.3f).From().SetDelay(0.3f);
        }
        // Both moves read the start y at call time: the digit goes up 1.8 in 0.2 s, then settles
        // 0.4 above the start.
        im.rectTransform.DOMoveY(im.rectTransform.position.y + 1.8f,0.2f);
        im.rectTransform.DOMoveY(im.rectTransform.position.y+0.4f, 0.2f).SetDelay(0.2f).OnComplete(()=>
        {
            im.DOColor(new Color(1, 1, 1, 0), 0.5f).SetDelay(0.5f).OnComplete(() =>
                {
                    // The first digit to finish hides the object and schedules its destruction;
                    // the activeSelf check stops later digits from doing it again.
                    if(gameObject.activeSelf)
                   {
                       gameObject.SetActive(false);
                       Invoke("waitDestroy", 0.6f);
                    }
                });
        });
      
    }
    private void waitDestroy()
    {
        Destroy(gameObject);
    }
    public void setText(int value,bool isbaoji,bool isShanghai)
    {

        // Negative values show as 0, so no minus sign reaches the digit parsing.
        if (value < 0)
        {
            value = 0;
        }
       
        if (isbaoji)
        {//如果是暴击就发生暴击精灵
            GameObject g;
            if (isShanghai)
            {
                g = Instantiate(baojiGm) as GameObject;//isShanghai吸血还是伤害
            }
            else
            {
                g = Instantiate(baojiGmJiaXue) as GameObject;
            }
            
            // The crit effect is parented to this object's parent, not to it, so destroying the
            // number leaves the effect alone.
            g.transform.SetParent(transform.parent, false);
            g.transform.position = transform.position;
        }
        numImages = new List<Image>();
        string shstring = value.ToString();
        for (int i = 0; i < shstring.Length; i++)
        {
            int num = int.Parse(shstring[i] +string.Empty);//取到数值
            Image im = Instantiate(numImg) as Image;//创建实例
            im.transform.SetParent(transform, false);
            // Sprite set: numbers when isShanghai is false, bjNumbers for crit damage, shNumbers
            // for plain damage.
            if (!isShanghai)
            {
                im.sprite = numbers[num];//换图片
            }else
            {
                if (isbaoji)
                {
                     im.sprite = bjNumbers[num];//换图片
                }else
                {
                     im.sprite = shNumbers[num];//换图片
                }
               
            }
           
            im.color = new Color(1, 1, 1, 0);
            numImages.Add(im);
        }
        // Each digit starts 0.08 s after the previous; for 305 the delays are 0, 0.08 and 0.16 s.
        for (int i = 0; i < numImages.Count; i++)
        {
            StartCoroutine(WaitAndPrint(numImages[i], 0.08f * i,isbaoji,isShanghai));
        }
    }//
}
