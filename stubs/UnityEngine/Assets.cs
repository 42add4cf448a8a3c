// Stand-in for the Unity engine's assets: Resources, blank sprites, textures, audio clips, materials, fonts, text assets and asset bundles.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, RGBA4444 = 13, BGRA32 = 14, ARGB = 5, RGBA = 4 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
    public enum SpriteMeshType { FullRect, Tight }

    public partial class Texture : Object
    {
        /// <summary>Every texture made since the start; Resources.FindObjectsOfTypeAll lists the ones not destroyed, as the engine does.</summary>
        internal static readonly List<Texture> Made = new List<Texture>();
        static Texture() { EngineHost.ResetStatics += () => Made.Clear(); }
        public Texture() { Made.Add(this); }
        public virtual int width { get; set; } = 2;
        public virtual int height { get; set; } = 2;
        public FilterMode filterMode { get; set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public partial class Texture2D : Texture
    {
        Color32[] pixels;
        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) { }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain)
        {
            this.width = width; this.height = height; this.format = format;
            pixels = new Color32[Math.Max(0, width * height)];
        }
        public static Texture2D whiteTexture { get { return new Texture2D(4, 4); } }
        public static Texture2D blackTexture { get { return new Texture2D(4, 4); } }
        public void SetPixels32(Color32[] colors) { pixels = (Color32[])colors.Clone(); }
        public void SetPixels(Color[] colors) { pixels = colors.Select(c => (Color32)c).ToArray(); }
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
        public Color GetPixel(int x, int y) { return x >= 0 && y >= 0 && x < width && y < height ? (Color)pixels[y * width + x] : Color.clear; }
        public Color32[] GetPixels32() { return (Color32[])pixels.Clone(); }
        public Color[] GetPixels() { return pixels.Select(c => (Color)c).ToArray(); }
        public void Apply() { }
        public void Apply(bool updateMipmaps) { }
        public bool Resize(int w, int h) { width = w; height = h; pixels = new Color32[w * h]; return true; }
        public void ReadPixels(Rect source, int destX, int destY) { }
        /// <summary>Keeps the bytes: only the size is taken from a PNG header (nothing is decoded or drawn).</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length == 0) return false;
            encoded = data;
            if (data.Length > 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
                height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            }
            return true;
        }
        internal byte[] encoded;
        /// <summary>A real PNG of the texture's pixels.</summary>
        public byte[] EncodeToPNG() { return Png.Encode(width, height, pixels); }
        public byte[] EncodeToJPG() { return EncodeToPNG(); }
        public byte[] EncodeToJPG(int quality) { return EncodeToPNG(); }
    }

    public static class ImageConversion
    {
        public static bool LoadImage(Texture2D tex, byte[] data) { return tex.LoadImage(data); }
        public static bool LoadImage(Texture2D tex, byte[] data, bool markNonReadable) { return tex.LoadImage(data); }
        public static byte[] EncodeToPNG(Texture2D tex) { return tex.EncodeToPNG(); }
    }

    static class Png
    {
        public static byte[] Encode(int w, int h, Color32[] px)
        {
            var raw = new MemoryStream();
            for (int y = h - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < w; x++) { Color32 c = px.Length > y * w + x ? px[y * w + x] : new Color32(); raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a); }
            }
            var z = new MemoryStream();
            using (var zs = new System.IO.Compression.ZLibStream(z, System.IO.Compression.CompressionLevel.Fastest, true)) raw.WriteTo(zs);
            var o = new MemoryStream();
            o.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            Chunk(o, "IHDR", new byte[] { (byte)(w >> 24), (byte)(w >> 16), (byte)(w >> 8), (byte)w, (byte)(h >> 24), (byte)(h >> 16), (byte)(h >> 8), (byte)h, 8, 6, 0, 0, 0 });
            Chunk(o, "IDAT", z.ToArray());
            Chunk(o, "IEND", new byte[0]);
            return o.ToArray();
        }
        static void Chunk(Stream o, string type, byte[] data)
        {
            byte[] t = System.Text.Encoding.ASCII.GetBytes(type);
            o.Write(BE((uint)data.Length), 0, 4); o.Write(t, 0, 4); o.Write(data, 0, data.Length);
            o.Write(BE(Crc(t.Concat(data))), 0, 4);
        }
        static uint Crc(IEnumerable<byte> bytes)
        {
            uint c = 0xFFFFFFFF;
            foreach (byte b in bytes)
            {
                c ^= b;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
            }
            return ~c;
        }
        static byte[] BE(uint v) { return new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }; }
    }

    public partial class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Rect textureRect { get { return rect; } }
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; } = 100f;
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0)); } }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture?.name };
        }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) { return Create(texture, rect, pivot, pixelsPerUnit); }
    }

    public partial class AudioClip : Object
    {
        /// <summary>Every placeholder clip lasts this long (virtual seconds).</summary>
        public static float PlaceholderLength = 1f;
        float len = PlaceholderLength;
        public float length { get { return len; } }
        public int frequency { get; private set; } = 44100;
        public int channels { get; private set; } = 1;
        public int samples { get { return (int)(len * frequency); } }
        public bool LoadAudioData() { return true; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, len = (float)lengthSamples / frequency, channels = channels, frequency = frequency };
        }
        public bool SetData(float[] data, int offsetSamples) { return true; }
        public bool GetData(float[] data, int offsetSamples) { return true; }
    }

    public partial class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public partial class Material : Object
    {
        readonly Dictionary<string, object> props = new Dictionary<string, object>();
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source) { shader = source.shader; color = source.color; }
        public Shader shader { get; set; }
        public Color color { get; set; } = Color.white;
        public Texture mainTexture { get; set; }
        public void SetFloat(string name, float value) { props[name] = value; }
        public float GetFloat(string name) { return props.TryGetValue(name, out object v) ? (float)v : 0f; }
        public void SetColor(string name, Color value) { props[name] = value; }
        public Color GetColor(string name) { return props.TryGetValue(name, out object v) ? (Color)v : Color.white; }
        public void SetTexture(string name, Texture value) { props[name] = value; }
        public void SetInt(string name, int value) { props[name] = value; }
        public void SetVector(string name, Vector4 value) { props[name] = value; }
        public bool HasProperty(string name) { return true; }
    }

    public partial class Font : Object { }
    public partial class Mesh : Object { }

    public partial class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() : this("") { }
        public TextAsset(string text) { data = System.Text.Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text { get { return System.Text.Encoding.UTF8.GetString(data); } }
        public byte[] bytes { get { return data; } }
    }

    public partial class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static partial class Resources
    {
        /// <summary>Folders searched for files shipped under Resources/ (TextAsset).</summary>
        public static readonly List<string> Folders = new List<string>();

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        public static Object Load(string path) { return Load(path, typeof(GameObject)); }
        public static Object Load(string path, Type type)
        {
            if (path == null) return null;
            if (type == typeof(GameObject) || type == typeof(Object)) return EngineHost.LoadPrefab(path);
            if (typeof(Component).IsAssignableFrom(type)) return EngineHost.LoadPrefab(path).GetComponent(type);
            if (type == typeof(TextAsset))
            {
                foreach (string folder in Folders)
                    foreach (string f in Directory.Exists(folder) ? Directory.GetFiles(folder, "*", SearchOption.AllDirectories) : new string[0])
                    {
                        string rel = Path.GetRelativePath(folder, f).Replace('\\', '/');
                        string noExt = rel.Contains('.') ? rel.Substring(0, rel.LastIndexOf('.')) : rel;
                        if (noExt == path || rel == path) return new TextAsset(File.ReadAllBytes(f)) { name = Path.GetFileNameWithoutExtension(f) };
                    }
                return null;
            }
            string key = type.Name + ":" + path;
            if (!EngineHost.assetCache.TryGetValue(key, out Object asset))
                EngineHost.assetCache[key] = asset = Blank(type, path.Substring(path.LastIndexOf('/') + 1));
            return asset;
        }
        public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }
        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            var r = new ResourceRequest { asset = Load<T>(path) };
            r.SetDone();
            return r;
        }
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.SetDone(); return op; }
        public static void UnloadAsset(Object asset) { }
        public static T[] FindObjectsOfTypeAll<T>() where T : Object { return Object.FindObjectsOfType<T>().Concat(Texture.Made.OfType<T>().Where(t => t)).ToArray(); }

        /// <summary>A blank asset of the given type: the placeholder for art and sound that is not in the repository.</summary>
        public static Object Blank(Type type, string name)
        {
            Object o;
            if (type == typeof(Sprite)) o = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), new Vector2(0.5f, 0.5f));
            else if (type == typeof(Texture2D) || type == typeof(Texture)) o = new Texture2D(2, 2);
            else if (type == typeof(Material)) o = new Material((Shader)null);
            else if (type == typeof(TextAsset)) o = new TextAsset("");
            else
            {
                var ctor = type.GetConstructor(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (ctor == null) return null;
                o = (Object)ctor.Invoke(null);
            }
            o.name = name;
            return o;
        }
    }

    public partial class AssetBundleCreateRequest : AsyncOperation { public AssetBundle assetBundle { get; internal set; } }
    public partial class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
        public Object[] allAssets { get { return new[] { asset }; } }
    }

    /// <summary>A bundle is the file on disk: its assets are blank placeholders; the scenes it holds are the Host's.</summary>
    public partial class AssetBundle : Object
    {
        /// <summary>Paths of the bundles loaded and not unloaded, newest last.</summary>
        public static readonly List<string> Loaded = new List<string>();
        public string Path { get; private set; }
        public bool isStreamedSceneAssetBundle { get { return true; } }
        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
            Loaded.Add(path);
            return new AssetBundle { Path = path, name = System.IO.Path.GetFileName(path) };
        }
        public static AssetBundle LoadFromMemory(byte[] binary) { Loaded.Add("memory"); return new AssetBundle { Path = "memory" }; }
        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            var r = new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) };
            r.SetDone();
            return r;
        }
        public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }
        public Object LoadAsset(string name) { return LoadAsset(name, typeof(GameObject)); }
        /// <summary>A text asset is read from the file so named beside the bundle's file; anything else is a placeholder.</summary>
        public Object LoadAsset(string name, Type type)
        {
            string file = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Path) ?? "", name);
            if (type == typeof(TextAsset) && File.Exists(file)) return new TextAsset(File.ReadAllBytes(file)) { name = System.IO.Path.GetFileNameWithoutExtension(file) };
            return Resources.Load(name, type);
        }
        public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object
        {
            var r = new AssetBundleRequest { asset = LoadAsset<T>(name) };
            r.SetDone();
            return r;
        }
        public T[] LoadAllAssets<T>() where T : Object { return new T[0]; }
        public string[] GetAllScenePaths() { return new string[0]; }
        public string[] GetAllAssetNames() { return new string[0]; }
        public void Unload(bool unloadAllLoadedObjects) { Loaded.Remove(Path); destroyed = true; }
        public static void UnloadAllAssetBundles(bool unloadAllObjects) { Loaded.Clear(); }
    }
}
