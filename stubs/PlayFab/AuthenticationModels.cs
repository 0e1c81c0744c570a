// Stand-in for PlayFab's authentication requests and results (PlayFab SDK, PlayFab.AuthenticationModels): the members the game reads or sets.
using PlayFab.SharedModels;

namespace PlayFab.AuthenticationModels
{
    public class EntityKey
    {
        public string Id;
        public string Type;
    }

    public class GetEntityTokenRequest : PlayFabRequestCommon
    {
    }

    public class GetEntityTokenResponse
    {
        public EntityKey Entity;
        public string EntityToken;
    }
}
