/*
 * Reads the keyboard each frame while a game is in progress. Update handles the V key, then an
 * Alt-chord table of admin debug commands; most of these commands are sent to the server as
 * ObjectControlCommands. When an admin chord matches, normal movement input is skipped for that
 * frame. Otherwise ReadInput runs at most once per GameParameters.TimeBetweenInputCheck seconds of
 * fixed time. It samples WASD and Space, or random values in ClientAutoMode, packs the ship's
 * current state into a command, sends it to the server and applies it locally. EnableInput lets
 * other code mute movement input, and Awake publishes the instance singleton.
 */
using UnityEngine;
using System;
using Assets.Scripts;


class InputHandler : MonoBehaviour
{
    bool inGame;
    /// <summary>
    /// Fixed-time threshold; ReadInput runs only once Time.fixedTime reaches it.
    /// </summary>
    float TimeOfNextInputCheck;
    float TimeOfLastFireCmd;
    /// <summary>
    /// When false, ReadInput sends nothing and leaves PreviousThrust unchanged.
    /// </summary>
    private bool InputEnabled = true;
    /// <summary>
    /// Set in Awake, so the most recently awakened handler is the one exposed.
    /// </summary>
    public static InputHandler instance = null;
    /// <summary>
    /// W state from the last sampled input; it forces one more command after thrust is released.
    /// </summary>
    private bool PreviousThrust;

    void Awake()
    {
        Debug.Log("InputHandler Awake");
        instance = this;
        TimeOfNextInputCheck = 0;
        TimeOfLastFireCmd = 0;
    }

    /// <summary>
    /// Admin-only Alt+End check. Ctrl+Alt+End, the IsStopServerPressed chord, also satisfies it.
    /// </summary>
    public static bool IsStopGamePressed()
    {
        return PersistentData.IsPlayerAdmin && AltKeyPressed() && Input.GetKeyDown(KeyCode.End);
    }
    /// <summary>
    /// GetKeyDown is true only in the frame End goes down, so holding the chord does not repeat.
    /// </summary>
    public static bool IsStopServerPressed()
    {
        return PersistentData.IsPlayerAdmin && CtlKeyPressed() && AltKeyPressed() && Input.GetKeyDown(KeyCode.End);
    }

    public static bool AltKeyPressed ()
    {
        return (Input.GetKey(KeyCode.RightAlt) || Input.GetKey(KeyCode.LeftAlt));
    }

    public static bool CtlKeyPressed()
    {
        return (Input.GetKey(KeyCode.RightControl) || Input.GetKey(KeyCode.LeftControl));
    }

