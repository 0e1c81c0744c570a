// Stand-in for PlayFab's ConnectedPlayer of the game server agent (PlayFab SDK, PlayFab.MultiplayerAgent.Model).
namespace PlayFab.MultiplayerAgent.Model
{
    public class ConnectedPlayer
    {
        public string PlayerId;

        public ConnectedPlayer(string playerId)
        {
            PlayerId = playerId;
        }
    }
}
