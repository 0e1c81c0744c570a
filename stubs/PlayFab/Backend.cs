// Stand-in for the PlayFab service itself: the title's state for this process, seeded from title.json (or the file named by PLAYFAB_TITLE_FILE), and the delivery of every answer on a later engine frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PlayFab
{
    public static class Backend
    {
        private static TitleFile title;
        private static List<Account> accounts;

        // Replaces the backend's state with the file's (null: PLAYFAB_TITLE_FILE, else title.json next to the assembly) and sets the SDK back as a fresh process has it.
        public static void Load(string path = null)
        {
            ReadFile(path);
            PlayFabClientAPI.ForgetAllCredentials();
            PlayFabSettings.TitleId = null;
        }

        private static void ReadFile(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                path = Environment.GetEnvironmentVariable("PLAYFAB_TITLE_FILE");
            }
            if (string.IsNullOrEmpty(path))
            {
                path = Path.Combine(AppContext.BaseDirectory, "title.json");
            }
            title = JsonConvert.DeserializeObject<TitleFile>(File.ReadAllText(path));
            accounts = new List<Account>();
            foreach (Account account in title.Players)
            {
                account.EntityId = account.EntityId ?? NewId();
                accounts.Add(account);
            }
        }

        internal static TitleFile Title
        {
            get
            {
                if (title == null)
                {
                    ReadFile(null);
                }
                return title;
            }
        }

        internal static List<Account> Accounts
        {
            get
            {
                if (title == null)
                {
                    ReadFile(null);
                }
                return accounts;
            }
        }

        // Does the call's work now and hands its result or error to the callbacks at the start of the next frame.
        internal static void Answer<TResult>(string path, string titleId, Func<TResult> work, Action<TResult> resultCallback, Action<PlayFabError> errorCallback)
        {
            TResult result = default(TResult);
            PlayFabError error = null;
            try
            {
                if (string.IsNullOrEmpty(titleId) || titleId != Title.TitleId)
                {
                    throw new BackendError(PlayFabErrorCode.InvalidTitleId, "Invalid title ID");
                }
                result = work();
            }
            catch (BackendError e)
            {
                error = new PlayFabError { ApiEndpoint = path, Error = e.Code, ErrorMessage = e.Message };
            }
            UnityEngine.Host.Post(() =>
            {
                if (error != null)
                {
                    errorCallback?.Invoke(error);
                }
                else
                {
                    resultCallback?.Invoke(result);
                }
            });
        }

        internal static string NewId()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant();
        }

        internal static Account CreateAccount()
        {
            Account account = new Account { PlayFabId = NewId(), EntityId = NewId(), Klinks = Title.StartingKlinks };
            Accounts.Add(account);
            return account;
        }

        internal static PlayFabAuthenticationContext SignIn(Account account)
        {
            return new PlayFabAuthenticationContext
            {
                ClientSessionTicket = SessionTicket(account),
                PlayFabId = account.PlayFabId,
                EntityToken = EntityToken(Account.EntityType, account.EntityId),
                EntityId = account.EntityId,
                EntityType = Account.EntityType
            };
        }

        private static string SessionTicket(Account account)
        {
            return account.PlayFabId + "-" + Title.TitleId;
        }

        internal static string EntityToken(string type, string id)
        {
            return type + ":" + id + ":" + Title.TitleId;
        }

        // The player whose session ticket the context carries.
        internal static Account Player(PlayFabAuthenticationContext context)
        {
            Account account = null;
            if (context != null && context.ClientSessionTicket != null)
            {
                account = Accounts.Find(a => context.ClientSessionTicket == SessionTicket(a));
            }
            if (account == null)
            {
                throw new BackendError(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method");
            }
            return account;
        }

        // Entity APIs need an entity token of this title: the title's own or a player's.
        internal static void CheckEntity(PlayFabAuthenticationContext context)
        {
            string token = context?.EntityToken;
            bool valid = token == EntityToken("title", Title.TitleId)
                || Accounts.Exists(a => token == EntityToken(Account.EntityType, a.EntityId));
            if (!valid)
            {
                throw new BackendError(PlayFabErrorCode.NotAuthenticated, "Entity token missing or not valid");
            }
        }

        internal static Account FindPlayer(string playFabId)
        {
            Account account = Accounts.Find(a => a.PlayFabId == playFabId);
            if (account == null)
            {
                throw new BackendError(PlayFabErrorCode.AccountNotFound, "User not found");
            }
            return account;
        }

        internal static void CheckBuild(string buildId)
        {
            if (!Title.Builds.Exists(b => b.BuildId == buildId))
            {
                throw new BackendError(PlayFabErrorCode.BuildNotFound, "Build not found");
            }
        }

        internal static ServerEntry Server(string buildId, string sessionId)
        {
            ServerEntry server = Title.Servers.Find(s => s.BuildId == buildId && !string.IsNullOrEmpty(sessionId) && s.SessionId == sessionId);
            if (server == null)
            {
                throw new BackendError(PlayFabErrorCode.MultiplayerServerNotFound, "Server not found");
            }
            return server;
        }

        // Players holding the statistic, highest first (ties in the order the accounts were made).
        internal static List<Account> Ranking(string statistic)
        {
            return Accounts.FindAll(a => a.Statistics.ContainsKey(statistic)).OrderByDescending(a => a.Statistics[statistic]).ToList();
        }
    }

    internal class BackendError : Exception
    {
        public PlayFabErrorCode Code;

        public BackendError(PlayFabErrorCode code, string message) : base(message)
        {
            Code = code;
        }
    }

    // The title file's shape; Newtonsoft fills these fields.
#pragma warning disable CS0649
    internal class TitleFile
    {
        public string TitleId;
        public int StartingKlinks;
        public Dictionary<string, JToken> TitleData = new Dictionary<string, JToken>();
        public Dictionary<string, string> TitleInternalData = new Dictionary<string, string>();
        public List<CatalogEntry> Catalog = new List<CatalogEntry>();
        public List<Account> Players = new List<Account>();
        public List<GroupEntry> Groups = new List<GroupEntry>();
        public List<BuildEntry> Builds = new List<BuildEntry>();
        public List<ServerEntry> Servers = new List<ServerEntry>();

        // Title data values are strings; the file may hold a JSON value instead, which is handed out as its compact text.
        public string TitleDataValue(string key)
        {
            JToken token = TitleData[key];
            return token.Type == JTokenType.String ? (string)token : token.ToString(Formatting.None);
        }
    }

    internal class CatalogEntry
    {
        public string ItemId;
        public string ItemClass;
        public string DisplayName;
        public string Description;
        public string ItemImageUrl;
        public Dictionary<string, uint> VirtualCurrencyPrices = new Dictionary<string, uint>();
    }

    internal class Account
    {
        public const string EntityType = "title_player_account";

        public string PlayFabId;
        public string EntityId;
        public string Username;
        public string Email;
        public string Password;
        public string DisplayName;
        public string ContactEmail;
        public string CustomId;
        public int Klinks;
        public List<string> Inventory = new List<string>();
        public Dictionary<string, int> Statistics = new Dictionary<string, int>();
        public Dictionary<string, string> UserData = new Dictionary<string, string>();
    }

    internal class GroupEntry
    {
        public string Id;
        public string Name;
        public List<string> Members = new List<string>();
    }

    internal class BuildEntry
    {
        public string BuildId;
        public string BuildName;
    }

    internal class ServerEntry
    {
        public string BuildId;
        public string Region;
        public string SessionId;
        public string IPV4Address;
        public int Port;
    }
#pragma warning restore CS0649
}
