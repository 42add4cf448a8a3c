// Stands in for the iTween tweening plug-in: MoveTo/ScaleTo/RotateTo/FadeTo/Stop over virtual time (an iTween component on the target updated each frame), with the final value and the oncomplete message at the end.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint, easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo, easeInCirc, easeOutCirc, easeInOutCirc, linear, spring, bounce, easeInBack, easeOutBack, easeInOutBack, elastic, punch }
    public enum LoopType { none, loop, pingPong }

    string kind;
    Hashtable args;
    float time = 1f, delay, waited, elapsed;
    bool begun, stopped, reverse;
    LoopType loop;
    Func<float, float> ease;
    Vector3 from, to;
    Vector3[] path;
    float fromAlpha, toAlpha;

    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Vector3 position, float time) { MoveTo(target, Hash("position", position, "time", time)); }
    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move"); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale"); }
    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, "rotate"); }
    public static void FadeTo(GameObject target, float alpha, float time) { FadeTo(target, Hash("alpha", alpha, "time", time)); }
    public static void FadeTo(GameObject target, Hashtable args) { Launch(target, args, "fade"); }

    /// <summary>Stops every tween running on the target.</summary>
    public static void Stop(GameObject target)
    {
        foreach (iTween t in target.GetComponents<iTween>()) t.Kill();
    }

    static void Launch(GameObject target, Hashtable hash, string kind)
    {
        var args = new Hashtable();
        foreach (DictionaryEntry e in hash) args[e.Key.ToString().ToLowerInvariant()] = e.Value;
        // A new tween of the same kind replaces the one running on the target.
        foreach (iTween t in target.GetComponents<iTween>()) if (t.kind == kind) t.Kill();
        iTween tw = target.AddComponent<iTween>();
        tw.kind = kind;
        tw.args = args;
        // Only "time" sets the length in this stub; iTween also accepts "speed" in its place,
        // which is ignored here, so a tween given only a speed runs for the default second.
        if (args["time"] != null) tw.time = Convert.ToSingle(args["time"]);
        if (args["delay"] != null) tw.delay = Convert.ToSingle(args["delay"]);
        tw.loop = args["looptype"] is LoopType l ? l : args["looptype"] is string ls ? (LoopType)Enum.Parse(typeof(LoopType), ls, true) : LoopType.none;
        EaseType et = args["easetype"] is EaseType e2 ? e2 : args["easetype"] is string es ? (EaseType)Enum.Parse(typeof(EaseType), es, true) : EaseType.easeOutExpo;
        tw.ease = Ease(et);
    }

    void Kill() { stopped = true; Destroy(this); }

    bool IsLocal { get { return args["islocal"] is bool b && b; } }

    Vector3 Target(Vector3 current, string key)
    {
        object v = args[key];
        Vector3 r = v is Transform t ? (kind == "scale" ? t.localScale : kind == "rotate" ? t.eulerAngles : t.position) : v is Vector3 vec ? vec : current;
        if (args["x"] != null) r.x = Convert.ToSingle(args["x"]);
        if (args["y"] != null) r.y = Convert.ToSingle(args["y"]);
        if (args["z"] != null) r.z = Convert.ToSingle(args["z"]);
        return r;
    }

    // Takes the start values when the tween starts (after its delay), as iTween does.
    void Begin()
    {
        Transform tr = transform;
        switch (kind)
        {
            case "move":
                from = IsLocal ? tr.localPosition : tr.position;
                if (args["path"] is Vector3[] p) path = PathPoints(p, from, !(args["movetopath"] is bool mp) || mp);
                else if (args["path"] is Transform[] pt) path = PathPoints(Array.ConvertAll(pt, x => x.position), from, !(args["movetopath"] is bool mp2) || mp2);
                else if (args.ContainsKey("path")) { Debug.LogError("iTween Error: MoveTo has a path argument that is not a path."); Kill(); return; }
                to = path != null ? path[path.Length - 2] : Target(from, "position");
                break;
            case "scale": from = tr.localScale; to = Target(from, "scale"); break;
            case "rotate": from = IsLocal ? tr.localEulerAngles : tr.eulerAngles; to = Target(from, "rotation"); break;
            case "fade":
                Renderer r = GetComponentInChildren<Renderer>();
                fromAlpha = r != null ? r.material.color.a : 1f;
                toAlpha = Convert.ToSingle(args["alpha"] ?? args["amount"] ?? 0f);
                break;
        }
    }

    // The supplied nodes (led by the current position when not on the first node) with a control point added at each end.
    static Vector3[] PathPoints(Vector3[] nodes, Vector3 current, bool moveToPath)
    {
        bool lead = moveToPath && nodes.Length > 0 && nodes[0] != current;
        int n = nodes.Length + (lead ? 1 : 0);
        if (n < 2) return null;
        var pts = new Vector3[n + 2];
        if (lead) pts[1] = current;
        Array.Copy(nodes, 0, pts, lead ? 2 : 1, nodes.Length);
        pts[0] = pts[1] + (pts[1] - pts[2]);
        pts[n + 1] = pts[n] + (pts[n] - pts[n - 1]);
        return pts;
    }

    // Catmull-Rom interpolation through the path points, as iTween's Interp.
    static Vector3 Interp(Vector3[] pts, float t)
    {
        int sections = pts.Length - 3;
        int cur = Math.Max(0, Math.Min((int)Math.Floor(t * sections), sections - 1));
        float u = t * sections - cur;
        Vector3 a = pts[cur], b = pts[cur + 1], c = pts[cur + 2], d = pts[cur + 3];
        return .5f * ((-a + 3f * b - 3f * c + d) * (u * u * u) + (2f * a - 5f * b + 4f * c - d) * (u * u) + (-a + c) * u + 2f * b);
    }

    static float Angle(float a, float b, float t) { return a + (((b - a) % 360f + 540f) % 360f - 180f) * t; }

    void Apply(float t)
    {
        Transform tr = transform;
        switch (kind)
        {
            case "move":
                Vector3 p = path != null ? (t >= 1f ? to : Interp(path, t)) : from + (to - from) * t;
                if (IsLocal) tr.localPosition = p; else tr.position = p;
                break;
            case "scale": tr.localScale = from + (to - from) * t; break;
            case "rotate":
                Vector3 e = new Vector3(Angle(from.x, to.x, t), Angle(from.y, to.y, t), Angle(from.z, to.z, t));
                if (IsLocal) tr.localEulerAngles = e; else tr.eulerAngles = e;
                break;
            case "fade":
                float alpha = fromAlpha + (toAlpha - fromAlpha) * t;
                foreach (Renderer r in GetComponentsInChildren<Renderer>())
                {
                    Color c = r.material.color;
                    c.a = alpha;
                    r.material.color = c;
                }
                break;
        }
    }

    void Update()
    {
        if (stopped) return;
        if (!begun)
        {
            // Frame time always comes from Time.deltaTime here; the "ignoretimescale" argument
            // that iTween reads has no effect in this stub.
            waited += Time.deltaTime;
            if (waited < delay) return;
            begun = true;
            Begin();
            if (stopped) return;
        }
        else elapsed += Time.deltaTime;
        float p = time <= 0f ? 1f : Mathf.Clamp01(elapsed / time);
        if (p < 1f) { Apply(ease(reverse ? 1f - p : p)); return; }
        Apply(reverse ? 0f : 1f);
        if (loop == LoopType.none) Kill();
        else { elapsed = 0f; if (loop == LoopType.pingPong) reverse = !reverse; }
        // Only "oncomplete" is sent in this stub; iTween also sends the "onstart" and "onupdate"
        // messages, which nothing here raises.
        Callback("oncomplete");
    }

    void Callback(string name)
    {
        if (!(args[name] is string method)) return;
        GameObject target = args[name + "target"] as GameObject ?? gameObject;
        if (target) target.SendMessage(method, args[name + "params"], SendMessageOptions.DontRequireReceiver);
    }

    // The ease curves by name: easeIn*/easeOut*/easeInOut* of Quad, Cubic, Quart, Quint, Sine, Expo, Circ, Back; bounce; others run linear.
    static Func<float, float> Ease(EaseType type)
    {
        string name = type.ToString();
        if (type == EaseType.bounce) return Bounce;
        Func<float, float> f = null;
        if (name.EndsWith("Quad")) f = t => t * t;
        else if (name.EndsWith("Cubic")) f = t => t * t * t;
        else if (name.EndsWith("Quart")) f = t => t * t * t * t;
        else if (name.EndsWith("Quint")) f = t => t * t * t * t * t;
        else if (name.EndsWith("Sine")) f = t => 1f - (float)Math.Cos(t * Math.PI / 2);
        else if (name.EndsWith("Expo")) f = t => t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
        else if (name.EndsWith("Circ")) f = t => 1f - (float)Math.Sqrt(Math.Max(0f, 1f - t * t));
        else if (name.EndsWith("Back")) f = t => t * t * (2.70158f * t - 1.70158f);
        // In this stub spring, elastic and punch fall through to linear, unlike iTween, which
        // gives each its own curve.
        if (f == null) return t => t;
        if (name.StartsWith("easeInOut")) return t => t < 0.5f ? f(2f * t) / 2f : 1f - f(2f - 2f * t) / 2f;
        if (name.StartsWith("easeOut")) return t => 1f - f(1f - t);
        return f;
    }

    static float Bounce(float t)
    {
        if (t < 1f / 2.75f) return 7.5625f * t * t;
        if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + .75f; }
        if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + .9375f; }
        t -= 2.625f / 2.75f;
        return 7.5625f * t * t + .984375f;
    }
}
