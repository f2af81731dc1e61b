// Stand-in for EasyMobile's game services: sign-in, leaderboard scores, achievements and saved games,
// all kept here in memory; the boards print what was reported.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EasyMobile
{
    public static class GameServices
    {
        static bool signedIn;
        static readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        static readonly Dictionary<string, double> achievements = new Dictionary<string, double>();

        /// <summary>Saved games by name.</summary>
        public static readonly Dictionary<string, string> SavedGames = new Dictionary<string, string>();

        public static event Action UserLoginSucceeded, UserLoginFailed;

        static GameServices()
        {
            Engine.Cleared += () =>
            {
                signedIn = false;
                scores.Clear();
                achievements.Clear();
                SavedGames.Clear();
                UserLoginSucceeded = null;
                UserLoginFailed = null;
            };
        }

        /// <summary>
        /// Signs in at once and always succeeds. EasyMobile's Init starts platform authentication,
        /// which finishes later or fails with UserLoginFailed.
        /// </summary>
        public static void Init()
        {
            signedIn = true;
            Debug.Log("game services: signed in");
            UserLoginSucceeded?.Invoke();
        }

        public static bool IsInitialized() { return signedIn; }

        public static void ReportScore(long score, string leaderboardName) { scores[leaderboardName] = score; }

        public static void ReportAchievementProgress(string achievementName, double progress) { achievements[achievementName] = progress; }

        /// <summary>
        /// This stub only logs the reported scores; EasyMobile opens the platform's leaderboard
        /// screen.
        /// </summary>
        public static void ShowLeaderboardUI()
        {
            Debug.Log("leaderboards:" + (scores.Count == 0 ? " none" : ""));
            foreach (var score in scores) Debug.Log("  " + score.Key + ": " + score.Value);
        }

        public static void ShowAchievementsUI()
        {
            Debug.Log("achievements:" + (achievements.Count == 0 ? " none" : ""));
            foreach (var achievement in achievements) Debug.Log("  " + achievement.Key + ": " + achievement.Value + "%");
        }

        public static void WriteSavedGame(string name, string data)
        {
            SavedGames[name] = data;
            Debug.Log("game services: saved game '" + name + "' uploaded (" + data.Length + " characters)");
        }
    }
}
