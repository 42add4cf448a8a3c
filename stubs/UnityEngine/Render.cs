// Stands in for Unity's cameras, renderers, particles, lights, render textures, animators and audio sources: placeholders that keep their values (a camera maps screen to world plainly; audio plays for its clip's length of virtual time).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class Camera : Behaviour
    {
        /// <summary>The enabled camera on the first active object tagged MainCamera (or named "Main Camera").</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }
        public float orthographicSize { get; set; } = 5;
        public bool orthographic { get; set; } = true;
        public float fieldOfView { get; set; } = 60;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public Color backgroundColor { get; set; }
        public RenderTexture targetTexture { get; set; }
        /// <summary>
        /// Always the screen size, even with a targetTexture set, unlike Unity's camera pixel rect.
        /// </summary>
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        float PixelsPerUnit { get { return Screen.height / (2f * orthographicSize); } }
        /// <summary>Orthographic mapping: screen centre is the camera's position; orthographicSize world units fill half the screen height.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            // Only the position counts: rotation, orthographic and fieldOfView are ignored, so a
            // perspective camera maps as an orthographic one would, unlike Unity.
            return new Vector3(c.x + (p.x - Screen.width / 2f) / PixelsPerUnit, c.y + (p.y - Screen.height / 2f) / PixelsPerUnit, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) * PixelsPerUnit + Screen.width / 2f, (p.y - c.y) * PixelsPerUnit + Screen.height / 2f, p.z - c.z);
        }
        /// <summary>
        /// The ray always points along world +z from the depth-zero point, ignoring the camera's
        /// rotation and perspective, unlike Unity.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 p) { Vector3 o = ScreenToWorldPoint(new Vector3(p.x, p.y, 0)); return new Ray(o, Vector3.forward); }
        /// <summary>
        /// Draws nothing; Unity renders the camera's view into its target here.
        /// </summary>
        public void Render() { }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public partial class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public float planeDistance { get; set; } = 100;
        public float scaleFactor { get; set; } = 1;
        public static void ForceUpdateCanvases() { }
    }

    public partial class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }

    public partial class Renderer : Component
    {
        Material mat;
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get { return mat; } set { mat = value; } }
        /// <summary>As in the engine, reading material gives this renderer its own copy.</summary>
        public Material material
        {
            get { if (mat == null) mat = new Material((Shader)null); else if (!own) mat = new Material(mat); own = true; return mat; }
            set { mat = value; own = true; }
        }
        bool own;
        /// <summary>
        /// One material slot only: reading gives a one-element array and setting keeps just the
        /// first, whereas a Unity renderer can hold several.
        /// </summary>
        public Material[] materials { get { return new[] { material }; } set { material = value.FirstOrDefault(); } }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        /// <summary>
        /// Unity means seen by some camera; here it is just enabled and active, with no culling.
        /// </summary>
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
        /// <summary>
        /// Centred on the position and sized by lossyScale, not by any mesh or sprite as in Unity.
        /// </summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }

    public partial class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public bool flipX { get; set; }
        public bool flipY { get; set; }
        public Vector2 size { get; set; } = Vector2.one;
    }

    public enum ParticleSystemStopBehavior { StopEmittingAndClear, StopEmitting }

    public struct ParticleCollisionEvent
    {
        public Vector3 intersection { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Vector3 velocity { get; internal set; }
        public Component colliderComponent { get; internal set; }
    }

    public partial class ParticleSystem : Component
    {
        bool playing = true, paused;
        public bool isPlaying { get { return playing && !paused; } }
        public bool isPaused { get { return paused; } }
        public bool isStopped { get { return !playing; } }
        public void Play() { Play(true); }
        public void Play(bool withChildren) { playing = true; paused = false; }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { playing = false; }
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior) { playing = false; }
        public void Pause() { paused = true; }
        public void Clear() { }
        public void Emit(int count) { }
        internal readonly List<(int frame, GameObject other, ParticleCollisionEvent e)> collisions = new List<(int, GameObject, ParticleCollisionEvent)>();
        /// <summary>The collisions with <paramref name="go"/> reported (through Physics2D.ReportContact) in this frame.</summary>
        public int GetCollisionEvents(GameObject go, List<ParticleCollisionEvent> collisionEvents)
        {
            collisions.RemoveAll(c => c.frame < Time.frameCount);
            collisionEvents.Clear();
            collisionEvents.AddRange(collisions.Where(c => c.other == go).Select(c => c.e));
            return collisionEvents.Count;
        }
    }

    public enum LightType { Spot, Directional, Point, Area }
    public enum LightShadows { None, Hard, Soft }
    public partial class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1;
        public float range { get; set; } = 10;
        public float spotAngle { get; set; } = 30;
        public LightShadows shadows { get; set; }
        public Texture cookie { get; set; }
    }

    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7 }
    public partial class RenderTexture : Texture
    {
        public static RenderTexture active { get; set; }
        public RenderTextureFormat format { get; set; }
        public int depth { get; set; }
        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) { this.width = width; this.height = height; this.depth = depth; this.format = format; }
        public bool Create() { return true; }
        public void Release() { }
    }

    /// <summary>Keeps the state last played and the parameters set; nothing animates.</summary>
    public partial class Animator : Behaviour
    {
        /// <summary>
        /// Any name is accepted and an unset one reads as false or zero; Unity warns when the
        /// controller has no such parameter.
        /// </summary>
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public string CurrentState { get; private set; }
        public float speed { get; set; } = 1;
        public void Play(string stateName) { Play(stateName, -1, 0); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0); }
        public void Play(string stateName, int layer, float normalizedTime) { CurrentState = stateName; }
        public void SetTrigger(string name) { parameters[name] = true; }
        public void ResetTrigger(string name) { parameters.Remove(name); }
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && (bool)v; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public int GetInteger(string name) { return parameters.TryGetValue(name, out object v) ? (int)v : 0; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public float GetFloat(string name) { return parameters.TryGetValue(name, out object v) ? (float)v : 0; }
    }

    public partial class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1;
        public static bool pause { get; set; }
    }

    /// <summary>Plays nothing: a clip counts as playing for its length of virtual (unscaled) time, or until stopped when looping.</summary>
    public partial class AudioSource : Behaviour
    {
        /// <summary>Names of the clips started, oldest first (Play and PlayOneShot).</summary>
        public static readonly List<string> Played = new List<string>();
        static AudioSource() { EngineHost.ResetStatics += () => Played.Clear(); }
        float startedAt, pausedAt = -1;
        bool playing;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public float pitch { get; set; } = 1;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        /// <summary>
        /// Pitch is ignored: time and isPlaying advance one second per unscaled second, while in
        /// Unity pitch changes playback speed.
        /// </summary>
        public float time { get { return !playing ? 0 : (pausedAt >= 0 ? pausedAt : Time.unscaledTime) - startedAt; } set { startedAt = Time.unscaledTime - value; } }
        public bool isPlaying
        {
            get { return playing && pausedAt < 0 && clip != null && (loop || Time.unscaledTime - startedAt < clip.length); }
        }
        public void Play() { if (clip == null) return; playing = true; pausedAt = -1; startedAt = Time.unscaledTime; Played.Add(clip.name); }
        /// <summary>
        /// The delay is ignored and playback starts at once; Unity waits that many samples.
        /// </summary>
        public void Play(ulong delay) { Play(); }
        public void Stop() { playing = false; pausedAt = -1; }
        public void Pause() { if (isPlaying) pausedAt = Time.unscaledTime; }
        public void UnPause() { if (pausedAt >= 0) { startedAt += Time.unscaledTime - pausedAt; pausedAt = -1; } }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1); }
        public void PlayOneShot(AudioClip clip, float volumeScale) { if (clip != null) Played.Add(clip.name); }
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { if (clip != null) Played.Add(clip.name); }
    }

    public partial class Material { public bool SetPass(int pass) { return true; } }
    /// <summary>Immediate-mode drawing: nothing is drawn.</summary>
    public static class GL
    {
        public const int QUADS = 7;
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadOrtho() { }
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
        public static void Begin(int mode) { }
        public static void End() { }
        public static void TexCoord2(float x, float y) { }
        public static void Vertex3(float x, float y, float z) { }
    }
    public static class Graphics
    {
        public static void SetRenderTarget(RenderTexture rt) { RenderTexture.active = rt; }
    }
}
