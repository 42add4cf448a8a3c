/*
 * Destroys a Unity object through Loom.QueueOnMainThread. The null check runs inside the queued
 * action, so an object already destroyed by then is skipped.
 */
using System;
using UnityEngine;

public class ObjectHelper
{
    public static void DesotryObject(UnityEngine.Object obj)
    {
        Loom.QueueOnMainThread(() =>
        {
            if (obj != null)
            {
                UnityEngine.Object.Destroy(obj);
            }
        });
    }
}
