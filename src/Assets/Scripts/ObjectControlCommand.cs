/*
 * Defines the one message type exchanged between game client and server, serialized to JSON with
 * Json.NET. Each constructor stands for one kind of message: it sets Command and fills only the
 * fields that kind carries, leaving the rest zero, false or null. Nested classes hold the payloads
 * a server sync carries: ship snapshots, asteroid changes, crystals, buffs, int counters and the
 * red zone. Reading goes through CreateFromSerial, which builds a blank command and lets
 * Deserialize copy every member of a freshly parsed instance into it. The copy constructor and the
 * sync constructor keep references to collections rather than copying them, so those objects end
 * up shared.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization;
using UnityEngine.SocialPlatforms;

namespace Assets.Scripts
{
    /// <summary>
    /// With DataContract on the class, Json.NET serializes only members marked DataMember, so a new
    /// member needs that attribute to travel in the JSON.
    /// </summary>
    [DataContractAttribute]
    public class ObjectControlCommand
    {
        /// <summary>
        /// Positions and scales for the red and safe zones plus a time value; the constructor
        /// starts every value at zero.
        /// </summary>
        public class RedZoneInfoClass
        {
            [DataMember] public float ZoneTime;
            [DataMember] public Vector2 RedZonePosition;
            [DataMember] public Vector2 RedZoneScale;
            [DataMember] public Vector2 SafeZonePosition;
            [DataMember] public Vector2 SafeZoneScale;

            public RedZoneInfoClass()
            {
                RedZonePosition = Vector2.zero;
                RedZoneScale = Vector2.zero;
                SafeZonePosition = Vector2.zero;
                SafeZoneScale = Vector2.zero;
                ZoneTime = 0.0f;
            }
        }

        /// <summary>
        /// Holds one int per ship index, from 0 to GameParameters.MaxShips - 1. The array is sized
        /// once here, so an index at or above MaxShips is out of range.
        /// </summary>
        public class PlayerStatsClass
        {
            [DataMember] public int[] PlayerKillsById;

            public PlayerStatsClass()
            {
                PlayerKillsById = new int[GameParameters.MaxShips];
                for (int idx = 0; idx < GameParameters.MaxShips; ++idx)
                    PlayerKillsById[idx] = 0;
            }
        }

        /// <summary>
        /// Json.NET writes enums as their integer values by default, so each name's position is
        /// part of the message format. None is 0, PerformMovement 1 through FireOnly 6, then
        /// KeepAlive is pinned at 8, so 7 is unused, CenterAllShps is 9 and ShipHasSpectator is 21.
        /// Inserting or reordering names shifts every later value, so both ends must share the same
        /// order.
        /// </summary>
        public enum eCommand
        {
            None = 0,PerformMovement, CreateShip, Destroy, SetPlayerShipNumber, SyncClients,
            FireOnly, KeepAlive = 8, CenterAllShps,ToggleAI, ForceGameStart, StopCurrentGame, StopServer, RequestGodMode,ToggleAIPacifist
            , StartPlayfieldClosure, SyncRedZone, ReportDamage, DestroyCollision, IncrementTimeOutOfBounds, ShipHasSpectator
        }

        /// <summary>
        /// Only the sync constructor sets a non-null value; every other constructor clears it.
        /// </summary>
        [DataMember] public RedZoneInfoClass RedZoneInfo;
        /// <summary>
        /// Among the message constructors only create-ship can set a non-zero seed; the others
        /// leave it at 0.
        /// </summary>
        [DataMember] public int RandomSeed;

        /// <summary>
        /// Assigned only by constructors and Deserialize.
        /// </summary>
        [DataMember]
        public eCommand Command { get; private set; }

        /// <summary>
        /// Constructors without a ship argument use distinct negative values: -99 for the blank
        /// command, -1 for sync and -2 for command-only. IsAllPositionValidForShip treats any
        /// negative id as having no entry.
        /// </summary>
        [DataMember]
        public int SpaceObjectId { get; private set; }

        /// <summary>
        /// Defaults differ by constructor. It is -1 for the blank, movement, create-ship and sync
        /// commands. It is 0 for damage and for both constructors that take a command with at most
        /// a ship id. It takes the caller's value only when the three-parameter overload is chosen.
        /// </summary>
        [DataMember]
        public int KillersId { get; private set; }

        /// <summary>
        /// Unlike most members it has a public setter, so a caller can change it after
        /// construction; every message constructor starts it false.
        /// </summary>
        [DataMember] public bool ControlShipAI { get; set; }

        [DataMember]
        public float X { get; private set; }

        /// <summary>
        /// Non-zero only through the damage-report constructor.
        /// </summary>
        [DataMember]
        public int Damage { get; private set; }

        /// <summary>
        /// The blank and movement constructors never assign it, so it stays null there.
        /// </summary>
        [DataMember] public BuffStatusClass[] AllBuffStatus { get; private set; }

        /// <summary>
        /// The position is kept as two private floats. The getter builds a new Vector2 each time,
        /// so changing a component of the returned struct leaves the stored position unchanged;
        /// assign position as a whole instead. With no carrier given, carrierSpaceObjectId is -1.
        /// </summary>
        public class BuffStatusClass
        {
            [DataMember] private float x;
            [DataMember] private float y;
            [DataMember] public Buff.BuffType buffType { get; set; }
            [DataMember] public int carrierSpaceObjectId { get; set; }
            public BuffStatusClass(Buff.BuffType BuffType, Vector2 Position, int CarrierSpaceObjectId = -1)
            {
                buffType = BuffType;
                carrierSpaceObjectId = CarrierSpaceObjectId;
                position = Position;
            }

            public Vector2 position
            {
                get { return new Vector2(x, y); }
                set { x = value.x; y = value.y; }
            }
        }

        /// <summary>
        /// Only the sync constructor supplies a dictionary. ClearAsteroidChanges drops the
        /// reference rather than emptying the dictionary, so a dictionary shared with a copy keeps
        /// its entries.
        /// </summary>
        [DataMember] public Dictionary<int, SpaceObjedctStatusClass> AsteroidsChanges { get; private set; }

        public void ClearAsteroidChanges()
        {
            AsteroidsChanges = null;
        }

        /// <summary>
        /// Describes one space object by int id. The full constructor gives a live entry, and the
        /// one-argument constructor gives a destroyed one.
        /// </summary>
        public class SpaceObjedctStatusClass
        {
            public enum AsteroidState { Active, Destroyed }

            /// <summary>
            /// When omitted, the optional parameters give an Active entry of type AsteroidNone with
            /// ancestor id -1.
            /// </summary>
            [JsonConstructor] //used during deseriliaztion normally, but can be called
            public SpaceObjedctStatusClass(int spaceObjectId, Vector2 position, Vector2 scale, float spin, Vector2 velocity, float health,
                AsteroidState state = AsteroidState.Active, SpaceObject.AsteroidType asteroidType = SpaceObject.AsteroidType.AsteroidNone
                , int ancestorSpaceObjectId = -1 )
            {
                SpaceObjectId = spaceObjectId;
                Position = position;
                Spin = spin;
                Velocity = velocity;
                Scale = scale;
                State = state;
                Health = health;
                this.asteroidType = asteroidType;
                AncestorSpaceObjectId = ancestorSpaceObjectId;
            }

            //Overload for doing a destroyed id
            public SpaceObjedctStatusClass(int spaceObjectId)
            {
                // Only the id carries meaning for a destroyed entry. The state is Destroyed and
                // everything else is zeroed, with AncestorSpaceObjectId 0 rather than the -1 the
                // full constructor defaults to.
                SpaceObjectId = spaceObjectId;
                Position = Vector2.zero;
                Spin = 0.0f;
                Velocity = Vector2.zero;
                Scale = Vector2.zero;
                State = AsteroidState.Destroyed;
                Health = 0.0f;
                asteroidType = SpaceObject.AsteroidType.AsteroidNone;
                AncestorSpaceObjectId = 0;
            }


            [DataMember] public float Health { get; set; }

            [DataMember] public int SpaceObjectId { get; set; }

            [DataMember] public Vector2 Position { get; set; }

            [DataMember] public float Spin { get; set; }

            [DataMember] public Vector2 Velocity { get; set; }

            [DataMember] public Vector2 Scale { get; set; }

            [DataMember] public AsteroidState State { get; set; }

            [DataMember] public SpaceObject.AsteroidType asteroidType { get; set; }

            [DataMember] public int AncestorSpaceObjectId { get; set; }


        }

        /// <summary>
        /// Like the other sync payloads, only the sync constructor sets it; every other message
        /// constructor makes it null.
        /// </summary>
        [DataMember] public Dictionary<int, CrystalStatusClass> AllCrystalStatus { get; private set; }

        /// <summary>
        /// Stores a position as two public floats, taken from the given Vector2.
        /// </summary>
        public class CrystalStatusClass
        {
            [DataMember] public float x;
            [DataMember] public float y;

            public CrystalStatusClass(Vector2 position)
            {
                this.x = position.x;
                this.y = position.y;
            }
        }

        /// <summary>
        /// CurrentPostion is the single snapshot a movement command carries, created or refreshed
        /// by UpdateCurrentPostion; AllPositions holds one snapshot per id for sync commands.
        /// </summary>
        [DataMember] public AllShipsPositionsClass CurrentPostion { get; private set; }
        [DataMember] public Dictionary<int, AllShipsPositionsClass> AllPositions { get; private set; }

        /// <summary>
        /// ValidEntry tells a real snapshot from a placeholder: the parameterless constructor gives
        /// false with zeroed values, the full one gives true. Both set DebugInfo to an empty
        /// string, and nothing in this class sets it afterwards.
        /// </summary>
        public class AllShipsPositionsClass
        {

            [DataMember]
            public bool ValidEntry;

            [DataMember]
            public Vector2 Position;

            [DataMember]
            public float Angle;

            [DataMember]
            public Vector2 Velocity;

            [DataMember]
            public float Health;

            [DataMember]
            public float Shields;

            [DataMember]
            public bool ThrusterActive;

            [DataMember]
            public string DebugInfo;

            public AllShipsPositionsClass()
            {
                ValidEntry = false;
                Position = Vector2.zero;
                Health = 0.0f;
                Shields = 0.0f;
                Angle = 0.0f;
                Energy = 0;
                DebugInfo = string.Empty;
                Velocity = Vector2.zero;
                ThrusterActive = false;
            }

            public AllShipsPositionsClass(Vector2 position, float health, int energy, float shields, float angle, Vector2 velocity, bool thrusterActive)
            {
                ValidEntry = true;
                Position = position;
                Health = health;
                Shields = shields;
                Angle = angle;
                Velocity = velocity;
                Energy = energy;
                DebugInfo = string.Empty;
                ThrusterActive = thrusterActive;
            }

            /// <summary>
            /// Lists every field by label in one string, with ValidEntry shown under the label V.
            /// </summary>
            public override string ToString()
            {                
                return "V: " + ValidEntry + " Pos " + Position + " Angle " + Angle + " Vel " + Velocity + " Health " + Health + " Energy " + Energy + " Shields " 
                    + Shields + " DebugInfo " + DebugInfo + " Thruster " + ThrusterActive;
            }

            [DataMember]
            public int Energy { get; set; }
        }



        /// <summary>
        /// Set only by the sync constructor; null otherwise.
        /// </summary>
        [DataMember]
        public int[] ActiveShips { get; private set; }

        /// <summary>
        /// Set only by the sync constructor; null otherwise.
        /// </summary>
        [DataMember] public PlayerStatsClass PlayerStats { get; private set; }

        /// <summary>
        /// Only the sync constructor sets a sequence. The copy constructor resets it to 0, while
        /// Deserialize keeps the received value.
        /// </summary>
        [DataMember]
        public int SequenceNumber { get; private set; }

        [DataMember]
        public float Y { get; private set; }

        [DataMember]
        public float Rotation { get; private set; }

        [DataMember]
        public bool ThrustInput { get; private set; }

        [DataMember]
        public bool ReverseInput { get; private set; }

        [DataMember]
        public bool RotateRightInput { get; private set; }

        [DataMember]
        public bool RotateLeftInput { get; private set; }

        /// <summary>
        /// Public setter, like ControlShipAI; DeactivateFireInput clears it without touching the
        /// other input flags.
        /// </summary>
        [DataMember]
        public bool FireInput { get; set; }

        /// <summary>
        /// Creates the snapshot on first use and afterwards overwrites it in place, keeping the
        /// same object. Copies made with the copy constructor share that object, so an update after
        /// copying changes the copy too. Example: the first call on a null snapshot allocates one
        /// with ValidEntry true, and a second call only rewrites the fields. DebugInfo is never
        /// touched.
        /// </summary>
        public void UpdateCurrentPostion(Vector2 position, float health, int energy, float shields, float angle, Vector2 velocity, bool thrusterActive)
        {
            if (CurrentPostion == null)
            {
                CurrentPostion = new AllShipsPositionsClass(position, health, energy, shields,angle, velocity, thrusterActive);
                return;
            }
            CurrentPostion.ValidEntry = true;
            CurrentPostion.Position = position;
            CurrentPostion.Health = health;
            CurrentPostion.Energy = energy;
            CurrentPostion.Shields = shields;
            CurrentPostion.Angle = angle;
            CurrentPostion.Velocity = velocity;
            CurrentPostion.ThrusterActive = thrusterActive;
        }

        public void DeactivateFireInput()
        {
            FireInput = false;
        }
        /// <summary>
        /// A NaN x marks the position as invalid. NaN never compares equal, not even to itself, so
        /// a check must use float.IsNaN on x rather than compare with this value. As a static field
        /// it can also be reassigned.
        /// </summary>
        public static Vector3 InvalidPosition = new Vector3(float.NaN, 0.0f, 0.0f);
        /// <summary>
        /// A negative id returns false before the dictionary is read; for ids of 0 or more,
        /// AllPositions must be non-null. Example: id 3 present with ValidEntry false gives false,
        /// and id -1 gives false with no lookup.
        /// </summary>
        public bool IsAllPositionValidForShip(int SpaceObjectId)
        {
            return (SpaceObjectId >= 0 && AllPositions.ContainsKey(SpaceObjectId) && AllPositions[SpaceObjectId].ValidEntry);
        }
        /// <summary>
        /// Throws KeyNotFoundException when the id has no entry, so check with
        /// IsAllPositionValidForShip first. The flag is changed on the shared entry object, so
        /// every command holding the same dictionary sees it.
        /// </summary>
        public void MarkThisAllPositionInvalid(int SpaceObjectId)
        {
            AllPositions[SpaceObjectId].ValidEntry = false;
        }

    ///No Args
    public ObjectControlCommand()
        {
            // Blank command that CreateFromSerial fills through Deserialize, and the constructor
            // Json.NET uses for the temporary instance. ReverseInput, AllCrystalStatus and
            // AllBuffStatus are not assigned here and keep their defaults of false and null.
            ThrustInput = false;
            RotateRightInput = false;
            RotateLeftInput = false;
            FireInput = false;
            SpaceObjectId = -99;
            Command = eCommand.None;
            X = 0.0f;
            Y = 0.0f;
            Rotation = 0.0f;
            ControlShipAI = false;
            KillersId = -1;
            AllPositions = null;
            CurrentPostion = null;
            RedZoneInfo = null;
            SequenceNumber = 0;
            RandomSeed = 0;
            AsteroidsChanges = null;
            Damage = 0;
            PlayerStats = null;

            ActiveShips = null;
        }

        //Generic client movement command
        public ObjectControlCommand(int spaceObjectId,AllShipsPositionsClass currentPostion, bool thrustInput = false, bool reverseInput = false, bool rotateRightInput = false
            , bool rotateLeftInput = false, bool fireInput = false)
        {
            // Stores the given snapshot object itself, not a copy, so later UpdateCurrentPostion
            // calls on this command also change the caller's object.
            ThrustInput = thrustInput;
            ReverseInput = reverseInput;
            RotateRightInput = rotateRightInput;
            RotateLeftInput = rotateLeftInput;
            FireInput = fireInput;
            SpaceObjectId = spaceObjectId;
            Command = eCommand.PerformMovement;
            X = 0.0f;
            Y = 0.0f;
            Rotation = 0.0f;
            ControlShipAI = false;
            KillersId = -1;
            AllPositions = null;
            SequenceNumber = 0;
            CurrentPostion = currentPostion;
            RedZoneInfo = null;
            RandomSeed = 0;
            AsteroidsChanges = null;
            Damage = 0;
            PlayerStats = null;
            AllCrystalStatus = null;

            ActiveShips = null;
        }

        //Create ship command
        public ObjectControlCommand(int spaceObjectId, float x, float y, int randomSeed = int.MinValue)
        {
            // X and Y take the coordinates passed in; every input flag is off.
            ThrustInput = false;
            ReverseInput = false;
            RotateRightInput = false;
            RotateLeftInput = false;
            FireInput = false;
            SpaceObjectId = spaceObjectId;
            Command = eCommand.CreateShip;
            X = x;
            Y = y;
            Rotation = 0.0f;
            ControlShipAI = false;
            KillersId = -1;
            AllPositions = null;
            CurrentPostion = null;
            RedZoneInfo = null;

            SequenceNumber = 0;
            // int.MinValue means no seed was passed. The property has not been assigned at that
            // point, so it falls back to its default of 0. Example: seed 42 gives 42, and an
            // omitted seed gives 0.
            RandomSeed = randomSeed != int.MinValue ? randomSeed : RandomSeed;
            AsteroidsChanges = null;
            Damage = 0;
            PlayerStats = null;
            AllCrystalStatus = null;
            AllBuffStatus = null;

            ActiveShips = null;
        }

        //Sync command from server.
        //Synics all the ships.
        public ObjectControlCommand(Dictionary<int,AllShipsPositionsClass> positions, int[] activeShips, 
            Dictionary<int, SpaceObjedctStatusClass> asteroidsChanges, int Seq, PlayerStatsClass playerStats, 
            Dictionary<int, CrystalStatusClass> allCrystalStatus, BuffStatusClass[] allBuffStatus, RedZoneInfoClass redZoneInfo)
        {
            // Keeps the caller's dictionaries, arrays and objects by reference, so changes made to
            // them before Serialize appear in the JSON. Nothing is copied or checked, and any
            // argument may be null.
            ThrustInput = false;
            ReverseInput = false;
            RotateRightInput = false;
            RotateLeftInput = false;
            FireInput = false;
            SpaceObjectId = -1;
            Command = eCommand.SyncClients;
            X = 0.0f;
            Y = 0.0f;
            Rotation = 0.0f;
            ControlShipAI = false;
            KillersId = -1;
            ActiveShips = activeShips;
            AllPositions = positions;
            CurrentPostion = null;
            PlayerStats = playerStats;

            AllCrystalStatus = allCrystalStatus;

            AllBuffStatus = allBuffStatus;

            RedZoneInfo = redZoneInfo;
            SequenceNumber = Seq;
            RandomSeed = 0;
            AsteroidsChanges = asteroidsChanges;
            Damage = 0;
        }

        //Damage report command.
        //Report damage to the server.
        public ObjectControlCommand(int spaceObjectId, int damage)
        {
            // A call with two ints lands here, since the create-ship overload needs at least three
            // arguments. KillersId is 0 here, not -1.
            ThrustInput = false;
            ReverseInput = false;
            RotateRightInput = false;
            RotateLeftInput = false;
            FireInput = false;
            SpaceObjectId = spaceObjectId;
            Command = eCommand.ReportDamage;
            X = 0.0f;
            Y = 0.0f;
            Rotation = 0.0f;
            ControlShipAI = false;
            KillersId = 0;
            AllPositions = null;
            CurrentPostion = null;
            SequenceNumber = 0;
            RedZoneInfo = null;
            RandomSeed = 0;
            AsteroidsChanges = null;
            Damage = damage;
            PlayerStats = null;
            AllCrystalStatus = null;
            AllBuffStatus = null;

            ActiveShips = null;
        }

        public ObjectControlCommand(int spaceObjectId, eCommand command)

        {
            // With two arguments C# prefers this overload over the three-parameter one, because
            // that one would need its optional killersId filled in. KillersId is therefore 0
            // unless a killer id is passed explicitly.
            ThrustInput = false;
            ReverseInput = false;
            RotateRightInput = false;
            RotateLeftInput = false;
            FireInput = false;
            SpaceObjectId = spaceObjectId;
            Command = command;
            X = 0.0f;
            Y = 0.0f;
            Rotation = 0.0f;
            ControlShipAI = false;
            KillersId = 0;
            AllPositions = null;
            CurrentPostion = null;
            SequenceNumber = 0;
            RedZoneInfo = null;
            RandomSeed = 0;
            AsteroidsChanges = null;
            Damage = 0;
            PlayerStats = null;
            AllCrystalStatus = null;
            AllBuffStatus = null;

            ActiveShips = null;
        }

        public ObjectControlCommand(eCommand command)

        {
            // Command-only message with no ship, marked by SpaceObjectId -2.
            ThrustInput = false;
            ReverseInput = false;
            RotateRightInput = false;
            RotateLeftInput = false;
            FireInput = false;
            SpaceObjectId = -2;
            Command = command;
            X = 0.0f;
            Y = 0.0f;
            Rotation = 0.0f;
            ControlShipAI = false;
            KillersId = 0;
            AllPositions = null;
            CurrentPostion = null;
            SequenceNumber = 0;
            RedZoneInfo = null;
            RandomSeed = 0;
            AsteroidsChanges = null;
            Damage = 0;
            PlayerStats = null;
            AllCrystalStatus = null;
            AllBuffStatus = null;

            ActiveShips = null;
        }
        //State only given
        public ObjectControlCommand(int spaceObjectId, eCommand command, int killersId = -1)

        {
            // Chosen only when a third argument is given, including an explicit -1; that is the
            // only way to get a caller-chosen KillersId.
            ThrustInput = false;
            ReverseInput = false;
            RotateRightInput = false;
            RotateLeftInput = false;
            FireInput = false;
            SpaceObjectId = spaceObjectId;
            Command = command;
            X = 0.0f;
            Y = 0.0f;
            Rotation = 0.0f;
            ControlShipAI = false;
            KillersId = killersId;
            AllPositions = null;
            CurrentPostion = null;
            SequenceNumber = 0;
            RedZoneInfo = null;
            RandomSeed = 0;
            AsteroidsChanges = null;
            Damage = 0;
            PlayerStats = null;
            AllCrystalStatus = null;
            AllBuffStatus = null;

            ActiveShips = null;
        }

        //Copy constructor
        public ObjectControlCommand(ObjectControlCommand occ)
        {
            // Shallow copy: dictionaries, arrays and nested objects are shared with the source, so
            // a change made through either command shows in both. SequenceNumber is the one member
            // not copied and restarts at 0.
            ThrustInput = occ.ThrustInput;
            ReverseInput = occ.ReverseInput;
            RotateRightInput = occ.RotateRightInput;
            RotateLeftInput = occ.RotateLeftInput;
            FireInput = occ.FireInput;
            SpaceObjectId = occ.SpaceObjectId;
            Command = occ.Command;
            X = occ.X;
            Y = occ.Y;
            Rotation = occ.Rotation;
            ControlShipAI = occ.ControlShipAI;
            KillersId = occ.KillersId;
            AllPositions = occ.AllPositions;
            CurrentPostion = occ.CurrentPostion;
            RedZoneInfo = occ.RedZoneInfo;
            RandomSeed = occ.RandomSeed;
            AsteroidsChanges = occ.AsteroidsChanges;
            Damage = occ.Damage;
            PlayerStats = occ.PlayerStats;
            AllCrystalStatus = occ.AllCrystalStatus;
            AllBuffStatus = occ.AllBuffStatus;

            SequenceNumber = 0;
            ActiveShips = occ.ActiveShips;
        }

        /// <summary>
        /// Parsing goes through a blank instance so that Deserialize, which copies into an existing
        /// object, can be reused. If the JSON is malformed, JsonConvert throws and nothing is
        /// returned.
        /// </summary>
        public static ObjectControlCommand CreateFromSerial(string json)
        {
            ObjectControlCommand occ = new ObjectControlCommand();
            occ.Deserialize(json);
            return occ;
        }

        /// <summary>
        /// Json.NET writes null payload members as JSON nulls by default, so unused collections
        /// still appear by name.
        /// </summary>
        public string Serialize()
        {
            string jsonString = JsonConvert.SerializeObject(this);
            return jsonString;
        }

        public void Deserialize(string jsonString)
        {
            // Json.NET builds a temporary command through the parameterless constructor and sets
            // the members present in the JSON. Each member, SequenceNumber included, is then
            // copied across so this object keeps its identity. Example: JSON without SpaceObjectId
            // leaves -99, the blank constructor's value.
            ObjectControlCommand occ = JsonConvert.DeserializeObject<ObjectControlCommand>(jsonString);
            ThrustInput = occ.ThrustInput;
            ReverseInput = occ.ReverseInput;
            RotateRightInput = occ.RotateRightInput;
            RotateLeftInput = occ.RotateLeftInput;
            FireInput = occ.FireInput;
            SpaceObjectId = occ.SpaceObjectId;
            Command = occ.Command;
            X = occ.X;
            Y = occ.Y;
            Rotation = occ.Rotation;
            ControlShipAI = occ.ControlShipAI;
            KillersId = occ.KillersId;
            AllPositions = occ.AllPositions;
            SequenceNumber = occ.SequenceNumber;
            CurrentPostion = occ.CurrentPostion;
            RedZoneInfo = occ.RedZoneInfo;
            RandomSeed = occ.RandomSeed;
            AsteroidsChanges = occ.AsteroidsChanges;
            Damage = occ.Damage;
            PlayerStats = occ.PlayerStats;
            AllCrystalStatus = occ.AllCrystalStatus;
            AllBuffStatus = occ.AllBuffStatus;

            ActiveShips = occ.ActiveShips;
        }
    }
}
