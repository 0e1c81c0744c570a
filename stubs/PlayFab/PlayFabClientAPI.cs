// Stand-in for PlayFab's PlayFabClientAPI (PlayFab SDK): sign-in, accounts, title data, store, billing, leaderboards and user data against the in-process backend; answers come on a later frame.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using PlayFab.ClientModels;

namespace PlayFab
{
    public static class PlayFabClientAPI
    {
        private static PlayFabAuthenticationContext client;

        internal static PlayFabAuthenticationContext Context
        {
            get { return client; }
        }

        public static bool IsClientLoggedIn()
        {
            return client != null && !string.IsNullOrEmpty(client.ClientSessionTicket);
        }

        public static void ForgetAllCredentials()
        {
            client = null;
        }

        private static Account Player(PlayFabAuthenticationContext context)
        {
            return Backend.Player(context ?? client);
        }

        private static void LoginAnswer(string path, string titleId, Func<Account> work, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            Backend.Answer(path, titleId ?? PlayFabSettings.TitleId, () =>
            {
                Account account = work();
                PlayFabAuthenticationContext context = Backend.SignIn(account);
                return new LoginResult
                {
                    PlayFabId = account.PlayFabId,
                    SessionTicket = context.ClientSessionTicket,
                    EntityToken = new EntityTokenResponse
                    {
                        Entity = new EntityKey { Id = context.EntityId, Type = context.EntityType },
                        EntityToken = context.EntityToken
                    },
                    AuthenticationContext = context
                };
            }, result =>
            {
                client = result.AuthenticationContext;
                resultCallback?.Invoke(result);
            }, errorCallback);
        }

        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LoginAnswer("/Client/LoginWithCustomID", request.TitleId, () =>
            {
                if (string.IsNullOrEmpty(request.CustomId))
                {
                    throw new BackendError(PlayFabErrorCode.InvalidParams, "Invalid input parameters");
                }
                Account account = Backend.Accounts.Find(a => a.CustomId == request.CustomId);
                if (account == null)
                {
                    if (request.CreateAccount != true)
                    {
                        throw new BackendError(PlayFabErrorCode.AccountNotFound, "User not found");
                    }
                    account = Backend.CreateAccount();
                    account.CustomId = request.CustomId;
                }
                return account;
            }, resultCallback, errorCallback);
        }

        public static void LoginWithPlayFab(LoginWithPlayFabRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            LoginAnswer("/Client/LoginWithPlayFab", request.TitleId, () =>
            {
                if (string.IsNullOrEmpty(request.Username) || string.IsNullOrEmpty(request.Password))
                {
                    throw new BackendError(PlayFabErrorCode.InvalidParams, "Invalid input parameters");
                }
                Account account = Backend.Accounts.Find(a => string.Equals(a.Username, request.Username, StringComparison.OrdinalIgnoreCase));
                if (account == null)
                {
                    throw new BackendError(PlayFabErrorCode.AccountNotFound, "User not found");
                }
                if (account.Password != request.Password)
                {
                    throw new BackendError(PlayFabErrorCode.InvalidUsernameOrPassword, "Invalid username or password");
                }
                return account;
            }, resultCallback, errorCallback);
        }

        private static bool ValidEmail(string email)
        {
            return email != null && Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
        }

        public static void RegisterPlayFabUser(RegisterPlayFabUserRequest request, Action<RegisterPlayFabUserResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Backend.Answer("/Client/RegisterPlayFabUser", request.TitleId ?? PlayFabSettings.TitleId, () =>
            {
                if (request.Username == null || !Regex.IsMatch(request.Username, @"^[A-Za-z0-9_-]{3,20}$"))
                {
                    throw new BackendError(PlayFabErrorCode.InvalidUsername, "Invalid username: 3 to 20 letters, digits, - or _");
                }
                if (!ValidEmail(request.Email))
                {
                    throw new BackendError(PlayFabErrorCode.InvalidEmailAddress, "Invalid email address");
                }
                if (request.Password == null || request.Password.Length < 6 || request.Password.Length > 100)
                {
                    throw new BackendError(PlayFabErrorCode.InvalidPassword, "Invalid password: 6 to 100 characters");
                }
                if (Backend.Accounts.Exists(a => string.Equals(a.Username, request.Username, StringComparison.OrdinalIgnoreCase)))
                {
                    throw new BackendError(PlayFabErrorCode.UsernameNotAvailable, "Username not available");
                }
                if (Backend.Accounts.Exists(a => string.Equals(a.Email, request.Email, StringComparison.OrdinalIgnoreCase)))
                {
                    throw new BackendError(PlayFabErrorCode.EmailAddressNotAvailable, "Email address not available");
                }
                if (request.DisplayName != null && Backend.Accounts.Exists(a => string.Equals(a.DisplayName, request.DisplayName, StringComparison.OrdinalIgnoreCase)))
                {
                    throw new BackendError(PlayFabErrorCode.NameNotAvailable, "Name not available");
                }
                Account account = Backend.CreateAccount();
                account.Username = request.Username;
                account.Email = request.Email;
                account.Password = request.Password;
                account.DisplayName = request.DisplayName;
                return new RegisterPlayFabUserResult { AuthenticationContext = Backend.SignIn(account) };
            }, resultCallback, errorCallback);
        }

