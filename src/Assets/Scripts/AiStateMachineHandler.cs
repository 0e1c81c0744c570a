/*
 * Steering logic for one computer-controlled ship. Each method reads the ship's transform, the
 * zone objects and nearby colliders, then sets four private input flags (rotateLeft, rotateRight,
 * thrustInput, fireInput), which MachineUpdate clears at the start of every call. On its first
 * call MachineUpdate only rolls a personality subtype and returns. On later calls it fills in
 * search, targeting, flee and distance settings that stay fixed once set, refreshes ship.MyTarget
 * with the nearest ship and may re-roll the avoidance side. Most steering methods share one
 * bearing calculation, treating a band around a relative angle of 90 degrees as on course, and
 * their timers are absolute Time.fixedTime deadlines kept in fields between calls.
 */
using System;
using UnityEngine;

namespace Assets.Scripts
{
    internal class AiStateMachineHandler
    {
        private enum AIState
        {
            Searching,
            Fleeing,
            TrackingTarget,
            Mining,
            CollectingCrystals,
            ReturningFromRedZone,
            HeadTowardsSafeZone,
            CollectBuff,
        }
        /// <summary>
        /// Default means no subtype has been rolled yet; MachineUpdate replaces it on its first
        /// call and never sets it back.
        /// </summary>
        private enum AISubtypes
        {
            Default,
            Hunter,
            Evader,
            Miner,
            Tactical,
            ZoneSentry,
            Joyride,
            Defender
        }
        /// <summary>
        /// Only Left and Right are ever rolled, since Range(1, 3) yields 1 or 2; None lasts only
        /// until the first roll. The chosen side also sets the zone sentry's spin direction and the
        /// sign of the flanking offset in SidewaysTargeting.
        /// </summary>
        private enum ObstacleAvoidanceDirections
        {
            None,
            Left,
            Right
        }
        /// <summary>
        /// None marks an unchosen behavior; the random pick in MachineUpdate starts at index 1, so
        /// it can never land on None.
        /// </summary>
        private enum SearchBehavior
        {
            None,
            Random,
            GoToPoint,
            WideRangeSearch,
            ShortRangeSearch,
            SafeZoneCenterSearch,
            AudioSearch,
            DefenderSearch
        }
        /// <summary>
        /// None marks an unchosen behavior; the random pick starts at 1, so it yields only
        /// Straightforward or Flanking.
        /// </summary>
        private enum TargetBehaviors
        {
            None,
            Straightforward,
            Flanking
        }

        private AIState currentState;

        private Ship ship;

        /// <summary>
        /// Holds 0 while no obstacle is seen; SetAvoidanceDirection stores 1 or 2 here and keeps it
        /// until the path clears.
        /// </summary>
        private int AvoidCollisionDirection;

        private ObstacleAvoidanceDirections ObstacleAvoidanceSwitch;

        /// <summary>
        /// The four input flags are what this class produces: MachineUpdate clears them on each
        /// call and the behavior methods set them.
        /// </summary>
        private bool rotateLeft;

        private bool rotateRight;

        private bool thrustInput;

        private bool fireInput;

        private bool UsedPlaceholder;

        private SearchBehavior SearchBehaviorSelection;

        /// <summary>
        /// Only counts as a destination while SearchPointSelected is true; GoToPointSearch clears
        /// that flag to ask for a new point on its next call.
        /// </summary>
        private Vector3 SearchPoint;

        private bool SearchPointSelected;

        /// <summary>
        /// Absolute Time.fixedTime deadline that ends either the current turn or the current
        /// straight run in WideRangeSearch. It starts at 0, so the first call begins a turn at
        /// once.
        /// </summary>
        private float WideRangeTimer;

        /// <summary>
        /// Shared by WideRangeSearch and ShortRangeSearch, so a turn left unfinished in one carries
        /// over when the other runs.
        /// </summary>
        private bool SearchBehaviorTurning;

        /// <summary>
        /// 0 turns right and 1 turns left.
        /// </summary>
        private int SearchBehaviorTurnType;

        private float ShortRangeTimer;

        /// <summary>
        /// Deadline before which SidewaysTargeting keeps thrusting straight instead of re-aiming at
        /// the target.
        /// </summary>
        private float OvershootTimer;

        /// <summary>
        /// RamEnemy clears this once the ship gets within collision distance of the enemy.
        /// </summary>
        private bool Ram;

        private bool RamDecided;

        private GameObject myFreighter;

        private TargetBehaviors TargetBehaviorSelection;

        private AISubtypes AISubtypeSelection;

        private bool GetSubtype;

        /// <summary>
        /// False while travelling to the safe-zone center, true while holding near it and firing.
        /// </summary>
        private bool ZoneSentryFireMode;

        /// <summary>
        /// Zero means not yet rolled; once set, TrackTarget stops thrusting when the ship is inside
        /// this distance of its target.
        /// </summary>
        private float CombatHaltDistance;

        /// <summary>
        /// Zero means not yet rolled; SidewaysTargeting adds this value to the aligned band, or
        /// subtracts it, so the ship aims off to one side.
        /// </summary>
        private float FlankingDirectionMod;

        /// <summary>
        /// Hysteresis flag for DefendFreighter: set inside the enter distance and cleared only
        /// beyond the exit distance.
        /// </summary>
        private bool OrbitingFreighter;

        private bool HuntFreighters;

        /// <summary>
        /// Makes the freighter decision in MachineUpdate happen once per handler.
        /// </summary>
        private bool FreighterBehaviorSet;

        /// <summary>
        /// Last heard ship position for AudioSearch. Vector3.zero stands for no sound target, so a
        /// source lying exactly at the origin reads as none.
        /// </summary>
        private Vector3 SoundTarget = Vector3.zero;

        /// <summary>
        /// -1 marks an unset threshold; MachineUpdate replaces it once with a value that depends on
        /// the subtype.
        /// </summary>
        private float FleeThreshold = -1f;

