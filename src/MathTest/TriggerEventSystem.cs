using System;
using UnityEngine;

namespace MathTest
{
    /// <summary>Trigger contacts shared with any listener: sender is the object, target what it touched.</summary>
    public static class TriggerEventSystem
    {
        public static event Action<GameObject, UniversalEventArgs> OnTriggerEnter2D;

        public static event Action<GameObject, UniversalEventArgs> OnTriggerExit2D;
    }

    public class UniversalEventArgs : EventArgs
    {
        public GameObject target;
    }
}
