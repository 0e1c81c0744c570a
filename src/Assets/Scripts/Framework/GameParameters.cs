using System.Runtime.Serialization;
using Newtonsoft.Json;
using UnityEngine;


namespace Assets.Scripts
{
    /// <summary>
    /// Shared tuning values read from static fields. The start indices split one object index space
    /// into consecutive ranges: ships, freighters, asteroids, health crystals, then buffs.
    /// </summary>
    [DataContractAttribute]
    public class GameParameters
    {
        //clients and servers must match for connection to be accepted, this stops out of datea servers or clients from connecting
        [DataMemberAttribute] public static string BuildThatCreatedTheseKeys = "FinalPilot.51.8g";
        /// <summary>
        /// Holds the same text as BuildThatCreatedTheseKeys. This one is a const and is the value
        /// UpdateConstants logs.
        /// </summary>
        public const string PlayFabBuildName = "FinalPilot.51.8g";

        public const string ClientVersion = "1.0g";

        // timing values used to determine how often to do things, usually the interval between calls
        public const double FPS100 = 0.01;
        public const double FPS60 = 0.02;
        public const double FPS50 = 0.02;
        public const double FPS30 = 0.03333333333333333;
        public const double FPS25 = 0.04;
        public const double FPS20 = 0.05;
        public const double FPS15 = 0.066666666666666666666666666666667;
        /// <summary>
        /// From here the interval is written as 1.0 / rate. The double operands keep the fraction,
        /// where 1 / 10 in integers would be 0.
        /// </summary>
        public const double FPS10 = 1.0 / 10.0;
        public const double FPS7 = 1.0 / 7.0;
        public const double FPS3 = 1.0 / 3.0;

        #region in game values 
        // these values directly affect gameplay if the clients or server change them and dont match, lag, desynch, crashes or weirdness can happen
        // if these are variables, they must be set as built in to except and handle these

        //ai values - note that different AI types and frames actualize differently, some of these get modified by different AI TYPES
        [DataMemberAttribute] public static float AITimeBetweenInputChanges = 0.1f;
        [DataMemberAttribute] public static float AIAsteroidDetectionDistance = 25.0f;
        [DataMemberAttribute] public static float AIOtherShipDetectionDistance = 15.0f;
        [DataMemberAttribute] public static float AITargetDetectionRadius = 150;
        [DataMemberAttribute] public static float AIMaintainTargetRadius = 175;
        [DataMemberAttribute] public static float FirstZoneFreighterRange = 2222;
        [DataMemberAttribute] public static float AIFireRange = 200.0f; // the ai will attempt to fire when inside this range
        [DataMemberAttribute] public static float AIReflexDelayMin = 0.1f; // minimum time for the ai to respond to stimulus
        [DataMemberAttribute] public static float AIReflexDelayMax = 0.25f; // maximum time for the ai to repsond to stimulus
        [DataMemberAttribute] public static int AIFleeThreshold = 40;  // dictates how healthy the ai must be (1-100) before exhibiting fleeing behaviors
        [DataMemberAttribute] public static float AIEvadeTimerMin = 1.5f;  // how long the ai evades when attacked 
        [DataMemberAttribute] public static float AIEvadeTimerMax = 3.0f;  // how long the ai evades when attacked 

        [DataMemberAttribute] public static float AICrystalDetectionRadius = 200.0f; // if an ai detects a crystal within this distance, it will attempt to pick it up
        [DataMemberAttribute] public static float AIAsteroidDetectionRadius = 150.0f;  // if an ai detects asteroids within this distance


        [DataMemberAttribute] public static float AIAsteroidMiningFireDistance = 60.0f;
        [DataMemberAttribute] public static float AIAsteroidMiningMoveDistance = 50.0f;

        [DataMemberAttribute] public static float AICoverPointDistance = 15.0f; // the ai will look for a target at this distance from a piece of cover
        [DataMemberAttribute] public static float AITakeCoverThreshold = 40.0f;  // if an ai's health is less than this, it will attempt to take cover nearby
        [DataMemberAttribute] public static float AIAsteroidCoverDistance = 40.0f; // this is the distance away from an asteroid the ai will sit when it is taking cover near one

