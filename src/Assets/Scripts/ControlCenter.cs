using System;
using System.Collections;
using System.Collections.Generic;
using PlayFab;
using PlayFab.MultiplayerModels;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts;

public class ControlCenter : MonoBehaviour
{
    public static ControlCenter instance;
    public Canvas CanvaStartupErrors;
    private static string PlayFabId;
    [HideInInspector]
    public List<PlayFab.ClientModels.CatalogItem> CatalogItemsStorage;

    private static string SignUpResult = null;
    private string SignUpLock = string.Empty;

    private static string LoginResult = null;
    private string LoginLock = string.Empty;
    public static bool IsPlayerLoggedIn { get => PlayFabClientAPI.IsClientLoggedIn(); }


    public static bool ControlCenterAwoke = false;

    // *** Multiplayer Server APIs sample is using *** //
    // We need authentication context for all the API calls in this sample.

    private static PlayFabAuthenticationContext CurrentAuthenticationContext;


    private static List<PlayFab.MultiplayerAgent.Model.ConnectedPlayer> _connectedPlayers = new List<PlayFab.MultiplayerAgent.Model.ConnectedPlayer>();

    private static List<string> AllRegionInfo = null;

    public static List<ServerInfo> AvailableServers = new List<ServerInfo>();

    private static List<MultiplayerServerSummary> MultiplayerServerSummaries;

    public class ServerInfo
    {
        public string IP;
        public string region;
        public string buildId;
        public int Port;
        public int Players;
    }



    private PlayFab.ClientModels.EntityKey EntityLoggedInPlayer = null;
    private string SessionLoggedInPlayer = null;

    private static PlayFab.AuthenticationModels.GetEntityTokenResponse TitleEntityToken;

    private static string ServerBuildId = null;
    private static string ServerBuildName = null;

    private static int SummariesReceived = 0;
    private static List<string> SummaryRegions = null;
    private static bool SummaryError = false;     // true when we need to cancel because we received a PlayFab error

    public static bool AvailableServersValid
    {
        get
        {
            if (SummaryRegions == null || SummariesReceived != SummaryRegions.Count)
            {
                return false;
            }

            if (SummaryError)       // we have a PlayFab error, 
            {
                AvailableServers.Clear();       // clear and return valid
                return true;
            }
            foreach (string region in SummaryRegions)
            {
                int entryCount = SummaryEntriesExpected[region];
                if (entryCount < 0 || entryCount != SummaryEntriesReceived[region])
                {
                    return false;
                }
            }
            return true;
        }
    }

    private static Dictionary<string, int> SummaryEntriesExpected;   // number of entries expected per region
    private static Dictionary<string, int> SummaryEntriesReceived;   // number of entries received per region

    private int BeforePurchaseKlinkBlance;
    private static string ProviderToken;
    private static string PlayFabOrderId;

    #region Multiplayer Server APIs

    public void Awake()
    {
        Debug.Log( $"{Time.fixedTime} ControlCenter Awake" );
#if UNITY_ANDROID
        Debug.Log( $"{Time.fixedTime} Selected Android" );
#else
        Debug.Log( $"{Time.fixedTime} Selected IOGAME" );
#endif

        Debug.Log( $"{Time.fixedTime} Selected PLAYFAB_SERVER" );
        Debug.Log( $"{Time.fixedTime} Selected Client" );


        if (!ControlCenterAwoke)
        {
            instance = this;
            Debug.Log($"{Time.fixedTime} Universal Timestamp: {System.DateTime.Now.ToUniversalTime()}  Local: {System.DateTime.Now.ToLocalTime()}  ControlCenter Awake. We better be first if not check Script Execution order!!");

            ControlCenterAwoke = true;
            DontDestroyOnLoad(gameObject);
            AvailableServers = new List<ServerInfo>();
            PlayFabId = string.Empty;


            // set the playfab titleid if controll center is first to awake
            if (string.IsNullOrEmpty(PlayFabSettings.TitleId))
            {
                PlayFabSettings.TitleId = Assets.Scripts.PersistentData.TitleId;
            }
            Debug.Log($"{Time.fixedTime} Title Id {PlayFabSettings.TitleId} StaticSettings {PlayFabSettings.staticSettings.TitleId}");

            GetTitleEntitytoken();

            Debug.Log($"{Time.fixedTime} Startng PlayFab login to get Title Data for GameParameters");

            LoginResult = null;

            // public script is not PlayerLoggedIn. And GetTitleData data can ONLY be called by LOGGED IN player. So login the anonymous
            PlayFabClientAPI.LoginWithCustomID(new LoginWithCustomIDRequest()
            {
                CustomId = "CustomIdUsedBeforePlayerLoginToGetTitleData",
                TitleId = PlayFabSettings.TitleId,
                CreateAccount = true
            },
                result =>
                {
                    {
                        CurrentAuthenticationContext = result.AuthenticationContext;
                        new Assets.Scripts.GameParameters();
                        Debug.Log($"{Time.fixedTime} Logged into PlayFab. authenticationContext {CurrentAuthenticationContext} Getting GameParameters!");
                        // controller is not logged in and can only read their own data so we have to log the controller in. read titledata, then log the controller back out.

                        PlayFabClientAPI.GetTitleData(new GetTitleDataRequest()
                        {
                        }, OnTitleDataSuccess, OnPlayFabFailure);
                    }
                },
                error =>
                {
                    {
                        LoginResult = error.GenerateErrorReport();
                        Debug.LogError($"{Time.fixedTime} Got error getting Logging to get GameParameters {LoginResult} ");
                        DisplayStartupError( LoginResult );     // if title id not there or anything else we land here
                        Logout();
                    }
                });
        }
        else
        {
            Debug.LogWarning(Time.fixedTime + " Control center ignoring additional wake up call");
        }
        Debug.Log($"{Time.fixedTime} Exiting ControlCenter Awake");
    }

