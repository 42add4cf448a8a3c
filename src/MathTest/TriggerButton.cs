using UnityEngine;
using UnityEngine.Events;

namespace MathTest
{
    /// <summary>
    /// Makes a scene object a button through its TriggerButtonComponent (added when missing), with
    /// the collider kind to ray-cast against.
    /// </summary>
    public class TriggerButton
    {
        private TriggerButtonComponent component;

        public TriggerButton(GameObject target, TriggerButtonComponent.ColliderType colliderType)
        {
            component = target.GetComponent<TriggerButtonComponent>();
            if (component == null)
            {
                component = target.AddComponent<TriggerButtonComponent>();
            }
            component.RayCasterType = colliderType;
            if (component.ClickEvent == null)
            {
                component.ClickEvent = new UnityEvent();
            }
        }

        public void AddClickListener(UnityAction action)
        {
            component.ClickEvent.AddListener(action);
        }

        /// <summary>The button's one fixed listener: it replaces the listeners added before.</summary>
        public void AddStaticClickListener(UnityAction action)
        {
            component.ClickEvent.RemoveAllListeners();
            component.ClickEvent.AddListener(action);
        }
    }
}