        /// <summary>
        /// Stores the ship and puts the four enum selections into their unset state; the other
        /// unset markers (FleeThreshold -1, zero distances, false flags) come from the field
        /// initial values.
        /// </summary>
        public AiStateMachineHandler(Ship myShip)
        {
            ship = myShip;
            SearchBehaviorSelection = SearchBehavior.None;
            ObstacleAvoidanceSwitch = ObstacleAvoidanceDirections.None;
            TargetBehaviorSelection = TargetBehaviors.None;
            AISubtypeSelection = AISubtypes.Default;
        }
        public void MachineUpdate()
        {
            // Inputs start cleared on every call, so a behavior that sets no flag leaves all four
            // inputs off.
            ship.DebugInfo = "";
            rotateLeft = false;
            rotateRight = false;
            thrustInput = false;
            fireInput = false;
            UsedPlaceholder = false;
            // Set true on every call, so the subtype roll below depends only on the subtype still
            // being Default.
            GetSubtype = true;

            // The thresholds are cumulative. With, say, Hunter 20 and Tactical 10, a roll of 25
            // fails the first test (25 < 20) and passes the second (25 < 30), giving Tactical. A
            // roll past the sum of all listed percentages falls through to ZoneSentry.
            if (AISubtypeSelection == AISubtypes.Default && GetSubtype)
            {
                float rand = UnityEngine.Random.value * 100;
                if (rand < GameParameters.AIHunterTypePercent)
                {
                    AISubtypeSelection = AISubtypes.Hunter;
                }
                else if (rand < GameParameters.AIHunterTypePercent + GameParameters.AITacticalTypePercent)
                {
                    AISubtypeSelection = AISubtypes.Tactical;
                }
                else if (rand < GameParameters.AIHunterTypePercent + GameParameters.AITacticalTypePercent + GameParameters.AIEvaderTypePercent)
                {
                    AISubtypeSelection = AISubtypes.Evader;
                }
                else if (rand < GameParameters.AIHunterTypePercent + GameParameters.AITacticalTypePercent + GameParameters.AIEvaderTypePercent + GameParameters.AIMinerTypePercent)
                {
                    AISubtypeSelection = AISubtypes.Miner;
                }
                else if (rand < GameParameters.AIHunterTypePercent + GameParameters.AITacticalTypePercent + GameParameters.AIEvaderTypePercent + GameParameters.AIMinerTypePercent + GameParameters.AIJoyrideTypePercent)
                {
                    AISubtypeSelection = AISubtypes.Joyride;
                }
                else if (rand < GameParameters.AIHunterTypePercent + GameParameters.AITacticalTypePercent + GameParameters.AIEvaderTypePercent + GameParameters.AIMinerTypePercent + GameParameters.AIJoyrideTypePercent + GameParameters.AIDefenderTypePercent)
                {
                    AISubtypeSelection = AISubtypes.Defender;
                }
                else
                {
                    AISubtypeSelection = AISubtypes.ZoneSentry;
                }
                // The first call only chooses a subtype; settings and target detection start on
                // the next call.
                return;
            }

            if (SearchBehaviorSelection == SearchBehavior.None)
            {
                // The int Range excludes its max, so eight names give a draw of 1..7 that skips
                // None. The subtype checks below then override it, which leaves the random pick in
                // force only for Evader, Miner and ZoneSentry ships.
                SearchBehaviorSelection = (SearchBehavior)UnityEngine.Random.Range(1, Enum.GetNames(typeof(SearchBehavior)).Length);

                if (AISubtypeSelection == AISubtypes.Hunter)
                    SearchBehaviorSelection = SearchBehavior.ShortRangeSearch;
                else if (AISubtypeSelection == AISubtypes.Tactical)
                    SearchBehaviorSelection = SearchBehavior.AudioSearch;
                else if (AISubtypeSelection == AISubtypes.Joyride)
                    SearchBehaviorSelection = SearchBehavior.WideRangeSearch;
                else if (AISubtypeSelection == AISubtypes.Defender)
                    SearchBehaviorSelection = SearchBehavior.DefenderSearch;
            }

            if (TargetBehaviorSelection == TargetBehaviors.None)
            {
                // Draws 1 or 2; Hunter and Tactical then force their own choice, and other
                // subtypes keep the random one.
                TargetBehaviorSelection = (TargetBehaviors)UnityEngine.Random.Range(1, Enum.GetNames(typeof(TargetBehaviors)).Length);
                if (AISubtypeSelection == AISubtypes.Hunter)
                {
                    TargetBehaviorSelection = TargetBehaviors.Straightforward;
                }
                else if (AISubtypeSelection == AISubtypes.Tactical)
                {
                    TargetBehaviorSelection = TargetBehaviors.Flanking;
                }
            }
            // Evaders get their own threshold, hunters get 0, and every other subtype gets the
            // general AIFleeThreshold.
            if (FleeThreshold == -1)
            {
                if (AISubtypeSelection == AISubtypes.Evader)
                    FleeThreshold = GameParameters.AIEvaderTypeFleeThreshold;
                else if (AISubtypeSelection == AISubtypes.Hunter)
                    FleeThreshold = 0;
                else
                    FleeThreshold = GameParameters.AIFleeThreshold;
            }
            // A roll that returns exactly 0 is rolled again on the next call, because 0 is also
            // the unset marker; the same holds for FlankingDirectionMod below.
            if (CombatHaltDistance == 0)
            {
                CombatHaltDistance = UnityEngine.Random.Range(GameParameters.AICombatHaltDistanceMin, GameParameters.AICombatHaltDistanceMax);
            }
            if (FlankingDirectionMod == 0)
            {
                FlankingDirectionMod = UnityEngine.Random.Range(GameParameters.AIFireSidewaysDirectionModMin, GameParameters.AIFireSidewaysDirectionModMax);
            }
            // Decided once: Hunter and Tactical always hunt freighters, Evader and Defender never
            // do, and the rest hunt when a 0..100 roll is at or below AIFreighterTargetPercent, so
            // a value of 100 always hunts.
            if (!FreighterBehaviorSet)
            {
                if (AISubtypeSelection == AISubtypes.Hunter || AISubtypeSelection == AISubtypes.Tactical)
                {
                    HuntFreighters = true;
                }
                else if (AISubtypeSelection == AISubtypes.Evader || AISubtypeSelection == AISubtypes.Defender)
                {
                    HuntFreighters = false;
                }
                else if (UnityEngine.Random.value * 100 <= GameParameters.AIFreighterTargetPercent)
                {
                    HuntFreighters = true;
                }
                else
                {
                    HuntFreighters = false;
                }
                FreighterBehaviorSet = true;
            }
            // Overwritten on every call with the nearest detected ship, or with null when none is
            // in range.
            ship.MyTarget = DetectShips();


            // Rolls Left or Right when the side is unset, and otherwise with a 1% chance per call,
            // so the preferred dodge side may change over time.
            if (ObstacleAvoidanceSwitch == ObstacleAvoidanceDirections.None || UnityEngine.Random.value < 0.01f)
            {
                ObstacleAvoidanceSwitch = (ObstacleAvoidanceDirections)UnityEngine.Random.Range(1, 3);
            }
        }

        private bool IsInRedZone()
        {
            return ship.IsInsideRedZone();
        }

        private bool IsBeingAttacked()
        {
            return ship.IsInCombat();
        }