    private void OnServerActive()
    {
        Debug.Log($"{Time.fixedTime} Server request Start From Agent Activation");
    }
    private void DisplayStartupError( string error )
    {
        if ( CanvaStartupErrors == null ) {
            Debug.LogError( $"{Time.fixedTime} Unable to find CanvaStartupErrors" );
            return;
        }

        CanvaStartupErrors.gameObject.SetActive( true );

        Text textStartupErrors = GameObject.Find( "TextStartupErrors" )?.GetComponent<Text>();

        if(textStartupErrors != null ) {
            textStartupErrors.text = "Fatal Startup Error On Network:\n\n" + error;
        }
    }

    public void UpdateKlinkBalance()
    {
        if(IsPlayerLoggedIn)
            InventoryHandler.instance.GetInventory();
    }

    public void BuyKlinks()
    {
        // dont bother if logged out
        if (IsPlayerLoggedInIfNotOpenLogin())
        {
            // Get a key to pass to XSOLLA, to prove the user is who they say they are.
            PlayFabClientAPI.GetPaymentToken(new GetPaymentTokenRequest()
            {
                TokenProvider = "xsolla",
            },
            result =>
            {
                ProviderToken = result.ProviderToken;
                PlayFabOrderId = result.OrderId;
                WebUtils.OpenWebPage(PersistentData.XsollaBaseQuery.Replace("[TOKEN]", ProviderToken));
                BeforePurchaseKlinkBlance = PersistentData.Klinks;
                StartCoroutine(CheckOnPurchase());

            },
            error =>
            {
                Debug.LogError($"{Time.fixedTime} GetPaymentToken failed {error.GenerateErrorReport()}");
            });
        }
    }

    // when player exits game it get reporting score. but its posted after leaves so that breaks the leadboard routine
    // even yielding for 5 seconds before the exit menu displays isnt enough time to wait. so we use this check on purchase routine
    private IEnumerator CheckOnPurchase()
    {
        while (true)
        {
            if (UIHandler.InGame || BeforePurchaseKlinkBlance != PersistentData.Klinks)
            {
                BeforePurchaseKlinkBlance = 0;
                Debug.Log($"{Time.fixedTime} CheckOnPurchase co-routine stopping new balance {PersistentData.Klinks}");
                yield break;
            }

            Debug.Log($"{Time.fixedTime} CheckOnPurchase co-routine checking klink balance");

            UpdateKlinkBalance();

            // now yield
            yield return new WaitForSeconds(2.5f);
        }
    }


    private void GetTitleEntitytoken()
    {
        PlayFab.AuthenticationModels.GetEntityTokenRequest request = new PlayFab.AuthenticationModels.GetEntityTokenRequest();
        TitleEntityToken = null;
        PlayFabAuthenticationAPI.GetEntityToken(request, result =>
        {
            TitleEntityToken = result;
            Debug.Log($"{Time.fixedTime} GetEntityToken {TitleEntityToken}");

        }, error =>
        {
            var errorMessage = error.GenerateErrorReport();
            Debug.LogError($"{Time.fixedTime} Got error GetEntityToken {errorMessage} ");
        });
    }

    // Gets the list of all servers with the given buildId from all regions
    // note this only should be called from Contoller as playfab GetMultiplayerServerDetails will disallow anyone not in "Title" full access
    private void GetMultiPlayerServers( PlayFabAuthenticationContext authContext, bool shutDownAllServer, List<string> regions)
    {
        Debug.Log($"{Time.fixedTime} GetMultiPlayerServers()");
        PlayFabApiSettings apiSettings = PlayFabSettings.staticSettings;
        AvailableServers.Clear();
        SummaryRegions = regions;
        SummariesReceived = 0;
        SummaryEntriesExpected = new Dictionary<string, int>();
        SummaryEntriesReceived = new Dictionary<string, int>();
        SummaryError = false;

        foreach (string region in regions)
        {
            Debug.Log($"{Time.fixedTime} GetMultiPlayerServers for buildId: {ServerBuildId} region: {region} ");
            SummaryEntriesExpected.Add(region, -1);
            var summaryRequest = new ListMultiplayerServersRequest
            {
                AuthenticationContext = authContext,
                BuildId = ServerBuildId,
                PageSize = 500,
                Region = region,
            };
            var instanceApi = new PlayFabMultiplayerInstanceAPI(apiSettings, authContext);
            instanceApi.ListMultiplayerServers(summaryRequest, result =>
            {
                SummariesReceived++;
                if (!SummaryError)    // if an error occurred, ignore the result
                {
                    MultiplayerServerSummaries = result.MultiplayerServerSummaries;
                    SummaryEntriesExpected[region] = MultiplayerServerSummaries.Count;
                    SummaryEntriesReceived.Add(region, 0);  // set up zero loaded for this region

                    Debug.Log($"{Time.fixedTime} MultiplayerServerSummaries size {MultiplayerServerSummaries.Count}");

                    foreach (var summary in MultiplayerServerSummaries)
                    {
                        if (shutDownAllServer)
                        {
                            Debug.LogError($"{Time.fixedTime} force shutdown on SessionId: {summary.SessionId} Region: {summary.Region} State: {summary.State} ");
                            ShutDownServer(summary.SessionId, summary.Region);
                        }
                        else
                        {
                            Debug.Log($"{Time.fixedTime} Checking server info for SessionId: {summary.SessionId ?? "null"} Region: {summary.Region} State: {summary.State} ");
                            GetMultiplePlayerServerInfo(summary.SessionId, summary.Region, authContext);
                        }
                    }
                }
            },
            error =>
            {
                var errorMessage = error.GenerateErrorReport();
                Debug.LogWarning($"{Time.fixedTime} ListMultiplayerServers Got error skipping region {region}./n Error {errorMessage} ");
                SummaryEntriesExpected[region] = 0;
                SummaryEntriesReceived.Add(region, 0);  // set up zero loaded for this region
                SummariesReceived++;
            });
        }
    }

