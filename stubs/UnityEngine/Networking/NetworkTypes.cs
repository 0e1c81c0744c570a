// Stand-in for Unity's UNet LLAPI enums (UnityEngine.Networking): QosType, NetworkEventType, NetworkError.
namespace UnityEngine.Networking
{
    public enum QosType
    {
        Reliable
    }

    public enum NetworkEventType
    {
        DataEvent,
        ConnectEvent,
        DisconnectEvent,
        Nothing,
        BroadcastEvent
    }

    public enum NetworkError
    {
        Ok = 0,
        WrongHost,
        WrongConnection,
        MessageToLong
    }
}