        [DataMemberAttribute] public static float AIAcceptableDistanceFromCenterModifier = 0.8f; // how close to the center of the map the aid will go, the current distance is multiplied by this 80%

        [DataMemberAttribute] public static float AIRandomTurnTimerMin = 2.0f;// minimum number of seconds an AI will travel until it tries to randomly switch between left and right turns
        [DataMemberAttribute] public static float AIRandomTurnTimerMax = 5.0f;// maximum number of seconds an AI will travel until it tries to randomly switch between left and right turns

        [DataMemberAttribute] public static float AILongDistanceTimerMin = 10.0f;// minimum time until an ai will decide it needs to find a new target
        [DataMemberAttribute] public static float AILongDistanceTimerMax = 20.0f;// maximum time until an ai will decide it needs to find a new target

        [DataMemberAttribute] public static float AIShortDistanceTimerMin = 3.0f; // minimum time until an ai will decide to randomly stop following a target to go check something else out
        [DataMemberAttribute] public static float AIShortDistanceTimerMax = 8.0f; // maximum time until an ai will decide to randomly stop following a target to go check something else out

        [DataMemberAttribute] public static float AITimeShipHeardAfterNoise = 0.25f; // the rate at which an ai will think about a sound made near it

        [DataMemberAttribute] public static float AIAudioDetectionRadius = 300.0f; // the distance at which ships can hear noise from firing

        [DataMemberAttribute] public static float AIFireSidewaysDirectionModMin = 20.0f; // min distance to not fire straight at their target
        [DataMemberAttribute] public static float AIFireSidewaysDirectionModMax = 30.0f; // max distance to not fire straight at their target

        [DataMemberAttribute] public static float AIGetCloserDistance = 80.0f; // distance that ais will try to stop moving and sit in place and make shots 
        [DataMemberAttribute] public static float AIOvershootTimerMin = 0.3f; // how long the ais will not slow down even if they are near their target
        [DataMemberAttribute] public static float AIOvershootTimerMax = 1.0f; // how long the ais will not slow down even if they are near their target

        [DataMemberAttribute] public static float AIShipCollisionDistance = 10.0f; // how close to avoid colliding with other ships at
        [DataMemberAttribute] public static float AIRamThreshold = 50; // how healthy they need to be to ram other ships

        [DataMemberAttribute] public static float AIRamPercentChance = 25;


        [DataMemberAttribute] public static float AIShortRangeDetectShips = 65;
        [DataMemberAttribute] public static float AIEvaderTypeFleeThreshold = 99; // they will flee when in combat all the time


        [DataMemberAttribute] public static float AIZoneSentryCenterDistance = 100.0f;

        /// <summary>
        /// The seven type percents sum to 100 (30 + 30 + 10 + 5 + 10 + 10 + 5). Raising one without
        /// lowering another moves that total off 100.
        /// </summary>
        [DataMemberAttribute] public static float AIHunterTypePercent = 30;
        [DataMemberAttribute] public static float AITacticalTypePercent = 30;
        [DataMemberAttribute] public static float AIEvaderTypePercent = 10;
        [DataMemberAttribute] public static float AIMinerTypePercent = 5;
        [DataMemberAttribute] public static float AIJoyrideTypePercent = 10;
        [DataMemberAttribute] public static float AIDefenderTypePercent = 10;
        [DataMemberAttribute] public static float AIZoneSentryTypePercent = 5;


        [DataMemberAttribute] public static float AICrystalThrustDistance = 70;

        [DataMemberAttribute] public static float AICombatHaltDistanceMin = 15.0f;  // min distance the bots will try to be from their target
        [DataMemberAttribute] public static float AICombatHaltDistanceMax = 50.0f;  // max distance the bots will try to be from their target

        [DataMemberAttribute] public static float AIDefenderEnterOrbitDistance = 75.0f; // if a freighter is under attack, within this distance, a defender ship starts its defense behavior
        [DataMemberAttribute] public static float AIDefenderExitOrbitDistance = 100.0f;

        [DataMemberAttribute] public static float AIFreighterTargetPercent = 70.0f; // the percent chance an ai sees a freighter and attempts to attack it


        //asteroids


