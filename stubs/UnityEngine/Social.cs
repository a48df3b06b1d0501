// Stand-in for Unity's Social API (UnityEngine.Social and UnityEngine.SocialPlatforms): calls go to the
// active platform, which PlayGamesPlatform.Activate() sets; with none active they do nothing.
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        /// <summary>
        /// Active starts null here, so the calls fall through until a platform is set; Unity
        /// supplies a default platform when none was set.
        /// </summary>
        public static ISocialPlatform Active { get; set; }

        public static ILocalUser localUser { get { return Active?.localUser; } }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (Active != null) Active.ReportProgress(achievementID, progress, callback);
            else callback?.Invoke(false);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (Active != null) Active.ReportScore(score, board, callback);
            else callback?.Invoke(false);
        }

        public static void ShowAchievementsUI() { Active?.ShowAchievementsUI(); }

        public static void ShowLeaderboardUI() { Active?.ShowLeaderboardUI(); }
    }
}
