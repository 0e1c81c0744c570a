// Stand-in for PlayFab's PlayFabAuthenticationContext (PlayFab SDK): who a call is made as (a player's session ticket and entity token, or the title's entity token).
namespace PlayFab
{
    public class PlayFabAuthenticationContext
    {
        public string ClientSessionTicket;
        public string PlayFabId;
        public string EntityToken;
        public string EntityId;
        public string EntityType;
    }
}