        /// <summary>
        /// Always thrusts. With an obstacle ahead it turns toward the stored avoidance side and
        /// skips steering; otherwise it steers toward the safe zone.
        /// </summary>
        private void ReturnToSafeZone()
        {
            thrustInput = true;
            if (DetectObstacle())
            {
                // If the switch is still None, neither branch runs and the ship thrusts without
                // turning.
                if (ObstacleAvoidanceSwitch == ObstacleAvoidanceDirections.Left)
                {
                    rotateLeft = true;
                    rotateRight = false;
                    return;
                }
                else if (ObstacleAvoidanceSwitch == ObstacleAvoidanceDirections.Right)
                {
                    rotateLeft = false;
                    rotateRight = true;
                    return;
                }
            }

            else
            {
                // The Vector3 difference converts to Vector2 here, dropping z, so the bearing lies
                // purely in the XY plane.
                Vector2 conversion = PlaceZones.instance.safeZone.transform.position - ship.transform.position;
                // Atan2 gives the world bearing from the ship to the target in degrees, in
                // -180..180: a target straight up along +y gives 90, and one along +x gives 0.
                float rotationDegrees = Mathf.Atan2(conversion.y, conversion.x) * Mathf.Rad2Deg;
                // Maps the -180..180 output onto 0..360, e.g. -90 becomes 270.
                float convertedClamp = rotationDegrees < 0 ? 360f + rotationDegrees : rotationDegrees;
                // Steering only happens when the world bearing to the zone is above 10 degrees;
                // for bearings of 0..10 no turn flag is set on this call.
                if (convertedClamp > 10)
                {
                    // Relative bearing. For a ship rotation within 0..360, adding 360 keeps the
                    // value non-negative before the modulo. Example: zone bearing 120 and ship
                    // rotation 30 give (120 - 30 + 360) % 360 = 90, which falls in the dead band
                    // and sets no turn.
                    float convertedRotation = (convertedClamp - ship.GetRotation() + 360) % 360;
                    rotateLeft = false;
                    rotateRight = false;
                    // 100..270 turns left, above 270 or up to 80 turns right, and 80..100 leaves
                    // both flags off; a zone straight behind, at 270, turns left.
                    if (convertedRotation <= 270 && convertedRotation >= 100)
                    {
                        rotateLeft = true;
                        rotateRight = false;
                    }
                    else if (convertedRotation > 270 || convertedRotation <= 80)
                    {
                        rotateRight = true;
                        rotateLeft = false;
                    }
                }
            }
            return;
        }

        private void Flee(GameObject NearestCrystal)
        {
            // Set only when the escape heading falls in the dead band; gates the rolling of a new
            // evasive maneuver.
            bool Aligned = false;
            thrustInput = true;
            // Detects the nearest ship again here rather than reading ship.MyTarget.
            GameObject ClosestShip = DetectShips();
            // A visible crystal takes priority over running; CollectCrystals does the steering,
            // and thrust stays on because it was already set.
            if (NearestCrystal != null)
            {
                CollectCrystals(NearestCrystal);
                return;
            }
            else
            {
                Vector2 conversion = Vector2.zero;
                bool ReturningFromRedZone = false;
                // Allowed radius around the red-zone center: the absolute x scale times the
                // modifier, squared so it can be compared with sqrMagnitude.
                float distX = Mathf.Abs(PlaceZones.instance.redZone.transform.localScale.x) * GameParameters.AIAcceptableDistanceFromCenterModifier;
                float dist = distX * distX;
                // Only a ship that is outside the safe zone and beyond that radius heads for the
                // safe zone instead of away from the nearest ship.
                if (GameController.instance.AllSpaceGameObjects[ship.SpaceObjectId].IsOutsideOfSafeZone())
                {
                    if ((PlaceZones.instance.redZone.transform.position - ship.transform.position).sqrMagnitude > dist)
                    {
                        conversion = PlaceZones.instance.safeZone.transform.position - ship.transform.position;
                        ReturningFromRedZone = true;
                    }
                }
                if (ClosestShip != null)
                {
                    //Flee from closest ship
                    if (!ReturningFromRedZone)
                    {
                        // Pointing from the other ship to this one, so steering along it moves
                        // directly away.
                        conversion = ship.transform.position - ClosestShip.transform.position;
                    }
                    //Rotate away from closest ship
                    float rotationDegrees = Mathf.Atan2(conversion.y, conversion.x) * Mathf.Rad2Deg;
                    float convertedClamp = rotationDegrees < 0 ? 360f + rotationDegrees : rotationDegrees;
                    float convertedRotation = (convertedClamp - ship.GetRotation() + 360) % 360;

                    // The dead band is 87..93 exclusive; inside it the ship is pointing along the
                    // escape vector.
                    if (convertedRotation <= 270 && convertedRotation >= 93)
                    {
                        rotateLeft = true;
                        rotateRight = false;
                    }
                    else if (convertedRotation > 270 || convertedRotation <= 87)
                    {
                        rotateRight = true;
                        rotateLeft = false;
                    }
                    else
                    {
                        Aligned = true;
                    }
                    // A new evasive maneuver is rolled only once the previous timer has run out
                    // and the ship is aligned; until then the steering above stays in force.
                    // Range(0, 4) gives 0..3.
                    if (Time.fixedTime >= ship.EvasionTimer)
                    {
                        if (Aligned)
                        {
                            ship.EvasiveManeuver = UnityEngine.Random.Range(0, 4);
                            ship.EvasionTimer = Time.fixedTime + UnityEngine.Random.Range(GameParameters.AIEvadeTimerMin, GameParameters.AIEvadeTimerMax);

                        }
                    }
                    else
                    {
                        // While the timer runs the maneuver overrides the flee steering: 0 turns
                        // left, 1 turns right, and 2 or 3 fly straight.
                        if (ship.EvasiveManeuver == 0)
                        {
                            rotateLeft = true;
                            rotateRight = false;
                        }
                        else if (ship.EvasiveManeuver == 1)
                        {
                            rotateRight = true;
                            rotateLeft = false;
                        }
                        else
                        {
                            rotateRight = false;
                            rotateLeft = false;
                        }
                    }
                    return;
                }
                else
                {
                    // With no ship nearby, leaving the unsafe area comes first, then mining the
                    // nearest asteroid outside the red zone, then the ship's own PlaceholderAI
                    // routine.
                    if (ship.IsOutsideOfSafeZone())
                    {
                        HeadTowardsSafeZone();
                        return;
                    }
                    else
                    {
                        GameObject nearestAsteroid = DetectAsteroids();
                        if (nearestAsteroid != null)
                        {
                            MineAsteroids(nearestAsteroid);
                            return;
                        }
                        else
                        {
                            ship.PlaceholderAI();
                        }
                    }
                }
            }

        }

        /// <summary>
        /// A null asteroid does nothing, leaving the inputs as they were.
        /// </summary>
        public void MineAsteroids(GameObject TargetAsteroid)
        {
            GameObject nearestAsteroid = TargetAsteroid;
            if (nearestAsteroid != null)
            {
                Vector2 conversion = nearestAsteroid.transform.position - ship.transform.position;
                float rotationDegrees = Mathf.Atan2(conversion.y, conversion.x) * Mathf.Rad2Deg;
                float convertedClamp = rotationDegrees < 0 ? 360f + rotationDegrees : rotationDegrees;
                float convertedRotation = (convertedClamp - ship.GetRotation() + 360) % 360;

                // The dead band is 88..92 exclusive; the ship fires only when aligned and within
                // AIAsteroidMiningFireDistance.
                if (convertedRotation <= 270 && convertedRotation >= 92)
                {
                    rotateLeft = true;
                    rotateRight = false;
                }
                else if (convertedRotation > 270 || convertedRotation <= 88)
                {
                    rotateRight = true;
                    rotateLeft = false;
                }
                else if ((nearestAsteroid.transform.position - ship.transform.position).sqrMagnitude <= Mathf.Pow(GameParameters.AIAsteroidMiningFireDistance, 2))
                {
                    fireInput = true;
                }

                // Thrust is decided apart from aiming: the ship closes in while beyond the move
                // distance and stops thrusting inside it, even if it is still turning.
                if ((nearestAsteroid.transform.position - ship.transform.position).sqrMagnitude > Mathf.Pow(GameParameters.AIAsteroidMiningMoveDistance, 2))
                {
                    thrustInput = true;
                }
                else
                {
                    thrustInput = false;
                }
            }
        }

