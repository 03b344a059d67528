/*
 * Helpers on Transform, in the global namespace so every script sees them without a using:
 * destroying all children (at the end of the frame, or at once for edit-time tools) and reading a
 * UI object's transform as its RectTransform.
 */
using UnityEngine;

public static class TransformExtensions
{
    public static void DestroyAllChildren(this Transform transform)
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            Object.Destroy(transform.GetChild(i).gameObject);
        }
    }

    public static void DestroyAllChildrenImmediate(this Transform transform)
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            Object.DestroyImmediate(transform.GetChild(i).gameObject);
        }
    }

    // Null when the object has a plain Transform.
    public static RectTransform rectTransform(this Transform transform)
    {
        return transform as RectTransform;
    }
}
