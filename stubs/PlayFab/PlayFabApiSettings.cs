// Stand-in for PlayFab's PlayFabApiSettings (PlayFab SDK): the settings an API instance calls with.
namespace PlayFab
{
    public class PlayFabApiSettings
    {
        public string TitleId;
    }
}