        public static void AddOrUpdateContactEmail(AddOrUpdateContactEmailRequest request, Action<AddOrUpdateContactEmailResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Backend.Answer("/Client/AddOrUpdateContactEmail", PlayFabSettings.TitleId, () =>
            {
                Account account = Player(request.AuthenticationContext);
                if (!ValidEmail(request.EmailAddress))
                {
                    throw new BackendError(PlayFabErrorCode.InvalidEmailAddress, "Invalid email address");
                }
                account.ContactEmail = request.EmailAddress;
                return new AddOrUpdateContactEmailResult();
            }, resultCallback, errorCallback);
        }

        public static void SendAccountRecoveryEmail(SendAccountRecoveryEmailRequest request, Action<SendAccountRecoveryEmailResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Backend.Answer("/Client/SendAccountRecoveryEmail", request.TitleId ?? PlayFabSettings.TitleId, () =>
            {
                Account account = Backend.Accounts.Find(a => a.Email != null && string.Equals(a.Email, request.Email, StringComparison.OrdinalIgnoreCase));
                if (account == null)
                {
                    throw new BackendError(PlayFabErrorCode.AccountNotFound, "User not found");
                }
                UnityEngine.Debug.Log($"PlayFab account recovery e-mail to {account.Email}: reset the password of user {account.Username}");
                return new SendAccountRecoveryEmailResult();
            }, resultCallback, errorCallback);
        }

        public static void GetAccountInfo(GetAccountInfoRequest request, Action<GetAccountInfoResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Backend.Answer("/Client/GetAccountInfo", PlayFabSettings.TitleId, () =>
            {
                Account account = Player(request.AuthenticationContext);
                return new GetAccountInfoResult { AccountInfo = new UserAccountInfo { TitleInfo = new UserTitleInfo { DisplayName = account.DisplayName } } };
            }, resultCallback, errorCallback);
        }

