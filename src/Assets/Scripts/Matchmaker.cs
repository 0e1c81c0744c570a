/*
 * Picks a game server for this client by advancing a static state machine one step per call. After
 * a random wait it fetches the server list and joins the fullest server with room. If no server
 * has room, it tries to claim a shared lock key, rereads it to confirm it holds, and then asks for
 * a new server under a fresh session id. StartPickingServer must be called first, then
 * PickServerStateMachine repeatedly (timing uses Time.fixedTime) until ServerPicked is true. Async
 * results arrive through callbacks that set the next state, and a deadline set once in Initialize
 * bounds the whole search.
 */
using UnityEngine;
using TMPro;
using System;
using Assets.Scripts;

namespace Assets.Scripts
{
	public class Matchmaker
	{
		/// <summary>
		/// States with no case in the switch (NotStarted, WritingLockKey, ReadingLockKey,
		/// StartingNewServer, Done) are idle states: calls do nothing there until a callback moves
		/// the machine on, or for NotStarted and Done, forever.
		/// </summary>
		private enum PickServerStates
		{
			NotStarted,
			Initialize,
			WaitBeforeDeadman,
			WaitingBeforeDeadmanCheck,
			LookingForOpenServer,
			ReadLockKey,
			GenerateGuid,
			WriteLockKey,
			WritingLockKey,
			WaitingAfterWriteKey,
			ConfirmLockKey,
			ReadingLockKey,
			StartNewServer,
			StartingNewServer,
			Done
		}
		/// <summary>
		/// Absolute Time.fixedTime deadline for the whole search; set only in Initialize, so
		/// retries that loop back to WaitBeforeDeadman share one budget.
		/// </summary>
		private static float PickServerDeadmanTimer;
		/// <summary>
		/// Absolute deadline reused for every short wait: the random backoff, the settle delay
		/// after a write (7 s, or 5 s when our key is found already written) and the 2 s gap
		/// between confirming reads.
		/// </summary>
		private static float TimeToWaitDuringServerPick;
		private static string NewServerSessionId;
		/// <summary>
		/// Reads that must still match OurLockKey before a server is started.
		/// </summary>
		private static int KeyReadCounter;
		/// <summary>
		/// Whole lock value as written; confirmation compares reads to it by full string equality.
		/// </summary>
		private static string OurLockKey;

		public static bool ServerPicked { get; private set; }
		static PickServerStates PickServerState;

		/// <summary>
		/// Without this the state stays NotStarted and PickServerStateMachine never advances.
		/// </summary>
		public static void StartPickingServer()
		{
			Debug.Log(string.Format("{0} StartPickingServer()", Time.fixedTime));
			PickServerState = PickServerStates.Initialize;
			ServerPicked = false;
		}

