/*
 * Sets up a pickup on one map cell. initProp picks the sprite and effect label from the type, fits
 * the image to the cell and places the item at the cell's bottom centre. getCollisionRect gives
 * the area that other code tests overlaps against.
 */
using UnityEngine;
using UnityEngine.UI;
public class BombProp : MonoBehaviour
{

    public Image showImg;

    public BombPropType _type;

    //格子宽
    private float _girdWidth;
    //格子高
    private float _girdHeight;

    private float _mapHeight;

    //角色宽高
    private float _width;
    public int row;
    public int col;
    private float _height;

    public void initProp(BombPropType type, int r, int c, float w, float h, float mapHeight)
    {
        if (_type != type)
        {
            _type = type;
        }

        // Sprites are indexed from type value 2, so the type's value must be at least 2. Types 2,
        // 3 and 4 take propSp entries 0 to 2 and pick the count, range and speed labels below.
        int index = (int)type;
        showImg.overrideSprite = BombGameCtrl.instance.propSp[index - 2];

        _girdWidth = w;
        _girdHeight = h;
        _mapHeight = mapHeight;

        // Fitted like the player's sprite, with the longer side filling the cell, then shrunk to
        // 80 percent. A 100x100 cell and a 64x32 sprite give 80x40.
        if (showImg.overrideSprite == null)
        {
            _width = w * 0.7f;
            _height = h * 0.8f;
        }
        else
        {
            showImg.SetNativeSize();

            Vector2  size = showImg.GetComponent<RectTransform>().sizeDelta;
            if (size.y >= size.x)
            {
                float ratio = _girdHeight / size.y;
                _height = _girdHeight;
                _width = size.x * ratio;
            }
            else
            {
                float ratio = _girdWidth / size.x;
                _width = _girdWidth;
                _height = size.y * ratio;
            }
            _width = _width * 0.8f;
            _height = _height * 0.8f;
        }

        switch (index)
        {
            case 2:
                transform.Find("EffectText").GetComponent<Text>().text = "数量+1";
                break;
            case 3:
                transform.Find("EffectText").GetComponent<Text>().text = "范围+1";
                break;
            case 4:
                transform.Find("EffectText").GetComponent<Text>().text = "加速10秒";
                break;
            default:
                break;
        }

        row = r;
        col = c;

        showImg.GetComponent<RectTransform>().sizeDelta = new Vector2(_width, _height);
        float px = (col + 0.5f) * w;
        // y is the cell's bottom edge, so the rect from getCollisionRect rises from there by
        // _height.
        float py = mapHeight - (row + 1) * h;
        transform.localPosition = new Vector3(px, py, 0);
    }
    public Rect getCollisionRect()
    {
        float x = transform.localPosition.x - 0.5f * _width;
        float y = transform.localPosition.y;

        return new Rect(x, y, _width, _height);
    }

}