        /// <summary>
        /// NearestCrystal must be non-null, because it is read at once. Thrust comes on when
        /// aligned (87..93 exclusive), and also whenever the crystal is within
        /// AICrystalThrustDistance, so a close crystal is chased even while turning.
        /// </summary>
        public void CollectCrystals(GameObject NearestCrystal)
        {
            Vector2 conversion = NearestCrystal.transform.position - ship.transform.position;
            float rotationDegrees = Mathf.Atan2(conversion.y, conversion.x) * Mathf.Rad2Deg;
            float convertedClamp = rotationDegrees < 0 ? 360f + rotationDegrees : rotationDegrees;
            float convertedRotation = (convertedClamp - ship.GetRotation() + 360) % 360;
            if (convertedRotation <= 270 && convertedRotation >= 93)
            {
                rotateLeft = true;
                rotateRight = false;
            }
            else if (convertedRotation > 270 || convertedRotation <= 87)
            {
                rotateRight = true;
                rotateLeft = false;
            }
            else
            {
                thrustInput = true;
            }

            if ((NearestCrystal.transform.position - ship.transform.position).sqrMagnitude < GameParameters.AICrystalThrustDistance * GameParameters.AICrystalThrustDistance)
            {
                thrustInput = true;
            }
        }

        /// <summary>
        /// Threat and Cover must be non-null whenever no obstacle is detected. With an obstacle and
        /// the switch still None, nothing is set.
        /// </summary>
        public void TakeCover(GameObject Threat, GameObject Cover)
        {
            if (DetectObstacle())
            {
                if (ObstacleAvoidanceSwitch == ObstacleAvoidanceDirections.Left)
                {
                    rotateLeft = true;
                    rotateRight = false;
                    thrustInput = true;
                    return;
                }
                else if (ObstacleAvoidanceSwitch == ObstacleAvoidanceDirections.Right)
                {
                    rotateLeft = false;
                    rotateRight = true;
                    thrustInput = true;
                    return;
                }
            }
            else
            {
                //move behind asteroid from threat
                Vector3 directionVector = (Cover.transform.position - Threat.transform.position).normalized;
                float distanceApart = Vector2.Distance(Threat.transform.position, Cover.transform.position);
                // A point on the far side of the cover from the threat, past the cover's center by
                // AIAsteroidCoverDistance. Example: threat (0,0), cover (10,0) and cover distance
                // 5 give a cover point of (15,0).
                Vector3 coverPoint = Threat.transform.position + directionVector * (distanceApart + GameParameters.AIAsteroidCoverDistance);
                Vector2 conversion = coverPoint - ship.transform.position;

                float rotationDegrees = Mathf.Atan2(conversion.y, conversion.x) * Mathf.Rad2Deg;
                float convertedClamp = rotationDegrees < 0 ? 360f + rotationDegrees : rotationDegrees;
                float convertedRotation = (convertedClamp - ship.GetRotation() + 360) % 360;

                // Strict comparisons make the aligned band 87..93 inclusive; the ship thrusts only
                // when aligned and farther than AICoverPointDistance from the cover point, so
                // thrust ends on arrival.
                if (convertedRotation <= 270 && convertedRotation > 93)
                {
                    rotateLeft = true;
                    rotateRight = false;
                }
                else if (convertedRotation > 270 || convertedRotation < 87)
                {
                    rotateRight = true;
                    rotateLeft = false;
                }
                else if ((coverPoint - ship.transform.position).sqrMagnitude > GameParameters.AICoverPointDistance * GameParameters.AICoverPointDistance)
                {
                    thrustInput = true;
                }
                return;
            }
        }

        /// <summary>
        /// Same bearing math as the other steering methods, with a wider 85..95 dead band; thrust
        /// stays on even while the ship turns.
        /// </summary>
        private void HeadTowardsSafeZone()
        {
            Vector2 conversion = PlaceZones.instance.safeZone.transform.position - ship.transform.position;
            float rotationDegrees = Mathf.Atan2(conversion.y, conversion.x) * Mathf.Rad2Deg;
            float convertedClamp = rotationDegrees < 0 ? 360f + rotationDegrees : rotationDegrees;
            float convertedRotation = (convertedClamp - ship.GetRotation() + 360) % 360;

            if (convertedRotation <= 270 && convertedRotation >= 95)
            {
                rotateLeft = true;
                rotateRight = false;
            }
            else if (convertedRotation > 270 || convertedRotation <= 85)
            {
                rotateRight = true;
                rotateLeft = false;
            }
            thrustInput = true;
        }

        private void GoToPointSearch()
        {
            GameObject redZone = PlaceZones.instance.redZone;

            if (!SearchPointSelected)
            {
                // Random point on each axis, drawn between plus and minus the red zone's scale
                // around its local position. The call that picks the point sets no inputs.
                SearchPoint = new Vector3(
                        redZone.transform.localPosition.x + UnityEngine.Random.Range(redZone.transform.localScale.x, -redZone.transform.localScale.x),
                        redZone.transform.localPosition.y + UnityEngine.Random.Range(redZone.transform.localScale.y, -redZone.transform.localScale.y),
                        0);
                SearchPointSelected = true;
            }
            else
            {
                // A point that tests as inside the red zone is dropped and rolled again on the
                // next call; only points outside it are flown to.
                if (!SpaceObject.IsInsideRedZone(SearchPoint))
                {
                    Vector2 conversion = SearchPoint - ship.transform.position;
                    float rotationDegrees = Mathf.Atan2(conversion.y, conversion.x) * Mathf.Rad2Deg;
                    float convertedClamp = rotationDegrees < 0 ? 360f + rotationDegrees : rotationDegrees;
                    float convertedRotation = (convertedClamp - ship.GetRotation() + 360) % 360;
                    if (convertedRotation <= 270 && convertedRotation >= 94)
                    {
                        rotateLeft = true;
                        rotateRight = false;
                    }
                    else if (convertedRotation > 270 || convertedRotation <= 86)
                    {
                        rotateRight = true;
                        rotateLeft = false;
                    }
                    thrustInput = true;
                    // The arrival radius is sqrt(200), about 14.1 units; reaching it asks for a
                    // new point.
                    if ((ship.transform.position - SearchPoint).sqrMagnitude < 200)
                        SearchPointSelected = false;
                }
                else
                {
                    SearchPointSelected = false;
                }
            }
        }

