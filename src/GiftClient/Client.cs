using System;
using GiftUnityNetwork;
using LitJson;

namespace GiftClient
{
    /// <summary>
    /// The game's calls to its server. Each builds its API operation (whose route names the
    /// current user), sends the input as JSON through the network SDK, reads the answer into the
    /// output class and calls back on the main thread.
    /// </summary>
    public static class Client
    {
        /// <summary>The server's current UTC time, in milliseconds.</summary>
        public static void SyncTime(Action<SyncTimeAPIOutput> onSuccess, Action<NetworkError> onFail)
        {
            Send(new SyncTimeAPIOperation(), new SyncTimeAPIInput(), onSuccess, onFail);
        }

        /// <summary>
        /// Uploads the user's data to the server, which keeps it. The only caller passes true as the
        /// flag; it changes nothing here.
        /// </summary>
        public static void UploadUserData(LoadUserDataConfig data, Action<LoadUserDataAPIOutput> onSuccess, Action<NetworkError> onFail, bool flag)
        {
            LoadUserDataAPIInput input = new LoadUserDataAPIInput();
            input.data = data;
            Send(new LoadUserDataAPIOperation(), input, onSuccess, onFail);
        }

        /// <summary>
        /// The output classes do not all derive from GiftAPIOutput, so TOut is any class that
        /// LitJson can fill from the answer.
        /// </summary>
        private static void Send<TOut>(GiftAPIOperation operation, GiftAPIInput input, Action<TOut> onSuccess, Action<NetworkError> onFail)
        {
            operation.Send(JsonMapper.ToJson(input), answer =>
            {
                TOut output = JsonMapper.ToObject<TOut>(answer);
                if (onSuccess != null)
                {
                    onSuccess(output);
                }
            }, error =>
            {
                if (onFail != null)
                {
                    onFail(error);
                }
            });
        }
    }
}
