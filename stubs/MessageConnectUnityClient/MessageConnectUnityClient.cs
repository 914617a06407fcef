// Stand-in for the native bridge (MessageConnectUnityClient): the channel through which the app's
// native side sends named messages with text to receivers in the game, and gets their replies.
// The only message this native side sends is "set_config", with the remote config of the game's
// server (GiftServer/remote_config.json beside the program), which it holds from the app's start:
// it sends it to each receiver as soon as that registers for it. A fresh scene (a new
// StandIn.Player) drops the receivers.
using System;
using System.Collections.Generic;
using GiftServer;
using UnityEngine;

public class MessageConnectUnityClient
{
    private const string SetConfigMessage = "set_config";

    private static readonly MessageConnectUnityClient s_Instance = new MessageConnectUnityClient();

    private readonly Dictionary<string, Func<string, string>> m_Receivers = new Dictionary<string, Func<string, string>>();

    private MessageConnectUnityClient()
    {
        SceneRuntime.ResetHooks.Add(m_Receivers.Clear);
    }

    public static MessageConnectUnityClient Instance
    {
        get { return s_Instance; }
    }

    /// <summary>
    /// Makes receiver the one that gets the message of that name; what it returns is the reply to
    /// the native side. A receiver of "set_config" gets the remote config at once.
    /// </summary>
    public void AddMessageReceiver(string message, Func<string, string> receiver)
    {
        m_Receivers[message] = receiver;
        if (message == SetConfigMessage)
        {
            Send(SetConfigMessage, GameServer.RemoteConfig());
        }
    }

    /// <summary>Hands the text to the receiver of the message, if there is one, and prints its reply.</summary>
    private void Send(string message, string text)
    {
        Func<string, string> receiver;
        if (text == null || !m_Receivers.TryGetValue(message, out receiver))
        {
            return;
        }
        string reply = receiver(text);
        Debug.Log("MessageConnectUnityClient: " + message + " replied " + reply);
    }
}
