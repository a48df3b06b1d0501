// Stand-in for the Google Play Games plug-in (GooglePlayGames, GooglePlayGames.BasicApi), the sign-in
// service: Authenticate succeeds, SignOut ends the session, and reported achievements and scores are
// kept and printed by the achievements and leaderboard screens. Nothing reaches a server.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public enum DataSource { ReadCacheOrNetwork, ReadNetworkOnly }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        /// <summary>Achievement progress and best score per board, as the service would keep them.</summary>
        public readonly Dictionary<string, double> achievements = new Dictionary<string, double>();
        public readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        private bool signedIn;

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get { return this; } }
        public bool authenticated { get { return signedIn; } }
        public bool IsAuthenticated() { return signedIn; }

        public void Authenticate(Action<bool> callback)
        {
            signedIn = true;
            Engine.Out.WriteLine("Game services: signed in");
            callback?.Invoke(true);
        }

        public void SignOut()
        {
            signedIn = false;
            Engine.Out.WriteLine("Game services: signed out");
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (signedIn) achievements[achievementID] = Math.Max(progress, achievements.TryGetValue(achievementID, out double p) ? p : 0);
            callback?.Invoke(signedIn);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (signedIn) scores[board] = Math.Max(score, scores.TryGetValue(board, out long s) ? s : 0);
            callback?.Invoke(signedIn);
        }

        public void ShowAchievementsUI()
        {
            if (!signedIn) return;
            Engine.Out.WriteLine("Achievements: " + (achievements.Count == 0 ? "none" : string.Join(", ", achievements.OrderBy(a => a.Key).Select(a => a.Key + " " + a.Value + "%"))));
        }

        public void ShowLeaderboardUI()
        {
            if (!signedIn) return;
            Engine.Out.WriteLine("Leaderboards: " + (scores.Count == 0 ? "none" : string.Join(", ", scores.OrderBy(s => s.Key).Select(s => s.Key + " " + s.Value))));
        }

        /// <summary>Forgets the session and what was reported, for a new run.</summary>
        public void Reset()
        {
            signedIn = false;
            achievements.Clear();
            scores.Clear();
            Social.Active = null;
        }
    }
}
