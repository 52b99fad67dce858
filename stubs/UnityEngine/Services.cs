// Part of the plain stand-in for Unity's engine (not Unity's code). Written from how the game's
// scripts in src/ (and the other stubs) call these types, not from Unity's source: saved
// preferences in a text file, Resources as blank assets named after the shipped files, and a local
// sign-in service.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    /// <summary>
    /// Saved preferences, kept in "PlayerPrefs.txt" (an "int\tkey\tvalue" line each) under
    /// Application.persistentDataPath and written on every change, so they survive a restart.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, int> ints;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        static Dictionary<string, int> Ints => ints ??= File.Exists(FilePath)
            ? File.ReadAllLines(FilePath).Select(l => l.Split('\t')).ToDictionary(p => p[1], p => int.Parse(p[2], CultureInfo.InvariantCulture))
            : new Dictionary<string, int>();

        static void Write() => File.WriteAllLines(FilePath, Ints.Select(kv => "int\t" + kv.Key + "\t" + kv.Value.ToString(CultureInfo.InvariantCulture)));

        public static int GetInt(string key, int defaultValue = 0) => Ints.TryGetValue(key, out int v) ? v : defaultValue;

        public static void SetInt(string key, int value)
        {
            Ints[key] = value;
            Write();
        }

        public static bool HasKey(string key) => Ints.ContainsKey(key);

        public static void DeleteKey(string key)
        {
            if (Ints.Remove(key)) Write();
        }

        public static void DeleteAll()
        {
            Ints.Clear();
            Write();
        }

        /// <summary>Every change is already written; this writes the file once more.</summary>
        public static void Save() => Write();

        internal static void ResetState() => ints = null;
    }

    /// <summary>
    /// Assets under the game's Resources folder (Path.Combine(AppContext.BaseDirectory, "Resources"),
    /// shipped from src/Resources/). A path names a file without its extension; the file becomes a
    /// blank asset of the type asked for, named after it: a Sprite, an AudioClip or a GameObject (a
    /// prefab, Host.Prefab). The same file and type give the same asset until Host.Reset.
    /// </summary>
    public static class Resources
    {
        static readonly Dictionary<(string file, Type type), Object> cache = new Dictionary<(string, Type), Object>();
        static readonly string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        static T Make<T>(string file) where T : Object
        {
            if (!cache.TryGetValue((file, typeof(T)), out var asset))
            {
                string name = Path.GetFileNameWithoutExtension(file);
                if (typeof(T) == typeof(GameObject)) asset = Host.Prefab(name);
                else if (typeof(T) == typeof(Sprite)) asset = new Sprite { name = name };
                else asset = new AudioClip { name = name };
                cache[(file, typeof(T))] = asset;
            }
            return (T)asset;
        }

        public static T Load<T>(string path) where T : Object
        {
            string file = Directory.GetFiles(Path.Combine(root, Path.GetDirectoryName(path)), Path.GetFileName(path) + ".*").FirstOrDefault();
            return file == null ? null : Make<T>(file);
        }

        /// <summary>Every file in the folder at path, as assets of type T.</summary>
        public static T[] LoadAll<T>(string path) where T : Object =>
            Directory.GetFiles(Path.Combine(root, path)).Select(Make<T>).ToArray();

        internal static void ResetState() => cache.Clear();
    }

    /// <summary>
    /// The sign-in service. <see cref="Active"/> is the platform in use: by default a
    /// <see cref="LocalSocialPlatform"/>; the Play Games stand-in sets it on Activate.
    /// </summary>
    public static class Social
    {
        static ISocialPlatform active;

        /// <summary>The platform Social speaks to.</summary>
        public static ISocialPlatform Active
        {
            get => active ??= new LocalSocialPlatform();
            set => active = value;
        }

        public static ILocalUser localUser => Active.localUser;

        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);

        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();

        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();

        internal static void ResetState() => active = null;
    }

    /// <summary>One score handed to a sign-in service.</summary>
    public readonly record struct ReportedScore(long score, string board);

    /// <summary>
    /// A local stand-in of the sign-in service: Authenticate signs a local user in and calls back
    /// true (or false when <see cref="LocalUser.succeeds"/> is cleared); scores are kept; there is
    /// no leaderboard or achievement UI to show.
    /// </summary>
    public class LocalSocialPlatform : ISocialPlatform
    {
        public readonly LocalUser user = new LocalUser();
        public readonly List<ReportedScore> Scores = new List<ReportedScore>();

        public ILocalUser localUser => user;

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            Scores.Add(new ReportedScore(score, board));
            callback(true);
        }

        public void ShowLeaderboardUI() { }
        public void ShowAchievementsUI() { }

        public class LocalUser : ILocalUser
        {
            /// <summary>What the next Authenticate calls back (true by default).</summary>
            public bool succeeds = true;
            public int AuthenticateCalls;

            public bool authenticated { get; private set; }
            public string userName { get; set; } = "LocalPlayer";
            public string id { get; set; } = "local-0";
            public bool underage => false;

            public void Authenticate(Action<bool> callback)
            {
                AuthenticateCalls++;
                authenticated = succeeds;
                callback(succeeds);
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
