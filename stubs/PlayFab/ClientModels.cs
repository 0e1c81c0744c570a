// Stand-in for PlayFab's client requests, results and models (PlayFab SDK, PlayFab.ClientModels): the members the game reads or sets.
using System.Collections.Generic;
using PlayFab.SharedModels;

namespace PlayFab.ClientModels
{
    public class EntityKey
    {
        public string Id;
        public string Type;
    }

    public class EntityTokenResponse
    {
        public EntityKey Entity;
        public string EntityToken;
    }

    public class LoginWithCustomIDRequest : PlayFabRequestCommon
    {
        public string CustomId;
        public string TitleId;
        public bool? CreateAccount;
    }

    public class LoginWithPlayFabRequest : PlayFabRequestCommon
    {
        public string Username;
        public string Password;
        public string TitleId;
    }

    public class LoginResult
    {
        public string PlayFabId;
        public string SessionTicket;
        public EntityTokenResponse EntityToken;
        public PlayFabAuthenticationContext AuthenticationContext;
    }

    public class RegisterPlayFabUserRequest : PlayFabRequestCommon
    {
        public string Username;
        public string Password;
        public string Email;
        public string TitleId;
        public string DisplayName;
    }

    public class RegisterPlayFabUserResult
    {
        public PlayFabAuthenticationContext AuthenticationContext;
    }

    public class AddOrUpdateContactEmailRequest : PlayFabRequestCommon
    {
        public string EmailAddress;
    }

    public class AddOrUpdateContactEmailResult
    {
    }

    public class SendAccountRecoveryEmailRequest : PlayFabRequestCommon
    {
        public string Email;
        public string TitleId;
    }

    public class SendAccountRecoveryEmailResult
    {
    }

    public class GetAccountInfoRequest : PlayFabRequestCommon
    {
    }

    public class GetAccountInfoResult
    {
        public UserAccountInfo AccountInfo;
    }

    public class UserAccountInfo
    {
        public UserTitleInfo TitleInfo;
    }

    public class UserTitleInfo
    {
        public string DisplayName;
    }

    public class GetTitleDataRequest : PlayFabRequestCommon
    {
    }

    public class GetTitleDataResult
    {
        public Dictionary<string, string> Data;
    }

    public class CatalogItem
    {
        public string ItemId;
        public string ItemClass;
        public string DisplayName;
        public string Description;
        public string ItemImageUrl;
        public Dictionary<string, uint> VirtualCurrencyPrices;
    }

    public class GetCatalogItemsRequest : PlayFabRequestCommon
    {
        public string CatalogVersion;
    }

    public class GetCatalogItemsResult
    {
        public List<CatalogItem> Catalog;
    }

    public class ItemInstance
    {
        public string ItemId;
        public string ItemClass;
    }

    public class GetUserInventoryRequest : PlayFabRequestCommon
    {
    }

    public class GetUserInventoryResult
    {
        public List<ItemInstance> Inventory;
        public Dictionary<string, int> VirtualCurrency;
    }

    public class PurchaseItemRequest : PlayFabRequestCommon
    {
        public string ItemId;
        public int Price;
        public string VirtualCurrency;
    }

    public class PurchaseItemResult
    {
    }

    public class GetPaymentTokenRequest : PlayFabRequestCommon
    {
        public string TokenProvider;
    }

    public class GetPaymentTokenResult
    {
        public string OrderId;
        public string ProviderToken;
    }

    public class PlayerLeaderboardEntry
    {
        public string DisplayName;
        public int Position;
        public int StatValue;
    }

    public class GetLeaderboardRequest : PlayFabRequestCommon
    {
        public string StatisticName;
        public int StartPosition;
        public int? MaxResultsCount;
    }

    public class GetLeaderboardResult
    {
        public List<PlayerLeaderboardEntry> Leaderboard;
    }

    public class GetLeaderboardAroundPlayerRequest : PlayFabRequestCommon
    {
        public string StatisticName;
        public int? MaxResultsCount;
    }

    public class GetLeaderboardAroundPlayerResult
    {
        public List<PlayerLeaderboardEntry> Leaderboard;
    }

    public class UserDataRecord
    {
        public string Value;
    }

    public class GetUserDataRequest : PlayFabRequestCommon
    {
    }

    public class GetUserDataResult
    {
        public Dictionary<string, UserDataRecord> Data;
    }

    public class UpdateUserDataRequest : PlayFabRequestCommon
    {
        public Dictionary<string, string> Data;
    }

    public class UpdateUserDataResult
    {
    }
}
