/*
 * Describes a POST to /tbc/user/upload_user_data/{user id} whose body is the data field; the reply
 * type declares no fields.
 */
using UnityEngine;
using GiftClient.Utils;
using GiftUnityNetwork;

namespace GiftClient
{
    public class LoadUserDataAPIOperation : GiftAPIOperation
    {
        public LoadUserDataAPIOperation():base()
        {
            method = "POST";

            // The id is read at construction, so an operation built before a user id exists keeps
            // no_user_id in its route.
            string userId = Singleton<GiftUserInfoCache>.Instance.CurrentUser.user_id;

            if (userId == null)
            {
                userId = "no_user_id";
            }

            route = "/tbc/user/upload_user_data/" + userId;
        }
    }

    public class LoadUserDataAPIInput : GiftAPIInput
    {
        public LoadUserDataConfig data;

       
       
        public LoadUserDataAPIInput()
        {
            
        }
    }

    public class LoadUserDataAPIOutput
    {
        
    }
}
