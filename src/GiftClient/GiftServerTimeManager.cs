/*
 * Declares the GET request to /tbc/sync_time/{user id} and a reply carrying utc_time; the input
 * sends no fields.
 */
using UnityEngine;
using GiftClient.Utils;
using GiftUnityNetwork;


namespace GiftClient
{
    public class SyncTimeAPIOperation : GiftAPIOperation
    {
        public SyncTimeAPIOperation()
            : base()
        {
            method = "GET";
            string userId = Singleton<GiftUserInfoCache>.Instance.CurrentUser.user_id;

            // With no cached user id the route uses no_user_id, and the id is read once when the
            // operation is built.
            if (userId == null)
            {
                userId = "no_user_id";
            }

            route = "/tbc/sync_time/" + userId;
        }
    }

    public class SyncTimeAPIInput : GiftAPIInput
    {
        public SyncTimeAPIInput()
            : base()
        {

        }
    }

    public class SyncTimeAPIOutput : GiftAPIOutput
    {
        public long utc_time;
    }
}