    private void GetMultiplePlayerServerInfo(string sessionId, string region, PlayFabAuthenticationContext authContext)
    {
        if (SummaryError)
            return;

        if (string.IsNullOrEmpty(sessionId))
        {
           Debug.Log($"{Time.fixedTime} Skipping server info empty SessionId");
            SummaryEntriesReceived[region]++;   // release it
            return;
        }

        var serverDetailsRequest = new GetMultiplayerServerDetailsRequest
        {
            AuthenticationContext = authContext,
            BuildId = ServerBuildId,
            SessionId = sessionId,
            Region = region
        };
        var instanceApiServerDetails = new PlayFabMultiplayerInstanceAPI(PlayFabSettings.staticSettings, authContext);
        Debug.Log($"{Time.fixedTime} GetMultiplePlayerServerInfo for buildId {ServerBuildId} sessionId {sessionId} ");
        instanceApiServerDetails.GetMultiplayerServerDetails(serverDetailsRequest, result =>
        {
            string ipPort = string.Format("{0}:{1}", result.IPV4Address, result.Ports[0].Num);
            AvailableServers.Add(new ServerInfo { buildId = ServerBuildId, IP = result.IPV4Address, Players = result.ConnectedPlayers.Count, Port = result.Ports[0].Num, region = result.Region});
            SummaryEntriesReceived[result.Region]++;

            Debug.Log($"{Time.fixedTime} GetMultiplePlayerServerInfo server {AvailableServers.Count} of {MultiplayerServerSummaries.Count} has {result.ConnectedPlayers.Count} Players at {ipPort}");
        }, error =>
        {
            var errorMessage = error.GenerateErrorReport();
            Debug.LogError($"{Time.fixedTime} Got error GetMultiplayerServerDetails {errorMessage} ");
            SummaryError = true;        // Bad Request, we get this if there is no session
        });
    }

    public void RemoveAllPlayers()
    {
        Debug.Log($"{Time.fixedTime} RemoveAllPlayers ");
    }

    public void PlayerRemoved(int playerId)
    {
        if ( GameController.instance.InPregame ) {
            if ( playerId >= 0 && playerId < GameController.instance.PlayerPlayfabIDs.Length ) {
                string playfabId = GameController.instance.PlayerPlayfabIDs[playerId] ?? string.Empty;
                Debug.Log( $"{Time.fixedTime} PlayerRemoved: {playfabId}" );
                PlayFab.MultiplayerAgent.Model.ConnectedPlayer player = _connectedPlayers.Find( x => x.PlayerId.Equals( playfabId, StringComparison.OrdinalIgnoreCase ) );
                _connectedPlayers.Remove( player );
                PlayFabMultiplayerAgentAPI.UpdateConnectedPlayers( _connectedPlayers );
            }
            else
                Debug.LogWarning( $"{Time.fixedTime} PlayerRemoved Bad playerId {playerId}" );
        }
    }

    public void PlayerAdded(int playerId)
    {
        if( playerId >= 0 && playerId < GameController.instance.PlayerPlayfabIDs.Length) {
            string playFabId = GameController.instance.PlayerPlayfabIDs[playerId] ?? "Bad PlayFab Id entry";
            Debug.Log($"{Time.fixedTime} PlayerAdded {playFabId}");
            _connectedPlayers.Add(new PlayFab.MultiplayerAgent.Model.ConnectedPlayer(playFabId));
            PlayFabMultiplayerAgentAPI.UpdateConnectedPlayers(_connectedPlayers);
        }
        else
            Debug.LogWarning($"{Time.fixedTime} PlayerAdded Bad playerId {playerId}");
    }

    public void OnShutdown()
    {
        Debug.LogWarning(Time.fixedTime + " Server is shutting down");
        GameController.instance.server?.DisconnectAllClients();

        // We probably don't have any game specific tasks to perform so we'll just exit the process here.
        StartCoroutine(Shutdown());
    }

    private IEnumerator Shutdown()
    {
        yield return new WaitForSeconds( 5.0f );
        Debug.LogError($"{Time.fixedTime} Server now shutting down");
        Application.Quit();
    }

