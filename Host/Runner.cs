// The engine's part of a shipped app: data folder, server, scene table, frames, and the typed commands (tap, click, type, drag, contact, wait, scene, screen).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Start-up options for Runner: the field initializers read the GAME_DATA and GAME_API_HOST
    /// environment variables, and FromArgs then overrides single fields from command-line pairs.
    /// </summary>
    public class Settings
    {
        /// <summary>The data folder behind persistentDataPath and the other paths.</summary>
        public string DataFolder = Environment.GetEnvironmentVariable("GAME_DATA") ?? Path.Combine(AppContext.BaseDirectory, "GameData");
        /// <summary>Where the app's API calls go; empty: the server stand-in on 127.0.0.1.</summary>
        public string ApiHost = Environment.GetEnvironmentVariable("GAME_API_HOST");
        /// <summary>
        /// Start copies this into Application.platform. FromArgs replaces it by parsing an enum
        /// member name case-sensitively, and a name that isn't a member makes Enum.Parse throw.
        /// </summary>
        public RuntimePlatform Platform = RuntimePlatform.Android;
        /// <summary>Virtual seconds run after each command.</summary>
        public float Settle = 0.5f;
        /// <summary>Print every line the engine logs, not only errors.</summary>
        public bool Verbose;
        /// <summary>The channel tag the Android side reports (e.g. Xiaomi); null: its own.</summary>
        public string Channel;

        /// <summary>
        /// Reads args strictly as flag/value pairs. An unknown flag is skipped together with its
        /// value, and a last flag without a value is ignored, since the loop needs i + 1 inside the
        /// array. Because pairs are fixed by position, one stray word shifts every later pair:
        /// ["-x", "--data", "d"] pairs "-x" with "--data" and leaves "d" alone, so DataFolder keeps
        /// its default.
        /// </summary>
        public static Settings FromArgs(string[] args)
        {
            var s = new Settings();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                switch (args[i])
                {
                    case "--data": s.DataFolder = args[i + 1]; break;
                    case "--api": s.ApiHost = args[i + 1]; break;
                    // Any value except "0" turns verbose output on, so "--verbose false" still
                    // enables it.
                    case "--verbose": s.Verbose = args[i + 1] != "0"; break;
                    case "--channel": s.Channel = args[i + 1]; break;
                    case "--platform": s.Platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[i + 1]); break;
                }
            }
            return s;
        }
    }

    /// <summary>
    /// Owns one session. Start must run before Execute or Screen, since it points the app at its
    /// data and server and loads the first scene. Dispose stops only a server that Start itself
    /// began.
    /// </summary>
    public class Runner : IDisposable
    {
        public readonly Settings Settings;
        public GameServer.ServerStub Server { get; private set; }
        /// <summary>
        /// Counts the EngineHost.Log entries that Screen has already reported. Each Screen prints
        /// only what was logged after this count and then moves the count to the end of the log.
        /// </summary>
        int logShown;

        public Runner(Settings settings = null) { Settings = settings ?? new Settings(); }

        /// <summary>Starts the program: server stand-in, scene table, LoginScene; returns the first screen.</summary>
        public string Start()
        {
            EngineHost.Reset();
            EngineHost.EchoLog = false;
            Application.DataFolder = Settings.DataFolder;
            Application.platform = Settings.Platform;
            if (Settings.Channel != null) AndroidSide.ChannelTag = Settings.Channel;
            // The folder list is emptied before the single repository folder is added. If RepoRoot
            // finds no Game.csproj above the base directory, Resources is left with no folders at
            // all.
            Resources.Folders.Clear();
            string repo = RepoRoot();
            if (repo != null)
            {
                Resources.Folders.Add(Path.Combine(repo, "src", "Resources"));
            }
            string api = Settings.ApiHost;
            // A null or empty ApiHost starts the local ServerStub, whose state file lives inside
            // the data folder. The address its Start returns then serves as both API and common
            // host, as a given --api value would.
            if (string.IsNullOrEmpty(api))
            {
                Server = new GameServer.ServerStub { StateFile = Path.Combine(Settings.DataFolder, "server-state.json") };
                api = Server.Start();
            }
            AppConst.ApiHost = api;
            AppConst.CommonHost = api;
            // Scenes.Register fills the scene table, so it has to run before the first LoadNow of
            // LoginScene.
            Scenes.Register();
            SceneManager.LoadNow("LoginScene");
            // One virtual second passes before the first screen, twice the default Settle used
            // after later commands.
            EngineHost.Run(1f);
            return Screen();
        }

        static string RepoRoot()
        {
            // Climbs from the base directory through each parent until Path.GetDirectoryName
            // returns null above the root; the first folder holding Game.csproj wins.
            for (string d = AppContext.BaseDirectory; d != null; d = Path.GetDirectoryName(d))
                if (File.Exists(Path.Combine(d, "Game.csproj"))) return d;
            return null;
        }

        /// <summary>
        /// Server is null when an API host was supplied, so nothing is stopped then.
        /// </summary>
        public void Dispose() { Server?.Stop(); }

        /// <summary>Runs one typed command and returns the screen after it.</summary>
        public string Execute(string line)
        {
            // Splits at the first space only, so the rest may hold spaces: "type nameInput Li Lei"
            // gives cmd "type" and rest "nameInput Li Lei", while a bare "screen" gives one part
            // and an empty rest.
            string[] parts = line.Trim().Split(new[] { ' ' }, 2);
            string cmd = parts[0], rest = parts.Length > 1 ? parts[1].Trim() : "";
            string result = null;
            switch (cmd)
            {
                case "tap": result = Tap(rest); break;
                case "click": result = Click(rest); break;
                case "type": result = TypeText(rest); break;
                case "drag": result = Drag(rest); break;
                case "contact": result = Contact(rest); break;
                // The seconds are parsed with the invariant culture, so "0.5" reads the same in
                // any locale.
                case "wait": EngineHost.Run(float.Parse(rest, CultureInfo.InvariantCulture)); return Screen();
                case "scene": SceneManager.LoadNow(rest); EngineHost.Run(Settings.Settle); return Screen();
                case "screen": return Screen();
                default: return "unknown command: " + cmd;
            }
            // An error text is returned as it is: no time passes and the screen is not redrawn, so
            // the log count kept by Screen stays where it was.
            if (result != null) return result;
            EngineHost.Run(Settings.Settle);
            return Screen();
        }

        /// <summary>
        /// Flattens the hierarchy under every root that EngineHost.Roots returns, each root
        /// included, into one sequence. Find, Click and Screen see exactly these objects.
        /// </summary>
        static IEnumerable<GameObject> Active() { return EngineHost.Roots().SelectMany(r => r.GetComponentsInChildren<Transform>()).Select(t => t.gameObject); }

        public static string PathOf(GameObject go)
        {
            var names = new List<string>();
            // Walks from the object up through its parents, inserting each name at the front:
            // btnOk under Panel under Canvas gives "Canvas/Panel/btnOk".
            for (Transform t = go.transform; t != null; t = t.parent) names.Insert(0, t.gameObject.name);
            return string.Join("/", names);
        }

        /// <summary>The active object so named (or whose path ends with NAME), the one that takes a tap first.</summary>
        public static GameObject Find(string name)
        {
            // A name with a slash also matches by path suffix. The leading "/" on both sides keeps
            // the match on whole names, so "Panel/btnOk" matches "Canvas/Panel/btnOk" but not
            // "Canvas/MyPanel/btnOk".
            var found = Active().Where(g => g.name == name || (name.Contains("/") && ("/" + PathOf(g)).EndsWith("/" + name))).ToList();
            // Among several matches the first tappable one is preferred, then the first match of
            // any kind; no match gives null.
            return found.FirstOrDefault(Tappable) ?? found.FirstOrDefault();
        }

        static bool Tappable(GameObject g)
        {
            // Only the first Selectable counts. When one exists, its enabled and interactable
            // flags decide alone, and pointer handlers and colliders are not checked.
            Selectable s = g.GetComponents<Selectable>().FirstOrDefault();
            if (s != null) return s.enabled && s.interactable;
            return g.GetComponents<MonoBehaviour>().Any(m => m.enabled && (m is IPointerClickHandler || m is IPointerDownHandler)) || g.GetComponents<Collider2D>().Any(c => c.enabled) || g.GetComponents<Collider>().Any(c => c.enabled);
        }

        string Tap(string name)
        {
            GameObject go = Find(name);
            if (go == null) return "no active object named " + name;
            // Objects the event system accepts are tapped through it; the rest get the mouse
            // press, release and messages below.
            if (EventSystem.IsTappable(go)) { EventSystem.Tap(go); return null; }
            Camera cam = Camera.main;
            Vector3 screen = cam != null ? cam.WorldToScreenPoint(go.transform.position) : go.transform.position;
            Input.Press(screen);
            EngineHost.Frame();
            go.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
            Input.Release();
            EngineHost.Frame();
            // The tap may have destroyed the object during the frame, and the Unity-style bool
            // test skips the up messages in that case.
            if (go) go.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
            if (go) go.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
            return null;
        }

        string Click(string rest)
        {
            string[] p = rest.Split(new[] { ' ' }, 2);
            int dot = p[0].LastIndexOf('.');
            // The split is at the last dot, so a full type name works:
            // "MathTest.SliderController.Touch" gives type "MathTest.SliderController" and method
            // "Touch".
            if (dot < 0) return "usage: click Component.Method [arg]";
            string typeName = p[0].Substring(0, dot), method = p[0].Substring(dot + 1);
            foreach (MonoBehaviour mb in Active().SelectMany(g => g.GetComponents<MonoBehaviour>()))
            {
                if (!mb.enabled || (mb.GetType().Name != typeName && mb.GetType().FullName != typeName)) continue;
                MethodInfo m = mb.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
                    .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (p.Length > 1 ? 1 : 0));
                if (m == null) continue;
                // The argument text is converted to the parameter's type, so "click Foo.SetCount
                // 3" passes the int 3 to an int parameter.
                object[] args = p.Length > 1 ? new[] { Convert.ChangeType(p[1], m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) } : null;
                // Only the first matching component is invoked. An exception inside the method is
                // logged by its inner cause instead of stopping the command.
                try { m.Invoke(mb, args); }
                catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
                return null;
            }
            return "no active " + typeName + " with a public " + method;
        }

        string TypeText(string rest)
        {
            string[] p = rest.Split(new[] { ' ' }, 2);
            GameObject go = Find(p[0]);
            // The field may sit on the named object itself or anywhere below it.
            InputField field = go != null ? go.GetComponents<InputField>().FirstOrDefault() ?? go.GetComponentsInChildren<InputField>().FirstOrDefault() : null;
            if (field == null) return "no active input field named " + p[0];
            field.text = p.Length > 1 ? p[1] : "";
            // Firing onEndEdit makes typing act like finishing an edit, which runs the end-edit
            // listeners that Scenes wires on the login forms.
            field.onEndEdit.Invoke(field.text);
            return null;
        }

        string Drag(string rest)
        {
            string[] p = rest.Split(' ');
            if (p.Length < 3) return "usage: drag NAME X Y";
            GameObject go = Find(p[0]);
            if (go == null) return "no active object named " + p[0];
            float x = float.Parse(p[1], CultureInfo.InvariantCulture), y = float.Parse(p[2], CultureInfo.InvariantCulture);
            // GetEventHandler also searches the parents, so a drag handler on an ancestor takes
            // the drag; X and Y go to EventSystem.Drag as given.
            if (ExecuteEvents.GetEventHandler<IDragHandler>(go) != null) { EventSystem.Drag(go, new Vector2(x, y)); return null; }
            Camera cam = Camera.main;
            Vector3 from = cam != null ? cam.WorldToScreenPoint(go.transform.position) : go.transform.position;
            // Otherwise X and Y are world coordinates at the object's own depth, turned into a
            // screen point by the main camera.
            Vector3 to = cam != null ? cam.WorldToScreenPoint(new Vector3(x, y, go.transform.position.z)) : new Vector3(x, y);
            Input.Press(from);
            EngineHost.Frame();
            // Five moves in 20% steps follow the press, one frame each: going from screen (0,0) to
            // (100,50) visits (20,10), (40,20) and so on up to (100,50).
            for (int i = 1; i <= 5; i++) { Input.Move(Vector3.Lerp(from, to, i / 5f)); EngineHost.Frame(); }
            Input.Release();
            EngineHost.Frame();
            return null;
        }

        string Contact(string rest)
        {
            string[] p = rest.Split(' ');
            if (p.Length < 2) return "usage: contact A B";
            GameObject a = Find(p[0]), b = Find(p[1]);
            if (a == null || b == null) return "no active object named " + (a == null ? p[0] : p[1]);
            Physics2D.ReportContact(a, b);
            return null;
        }

        /// <summary>The active scene, the texts of active Text components, and the taps and clicks on offer.</summary>
        public string Screen()
        {
            var sb = new StringBuilder();
            sb.AppendLine("scene: " + SceneManager.GetActiveScene().name);
            var objects = Active().ToList();
            sb.AppendLine("texts:");
            foreach (GameObject g in objects)
                foreach (Text t in g.GetComponents<Text>())
                    if (t.enabled && !string.IsNullOrEmpty(t.text)) sb.AppendLine("  " + PathOf(g) + ": " + t.text.Replace("\n", " "));
            // Names are deduplicated, so two tappable objects with the same name show once.
            sb.AppendLine("taps: " + string.Join(", ", objects.Where(Tappable).Select(g => g.name).Distinct()));
            var clicks = new SortedSet<string>();
            foreach (MonoBehaviour mb in objects.SelectMany(g => g.GetComponents<MonoBehaviour>()))
            {
                Type t = mb.GetType();
                // Only components from the assembly holding AppConst are listed, which leaves out
                // engine and UI types.
                if (!mb.enabled || t.Assembly != typeof(AppConst).Assembly) continue;
                // Lists the methods Click can call: public, declared on the type itself, void, not
                // accessors, with at most one primitive or string parameter. The SortedSet sorts
                // them and drops repeats.
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    if (m.ReturnType == typeof(void) && !m.IsSpecialName && m.GetParameters().Length <= 1
                        && m.GetParameters().All(x => x.ParameterType.IsPrimitive || x.ParameterType == typeof(string)))
                        clicks.Add(t.Name + "." + m.Name);
            }
            sb.AppendLine("clicks: " + string.Join(", ", clicks));
            // Only lines logged since the last screen are shown, and unless Verbose is set, only
            // those beginning with Error or Exception.
            var log = EngineHost.Log.Skip(logShown).Where(l => Settings.Verbose || l.StartsWith("Error") || l.StartsWith("Exception")).ToList();
            logShown = EngineHost.Log.Count;
            if (log.Count > 0) sb.AppendLine("log:").AppendLine(string.Join(Environment.NewLine, log.Select(l => "  " + l)));
            return sb.ToString();
        }
    }
}
