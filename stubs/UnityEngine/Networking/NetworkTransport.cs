// Stand-in for Unity's NetworkTransport (UnityEngine.Networking, the UNet LLAPI): WebSocket hosts over .NET's ClientWebSocket.
// Connect opens ws://ip:port/ in the background, Send sends one binary message, Receive hands out the queued
// Connect, Data and Disconnect events in order (Nothing when there are none), RemoveHost closes the host's sockets.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public static class NetworkTransport
    {
        private class Connection
        {
            public int HostId;
            public int ConnectionId;
            public ClientWebSocket Socket = new ClientWebSocket();
            public Task SendChain = Task.CompletedTask;
            public volatile bool Open;
            public volatile bool Removed;
        }

        private struct NetworkEvent
        {
            public NetworkEventType Type;
            public int HostId;
            public int ConnectionId;
            public byte[] Data;
        }

        private static readonly object Sync = new object();
        private static readonly Dictionary<int, List<Connection>> Hosts = new Dictionary<int, List<Connection>>();
        private static readonly ConcurrentQueue<NetworkEvent> Events = new ConcurrentQueue<NetworkEvent>();
        private static int nextHostId;
        private static int nextConnectionId = 1;

        public static void Init(GlobalConfig config)
        {
        }

        public static int AddWebsocketHost(HostTopology topology, int port)
        {
            return AddWebsocketHost(topology, port, null);
        }

        public static int AddWebsocketHost(HostTopology topology, int port, string ip)
        {
            lock (Sync)
            {
                int hostId = nextHostId++;
                Hosts[hostId] = new List<Connection>();
                return hostId;
            }
        }

        public static int Connect(int hostId, string address, int port, int exeptionConnectionId, out byte error)
        {
            Connection connection;
            lock (Sync)
            {
                if (!Hosts.TryGetValue(hostId, out List<Connection> connections))
                {
                    error = (byte)NetworkError.WrongHost;
                    return 0;
                }
                connection = new Connection() { HostId = hostId, ConnectionId = nextConnectionId++ };
                connections.Add(connection);
            }
            error = (byte)NetworkError.Ok;
            string url = "ws://" + address + ":" + port + "/";
            Task.Run(() => RunConnection(connection, url));
            return connection.ConnectionId;
        }

        public static bool Send(int hostId, int connectionId, int channelId, byte[] buffer, int size, out byte error)
        {
            Connection connection = Find(hostId, connectionId);
            if (connection == null || !connection.Open)
            {
                error = (byte)(connection == null ? NetworkError.WrongHost : NetworkError.WrongConnection);
                return false;
            }
            byte[] message = new byte[size];
            Array.Copy(buffer, message, size);
            lock (connection)
            {
                connection.SendChain = connection.SendChain.ContinueWith(
                    previous => connection.Socket.SendAsync(new ArraySegment<byte>(message), WebSocketMessageType.Binary, true, CancellationToken.None)).Unwrap();
            }
            error = (byte)NetworkError.Ok;
            return true;
        }

        public static NetworkEventType Receive(out int hostId, out int connectionId, out int channelId, byte[] buffer, int bufferSize,
            out int receivedSize, out byte error)
        {
            channelId = 0;
            receivedSize = 0;
            error = (byte)NetworkError.Ok;
            while (Events.TryDequeue(out NetworkEvent networkEvent))
            {
                Connection connection = Find(networkEvent.HostId, networkEvent.ConnectionId);
                if (connection == null || connection.Removed)
                {
                    continue;
                }
                hostId = networkEvent.HostId;
                connectionId = networkEvent.ConnectionId;
                if (networkEvent.Type == NetworkEventType.DataEvent)
                {
                    receivedSize = networkEvent.Data.Length;
                    if (receivedSize > bufferSize)
                    {
                        error = (byte)NetworkError.MessageToLong;
                    }
                    else
                    {
                        Array.Copy(networkEvent.Data, buffer, receivedSize);
                    }
                }
                return networkEvent.Type;
            }
            hostId = -1;
            connectionId = -1;
            return NetworkEventType.Nothing;
        }

        public static bool RemoveHost(int hostId)
        {
            List<Connection> connections;
            lock (Sync)
            {
                if (!Hosts.TryGetValue(hostId, out connections))
                {
                    return false;
                }
                Hosts.Remove(hostId);
            }
            foreach (Connection connection in connections)
            {
                connection.Removed = true;
                Connection closing = connection;
                lock (closing)
                {
                    closing.SendChain = closing.SendChain.ContinueWith(previous => CloseAsync(closing)).Unwrap();
                }
            }
            return true;
        }

        private static Connection Find(int hostId, int connectionId)
        {
            lock (Sync)
            {
                if (Hosts.TryGetValue(hostId, out List<Connection> connections))
                {
                    return connections.Find(c => c.ConnectionId == connectionId);
                }
                return null;
            }
        }

        private static async Task RunConnection(Connection connection, string url)
        {
            try
            {
                await connection.Socket.ConnectAsync(new Uri(url), CancellationToken.None);
                connection.Open = true;
                Enqueue(connection, NetworkEventType.ConnectEvent, null);

                byte[] chunk = new byte[16384];
                MemoryStream message = new MemoryStream();
                while (!connection.Removed)
                {
                    WebSocketReceiveResult result = await connection.Socket.ReceiveAsync(new ArraySegment<byte>(chunk), CancellationToken.None);
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        break;
                    }
                    message.Write(chunk, 0, result.Count);
                    if (result.EndOfMessage)
                    {
                        Enqueue(connection, NetworkEventType.DataEvent, message.ToArray());
                        message.SetLength(0);
                    }
                }
            }
            catch (Exception ex)
            {
                if (!connection.Removed)
                {
                    Debug.LogWarning("NetworkTransport connection " + connection.ConnectionId + " to " + url + " failed: " + ex.Message);
                }
            }
            connection.Open = false;
            Enqueue(connection, NetworkEventType.DisconnectEvent, null);
            if (!connection.Removed)
            {
                await CloseAsync(connection);
            }
        }

        private static async Task CloseAsync(Connection connection)
        {
            connection.Open = false;
            try
            {
                if (connection.Socket.State == WebSocketState.Open || connection.Socket.State == WebSocketState.CloseReceived)
                {
                    await connection.Socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
                }
                else if (connection.Socket.State == WebSocketState.Connecting)
                {
                    connection.Socket.Abort();
                }
            }
            catch (Exception)
            {
                connection.Socket.Abort();
            }
        }

        private static void Enqueue(Connection connection, NetworkEventType type, byte[] data)
        {
            if (!connection.Removed)
            {
                Events.Enqueue(new NetworkEvent() { Type = type, HostId = connection.HostId, ConnectionId = connection.ConnectionId, Data = data });
            }
        }
    }
}