        [DataMemberAttribute] public static float AsteroidMaxVelocityPerAxis = 7; // maximum velocity each axis, note that if one is not 0, the log normal curve is compressed
        /// <summary>
        /// Written as a percent over 100, giving 0.2. The float literal keeps this from being
        /// integer division to 0.
        /// </summary>
        [DataMemberAttribute] public static float AsteroidChanceOfDamageInRedZonePerZoneUpdate = 20.0f / 100;
        [DataMemberAttribute] public static int AsteroidsInitialNumberOf = 200;

        /// <summary>
        /// Each size splits into this many pieces of the next smaller size.
        /// AsteroidsNumberSmallChildren multiplies the three.
        /// </summary>
        [DataMemberAttribute] public static int AsteroidXlCreatesLarge = 2;
        [DataMemberAttribute] public static int AsteroidLargeCreatesMedium = 2;
        [DataMemberAttribute] public static int AsteroidMediumCreatesSmall = 2;

        /// <summary>
        /// Static initializers run in declaration order, and the three factors above are already
        /// set here: 1 * 2 * 2 * 2 = 8.
        /// </summary>
        [DataMemberAttribute] public static int AsteroidsNumberSmallChildren = 1 * AsteroidXlCreatesLarge * AsteroidLargeCreatesMedium * AsteroidMediumCreatesSmall;
        [DataMemberAttribute] public static int AsteroidAttemptsToPlaceWithoutDamage = 3; // how many times the server will attempt to find a spot for an asteroid before simply placing it anywhere, even on top of other objects
        [DataMemberAttribute] public static float AsteroidCheckPlacementRadius = 3.0f; // when asteroids are being placed, they will look this close to see if there is a crystal that will be destroyed by an asteroid placed in such a location
        /// <summary>
        /// 8 small pieces per initial asteroid times 200 initial asteroids gives 1600.
        /// </summary>
        [DataMemberAttribute] public static int AsteroidPotentialAsteroids = AsteroidsNumberSmallChildren * AsteroidsInitialNumberOf;
        [DataMemberAttribute] public static int[] AsteroidHealthBySize = { ShipBulletDamage, ShipBulletDamage * 2, ShipBulletDamage*2, ShipBulletDamage * 3, 0 };
        /// <summary>
        /// Recomputed by UpdateConstants. Call that after changing any Max value so the index
        /// ranges stay back to back.
        /// </summary>
        public static int AsteroidStartIndex = FreighterStartIndex + MaxFreighters;
        

        // buffs - indices below must be ordered consistent with enum Sprites Sheet element order 
        // Speed, ShieldCap, ShieldRecharge, Weapons, EnergyCapacity, DoubleDamage, RadarShow, ZoneProtector, StatReduce

        [DataMemberAttribute] public static float BuffMaxSpeedPercentIncrease = 25; //SpeedBuff
        [DataMemberAttribute] public static float BuffShieldRechargeMultiplier = 2; // ShieldRechargeBuff
        [DataMemberAttribute] public static float BuffShieldRechargeDelayPercentModifier = 50; // ShieldRechargeBuff

        [DataMemberAttribute] public static float BuffShieldIncrease = 25; //ShieldCapBuff

        [DataMemberAttribute] public static float BuffFireRatePercentIncrease = 15; //WeaponsBuff

        [DataMemberAttribute] public static int BuffEnergyCapacityIncrease = 5; 

        [DataMemberAttribute] public static int BuffBulletDamageIncrease = 2; //DoubleDamageBuff
        [DataMemberAttribute] public static int BuffBulletDamageSizePercentIncrease = 15; //DoubleDamageBuff

        [DataMemberAttribute] public static int BuffRedZoneDamagePercentDecrease = 75; //ZoneProtectorBuff

        [DataMemberAttribute] public static float BuffRadarCloakedOpacityPercent = 0; // CloakedBuff

        [DataMemberAttribute] public static float BuffThrusterAnimScale = 1.15f; // ClientShip - if we ever need this per buff, move ot BuffSet as bytes

        public static int BuffStartIndex = HealthCrystalStartIndex + MaxCrystals; // must be last to let crystals be reusable

        [DataMemberAttribute] public static int BuffTooltipTimeToDisplayOnPickup = 5;

