// Stand-in for Google Play Games (GooglePlayGames, GooglePlayGames.BasicApi): activation does
// nothing more; incremental achievements are kept with Unity's Social stand-in.
using System;
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames
{
    using GooglePlayGames.BasicApi;

    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform instance = new PlayGamesPlatform();

        public static bool DebugLogEnabled { get; set; }

        public static PlayGamesPlatform Instance
        {
            get { return instance; }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
        }

        /// <summary>
        /// Empty here; the real Activate makes PlayGamesPlatform the platform Social uses.
        /// </summary>
        public static void Activate()
        {
        }

        public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
        {
            callback(Social.IncrementSteps(achievementID, steps));
        }
    }
}