        /// <summary>
        /// Alternates between a turn lasting a random AIRandomTurnTimer span and a straight run
        /// lasting a random AILongDistanceTimer span, with thrust on throughout. Example: a turn
        /// started at t = 10 with a 1.5 draw lasts until 11.5, and the straight run then starts
        /// from 11.5.
        /// </summary>
        private void WideRangeSearch()
        {
            if (!SearchBehaviorTurning)
                if (Time.fixedTime >= WideRangeTimer)
                {
                    // Range(0, 2) yields 0 or 1.
                    SearchBehaviorTurnType = UnityEngine.Random.Range(0, 2);
                    SearchBehaviorTurning = true;
                    WideRangeTimer = Time.fixedTime + UnityEngine.Random.Range(GameParameters.AIRandomTurnTimerMin, GameParameters.AIRandomTurnTimerMax);
                }
            // Also runs in the call that started the turn, so turning begins at once.
            if (SearchBehaviorTurning)
                if (Time.fixedTime < WideRangeTimer)
                {
                    switch (SearchBehaviorTurnType)
                    {
                        case 0:
                            rotateRight = true;
                            break;
                        case 1:
                            rotateLeft = true;
                            break;
                        default:
                            break;
                    }
                }
            // When the turn deadline passes, the same timer field is reused as the straight-run
            // deadline.
            if (SearchBehaviorTurning)
                if (Time.fixedTime >= WideRangeTimer)
                {
                    WideRangeTimer = Time.fixedTime + UnityEngine.Random.Range(GameParameters.AILongDistanceTimerMin, GameParameters.AILongDistanceTimerMax);
                    SearchBehaviorTurning = false;
                }
            thrustInput = true;
        }

        /// <summary>
        /// Same turn and straight cycle as WideRangeSearch, but with its own deadline field and the
        /// short-distance straight-run range; the turning flags are shared with it.
        /// </summary>
        private void ShortRangeSearch()
        {
            if (!SearchBehaviorTurning)
                if (Time.fixedTime >= ShortRangeTimer)
                {
                    SearchBehaviorTurnType = UnityEngine.Random.Range(0, 2);
                    SearchBehaviorTurning = true;
                    ShortRangeTimer = Time.fixedTime + UnityEngine.Random.Range(GameParameters.AIRandomTurnTimerMin, GameParameters.AIRandomTurnTimerMax);
                }
            if (SearchBehaviorTurning)
                if (Time.fixedTime < ShortRangeTimer)
                {
                    switch (SearchBehaviorTurnType)
                    {
                        case 0:
                            rotateRight = true;
                            break;
                        case 1:
                            rotateLeft = true;
                            break;
                        default:
                            break;
                    }
                }
            if (SearchBehaviorTurning)
                if (Time.fixedTime >= ShortRangeTimer)
                {
                    ShortRangeTimer = Time.fixedTime + UnityEngine.Random.Range(GameParameters.AIShortDistanceTimerMin, GameParameters.AIShortDistanceTimerMax);
                    SearchBehaviorTurning = false;
                }
            thrustInput = true;
        }

        /// <summary>
        /// Steers toward the safe zone like HeadTowardsSafeZone, but with an 86..94 dead band.
        /// </summary>
        private void HeadToCenterSearch()
        {
            Vector2 conversion = PlaceZones.instance.safeZone.transform.position - ship.transform.position;
            float rotationDegrees = Mathf.Atan2(conversion.y, conversion.x) * Mathf.Rad2Deg;
            float convertedClamp = rotationDegrees < 0 ? 360f + rotationDegrees : rotationDegrees;
            float convertedRotation = (convertedClamp - ship.GetRotation() + 360) % 360;
            if (convertedRotation <= 270 && convertedRotation >= 94)
            {
                rotateLeft = true;
                rotateRight = false;
            }
            else if (convertedRotation > 270 || convertedRotation <= 86)
            {
                rotateRight = true;
                rotateLeft = false;
            }

            thrustInput = true;
        }

        private void AudioSearch()
        {
            // DetectSound keeps the current target unless it finds a nearer ship that made a
            // sound.
            SoundTarget = DetectSound(SoundTarget);
            if (SoundTarget != Vector3.zero)
            {
                Vector2 conversion = SoundTarget - ship.transform.position;
                float rotationDegrees = Mathf.Atan2(conversion.y, conversion.x) * Mathf.Rad2Deg;
                float convertedClamp = rotationDegrees < 0 ? 360f + rotationDegrees : rotationDegrees;
                float convertedRotation = (convertedClamp - ship.GetRotation() + 360) % 360;
                if (convertedRotation <= 270 && convertedRotation >= 94)
                {
                    rotateLeft = true;
                    rotateRight = false;
                }
                else if (convertedRotation > 270 || convertedRotation <= 86)
                {
                    rotateRight = true;
                    rotateLeft = false;
                }
                thrustInput = true;
                // Within 20 units (sqrMagnitude < 400) the sound counts as reached and is cleared,
                // so the next call listens afresh.
                if ((SoundTarget - ship.transform.position).sqrMagnitude < 400)
                    SoundTarget = Vector3.zero;
            }
            else
            {
                // With nothing heard it falls back to ShortRangeSearch and shares that method's
                // timers.
                ShortRangeSearch();
            }
        }

        /// <summary>
        /// ship.MyTarget must be non-null on entry, because it is read before the null checks
        /// below.
        /// </summary>
        private void SidewaysTargeting()
        {
            bool targetInSights = false;

            float FireSidewaysDirectionMod;
            // The flank side follows ObstacleAvoidanceSwitch: Right adds the offset, while Left or
            // None subtracts it.
            if (ObstacleAvoidanceSwitch == ObstacleAvoidanceDirections.Right)
            {
                FireSidewaysDirectionMod = FlankingDirectionMod;
            }
            else
            {
                FireSidewaysDirectionMod = -FlankingDirectionMod;
            }

            Vector3 enemyDirection = ship.transform.position - ship.MyTarget.transform.position;

            // A dot product of 0 or less means this ship lies on or behind the plane the target's
            // up vector faces. Together with fire range this is the in-position test, which is
            // separate from the TargetInSight raycast.
            if (Vector3.Dot(ship.MyTarget.transform.up, enemyDirection) <= 0 && (ship.transform.position - ship.MyTarget.transform.position).sqrMagnitude <= GameParameters.AIFireRange * GameParameters.AIFireRange)
            {
                targetInSights = true;
            }
            else
            {
                targetInSights = false;
            }
            if (!targetInSights)
            {
                if (ship.MyTarget != null)
                {
                    Vector2 conversion = ship.MyTarget.transform.position - ship.transform.position;
                    float rotationDegrees = Mathf.Atan2(conversion.y, conversion.x) * Mathf.Rad2Deg;
                    float convertedClamp = rotationDegrees < 0 ? 360f + rotationDegrees : rotationDegrees;
                    float convertedRotation = (convertedClamp - ship.GetRotation() + 360) % 360;
                    rotateRight = false;
                    rotateLeft = false;
                    // The aligned band shifts by the offset. With an offset of 20, left covers
                    // 111..270, right covers above 270 or up to 109, and 109..111 sets no turn, so
                    // the ship aims to one side of the target.
                    if (convertedRotation <= 270 && convertedRotation >= 91 + FireSidewaysDirectionMod)
                    {
                        rotateLeft = true;
                        rotateRight = false;
                    }
                    else if (convertedRotation > 270 || convertedRotation <= 89 + FireSidewaysDirectionMod)
                    {
                        rotateRight = true;
                        rotateLeft = false;
                    }
                    // One call in three inverts both turn flags, making the approach jitter; from
                    // an aligned state, where both are false, this sets both.
                    if (UnityEngine.Random.value < .333)
                    {
                        rotateRight = !rotateRight;
                        rotateLeft = !rotateLeft;
                    }
                }
                thrustInput = true;
                if (Vector3.Dot(ship.MyTarget.transform.up, enemyDirection) <= 0)
                {
                    if ((ship.transform.position - ship.MyTarget.transform.position).sqrMagnitude < GameParameters.AIFireRange * GameParameters.AIFireRange)
                    {
                        OvershootTimer = UnityEngine.Random.Range(GameParameters.AIOvershootTimerMin, GameParameters.AIOvershootTimerMax) + Time.fixedTime;
                    }
                }
            }
            else if (Time.fixedTime > OvershootTimer)
            {
                // In position and past the overshoot deadline, the ship aims straight at the
                // target with an 89..91 dead band.
                if (ship.MyTarget != null)
                {
                    Vector2 conversion = ship.MyTarget.transform.position - ship.transform.position;
                    float rotationDegrees = Mathf.Atan2(conversion.y, conversion.x) * Mathf.Rad2Deg;
                    float convertedClamp = rotationDegrees < 0 ? 360f + rotationDegrees : rotationDegrees;
                    float convertedRotation = (convertedClamp - ship.GetRotation() + 360) % 360;
                    if (convertedRotation <= 270 && convertedRotation >= 91)
                    {
                        rotateLeft = true;
                        rotateRight = false;
                    }
                    else if (convertedRotation > 270 || convertedRotation <= 89)
                    {
                        rotateRight = true;
                        rotateLeft = false;
                    }
                    // AIGetCloserDistance is compared with a squared distance as it stands, so it
                    // acts as a squared length.
                    if ((ship.transform.position - ship.MyTarget.transform.position).sqrMagnitude > GameParameters.AIGetCloserDistance)
                    {
                        thrustInput = true;
                    }
                }
            }
            else
            {
                // While the overshoot deadline runs, the ship keeps thrusting without turning.
                thrustInput = true;
            }
            // Fires on a raycast hit. With the shield at or above MaxShield - 1 there is also a
            // 10% chance per call to fire without a hit.
            fireInput = TargetInSight();
            if (!fireInput && ship.GetShield() >= GameParameters.MaxShield - 1)
                fireInput = UnityEngine.Random.value < .1;
        }