    private void OnMaintenance(DateTime? NextScheduledMaintenanceUtc)
    {
        Debug.LogWarning($"{Time.fixedTime} Playfab says Maintenance scheduled for: {NextScheduledMaintenanceUtc.Value.ToLongDateString()}");
    }

    private void OnAgentError(string error)
    {
        Debug.Log($"{Time.fixedTime} OnAgentError: {error}" );
    }

    PlayFabAuthenticationContext GetTitleAuthContext()
    {
        return new PlayFabAuthenticationContext
        {
            EntityToken = TitleEntityToken.EntityToken,
            EntityId = PlayFabSettings.TitleId,
            EntityType = TitleEntityToken.Entity.Type
        };
    }

    public bool StartGetAllServerInfo(bool shutDownAllServers = false)
    {
        Debug.Log($"{Time.fixedTime} StartGetAllServerInfo");
        // Have to start a whole new process in order to get variable from server context for RequestMultiplayerServer
        AvailableServers.Clear();
        if (ServerBuildId == null || AllRegionInfo == null)
        {
            Debug.LogWarning($"{Time.fixedTime} Bad ServerBuildID {ServerBuildId ?? "null"} or AllRegionInfo");
            return false;
        }
        var serverGetAuthContext = GetTitleAuthContext(); 
        GetMultiPlayerServers( serverGetAuthContext, shutDownAllServers, AllRegionInfo );
        return true;
    }

    private void FindBuildId()
    {
        ServerBuildName = Assets.Scripts.PersistentData.BuildName;
        Debug.Log($"{Time.fixedTime} ControlCenter FindBuildId for {ServerBuildName} ");

        var request = new ListBuildSummariesRequest
        {
            AuthenticationContext = CurrentAuthenticationContext // gets all builds uploaded
        };

        PlayFabMultiplayerAPI.ListBuildSummaries(request, resultCallback =>
        {

            List<BuildSummary> BuildSummaries = resultCallback.BuildSummaries;
            Debug.Log($"{Time.fixedTime} BuildSummaries count {BuildSummaries.Count}");

            ServerBuildId = null;
            for (var i = 0; i < BuildSummaries.Count; i++)
            {
                if ( BuildSummaries[i].BuildName == ServerBuildName )
                {
                    ServerBuildId = BuildSummaries[i].BuildId;
                    Debug.Log($"{Time.fixedTime} Found the build desired: {BuildSummaries[i].BuildName} ServerBuildId: {ServerBuildId} ");
                    break;
                }
            }
            if (string.IsNullOrEmpty(ServerBuildId))
            {
                if (BuildSummaries.Count > 0)
                {
                    ServerBuildId = BuildSummaries[0]?.BuildId;
                    string name = BuildSummaries[0]?.BuildName ?? "Bad Build Name";
                    Debug.LogWarning($"{Time.fixedTime} Could not find build name {Assets.Scripts.PersistentData.BuildName} Selecting build name {name} Id: {ServerBuildId ?? "BAD BUILD ID" } ");
                }
                else{
                    DisplayStartupError("No Playfab builds found!");
                    Debug.LogError($"{Time.fixedTime} No Playfab builds found!");
                }
            }
            GetBuildRegions();
        },
        error =>
        {
            var errorMessage = error.GenerateErrorReport();
            Debug.Log($"{Time.fixedTime} Got error getting BuildSummaries {errorMessage} ");
            DisplayStartupError(errorMessage);
            Logout();   // without this if login is correct and error is invalid password then the session is still logged in!! Probably also shuts off server access if left logged in to playfab
        });
    }

    // get known regions for these servers
    void GetBuildRegions()
    {
        Debug.Log($"{Time.fixedTime} GetBuildRegions() ServerBuildId {ServerBuildId} ");
        AllRegionInfo = new List<string> { "EastUs", "WestUs", "CentralUs" };
        Logout();
    }

    string LockKeyName => "LockKey" + ServerBuildName;

    public void SetLockKey( string value, Action<string> ResultCallBack)
    {
        Debug.Log($"{Time.fixedTime} ControlCenter SetLockKey()");

        PlayFab.ServerModels.SetTitleDataRequest request = new PlayFab.ServerModels.SetTitleDataRequest();
        request.AuthenticationContext = GetTitleAuthContext(); // earlier we made a call to PlayFabAuthenticationAPI.GetEntityToken

        // this title var is has just to keep track of the pid that has the lock
        request.Key = LockKeyName;        // game defined like "LockKeyCtrl"
        request.Value = value;          // we store our pid in title data

        PlayFabServerAPI.SetTitleInternalData(request, result =>          // title data not available on client so need server api calls glory!
        {
            Debug.Log("SetLockKey successful");
            ResultCallBack.Invoke(string.Empty);
        }, error =>
        {
            Debug.LogError("SetLockKey error: " + error.GenerateErrorReport());
            ResultCallBack.Invoke(error.GenerateErrorReport());
        });
    }

