/*
 * Sizes and places one cell of the bomb map on a UI canvas. setWHRC or setWHRC2 store the cell
 * size, row, column and map height, then updatePos puts the cell's centre there, counting rows
 * downward from mapHeight. getCollisionRect turns that centre back into a one-cell rectangle.
 */
using UnityEngine;
using UnityEngine.UI;
public class BombGird : MonoBehaviour
{
    public Image showImg;


    //列数
    public float width { get; set; }

    //行数
    public float height { get; set; }

    //类型
    public BombGirdType gird_type { get; set; }


    protected float mapHeight;

    public int row;
    public int col;

    private float _offsetY = 0;

    public void setSprite(Sprite sp)
    {
        showImg.overrideSprite = sp;
    }
    public void setWHRC(float w, float h, int r, int c, float map_h)
    {
        mapHeight = map_h;
        setWidthAndHeight(w, h);
        setRowAndCol(r, c);
        updatePos();

    }
    public void setWHRC2(float w, float h, int r, int c, float map_h, float offsetY)
    {
        mapHeight = map_h;
        _offsetY = offsetY;
        setWidthAndHeight2(w, h);
        setRowAndCol(r, c);
        updatePos();
    }
    public virtual void setWidthAndHeight(float w, float h)
    {
        width = w;
        height = h;
        showImg.GetComponent<RectTransform> ().sizeDelta = new Vector2 (w, h);
    }
    public virtual void setWidthAndHeight2(float w, float h)
    {
        width = w;
        height = h;
        // The image is drawn twice as tall as the cell. width and height keep the cell size, so
        // the collision rectangle stays one cell.
        showImg.GetComponent<RectTransform>().sizeDelta = new Vector2(w, 2 * h);
    }
    public void setRowAndCol(int r, int c)
    {
        row = r;
        col = c;
    }

    public virtual void updatePos()
    {
        // With width and height 100, col 2, row 1, mapHeight 800 and no offset, the centre is
        // (250, 650).
        float px = (col + 0.5f) * width;
        float py = mapHeight - (row + 0.5f + _offsetY) * height;
        transform.localPosition = new Vector3(px, py, 0);
    }

    public Rect getCollisionRect()
    {
        float x = transform.localPosition.x - 0.5f * width;
        float y = transform.localPosition.y - 0.5f * height;

        return new Rect(x, y, width, height);
    }

    public void ShowProp()
    {
        // The int overload of Random.Range excludes its upper bound, so temp is 0 to 5 and a prop
        // is added with a 1 in 6 chance.
        int temp = Random.Range(0, 6);
        if (temp == 0)
        {
            BombGameCtrl.instance.addProp(row, col);
        }
        Destroy(gameObject);
    }
}
