/*
 * Describes a POST to /user/{user id} that sends an action string with the cached current user,
 * and a reply that carries a user.
 */
using UnityEngine;
using GiftClient.Utils;
using GiftUnityNetwork;

namespace GiftClient
{
    public class UpdateCurrentUserAPIOperation : GiftAPIOperation
    {
        public UpdateCurrentUserAPIOperation():base()
        {
            method = "POST";

            string userId = Singleton<GiftUserInfoCache>.Instance.CurrentUser.user_id;

            if (userId == null)
            {
                userId = "no_user_id";
            }

            route = "/user/" + userId;
        }
    }

    public class UpdateCurrentUserAPIInput : GiftAPIInput
    {
        public string action;
        public GiftUser user;
   
        public UpdateCurrentUserAPIInput()
        {

            // Filled from the user cache at construction; action is left for the caller to set
            // before sending.
            user = Singleton<GiftUserInfoCache>.Instance.CurrentUser;

        }
    }

    public class UpdateCurrentUserAPIOutput : GiftAPIOutput
    {
        public GiftUser user;
    }
}
