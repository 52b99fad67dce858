// Part of the plain stand-in for Unity's engine (not Unity's code). Written from how the game's
// scripts in src/ (and the other stubs) call these types, not from Unity's source. Nothing is drawn,
// played or animated: each type keeps what it was told, so the host and the tests can read it.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    /// <summary>A material; only the texture offset that RayEffect scrolls.</summary>
    public class Material : Object
    {
        public Vector2 mainTextureOffset { get; set; }

        public Material() { }
        public Material(Material source)
        {
            if (source == null) return;
            name = source.name;
            mainTextureOffset = source.mainTextureOffset;
        }
    }

    /// <summary>Base of the drawing components: enabled, sorting and material. Nothing is drawn.</summary>
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;

        string sortingLayer = "Default";
        int sortingLayerId;
        public int sortingOrder { get; set; }

        /// <summary>Setting the name sets the matching id and the other way round ("Default" is 0).</summary>
        public string sortingLayerName
        {
            get => sortingLayer;
            set { sortingLayer = value ?? "Default"; sortingLayerId = SortingLayerId(sortingLayer); }
        }

        public int sortingLayerID
        {
            get => sortingLayerId;
            set
            {
                sortingLayerId = value;
                lock (layerNames) sortingLayer = layerNames.TryGetValue(value, out var n) ? n : "";
            }
        }

        // A stable id per layer name (a pure function; the map only lets an id be turned back into
        // its name, so it is not world state).
        static readonly Dictionary<int, string> layerNames = new Dictionary<int, string> { [0] = "Default" };
        static int SortingLayerId(string name)
        {
            if (name == "Default") return 0;
            uint h = 2166136261;
            foreach (char c in name) { h ^= c; h *= 16777619; }
            int id = (int)(h | 1);
            lock (layerNames) layerNames[id] = name;
            return id;
        }

        Material shared;
        bool ownsMaterial;

        /// <summary>The material shared with every renderer that holds it (copies share it too).</summary>
        public Material sharedMaterial
        {
            get => shared ??= new Material { name = "Default-Material" };
            set { shared = value; ownsMaterial = false; }
        }

        /// <summary>This renderer's own copy of the shared material, made on first use.</summary>
        public Material material
        {
            get
            {
                if (!ownsMaterial)
                {
                    var copy = new Material(sharedMaterial);
                    copy.name = sharedMaterial.name + " (Instance)";
                    shared = copy;
                    ownsMaterial = true;
                }
                return shared;
            }
            set { shared = value; ownsMaterial = false; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class MeshRenderer : Renderer { }

    /// <summary>3D text; it keeps its text and colour.</summary>
    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
    }

    /// <summary>A line through positionCount points (2 by default), kept but not drawn.</summary>
    public class LineRenderer : Renderer
    {
        Vector3[] points = new Vector3[2];

        public int positionCount
        {
            get => points.Length;
            set => Array.Resize(ref points, Math.Max(0, value));
        }

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= points.Length)
            {
                Debug.LogError("LineRenderer.SetPosition: index " + index + " out of bounds (positionCount " + points.Length + ")");
                return;
            }
            points[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            if (index < 0 || index >= points.Length)
            {
                Debug.LogError("LineRenderer.GetPosition: index " + index + " out of bounds (positionCount " + points.Length + ")");
                return Vector3.zero;
            }
            return points[index];
        }
    }

    /// <summary>A sprite asset: a name (blank placeholders from Resources) or a cut of a texture.</summary>
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        internal Sprite() { }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            if (texture == null) throw new ArgumentNullException(nameof(texture));
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = "" };
        }
    }

    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4,
    }

    /// <summary>
    /// A texture in memory: RGB24 or RGBA32 pixels, bottom row first. ReadPixels reads a blank
    /// (opaque black) screen; EncodeToPNG writes a real PNG.
    /// </summary>
    public class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }
        public TextureFormat format { get; }
        readonly byte[] data;

        int BytesPerPixel => format == TextureFormat.RGBA32 ? 4 : 3;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            if (width <= 0 || height <= 0) throw new ArgumentException("Texture2D needs a positive size");
            if (textureFormat != TextureFormat.RGB24 && textureFormat != TextureFormat.RGBA32)
                throw new ArgumentException("unsupported TextureFormat " + textureFormat);
            this.width = width;
            this.height = height;
            format = textureFormat;
            data = new byte[width * height * BytesPerPixel];
        }

        /// <summary>Copies the screen rect into the texture at (destX, destY); the screen is blank, so the pixels become opaque black.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            int w = (int)source.width, h = (int)source.height;
            int bpp = BytesPerPixel;
            for (int y = Math.Max(0, destY); y < Math.Min(height, destY + h); y++)
                for (int x = Math.Max(0, destX); x < Math.Min(width, destX + w); x++)
                {
                    int i = (y * width + x) * bpp;
                    data[i] = data[i + 1] = data[i + 2] = 0;
                    if (bpp == 4) data[i + 3] = 255;
                }
        }

        /// <summary>Sends the pixels to the (absent) graphics card: nothing to do.</summary>
        public void Apply() { }

        /// <summary>Fills the texture from raw pixel bytes in its format; the data must cover it.</summary>
        public void LoadRawTextureData(byte[] rawData)
        {
            if (rawData == null) throw new ArgumentNullException(nameof(rawData));
            if (rawData.Length < data.Length)
                throw new ArgumentException("LoadRawTextureData: not enough data provided (" + rawData.Length + " bytes, " + data.Length + " needed)");
            Buffer.BlockCopy(rawData, 0, data, 0, data.Length);
        }

        /// <summary>A copy of the raw pixel bytes (bottom row first).</summary>

        /// <summary>The texture as a PNG file (8-bit RGB or RGBA, top row first as PNG stores it).</summary>
        public byte[] EncodeToPNG()
        {
            int bpp = BytesPerPixel;
            int stride = width * bpp;
            var raw = new byte[(stride + 1) * height];
            for (int row = 0; row < height; row++)
            {
                int src = (height - 1 - row) * stride; // texture rows go bottom-up, PNG rows top-down
                int dst = row * (stride + 1);
                raw[dst] = 0; // filter: none
                Buffer.BlockCopy(data, src, raw, dst + 1, stride);
            }

            byte[] compressed;
            using (var ms = new MemoryStream())
            {
                using (var z = new ZLibStream(ms, CompressionLevel.Optimal, leaveOpen: true))
                    z.Write(raw, 0, raw.Length);
                compressed = ms.ToArray();
            }

            using var png = new MemoryStream();
            png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A });
            var ihdr = new byte[13];
            WriteBE(ihdr, 0, (uint)width);
            WriteBE(ihdr, 4, (uint)height);
            ihdr[8] = 8;                              // bit depth
            ihdr[9] = (byte)(bpp == 4 ? 6 : 2);       // colour type: RGBA or RGB
            ihdr[10] = 0; ihdr[11] = 0; ihdr[12] = 0; // compression, filter, interlace
            WriteChunk(png, "IHDR", ihdr);
            WriteChunk(png, "IDAT", compressed);
            WriteChunk(png, "IEND", Array.Empty<byte>());
            return png.ToArray();
        }

        static void WriteBE(byte[] b, int at, uint v)
        {
            b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v;
        }

        static void WriteChunk(Stream s, string type, byte[] body)
        {
            var head = new byte[8];
            WriteBE(head, 0, (uint)body.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head, 0, 8);
            s.Write(body, 0, body.Length);
            uint crc = Crc32(0xFFFFFFFFu, head, 4, 4);
            crc = Crc32(crc, body, 0, body.Length) ^ 0xFFFFFFFFu;
            var tail = new byte[4];
            WriteBE(tail, 0, crc);
            s.Write(tail, 0, 4);
        }

        static readonly uint[] crcTable = MakeCrcTable();
        static uint[] MakeCrcTable()
        {
            var t = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                t[n] = c;
            }
            return t;
        }

        static uint Crc32(uint crc, byte[] buf, int offset, int count)
        {
            for (int i = offset; i < offset + count; i++) crc = crcTable[(crc ^ buf[i]) & 0xFF] ^ (crc >> 8);
            return crc;
        }
    }

    /// <summary>An orthographic camera; main is the first enabled camera on an active object tagged "MainCamera".</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize { get; set; } = 5f;
        public float aspect { get; set; } = 16f / 9f;

        public static Camera main
        {
            get
            {
                foreach (var c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }
    }

    /// <summary>
    /// Plays no animation; it keeps what it was told. Host-readable: <see cref="state"/> (the last
    /// state played), <see cref="PlayedStates"/>, <see cref="Triggers"/> (every SetTrigger in order),
    /// <see cref="Bools"/> and <see cref="Integers"/>.
    /// </summary>
    public class Animator : Behaviour
    {
        /// <summary>The last state name given to Play (null before any).</summary>
        public string state;
        public List<string> PlayedStates = new List<string>();
        public List<string> Triggers = new List<string>();
        public Dictionary<string, bool> Bools = new Dictionary<string, bool>();
        public Dictionary<string, int> Integers = new Dictionary<string, int>();

        public void Play(string stateName)
        {
            state = stateName;
            PlayedStates.Add(stateName);
        }

        public void SetTrigger(string name) => Triggers.Add(name);
        public void SetBool(string name, bool value) => Bools[name] = value;
        public void SetInteger(string name, int value) => Integers[name] = value;
        public int GetInteger(string name) => Integers.TryGetValue(name, out var v) ? v : 0;
    }

    /// <summary>
    /// Plays no clip: after a Play, isPlaying is true for <see cref="clipLength"/> seconds of
    /// Time.time. Host-readable: <see cref="lastPlayed"/> and <see cref="Played"/>.
    /// </summary>
    public class Animation : Behaviour
    {
        /// <summary>How long every clip "plays", in seconds of Time.time.</summary>
        public float clipLength = 1f;
        /// <summary>The name Play() without a name records.</summary>
        public string defaultClip = "default";
        /// <summary>The last clip name played (null before any).</summary>
        public string lastPlayed;
        public List<string> Played = new List<string>();
        float startedAt = float.NegativeInfinity;

        public bool isPlaying => Time.time < startedAt + clipLength;

        public bool Play() => Play(defaultClip);

        public bool Play(string animation)
        {
            lastPlayed = animation;
            Played.Add(animation);
            startedAt = Time.time;
            return true;
        }
    }

    public class AudioClip : Object
    {
        internal AudioClip() { }
    }

    /// <summary>One sound an AudioSource was asked to play: the clip's name and its volume (source volume times the one-shot scale).</summary>
    public readonly record struct PlayedSound(string clip, float volume, bool oneShot);

    /// <summary>
    /// Plays nothing; it keeps what it was asked to play. Host-readable: <see cref="Played"/> on
    /// each source and <see cref="AllPlayed"/> across the world (cleared by Host.Reset).
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }

        /// <summary>True from Play() on (clips have no length here) while the source is enabled on an active object.</summary>
        public bool isPlaying => playing && isActiveAndEnabled;
        bool playing;

        public List<PlayedSound> Played = new List<PlayedSound>();
        public static readonly List<PlayedSound> AllPlayed = new List<PlayedSound>();

        public void Play()
        {
            if (clip == null) return;
            playing = true;
            Record(new PlayedSound(clip.name, volume, false));
        }

        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1f);

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip == null) return;
            Record(new PlayedSound(clip.name, volume * volumeScale, true));
        }

        void Record(PlayedSound s)
        {
            Played.Add(s);
            AllPlayed.Add(s);
        }

        internal static void ResetState() => AllPlayed.Clear();
    }

    public static class Screen
    {
        public static int width => 1280;
        public static int height => 720;
    }

    public enum TextAnchor
    {
        UpperLeft = 0,
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public class GUIStyle
    {
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    /// <summary>Immediate-mode GUI: nothing is drawn; each label's text is kept in <see cref="Labels"/> (cleared by the host before every OnGUI pass).</summary>
    public static class GUI
    {
        public static readonly List<string> Labels = new List<string>();

        public static void Label(Rect position, string text) => Labels.Add(text);
        public static void Label(Rect position, string text, GUIStyle style) => Labels.Add(text);

        internal static void ResetState() => Labels.Clear();
    }

    /// <summary>Editor drawing aids: no-ops.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }

        internal static void ResetState() => color = Color.white;
    }
}