        //client settings
        [DataMemberAttribute] public static float ClientCameraLocation = 60;

        //freighter settings
        [DataMemberAttribute] public static int FreighterHealth = 300;
        [DataMemberAttribute] public static int FreighterMapBoundaryOffset = 300;
        [DataMemberAttribute] public static int PercentChanceFreighterStartsRedZone = 20;

        [DataMemberAttribute] public static float FreighterCloseDistance = 400;
        [DataMemberAttribute] public static float FreighterFarDistance = 800;
        [DataMemberAttribute] public static float FreighterDisappearDistance = 1200; // this is how far away from players before we recycle and reform the freighter

        /// <summary>
        /// The sum, 4 + 2 + 2 + 1 + 1 = 10, becomes MaxFreighters when UpdateConstants runs.
        /// </summary>
        [DataMemberAttribute] public static int[] FreighterCountByZone = new int[] { 4, 2, 2, 1, 1, 0, 0, 0 }; // keep a 0 at the end for setting bounds via zone index
        /// <summary>
        /// Ships use indices 0 to MaxShips - 1, so freighters begin right after them. Recomputed in
        /// UpdateConstants.
        /// </summary>
        public static int FreighterStartIndex = MaxShips;

        //health crystals
        [DataMemberAttribute] public static int HealthCrystalsSpawnedPerDrop = 2;
        [DataMemberAttribute] public static float HealthCrystalsLifeSpan = 30f;
        [DataMemberAttribute] public static int HealthCrystalValue = 5;
        /// <summary>
        /// Asteroids take MaxAsteroids slots, so crystals begin after them. Recomputed in
        /// UpdateConstants.
        /// </summary>
        public static int HealthCrystalStartIndex = AsteroidStartIndex + MaxAsteroids;

        /// <summary>
        /// Eight entries, the same count as FreighterCountByZone and RedZoneClosureRules.
        /// </summary>
        [DataMemberAttribute] public static int[] HealthToDepleteInRedZone = new int[] { 1, 2, 3, 4, 5, 6, 7, 8 };

        //map properties
        [DataMemberAttribute] public static int MapSizeX = 2333;
        [DataMemberAttribute] public static int MapSizeY = 2188;
        //matchmaker settings
        [DataMemberAttribute] public static float MatchmakerDeadmanTimeout = 60.0f;
        [DataMemberAttribute] public static float MatchmakerMinTimeBetweenWaits = 2f;
        [DataMemberAttribute] public static float MatchmakerMaxTimeBetweenWaits = 6.0f;
        [DataMemberAttribute] public static float MatchmakerLockExpirationTime = 60;


        //max values
        [DataMemberAttribute] public static int MaxAsteroidsPerSync = 25;
        [DataMemberAttribute] public static int MaxAsteroids = 500;
        /// <summary>
        /// Integer division: 500 / 4 = 125.
        /// </summary>
        [DataMemberAttribute] public static int MaxCrystals = MaxAsteroids / 4;
        /// <summary>
        /// Not a data member. UpdateConstants overwrites it with the FreighterCountByZone sum, so
        /// this 10 only stands until that call.
        /// </summary>
        public static int MaxFreighters = 10;
        [DataMemberAttribute] public static float MaxHealth = 100.0f;
        /// <summary>
        /// Recomputed at the end of UpdateConstants once MaxFreighters is known. With current
        /// values: 60 + 500 + 125 + 10 + 9 = 704.
        /// </summary>
        public static int MaxSpaceObjects = MaxShips + MaxAsteroids + MaxCrystals + MaxFreighters + MaxBuffs;
        [DataMemberAttribute] public static float MaxShield = 50;
        [DataMemberAttribute] public static int MaxEnergy = 20;  // this value defines the width of the energy bar , all things that are tied to the bar are in % so they scale with this value
        [DataMemberAttribute] public static int MaxShips = 60;
        [DataMemberAttribute] public static int MaxPacketSize = 25000;
        /// <summary>
        /// A const, so no serialized setting can change it. It matches the nine buff kinds listed
        /// above the buff values.
        /// </summary>
        public const int MaxBuffs = 9;

        //parallax vars

