// Stand-in for the game's server, run in process: it answers the routes that the game's API
// operations reach, computing each answer here. GET /tbc/sync_time/{user} answers the current UTC
// time in milliseconds; POST /tbc/user/upload_user_data/{user} keeps the posted data; any other
// route is refused. It also keeps the server's remote settings,
// remote_config.json beside this file (copied next to the program), which the native bridge
// delivers. A fresh scene (a new StandIn.Player) starts with a fresh server that holds no data.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;

namespace GiftServer
{
    public static class GameServer
    {
        private const string SyncTimeRoute = "/tbc/sync_time/";
        private const string UploadUserDataRoute = "/tbc/user/upload_user_data/";

        /// <summary>The uploaded data of each user id, as JSON text.</summary>
        private static readonly Dictionary<string, string> s_UserData = new Dictionary<string, string>();

        static GameServer()
        {
            SceneRuntime.ResetHooks.Add(s_UserData.Clear);
        }

        /// <summary>What the server answers a request: an HTTP status and a JSON body, or a message for an error.</summary>
        internal sealed class Answer
        {
            internal readonly int Status;
            internal readonly string Body;

            internal Answer(int status, string body)
            {
                Status = status;
                Body = body;
            }
        }

        /// <summary>
        /// The data last uploaded for a user id ("no_user_id" when the game has none), as JSON
        /// text, or null when none was uploaded. For tests to read what the game sent.
        /// </summary>
        public static string UserData(string userId)
        {
            string data;
            return s_UserData.TryGetValue(userId, out data) ? data : null;
        }

        internal static Answer Handle(string method, string route, string body)
        {
            string user;
            if (TryRoute(route, SyncTimeRoute, out user))
            {
                JsonObject time = new JsonObject();
                time["utc_time"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                return new Answer(200, time.ToJsonString());
            }
            if (TryRoute(route, UploadUserDataRoute, out user))
            {
                s_UserData[user] = JsonNode.Parse(body)["data"].ToJsonString();
                return new Answer(200, "{}");
            }
            return new Answer(404, "no route " + route);
        }

        /// <summary>The JSON text of the server's remote settings, or null (logged as an error) when the file is missing.</summary>
        internal static string RemoteConfig()
        {
            string path = Path.Combine(AppContext.BaseDirectory, "GiftServer", "remote_config.json");
            if (!File.Exists(path))
            {
                Debug.LogError("The game server's remote config is missing: " + path);
                return null;
            }
            return File.ReadAllText(path);
        }

        /// <summary>True when the route is the prefix followed by a user id and nothing more.</summary>
        private static bool TryRoute(string route, string prefix, out string user)
        {
            user = null;
            if (route == null || !route.StartsWith(prefix, StringComparison.Ordinal))
            {
                return false;
            }
            string rest = route.Substring(prefix.Length);
            if (rest.Length == 0 || rest.Contains("/"))
            {
                return false;
            }
            user = rest;
            return true;
        }
    }
}
