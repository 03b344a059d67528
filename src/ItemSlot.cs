/*
 * Holds a prefab reference and spawns one copy of it as a child after clearing all existing
 * children. Both the Inspector button and ImportItem reload it this way.
 */
using UnityEngine;
using UnityExtensions;

public class ItemSlot : MyMonoBehaviour {

	[Header("道具预置体")]
	public GameObject item;
	[Header("是否为旧版导入的")]
	public bool isImport = false;

	[InspectorButton("重新加载")]
	public void Load(){
		Clear ();
		if (item) {
			Instantiate (item,transform);
		}
	}

	public void ImportItem(GameObject target){
		item = target;
		isImport = true;
		Load ();
	}

	public void Clear(){
		// Outside play mode the immediate variant is used, because Unity's deferred Destroy cannot
		// be used in edit mode.
		if (Application.isPlaying) {
			transform.DestroyAllChildren ();
		} else {
			transform.DestroyAllChildrenImmediate ();
		}
	}
}
