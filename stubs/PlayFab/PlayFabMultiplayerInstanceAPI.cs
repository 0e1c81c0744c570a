// Stand-in for PlayFab's PlayFabMultiplayerInstanceAPI (PlayFab SDK): the title file's game servers per region, their details, and handing out a standing-by server for a new session; answers come on a later frame.
using System;
using System.Collections.Generic;
using PlayFab.MultiplayerModels;

namespace PlayFab
{
    public class PlayFabMultiplayerInstanceAPI
    {
        private readonly PlayFabApiSettings apiSettings;
        private readonly PlayFabAuthenticationContext authenticationContext;

        public PlayFabMultiplayerInstanceAPI(PlayFabApiSettings apiSettings, PlayFabAuthenticationContext authenticationContext)
        {
            this.apiSettings = apiSettings;
            this.authenticationContext = authenticationContext;
        }

        private static List<Port> Ports(ServerEntry server)
        {
            return new List<Port> { new Port { Num = server.Port } };
        }

        public void ListMultiplayerServers(ListMultiplayerServersRequest request, Action<ListMultiplayerServersResponse> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabAuthenticationContext context = request.AuthenticationContext ?? authenticationContext;
            Backend.Answer("/MultiplayerServer/ListMultiplayerServers", apiSettings?.TitleId, () =>
            {
                Backend.CheckEntity(context);
                Backend.CheckBuild(request.BuildId);
                List<MultiplayerServerSummary> summaries = new List<MultiplayerServerSummary>();
                foreach (ServerEntry server in Backend.Title.Servers)
                {
                    if (server.BuildId == request.BuildId && server.Region == request.Region && summaries.Count < (request.PageSize ?? 10))
                    {
                        summaries.Add(new MultiplayerServerSummary
                        {
                            SessionId = server.SessionId,
                            Region = server.Region,
                            State = string.IsNullOrEmpty(server.SessionId) ? "StandingBy" : "Active"
                        });
                    }
                }
                return new ListMultiplayerServersResponse { MultiplayerServerSummaries = summaries };
            }, resultCallback, errorCallback);
        }

        public void GetMultiplayerServerDetails(GetMultiplayerServerDetailsRequest request, Action<GetMultiplayerServerDetailsResponse> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabAuthenticationContext context = request.AuthenticationContext ?? authenticationContext;
            Backend.Answer("/MultiplayerServer/GetMultiplayerServerDetails", apiSettings?.TitleId, () =>
            {
                Backend.CheckEntity(context);
                ServerEntry server = Backend.Server(request.BuildId, request.SessionId);
                return new GetMultiplayerServerDetailsResponse
                {
                    IPV4Address = server.IPV4Address,
                    Ports = Ports(server),
                    ConnectedPlayers = new List<ConnectedPlayer>(),
                    Region = server.Region
                };
            }, resultCallback, errorCallback);
        }

        // The server already holding the session, else the first standing-by server of the build in the preferred regions' order.
        public void RequestMultiplayerServer(RequestMultiplayerServerRequest request, Action<RequestMultiplayerServerResponse> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            PlayFabAuthenticationContext context = request.AuthenticationContext ?? authenticationContext;
            Backend.Answer("/MultiplayerServer/RequestMultiplayerServer", apiSettings?.TitleId, () =>
            {
                Backend.CheckEntity(context);
                Backend.CheckBuild(request.BuildId);
                if (string.IsNullOrEmpty(request.SessionId))
                {
                    throw new BackendError(PlayFabErrorCode.InvalidParams, "Invalid input parameters");
                }
                ServerEntry server = Backend.Title.Servers.Find(s => s.BuildId == request.BuildId && s.SessionId == request.SessionId);
                foreach (string region in request.PreferredRegions ?? new List<string>())
                {
                    server = server ?? Backend.Title.Servers.Find(s => s.BuildId == request.BuildId && s.Region == region && string.IsNullOrEmpty(s.SessionId));
                }
                if (server == null)
                {
                    throw new BackendError(PlayFabErrorCode.NoServerAvailable, "No server available in the preferred regions");
                }
                server.SessionId = request.SessionId;
                return new RequestMultiplayerServerResponse { IPV4Address = server.IPV4Address, Ports = Ports(server) };
            }, resultCallback, errorCallback);
        }
    }
}
