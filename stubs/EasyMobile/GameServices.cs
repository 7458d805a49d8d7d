// Stand-in for the platform's sign-in and leaderboards, not the service: one board, held here,
// as the game reports to one.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace EasyMobile
{
    public static class GameServices
    {
        private class Player : ILocalUser, IScore
        {
            public string id { get; set; }
            public string userID => id;
            public string userName { get; set; }
            public long value { get; set; }
            public Texture2D image { get; } = new Texture2D(40, 40);
        }

        // a test may turn sign-in off
        public static bool SignInWorks = true;
        // each player's best score, by user id
        public static Dictionary<string, IScore> Board = new Dictionary<string, IScore>();
        public static ILocalUser LocalUser = new Player { id = "local", userName = "Player" };
        private static bool signedIn;

        public static event Action UserLoginSucceeded, UserLoginFailed;

        // signs in on the next frame
        public static void ManagedInit()
        {
            signedIn = false;
            Engine.Later(() =>
            {
                signedIn = SignInWorks;
                Engine.Raise(signedIn ? UserLoginSucceeded : UserLoginFailed);
            });
        }

        public static bool IsInitialized() => signedIn;

        public static void AddScore(string id, string name, long score)
        {
            if (!Board.TryGetValue(id, out var best) || best.value < score) Board[id] = new Player { id = id, userName = name, value = score };
        }

        public static void ReportScore(long score, string leaderboardName, Action<bool> callback = null)
        {
            if (signedIn) AddScore(LocalUser.id, LocalUser.userName, score);
            callback?.Invoke(signedIn);
        }

        public static void LoadScores(string leaderboardName, Action<string, IScore[]> callback) =>
            callback(leaderboardName, Board.Values.OrderByDescending(s => s.value).ToArray());

        public static void LoadUsers(string[] userIds, Action<IUserProfile[]> callback) =>
            callback(userIds.Select(id => (IUserProfile)Board[id]).ToArray());

        public static void ShowLeaderboardUI(string leaderboardName)
        {
            foreach (var score in Board.Values.OrderByDescending(s => s.value)) Debug.Log(((IUserProfile)score).userName + " " + score.value);
        }
    }
}
