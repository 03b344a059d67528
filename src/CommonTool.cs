/*
 * Lookups in a hierarchy and two small maths helpers. The lookups search an object and everything
 * under it, inactive objects included, depth first in hierarchy order, so lists come back in the
 * order the objects appear and single lookups return the first match (or null). "ByName" matches
 * the whole name, "ContainsName" any name containing the text. GetAngle gives a direction's angle
 * in degrees, 0 to 360 counter-clockwise from the right. ApplyBones binds a skinned mesh made for
 * the same skeleton to the bones of another one.
 */
using System.Collections.Generic;
using UnityEngine;

public static class CommonTool
{
    public static T GetComponentByName<T>(GameObject root, string name) where T : Component
    {
        foreach (GameObject go in Walk(root))
        {
            if (go.name == name)
            {
                T component = go.GetComponent<T>();
                if (component != null)
                {
                    return component;
                }
            }
        }
        return null;
    }

    public static T GetComponentContainsName<T>(GameObject root, string name) where T : Component
    {
        foreach (GameObject go in Walk(root))
        {
            if (go.name.Contains(name))
            {
                T component = go.GetComponent<T>();
                if (component != null)
                {
                    return component;
                }
            }
        }
        return null;
    }

    public static List<T> GetComponentsContainName<T>(GameObject root, string name) where T : Component
    {
        List<T> list = new List<T>();
        foreach (GameObject go in Walk(root))
        {
            if (go.name.Contains(name))
            {
                T component = go.GetComponent<T>();
                if (component != null)
                {
                    list.Add(component);
                }
            }
        }
        return list;
    }

    public static GameObject GetGameObjectByName(GameObject root, string name)
    {
        foreach (GameObject go in Walk(root))
        {
            if (go.name == name)
            {
                return go;
            }
        }
        return null;
    }

    public static GameObject GetGameObjectContainsName(GameObject root, string name)
    {
        foreach (GameObject go in Walk(root))
        {
            if (go.name.Contains(name))
            {
                return go;
            }
        }
        return null;
    }

    public static List<GameObject> GetGameObjectsContainName(GameObject root, string name)
    {
        List<GameObject> list = new List<GameObject>();
        foreach (GameObject go in Walk(root))
        {
            if (go.name.Contains(name))
            {
                list.Add(go);
            }
        }
        return list;
    }

    // The nearest ancestor (not the object itself) with exactly this name, or null.
    public static GameObject GetParentByName(GameObject child, string name)
    {
        if (child == null)
        {
            return null;
        }
        Transform parent = child.transform.parent;
        while (parent != null)
        {
            if (parent.name == name)
            {
                return parent.gameObject;
            }
            parent = parent.parent;
        }
        return null;
    }

    public static float GetAngle(Vector2 direction)
    {
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        if (angle < 0)
        {
            angle += 360f;
        }
        return angle;
    }

    // Each bone of the mesh is replaced by the bone of the same name under root; a bone with no
    // namesake there is kept.
    public static void ApplyBones(SkinnedMeshRenderer meshRenderer, Transform root)
    {
        Dictionary<string, Transform> boneDict = new Dictionary<string, Transform>();
        foreach (GameObject go in Walk(root.gameObject))
        {
            if (!boneDict.ContainsKey(go.name))
            {
                boneDict.Add(go.name, go.transform);
            }
        }

        Transform[] oldBones = meshRenderer.bones;
        Transform[] newBones = new Transform[oldBones.Length];
        for (int i = 0; i < oldBones.Length; i++)
        {
            Transform bone;
            if (oldBones[i] != null && boneDict.TryGetValue(oldBones[i].name, out bone))
            {
                newBones[i] = bone;
            }
            else
            {
                newBones[i] = oldBones[i];
            }
        }
        meshRenderer.bones = newBones;

        Transform rootBone;
        if (meshRenderer.rootBone != null && boneDict.TryGetValue(meshRenderer.rootBone.name, out rootBone))
        {
            meshRenderer.rootBone = rootBone;
        }
    }

    // The object itself, then everything under it, depth first in hierarchy order.
    // Every object under root (not root itself) by name, inactive ones included; the first in
    // hierarchy order wins when names repeat. The UI bases build their lookups with it.
    public static Dictionary<string, GameObject> GetChildrenByName(GameObject root)
    {
        Dictionary<string, GameObject> dict = new Dictionary<string, GameObject>();
        foreach (GameObject go in Walk(root))
        {
            if (go != root && !dict.ContainsKey(go.name))
            {
                dict.Add(go.name, go);
            }
        }
        return dict;
    }

    private static IEnumerable<GameObject> Walk(GameObject root)
    {
        if (root == null)
        {
            yield break;
        }
        Stack<Transform> stack = new Stack<Transform>();
        stack.Push(root.transform);
        while (stack.Count > 0)
        {
            Transform current = stack.Pop();
            yield return current.gameObject;
            for (int i = current.childCount - 1; i >= 0; i--)
            {
                stack.Push(current.GetChild(i));
            }
        }
    }
}
