/*
 * Keeps a static reference to the live component, set in Awake and cleared only by that same
 * instance.
 */
using UnityEngine;

// 资源管理器：主场景上的常驻组件，活动面板(HuoDongCtrl)取到它才显示内容
public class AssetManager : MonoBehaviour
{
    public static AssetManager instance;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}
