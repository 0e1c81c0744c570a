// Stand-in for Unity's ConnectionConfig (UnityEngine.Networking): the fields NetworkClient sets and AddChannel; a WebSocket keeps them as values only.
using System.Collections.Generic;

namespace UnityEngine.Networking
{
    public class ConnectionConfig
    {
        public byte NetworkDropThreshold;
        public byte OverflowDropThreshold;
        public uint DisconnectTimeout;
        public uint SendDelay;
        public ushort WebSocketReceiveBufferMaxSize;
        public ushort MaxSentMessageQueueSize;
        public ushort MaxCombinedReliableMessageSize;

        private readonly List<QosType> channels = new List<QosType>();

        public byte AddChannel(QosType value)
        {
            channels.Add(value);
            return (byte)(channels.Count - 1);
        }
    }
}
