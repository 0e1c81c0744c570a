// Stand-in for the game's WebRTCclass (the client's WebRTC data channel to the game server): no WebRTC stack exists for
// this engine here and the server stand-in never sends W:, so it carries no traffic; everything stays on the WebSocket.
using UnityEngine;

public class WebRTCclass
{
    public void Update()
    {
    }

    public void ConnectToServer(string offer)
    {
        Debug.Log($"{Time.fixedTime} WebRTC offer ignored (no WebRTC here, traffic stays on the WebSocket): {offer}");
    }
}
