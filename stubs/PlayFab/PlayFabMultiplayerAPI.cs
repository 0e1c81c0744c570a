// Stand-in for PlayFab's PlayFabMultiplayerAPI (PlayFab SDK): the title file's server builds, and shutting a game server down (it leaves the backend's list); answers come on a later frame.
using System;
using System.Collections.Generic;
using PlayFab.MultiplayerModels;

namespace PlayFab
{
    public static class PlayFabMultiplayerAPI
    {
        public static void ListBuildSummaries(ListBuildSummariesRequest request, Action<ListBuildSummariesResponse> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabAuthenticationContext context = request.AuthenticationContext ?? PlayFabClientAPI.Context;
            Backend.Answer("/MultiplayerServer/ListBuildSummaries", PlayFabSettings.TitleId, () =>
            {
                Backend.CheckEntity(context);
                List<BuildSummary> builds = new List<BuildSummary>();
                foreach (BuildEntry build in Backend.Title.Builds)
                {
                    builds.Add(new BuildSummary { BuildId = build.BuildId, BuildName = build.BuildName });
                }
                return new ListBuildSummariesResponse { BuildSummaries = builds };
            }, resultCallback, errorCallback);
        }

        public static void ShutdownMultiplayerServer(ShutdownMultiplayerServerRequest request, Action<EmptyResponse> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabAuthenticationContext context = request.AuthenticationContext ?? PlayFabClientAPI.Context;
            Backend.Answer("/MultiplayerServer/ShutdownMultiplayerServer", PlayFabSettings.TitleId, () =>
            {
                Backend.CheckEntity(context);
                ServerEntry server = Backend.Server(request.BuildId, request.SessionId);
                Backend.Title.Servers.Remove(server);
                UnityEngine.Debug.Log($"PlayFab: game server {server.IPV4Address}:{server.Port} in {server.Region} shut down (session {server.SessionId})");
                return new EmptyResponse();
            }, resultCallback, errorCallback);
        }
    }
}