    // returns null if no entry
    public void ReadLockKey( Action<string> ResultCallBack)
    {

        Debug.Log($"{Time.fixedTime} ControlCenter ReadLockKey()");
        PlayFab.ServerModels.GetTitleDataRequest request = new PlayFab.ServerModels.GetTitleDataRequest(); // just to keep track of the pid that has the lock
        request.AuthenticationContext = GetTitleAuthContext(); // earlier we made a call to PlayFabAuthenticationAPI.GetEntityToken

        request.Keys = new List<string> { LockKeyName };    // get lock key for this game version
        PlayFabServerAPI.GetTitleInternalData(request, result =>          // title data not available on client so need server api calls glory!
        {
            if (result.Data.ContainsKey(LockKeyName))
            {
                Debug.Log($"{Time.fixedTime} ReadLockKey successful for {LockKeyName} value {result.Data[LockKeyName]}");
                ResultCallBack.Invoke(result.Data[LockKeyName]);
            }
            else
            {
                Debug.Log($"{Time.fixedTime} ReadLockKey returns no key for {LockKeyName}");
                ResultCallBack.Invoke(null);
            }
        }, error =>
        {
            Debug.LogError($"{Time.fixedTime} ReadLockKey Got error {error.GenerateErrorReport()}");
            Assets.Scripts.PersistentData.ErrorMessageForMenu = error.GenerateErrorReport();
            UIHandler.ReturnToMenu();

        });
    }

    // no idea how to hook in the return values of a lambda function so I am exiting and placing the results in uihandler
    public void StartServerGetIP( string sessionId, Action<string> ResultCallBack)
    {
        Debug.Log($"{Time.fixedTime} ControlCenter StartServerGetIP()");
        var regions = new List<string> { "EastUs", "WestUs" };
        var apiSettings = PlayFabSettings.staticSettings;
        var authContext = GetTitleAuthContext(); // earlier we made a call to PlayFabAuthenticationAPI.GetEntityToken
        var instanceApi = new PlayFabMultiplayerInstanceAPI(apiSettings, authContext);
        Debug.Log($"{Time.fixedTime} Starting a Server for buildId {ServerBuildId} sessionId {sessionId}");
        var serverRequest = new RequestMultiplayerServerRequest
        {
            AuthenticationContext = authContext,
            BuildId = ServerBuildId,
            PreferredRegions = regions,
            SessionCookie = "", //This is not needed anymore
            SessionId = sessionId
        };
        instanceApi.RequestMultiplayerServer(serverRequest, result =>
        {
            string ipPort = string.Format("{0}:{1}", result.IPV4Address, result.Ports[0].Num);

            Debug.Log($"{Time.fixedTime} Allocated server {ipPort}");
            UIHandler.instance.SubmitServerIP(result.IPV4Address);
            UIHandler.instance.SubmitServerPort(result.Ports[0].Num.ToString());
            ResultCallBack.Invoke(string.Empty);
        }, error =>
        {
            var errorMessage = error.GenerateErrorReport();
            Debug.LogError($"{Time.fixedTime} Got error RequestMultiplayerServer {errorMessage} ");
            ResultCallBack.Invoke(errorMessage);
        });
    }
    #endregion

    public void Start()
    {
        Debug.Log(Time.fixedTime + " ControlCenter Startup");

    }

    // we dont want to yield without exiting some scripts may need
    // so yield then start up this co routine
    // just weird unity hack
    private IEnumerator ReadyForPlayers()
    {
        yield return new WaitForSeconds(0.5f);

        Debug.Log($"{Time.fixedTime} ControlCenter ReadyForPlayers");
        PlayFabMultiplayerAgentAPI.ReadyForPlayers();
    }

    public void SayReadyForPlayers()
    {
        Debug.Log($"{Time.fixedTime} ControlCenter SayReadyForPlayers");
        StartCoroutine(ReadyForPlayers());
    }

    public void ShutDownServer(string sessionId, string region)
    {
        if (string.IsNullOrEmpty(sessionId))
        {
            return;
        }

        var authContext = GetTitleAuthContext(); // earlier we made a call to PlayFabAuthenticationAPI.GetEntityToken
        var glRequest = new ShutdownMultiplayerServerRequest
        {
            AuthenticationContext = authContext,
            BuildId = ServerBuildId,
            Region = region,
            SessionId = sessionId
        };

        Debug.LogWarning($"{Time.fixedTime} requesting shutdown server BuildId: {ServerBuildId} Region: {region} SessionId: {sessionId} ");


        PlayFabMultiplayerAPI.ShutdownMultiplayerServer(glRequest, result =>
        {
        }, error =>
        {
            Debug.LogError($"Got error ShutDownServer:" );
            Debug.LogError(error.GenerateErrorReport());
        });
    }

    private string SetTitleData( string VariableName )
    {


       Debug.LogWarning($"{Time.fixedTime} Setting default parameters in Playfab {VariableName}");
        string serializedParameters = new Assets.Scripts.GameParameters().Serialize();
        Debug.LogError("Start server first so it can set the default values in Playfab!");
        return serializedParameters;
    }

