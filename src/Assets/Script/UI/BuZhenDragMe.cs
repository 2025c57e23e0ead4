/*
 * Gives the nearest T on the object or one of its ancestors, and null for a null object.
 */
using UnityEngine;

/// <summary>
/// 布阵拖拽：查找父节点上的组件
/// </summary>
public class BuZhenDragMe : MonoBehaviour
{
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null)
        {
            return null;
        }
        return go.GetComponentInParent<T>();
    }
}
