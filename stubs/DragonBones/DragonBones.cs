// Stands in for the DragonBones Unity runtime (namespace DragonBones): armature component, animation with placeholder clips of a fixed length, events, factory and slots.
using System.Collections.Generic;
using UnityEngine;

namespace DragonBones
{
    public delegate void ListenerDelegate<T>(string type, T eventObject);

    public class EventObject
    {
        public const string LOOP_COMPLETE = "loopComplete", COMPLETE = "complete";
        public string type;
        public AnimationState animationState;
    }

    public class AnimationState
    {
        public string name;
        /// <summary>Length of one play in seconds (every placeholder clip lasts Animation.ClipLength).</summary>
        public float _duration;
        public int playTimes;
        public int currentPlayTimes;
        public float currentTime;
    }

    /// <summary>Plays the armature's clips on virtual time; the clips are placeholders of ClipLength seconds.</summary>
    public class Animation
    {
        /// <summary>Setting: how long every placeholder clip lasts (seconds of virtual time).</summary>
        public static float ClipLength = 1f;
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        AnimationState current;
        bool playing;
        internal System.Action<string, AnimationState> dispatch;
        public string lastAnimationName { get; private set; }

        /// <summary>playTimes: 0 loops without end, n plays n times, -1 uses the clip's own setting (one play for a placeholder).</summary>
        public AnimationState Play(string animationName, int playTimes = -1)
        {
            if (!states.TryGetValue(animationName, out AnimationState s))
                states[animationName] = s = new AnimationState { name = animationName, _duration = ClipLength };
            s.playTimes = playTimes < 0 ? 1 : playTimes;
            s.currentPlayTimes = 0;
            s.currentTime = 0;
            current = s;
            lastAnimationName = s.name;
            playing = true;
            return s;
        }

        /// <summary>The state of the named clip while it is the one played, else null (the runtime keeps states only for what it plays).</summary>
        public AnimationState GetState(string animationName)
        {
            return current != null && current.name == animationName ? current : null;
        }

        /// <summary>Each finished play sends LOOP_COMPLETE; the last one also COMPLETE (queued, then sent, as the runtime does).</summary>
        internal void Advance(float dt)
        {
            AnimationState s = current;
            if (!playing || s == null || s._duration <= 0) return;
            s.currentTime += dt;
            var events = new List<string>();
            while (playing && s.currentTime >= s._duration * (s.currentPlayTimes + 1))
            {
                s.currentPlayTimes++;
                events.Add(EventObject.LOOP_COMPLETE);
                if (s.playTimes > 0 && s.currentPlayTimes >= s.playTimes) { playing = false; events.Add(EventObject.COMPLETE); }
            }
            foreach (string e in events) dispatch?.Invoke(e, s);
        }
    }

    public class Slot
    {
        public string displayName;
        public Texture2D texture;
    }

    public class Armature
    {
        readonly Dictionary<string, Slot> slots = new Dictionary<string, Slot>();
        public readonly Animation animation = new Animation();
        /// <summary>The named slot (the placeholder armature has every slot asked for).</summary>
        public Slot GetSlot(string name)
        {
            if (!slots.TryGetValue(name, out Slot s)) slots[name] = s = new Slot();
            return s;
        }
    }

    public class UnityFactory
    {
        public static readonly UnityFactory factory = new UnityFactory();
        /// <summary>Shows the texture in the slot instead of its display.</summary>
        public void ReplaceSlotDisplay(string dragonBonesName, string armatureName, string slotName, string displayName, Slot slot, Texture2D texture, Material material = null, bool isUGUI = false, int displayIndex = -1)
        {
            if (slot == null) return;
            slot.displayName = displayName;
            slot.texture = texture;
        }
    }

    /// <summary>The shared armature component; each DragonBones namespace has its own UnityArmatureComponent over it with its own EventObject type.</summary>
    public abstract class UnityArmatureComponentBase<TEvent> : MonoBehaviour where TEvent : EventObject, new()
    {
        readonly Armature _armature = new Armature();
        readonly List<(string type, ListenerDelegate<TEvent> listener)> listeners = new List<(string, ListenerDelegate<TEvent>)>();
        string _armatureName;
        public int sortingOrder;

        protected UnityArmatureComponentBase() { _armature.animation.dispatch = Dispatch; }

        public Armature armature { get { return _armature; } }
        public Animation animation { get { return armature.animation; } }
        public string armatureName { get { return _armatureName ?? name; } set { _armatureName = value; } }

        public void AddEventListener(string type, ListenerDelegate<TEvent> listener) { listeners.Add((type, listener)); }

        void Dispatch(string type, AnimationState state)
        {
            var e = new TEvent { type = type, animationState = state };
            foreach (var l in listeners.ToArray()) if (l.type == type) l.listener(type, e);
        }

        void Update() { armature.animation.Advance(Time.deltaTime); }
    }

    public class UnityArmatureComponent : UnityArmatureComponentBase<EventObject> { }
}
