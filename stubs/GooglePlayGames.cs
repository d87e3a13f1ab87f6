// Stand-in for Google Play Games (sign-in, achievements, leaderboard and saved games), written from
// what src/ calls. No Google service is reached: sign-in succeeds (a test may make it fail), reports
// are kept per id for the session, and saved-game slots are files in the host's data folder, so they
// outlive the run and a new phone (fresh PlayerPrefs) can read them. Answers come in a later frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.StandIn;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform instance;
        static PlayGamesClientConfiguration configuration = new PlayGamesClientConfiguration();

        /// <summary>Stand-in only, not the service's API: a test may make sign-in fail.</summary>
        public static bool SignInFails { get; set; }
        public static bool DebugLogEnabled { get; set; }

        readonly LocalUser user = new LocalUser();
        readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
        readonly Dictionary<string, long> scores = new Dictionary<string, long>();

        public ILocalUser localUser => user;
        public ISavedGameClient SavedGame { get; } = new SavedGameClient();

        public static void InitializeInstance(PlayGamesClientConfiguration config) => configuration = config;

        /// <summary>Makes Play Games the active social platform.</summary>
        public static PlayGamesPlatform Activate()
        {
            instance ??= new PlayGamesPlatform();
            Social.Active = instance;
            return instance;
        }

        internal static void EndSession()
        {
            instance = null;
            configuration = new PlayGamesClientConfiguration();
            SignInFails = false;
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (user.authenticated) achievements[achievementID] = progress;
            Host.Print($"play games: achievement {achievementID} {(user.authenticated ? "reported " + progress : "not reported, signed out")}");
            Host.Post(() => callback(user.authenticated));
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (user.authenticated) scores[board] = score;
            Host.Print($"play games: score {score} on {board} {(user.authenticated ? "posted" : "not posted, signed out")}");
            Host.Post(() => callback(user.authenticated));
        }

        public void ShowAchievementsUI() =>
            Host.Print("play games: achievements shown: " + string.Join(", ", achievements.Select(a => a.Key + " " + a.Value)));

        public void ShowLeaderboardUI() =>
            Host.Print("play games: leaderboard shown: " + string.Join(", ", scores.Select(s => s.Key + " " + s.Value)));

        class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback) => Host.Post(() =>
            {
                authenticated = !SignInFails;
                Host.Print(authenticated ? "play games: signed in" : "play games: sign-in failed");
                callback(authenticated);
            });
        }

        class Metadata : ISavedGameMetadata
        {
            public string Filename { get; set; }
        }

        class SavedGameClient : ISavedGameClient
        {
            static string Slot(string filename) => Path.Combine(Host.DataFolder, "savedgames", filename);

            static SavedGameRequestStatus Status() =>
                !configuration.savedGames ? SavedGameRequestStatus.InternalError
                : instance == null || !instance.user.authenticated ? SavedGameRequestStatus.AuthenticationError
                : SavedGameRequestStatus.Success;

            public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
                Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
            {
                var status = Status();
                Host.Post(() => callback(status, new Metadata { Filename = filename }));
            }

            public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
                Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback)
            {
                var status = Status();
                if (status == SavedGameRequestStatus.Success)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(Slot(metadata.Filename)));
                    File.WriteAllBytes(Slot(metadata.Filename), updatedBinaryData);
                    Host.Print($"play games: saved game {metadata.Filename} written ({updatedBinaryData.Length} bytes)");
                }
                Host.Post(() => completedCallback(status, metadata));
            }

            /// <summary>No bytes for a slot never committed; null when the read fails.</summary>
            public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
            {
                var status = Status();
                byte[] bytes = status != SavedGameRequestStatus.Success ? null
                    : File.Exists(Slot(metadata.Filename)) ? File.ReadAllBytes(Slot(metadata.Filename)) : new byte[0];
                Host.Print($"play games: saved game {metadata.Filename} read ({(bytes == null ? "failed" : bytes.Length + " bytes")})");
                Host.Post(() => completedCallback(status, bytes));
            }
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        internal bool savedGames;

        public class Builder
        {
            bool savedGames;

            public Builder EnableSavedGames()
            {
                savedGames = true;
                return this;
            }

            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration { savedGames = savedGames };
        }
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SavedGameRequestStatus { Success = 1, InternalError = -2, AuthenticationError = -3 }
    public enum DataSource { ReadCacheOrNetwork = 1 }
    public enum ConflictResolutionStrategy { UseLongestPlaytime = 1 }

    public interface ISavedGameMetadata
    {
        string Filename { get; }
    }

    public class SavedGameMetadataUpdate
    {
        public class Builder
        {
            public SavedGameMetadataUpdate Build() => new SavedGameMetadataUpdate();
        }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);
        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
    }
}
