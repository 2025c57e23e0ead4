using UnityEngine;
using System.Collections.Generic;

// A tank-game bullet: it flies by its speed each frame and hurts what it reaches (no physics engine: reaching is
// the distance to the target within the targets' half sizes). The player's bullets kill the enemies under the map
// layer, up to penetratePrower of them (the Multiple burst all it reaches); the others hurt the player's tank and the base.
public class Bullet : MonoBehaviour
{
    public BulletType bulletType;
    public float level = 1f;
    public float penetratePrower = 1f;

    private bool isFromPlayer;
    private Vector2 speed;
    private List<GameObject> hitObjs = new List<GameObject>();

    public void setFromWhich(bool fromPlayer)
    {
        isFromPlayer = fromPlayer;
    }

    public void setSpeed(Vector2 s)
    {
        speed = s;
    }

    void Update()
    {
        TankGameCtrl ctrl = TankGameCtrl.instance;
        if (ctrl.gameStates != GameStates.Playing) return;

        transform.position += (Vector3)(speed * Time.deltaTime);

        if (isFromPlayer)
        {
            foreach (Transform t in ctrl.mapLayer.GetComponentsInChildren<Transform>())
            {
                if (t.tag != TankConstDefine.enemyTag || hitObjs.Contains(t.gameObject) || !isReach(t)) continue;
                hitObjs.Add(t.gameObject);
                Destroy(t.gameObject);
                ctrl.EnemyKilled();
                if (bulletType != BulletType.Multiple && hitObjs.Count >= penetratePrower)
                {
                    Destroy(gameObject);
                    return;
                }
            }
        }
        else
        {
            PlayerInfo player = PlayerInfo.instance;
            if (player != null && player.isAlive && isReach(player.transform))
            {
                player.hurt(level);
                Destroy(gameObject);
                return;
            }
            foreach (Transform t in ctrl.mapLayer.GetComponentsInChildren<Transform>())
            {
                if (t.tag == TankConstDefine.baseTag && isReach(t))
                {
                    ctrl.BaseHurt(level);
                    Destroy(gameObject);
                    return;
                }
            }
        }

        Vector3 p = ctrl.mapLayer.InverseTransformPoint(transform.position);
        if (Mathf.Abs(p.x) > 1000 || Mathf.Abs(p.y) > 1000)
        {
            Destroy(gameObject);
        }
    }

    bool isReach(Transform t)
    {
        Vector3 d = t.position - transform.position;
        Vector2 half = halfSize(t);
        if (bulletType == BulletType.Multiple)
        {
            half += halfSize(transform);
        }
        return Mathf.Abs(d.x) <= half.x && Mathf.Abs(d.y) <= half.y;
    }

    Vector2 halfSize(Transform t)
    {
        RectTransform rt = t as RectTransform;
        if (rt == null) return Vector2.zero;
        Vector3 s = t.lossyScale;
        return new Vector2(Mathf.Abs(rt.sizeDelta.x * s.x) * 0.5f, Mathf.Abs(rt.sizeDelta.y * s.y) * 0.5f);
    }
}
