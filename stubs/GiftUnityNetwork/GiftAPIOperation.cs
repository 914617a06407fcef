// Stand-in for the network SDK's API operation (GiftUnityNetwork.GiftAPIOperation): one request to
// the game's server, named by the method and route that the game's operation classes set in their
// constructors. Send hands it to the in-process stand-in of the server (GiftServer.GameServer):
// there is no address and no socket. The answer comes back on the main thread in the next frame,
// as it would over a network on a device.
using System;
using GiftServer;
using UnityEngine;

namespace GiftUnityNetwork
{
    public class GiftAPIOperation
    {
        /// <summary>The HTTP method: "GET" or "POST".</summary>
        public string method;

        /// <summary>The path on the server, such as "/tbc/sync_time/no_user_id".</summary>
        public string route;

        public GiftAPIOperation()
        {
        }

        /// <summary>
        /// Sends the request with body, the input as JSON text (a GET sends no body). The server
        /// handles it at once; in the next frame onAnswer gets the JSON text of its answer, or
        /// onError gets the error when the server refused the request or knows no such route.
        /// </summary>
        public void Send(string body, Action<string> onAnswer, Action<NetworkError> onError)
        {
            GameServer.Answer answer = GameServer.Handle(method, route, body);
            Debug.Log("GiftUnityNetwork: " + method + " " + route + " -> " + answer.Status);
            LaterFrame.Post(() =>
            {
                if (answer.Status == 200)
                {
                    if (onAnswer != null)
                    {
                        onAnswer(answer.Body);
                    }
                }
                else if (onError != null)
                {
                    onError(new NetworkError(answer.Status, answer.Body));
                }
            });
        }
    }
}