		public static void PickServerStateMachine()
		{
			switch (PickServerState)
			{
			case PickServerStates.Initialize:
				Debug.Log(string.Format("{0} PickServerStates.Initialize done", Time.fixedTime));
				NewServerSessionId = null;
				OurLockKey = null;
				PickServerDeadmanTimer = Time.fixedTime + GameParameters.MatchmakerDeadmanTimeout;
				ServerPicked = false;
				PickServerState = PickServerStates.WaitBeforeDeadman;
				break;
			case PickServerStates.WaitBeforeDeadman:
				// Each retry waits a random time between the min and max parameters before the
				// deadline check and the next server query.
				TimeToWaitDuringServerPick = Time.fixedTime + UnityEngine.Random.Range(GameParameters.MatchmakerMinTimeBetweenWaits, GameParameters.MatchmakerMaxTimeBetweenWaits);
				PickServerState = PickServerStates.WaitingBeforeDeadmanCheck;
				break;
			case PickServerStates.WaitingBeforeDeadmanCheck:
				if (Time.fixedTime >= TimeToWaitDuringServerPick)
				{
					Debug.Log(string.Format("{0} PickServerStates.WaitingBeforeDeadmanCheck done", Time.fixedTime));
					// The deadline is checked only here, after a wait ends; on expiry the state
					// becomes NotStarted, so later calls do nothing.
					if (Time.fixedTime >= PickServerDeadmanTimer)
					{
						Debug.LogWarning(string.Format("{0} PickServerDeadmanTimer expired, we can't find a server", Time.fixedTime));
						PickServerState = PickServerStates.NotStarted;
						PersistentData.ErrorMessageForMenu = "Error: Unable to locate a server. Please try again.\n";
						UIHandler.ReturnToMenu();
					}
					else
					{
						Debug.LogWarning(string.Format("{0} PickServerStates.LookingForOpenServer", Time.fixedTime));
						PickServerState = PickServerStates.LookingForOpenServer;
						ControlCenter.instance.StartGetAllServerInfo(false);
					}
				}
				break;
			case PickServerStates.LookingForOpenServer:
				// Polled on each call until the list requested above is marked valid.
				if (ControlCenter.AvailableServersValid)
				{
					Debug.LogWarning(string.Format("{0} PickServerStates.LookingForOpenServer done", Time.fixedTime));
					ControlCenter.ServerInfo serverAvailable = null;
					// Chooses the server with the most players that is still below MaxShips; ties
					// keep the first found. Example: players 3, 7 and 10 with MaxShips 10 picks
					// the 7.
					foreach (var server in ControlCenter.AvailableServers)
					{
						if (server.Players < GameParameters.MaxShips)
						{
							if (serverAvailable == null || server.Players > serverAvailable.Players)
							{
								serverAvailable = server;
							}
						}
					}

					if (serverAvailable != null)
					{
						string ipPort = string.Format("{0}:{1}", serverAvailable.IP, serverAvailable.Port);
						Debug.LogWarning(string.Format("{0} Using server {1}", Time.fixedTime, ipPort));

						UIHandler.instance.SubmitServerIP(serverAvailable.IP);
						UIHandler.instance.SubmitServerPort(serverAvailable.Port.ToString());

						// Done has no case, so the machine idles; the caller sees ServerPicked and
						// the address already passed to UIHandler.
						PickServerState = PickServerStates.Done;
						ServerPicked = true;
					}
					else
					{
						Debug.LogWarning(string.Format("{0} No Servers Available", Time.fixedTime));
						// No server has room, so try to become the client that starts one by
						// claiming the lock.
						PickServerState = PickServerStates.ReadLockKey;
					}
				}
				break;
			case PickServerStates.ReadLockKey:
				Debug.LogWarning(string.Format("{0} PickServerStates.ReadingLockKey", Time.fixedTime));
				PickServerState = PickServerStates.ReadingLockKey;
				ControlCenter.instance.ReadLockKey(
					(result) =>
					{
						Debug.LogWarning(string.Format("{0} Lock found: {1} ", Time.fixedTime, result ?? "null"));

						if (string.IsNullOrEmpty(result))
						{
							PickServerState = PickServerStates.GenerateGuid;
							Debug.LogWarning(string.Format("{0} Lock doesn't exist ", Time.fixedTime));
						}
						else
						{
							// A valid lock has three ';' parts whose middle part is a
							// DateTime.ToBinary value; any other shape is treated as damaged and
							// overwritten.
							string[] lockValue = result.Split(';');
							long lockTimeLong;
							if (lockValue.Length == 3 && long.TryParse(lockValue[1], out lockTimeLong))
							{
								DateTime expirationTime = DateTime.FromBinary(lockTimeLong);
								// An expired lock is free to take; a live one held by someone else
								// sends us back to wait and recheck the server list.
								if (expirationTime.CompareTo(System.DateTime.Now) <= 0)
								{
									Debug.LogWarning(string.Format("{0} LockTimer expired  {1} now is {2}", Time.fixedTime, expirationTime.ToString(), System.DateTime.Now));
									PickServerState = PickServerStates.GenerateGuid;
								}
								else
								{
									Debug.LogWarning(string.Format("{0} Key Lock not expired! {1} now is {2}", Time.fixedTime, expirationTime.ToString(), System.DateTime.Now));
									PickServerState = PickServerStates.WaitBeforeDeadman;

									// A live lock equal to ours means our earlier write landed, so
									// go straight to confirming after 5 s instead of backing off.
									if (!string.IsNullOrEmpty(OurLockKey) && result == OurLockKey)
									{
										Debug.Log(string.Format("{0} Found our Lock key which means our previous write was succesful need to confirm.", Time.fixedTime));
										PickServerState = PickServerStates.WaitingAfterWriteKey;
										TimeToWaitDuringServerPick = Time.fixedTime + 5.0f;
									}
								}
							}
							else
							{
								PickServerState = PickServerStates.GenerateGuid;
								Debug.LogError(string.Format("{0} key Lock is damaged, ignoring it. lock:  {1}", Time.fixedTime, result ?? "null"));
							}
						}
					}
				);
				break;
			case PickServerStates.GenerateGuid:
				NewServerSessionId = System.Guid.NewGuid().ToString();
				// Two matching reads are needed: the first drops this to 1 and waits 2 s, the
				// second drops it to 0 and starts the server.
				KeyReadCounter = 2;
				DateTime lockExpirationTime = System.DateTime.Now.AddSeconds(GameParameters.MatchmakerLockExpirationTime);
				Debug.LogWarning(string.Format("{0} now: {1}  expiration time: {2}", Time.fixedTime, System.DateTime.Now, lockExpirationTime));
				TimeZoneInfo localZone = TimeZoneInfo.Local;
				// Value is "guid;binary expiry;readable expiry plus zone name"; only the first two
				// parts are parsed back by ReadLockKey.
				OurLockKey = NewServerSessionId + ";" + lockExpirationTime.ToBinary().ToString() + ";" + lockExpirationTime.ToString() + " " + (localZone.IsDaylightSavingTime(lockExpirationTime) ? localZone.DaylightName : localZone.StandardName);
				PickServerState = PickServerStates.WriteLockKey;
				Debug.LogWarning(string.Format("{0} GenerateGuid {1}", Time.fixedTime, OurLockKey));
				break;
			case PickServerStates.WriteLockKey:
				Debug.LogWarning(string.Format("{0} WriteLockKey {1}", Time.fixedTime, OurLockKey));
				PickServerState = PickServerStates.WritingLockKey;
				ControlCenter.instance.SetLockKey(OurLockKey,
					(result) =>
					{
						// An empty result from SetLockKey means the write succeeded; any text is
						// an error, and the search backs off and retries.
						if (string.IsNullOrEmpty(result))
						{
							Debug.LogWarning(string.Format("{0} WriteLockKey done {1}", Time.fixedTime, OurLockKey));
							PickServerState = PickServerStates.WaitingAfterWriteKey;
							TimeToWaitDuringServerPick = Time.fixedTime + 7.0f;
						}
						else
						{
							Debug.LogWarning(string.Format("{0} failure setting lock key to {1}\nError: {2}", Time.fixedTime, NewServerSessionId, result));
							PickServerState = PickServerStates.WaitBeforeDeadman;
						}
					}
				);
				break;
			case PickServerStates.WaitingAfterWriteKey:
				if (Time.fixedTime >= TimeToWaitDuringServerPick)
				{
					// Can't validate right away since teh CloudScript isn't guaranteed to take affect instantly
					PickServerState = PickServerStates.ConfirmLockKey;
					Debug.LogWarning(string.Format("{0} WaitingAfterWriteKey done {1}", Time.fixedTime, OurLockKey));
				}
				break;
			case PickServerStates.ConfirmLockKey:
				Debug.Log(string.Format("{0} WaitingAfterSetLock done", Time.fixedTime));
				PickServerState = PickServerStates.ReadingLockKey;
				ControlCenter.instance.ReadLockKey(
					(result) =>
					{
						if (string.IsNullOrEmpty(result))
						{
							Debug.LogError(string.Format("{0} Key Lock not found", Time.fixedTime));
							// Our key vanished, so the same OurLockKey is written again rather
							// than a new one generated.
							PickServerState = PickServerStates.WriteLockKey;
						}
						else if (result != OurLockKey)
						{
							Debug.LogWarning(string.Format("{0} Key Lock not ours\n{1} ours\n{2}", Time.fixedTime, result, OurLockKey));
							// Another client holds the lock; backing off lets a later list query
							// find the server that client starts.
							PickServerState = PickServerStates.WaitBeforeDeadman;
						}
						else
						{
							KeyReadCounter--;
							if (KeyReadCounter > 0)
							{
								Debug.LogWarning(string.Format("{0} Key Lock good, reading again to be sure", Time.fixedTime));
								TimeToWaitDuringServerPick = Time.fixedTime + 2.0f;
								PickServerState = PickServerStates.WaitingAfterWriteKey;
							}
							else
							{
								PickServerState = PickServerStates.StartNewServer;
							}
						}
					}
				);
				break;
			case PickServerStates.StartNewServer:
				Debug.LogWarning(string.Format("{0} Key Lock is ours! Start the server", Time.fixedTime));
				PickServerState = PickServerStates.StartingNewServer;
				ControlCenter.instance.StartServerGetIP(
					NewServerSessionId,
					(result) =>
					{
						// An empty result means the server started; on failure the message is
						// stored for the menu and the search retries from WaitBeforeDeadman.
						ServerPicked = string.IsNullOrEmpty(result);
						if (ServerPicked)
						{
							Debug.LogWarning(string.Format("{0} We started a server! ", Time.fixedTime));

							PickServerState = PickServerStates.Done;
							ServerPicked = true;
						}
						else
						{
							Debug.LogWarning(string.Format("{0} Matchmaker failed: Unable to locate a server {1}", Time.fixedTime, result));
							PersistentData.ErrorMessageForMenu = "Error: Unable to locate a server\n" + result;
							PickServerState = PickServerStates.WaitBeforeDeadman;
						}
					}
				);
				break;
			}
		}
	}
}