        public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Backend.Answer("/Client/GetTitleData", PlayFabSettings.TitleId, () =>
            {
                Player(request.AuthenticationContext);
                Dictionary<string, string> data = new Dictionary<string, string>();
                foreach (string key in Backend.Title.TitleData.Keys)
                {
                    data[key] = Backend.Title.TitleDataValue(key);
                }
                return new GetTitleDataResult { Data = data };
            }, resultCallback, errorCallback);
        }

        public static void GetCatalogItems(GetCatalogItemsRequest request, Action<GetCatalogItemsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Backend.Answer("/Client/GetCatalogItems", PlayFabSettings.TitleId, () =>
            {
                Player(request.AuthenticationContext);
                List<CatalogItem> catalog = new List<CatalogItem>();
                foreach (CatalogEntry entry in Backend.Title.Catalog)
                {
                    catalog.Add(new CatalogItem
                    {
                        ItemId = entry.ItemId,
                        ItemClass = entry.ItemClass,
                        DisplayName = entry.DisplayName,
                        Description = entry.Description,
                        ItemImageUrl = entry.ItemImageUrl,
                        VirtualCurrencyPrices = new Dictionary<string, uint>(entry.VirtualCurrencyPrices)
                    });
                }
                return new GetCatalogItemsResult { Catalog = catalog };
            }, resultCallback, errorCallback);
        }

        public static void GetUserInventory(GetUserInventoryRequest request, Action<GetUserInventoryResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Backend.Answer("/Client/GetUserInventory", PlayFabSettings.TitleId, () =>
            {
                Account account = Player(request.AuthenticationContext);
                List<ItemInstance> inventory = new List<ItemInstance>();
                foreach (string itemId in account.Inventory)
                {
                    CatalogEntry entry = Backend.Title.Catalog.Find(c => c.ItemId == itemId);
                    inventory.Add(new ItemInstance { ItemId = itemId, ItemClass = entry?.ItemClass });
                }
                return new GetUserInventoryResult
                {
                    Inventory = inventory,
                    VirtualCurrency = new Dictionary<string, int> { { "KL", account.Klinks } }
                };
            }, resultCallback, errorCallback);
        }

        public static void PurchaseItem(PurchaseItemRequest request, Action<PurchaseItemResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Backend.Answer("/Client/PurchaseItem", PlayFabSettings.TitleId, () =>
            {
                Account account = Player(request.AuthenticationContext);
                CatalogEntry entry = Backend.Title.Catalog.Find(c => c.ItemId == request.ItemId);
                if (entry == null)
                {
                    throw new BackendError(PlayFabErrorCode.ItemNotFound, "Item not found");
                }
                if (request.VirtualCurrency != "KL" || !entry.VirtualCurrencyPrices.TryGetValue(request.VirtualCurrency, out uint price))
                {
                    throw new BackendError(PlayFabErrorCode.WrongVirtualCurrency, "This item is not sold for that currency");
                }
                if (price != request.Price)
                {
                    throw new BackendError(PlayFabErrorCode.WrongPrice, "The price does not match the catalog's");
                }
                if (account.Klinks < price)
                {
                    throw new BackendError(PlayFabErrorCode.InsufficientFunds, "Insufficient funds");
                }
                account.Klinks -= (int)price;
                account.Inventory.Add(entry.ItemId);
                return new PurchaseItemResult();
            }, resultCallback, errorCallback);
        }

        // Billing stays unpaid: the token is handed out, nothing ever credits the account for it.
        public static void GetPaymentToken(GetPaymentTokenRequest request, Action<GetPaymentTokenResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Backend.Answer("/Client/GetPaymentToken", PlayFabSettings.TitleId, () =>
            {
                Player(request.AuthenticationContext);
                if (string.IsNullOrEmpty(request.TokenProvider))
                {
                    throw new BackendError(PlayFabErrorCode.InvalidParams, "Invalid input parameters");
                }
                return new GetPaymentTokenResult { OrderId = Backend.NewId(), ProviderToken = Guid.NewGuid().ToString("N") };
            }, resultCallback, errorCallback);
        }

        // The ranking's entries from position `start` on, at most `count` of them.
        private static List<PlayerLeaderboardEntry> Entries(List<Account> ranking, string statistic, int start, int count)
        {
            List<PlayerLeaderboardEntry> leaderboard = new List<PlayerLeaderboardEntry>();
            for (int i = start; i < ranking.Count && leaderboard.Count < count; i++)
            {
                ranking[i].Statistics.TryGetValue(statistic, out int value);
                leaderboard.Add(new PlayerLeaderboardEntry { DisplayName = ranking[i].DisplayName, Position = i, StatValue = value });
            }
            return leaderboard;
        }

        public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Backend.Answer("/Client/GetLeaderboard", PlayFabSettings.TitleId, () =>
            {
                Player(request.AuthenticationContext);
                List<Account> ranking = Backend.Ranking(request.StatisticName);
                int count = request.MaxResultsCount ?? 10;
                return new GetLeaderboardResult { Leaderboard = Entries(ranking, request.StatisticName, Math.Max(0, request.StartPosition), count) };
            }, resultCallback, errorCallback);
        }

        // The player's own spot with the players around it; a player without the statistic stands last with 0.
        public static void GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest request, Action<GetLeaderboardAroundPlayerResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Backend.Answer("/Client/GetLeaderboardAroundPlayer", PlayFabSettings.TitleId, () =>
            {
                Account account = Player(request.AuthenticationContext);
                List<Account> ranking = Backend.Ranking(request.StatisticName);
                if (!ranking.Contains(account))
                {
                    ranking.Add(account);
                }
                int count = request.MaxResultsCount ?? 10;
                int start = Math.Max(0, Math.Min(ranking.IndexOf(account) - (count - 1) / 2, ranking.Count - count));
                return new GetLeaderboardAroundPlayerResult { Leaderboard = Entries(ranking, request.StatisticName, start, count) };
            }, resultCallback, errorCallback);
        }

        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Backend.Answer("/Client/GetUserData", PlayFabSettings.TitleId, () =>
            {
                Account account = Player(request.AuthenticationContext);
                Dictionary<string, UserDataRecord> data = new Dictionary<string, UserDataRecord>();
                foreach (KeyValuePair<string, string> pair in account.UserData)
                {
                    data[pair.Key] = new UserDataRecord { Value = pair.Value };
                }
                return new GetUserDataResult { Data = data };
            }, resultCallback, errorCallback);
        }

        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Backend.Answer("/Client/UpdateUserData", PlayFabSettings.TitleId, () =>
            {
                Account account = Player(request.AuthenticationContext);
                if (request.Data != null)
                {
                    foreach (KeyValuePair<string, string> pair in request.Data)
                    {
                        if (pair.Value == null)
                        {
                            account.UserData.Remove(pair.Key);
                        }
                        else
                        {
                            account.UserData[pair.Key] = pair.Value;
                        }
                    }
                }
                return new UpdateUserDataResult();
            }, resultCallback, errorCallback);
        }
    }
}
