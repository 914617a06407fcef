/*
 * Keeps the one current GiftRemoteConfig for the client and swaps it when the native side sends
 * JSON under the set_config message. RegisterAsAnObserverToReceiveNativeConfig must run first for
 * those messages to reach setConfig, which parses the JSON and passes it to ReloadConfig. The new
 * config is stored before observers run, so they read it through RemoteConfig.
 */
using UnityEngine;
using LitJson;
using GiftClient.Utils;
using System;

namespace GiftClient
{
    public class GiftConfigCache : Singleton<GiftConfigCache>
    {
        const string GiftMessageSetConfig = "set_config";

        private Action configReLoadedObservers;

        private GiftRemoteConfig config ;

        public GiftConfigCache()
        {
            this.config = new GiftRemoteConfig();
        }

        public GiftRemoteConfig RemoteConfig
        {
            get
            {
                return this.config;
            }
        }

        public void RegisterAsAnObserverToReceiveNativeConfig()
        {
            MessageConnectUnityClient.Instance.AddMessageReceiver(GiftMessageSetConfig, setConfig);
        }

        public void ReloadConfig(GiftRemoteConfig theConfig)
        {
            // A null config is ignored: the old config stays and observers are not called.
            if (theConfig != null)
            {
                this.config = theConfig;

                Debug.Log("did reload config");

                if (configReLoadedObservers != null)
                {
                    configReLoadedObservers();
                }
            }
        }

        public void AddConfigReLoadedObserver(Action observer)
        {
            this.configReLoadedObservers += observer;
        }

        public void RemoveConfigReLoadedObserver(Action observer)
        {
            this.configReLoadedObservers -= observer;
        }

        private string setConfig(string configJson)
        {
            Debug.Log("Did Set Config " + configJson);
            ReloadConfig(JsonMapper.ToObject<GiftRemoteConfig>(configJson));

            return "complete";
        }
    }
}
