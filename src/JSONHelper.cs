/*
 * Lets Unity's JsonUtility read and write top-level arrays, which it cannot handle directly. Each
 * array is wrapped in an object whose single field Items holds it, so the JSON must have the shape
 * {"Items":[...]}.
 */
using UnityEngine;
using System;

public static class JSONHelper
{
    public static T[] FromJson<T>(string json)
    {
        Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>>(json);
        // Logs an error and returns null when the wrapper or its Items array is missing, so
        // callers must handle a null result.
        if(wrapper != null)
        {
            if(wrapper.Items != null)
            {
                return wrapper.Items;
            }
            else
            {
                Debug.LogError("Wrapper.items null");
                return null;
            }
        }
        else
        {
            Debug.LogError("Wrapper null");
            return null;
        }
        
    }

    public static string ToJson<T>(T[] array)
    {
        Wrapper<T> wrapper = new Wrapper<T>();
        wrapper.Items = array;
        return JsonUtility.ToJson(wrapper);
    }

    public static string ToJson<T>(T[] array, bool prettyPrint)
    {
        Wrapper<T> wrapper = new Wrapper<T>();
        wrapper.Items = array;
        return JsonUtility.ToJson(wrapper, prettyPrint);
    }

    [Serializable]
    private class Wrapper<T>
    {
        public T[] Items;
    }
}