    private void OnTitleDataSuccess(GetTitleDataResult result)
    {
        Debug.Log($"{Time.fixedTime} Received titleData!");

        try
        {

            Dictionary<string, string> titleData = result.Data;

            string DevName = PersistentData.DevName;
            if (string.IsNullOrEmpty(DevName)) Debug.LogError("No dev selected in build options. Using defaults");
            else
            {
                string VariableName = $"GameParameters{DevName}";
                Debug.Log($"{Time.fixedTime} Using {VariableName} ");

                if (!titleData.TryGetValue(VariableName, out string serializedParameters))
                {
                    serializedParameters = SetTitleData(VariableName);
                }
                Debug.Log($"{Time.fixedTime} Data: {serializedParameters}");
                Assets.Scripts.GameParameters.Deserialize(serializedParameters);
            }    

            int maxFreightersCheck = 0;
            for (int i = 0; i < Assets.Scripts.GameParameters.FreighterCountByZone.Length-1; i++)
                maxFreightersCheck += Assets.Scripts.GameParameters.FreighterCountByZone[i];

            if (maxFreightersCheck != Assets.Scripts.GameParameters.MaxFreighters)
                Debug.LogError($"{Time.fixedTime} Bad GameParameter variables as total freighters in FreighterCountByZone array is {maxFreightersCheck} does not equal MaxFreighters {Assets.Scripts.GameParameters.MaxFreighters}");

        }
        catch (Exception e)
        {
            Debug.LogError($"{Time.fixedTime} OnTitleDataSuccess Exception {e}");
        }

        Debug.Log($" Bullet speed {Assets.Scripts.GameParameters.ShipBulletSpeed}");

        Debug.Log($"{Time.fixedTime} Build Name From Playfab {Assets.Scripts.PersistentData.BuildName} ");

        GameController.GameParametersSetup = true;

        StoreHandler.instance.GetCatalog();


        // Find the playfab buildid of the server build name. Should only work in Debug mode
        Debug.Log($"{Time.fixedTime} Finding the build, context {CurrentAuthenticationContext} ");
        FindBuildId();
    }

    private void OnPlayFabFailure(PlayFabError error)
    {
        Debug.LogError($"{Time.fixedTime}OnPlayFabFailure:\n" + error.GenerateErrorReport());
        DisplayStartupError(error.GenerateErrorReport());

        // only set variables to default if we never received playfab data.
        // if its a key/session timeout or something, roll with what it is now.
        if (!GameController.GameParametersSetup)
        {
            Debug.LogError($"{Time.fixedTime} Cannot retrieve Title Data from PlayFab using Defaults instead! !!! !!!");
            GameController.GameParametersSetup = true;
        }

        Debug.LogError($"{Time.fixedTime} Logging  out " );
        // without this logging back in to an invalid account doesnt allow login again!!!
        // bad password / logged in yields second log in bad password requests -  invalid password first login valid la 2nd.. third success
        Logout();
    }

    // Called when all statistics are in queue to be updated
    public void UpdateLeaderboardData(params string[] statistics)
    {
        Debug.Log($"{Time.fixedTime} ControlCenter UpdateLeaderboardData");
        // to post stats, player must be logged in. we dont keep up with their login status so we may need to log them in quietly.
        if (!IsPlayerLoggedIn)
        {
            LoginResult = null;

            // public script is not PlayerLoggedIn and the local device GUID is looking for a Playfab sign in. So login the anonymous.
            PlayFabClientAPI.LoginWithCustomID(new LoginWithCustomIDRequest()
            {
                CustomId = "CustomIdGuestGetLeaderboardData",
                TitleId = Assets.Scripts.PersistentData.TitleId,
                CreateAccount = true
            },
                result =>
                {
                    {
                        foreach (string statistic in statistics)
                            RequestLeaderboardData(statistic, false);
                    }
                },
                error =>
                {
                    {
                        LoginResult = error.GenerateErrorReport();
                        Debug.Log("Got error getting Logging to get GameParameters ");
                        Debug.Log(LoginResult);
                    }
                });
        }

        // player is logged in so just request the leaderboard
        else
        {
            foreach (string statistic in statistics)
                RequestLeaderboardData(statistic);
        }
    }

    public void IncrementLeaderboardData( string PlayFabId, string statistic, int amount)
    {
        int? originalValue = null;

        PlayFabServerAPI.GetPlayerStatistics(
            new PlayFab.ServerModels.GetPlayerStatisticsRequest
            {
                PlayFabId = PlayFabId,
                StatisticNames = new List<string> { statistic }
            },
            resultCallback =>
            {
                originalValue = resultCallback.Statistics.Count > 0 ? resultCallback.Statistics[0].Value : 0;
                if (originalValue == null)
                {
                    Debug.LogError("Warning: Incremementing statistic failed.");
                    return;
                }

                PlayFabServerAPI.UpdatePlayerStatistics(
                    new PlayFab.ServerModels.UpdatePlayerStatisticsRequest
                    {
                        PlayFabId = PlayFabId,
                        Statistics = new List<PlayFab.ServerModels.StatisticUpdate> { new PlayFab.ServerModels.StatisticUpdate { StatisticName = statistic, Value = (int)(originalValue + amount) } }
                    },
                    result =>
                    {
                    },
                    error =>
                    {
                        Debug.Log(error.GenerateErrorReport());
                    });
            },
            error =>
            {
                Debug.Log(error.GenerateErrorReport());
            });

    }
    
