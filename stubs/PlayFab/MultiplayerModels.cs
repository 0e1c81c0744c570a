// Stand-in for PlayFab's multiplayer server requests, results and models (PlayFab SDK, PlayFab.MultiplayerModels): the members the game reads or sets.
using System.Collections.Generic;
using PlayFab.SharedModels;

namespace PlayFab.MultiplayerModels
{
    public class BuildSummary
    {
        public string BuildId;
        public string BuildName;
    }

    public class ListBuildSummariesRequest : PlayFabRequestCommon
    {
    }

    public class ListBuildSummariesResponse
    {
        public List<BuildSummary> BuildSummaries;
    }

    public class MultiplayerServerSummary
    {
        public string SessionId;
        public string Region;
        public string State;
    }

    public class ListMultiplayerServersRequest : PlayFabRequestCommon
    {
        public string BuildId;
        public int? PageSize;
        public string Region;
    }

    public class ListMultiplayerServersResponse
    {
        public List<MultiplayerServerSummary> MultiplayerServerSummaries;
    }

    public class Port
    {
        public int Num;
    }

    public class ConnectedPlayer
    {
        public string PlayerId;
    }

    public class GetMultiplayerServerDetailsRequest : PlayFabRequestCommon
    {
        public string BuildId;
        public string SessionId;
        public string Region;
    }

    public class GetMultiplayerServerDetailsResponse
    {
        public string IPV4Address;
        public List<Port> Ports;
        public List<ConnectedPlayer> ConnectedPlayers;
        public string Region;
    }

    public class RequestMultiplayerServerRequest : PlayFabRequestCommon
    {
        public string BuildId;
        public List<string> PreferredRegions;
        public string SessionCookie;
        public string SessionId;
    }

    public class RequestMultiplayerServerResponse
    {
        public string IPV4Address;
        public List<Port> Ports;
    }

    public class ShutdownMultiplayerServerRequest : PlayFabRequestCommon
    {
        public string BuildId;
        public string Region;
        public string SessionId;
    }

    public class EmptyResponse
    {
    }
}
