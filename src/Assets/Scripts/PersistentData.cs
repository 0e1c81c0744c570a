/*
 * Holds process-wide settings and session values as static fields that any code can read or
 * change. They live only in memory, since nothing here loads or saves them.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public static class PersistentData
    {
        public static string ServerIP = string.Empty;
        /// <summary>
        /// Port used with ServerIP until something assigns another.
        /// </summary>
        public static int ServerPort = 8888;
        public static string MyPlayerName = string.Empty;
        public static string MyPlayerPlayfabID = string.Empty;
        public static int PlayerShipSelection = 0;
        public static string PlayerShipKey = string.Empty;
        /// <summary>
        /// Cosmetic selections start at named keys for thrust and ion trail, and at empty strings
        /// for ship and skins.
        /// </summary>
        public static string PlayerThrustKey = "ThrusterPulseBlue";
        public static string PlayerIonTrailKey = "IonColorWhite";
        public static string PlayerSkinKey = string.Empty;
        public static string PlayerDualColorSkinKey = string.Empty;
        public static bool UsingDualColor = false;
        public static int PlayerColorSelection = 0;
        public static int PlayerThrustSelection = 0;
        public static float VolumeLevel = 0.8f; //master volume
        /// <summary>
        /// Both request flags start false, and nothing in this class resets them once set.
        /// </summary>
        public static bool ClientRequestsServerToEndGame = false;
        public static bool ClientRequestsServerToTerminate = false;

        public static string ErrorMessageForMenu = string.Empty;

        public static int AntiAliasing = 0;

        public static int Klinks = 0;

        public static bool DebugInfoDisplayed = false;
        public static GameObject IngameDebugConsole = null;

        public static bool ScrollWheelUnlocked = false;

        public static bool IsPlayerAdmin = false;

        public static string TitleId = "FP51"; // PlayFab title
        /// <summary>
        /// BuildName and DevName copy their values from GameParameters and GameController when this
        /// class is first initialized, so later changes to those members do not reach these fields.
        /// </summary>
        public static string BuildName = GameParameters.PlayFabBuildName; // PlayFab server build the matchmaker uses
        public static string DevName = GameController.Developer; // title data key GameParameters<DevName> holds the game parameters
        public static string XsollaBaseQuery = "https://secure.xsolla.com/paystation2/?access_token=[TOKEN]"; // Xsolla payment page, [TOKEN] is the payment token
    }

}
