/*
 * Holds a monster's id, layer and tile index, image id and name; only the id is stored encrypted,
 * through its property.
 */
using UnityEngine;

public class MonInfo {
    private const string keyStr = "YOUR_KEY_16CHARS";

    public MonInfo (string id, int layerIndex, int index, string imageid, string mName) {
        this.id = id;
        this.layerIndex = layerIndex;
        this.index = index;
        this.imageid = imageid;
        this.mName = mName;
    }
    /// <summary>
    /// Set only through id, which encrypts it.
    /// </summary>
    private string _id;
    public string id {
        get {
            return JHCodeUtil.Decrypt (_id, keyStr);
        }
        set {
            _id = JHCodeUtil.Encrypt (value, keyStr);
        }
    }
    public int layerIndex;
    public int index;
    public string imageid;
    public string mName;
}
