// Stand-in for Unity's GlobalConfig (UnityEngine.Networking): the transport settings NetworkTransport.Init takes; held, not used.
namespace UnityEngine.Networking
{
    public class GlobalConfig
    {
        public uint MaxTimerTimeout;
        public ushort MaxHosts;
    }
}
