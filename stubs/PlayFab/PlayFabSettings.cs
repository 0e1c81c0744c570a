// Stand-in for PlayFab's PlayFabSettings (PlayFab SDK): the title id the SDK's static APIs call with.
namespace PlayFab
{
    public static class PlayFabSettings
    {
        public static readonly PlayFabApiSettings staticSettings = new PlayFabApiSettings();

        public static string TitleId
        {
            get { return staticSettings.TitleId; }
            set { staticSettings.TitleId = value; }
        }
    }
}