        private void TrackTarget()
        {
            bool targetInSights = TargetInSight();
            if (targetInSights)
            {
                fireInput = true;
            }
            if (!fireInput && ship.GetShield() >= GameParameters.MaxShield - 1)
                fireInput = UnityEngine.Random.value < .1;
            // Losing sight of a target seen on the previous call starts a reflex delay, during
            // which no turn is made.
            if (!targetInSights && ship.SawTargetLastFrame)
            {
                ship.ReflexTimer = Time.fixedTime + UnityEngine.Random.Range(GameParameters.AIReflexDelayMin, GameParameters.AIReflexDelayMax);
            }
            rotateRight = false;
            rotateLeft = false;
            if (ship.MyTarget != null && Time.fixedTime >= ship.ReflexTimer)
            {
                Vector2 conversion = ship.MyTarget.transform.position - ship.transform.position;
                float rotationDegrees = Mathf.Atan2(conversion.y, conversion.x) * Mathf.Rad2Deg;
                float convertedClamp = rotationDegrees < 0 ? 360f + rotationDegrees : rotationDegrees;
                // Turns only when the heading and the bearing minus 90 differ by more than 10
                // degrees. Example: rotation 0 and target bearing 90 give |0 - 90 + 90| = 0, so no
                // turn.
                if (Mathf.Abs(ship.GetRotation() - convertedClamp + 90) > 10)
                {
                    float convertedRotation = (convertedClamp - ship.GetRotation() + 360) % 360;
                    // Turns left for 91..270 and right otherwise; rotateRight mirrors rotateLeft,
                    // so once turning is allowed exactly one flag is set. A 0.5% chance flips the
                    // side to weave.
                    rotateLeft = convertedRotation <= 270 && convertedRotation >= 91;
                    rotateLeft = UnityEngine.Random.value <= .005 ? !rotateLeft : rotateLeft; //weave
                    rotateRight = !rotateLeft;
                }
            }
            if (ship.MyTarget != null)
            {
                // Thrusts until within CombatHaltDistance of the target, then holds off.
                if ((ship.transform.position - ship.MyTarget.transform.position).sqrMagnitude > CombatHaltDistance * CombatHaltDistance)
                {
                    thrustInput = true;
                }
                else
                {
                    thrustInput = false;
                }
            }

            // Written last so that the reflex check above compares against the previous call's
            // sight state.
            ship.SawTargetLastFrame = targetInSights;
        }

        /// <summary>
        /// Enemy must be non-null. Steers at it with an 89..91 dead band at full thrust, and clears
        /// Ram once within AIShipCollisionDistance.
        /// </summary>
        private void RamEnemy(GameObject Enemy)
        {
            Vector2 conversion = Enemy.transform.position - ship.transform.position;
            float rotationDegrees = Mathf.Atan2(conversion.y, conversion.x) * Mathf.Rad2Deg;
            float convertedClamp = rotationDegrees < 0 ? 360f + rotationDegrees : rotationDegrees;
            float convertedRotation = (convertedClamp - ship.GetRotation() + 360) % 360;
            if (convertedRotation <= 270 && convertedRotation >= 91)
            {
                rotateLeft = true;
                rotateRight = false;
            }
            else if (convertedRotation > 270 || convertedRotation <= 89)
            {
                rotateRight = true;
                rotateLeft = false;
            }
            thrustInput = true;
            if ((Enemy.transform.position - ship.transform.position).sqrMagnitude < GameParameters.AIShipCollisionDistance * GameParameters.AIShipCollisionDistance)
            {
                //Collided
                Ram = false;
            }

        }

        private void ZoneSentryBehavior()
        {
            // Travel mode steers to the safe-zone center with an 86..94 dead band and switches to
            // fire mode within AIZoneSentryCenterDistance; fire mode switches back once the ship
            // drifts beyond that distance.
            Vector3 Center = PlaceZones.instance.safeZone.transform.position;
            if (!ZoneSentryFireMode)
            {
                Vector2 conversion = Center - ship.transform.position;
                float rotationDegrees = Mathf.Atan2(conversion.y, conversion.x) * Mathf.Rad2Deg;
                float convertedClamp = rotationDegrees < 0 ? 360f + rotationDegrees : rotationDegrees;
                float convertedRotation = (convertedClamp - ship.GetRotation() + 360) % 360;
                if (convertedRotation <= 270 && convertedRotation >= 94)
                {
                    rotateLeft = true;
                    rotateRight = false;
                }
                else if (convertedRotation > 270 || convertedRotation <= 86)
                {
                    rotateRight = true;
                    rotateLeft = false;
                }
                thrustInput = true;
                if ((Center - ship.transform.position).sqrMagnitude <= GameParameters.AIZoneSentryCenterDistance * GameParameters.AIZoneSentryCenterDistance)
                {
                    ZoneSentryFireMode = true;
                }
            }
            else
            {
                if (ZoneSentryFireMode)
                {
                    // With no target, the ship spins toward the avoidance side. Fire mode sets no
                    // thrust at all.
                    if (ship.MyTarget == null)
                    {
                        if (ObstacleAvoidanceSwitch == ObstacleAvoidanceDirections.Left)
                        {
                            rotateLeft = true;
                        }
                        else if (ObstacleAvoidanceSwitch == ObstacleAvoidanceDirections.Right)
                        {
                            rotateRight = true;
                        }
                    }
                    else
                    {
                        Vector2 conversion = ship.MyTarget.transform.position - ship.transform.position;
                        float rotationDegrees = Mathf.Atan2(conversion.y, conversion.x) * Mathf.Rad2Deg;
                        float convertedClamp = rotationDegrees < 0 ? 360f + rotationDegrees : rotationDegrees;
                        float convertedRotation = (convertedClamp - ship.GetRotation() + 360) % 360;
                        if (convertedRotation <= 270 && convertedRotation >= 91)
                        {
                            rotateLeft = true;
                            rotateRight = false;
                        }
                        else if (convertedRotation > 270 || convertedRotation <= 89)
                        {
                            rotateRight = true;
                            rotateLeft = false;
                        }
                    }
                    // Fires on every call in this mode, whether or not anything is lined up.
                    fireInput = true;
                    if ((Center - ship.transform.position).sqrMagnitude > GameParameters.AIZoneSentryCenterDistance * GameParameters.AIZoneSentryCenterDistance)
                    {
                        ZoneSentryFireMode = false;
                    }
                }
            }
        }

