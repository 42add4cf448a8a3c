using System;
using UnityEngine;

/// <summary>
/// JsonUtility helpers; a bare JSON array is read through a wrapper object, as JsonUtility needs.
/// </summary>
public class JsonHelper
{
    [Serializable]
    private class Wrapper<T>
    {
        public T[] Items;
    }

    public static T getModel<T>(string json)
    {
        return JsonUtility.FromJson<T>(json);
    }

    public static T[] getArrayForWrapper<T>(string json)
    {
        Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>>("{\"Items\":" + json + "}");
        return wrapper.Items;
    }
}
