// Stand-in for the Google Play Games plugin (namespaces GooglePlayGames, GooglePlayGames.BasicApi),
// the outside sign-in / leaderboard / saved-games service LogoPresent sets up and Mainmenu speaks to
// through Social; it cannot be had here. Written from the game's calls: the configuration builder,
// InitializeInstance, DebugLogEnabled, Activate (which makes it Social.Active), and the
// ISocialPlatform members. It signs a local user in (Authenticate), keeps the scores reported while
// signed in and counts the leaderboard / achievement UI shows made while signed in.
// Its one saved-games slot (for the Platform layer's CloudSave / CloudLoad) is a file in a folder
// that stands in for the server, a fresh folder under the temp path. Saved games need the
// configuration's EnableSavedGames and a signed-in user, as the real service does. Callbacks are
// called at once (there is no network to wait for).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    /// <summary>The service's set-up, made by <see cref="Builder"/>.</summary>
    public class PlayGamesClientConfiguration
    {
        /// <summary>Whether the saved-games slot may be used.</summary>
        public bool SavedGamesEnabled { get; private set; }

        public class Builder
        {
            readonly PlayGamesClientConfiguration config = new PlayGamesClientConfiguration();

            public Builder EnableSavedGames()
            {
                config.SavedGamesEnabled = true;
                return this;
            }

            public PlayGamesClientConfiguration Build() => config;
        }
    }

    /// <summary>How a saved-games request ended.</summary>
    public enum SavedGameStatus
    {
        Success,
        /// <summary>No user is signed in.</summary>
        NotAuthenticated,
        /// <summary>The configuration did not enable saved games.</summary>
        NotEnabled,
        /// <summary>Load only: the slot is empty.</summary>
        NothingSaved,
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform instance;
        static string savedGamesFolder;

        /// <summary>When set, each request is written to the log.</summary>
        public static bool DebugLogEnabled { get; set; }

        /// <summary>The one instance; made with saved games off if InitializeInstance was not called.</summary>
        public static PlayGamesPlatform Instance => instance ??= new PlayGamesPlatform { Configuration = new PlayGamesClientConfiguration() };

        /// <summary>The slot's file, in the folder standing in for the saved-games server.</summary>
        public static string SlotPath => Path.Combine(savedGamesFolder ??= Path.Combine(Path.GetTempPath(), "PlayGamesServer-" + Guid.NewGuid().ToString("N")), "savedgame.bin");

        /// <summary>Sets the configuration; a later call keeps the instance (and its signed-in user) and only changes it.</summary>
        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            Instance.Configuration = configuration;
            Log("InitializeInstance (saved games " + (configuration.SavedGamesEnabled ? "on" : "off") + ")");
        }

        /// <summary>Makes this service the one Social speaks to (Social.Active).</summary>
        public static void Activate()
        {
            Social.Active = Instance;
            Log("Activate");
        }

        /// <summary>The configuration in use.</summary>
        public PlayGamesClientConfiguration Configuration { get; private set; }

        /// <summary>The local user; its succeeds decides what Authenticate calls back.</summary>
        public readonly LocalSocialPlatform.LocalUser user = new LocalSocialPlatform.LocalUser { userName = "PlayGamesPlayer", id = "g-local-0" };
        /// <summary>Scores reported while signed in.</summary>
        public readonly List<ReportedScore> Scores = new List<ReportedScore>();
        /// <summary>Leaderboard UI shows made while signed in.</summary>
        public int LeaderboardShows;
        /// <summary>Achievement UI shows made while signed in.</summary>
        public int AchievementShows;

        public ILocalUser localUser => user;

        /// <summary>Keeps the score and calls back true when signed in; calls back false otherwise.</summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = user.authenticated;
            if (ok) Scores.Add(new ReportedScore(score, board));
            Log("ReportScore " + score + " to " + board + (ok ? "" : ": not signed in"));
            callback(ok);
        }

        /// <summary>Counts a show when signed in; otherwise nothing is shown.</summary>
        public void ShowLeaderboardUI()
        {
            if (user.authenticated) LeaderboardShows++;
            Log("ShowLeaderboardUI" + (user.authenticated ? "" : ": not signed in"));
        }

        /// <summary>Counts a show when signed in; otherwise nothing is shown.</summary>
        public void ShowAchievementsUI()
        {
            if (user.authenticated) AchievementShows++;
            Log("ShowAchievementsUI" + (user.authenticated ? "" : ": not signed in"));
        }

        /// <summary>Writes the bytes to the saved-games slot (replacing what it held), then calls back the status.</summary>
        public void SaveGame(byte[] data, Action<SavedGameStatus> callback)
        {
            var status = CanUseSavedGames();
            if (status == SavedGameStatus.Success)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(SlotPath));
                File.WriteAllBytes(SlotPath, data);
            }
            Log("SaveGame " + data.Length + " bytes: " + status);
            callback(status);
        }

        /// <summary>Reads the saved-games slot back and calls back the status and the bytes (null unless Success; NothingSaved when empty).</summary>
        public void LoadGame(Action<SavedGameStatus, byte[]> callback)
        {
            var status = CanUseSavedGames();
            byte[] data = null;
            if (status == SavedGameStatus.Success)
            {
                if (File.Exists(SlotPath)) data = File.ReadAllBytes(SlotPath);
                else status = SavedGameStatus.NothingSaved;
            }
            Log("LoadGame: " + status);
            callback(status, data);
        }

        SavedGameStatus CanUseSavedGames()
        {
            if (!Configuration.SavedGamesEnabled) return SavedGameStatus.NotEnabled;
            if (!user.authenticated) return SavedGameStatus.NotAuthenticated;
            return SavedGameStatus.Success;
        }

        static void Log(string message)
        {
            if (DebugLogEnabled) Debug.Log("[Play Games] " + message);
        }

        internal static void ResetState()
        {
            instance = null;
            savedGamesFolder = null;
            DebugLogEnabled = false;
        }
    }
}