        [DataMemberAttribute] public static int MidgroundObjectCountMin = 100;
        [DataMemberAttribute] public static int MidgroundObjectCountMax = 200;
        [DataMemberAttribute] public static float MidgroundObjectMinDistance = 200;
        [DataMemberAttribute] public static bool MidgroundParallaxOn = true;
        [DataMemberAttribute] public static float MidgroundParallaxModifier = 300;


        [DataMemberAttribute] public static bool NetworkUseWebRTC = true;
        [DataMemberAttribute] public static float NetworkMinTimeSyncsForLaggingClient = 1f;
        [DataMemberAttribute] public static int NetworkLagSeqGap = 5;

        // #Star Controls
        [DataMemberAttribute] public static int ParallaxStarVersion = 3;
        [DataMemberAttribute] public static int ParallaxStarSpacingForVersion0 = 50;
        [DataMemberAttribute] public static float ParallaxStarSpacing = 120f;
        //parallax modifiers for version one of parallax
        [DataMemberAttribute] public static float ParallaxV1FarStarModifier = 3333f;
        [DataMemberAttribute] public static float ParallaxV1NearStarModifier = 222f;

        [DataMemberAttribute] public static float ParallaxV2FarStarModifier = 3f;
        [DataMemberAttribute] public static float ParallaxV2NearStarModifier = 2f;

        [DataMemberAttribute] public static int PlayerCountEarlyStartThreshold = 2;

        //radar vars
        [DataMemberAttribute] public static bool PlayZoneOnRadarOnly = true;
        [DataMemberAttribute] public static float RadarRotationSpeed = 2;
        //RadarColors
        [DataMemberAttribute] public static Vector4 RadarColorShip = Color.red;
        /// <summary>
        /// Color converts implicitly to Vector4 as (r, g, b, a).
        /// </summary>
        [DataMemberAttribute] public static Vector4 RadarColorShipWithBuff = Color.yellow;

        //redzone vars
        [DataMemberAttribute] public static Vector2[] RedZoneClosureRules = { new Vector2(50, 120), new Vector2(35, 90), new Vector2(20, 90), new Vector2(10, 90), new Vector2(5, 60), new Vector2(2, 60), new Vector2(1, 30), new Vector2(0, 0) };

        //ship fire vars
        [DataMemberAttribute] public static float SecondsBetweenValidFire = 0.25f;
        [DataMemberAttribute] public static float SecondsUntilOutsideMapDeath = 10.0f;
        //ship movement vars
        [DataMemberAttribute] public static float ShipThrustSpeed = 450.0f;
        [DataMemberAttribute] public static int ShipReversePercentage = 50;
        [DataMemberAttribute] public static bool ShipReverseShowThruster = false;
        [DataMemberAttribute] public static float ShipMaxSpeed = 55.0f;
        [DataMemberAttribute] public static float ShipRotateDelta = 8.5f;
        [DataMemberAttribute] public static float ShipRatioOfFireRateToEnergyRegen = 2f;
        [DataMemberAttribute] public static float ShipTopRotateSpeed = 9.5f;
        [DataMemberAttribute] public static int ShipSpawnRadius = 1500;
        public const string ShipWhiteTextureKey = "White";
        public const int ShipStartIndex = 0; 

        //ship bullet vars
        [DataMemberAttribute] public static int ShipBulletDamage = 10;
        [DataMemberAttribute] public static float ShipBulletSpeed = 85.0f;
        [DataMemberAttribute] public static float ShipBulletLifeSpan = 3.0f;

        //star vars
        [DataMemberAttribute] public static float StarCameraSpaceMultiplier = 26;

        //subsystem settings
        [DataMemberAttribute] public static bool SubsystemAsteroids = true;
        [DataMemberAttribute] public static bool SubsystemStars = true;
        [DataMemberAttribute] public static bool SubSystemMidground = true;
        [DataMemberAttribute] public static bool SubsystemParallax = true;

        //sync bubble vars
        [DataMemberAttribute] public static bool SyncBubbleActive = true;
        [DataMemberAttribute] public static float SyncBubbleRadius = 400.0f;
        public static float SyncBubbleRateComputation = (float)FPS3; // how often the bubbles are calculated, the items within them are permanent for one second, then check, this setting defines the timer for that check in seconds
        public static float SyncBubbleTimeForCatchup = 3.0f; // amount of time the second layer of a sync bubble will be gathering objects so the outside layer has time to prepare them as they enter