        /// <summary>
        /// The parameter hides the myFreighter field. A null freighter sets nothing; otherwise
        /// thrust is always on.
        /// </summary>
        private void DefendFreighter(GameObject myFreighter)
        {
            if (myFreighter != null)
            {
                float distanceFromFreighter = (myFreighter.transform.position - ship.transform.position).sqrMagnitude;
                // Entering and leaving orbit use separate distances. With an enter distance of 10
                // and an exit distance of 15, orbit starts below 10 and ends only past 15, so the
                // ship does not flicker between modes at the edge. Both are compared squared.
                if (!OrbitingFreighter && distanceFromFreighter < GameParameters.AIDefenderEnterOrbitDistance * GameParameters.AIDefenderEnterOrbitDistance)
                {
                    OrbitingFreighter = true;
                }
                if (OrbitingFreighter && distanceFromFreighter > GameParameters.AIDefenderExitOrbitDistance * GameParameters.AIDefenderExitOrbitDistance)
                {
                    OrbitingFreighter = false;
                }
                if (!OrbitingFreighter)
                {
                    Vector2 conversion = myFreighter.transform.position - ship.transform.position;
                    float rotationDegrees = Mathf.Atan2(conversion.y, conversion.x) * Mathf.Rad2Deg;
                    float convertedClamp = rotationDegrees < 0 ? 360f + rotationDegrees : rotationDegrees;
                    float convertedRotation = (convertedClamp - ship.GetRotation() + 360) % 360;
                    if (convertedRotation <= 270 && convertedRotation >= 93)
                    {
                        rotateLeft = true;
                        rotateRight = false;
                    }
                    else if (convertedRotation > 270 || convertedRotation <= 87)
                    {
                        rotateRight = true;
                        rotateLeft = false;
                    }
                }
                else
                {
                    Vector2 conversion = myFreighter.transform.position - ship.transform.position;
                    float rotationDegrees = Mathf.Atan2(conversion.y, conversion.x) * Mathf.Rad2Deg;
                    float convertedClamp = rotationDegrees < 0 ? 360f + rotationDegrees : rotationDegrees;
                    float convertedRotation = (convertedClamp - ship.GetRotation() + 360) % 360;
                    // Keeps the freighter near a relative bearing of 180, a quarter turn from the
                    // 90-degree forward band, so steady thrust carries the ship around it.
                    // 181..360 turns left, 0..179 turns right, and the gap between them sets no
                    // turn.
                    if (convertedRotation <= 360 && convertedRotation >= 181)
                    {
                        rotateLeft = true;
                        rotateRight = false;
                    }
                    else if (convertedRotation >= 0 && convertedRotation <= 179)
                    {
                        rotateRight = true;
                        rotateLeft = false;
                    }
                }
                thrustInput = true;
            }
        }

        /// <summary>
        /// NearestBuff must be non-null. The dead band is uneven, lying strictly between 70 and 90.
        /// </summary>
        public void CollectBuff(GameObject NearestBuff)
        {
            Vector2 conversion = NearestBuff.transform.position - ship.transform.position;
            float rotationDegrees = Mathf.Atan2(conversion.y, conversion.x) * Mathf.Rad2Deg;
            float convertedClamp = rotationDegrees < 0 ? 360f + rotationDegrees : rotationDegrees;
            float convertedRotation = (convertedClamp - ship.GetRotation() + 360) % 360;
            if (convertedRotation <= 270 && convertedRotation >= 90)
            {
                rotateLeft = true;
                rotateRight = false;
            }
            else if (convertedRotation > 270 || convertedRotation <= 70)
            {
                rotateRight = true;
                rotateLeft = false;
            }
            else
            {
                // When aligned, thrust is a 70% roll on each call.
                thrustInput = UnityEngine.Random.value < 0.7f;
            }

            // Near the buff the roll is made again and replaces the earlier result, even while
            // turning.
            if ((NearestBuff.transform.position - ship.transform.position).sqrMagnitude < GameParameters.AICrystalThrustDistance * GameParameters.AICrystalThrustDistance)
            {
                thrustInput = UnityEngine.Random.value < 0.7f;
            }
        }

        public GameObject DetectShips()
        {
            GameObject nearestObject = null;
            float dist = 0;
            // Miners and joyriders scan a shorter radius; every other subtype uses
            // AITargetDetectionRadius.
            if (AISubtypeSelection == AISubtypes.Miner || AISubtypeSelection == AISubtypes.Joyride)
            {
                dist = GameParameters.AIShortRangeDetectShips;
            }
            else
            {
                dist = GameParameters.AITargetDetectionRadius;
            }
            float closestDistance = Mathf.Infinity;
            Collider2D[] colliders = Physics2D.OverlapCircleAll(ship.transform.position, dist);

            foreach (Collider2D col in colliders)
            {
                // Counts only colliders on layer 12 that carry a Ship component, and skips this
                // ship's own object; returns the nearest by squared distance, or null.
                if (col.gameObject.layer == 12 && col.gameObject.GetComponent<Ship>())
                {
                    Vector3 diff = col.transform.position - ship.transform.position;
                    float sqrDist = diff.sqrMagnitude;

                    if (sqrDist < closestDistance && col.gameObject != ship.gameObject)
                    {
                        nearestObject = col.gameObject;
                        closestDistance = sqrDist;
                    }
                }
            }
            return nearestObject;
        }

