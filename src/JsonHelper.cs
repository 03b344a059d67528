/*
 * Gets around JsonUtility's lack of support for a top-level list by wrapping the list in a
 * serializable object whose only field is Items. ToJson builds that wrapper, and FromJson parses
 * it back out.
 */
using UnityEngine;
using System.Collections.Generic;

//Add Json array support for unity api
public static class JsonHelper
{
    public static List<T> FromJson<T>(string json)
    {
        Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>>(json);
        return wrapper.Items;
    }

    public static string ToJson<T>(List<T> list)
    {
        return JsonUtility.ToJson(new Wrapper<T>
        {
            Items = list
        });
    }

    public static string ToJson<T>(List<T> list, bool prettyPrint)
    {
        return JsonUtility.ToJson(new Wrapper<T>
        {
            Items = list
        }, prettyPrint);
    }

    public static string FixJson(string value)
    {
        // Turns a bare JSON array such as [1,2] into {"Items":[1,2]}, the shape that FromJson can
        // parse.
        value = "{\"Items\":" + value + "}";
        return value;
    }

    [System.Serializable]
    private class Wrapper<T>
    {
        /// <summary>
        /// The field name must stay Items, because FixJson writes this exact key.
        /// </summary>
        public List<T> Items;
    }
}
