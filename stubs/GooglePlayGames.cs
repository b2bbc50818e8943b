// Stand-in for the Play Games plug-in (GooglePlayGames): sign-in and leaderboard services are not
// rebuilt. Sign-in succeeds for a local player on the next frame; each board keeps its best score.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static readonly PlayGamesPlatform Instance = new PlayGamesPlatform();
        readonly Dictionary<string, long> best = new Dictionary<string, long>();

        public static void Activate() => Social.Active = Instance;

        public ILocalUser localUser => this;
        // Public so that a test's own call can start a launch signed out.
        public bool authenticated { get; set; }

        public void Authenticate(Action<bool> callback)
        {
            PlayerLoop.nextFrame += () =>
            {
                authenticated = true;
                callback?.Invoke(true);
            };
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            best[board] = Math.Max(score, best.GetValueOrDefault(board));
            callback?.Invoke(true);
        }

        public void LoadAchievements(Action<IAchievement[]> callback) => callback?.Invoke(new IAchievement[0]);

        public void LoadScores(string board, Action<long> callback) => callback?.Invoke(best.GetValueOrDefault(board));

        public void ShowLeaderboardUI(string board) => Console.WriteLine(authenticated ? $"[Play Games] leaderboard {board}: best {best.GetValueOrDefault(board)}" : "[Play Games] not signed in: no leaderboard");
    }
}
