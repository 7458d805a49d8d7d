// Stand-in for the social SDK, not the SDK: no social network is reached; it signs in the one account held here.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public enum HttpMethod { GET }

    public interface ILoginResult
    {
        string Error { get; }
    }

    public interface IGraphResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        Texture2D Texture { get; }
    }

    public static class FB
    {
        private class Result : ILoginResult, IGraphResult
        {
            public string Error { get; set; }
            public IDictionary<string, object> ResultDictionary { get; set; }
            public Texture2D Texture { get; set; }
        }

        public static bool IsInitialized, IsLoggedIn;
        // the account a login signs in; none, as after a cancelled login
        public static Dictionary<string, object> Account;

        // friends as "id:name"
        public static void SetAccount(string id, string firstName, params string[] friends)
        {
            Account = new Dictionary<string, object>
            {
                ["id"] = id, ["first_name"] = firstName, ["last_name"] = "",
                ["friends"] = new Dictionary<string, object>
                {
                    ["data"] = friends.Select(f => f.Split(':', 2))
                        .Select(f => (object)new Dictionary<string, object> { ["id"] = f[0], ["name"] = f[1] }).ToList()
                }
            };
        }

        // completes on the next frame
        public static void Init(Action onInitComplete, Action<bool> onHideUnity) => Engine.Later(() =>
        {
            IsInitialized = true;
            onInitComplete();
        });

        // no app events are sent from here
        public static void ActivateApp() { }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, Action<ILoginResult> callback)
        {
            IsLoggedIn = Account != null;
            callback(new Result());
        }

        public static void API(string query, HttpMethod method, Action<IGraphResult> callback)
        {
            callback(query.Contains("/picture") ? new Result { Texture = new Texture2D(128, 128) } : new Result { ResultDictionary = Account });
        }

        public static void AppRequest(string message, string title = "") => Debug.Log("App request: " + title + ": " + message);
    }
}
