// Stands in for Unity's UnityEngine.EventSystems: EventSystem, pointer event data, handler interfaces, EventTrigger, raycaster and input-module placeholders, and the Host's tap/drag entry points.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
    }

    public class BaseEventData
    {
        /// <summary>
        /// The eventSystem argument is dropped here, while Unity's BaseEventData keeps it, so
        /// selectedObject below reads EventSystem.current rather than the system the data was made
        /// for.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
        public bool used { get; private set; }
        public void Use() { used = true; }
        public GameObject selectedObject { get { return EventSystem.current?.currentSelectedGameObject; } }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public InputButton button { get; set; }
        public int pointerId { get; set; }
        public int clickCount { get; set; }
        public float clickTime { get; set; }
        public bool dragging { get; set; }
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerDrag { get; set; }
    }

    public delegate void EventFunction<T>(T handler, BaseEventData eventData);

    public static class ExecuteEvents
    {
        static bool Handles<T>(GameObject go)
        {
            return go != null && go.activeInHierarchy && go.GetComponents<T>().Any(h => !(h is Behaviour b) || b.isActiveAndEnabled);
        }
        public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
        {
            for (Transform t = root?.transform; t != null; t = t.parent) if (Handles<T>(t.gameObject)) return t.gameObject;
            return null;
        }
        public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            if (!Handles<T>(target)) return false;
            foreach (T h in target.GetComponents<T>())
            {
                if (h is Behaviour b && !b.isActiveAndEnabled) continue;
                try { functor(h, eventData); } catch (Exception e) { Debug.LogException(e); }
            }
            return true;
        }
        public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
        {
            GameObject target = GetEventHandler<T>(root);
            Execute(target, eventData, functor);
            return target;
        }
    }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        /// <summary>
        /// Here current is the most recently enabled live EventSystem and has no setter; Unity's
        /// current is the first entry of its list of enabled systems and can be set.
        /// </summary>
        public static EventSystem current { get { return systems.LastOrDefault(s => s); } }
        public GameObject currentSelectedGameObject { get; private set; }
        public GameObject firstSelectedGameObject { get; set; }
        public bool sendNavigationEvents { get; set; } = true;
        public int pixelDragThreshold { get; set; } = 10;
        protected virtual void OnEnable() { systems.Remove(this); systems.Add(this); }
        protected virtual void OnDisable() { systems.Remove(this); }
        public void SetSelectedGameObject(GameObject selected) { SetSelectedGameObject(selected, new BaseEventData(this)); }
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (selected == currentSelectedGameObject) return;
            ExecuteEvents.Execute<IDeselectHandler>(currentSelectedGameObject, pointer, (h, d) => h.OnDeselect(d));
            currentSelectedGameObject = selected;
            ExecuteEvents.Execute<ISelectHandler>(selected, pointer, (h, d) => h.OnSelect(d));
        }
        /// <summary>True while the last pointer press went to a UI object (one with a RectTransform-based Graphic or Selectable).</summary>
        public bool IsPointerOverGameObject() { return IsPointerOverGameObject(-1); }
        /// <summary>
        /// pointerId is ignored here. The answer comes only from the last Tap or Drag target having
        /// a Graphic on itself or an ancestor, while Unity asks the current input module about the
        /// given pointer.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId) { return lastPress != null && lastPress.activeInHierarchy && Up<UI.Graphic>(lastPress) != null; }
        static GameObject lastPress;
        internal static T Up<T>(GameObject go) where T : class
        {
            for (Transform t = go?.transform; t != null; t = t.parent) { T c = t.gameObject.GetComponents<T>().FirstOrDefault(); if (c != null) return c; }
            return null;
        }

        static PointerEventData NewData(GameObject go)
        {
            Camera cam = Camera.main;
            Vector3 p = go.transform.position;
            Vector2 pos = Up<Canvas>(go) != null || cam == null ? (Vector2)p : (Vector2)cam.WorldToScreenPoint(p);
            return new PointerEventData(current) { position = pos, pressPosition = pos, clickCount = 1, clickTime = Time.unscaledTime, pointerEnter = go };
        }

        /// <summary>Host hook: a touch on <paramref name="go"/> (enter, down, select, up, click, exit) as the touch input module sends it. True when any handler took it.</summary>
        public static bool Tap(GameObject go)
        {
            if (go == null || !go.activeInHierarchy) return false;
            PointerEventData data = NewData(go);
            lastPress = go;
            bool any = false;
            for (Transform t = go.transform; t != null; t = t.parent) any |= ExecuteEvents.Execute<IPointerEnterHandler>(t.gameObject, data, (h, d) => h.OnPointerEnter((PointerEventData)d));
            GameObject press = ExecuteEvents.ExecuteHierarchy<IPointerDownHandler>(go, data, (h, d) => h.OnPointerDown((PointerEventData)d));
            GameObject click = ExecuteEvents.GetEventHandler<IPointerClickHandler>(go);
            if (press == null) press = click;
            current?.SetSelectedGameObject(ExecuteEvents.GetEventHandler<ISelectHandler>(go), data);
            data.pointerPress = press;
            any |= press != null;
            if (press != null) ExecuteEvents.Execute<IPointerUpHandler>(press, data, (h, d) => h.OnPointerUp((PointerEventData)d));
            if (press != null && press == click) ExecuteEvents.Execute<IPointerClickHandler>(click, data, (h, d) => h.OnPointerClick((PointerEventData)d));
            for (Transform t = go.transform; t != null; t = t.parent) ExecuteEvents.Execute<IPointerExitHandler>(t.gameObject, data, (h, d) => h.OnPointerExit((PointerEventData)d));
            return any;
        }

        /// <summary>Host hook: a touch pressed on <paramref name="go"/>, moved by <paramref name="delta"/> screen pixels in <paramref name="steps"/> moves, and released (no click). True when a drag handler took it.</summary>
        public static bool Drag(GameObject go, Vector2 delta, int steps = 4)
        {
            if (go == null || !go.activeInHierarchy) return false;
            PointerEventData data = NewData(go);
            lastPress = go;
            GameObject press = ExecuteEvents.ExecuteHierarchy<IPointerDownHandler>(go, data, (h, d) => h.OnPointerDown((PointerEventData)d));
            current?.SetSelectedGameObject(ExecuteEvents.GetEventHandler<ISelectHandler>(go), data);
            GameObject drag = ExecuteEvents.GetEventHandler<IDragHandler>(go);
            data.pointerPress = press; data.pointerDrag = drag;
            if (drag != null)
            {
                // BeginDrag is sent before any movement, so pixelDragThreshold has no effect here;
                // Unity's pointer input modules begin a drag only once the press has moved past
                // that threshold.
                ExecuteEvents.Execute<IInitializePotentialDragHandler>(drag, data, (h, d) => h.OnInitializePotentialDrag((PointerEventData)d));
                ExecuteEvents.Execute<IBeginDragHandler>(drag, data, (h, d) => h.OnBeginDrag((PointerEventData)d));
                data.dragging = true;
                for (int i = 0; i < Math.Max(1, steps); i++)
                {
                    data.delta = delta / Math.Max(1, steps);
                    data.position += data.delta;
                    ExecuteEvents.Execute<IDragHandler>(drag, data, (h, d) => h.OnDrag((PointerEventData)d));
                }
            }
            // No IDropHandler is called on release here, whereas Unity's input modules send OnDrop
            // to the object under the pointer before OnEndDrag.
            if (press != null) ExecuteEvents.Execute<IPointerUpHandler>(press, data, (h, d) => h.OnPointerUp((PointerEventData)d));
            if (drag != null) ExecuteEvents.Execute<IEndDragHandler>(drag, data, (h, d) => h.OnEndDrag((PointerEventData)d));
            data.dragging = false;
            return drag != null;
        }

        /// <summary>Host hook: whether a tap on <paramref name="go"/> would reach a pointer handler.</summary>
        public static bool IsTappable(GameObject go)
        {
            return go != null && go.activeInHierarchy && (ExecuteEvents.GetEventHandler<IPointerClickHandler>(go) != null || ExecuteEvents.GetEventHandler<IPointerDownHandler>(go) != null);
        }
    }

    public enum EventTriggerType { PointerEnter, PointerExit, PointerDown, PointerUp, PointerClick, Drag, Drop, Scroll, UpdateSelected, Select, Deselect, Move, InitializePotentialDrag, BeginDrag, EndDrag, Submit, Cancel }

    /// <summary>
    /// Scroll, UpdateSelected, Move, Submit and Cancel entries never fire here, because this
    /// EventTrigger lacks the scroll, update-selected, move, submit and cancel handler interfaces
    /// that Unity's implements.
    /// </summary>
    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler,
        IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler, IInitializePotentialDragHandler, ISelectHandler, IDeselectHandler
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }
        [Serializable] public class Entry { public EventTriggerType eventID = EventTriggerType.PointerClick; public TriggerEvent callback = new TriggerEvent(); }
        public List<Entry> triggers { get; set; } = new List<Entry>();
        void Fire(EventTriggerType id, BaseEventData data)
        {
            if (triggers == null) return;
            foreach (Entry e in triggers.ToArray()) if (e.eventID == id && e.callback != null) e.callback.Invoke(data);
        }
        public virtual void OnPointerEnter(PointerEventData eventData) { Fire(EventTriggerType.PointerEnter, eventData); }
        public virtual void OnPointerExit(PointerEventData eventData) { Fire(EventTriggerType.PointerExit, eventData); }
        public virtual void OnPointerDown(PointerEventData eventData) { Fire(EventTriggerType.PointerDown, eventData); }
        public virtual void OnPointerUp(PointerEventData eventData) { Fire(EventTriggerType.PointerUp, eventData); }
        public virtual void OnPointerClick(PointerEventData eventData) { Fire(EventTriggerType.PointerClick, eventData); }
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) { Fire(EventTriggerType.InitializePotentialDrag, eventData); }
        public virtual void OnBeginDrag(PointerEventData eventData) { Fire(EventTriggerType.BeginDrag, eventData); }
        public virtual void OnDrag(PointerEventData eventData) { Fire(EventTriggerType.Drag, eventData); }
        public virtual void OnEndDrag(PointerEventData eventData) { Fire(EventTriggerType.EndDrag, eventData); }
        public virtual void OnDrop(PointerEventData eventData) { Fire(EventTriggerType.Drop, eventData); }
        public virtual void OnSelect(BaseEventData eventData) { Fire(EventTriggerType.Select, eventData); }
        public virtual void OnDeselect(BaseEventData eventData) { Fire(EventTriggerType.Deselect, eventData); }
    }

    /// <summary>
    /// These raycaster and input module classes have no members here, so they take no part in
    /// routing events, unlike Unity's, which declare Raycast and Process.
    /// </summary>
    public abstract class BaseRaycaster : UIBehaviour { }
    public class PhysicsRaycaster : BaseRaycaster { }
    public class Physics2DRaycaster : PhysicsRaycaster { }
    public abstract class BaseInputModule : UIBehaviour { }
    public class StandaloneInputModule : BaseInputModule { }
}