        //thruster vars
        [DataMemberAttribute] public static float ThrusterRotationAmount = 20.0f;
        [DataMemberAttribute] public static float ThrusterRotationSpeed = 400.0f;
        [DataMemberAttribute] public static bool ThrustersRotate = true;
        [DataMemberAttribute] public static bool ThrusterAnimationsActive = true;
        [DataMemberAttribute] public static float ThrusterSoundPercentFullVolume = 25.0f;
        [DataMemberAttribute] public static int ThrusterIonTrailType = 1;
        [DataMemberAttribute] public static float ThrusterIonTrailerOpacity0to1 = 0.5f;

        //timing vars that directly impact gameplay

        [DataMemberAttribute] public static float TimeToGameStart = 60f;
        [DataMemberAttribute] public static float TimeToGameFastStart = 10;
        /// <summary>
        /// FPS50 is 0.02 s, so a full position sync goes out up to 50 times a second.
        /// </summary>
        [DataMemberAttribute] public static float TimeBetweenAllPosSync = (float)FPS50;
        [DataMemberAttribute] public static float TimeBetweenSyncDeadAsteroids = (float)FPS30;
        [DataMemberAttribute] public static float TimeToSyncDeadAsteroidsForAfterDestruction = 5;
    

        /// <summary>
        /// Physics steps and frames share the 0.02 s interval with the position sync.
        /// </summary>
        [DataMemberAttribute] public static float TimeBetweenPhysicsSteps = (float)FPS50;
        [DataMemberAttribute] public static float TimeBetweenFrames = (float)FPS50;
      
        [DataMemberAttribute] public static float TimeBetweenAsteroidRespawn = 3;
        [DataMemberAttribute] public static float TimeBetweenAiDebugSends = 3.0f;
        [DataMemberAttribute] public static float TimeBetweenClientKeepAlive = 2.0f;
        public static float TimeBetweenEndGameAndReset = 15;
        [DataMemberAttribute] public static float TimeBetweenServerKeepAlive = 2.0f;
        [DataMemberAttribute] public static float TimeBetweenBuffPickups = 2.5f;


        [DataMemberAttribute] public static float TimeBetweenCrystalsBuffsSends = 0.25f;


        /// <summary>
        /// FPS25 is 0.04 s between input checks.
        /// </summary>
        [DataMemberAttribute] public static float TimeBetweenInputCheck = (float)FPS25;
        [DataMemberAttribute] public static float TimeBetweenPings = 3f;
        [DataMemberAttribute] public static float TimeBetweenServerDisconnectsDeadClients = 45f;
        /// <summary>
        /// Copied once when the type initializes. A later change to
        /// TimeBetweenServerDisconnectsDeadClients is not carried over here.
        /// </summary>
        [DataMemberAttribute] public static float TimeBetweenClientRealizesItsdisconnected = TimeBetweenServerDisconnectsDeadClients;

        [DataMemberAttribute] public static float TimeBetweenLagCounts = 5f;

        [DataMemberAttribute] public static float TimeBetweenStatsSends = 2f;
        [DataMemberAttribute] public static float TimeBetweenZoneClosureStarts = 5f;
        [DataMemberAttribute] public static float TimeBetweenRedZoneSyncs = 2f;
        [DataMemberAttribute] public static float TimeBetweenZoneChecks = 1f;
        /// <summary>
        /// A double, unlike the float timers around it. FPS15 is about 0.0667 s, or 15 moves a
        /// second.
        /// </summary>
        [DataMemberAttribute] public static double TimeBetweenZoneMovement = FPS15;
        [DataMemberAttribute] public static float TimeToFullyChargeShieldsSeconds = 3f;
        [DataMemberAttribute] public static float TimeOutOfCombatToStartShieldRecharge = 5f;
        /// <summary>
        /// float.MaxValue, so no timer counting toward this value reaches it in practice.
        /// </summary>
        [DataMemberAttribute] public static float TimeToShutDownServer = float.MaxValue;


