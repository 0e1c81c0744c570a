/*
 * Runs the client end of a websocket game connection over Unity's low-level NetworkTransport. The
 * constructor initialises the transport, opens a host with two reliable channels and starts a
 * connection to GameController.ServerIP. Update drains received events in a loop. A connect event
 * sends CONNECT and READY, or a stop-game request. A data event is decompressed and dispatched on
 * its first character to handlers that write into GameController, the ship objects and the UI.
 * Outgoing text is UTF-8 encoded, compressed and sent on the first reliable channel. Errors end in
 * HandleDisconnect, which clears the static instance, removes the host, marks the status
 * disconnected and returns to the menu.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;
using UnityEngine.Networking;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions.Must;
using Assets.Scripts;

namespace Assets.Scripts
{
    /// <summary>
    /// Each instance owns one websocket host and one connection. Almost all setup happens in the
    /// constructor, and the object is then driven by repeated calls to Update.
    /// </summary>
    public class NetworkClient
    {
        /// <summary>
        /// Static, so every instance shares the controller passed to the most recent constructor.
        /// Handlers read its status, PlayerShipID and AllSpaceGameObjects through it.
        /// </summary>
        private static GameController gameController;
        /// <summary>
        /// Set to the new instance by the constructor and cleared by HandleDisconnect. Disconnect
        /// checks it so that a teardown that has already run is not repeated.
        /// </summary>
        public static NetworkClient networkClient;
        /// <summary>
        /// Null when WebRTCclass construction threw; Update skips it through the null-conditional
        /// call.
        /// </summary>
        private WebRTCclass WebRTC;
        /// <summary>
        /// hostId comes from AddWebsocketHost and connectionId from NetworkTransport.Connect.
        /// Update ignores events that do not match both values.
        /// </summary>
        private int hostId;
        private int connectionId;
        /// <summary>
        /// Both channel ids are assigned once in the constructor by AddChannel. Normal traffic uses
        /// the first; the second carries only the stop-game request sent on connect.
        /// </summary>
        private readonly int ReliableChannelId;
        private readonly int ReliableChannelIdRequestStopGame;
        /// <summary>
        /// Written by each Receive call and kept as a field so HandleMessage can log the channel of
        /// the message it is handling.
        /// </summary>
        private int rxChannelId;
        /// <summary>
        /// One buffer of GameParameters.MaxPacketSize bytes is reused by every Receive. RxDataMsg
        /// decompresses it before the next Receive overwrites it.
        /// </summary>
        private byte[] RxBuffer;
        /// <summary>
        /// Running maxima used only for logging: the largest compressed packet size and the largest
        /// decompressed text length seen so far, shared by all instances.
        /// </summary>
        private static int MaxDataRx;
        private static int MaxPacketUncompressed;

        public NetworkClient(GameController _gl)
        {
            Debug.Log(Time.fixedTime + " Network Client Awake");
            gameController = _gl;

            networkClient = this;
            try
            {
                // A WebRTC failure is logged and tolerated; the websocket setup below continues
                // without it.
                WebRTC = new WebRTCclass();
            }
            catch (Exception ex)
            {
                Debug.LogError(Time.fixedTime + " Network Client Unable to Start WebRTC " + ex);
                WebRTC = null;
            }

            RxBuffer = new byte[GameParameters.MaxPacketSize];

            try
            {
                // The global transport config allows a single host and sets the timer timeout to
                // 20.
                NetworkTransport.Init(new GlobalConfig() { MaxTimerTimeout = 20U, MaxHosts = 1 });

                // Drop thresholds are percentages, the disconnect timeout is 8000 ms, and a
                // SendDelay of 0 sends queued messages without waiting to batch them.
                ConnectionConfig config = new ConnectionConfig()
                {
                    NetworkDropThreshold = 40,
                    OverflowDropThreshold = 5,
                    DisconnectTimeout = 8000U,
                    SendDelay = 0
                };

                config.WebSocketReceiveBufferMaxSize = config.WebSocketReceiveBufferMaxSize;
                // Caps the websocket receive buffer at 10000.
                config.WebSocketReceiveBufferMaxSize = 10000;
                config.MaxSentMessageQueueSize = config.MaxSentMessageQueueSize;
                config.MaxCombinedReliableMessageSize = config.MaxCombinedReliableMessageSize;
                int serverport = GameController.ServerPort;
                // Channel ids are indexes in the order AddChannel is called, so normal traffic
                // gets 0 and the stop-game request gets 1.
                ReliableChannelId = config.AddChannel(QosType.Reliable);
                ReliableChannelIdRequestStopGame = config.AddChannel(QosType.Reliable);
                int maxDefaultConnections = 10;

                // The topology allows ten connections, although this client opens only one.
                HostTopology topology = new HostTopology(config, maxDefaultConnections);
                Debug.Log(Time.fixedTime + " Desktop Client Network starting up");

                // The local websocket host is bound to the same port number it then connects to on
                // the server.
                hostId = NetworkTransport.AddWebsocketHost(topology, GameController.ServerPort);

                byte error;
                // The call only starts the connection. Completion arrives later as a ConnectEvent
                // in Update, which is when status.Connected becomes true.
                connectionId = NetworkTransport.Connect(hostId, GameController.ServerIP, serverport, 0, out error);
                Debug.Log(Time.fixedTime + " Not WebGL Connecting to hostId " + hostId + " ServerIP " + GameController.ServerIP +
                    " ServerPort " + GameController.ServerPort +
                    " ReliableChannelId " + ReliableChannelId);
                // A nonzero error here is only logged; the constructor returns with the client
                // still marked as not connected.
                if (error != 0)
                    Debug.LogError("Connect error host: " + hostId + " ServerIP "
                    + GameController.ServerIP + "; error: " + (NetworkError)error);
                else
                {
                    // Restarts LastMsgReceived from the connect attempt, so anything timing
                    // silence measures from now and not from an older value.
                    gameController.LastMsgReceived = Time.fixedTime;
                    Debug.Log(Time.fixedTime + " Network Client websocket connected connectionId " + connectionId);
                }
            }
            catch (Exception ex)
            {
                Debug.LogError("Failed setting up uNet" + ex);
                // HandleDisconnect already sets Connected to false when status exists, so the
                // block below normally runs. It sets the menu error text and calls ReturnToMenu
                // again.
                HandleDisconnect();

                if (!gameController.status.Connected)
                {
                    Debug.LogError("Connection failed\n");
                    PersistentData.ErrorMessageForMenu = "Network connection failed";

                    // this takes us back to the menu scene, with our error message.
                    UIHandler.ReturnToMenu();
                }
            } // catch

        } // constructor


        /// <summary>
        /// Polls the transport. Each call runs the WebRTC update, then loops on Receive until it
        /// reports Nothing. The loop also ends early on an error or on an event for another host or
        /// connection.
        /// </summary>
        public void Update()
        {
            WebRTC?.Update();
            NetworkEventType recData = NetworkEventType.DataEvent;

            int recHostId = -1;
            int recConnectionId = -1;

            do
            {
                // get the data
                int dataSize;
                byte error;
                // Receive fills RxBuffer, sets dataSize to the number of valid bytes and stores
                // the channel in the rxChannelId field.
                recData = NetworkTransport.Receive(out recHostId, out recConnectionId,
                                                    out rxChannelId, RxBuffer,
                                                    GameParameters.MaxPacketSize, out dataSize, out error);

                // We drain everything regardless if it is not addressed to us because
                // we could be leaving a room.

                if (recConnectionId != connectionId || recHostId != hostId)
                    return;
                #region Network Events
                // A receive error tears down the connection before the event type is looked at.
                if (error != 0)
                {
                    Debug.LogError(Time.fixedTime + " WebSocket Network error " + (NetworkError)error);
                    PersistentData.ErrorMessageForMenu = "Network Error: WebSocket " + (NetworkError)error;
                    HandleDisconnect();
                    return;
                }

                switch (recData)
                {
                    case NetworkEventType.ConnectEvent:
                        Debug.Log(Time.fixedTime + " WebSocket ConnectEvent");

                        // The flag is set outside this class to ask the server to stop a game. The
                        // raw NetworkTransport.Send is used because Send() drops messages while
                        // Connected is still false. The request goes out uncompressed on the
                        // second channel, and the client then disconnects without sending CONNECT.
                        if (PersistentData.ClientRequestsServerToEndGame)
                        {   // backed out of game in progress, it may delay for 10 seconds...
                            byte intError;
                            NetworkTransport.Send(hostId, connectionId, ReliableChannelIdRequestStopGame, GameController.EndMessage, GameController.EndMessage.Length, out intError);
                            PersistentData.ClientRequestsServerToEndGame = false;
                            Debug.LogError(String.Format("{0} Contacting Server on channel {1} to stop any games in progess", Time.fixedTime, ReliableChannelIdRequestStopGame));
                            HandleDisconnect();
                            return;
                        }

                        // Connected must be true before Connect() runs, because Send drops every
                        // message while it is false.
                        gameController.status.Connected = true;
                        Connect();
                        gameController.LastMsgReceived = Time.fixedTime;                        // This timer uses a different mechanism than the no message timeout in game controller
                        break;

                    case NetworkEventType.DataEvent:
                        // Only the first dataSize bytes of RxBuffer belong to this event; the rest
                        // is left over from earlier packets.
                        RxDataMsg(RxBuffer, dataSize);
                        break;
                    // Should never see the disconnect event as we will detect at the Transport level and
                    // transition to the menu...
                    case NetworkEventType.DisconnectEvent:
                        // A disconnect from the remote side is treated like an error: the menu
                        // message is set and the client tears down.
                        Debug.LogWarning(Time.fixedTime + " WebSocket DisconnectEvent  hostId " + hostId
                            + " rxConnectionId " + recConnectionId + " rxChannelId " + rxChannelId);
                        PersistentData.ErrorMessageForMenu = "Network Error: WebSocket Disconnect Event ";
                        HandleDisconnect();
                        break;
                    case NetworkEventType.BroadcastEvent:
                        Debug.LogWarning(Time.fixedTime + " WebSocket Unexpected BroadcastEvent");
                        break;
                    // Nothing also ends the do-while loop below.
                    case NetworkEventType.Nothing:
                        break;

                    default:
                        Debug.LogWarning(Time.fixedTime + " WebSocket Unknown network event " + recData +
                            " hostId " + hostId + " connectionId " + connectionId + " rxChannelId " + rxChannelId);
                        break;
                } // switch
                #endregion
            } while (recData != NetworkEventType.Nothing);
        }

        /// <summary>
        /// Every data event refreshes LastMsgReceived first, even when it later proves empty or
        /// undecodable. Exceptions from decompression or dispatch are caught and logged, so one bad
        /// packet does not stop Update's loop.
        /// </summary>
        public void RxDataMsg(byte[] RxBuffer, int dataSize)
        {
            gameController.LastMsgReceived = Time.fixedTime;                        // This timer uses a different mechanism than the no message timeout in game controller

            // While it is technically possible to have an empty message, almost certainly a bug in application code to generate it
            try
            {
                // Zero-length packets are rejected before decompression.
                if (dataSize < 1)
                {
                    Debug.LogError(Time.fixedTime + " RxDataMsg Empty Rx msg");
                    return;
                }

                // Decompresses the first dataSize bytes into text; this is the reverse of the
                // UTF-8 plus CompressToByte path in Send.
                string rxTxt = Compression.DecompressToString(RxBuffer, dataSize);
                MaxPacketUncompressed = Math.Max(MaxPacketUncompressed, rxTxt.Length);
                if (rxTxt != null)
                {
                    // Logs only when a new largest compressed size appears: packets of 300, 250
                    // and 400 bytes log at 300 and 400. The uncompressed figure is the largest
                    // text length seen, which may come from a different packet.
                    if (MaxDataRx < dataSize)
                    {
                        MaxDataRx = dataSize;
                        Debug.Log(string.Format("{0} RxDataMsg Largest packet rx so far {1} of {2}", Time.fixedTime, dataSize, MaxPacketUncompressed));
                    }
                    HandleMessage(rxTxt);
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning(Time.fixedTime + " RxDataMsg Reception failed ignoring " + e);
                return;
            }
        }

        /// <summary>
        /// Drops the message while not connected and rejects null or one-character strings. The
        /// shortest tags used here, such as "END:", pass the length check. useUDP is only logged,
        /// and every message goes out on ReliableChannelId.
        /// </summary>
        public void Send(string msg, bool useUDP = false)
        {
            if (!gameController.status.Connected)
            {
                Debug.LogWarning(String.Format("{0} Not connected Trying to send msg: {1}", Time.fixedTime, msg));
                return;
            }

            if ((msg == null) || (msg.Length < 2))
            {
                Debug.LogError(Time.fixedTime + " Send Attempting to send a bad msg " + msg);
                return;
            }

            try
            {
                byte[] utf8 = Encoding.UTF8.GetBytes(msg);
                // The compressed bytes, not the text, are what the server receives; RxDataMsg
                // expects the same encoding in the other direction.
                byte[] compressedMsg = Compression.CompressToByte(utf8);

                // An unusually small compressed result is logged but still sent.
                if (compressedMsg.Length < 4)
                    Debug.LogError(Time.fixedTime + " Send Compressed too small " + compressedMsg.Length + " msg len " + msg.Length + " msg " + msg);

                int chanId = ReliableChannelId;

                if (useUDP)
                {
                    Debug.LogError("UDP not supported in websockets.");
                }

                byte error;
                // A send error reported by the transport is only logged. Only an exception thrown
                // in this block leads to HandleDisconnect.
                NetworkTransport.Send(hostId, connectionId, chanId, compressedMsg, compressedMsg.Length, out error);
                if (error != 0)
                    Debug.LogWarning(Time.fixedTime + " Send error hostId " + hostId +
                        " connectionId " + connectionId + " channelId " + chanId + " NetworkError " + (NetworkError)error);
            }
            catch (Exception e)
            {
                Debug.LogError(Time.fixedTime + "Send failure: Disconnecting" + e);
                PersistentData.ErrorMessageForMenu = "Send failure: Disconnecting" + e;
                HandleDisconnect();
                return;
            }
        }

        /// <summary>
        /// Sends the CONNECT tag and then the READY player data, in that order, right after the
        /// ConnectEvent. Only ArgumentNullException is caught here; it marks the client
        /// disconnected and tears down.
        /// </summary>
        private bool Connect()
        {
            try
            {
                Debug.Log(Time.fixedTime + " CONNECTing TO SERVER ");
                // Need to send an object that uses JSON
                string ConnectMsg = "CONNECT:";

                Send(ConnectMsg);
                Ready();
                return true;
            }
            catch (ArgumentNullException ex)
            {
                gameController.status.Connected = false;
                Debug.LogError(Time.fixedTime + " CONNECT TO SERVER " + GameController.ServerIP + " FAILED: " + ex);
                PersistentData.ErrorMessageForMenu = " CONNECT TO SERVER " + GameController.ServerIP + " FAILED: " + ex;
                HandleDisconnect();
                return false;
            }
        }

        public void Ready()
        {
            // Packs the player name with six values in a fixed order: ship, skin, dual-colour
            // skin, thrust, ion trail and the dual-colour flag. A player who is not logged in
            // sends the skin key in the ion-trail slot.
            string PlayerDataAssembled = GameController.AssembleDataPlayerName(
                      PersistentData.MyPlayerName,
                      new string[] {
                        PersistentData.PlayerShipKey,
                        PersistentData.PlayerSkinKey,
                        PersistentData.PlayerDualColorSkinKey,
                        PersistentData.PlayerThrustKey,
                        ControlCenter.IsPlayerLoggedIn?PersistentData.PlayerIonTrailKey :PersistentData.PlayerSkinKey,
                        PersistentData.UsingDualColor.ToString()
                      }
                      );
            // if the name or colors is changed, we need to communicate that to the server            
            string readyMsg = "READY:" + PlayerDataAssembled + ";" + PersistentData.MyPlayerPlayfabID;
            // The message reads "READY:" followed by the assembled data, a semicolon and the
            // PlayFab id.
            Debug.Log(Time.fixedTime + " Sending Ready() " + readyMsg);
            try
            {
                Send(readyMsg);
            }
            catch (Exception ex)
            {
                Debug.LogError(Time.fixedTime + " Ready failed: Disconnected" + ex);
                PersistentData.ErrorMessageForMenu = " Ready failed: Disconnected" + ex;
                HandleDisconnect();
                return;
            }
        }

        public void TransmitPing(bool useUdp = false)
        {
            // The ping carries this client's Time.fixedTime before the second colon. HandlePing
            // reads that number back from the reply: sent at 12.5 and handled at 12.62, it stores
            // 120 ms.
            string pingMsg = "PING:" + Time.fixedTime + ":" + GameController.instance.LastSequenceNumber;
            try
            {
                Send(pingMsg, useUdp);
            }
            catch
            {
                Debug.LogError("TransmitPing failed: ignoring");
            }
        }

        public void TransmitInput(ObjectControlCommand occ, bool useUdp = false)
        {
            // The tag is followed by ObjectControlCommand's own serial form. useUdp is passed on,
            // but Send always uses the reliable channel.
            string str = "INPUT:" + occ.Serialize();
            try
            {
                Send(str, useUdp);
            }
            catch (Exception ex)
            {
                Debug.LogError(Time.fixedTime + " TransmitInput failed: ignoring" + ex);
                return;
            }
        }

        /// <summary>
        /// Tells the server the game is ending; a failed send tears the connection down.
        /// </summary>
        public void End()
        {
            string endingMsg = "END:";

            try
            {
                Send(endingMsg);  // intentionally not queued
            }
            catch (Exception e)
            {
                Debug.LogWarning("Send End failed: Disconnected" + e);
                PersistentData.ErrorMessageForMenu = "Send End failed: Disconnected" + e;
                HandleDisconnect();
                return;
            }
        }

        /// <summary>
        /// The finally block runs teardown even if Send throws. It is skipped when networkClient is
        /// already null from an earlier HandleDisconnect.
        /// </summary>
        public void Disconnect()
        {
            string disconnectMsg = "DISCONNECT:";

            Debug.LogWarning("sending Disconnect");
            try
            {
                Send(disconnectMsg);    // intentionally not queued            
            }
            finally
            {
                if (networkClient != null)
                {
                    HandleDisconnect();
                }
            }
        }


        /// <summary>
        /// Messages are a one-character tag, text up to the first colon, and a body after it:
        /// "P:12.5:40" gives tag 'P' and body "12.5:40". Without a colon, IndexOf returns -1 and
        /// the body becomes the whole string.
        /// </summary>
        private void HandleMessage(string msgStr)
        {
            if ((msgStr == null) || (msgStr == String.Empty))
            {
                Debug.LogError("Empty Data Message");
                return;
            }

            try
            {
                string colonOp = ":";
                string msgBody = msgStr.Substring(msgStr.IndexOf(colonOp) + colonOp.Length);
                if (String.IsNullOrEmpty(msgBody))
                {
                    Debug.LogWarning(String.Format("{0} Handle message, body bad is empty. {1}", Time.fixedTime, msgStr));
                }

                // Dont log state messages
                if (msgStr[0] != 'S' && msgStr[0] != 'P' && msgStr[0] != 'F' && msgStr[0] != 'A')
                {
                    Debug.Log(Time.fixedTime + " Non State Msg rx rxChannelId " + rxChannelId + " connectionId " + connectionId + " " + msgStr);
                }
                // Dispatch looks only at the first character, so "BEGIN:..." and "B:..." would
                // both reach HandleBeginGame.
                switch (msgStr[0])
                {
                    case 'A':
                        HandleAsteroidDeadMsg(msgBody);
                        break;
                    case 'B':
                        HandleBeginGame(msgBody);
                        break;
                    case 'S':
                        HandleState(msgBody);    // server is sending our state so we can the same thing the server is doing
                        break;
                    case 'L':
                        HandleLog(msgBody);      // server is sending us a log message - we should ALWAYS display
                        break;
                    case 'R':
                        HandleReject();              // server says we cant connect...
                        break;
                    case 'D':
                        Debug.Log(Time.fixedTime + " Received disconnect message");
                        PersistentData.ErrorMessageForMenu = "Server requested us to disconnect";
                        HandleDisconnect();
                        break;
                    case 'P':
                        HandlePing(msgBody);
                        break;
                    case 'E':
                        HandleEndGame(msgBody);
                        break;
                    case 'F':
                        HandleSimpleFireEventMsg(msgBody);
                        break;
                    case 'T':
                        Debug.Log(Time.fixedTime + " timeset message " + msgStr);
                        // The full string is passed, not the body, because HandleStartTimeSet
                        // reads the value after the first space.
                        HandleStartTimeSet(msgStr);
                        break;
                    case 'N':
                        Debug.Log(Time.fixedTime + " Nameset message: " + msgBody);
                        HandleNameSet(msgBody);
                        break;
                    case 'W':
                        Debug.Log($"{Time.fixedTime} WebRtc msg: {msgStr}.");
                        // The trimmed body is handed to the WebRTC object to start its connection
                        // to the server.
                        WebRTC.ConnectToServer(msgBody.Trim());
                        break;
                    default:
                        Debug.LogError(Time.fixedTime + " **** Unknown Message!!! " + msgStr);
                        break;
                }
            }
            catch (Exception e)
            {
                // Logs at most the first 100 characters of the failing message.
                Debug.LogError(string.Format("{0} Exception {1} in processing message {2}",
                    Time.fixedTime, e, msgStr.Substring(0, Math.Min(100, msgStr.Length))));
                return;
            }
        }

        /// <summary>
        /// The body is a semicolon list of asteroid ids; outer semicolons are trimmed first, so
        /// "12;15;" yields "12" and "15". Each id must lie in [AsteroidStartIndex,
        /// AsteroidStartIndex + MaxAsteroids) before it is used as an index into
        /// AllSpaceGameObjects.
        /// </summary>
        private void HandleAsteroidDeadMsg(string msgBody)
        {
            if (String.IsNullOrEmpty(msgBody))
            {
                Debug.LogWarning(string.Format("{0} Ignoring empty HandleAsteroidDeadMsg ", Time.fixedTime));
                return;
            }

            string[] subMsgs = msgBody.Trim(';').Split(';');
            foreach (string subMsg in subMsgs)
            {
                if (String.IsNullOrEmpty(subMsg))
                {
                    Debug.LogError(String.Format("{0} Bad Dead Asteriod {1}", Time.fixedTime, msgBody));
                    continue;
                }
                if (int.TryParse(subMsg, out int id))
                {
                    // Sanity check the Asteroid Id to be within acceptable range;
                    if ((id >= GameParameters.AsteroidStartIndex) &&
                          (id < GameParameters.AsteroidStartIndex + GameParameters.MaxAsteroids))
                    {
                        // The slot is cast to Asteroid and, when present, destroyed with false
                        // passed to DestroyThisAsteroid.
                        Asteroid obj = (Asteroid)(gameController.AllSpaceGameObjects[id]);
                        if (obj != null)
                            obj.DestroyThisAsteroid(false);
                    }
                    else
                    {
                        Debug.LogError(String.Format("{0} Bad Asteroid id {1} in Dead Asteroids {2}", Time.fixedTime, id, msgBody));
                    }
                }
                else
                {
                    Debug.LogError(String.Format("{0} Bad Asteroid id in Dead Asteroids event {1}", Time.fixedTime, msgBody));
                }
            }
        }

        /// <summary>
        /// The body is a semicolon list of ship ids, split after trimming whitespace. Ids must be
        /// in [0, MaxShips), the range of AllSpaceGameObjects used for ships, and each present
        /// object gets Fire() called.
        /// </summary>
        private void HandleSimpleFireEventMsg(string msgBody)
        {
            if (String.IsNullOrEmpty(msgBody))
            {
                Debug.LogWarning(string.Format("{0} Ignoring empty HandleSimpleFfireEventMsg", Time.fixedTime));
                return;
            }

            string[] subMsgs = msgBody.Trim().Split(';');

            foreach (string subMsg in subMsgs)
            {
                if (String.IsNullOrEmpty(subMsg))
                {
                    Debug.LogError(String.Format("{0} Bad HandleSimpleFireEventMsg {1}", Time.fixedTime, msgBody));
                    continue;
                }

                if (int.TryParse(subMsg, out int id))
                {
                    // Sanity check the Player Id to be within acceptable range;
                    if (id >= 0 && id < GameParameters.MaxShips)
                    {
                        gameController.AllSpaceGameObjects[id]?.Fire();
                    }
                    else
                    {
                        Debug.LogError(String.Format("{0} Bad Player id {1} in fire event {2}", Time.fixedTime, id, msgBody));
                    }
                }
                else
                {
                    Debug.LogError(String.Format("{0} Bad Player id in fire event {1}", Time.fixedTime, msgBody));
                }
            }
        }

        /// <summary>
        /// The body is a semicolon list of "id=playerdata" entries, and entries without exactly one
        /// '=' are skipped. ParsePlayerName must return name, shipType, shipColor,
        /// shipDualColorKey, shipThrust, shipIonTrail and usingDualColor. A missing key or a bad
        /// bool throws, and the catch abandons the remaining entries.
        /// </summary>
        private void HandleNameSet(string msgBody)
        {
            if (String.IsNullOrEmpty(msgBody))
            {
                Debug.LogWarning(string.Format("{0} Ignoring empty HandleNAmeset ", Time.fixedTime));
                return;
            }

            try
            {
                // semicolon delimiters
                string[] NameMsgs = msgBody.Trim().Split(';');
                foreach (var str in NameMsgs)
                {
                    string[] keyValue = str.Split('=');
                    if ((keyValue is null) || keyValue.Length != 2)
                        continue;
                    string key = keyValue[0];
                    Dictionary<string, string> parameters = GameController.ParsePlayerName(keyValue[1]);
                    ShipDisplayInfo playerinfo = new ShipDisplayInfo(parameters["shipType"],
                                                                        parameters["shipColor"],
                                                                        parameters["shipDualColorKey"],
                                                                        parameters["shipThrust"],
                                                                        parameters["shipIonTrail"],
                                                                        bool.Parse(parameters["usingDualColor"]));
                    string name = parameters["name"];

                    int.TryParse(key, out int id);
                    // The name and display info are stored under the same id, which is the text
                    // before '='.
                    GameController.instance.PlayerNames[id] = name;
                    GameController.instance.ShipDisplayInfos[id] = playerinfo;
                }
            }
            catch (Exception e)
            {
                Debug.LogError($"{Time.fixedTime} Bad HandleNameSet: {msgBody} Error: {e} ");
            }
        }

        /// <summary>
        /// The body is "&lt;time&gt;:&lt;rest&gt;"; the text before the first colon is the send
        /// time from TransmitPing. The elapsed seconds are converted to whole milliseconds by
        /// truncation.
        /// </summary>
        private void HandlePing(string msgBody)
        {
            if (String.IsNullOrEmpty(msgBody))
            {
                Debug.LogWarning(string.Format("{0} Ignoring empty HandlePing", Time.fixedTime));
                return;
            }

            int index = msgBody.IndexOf(":");
            bool result;
            float txTime;
            result = float.TryParse(msgBody.Substring(0, index), out txTime);

            if (result == true)
            {
                float duration = (result == true) ? Time.fixedTime - txTime : Single.PositiveInfinity;
                gameController.LastPingDuration = (int)(duration * 1000);
            }
            else
            {
                Debug.LogWarning(string.Format("{0} Ignoring bad Ping  ", Time.fixedTime) + msgBody);
            }
        }

        /// <summary>
        /// Reads the float after the first space. A malformed message is logged, and when parsing
        /// fails TryParse leaves val at 0, so TimeToGameStart becomes 0.
        /// </summary>
        private void HandleStartTimeSet(string msgBody)
        {
            int valStart = msgBody.IndexOf(' ') + 1;
            if (valStart <= 0 || valStart >= msgBody.Length)
                Debug.LogError(Time.fixedTime + " Bad timeset msg " + msgBody);
            float.TryParse(msgBody.Substring(valStart), out float val);

            Debug.Log(Time.fixedTime + " Game starts in " + val + " seconds");
            GameController.instance.TimeToGameStart = val;
        }

        /// <summary>
        /// Resets stats, then applies the body as the same id=playerdata list as HandleNameSet. It
        /// then clears the pregame and game-over flags, copies the zone closure times, enables the
        /// UI and resets this client's ship. The names are therefore in place before the ship is
        /// reset.
        /// </summary>
        private void HandleBeginGame(string msgBody)
        {
            Debug.Log(string.Format("{0} Received Begin Game {1}", Time.fixedTime, msgBody));

            GameController.instance.ResetPlayerStats();
            HandleNameSet(msgBody);

            Debug.Log(string.Format("{0} Game started! Player Id {1} ", Time.fixedTime, gameController.PlayerShipID));
            GameController.instance.GameStarted = true;
            GameController.instance.InPregame = false;
            GameController.instance.gameOver = false;
            StatsHandler.instance.zoneTime = PlaceZones.instance.TotalZoneClosureTimes;
            GameController.instance.EnableUI();
            GameController.instance.ResetMyShip(gameController.PlayerShipID);
            Debug.Log($"player ships have been repositioned (networkclient): {gameController.PlayerShipID}");

        }

        /// <summary>
        /// Expects exactly three semicolon fields: start time, end time and a victory flag.
        /// "10.0;250.5;True" stores a match time of 240.5 and calls Victory. Any parse failure is
        /// caught and logged.
        /// </summary>
        private void HandleEndGame(string msgBody)
        {
            if (String.IsNullOrEmpty(msgBody))
            {
                Debug.LogWarning(string.Format("{0} Ignoring empty HandleEndGame", Time.fixedTime));
                return;
            }

            try
            {
                string[] msgBits = msgBody.Split(';');
                Debug.LogWarning(string.Format("{0} Game Over {1}", Time.fixedTime, msgBody));
                if (msgBits.Length != 3)
                {
                    Debug.LogError(string.Format("{0} Bad END GAME message received {1} {2}",
                        Time.fixedTime, msgBits.Length, msgBody));
                    return;
                }

                float t1 = float.Parse(msgBits[0]);
                float t2 = float.Parse(msgBits[1]);
                bool victory = bool.Parse(msgBits[2]);
                float net = t2 - t1;
                GameController.instance.GameEndedTimeStamp = net;
                UIHandler.instance.SetPlayerMatchTime(net);

                if (victory)
                {
                    GameController.instance.Victory();
                }
            }
            catch (Exception ex)
            {
                Debug.LogError(Time.fixedTime + " HandleEndGame Exception on incoming msgBody to client " + ex + " Json: " + msgBody);
                return;
            }
        }

        /// <summary>
        /// Deserialises one ObjectControlCommand and passes it to HandleOcc, refreshing
        /// LastMsgReceived first. An exception or a null result drops the message.
        /// </summary>
        private void HandleState(string msgBody)
        {
            if (String.IsNullOrEmpty(msgBody))
            {
                Debug.LogWarning(string.Format("{0} Ignoring empty HandleState", Time.fixedTime));
                return;
            }

            GameController.instance.LastMsgReceived = Time.fixedTime;
            ObjectControlCommand occ = null;

            try
            {
                occ = ObjectControlCommand.CreateFromSerial(msgBody);
            }
            catch (Exception ex)
            {
                Debug.LogWarning(Time.fixedTime + "HandleState Ignoring Exception on incoming msgBody to client " + ex + " Json: " + msgBody);
                return;
            }

            if (occ == null)
            {
                Debug.LogError(Time.fixedTime + "HandleState error deserializing " + msgBody);
                return;
            }

            ObjectControlCommand.eCommand command = occ.Command;

            // Ignore the state information for our ship, because client is doing its own authoritative movement and fire prediction
            if (!occ.ControlShipAI && command == ObjectControlCommand.eCommand.PerformMovement &&
                occ.SpaceObjectId == gameController.PlayerShipID)
            {
                // Ignoring ourself in this case - if the server wants to locally control this object we can let the server occ go through
                Debug.Log(Time.fixedTime + " Skipping my movement");
                return;
            }

            // Handle all the commands generated by the server.
            gameController.HandleOcc(occ);
        }

        /// <summary>
        /// Prints the server-sent text to the Unity log unless it is empty.
        /// </summary>
        private void HandleLog(string msgBody)
        {
            if (String.IsNullOrEmpty(msgBody))
            {
                Debug.LogWarning(string.Format("{0} Ignoring empty HandleLog", Time.fixedTime));
                return;
            }
            Debug.Log(msgBody);
        }

        /// <summary>
        /// A rejection sets the menu message and tears the connection down.
        /// </summary>
        private void HandleReject()
        {
            Debug.LogWarning(Time.fixedTime + "  CONNECT TO SERVER REJECTED: game already full");
            PersistentData.ErrorMessageForMenu = "SERVER REJECTED: Game already full";
            HandleDisconnect();
        }

        /// <summary>
        /// Clears the stop-game flag and the static instance before removing the host. The finally
        /// block updates the status and returns to the menu even if RemoveHost throws. It can run
        /// more than once for the same client, from the constructor's catch and from Disconnect.
        /// </summary>
        private void HandleDisconnect()
        {
            Debug.Log("HandleDisconnect hostId " + hostId);
            PersistentData.ClientRequestsServerToEndGame = false;
            try
            {
                networkClient = null;
                NetworkTransport.RemoveHost(hostId);
            }
            finally
            {
                if (gameController != null && gameController.status != null)
                {
                    gameController.status.Connected = false;
                    gameController.status.SetStatusText();
                }
                UIHandler.ReturnToMenu();
            }
        }
    }

    /// <summary>
    /// Every member has an empty body, so constructing it or calling any method has no effect.
    /// networkServer and ClientInfo are never assigned in this class.
    /// </summary>
    public class NetworkServer
    {
        public static NetworkServer networkServer;
        public AllClientInfo ClientInfo;

        public NetworkServer(GameController _gl) { }
        public void Update() { }
        public void RequestFireEvent(int id) { }
        public void SendBeginGame() { }
        public void TransmitCmdToOneClient(int playerId, ObjectControlCommand occ) { }
        public void TransmitMessageToOneClient(int playerId, string msgStr, bool useUDP = false) { }
        public void TransmitMessageToAllClients(string msgStr, bool useUDP = false, bool dropIfLagging = false) { }
        public void TransmitCmdToAllClients(ObjectControlCommand occ, bool udp = false, bool DropIfLagging = true, bool ContainsDebug = false) { }
        public void DisconnectAllClients() { }
        public void SendClientsServerRoom(int playerIdx = -1) { }

        /// <summary>
        /// Holds one ready flag per client in ClientsReady.
        /// </summary>
        public class AllClientInfo { public bool[] ClientsReady; }
    }
}
