/*
 * The Build inspector button instantiates the prefab as a child of this object, at the given local
 * offset.
 */
using UnityEngine;

public class TrackItem : MyMonoBehaviour {
    public int theme;
    public int itemId;
    public Vector3 offset;

    public GameObject prefab;
    
    [InspectorButton("Build")]
    private void Build() {
        GameObject clone = GameObject.Instantiate(prefab, transform);
        clone.transform.localPosition = offset;
    }

    public void Clear() {
        
    }
}
