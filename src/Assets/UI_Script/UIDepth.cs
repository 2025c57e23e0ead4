/*
 * Applies order once at start: for UI it ensures a Canvas exists and overrides its sorting,
 * otherwise it sets the order on every Renderer under this object.
 */
using UnityEngine;

public class UIDepth : MonoBehaviour {

    public int order;
    public bool isUI=true;
	// Use this for initialization
	void Start () {
        if (isUI)
        {
            Canvas temp = this.GetComponent<Canvas>();
            if (temp == null)
            {
                temp = gameObject.AddComponent<Canvas>();
            }
            // Without overrideSorting a nested Canvas follows its parent's order and sortingOrder
            // has no effect.
            temp.overrideSorting = true;
            temp.sortingOrder = order;
        }
        else
        {
            Renderer[] temp = GetComponentsInChildren<Renderer>();
            foreach(Renderer a in temp)
            {
                a.sortingOrder = order;
            }
        }
        
    }
	
}
