// Stand-in for PlayFab's PlayFabAuthenticationAPI (PlayFab SDK): hands out the title's entity token (the title calls as itself); the answer comes on a later frame.
using System;
using System.Collections.Generic;
using PlayFab.AuthenticationModels;

namespace PlayFab
{
    public static class PlayFabAuthenticationAPI
    {
        public static void GetEntityToken(GetEntityTokenRequest request, Action<GetEntityTokenResponse> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Backend.Answer("/Authentication/GetEntityToken", PlayFabSettings.TitleId, () => new GetEntityTokenResponse
            {
                Entity = new EntityKey { Id = Backend.Title.TitleId, Type = "title" },
                EntityToken = Backend.EntityToken("title", Backend.Title.TitleId)
            }, resultCallback, errorCallback);
        }
    }
}