    // Update is called once per frame
   void Update()
   {
      // Cached each frame from UIHandler; no input is handled outside a game.
      inGame = UIHandler.InGame;

      if (inGame && (GameController.instance != null))
      {
         if (Input.GetKeyDown(KeyCode.V))
         {
            CameraFollow.instance.ToggleNameTags();
         }

         // Starts true for admins and is reset in the final else, so it ends true only when a
         // chord matched in this frame.
         bool adminKeyPressed = false;

         if (PersistentData.IsPlayerAdmin)
         {
            adminKeyPressed = true;
            // The else-if chain handles at most one chord per frame. Alt+S also suppresses that
            // frame's S (reverse) movement input because ReadInput is skipped.
            if (AltKeyPressed() && Input.GetKeyDown(KeyCode.S))
            {
               Debug.LogWarning(string.Format("{0} Scroll wheel unlocked", Time.fixedTime));
               PersistentData.ScrollWheelUnlocked = true;
            }
            else if (AltKeyPressed() && Input.GetKeyDown("1"))
            {
               // Alt+1 moves only the local ship, without a server command, to x = red zone x +
               // its x scale, y = 0; a zone at x 50 with scale 20 gives (70, 0).
               if (GameController.instance.PlayerShipID >= 0)
               {
                  SpaceObject ship = GameController.instance.AllSpaceGameObjects[GameController.instance.PlayerShipID];
                  if (ship != null && PlaceZones.instance.redZone != null)
                  {
                     ship.SetPosition(new Vector2(PlaceZones.instance.redZone.transform.position.x + PlaceZones.instance.redZone.transform.localScale.x,0));
                  }
               }
            }
            else if (AltKeyPressed() && Input.GetKeyDown("2"))
            {
               Debug.Log(Time.fixedTime + " F2 Centering all ships");
               ObjectControlCommand occ = new ObjectControlCommand(GameController.instance.PlayerShipID, ObjectControlCommand.eCommand.CenterAllShps);
               GameController.instance.TransmitOcc2Server(occ);
            }
            else if (AltKeyPressed() && Input.GetKeyDown("3"))
            {
               Debug.Log(Time.fixedTime + " 3 Toggle AI");
               ObjectControlCommand occ = new ObjectControlCommand(GameController.instance.PlayerShipID, ObjectControlCommand.eCommand.ToggleAI);
               GameController.instance.TransmitOcc2Server(occ);
            }
            else if (AltKeyPressed() && Input.GetKeyDown("4"))
            {
               Debug.Log(Time.fixedTime + " 4 Toggle AI Pacifist");
               ObjectControlCommand occ = new ObjectControlCommand(GameController.instance.PlayerShipID, ObjectControlCommand.eCommand.ToggleAIPacifist);
               GameController.instance.TransmitOcc2Server(occ);
            }
            else if (AltKeyPressed() && Input.GetKeyDown("5"))
            {
               // Alt+5 spawns a 10-health crystal 10 units right of and 10 units above the
               // player's ship, using CreateCrystal's slot search.
               HealthCrystal.CreateCrystal(GameController.instance.AllSpaceGameObjects[GameController.instance.PlayerShipID].location + new Vector2(10f,10f), 10);
            }
            else if (AltKeyPressed() && Input.GetKeyDown("6"))
            {
               GameController.instance.GotoFreighter();
            }
            else if (AltKeyPressed() && Input.GetKeyDown("7"))
            {
               Debug.Log(Time.fixedTime + " 7 Force Game Start");
               ObjectControlCommand occ = new ObjectControlCommand(GameController.instance.PlayerShipID, ObjectControlCommand.eCommand.ForceGameStart);
               GameController.instance.TransmitOcc2Server(occ);
            }
            else if (AltKeyPressed() && Input.GetKeyDown(KeyCode.R))
            {
               Debug.Log(Time.fixedTime + " R Force Random Client mode");
               // Flips the random-input mode that ReadInput uses in place of the real keys.
               GameController.ClientAutoMode = !GameController.ClientAutoMode;
            }
            else if (AltKeyPressed() && Input.GetKeyDown(KeyCode.O))
            {
               Debug.LogError(string.Format("{0} God mode requested", Time.fixedTime));
               ObjectControlCommand occ = new ObjectControlCommand(GameController.instance.PlayerShipID, ObjectControlCommand.eCommand.RequestGodMode);
               GameController.instance.TransmitOcc2Server(occ);
            }
            else if (AltKeyPressed() && Input.GetKeyDown(KeyCode.X))
            {
               // Alt+X combines Alt+O's god-mode request with Alt+R's auto-mode toggle.
               Debug.LogError(string.Format("{0} X mode requested. God and Random", Time.fixedTime));
               ObjectControlCommand occ = new ObjectControlCommand(GameController.instance.PlayerShipID, ObjectControlCommand.eCommand.RequestGodMode);
               GameController.instance.TransmitOcc2Server(occ);
               GameController.ClientAutoMode = !GameController.ClientAutoMode;
            }
            else if (IsStopGamePressed())
            {
               Debug.LogError(Time.fixedTime + " alt-end pressed stopping current game via server");
               ObjectControlCommand occ = new ObjectControlCommand(GameController.instance.PlayerShipID, ObjectControlCommand.eCommand.StopCurrentGame);
               GameController.instance.TransmitOcc2Server(occ);
            }
            else
            {
               adminKeyPressed = false;
            }
         }

         // Non-admins always reach this check; admins reach it only when no chord matched.
         if (adminKeyPressed == false)
         {
            // Throttles sampling; for example, with TimeBetweenInputCheck 0.05 and fixedTime
            // 10.00, the next read happens at or after 10.05.
            if (Time.fixedTime >= TimeOfNextInputCheck)
            {
               TimeOfNextInputCheck = Time.fixedTime + GameParameters.TimeBetweenInputCheck;
               ReadInput();
            }
         }
      }
   }