    private void RequestLeaderboardData(string statistic, bool alreadyLoggedIn = true)
    {
        Debug.Log( "Get Leaderboard Data for " + statistic );                                       
        PlayFabClientAPI.GetLeaderboard(
        new PlayFab.ClientModels.GetLeaderboardRequest
        {
            StartPosition = 0,
            StatisticName = statistic,
            MaxResultsCount = 100, // so top 100 on each leaderboard. No real reason to cap other than load time.                                  
        },
        resultCallback =>
        {
            OnGetLeaderboardDataSuccess(resultCallback, statistic);
            if(!alreadyLoggedIn)
                SoftLogout();
        },
        errorCallback =>
        {
            OnGetLeaderboardDataFailure(errorCallback);
            if( !alreadyLoggedIn ) 
                SoftLogout();
        });
    }

                                   
    private void OnGetLeaderboardDataSuccess(PlayFab.ClientModels.GetLeaderboardResult result, string statistic)
    {
        Debug.Log($"{Time.fixedTime} ControlCenter OnGetLeaderboardDataSuccess");
        LeaderboardHandler.leaderboardHandler.UpdateLeaderboardFromResult(result, statistic);
    }

    private void OnGetLeaderboardDataFailure(PlayFabError error)
    {
        Debug.LogError($"{Time.fixedTime} Leaderboard fetching error:\n" + error.GenerateErrorReport());
    }

    public void UpdatePlayerLeaderboardSpot(string statistic)
    {
        if (IsPlayerLoggedIn)
        {
            Debug.Log("Get Leaderboard Data of player for " + statistic);
            PlayFabClientAPI.GetLeaderboardAroundPlayer(
            new PlayFab.ClientModels.GetLeaderboardAroundPlayerRequest
            {
                StatisticName = statistic,
                MaxResultsCount = 1,
            },
            resultCallback =>
            {
                LeaderboardHandler.leaderboardHandler.UpdatePlayerEntryFromResult(resultCallback);
            },
            errorCallback =>
            {
                Debug.LogError(errorCallback.GenerateErrorReport());
            });
        }
    }

    #region User Data

    private void GetPlayerData()
    {
        Debug.Log("GetPlayerData");

        PlayFabClientAPI.GetUserData(new PlayFab.ClientModels.GetUserDataRequest(), OnGetPlayerDataSucess, OnPlayFabFailure);
    }
    
    private void OnGetPlayerDataSucess( PlayFab.ClientModels.GetUserDataResult result )
    {
        Debug.Log($"{Time.fixedTime} ControlCenter OnGetPlayerDataSucess");
        try
        {
            Dictionary<string, UserDataRecord> userData = result.Data;
            
            if (userData == null || !userData.TryGetValue("PlayerData", out UserDataRecord record))
            {
                Debug.LogError( $"{Time.fixedTime} Unable to get PlayerData. Logging player out " );
                Logout();
                return;
            }
            string serializedPlayerData = record.Value;
            Debug.Log($"{Time.fixedTime} Data: {serializedPlayerData}");
            Assets.Scripts.PlayerData.Deserialize(serializedPlayerData);
        }
        catch (Exception e)
        {
            Debug.LogError($"{Time.fixedTime} PlayerData Exception {e}");
        }
    }

    private void SetUserData()
    {
        string serializedData = new Assets.Scripts.PlayerData().Serialize();
        PlayFabClientAPI.UpdateUserData(
            new PlayFab.ClientModels.UpdateUserDataRequest
            {
                Data = new Dictionary<string, string>
                {
                    {"PlayerData", serializedData}
                }
            }, 
            result =>
            {
                Debug.Log($"{Time.fixedTime} Successfully updated user data");
            }, 
            error =>
            {
                Debug.LogError($"{Time.fixedTime} Got error setting user data in Playfab {error.GenerateErrorReport()}");
            });
    }

    #endregion

    #region Login and Signup Functions

    public void SignUpPlayer(string userName, string email, string password)
    {
        Debug.Log($"{Time.fixedTime} ControlCenter SignUpPlayer");
        SignUpResult = null;

        PlayFabClientAPI.RegisterPlayFabUser(new RegisterPlayFabUserRequest
        {
            Username = userName,
            Password = password,
            Email = email,
            TitleId = Assets.Scripts.PersistentData.TitleId,
            DisplayName = userName
        }, result =>
        {
            var authContext = result.AuthenticationContext;
            Debug.Log($"{Time.fixedTime} Successfully Signed up user");

            AccountPage.instance.LoginUsernameField.text = userName;

            AddContactEmail(email, authContext);

        }, error =>
        {

            SignUpResult = error.GenerateErrorReport();
            AccountPage.instance.CurrentError = error.Error;

            Debug.Log($"{Time.fixedTime} Got error SignUpPlayerr {SignUpResult} ");
        });
    }

    private void AddContactEmail(string email, PlayFabAuthenticationContext authContext)
    {
        Debug.Log($"{Time.fixedTime} AddContactEmail");
        var request = new AddOrUpdateContactEmailRequest()
        {
            AuthenticationContext = authContext,
            EmailAddress = email
        };
        PlayFabClientAPI.AddOrUpdateContactEmail(request, result =>
        {
            SignUpResult = string.Empty;
            Debug.Log($"{Time.fixedTime} Successfully added contact email for user");
            NavbarHandler.instance.OpenLoginPage();
        }, error =>
        {

            SignUpResult = error.GenerateErrorReport();
            AccountPage.instance.CurrentError = error.Error;

            Debug.Log($"{Time.fixedTime} Got error AddContactEmail for user {SignUpResult} ");
        });
    }

    public string GetSignUpResult()
    {
        // For thread to communicate back with read/write lock
        string temp = null;
        lock (SignUpLock)
        {
            temp = SignUpResult;
        }
        return temp;
    }

