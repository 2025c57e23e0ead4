/*
 * Moves one enemy bullet in a straight line over grid cells whose rows count down from the map
 * top. Each frame it is checked first against the player, then against the cell it sits in.
 * setData must run before the first Update, because it fixes direction, speed and the cell size
 * used to find row and column. Movement stops while the controller reports game over.
 */
using UnityEngine;
using UnityEngine.UI;

// An enemy's bullet in the bomber mini-game: it flies from its cell in one direction and hurts the player it reaches;
// walls, blocks, bombs and the map's edge stop it.
public class BombBullet : MonoBehaviour
{
    public Image showImg;
    public int harm = 1;

    private Bomb_Direction dir;
    private float speed;
    private float _girdWidth;
    private float _girdHeight;
    private float _mapHeight;
    private float _width;
    private float _height;

    public void setData(Bomb_Direction d, float speed, float w, float h, int r, int c, float mapHeight)
    {
        dir = d;
        this.speed = speed;
        _girdWidth = w;
        _girdHeight = h;
        _mapHeight = mapHeight;
        // The bullet's hitbox and sprite are 30% of a cell on each axis.
        _width = w * 0.3f;
        _height = h * 0.3f;
        showImg.GetComponent<RectTransform>().sizeDelta = new Vector2(_width, _height);
        transform.localPosition = new Vector3((c + 0.5f) * w, mapHeight - (r + 0.5f) * h, 0);
        switch (dir)
        {
            case Bomb_Direction.UP:
                transform.localEulerAngles = new Vector3(0, 0, 90);
                break;
            case Bomb_Direction.DOWN:
                transform.localEulerAngles = new Vector3(0, 0, -90);
                break;
            case Bomb_Direction.LEFT:
                transform.localEulerAngles = new Vector3(0, 0, 180);
                break;
            default:
                transform.localEulerAngles = Vector3.zero;
                break;
        }
    }

    public Rect getCollisionRect()
    {
        return new Rect(transform.localPosition.x - 0.5f * _width, transform.localPosition.y - 0.5f * _height, _width, _height);
    }

    void Update()
    {
        BombGameCtrl ctrl = BombGameCtrl.instance;
        if (ctrl.isGameOver) return;

        Vector2 add = Vector2.zero;
        switch (dir)
        {
            case Bomb_Direction.UP:
                // speed is a per-frame step at 60 frames per second, scaled by deltaTime; speed 5
                // moves 300 units a second.
                add = new Vector2(0, speed * 60 * Time.deltaTime);
                break;
            case Bomb_Direction.DOWN:
                add = new Vector2(0, -speed * 60 * Time.deltaTime);
                break;
            case Bomb_Direction.LEFT:
                add = new Vector2(-speed * 60 * Time.deltaTime, 0);
                break;
            case Bomb_Direction.RIGHT:
                add = new Vector2(speed * 60 * Time.deltaTime, 0);
                break;
        }
        transform.localPosition = new Vector3(transform.localPosition.x + add.x, transform.localPosition.y + add.y, 0);

        if (ctrl.player.playerState != Bomb_State.Dead && getCollisionRect().Overlaps(ctrl.player.getCollisionRect()))
        {
            ctrl.player.isDeadByHurt(harm);
            remove();
            return;
        }

        float px = transform.localPosition.x;
        float py = _mapHeight - transform.localPosition.y;
        // Checked before the int cast, which truncates toward zero and would put a small negative
        // position into row or column 0.
        if (px < 0 || py < 0)
        {
            remove();
            return;
        }
        // With mapHeight 1000 and 100-unit cells, a y of 650 gives py 350 and row 3.
        int r = (int)(py / _girdHeight);
        int c = (int)(px / _girdWidth);
        if (ctrl.isHaveThing(new Vector2(r, c)))
        {
            remove();
        }
    }

    void remove()
    {
        // Also removed from the controller's bullet list, so that list keeps no destroyed bullet.
        BombGameCtrl.instance._enemyBullets.Remove(this);
        Destroy(gameObject);
    }
}