   /// <summary>
   /// Builds one control command from the local ship's state and current keys, and sends it to the
   /// server and applies it locally in the same call.
   /// </summary>
   void ReadInput()
   {
      int ID = GameController.instance.PlayerShipID;

      SpaceObject[] AllSpaceShips = GameController.instance.AllSpaceGameObjects;

      // Nothing is sent if there is no ship id, no object array, an empty ship slot or the game is
      // over.
      if (ID < 0 || AllSpaceShips == null || AllSpaceShips[ID] == null || GameController.instance.PlayerShipID < 0 || GameController.instance.gameOver)
      {
         return;
      }

      bool W = false;
      bool S = false;
      bool Left = false;
      bool Right = false;
      bool Firing = false;

      // Before the game starts or while input is disabled, no keys are read, no command is sent
      // and PreviousThrust keeps its value.
      if (GameController.instance.GameStarted && InputEnabled == true)
      {
         W = Input.GetKey(KeyCode.W);
         S = Input.GetKey(KeyCode.S);
         Left = Input.GetKey(KeyCode.A);
         Right = Input.GetKey(KeyCode.D);
         Firing = Input.GetKey(KeyCode.Space);

         // Auto mode overrides the keys: fire 75%, thrust 50%, reverse 10% and left 15%. Right is
         // only tried when left is false, at 20%, so left and right are never both set (right
         // overall 0.85 × 0.2 = 17%).
         if (GameController.ClientAutoMode)
         {
            Firing = UnityEngine.Random.value < 0.75f;
            W = UnityEngine.Random.value < 0.5f;
            S = UnityEngine.Random.value < 0.1f;
            Left = UnityEngine.Random.value < 0.15f;
            Right = !Left && (UnityEngine.Random.value < 0.2f);
         }

         Vector2 TempLocation = AllSpaceShips[ID].GetPosition();
         Vector2 TempVelocity = AllSpaceShips[ID].GetVelocity();

         // Snapshot of the ship's position, health, energy, shield, rotation and velocity plus the
         // thrust flag, sent with the key states.
         ObjectControlCommand.AllShipsPositionsClass myShipPositionCommand = new ObjectControlCommand.AllShipsPositionsClass
                                                   (TempLocation,
                                                    AllSpaceShips[ID].GetHealth(),
                                                    AllSpaceShips[ID].GetEnergy(),
                                                    AllSpaceShips[ID].GetShield(),
                                                    AllSpaceShips[ID].GetRotation(),
                                                    TempVelocity,
                                                    W);

         ObjectControlCommand occ = new ObjectControlCommand(ID,
                                                            myShipPositionCommand,
                                                            W, S, Right, Left, Firing);

         // Idle samples send nothing. Releasing W still sends one command with W false, because
         // PreviousThrust is still true, and the samples after that stay silent.
         if (W || S || Right || Left || Firing || PreviousThrust)
         {
            GameController.instance.TransmitOcc2Server(occ);
            // The same command is applied locally right after it is sent to the server.
            GameController.instance.HandleOcc(occ);
         }

         PreviousThrust = W;
      }
   }

   /// <summary>
   /// Calling it with no argument re-enables input.
   /// </summary>
   public void EnableInput(bool enabled = true)
   {
      InputEnabled = enabled;
   }

}