    public void LogInPlayerWithUserName(string username, string password)
    {
        LoginResult = null;
        PersistentData.MyPlayerPlayfabID = string.Empty;

        PlayFabClientAPI.LoginWithPlayFab(new LoginWithPlayFabRequest
        {
            Username = username,
            Password = password
        }, result =>
        {
            EntityLoggedInPlayer = result.EntityToken.Entity;
            SessionLoggedInPlayer = result.SessionTicket;
            CurrentAuthenticationContext = result.AuthenticationContext;        // gets cleared on logout
            PersistentData.MyPlayerPlayfabID = result.PlayFabId;
            LoginResult = string.Empty;
            Debug.Log($"{Time.fixedTime} Successfully Loggedin user LoginWithEmailAddress");
            RequestIsLoggedInPlayerAnAdmin();
            UpdateKlinkBalance();
        }, error =>
        {

            LoginResult = error.GenerateErrorReport();
            Debug.LogWarning($"{Time.fixedTime} Got error loggin in user {LoginResult} ");
        });
    }

    public string GetLoginResult()
    {
        // For thread to communicate back with read/write lock
        string temp = null;
        lock (LoginLock)
        {
            temp = LoginResult;
        }
        return temp;
    }


    public void Logout()
    {
        Debug.Log($"{Time.fixedTime} ControlCenter.Logout()");
        PlayFabClientAPI.ForgetAllCredentials();

        NavbarLoginButton.instance.HandleLogout();
        NavbarHandler.instance.HomePage = NavbarHandler.instance.SignedOutHomePage;

        CurrentAuthenticationContext = null;
        EntityLoggedInPlayer = null;
        PersistentData.Klinks = 0;
        NavbarHandler.instance.OpenHomePage();
    }


    public void SoftLogout()
    {
        Debug.Log($"{Time.fixedTime} ControlCenter SoftLogout");
        PlayFabClientAPI.ForgetAllCredentials();
        NavbarLoginButton.instance.HandleLogout();
    }


    public void RecoverPassword(string email)
    {
        PlayFabClientAPI.SendAccountRecoveryEmail(new SendAccountRecoveryEmailRequest
        {
            Email = email,
            TitleId = PlayFabSettings.TitleId
        }, result =>
        {
            Debug.Log($"{Time.fixedTime} RecoverPassword Email sent");
            PasswordRecovery.instance.EmailSuccess();

        }, error =>
        {
            Debug.LogError($"{Time.fixedTime} Email failed: {error.GenerateErrorReport()}");
            PasswordRecovery.instance.EmailFailure();
        });
    }

    public void NavbarLoginCheck()
    {
        Debug.Log($"{Time.fixedTime} performing login check");

        if (IsPlayerLoggedIn)
        {
            NavbarHandler.instance.HomePage = NavbarHandler.instance.SignedInHomePage;

            PlayFabClientAPI.GetAccountInfo(new GetAccountInfoRequest(), result =>
            {
                var playerName = result.AccountInfo.TitleInfo.DisplayName;
                NavbarLoginButton.instance.HandleLogin(playerName);
            }, error =>
            {
                Debug.LogError($"{Time.fixedTime} GetAccountInfo Error");

            });
        }
        else
        {
            NavbarHandler.instance.HomePage = NavbarHandler.instance.SignedOutHomePage;     // without this page will show free-o-lana instead of start game which is wrong if loged out
            Debug.Log($"{Time.fixedTime} Guest player");
        }
    }

    public void RequestIsLoggedInPlayerAnAdmin()
    {
        if (PersistentData.IsPlayerAdmin)
            return;      // already know is admin there is just one portal for all admins, its fine to not let this check again if logging in/out

        if (IsPlayerLoggedIn)
        {

            // request if player is part of the admin group (hardcoded ID of Developers group)
            var groupId = new PlayFab.GroupsModels.EntityKey()
            {
                Id = "ACD4708CFD8D6A38",
                Type = "group"
            };

            // get LOGGEDIN player ent token and put in request
            var entity = new PlayFab.GroupsModels.EntityKey()
            {
                Id = EntityLoggedInPlayer?.Id,
                Type = EntityLoggedInPlayer?.Type
            };

            PlayFabGroupsAPI.IsMember(new PlayFab.GroupsModels.IsMemberRequest
            {
                Entity = entity,
                Group = groupId
            }, result =>
            {
                Debug.Log($"{Time.fixedTime} Player is  {(result.IsMember ? "" : "NOT")} an Admin!");
                PersistentData.IsPlayerAdmin = result.IsMember;
            }, error =>
            {
                Debug.Log($"{Time.fixedTime} Player is not an admin.\nRequestIsLoggedInPlayerAnAdmin {error.GenerateErrorReport()}");
                // only set to false if we tried then bound and came out false
                // avoid game only flicking to "admin" when you are in main nav
                PersistentData.IsPlayerAdmin = false;
            });

        }
        else{
            Debug.LogError($"{Time.fixedTime} RequestIsLoggedInPlayerAnAdmin Player not logged in");
        }
    }


    #endregion

    public bool IsPlayerLoggedInIfNotOpenLogin()
    {
        if ( IsPlayerLoggedIn )
        {
            return true;
        }
        NavbarHandler.instance.OpenLoginPage();
        return false;
    }
}
