// Part of the plain stand-in for Unity's engine (not Unity's code). Written from how the game's
// scripts in src/ (and the other stubs) call these types, not from Unity's source: saved
// preferences in a text file, Resources as blank assets named after the shipped files, and a local
// sign-in service.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    /// <summary>
    /// Saved preferences, kept in "PlayerPrefs.txt" under Application.persistentDataPath and written
    /// on every change, so they survive a restart. The file is read again whenever that path changes.
    /// </summary>
    public static class PlayerPrefs
    {
        public const string FileName = "PlayerPrefs.txt";

        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        static string loadedFrom;

        /// <summary>The file the preferences of the current persistentDataPath are kept in.</summary>
        public static string FilePath => Path.Combine(Application.persistentDataPath, FileName);

        static void Load()
        {
            string path = FilePath;
            if (path == loadedFrom) return;
            ints.Clear();
            loadedFrom = path;
            if (!File.Exists(path)) return;
            foreach (var line in File.ReadAllLines(path, Encoding.UTF8))
            {
                var parts = line.Split('\t');
                if (parts.Length != 3 || parts[0] != "int") continue;
                if (int.TryParse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out int v))
                    ints[Unescape(parts[1])] = v;
            }
        }

        static void Write()
        {
            string path = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var sb = new StringBuilder();
            foreach (var kv in ints.OrderBy(k => k.Key, StringComparer.Ordinal))
                sb.Append("int\t").Append(Escape(kv.Key)).Append('\t')
                  .Append(kv.Value.ToString(CultureInfo.InvariantCulture)).Append('\n');
            File.WriteAllText(path, sb.ToString(), new UTF8Encoding(false));
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");

        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }

        public static int GetInt(string key) => GetInt(key, 0);

        public static int GetInt(string key, int defaultValue)
        {
            Load();
            return ints.TryGetValue(key, out int v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Load();
            ints[key] = value;
            Write();
        }

        public static bool HasKey(string key)
        {
            Load();
            return ints.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Load();
            if (ints.Remove(key)) Write();
        }

        public static void DeleteAll()
        {
            Load();
            ints.Clear();
            Write();
        }

        /// <summary>Every change is already written; this writes the file once more.</summary>
        public static void Save()
        {
            Load();
            Write();
        }

        internal static void ResetState()
        {
            ints.Clear();
            loadedFrom = null;
        }
    }

    /// <summary>
    /// Assets under the game's Resources folder (Path.Combine(AppContext.BaseDirectory, "Resources"),
    /// shipped from src/Resources/). A path names a file without its extension; the file becomes a
    /// blank asset named after it: a Sprite, an AudioClip or a GameObject (a prefab, Host.Prefab).
    /// The same path and type give the same asset until Host.Reset.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<(string file, Type type), Object> cache = new Dictionary<(string, Type), Object>();

        /// <summary>The folder the assets are read from.</summary>
        public static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        static readonly string[] audioExt = { ".wav", ".mp3", ".ogg", ".aif", ".aiff" };
        static readonly string[] imageExt = { ".png", ".jpg", ".jpeg", ".psd", ".tga", ".gif", ".bmp" };

        /// <summary>The asset type a file's extension stands for; null when the extension says nothing (any type may load it).</summary>
        static Type KindOf(string file)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            if (audioExt.Contains(ext)) return typeof(AudioClip);
            if (imageExt.Contains(ext)) return typeof(Sprite);
            if (ext == ".prefab") return typeof(GameObject);
            return null;
        }

        static bool Fits(string file, Type wanted)
        {
            Type kind = KindOf(file);
            return kind == null || wanted == typeof(Object) || wanted.IsAssignableFrom(kind);
        }

        static Object Make(string file, Type wanted)
        {
            Type type = wanted == typeof(Object) ? KindOf(file) : wanted;
            if (type == null) return null;
            var key = (file, type);
            if (cache.TryGetValue(key, out var cached) && cached) return cached;
            string name = Path.GetFileNameWithoutExtension(file);
            Object asset;
            if (type == typeof(GameObject)) asset = Host.Prefab(name);
            else if (type == typeof(Sprite)) asset = new Sprite { name = name };
            else if (type == typeof(AudioClip)) asset = new AudioClip { name = name };
            else return null;
            cache[key] = asset;
            return asset;
        }

        static IEnumerable<string> Files(string dir) =>
            Directory.Exists(dir)
                ? Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
                                         .OrderBy(f => f, StringComparer.Ordinal)
                : Enumerable.Empty<string>();

        static Object LoadOf(string path, Type wanted)
        {
            if (string.IsNullOrEmpty(path)) return null;
            string rel = path.Replace('\\', '/').Trim('/');
            string dir = Path.Combine(Root, Path.GetDirectoryName(rel.Replace('/', Path.DirectorySeparatorChar)) ?? "");
            string name = Path.GetFileName(rel);
            var candidates = Files(dir).Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase))
                                       .OrderBy(f => Path.GetFileNameWithoutExtension(f) == name ? 0 : 1)
                                       .ToList();
            foreach (var file in candidates)
                if (Fits(file, wanted))
                {
                    var asset = Make(file, wanted);
                    if (asset != null) return asset;
                }
            return null;
        }

        public static T Load<T>(string path) where T : Object => (T)LoadOf(path, typeof(T));

        public static Object Load(string path) => LoadOf(path, typeof(Object));

        /// <summary>Every asset of type T in the folder at path and its subfolders (or the one file at path), in file-name order.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string rel = (path ?? "").Replace('\\', '/').Trim('/');
            string dir = Path.Combine(Root, rel.Replace('/', Path.DirectorySeparatorChar));
            var result = new List<T>();
            if (Directory.Exists(dir))
            {
                foreach (var file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories)
                                              .Where(f => !f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase))
                                              .OrderBy(f => f, StringComparer.Ordinal))
                    if (Fits(file, typeof(T)) && Make(file, typeof(T)) is T asset) result.Add(asset);
            }
            else if (rel.Length > 0 && LoadOf(rel, typeof(T)) is T one)
                result.Add(one);
            return result.ToArray();
        }

        internal static void ResetState() => cache.Clear();
    }

    /// <summary>
    /// The sign-in service. <see cref="Active"/> is the platform in use: by default
    /// <see cref="Local"/>, a local stand-in; the Play Games stand-in sets it on Activate.
    /// </summary>
    public static class Social
    {
        static ISocialPlatform active;

        /// <summary>The local stand-in of this world (host-readable: scores and UI counts).</summary>
        public static LocalSocialPlatform Local { get; private set; } = new LocalSocialPlatform();

        /// <summary>The platform Social speaks to; setting null puts the local stand-in back.</summary>
        public static ISocialPlatform Active
        {
            get => active ??= Local;
            set => active = value;
        }

        public static ILocalUser localUser => Active.localUser;

        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);

        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();

        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();

        internal static void ResetState()
        {
            Local = new LocalSocialPlatform();
            active = null;
        }
    }

    /// <summary>One score handed to a sign-in service.</summary>
    public readonly record struct ReportedScore(long score, string board);

    /// <summary>
    /// A local stand-in of the sign-in service: Authenticate signs a local user in and calls back
    /// true (or false when <see cref="LocalUser.succeeds"/> is cleared); scores are kept and the
    /// leaderboard / achievement UI shows are counted.
    /// </summary>
    public class LocalSocialPlatform : ISocialPlatform
    {
        public readonly LocalUser user = new LocalUser();
        public readonly List<ReportedScore> Scores = new List<ReportedScore>();
        public int LeaderboardShows;
        public int AchievementShows;

        public ILocalUser localUser => user;

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Scores.Add(new ReportedScore(score, board));
            callback?.Invoke(true);
        }

        public void ShowLeaderboardUI() => LeaderboardShows++;
        public void ShowAchievementsUI() => AchievementShows++;

        public class LocalUser : ILocalUser
        {
            /// <summary>What the next Authenticate calls back (true by default).</summary>
            public bool succeeds = true;
            public int AuthenticateCalls;

            public bool authenticated { get; private set; }
            public string userName { get; set; } = "LocalPlayer";
            public string id { get; set; } = "local-0";
            public bool underage { get; set; }

            public void Authenticate(Action<bool> callback)
            {
                AuthenticateCalls++;
                authenticated = succeeds;
                callback?.Invoke(succeeds);
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    /// <summary>The signed-in user of a sign-in service.</summary>
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
        string userName { get; }
        string id { get; }
        bool underage { get; }
    }

    /// <summary>A sign-in service that Social speaks to (Social.Active).</summary>
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowLeaderboardUI();
        void ShowAchievementsUI();
    }
}
