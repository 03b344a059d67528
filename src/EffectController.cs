/*
 * Caches effect prefabs from the Resources "Effect/" folder behind a lazily created singleton.
 */
using System.Collections.Generic;
using UnityEngine;

public class EffectController {
    private static EffectController instance = null;

    private const string path = "Effect/";

    private Dictionary<string, GameObject> effectResourceDict;

    private EffectController() {
        effectResourceDict = new Dictionary<string, GameObject>();
    }

    public static EffectController Instance {
        get { return instance ?? (instance = new EffectController()); }
    }

    public GameObject GetEffectResource(EffectID id, string index) {
        GameObject go = null;
        // The key is the enum's text joined with index; a null load is cached too, so a missing
        // asset is not looked up again.
        if (effectResourceDict.ContainsKey(id + index)) {
            go = effectResourceDict[id + index];
        } else {
            go = Resources.Load<GameObject>(path + id + index);
            effectResourceDict.Add(id + index, go);
        }
        return go;
    }
}
