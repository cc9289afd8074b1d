// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms): the local
// user's sign-in succeeds; achievements and the best score per leaderboard are kept in memory and
// the Show...UI calls print them.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    /// <summary>
    /// Only authenticated and this one Authenticate overload are declared; Unity's ILocalUser
    /// extends IUserProfile and also has friends, underage, LoadFriends and an Authenticate taking
    /// Action&lt;bool, string&gt;.
    /// </summary>
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    /// <summary>
    /// Only these calls are present; Unity's Social also offers Active, LoadAchievements,
    /// LoadAchievementDescriptions, LoadScores, LoadUsers, CreateLeaderboard and CreateAchievement.
    /// </summary>
    public static class Social
    {
        private static StandInLocalUser user = new StandInLocalUser();
        private static Dictionary<string, double> achievements = new Dictionary<string, double>();
        private static Dictionary<string, int> achievementSteps = new Dictionary<string, int>();
        private static Dictionary<string, long> scores = new Dictionary<string, long>();

        public static ILocalUser localUser
        {
            get { return user; }
        }

        // Stub-only: what is kept, for tests.
        public static IReadOnlyDictionary<string, double> Achievements
        {
            get { return achievements; }
        }

        public static IReadOnlyDictionary<string, long> Scores
        {
            get { return scores; }
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (!user.authenticated)
            {
                callback(false);
                return;
            }
            double kept;
            if (!achievements.TryGetValue(achievementID, out kept) || progress > kept)
            {
                achievements[achievementID] = progress;
            }
            callback(true);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!user.authenticated)
            {
                callback(false);
                return;
            }
            long kept;
            if (!scores.TryGetValue(board, out kept) || score > kept)
            {
                scores[board] = score;
            }
            callback(true);
        }

        // Used by the Google Play Games stand-in for its incremental achievements.
        internal static bool IncrementSteps(string achievementID, int steps)
        {
            if (!user.authenticated)
            {
                return false;
            }
            int kept;
            achievementSteps.TryGetValue(achievementID, out kept);
            achievementSteps[achievementID] = kept + steps;
            return true;
        }

        public static void ShowAchievementsUI()
        {
            Console.WriteLine("Achievements:");
            foreach (KeyValuePair<string, double> a in achievements)
            {
                Console.WriteLine("  " + a.Key + ": " + a.Value + "%");
            }
            foreach (KeyValuePair<string, int> a in achievementSteps)
            {
                Console.WriteLine("  " + a.Key + ": " + a.Value + " steps");
            }
        }

        public static void ShowLeaderboardUI()
        {
            Console.WriteLine("Leaderboards:");
            foreach (KeyValuePair<string, long> s in scores)
            {
                Console.WriteLine("  " + s.Key + ": " + s.Value);
            }
        }

        private class StandInLocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                callback(true);
            }
        }
    }
}