        public Vector3 DetectSound(Vector3 CurrentTarget)
        {
            // Starts from the current target's distance, so only a sound-making ship nearer than
            // that can replace it. With CurrentTarget at zero, any such ship within
            // AIAudioDetectionRadius qualifies; with none, CurrentTarget comes back unchanged.
            Vector3 nearestObjectPos = CurrentTarget;
            float closestDistance = Mathf.Infinity;
            if (nearestObjectPos != Vector3.zero)
            {
                closestDistance = (nearestObjectPos - ship.transform.position).sqrMagnitude;
            }
            Collider2D[] colliders = Physics2D.OverlapCircleAll(ship.transform.position, GameParameters.AIAudioDetectionRadius);

            foreach (Collider2D col in colliders)
            {
                if (col.gameObject.layer == 12 && col.gameObject.GetComponent<Ship>())
                {
                    Vector3 diff = col.transform.position - ship.transform.position;
                    float sqrDist = diff.sqrMagnitude;

                    if (sqrDist < closestDistance && col.gameObject != ship.gameObject && col.GetComponent<Ship>().MadeASound)
                    {
                        nearestObjectPos = col.gameObject.transform.position;
                        closestDistance = sqrDist;
                    }
                }
            }
            return nearestObjectPos;
        }

        private bool DetectObstacle()
        {
            // Three rays along the heading, from the center and from both wings, test AsteroidMask
            // out to the asteroid distance. A fourth ray from the center tests ShipMask out to the
            // ship distance, and a hit on any of them counts.
            RaycastHit2D forwardCast = Physics2D.Raycast(ship.transform.position, ship.transform.up, GameParameters.AIAsteroidDetectionDistance, ship.AsteroidMask);
            RaycastHit2D leftCast = Physics2D.Raycast(ship.LeftWing.position, ship.transform.up, GameParameters.AIAsteroidDetectionDistance, ship.AsteroidMask);
            RaycastHit2D rightCast = Physics2D.Raycast(ship.RightWing.position, ship.transform.up, GameParameters.AIAsteroidDetectionDistance, ship.AsteroidMask);
            RaycastHit2D shipsCast = Physics2D.Raycast(ship.transform.position, ship.transform.up, GameParameters.AIOtherShipDetectionDistance, ship.ShipMask);
            if (forwardCast.collider != null || leftCast.collider != null || rightCast.collider != null || shipsCast.collider != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private int SetAvoidanceDirection()
        {
            // The side is sticky: it is rolled as 1 or 2 on the first detection, kept while an
            // obstacle stays ahead, and reset to 0 once the path clears.
            if (DetectObstacle())
            {
                if (AvoidCollisionDirection == 0)
                {
                    AvoidCollisionDirection = UnityEngine.Random.Range(1, 3);

                    return AvoidCollisionDirection;
                }
                else
                {
                    return AvoidCollisionDirection;
                }
            }
            else
            {
                AvoidCollisionDirection = 0;
                return AvoidCollisionDirection;
            }
        }

        private bool TargetInSight()
        {
            if (ship.MyTarget != null)
            {
                // True only when the first ShipMask collider along the heading within AIFireRange
                // is MyTarget, so another ship in between blocks the shot.
                RaycastHit2D targetCast = Physics2D.Raycast(ship.transform.position, ship.transform.up, GameParameters.AIFireRange, ship.ShipMask);
                if (targetCast.collider != null && targetCast.collider.gameObject == ship.MyTarget)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        public GameObject DetectHealthCrystals()
        {
            GameObject nearestObject = null;
            float closestDistance = Mathf.Infinity;
            Collider2D[] colliders = Physics2D.OverlapCircleAll(ship.transform.position, GameParameters.AICrystalDetectionRadius);

            foreach (Collider2D col in colliders)
            {
                // Layer 16 marks crystals here; the nearest one within AICrystalDetectionRadius
                // wins, or null.
                if (col.gameObject.layer == 16)
                {
                    Vector3 diff = col.transform.position - ship.transform.position;
                    float sqrDist = diff.sqrMagnitude;

                    if (sqrDist < closestDistance)
                    {
                        nearestObject = col.gameObject;
                        closestDistance = sqrDist;
                    }
                }
            }
            return nearestObject;
        }

        public GameObject DetectAsteroids()
        {
            GameObject nearestObject = null;
            float closestDistance = Mathf.Infinity;
            Collider2D[] colliders = Physics2D.OverlapCircleAll(ship.transform.position, GameParameters.AIAsteroidDetectionRadius);

            foreach (Collider2D col in colliders)
            {
                // Takes the nearest layer-15 collider, skipping those the red-zone test accepts.
                if (!SpaceObject.IsInsideRedZone(col.gameObject) && col.gameObject.layer == 15)
                {
                    Vector3 diff = col.transform.position - ship.transform.position;
                    float sqrDist = diff.sqrMagnitude;

                    if (sqrDist < closestDistance)
                    {
                        nearestObject = col.gameObject;
                        closestDistance = sqrDist;
                    }
                }
            }
            return nearestObject;
        }

        private GameObject DetectFreighters()
        {
            GameObject nearestObject = null;
            // Searches the whole scene by tag rather than by physics overlap.
            GameObject[] freighters = GameObject.FindGameObjectsWithTag("Freighter");
            foreach (GameObject freighter in freighters)
            {
                float sqrDist = (freighter.transform.position - ship.transform.position).sqrMagnitude;
                // Freighters beyond FreighterFarDistance are ignored.
                if (sqrDist < GameParameters.FreighterFarDistance * GameParameters.FreighterFarDistance)
                {
                    // A close freighter always replaces the current pick, so the last close one in
                    // array order wins, not the nearest.
                    if (sqrDist < GameParameters.FreighterCloseDistance * GameParameters.FreighterCloseDistance)
                    {
                        nearestObject = freighter;
                    }
                    else
                    {
                        // A mid-range freighter replaces the current pick only if that pick is not
                        // close. Example: with close 10 and far 30, a list of A at 5 and B at 20
                        // keeps A, while B at 20 and C at 25 ends with C.
                        if (nearestObject != null)
                        {
                            if ((nearestObject.transform.position - ship.transform.position).sqrMagnitude > GameParameters.FreighterCloseDistance * GameParameters.FreighterCloseDistance)
                            {
                                nearestObject = freighter;
                            }
                        }
                        else
                        {
                            nearestObject = freighter;
                        }
                    }
                }
            }
            return nearestObject;
        }

        public GameObject DetectBuff()
        {
            GameObject nearestObject = null;
            float closestDistance = Mathf.Infinity;
            Collider2D[] colliders = Physics2D.OverlapCircleAll(ship.transform.position, GameParameters.AICrystalDetectionRadius);

            foreach (Collider2D col in colliders)
            {
                // Matches on the Buff tag rather than a layer and reuses the crystal detection
                // radius; returns the nearest, or null.
                if (col.gameObject.CompareTag("Buff"))
                {
                    Vector3 diff = col.transform.position - ship.transform.position;
                    float sqrDist = diff.sqrMagnitude;

                    if (sqrDist < closestDistance)
                    {
                        nearestObject = col.gameObject;
                        closestDistance = sqrDist;
                    }
                }
            }
            return nearestObject;
        }

        public bool ShipInsideMapBoundaries()
        {
            // An axis-aligned box from -MapSize to +MapSize on each axis; points exactly on an
            // edge count as inside.
            if (ship.transform.position.x > GameParameters.MapSizeX || ship.transform.position.x < -GameParameters.MapSizeX ||
                ship.transform.position.y > GameParameters.MapSizeY || ship.transform.position.y < -GameParameters.MapSizeY)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
