// Stand-in for Unity's HostTopology (UnityEngine.Networking): a connection config and the host's connection count.
namespace UnityEngine.Networking
{
    public class HostTopology
    {
        public ConnectionConfig DefaultConfig { get; private set; }
        public int MaxDefaultConnections { get; private set; }

        public HostTopology(ConnectionConfig defaultConfig, int maxDefaultConnections)
        {
            DefaultConfig = defaultConfig;
            MaxDefaultConnections = maxDefaultConnections;
        }
    }
}
