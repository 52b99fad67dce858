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
    }

    /// <summary>Base of the drawing components: enabled, sorting and material. Nothing is drawn.</summary>
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; } = "Default";
        public int sortingLayerID { get; set; }
        public Material sharedMaterial { get; } = new Material();
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class MeshRenderer : Renderer { }

    /// <summary>3D text; it keeps its text.</summary>
    public class TextMesh : Component
    {
        public string text { get; set; } = "";
    }

    /// <summary>A line of two points, kept but not drawn.</summary>
    public class LineRenderer : Renderer
    {
        readonly Vector3[] points = new Vector3[2];
        public void SetPosition(int index, Vector3 position) => points[index] = position;
        public Vector3 GetPosition(int index) => points[index];
    }

    /// <summary>A sprite asset: a name (blank placeholders from Resources) or a cut of a texture.</summary>
    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite();
    }

    public enum TextureFormat { RGB24, RGBA32 }

    /// <summary>
    /// A texture in memory: RGB24 or RGBA32 pixels, bottom row first. ReadPixels reads a blank
    /// (black) screen; EncodeToPNG writes a real PNG.
    /// </summary>
    public class Texture2D : Object
    {
        readonly int width, height, bpp;
        readonly byte[] data;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            bpp = textureFormat == TextureFormat.RGBA32 ? 4 : 3;
            data = new byte[width * height * bpp];
        }

        /// <summary>Copies the screen into the texture. The screen is blank (black), and so is the RGB24 texture it is read into: nothing to copy.</summary>
        public void ReadPixels(Rect source, int destX, int destY) { }

        /// <summary>Sends the pixels to the (absent) graphics card: nothing to do.</summary>
        public void Apply() { }

        /// <summary>Fills the texture from raw pixel bytes in its format.</summary>
        public void LoadRawTextureData(byte[] rawData) => Buffer.BlockCopy(rawData, 0, data, 0, data.Length);

        /// <summary>The texture as a PNG file (8-bit RGB or RGBA, top row first as PNG stores it).</summary>
        public byte[] EncodeToPNG()
        {
            int stride = width * bpp;
            var raw = new byte[(stride + 1) * height];
            for (int row = 0; row < height; row++)
            {
                int src = (height - 1 - row) * stride; // texture rows go bottom-up, PNG rows top-down
                int dst = row * (stride + 1); // raw[dst] stays 0: filter none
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
            ihdr[9] = (byte)(bpp == 4 ? 6 : 2);       // colour type: RGBA or RGB; compression, filter, interlace stay 0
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
        public float aspect => 16f / 9f;

        // Screen pixels <-> world, for an orthographic camera looking down the z axis.
        public Vector3 ScreenToWorldPoint(Vector3 p) =>
            transform.position + new Vector3(p.x - Screen.width / 2f, p.y - Screen.height / 2f, 0) * (2 * orthographicSize / Screen.height);
        public Vector3 WorldToScreenPoint(Vector3 p) =>
            (p - transform.position) * (Screen.height / (2 * orthographicSize)) + new Vector3(Screen.width / 2f, Screen.height / 2f, 0);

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
    /// state played), <see cref="PlayedStates"/>, <see cref="Triggers"/> (every SetTrigger in order)
    /// and <see cref="Bools"/>.
    /// </summary>
    public class Animator : Behaviour
    {
        /// <summary>The last state name given to Play (null before any).</summary>
        public string state;
        public List<string> PlayedStates = new List<string>();
        public List<string> Triggers = new List<string>();
        public Dictionary<string, bool> Bools = new Dictionary<string, bool>();
        readonly Dictionary<string, int> integers = new Dictionary<string, int>();

        public void Play(string stateName)
        {
            state = stateName;
            PlayedStates.Add(stateName);
        }

        public void SetTrigger(string name) => Triggers.Add(name);
        public void SetBool(string name, bool value) => Bools[name] = value;
        public void SetInteger(string name, int value) => integers[name] = value;
        public int GetInteger(string name) => integers.GetValueOrDefault(name);
    }

    /// <summary>
    /// Plays no clip: after a Play, isPlaying is true for one second of Time.time.
    /// Host-readable: <see cref="lastPlayed"/>.
    /// </summary>
    public class Animation : Behaviour
    {
        /// <summary>The last clip name played (null before any; "default" for Play()).</summary>
        public string lastPlayed;
        float startedAt = float.NegativeInfinity;

        public bool isPlaying => Time.time < startedAt + 1f;

        public void Play() => Play("default");

        public void Play(string animation)
        {
            lastPlayed = animation;
            startedAt = Time.time;
        }
    }

    public class AudioClip : Object { }

    /// <summary>One sound an AudioSource was asked to play: the clip's name and its volume (the one-shot scale; sources play at volume 1).</summary>
    public readonly record struct PlayedSound(string clip, float volume, bool oneShot);

    /// <summary>
    /// Plays nothing; it keeps what it was asked to play. Host-readable: <see cref="Played"/> on
    /// each source and <see cref="AllPlayed"/> across the world (cleared by Host.Reset).
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }

        /// <summary>True from Play() on (clips have no length here).</summary>
        public bool isPlaying { get; private set; }

        public List<PlayedSound> Played = new List<PlayedSound>();
        public static readonly List<PlayedSound> AllPlayed = new List<PlayedSound>();

        public void Play()
        {
            isPlaying = true;
            Record(new PlayedSound(clip.name, 1f, false));
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) => Record(new PlayedSound(clip.name, volumeScale, true));

        void Record(PlayedSound s)
        {
            Played.Add(s);
            AllPlayed.Add(s);
        }
    }

    public static class Screen
    {
        public static int width => 1280;
        public static int height => 720;
    }

    public enum TextAnchor { UpperLeft }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public class GUIStyle
    {
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public GUIStyleState normal { get; } = new GUIStyleState();
    }

    /// <summary>Immediate-mode GUI: nothing is drawn; each label's text is kept in <see cref="Labels"/> (cleared by the host before every OnGUI pass).</summary>
    public static class GUI
    {
        public static readonly List<string> Labels = new List<string>();

        public static void Label(Rect position, string text, GUIStyle style) => Labels.Add(text);
    }

    /// <summary>Editor drawing aids: no-ops.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
