// Stand-in for PlayFab's PlayFabError and PlayFabErrorCode (PlayFab SDK): what a failed call reports.
namespace PlayFab
{
    public enum PlayFabErrorCode
    {
        Success,
        InvalidParams,
        InvalidTitleId,
        NotAuthenticated,
        AccountNotFound,
        InvalidUsernameOrPassword,
        InvalidUsername,
        InvalidEmailAddress,
        InvalidPassword,
        UsernameNotAvailable,
        EmailAddressNotAvailable,
        NameNotAvailable,
        ItemNotFound,
        WrongVirtualCurrency,
        WrongPrice,
        InsufficientFunds,
        GroupNotFound,
        BuildNotFound,
        MultiplayerServerNotFound,
        NoServerAvailable
    }

    public class PlayFabError
    {
        public string ApiEndpoint;
        public PlayFabErrorCode Error;
        public string ErrorMessage;

        public string GenerateErrorReport()
        {
            return ApiEndpoint + ": " + ErrorMessage;
        }
    }
}
