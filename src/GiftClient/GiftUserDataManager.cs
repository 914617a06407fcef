/*
 * Describes a GET to /tbc/user/user_data/{user id} whose reply holds only the is_Purchase_NoAds
 * flag.
 */
using UnityEngine;
using GiftClient.Utils;
using GiftUnityNetwork;

namespace GiftClient
{
    public class GetUserDataAPIOperation : GiftAPIOperation
    {
        public GetUserDataAPIOperation():base()
        {
            method = "GET";

            string userId = Singleton<GiftUserInfoCache>.Instance.CurrentUser.user_id;

            if (userId == null)
            {
                userId = "no_user_id";
            }

            route = "/tbc/user/user_data/" + userId;
        }
    }

    public class GetUserDataAPIInput : GiftAPIInput
    {
        public GetUserDataAPIInput()
        {           
        }
    }

    public class GetUserDataAPIOutput
    {
        /// <summary>
        /// The JSON key must match this mixed-case name exactly, and if the reply lacks it, the
        /// flag stays false.
        /// </summary>
        public bool is_Purchase_NoAds;

    }
}
