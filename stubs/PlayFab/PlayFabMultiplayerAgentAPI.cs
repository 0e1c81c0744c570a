// Stand-in for PlayFab's PlayFabMultiplayerAgentAPI (PlayFab SDK): the game server build's reports to its agent; no agent runs here, so each report is only written to the log.
using System.Collections.Generic;
using PlayFab.MultiplayerAgent.Model;

namespace PlayFab
{
    public static class PlayFabMultiplayerAgentAPI
    {
        public static void UpdateConnectedPlayers(IList<ConnectedPlayer> currentlyConnectedPlayers)
        {
            UnityEngine.Debug.Log($"PlayFab agent: {currentlyConnectedPlayers.Count} connected players");
        }

        public static void ReadyForPlayers()
        {
            UnityEngine.Debug.Log("PlayFab agent: ready for players");
        }
    }
}
