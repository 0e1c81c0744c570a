// Stand-in for PlayFab's PlayFabRequestCommon (PlayFab SDK, PlayFab.SharedModels): what every request carries.
namespace PlayFab.SharedModels
{
    public class PlayFabRequestCommon
    {
        public PlayFabAuthenticationContext AuthenticationContext;
    }
}