        //UI Messages
        [DataMemberAttribute] public static string UIOutOfBoundsMessage = "WARNING: YOU ARE OUT OF BOUNDS PLEASE RETURN TO THE MAP OR YOU WILL BE DESTROYED IN {0} SECONDS";

        [DataMemberAttribute] public static string UIVictoryMessage = "Congratulations, You Won!";
        /// <summary>
        /// Color32 takes r, g, b, a as bytes from 0 to 255; 255 alpha is fully opaque.
        /// </summary>
        [DataMemberAttribute] public static Color32 UINormalCellColor = new Color32(255, 220, 85, 255);
        [DataMemberAttribute] public static Color32 UIInactiveCellColor = new Color32(230, 230, 230, 255);
        [DataMemberAttribute] public static Color32 UICriticalCellColor = new Color32(255, 147, 147, 255);
        [DataMemberAttribute] public static float UIEnergyBarSizeIncrease = 45.0f;
        [DataMemberAttribute] public static string URLHelp = "http://www.gamesite.example/help.htm";
        [DataMemberAttribute] public static string URLLegal = "http://www.gamesite.example/privacy.htm";
        [DataMemberAttribute] public static string URLDownload = "http://gamesite.example/files/desktopclient.zip";

        [DataMemberAttribute] public static float VelocityConstantModifierForCollisions = 0.2f;

        [DataMemberAttribute] public static float VictoryBehaviorTimerTurn = 5f;
        [DataMemberAttribute] public static float VictoryBehaviorTimerStraight = 1f;
        [DataMemberAttribute] public static float ViewportSizeIncrease = 45.0f;


        [DataMemberAttribute] public static bool ShipUseDualColors = false;

        #endregion

        /// <summary>
        /// Rebuilds the index layout from the Max counts. Each range starts where the previous one
        /// ends, so changing a Max value without calling this leaves ranges overlapping or gapped.
        /// With current values: ships 0-59, freighters 60-69, asteroids 70-569, crystals 570-694,
        /// buffs 695-703.
        /// </summary>
        public static void UpdateConstants()
        {
            //because the game is statically sized, we calculate all the index pointers programmatically
            FreighterStartIndex = MaxShips;
            AsteroidStartIndex = FreighterStartIndex + MaxFreighters;
            HealthCrystalStartIndex = AsteroidStartIndex + MaxAsteroids;
            BuffStartIndex = HealthCrystalStartIndex + MaxCrystals;

            // Reset before summing. Without the reset, each call would add the zone totals on top
            // of the previous value.
            MaxFreighters = 0;
            for (int i = 0; i < FreighterCountByZone.Length; i++)
            {
                MaxFreighters += FreighterCountByZone[i];
            }

            // Must come after the freighter sum above, since the total includes MaxFreighters.
            MaxSpaceObjects = MaxShips + MaxAsteroids + MaxCrystals + MaxFreighters + MaxBuffs;

            Debug.LogWarning(string.Format("{0} GameParameter.UpdateConstants()\n", Time.fixedTime) + "ClientVersion: " + ClientVersion + ", PlayFabBuildName: " + PlayFabBuildName + "\n"+
                string.Format("ShipStartIndex: {0}, MaxShip: {1}\n", ShipStartIndex, MaxShips) +
                string.Format("FreighterStartIndex: {0}, MaxFreighters: {1},\n", FreighterStartIndex, MaxFreighters) +
                string.Format("AsteroidStartIndex: {0},  MaxAsteroids: {1}\n", AsteroidStartIndex, MaxAsteroids) +
                string.Format("HealthCrystalStartIndex: {0}, MaxCrystals: {1}\n", HealthCrystalStartIndex, MaxCrystals) +
                string.Format("BuffStartIndex: {0}, MaxBuffs: {1}\n", BuffStartIndex, MaxBuffs)+
                string.Format("MaxSpaceObjects {0} ", MaxSpaceObjects));
        }

        /// <summary>
        /// With DataContract on the class, Json.NET includes only members marked DataMember.
        /// Unmarked fields such as the start indices are left out of the JSON.
        /// </summary>
        public string Serialize()
        {
            return JsonConvert.SerializeObject(this);
        }

        public static void Deserialize(string jsonString)
        {
            JsonConvert.DeserializeObject<GameParameters>(jsonString);
        }


    }
}
