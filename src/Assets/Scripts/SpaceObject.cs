/*
 * Implements the shared behaviour of every networked object in the game: ships, asteroids,
 * bullets, freighters, health crystals and buffs. Each object is stored in
 * GameController.instance.AllSpaceGameObjects at the index given by SpaceObjectId, and most
 * methods look themselves or others up there. Subclasses call SpaceObjectAwake, SpaceObjectStart
 * and SpaceObjectUpdate from their own Unity callbacks. Incoming ObjectControlCommand packets
 * reach ProcessControlCommand, which destroys the object, applies server sync data, or applies
 * player input. Static helpers handle red-zone and safe-zone tests, object destruction, and
 * deciding which objects count as near a player.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.Networking.Types;
using Assets.Scripts;
using System.Linq;

/// <summary>
/// Base class for all objects. The virtual sound, thruster and fire methods only log errors here,
/// so subclasses are expected to override the ones they use.
/// </summary>
public class SpaceObject : MonoBehaviour
{
    public Vector2 location;
    public float angle;

    public bool GodMode;
    public bool SoundPlayed = false;

    protected bool destructible;

    /// <summary>
    /// Health and shield are overwritten from server sync data in ProcessControlCommand. A drop in
    /// either value triggers the hit blink.
    /// </summary>
    protected float health;
    protected float shield;
    protected int energy;

    protected float TimeOfLastCombat = 0f;

    public string DebugInfo;

    /// <summary>
    /// Seconds left in the hit blink. While it is positive, SpaceObjectUpdate keeps the object's
    /// sprites hidden.
    /// </summary>
    public float blinkTime;

    public enum SpaceObjectType { Ship, Asteroid, Bullet, HealthCrystal, Freighter, Buff };

    public enum AsteroidType { AsteroidSmall, AsteroidMedium, AsteroidLarge, AsteroidXL, AsteroidNone };

    /// <summary>
    /// Signed turn per Update command, in degrees. Positive values turn one way and negative values
    /// the other, and it is clamped to plus or minus topRotateSpeed.
    /// </summary>
    protected float rotateSpeed = 0f;

    public AsteroidType asteroidType { get; set; }

    public Rigidbody2D myRB;
    protected AudioSource myAS;


    public SpaceObjectType myType { get; set; }

    /// <summary>
    /// Killer ids are negative so they can never clash with registry indices, which are zero or
    /// more. ProcessControlCommand maps each one to a cause of death in the kill feed.
    /// </summary>
    public const int KillerOfffMap = -1;
    public const int KillerRedZone = -2;
    public const int KillerCollision = -3;

    /// <summary>
    /// These defaults are replaced by GameParameters values in SpaceObjectStart.
    /// </summary>
    protected float rotateDelta = 7.5f;
    protected float topRotateSpeed = 7.5f;

    public int damage = 0;

    public bool ObjectUsedUp = false;


    public bool ShipIsAIControlled { get; set; } = false;

    /// <summary>
    /// Marks objects close enough to a human or spectated ship to be synced.
    /// SetFlagsForObjectsByPlayers sets it each pass.
    /// </summary>
    public bool NearPlayerShip = false;

    public bool HasBeenActive = false;

    public bool ThrusterActive = false;

    public bool HasSpectator = false;

    /// <summary>
    /// Holds the time of the next forced full-map sync. It is shared by all instances.
    /// </summary>
    private static float LastAllShipUpdateTime = 0;


    public GameObject warningTextObj = null;

    //MAP BOUNDARIES
    Collider2D myCollider;

    /// <summary>
    /// Overlap results cached for all objects together. They are refreshed at most once per
    /// GameParameters.TimeBetweenZoneChecks.
    /// </summary>
    protected static Collider2D[] StaticZoneColliders = null;
    protected static Collider2D[] StaticSafeZoneColliders = null;

    protected static float TimeLastColliderCalculated = 0;
    /// <summary>
    /// Index into GameController.instance.AllSpaceGameObjects. Ships occupy 0 to MaxShips-1, and
    /// freighters and asteroids sit at their own start indices.
    /// </summary>
    public int SpaceObjectId { get; set; }

   

    public virtual void HitSound() { Debug.LogError($"{Time.fixedTime} Void SpaceObject HitSound called!"); }

    public virtual void SpawnDeathSound() { Debug.LogError($"{Time.fixedTime} Void SpaceObject SpawnDeathSound called!"); }
    /// <summary>
    /// The base version only logs, and only for ids in the ship range [0, MaxShips). Other object
    /// types that are not overridden stay silent.
    /// </summary>
    public virtual void HandleThruster(bool Activate, bool rotateRight = false, bool rotateLeft = false)
    {
        if (SpaceObjectId >= 0 && SpaceObjectId < GameParameters.MaxShips)
        {
            Debug.LogError($"{Time.fixedTime} Void SpaceObject HandleThruster called!");
        }
    }
    public virtual void Fire() { Debug.LogError($"{Time.fixedTime} Void SpaceObject Fire called!"); }

    /// <summary>
    /// myType must already be set when this runs. Otherwise the enum default Ship (value 0) picks
    /// the collider. Resetting the shared static timestamp lets the next safe-zone check recompute
    /// the cache.
    /// </summary>
    protected void SpaceObjectAwake()
    {
        TimeLastColliderCalculated = 0.0f;

        DebugInfo = string.Empty;

        NearPlayerShip = false;

        GodMode = false;

        ObjectUsedUp = false;
        HasSpectator = false;
        ThrusterActive = false;
        HasBeenActive = false;

        // Most types use their own Collider2D, while asteroids use a CircleCollider2D on a child.
        // Any other type is left with no collider.
        if (this.myType == SpaceObjectType.Ship || this.myType == SpaceObjectType.HealthCrystal || this.myType == SpaceObjectType.Buff || this.myType == SpaceObjectType.Freighter || this.myType == SpaceObjectType.Bullet)
        {
            myCollider = GetComponent<Collider2D>(); // Only used for OutOfMap bounds, not intersects 
        }
        else if (this.myType == SpaceObjectType.Asteroid)
        {
            myCollider = GetComponentInChildren<CircleCollider2D>();
        }
        else
            myCollider = null;
    }

    protected void SpaceObjectStart()
    {
        rotateDelta = GameParameters.ShipRotateDelta;
        topRotateSpeed = GameParameters.ShipTopRotateSpeed;
    }

    /// <summary>
    /// Call every frame. Sprites tagged DontBlink are never touched.
    /// </summary>
    protected void SpaceObjectUpdate()
    {
        if (blinkTime > 0)
        {

            // Sprites are hidden again each frame while blinking, so renderers enabled elsewhere
            // mid-blink are switched back off.
            foreach (SpriteRenderer sr in this.GetComponentsInChildren<SpriteRenderer>())
            {
                if (!sr.gameObject.CompareTag("DontBlink"))
                {
                    sr.enabled = false;
                }
            }
            
            // With blinkTime 0.1 at 60 frames per second, the sprites stay hidden for about six
            // frames before this reaches zero or less.
            blinkTime -= Time.deltaTime;

            if (blinkTime <= 0)
            {
                foreach (SpriteRenderer sr in this.GetComponentsInChildren<SpriteRenderer>())
                {
                    if (!sr.gameObject.CompareTag("DontBlink"))
                    {
                        sr.enabled = true;
                    }
                }
            }
        }
    }

    public void SetFrozen(bool isFrozen)
    {
        // None clears every constraint, including any rotation freeze set elsewhere, so unfreezing
        // does not restore earlier constraints.
        myRB.constraints = isFrozen ? RigidbodyConstraints2D.FreezeAll : RigidbodyConstraints2D.None;

    }

    /// <summary>
    /// Does nothing for non-destructible objects or outside a running game. In the shown code it
    /// only plays hit sounds and starts the blink, and leaves health and shield alone.
    /// </summary>
    public void TakeDamage(float damage, int killersID = KillerCollision, bool ignoreShields = false, bool collision = false)
    {
        if (this.destructible && GameController.instance.InPregame == false && GameController.instance.gameOver == false)
        {
            // True when killersID falls in [AsteroidStartIndex, AsteroidStartIndex +
            // MaxAsteroids). The constant killer ids are negative, so they never match.
            bool KillerIsAsteroid = killersID >= GameParameters.AsteroidStartIndex && killersID < (GameParameters.AsteroidStartIndex + GameParameters.MaxAsteroids);
            // An asteroid collision plays the asteroid's own hit sound. Any other hit on a ship
            // plays the ship's sound.
            if (collision && KillerIsAsteroid)
            {
                if(killersID >= 0 && GameController.instance.AllSpaceGameObjects[killersID] != null)
                    GameController.instance.AllSpaceGameObjects[killersID].HitSound();
            }
            else if (this.myType == SpaceObjectType.Ship)
            {
                HitSound();
            }

            if(this.myType == SpaceObjectType.Ship)
                blinkTime = 0.1f;
        }
    }

    public void IncreaseTimeOutOfBounds(float timeOut)
    {
        // Only ships track time out of bounds. The cast assumes every Ship-typed object is a Ship
        // component.
        if (this.myType == SpaceObjectType.Ship)
        {
            (this as Ship).TimeSpentOutsideMap += timeOut;
        }
    }

    /// <summary>
    /// Both branches come to a z rotation of minus rotateSpeed degrees. For example, 7.5 turns by
    /// -7.5 degrees about z and -7.5 turns by +7.5. The turn is applied per call and not scaled by
    /// time.
    /// </summary>
    protected void Rotate()
    {
        if (rotateSpeed > 0)
        {
            gameObject.transform.Rotate(Vector3.back * rotateSpeed);
        }
        else
            gameObject.transform.Rotate(Vector3.forward * Mathf.Abs(rotateSpeed));
    }

    public float GetRotation()
    {
        // Unity reports this in the range [0, 360).
        return this.transform.eulerAngles.z;
    }

    public Vector2 GetVelocity()
    {
        // Returns zero rather than failing when there is no Rigidbody2D. The setters below need
        // myRB to be assigned.
        if (this.myRB != null)
        {
            return this.myRB.velocity;
        }
        else
            return Vector2.zero;

    }

    public void SetVelocity(Vector2 velocity)
    {
        this.myRB.velocity = velocity;
    }

    public Vector2 GetScale()
    {
        return this.transform.localScale;
    }

    public float GetSpin()
    {
        return this.myRB != null ? this.myRB.angularVelocity : 0;
    }
    public void SetSpin(float spin)
    {
        this.myRB.angularVelocity = spin;
    }

    public void SetHealth(float h)
    {
        this.health = h;
    }

    public void SetShield(float h)
    {
        this.shield = h;
    }

    public int GetEnergy()
    {
        return this.energy;
    }

    public float GetHealth()
    {
        return this.health;
    }

    public void ResetHealth()
    {
        health = GameParameters.MaxHealth;
    }

    public float GetShield()
    {
        return this.shield;
    }

    public Vector2 GetPosition()
    {
        return this.transform.position;
    }
    public bool GetThruster()
    {
        return ThrusterActive;
    }
    public void SetPosition(Vector2 pos)
    {
        this.transform.position=pos;
    }
    public void SetScale(Vector2 scale)
    {
        this.transform.localScale=scale;
    }


    /// <summary>
    /// Nothing happens for an out-of-range id or an empty slot. A second call for the same id is
    /// therefore a no-op, so playersAlive drops only once per ship.
    /// </summary>
    public static void DestroySpaceObject(int spaceObjectId)
    {
        if (spaceObjectId >= 0 && spaceObjectId < GameController.instance.AllSpaceGameObjects.Length)
        {
            // only destroy if there is something there
            SpaceObject spaceObject =(GameController.instance.AllSpaceGameObjects[spaceObjectId]);
            GameObject objectToDestroy = spaceObject != null ? spaceObject.gameObject : null;
            if (objectToDestroy != null)
            {
                // Clearing the slot first means lookups later in the same frame see null. Unity's
                // Destroy only takes effect at the end of the frame.
                GameController.instance.AllSpaceGameObjects[spaceObjectId] = null;

                if (spaceObject.myType == SpaceObjectType.Ship) 
                {
                    Debug.Log($"{Time.fixedTime} Destroying {spaceObjectId} ship name {objectToDestroy.name}");

                    if (spaceObject.warningTextObj != null)
                    {
                        spaceObject.warningTextObj.SetActive(false);
                    }
                   
                    // Only ships play a death sound here. Freighters get theirs in
                    // ProcessControlCommand before this is called.
                    spaceObject.SpawnDeathSound();

                    GameController.instance.playersAlive--;
                }

                Destroy(objectToDestroy);
            }
           
        }
    }


    /// <summary>
    /// Dispatches on occ.Command. Destroy and DestroyCollision remove the object, SyncClients
    /// applies server state, and any other command applies the attached position and then FireOnly
    /// or Update input.
    /// </summary>
    public void ProcessControlCommand(ObjectControlCommand occ)
    {
        if (occ == null)
        {
            Debug.LogError("ProcessControlCommand null occ");
            return;
        }

        // SyncClients carries arrays indexed by id for every object, so only that command may be
        // addressed to another id.
        if (occ.SpaceObjectId != this.SpaceObjectId && occ.Command != ObjectControlCommand.eCommand.SyncClients)
        {
            // WEIRD CASES - START - For dying bullets for now, client never recieves final bullet packet before he destroys it
            Debug.LogError($"{Time.fixedTime} Receivd bad occ{this.SpaceObjectId} occ {occ.SpaceObjectId}");

            return;
        }

        if (occ.Command == ObjectControlCommand.eCommand.Destroy || occ.Command == ObjectControlCommand.eCommand.DestroyCollision)
        {
            if (this.myType == SpaceObjectType.Ship) 
            {
                Debug.Log($"{Time.fixedTime} Destroying {this.SpaceObjectId} killed by {occ.KillersId}");
                bool ShipCollision = occ.Command == ObjectControlCommand.eCommand.DestroyCollision;

                // This index assumes ship ids are valid indices into PlayerNames.
                string myPlayerName = GameController.instance.PlayerNames[this.SpaceObjectId];

                bool DestroyedWasPlayerShip = false;

                // For the local player's ship, the loss screen is filled in before the rank is
                // computed. playersAlive has not yet been decremented by DestroySpaceObject at
                // this point.
                if (this.SpaceObjectId == GameController.instance.PlayerShipID)
                {
                    DestroyedWasPlayerShip = true;
                    UIHandler.instance.LossPlayerKills.text = GameController.instance.PlayerStats.PlayerKillsById[this.SpaceObjectId].ToString();
                    UIHandler.instance.CreateRankString(GameController.instance.playersAlive);
                }
               
                // Branch order matters. A valid non-collision killer is credited as an enemy. A
                // collision with a known id names that object. Other collisions are anonymous,
                // followed by red zone and then off map. A non-negative non-collision killer whose
                // name is null adds no kill-feed entry.
                if (occ.KillersId >= 0 && ShipCollision == false && GameController.instance.PlayerNames[occ.KillersId] != null)
                {
                    KillFeedSimpleHandler.instance.AddKillFeedMessage(myPlayerName, GameController.instance.PlayerNames[occ.KillersId], KillFeedSimpleHandler.CauseOfDeath.Enemy);
                    if (DestroyedWasPlayerShip)
                    {
                        UIHandler.instance.DisplayKillerName(GameController.instance.PlayerNames[occ.KillersId]);
                    }
                }
                else if (ShipCollision && occ.KillersId >= 0)
                {
                    if (occ.KillersId < GameController.instance.PlayerNames.Length)
                    {
                        KillFeedSimpleHandler.instance.AddKillFeedMessage(myPlayerName, GameController.instance.PlayerNames[occ.KillersId], KillFeedSimpleHandler.CauseOfDeath.Collision);
                        if (DestroyedWasPlayerShip)
                        {
                            UIHandler.instance.DisplayKillerName(GameController.instance.PlayerNames[occ.KillersId]);
                        }
                    }
                }
                else if (ShipCollision || occ.KillersId == KillerCollision)
                {
                    // This is when this ships kill ID is invalid, e.g. person has left or bullet didn

                    KillFeedSimpleHandler.instance.AddKillFeedMessage(myPlayerName, "", KillFeedSimpleHandler.CauseOfDeath.Collision);
                    if (DestroyedWasPlayerShip)
                    {
                        UIHandler.instance.DisplayKillerName("A collision");
                    }
                }
                else if (occ.KillersId == KillerRedZone)
                {
                    KillFeedSimpleHandler.instance.AddKillFeedMessage(myPlayerName, "", KillFeedSimpleHandler.CauseOfDeath.Zone);
                    if (DestroyedWasPlayerShip)
                    {
                        UIHandler.instance.DisplayKillerName("Red Zone");
                    }
                }
                else if (occ.KillersId == KillerOfffMap)
                {
                    KillFeedSimpleHandler.instance.AddKillFeedMessage(myPlayerName, "", KillFeedSimpleHandler.CauseOfDeath.OutOfBounds);
                    if (DestroyedWasPlayerShip)
                    {
                        UIHandler.instance.DisplayKillerName("Out of bounds");
                    }
                }

                // Destroy is deferred to the end of the frame, so the camera code below can still
                // read this object's fields after this call.
                DestroySpaceObject(this.SpaceObjectId);

                // Only ids within the kill-stat array update the leaderboard, so the negative
                // killer constants are ignored.
                if (occ.KillersId >= 0 && occ.KillersId < GameController.instance.PlayerStats.PlayerKillsById.Length)
                    GameController.instance.UpdateTopLeaders(occ.KillersId);

            }
            else if (myType == SpaceObjectType.Asteroid)
            {
                Asteroid asteroid = (this as Asteroid);

                bool IncreaseTotalDestroyed = false;
                // The flag passed to DestroyThisAsteroid is true only before the game has started.
                if (GameController.instance.GameStarted == false)
                {
                    IncreaseTotalDestroyed = true;
                }

                asteroid.DestroyThisAsteroid(IncreaseTotalDestroyed);
            }

            else if (myType == SpaceObjectType.Freighter)
            {
                Debug.Log($"{Time.fixedTime} Destroying freighter {this.SpaceObjectId} killed by {occ.KillersId}");
                if (GameController.instance.GameStarted)
                {
                    // The death sound is played only once the game has started.
                    if(GameController.instance.AllSpaceGameObjects[this.SpaceObjectId] != null)
                        GameController.instance.AllSpaceGameObjects[this.SpaceObjectId].SpawnDeathSound();
                }
                DestroySpaceObject(this.SpaceObjectId);
            }
            else
            {
                Debug.Log($"{Time.fixedTime} Destroying object {this.SpaceObjectId} type {myType} killed by {occ.KillersId}");

                DestroySpaceObject(this.SpaceObjectId);
            }

            if (this.myType == SpaceObjectType.Ship )
            {
                // When the camera was following this ship, it switches to the killer's id.
                // myPlayerAlive is cleared only when the destroyed ship is the local player's.
                if (this.SpaceObjectId == GameController.instance.CameraFollowID)
                {
                    GameController.instance.ChangeCamera(occ.KillersId);

                    if (this.myType == SpaceObjectType.Ship && this.SpaceObjectId == GameController.instance.PlayerShipID)
                    {
                        // Server can claim we are dead and do normal post-game activities
                        Debug.Log($"{Time.fixedTime} I have been killed by player: {occ.KillersId}");
                        GameController.instance.myPlayerAlive = false;
                    }
                }
            }
        }
        else if (occ.Command == ObjectControlCommand.eCommand.SyncClients)
        {
            if (occ.AllPositions == null)
            {
                Debug.LogError($"{Time.fixedTime} All Positions is null {occ.SpaceObjectId}");

            }
            else if (occ.AsteroidsChanges != null && GameController.instance.GameStarted && !GameController.instance.InPregame)
            {
                ObjectControlCommand.SpaceObjedctStatusClass asteroidChange = occ.AsteroidsChanges[this.SpaceObjectId];
                if (asteroidChange == null)
                {
                    Debug.LogError($"{Time.fixedTime} Bad Asteroid entry sent us by server");
                }
                else if (myRB == null)
                {
                    Debug.LogError("ProcessControlCommand Rigidbody null ");
                }
                else if (asteroidChange.State == ObjectControlCommand.SpaceObjedctStatusClass.AsteroidState.Active)
                {
                    if (!gameObject.activeSelf)
                        gameObject.SetActive(true);
                    this.SetPosition(asteroidChange.Position);
                    this.SetScale(asteroidChange.Scale);
                    this.SetSpin(asteroidChange.Spin);
                    this.SetVelocity(asteroidChange.Velocity);

                }
                else
                {
                    (this as Asteroid).DestroyThisAsteroid(false);
                }


            }
            else if(occ.IsAllPositionValidForShip(this.SpaceObjectId))
            {
                // Only non-empty debug text overwrites the local copy.
                if (!string.IsNullOrEmpty(occ.AllPositions[this.SpaceObjectId].DebugInfo))
                {
                    this.DebugInfo = occ.AllPositions[this.SpaceObjectId].DebugInfo;
                }
               
                if (occ.AllPositions[this.SpaceObjectId].ThrusterActive)
                {
                    occ.AllPositions[this.SpaceObjectId].DebugInfo = "CT " + this.DebugInfo;
                }

                // Marks this ship's entry through the command after it has been read, before the
                // state below is applied.
                occ.MarkThisAllPositionInvalid(this.SpaceObjectId);

                float OldHealth = health;
                float OldShield = shield;

                health = occ.AllPositions[this.SpaceObjectId].Health;
                shield = occ.AllPositions[this.SpaceObjectId].Shields;

                // Any drop in health or shield starts the 0.1 second blink on the registered
                // object.
                if (health < OldHealth || shield < OldShield)
                {
                    SpaceObject registeredObject = GameController.instance.AllSpaceGameObjects[this.SpaceObjectId];

                    if(registeredObject == null)
                    {
                        Debug.LogError($"{Time.fixedTime} Unable to find this spaceobject {this.SpaceObjectId}");
                    }
                    else
                    {
                        registeredObject.blinkTime = 0.1f;
                    }
                }


                if (this.SpaceObjectId == GameController.instance.PlayerShipID)
                {
                    // don't grab this since it will make the ship jerk, clients has already done his work
                    return;
                }

                bool DoRotateLeft = false;
                bool DoRotateRight = false;

                // Angles are compared after truncation to whole degrees. For example, local 90.7
                // against server 45.2 gives 90 versus 45, which differs, and since 90.7 is greater
                // DoRotateRight is true. The flags only feed HandleThruster, because the pose is
                // then set directly below.
                if ((int)GetRotation() != (int)occ.AllPositions[this.SpaceObjectId].Angle)
                {
                    DoRotateRight = GetRotation() > occ.AllPositions[this.SpaceObjectId].Angle;
                    DoRotateLeft = !DoRotateRight;
                }

                HandleThruster(occ.AllPositions[this.SpaceObjectId].ThrusterActive, DoRotateRight,DoRotateLeft);

                this.transform.position = new Vector3(occ.AllPositions[this.SpaceObjectId].Position.x, occ.AllPositions[this.SpaceObjectId].Position.y, 0);
                this.transform.eulerAngles = new Vector3(0.0f, 0.0f, occ.AllPositions[this.SpaceObjectId].Angle);


                if (myRB == null)
                {
                    Debug.LogError("ProcessControlCommand Rigidbody null ");
                }
                else
                {
                    myRB.velocity = occ.AllPositions[this.SpaceObjectId].Velocity;
                }
            }
            else
            {
                // A freighter with no valid entry in a sync removes itself by sending itself a
                // Destroy command. That command carries its own id, so it passes the id check.
                if(this.myType == SpaceObjectType.Freighter)
                {
                    ObjectControlCommand freighterGone = new ObjectControlCommand(this.SpaceObjectId, ObjectControlCommand.eCommand.Destroy);
                    ProcessControlCommand(freighterGone);
                }
            }
        }
        else
        {
            // The attached position is applied before the input, so thrust and rotation below
            // start from the sender's pose.
            if (occ.CurrentPostion != null && occ.CurrentPostion.ValidEntry)
            {
                this.transform.position = new Vector3(occ.CurrentPostion.Position.x, occ.CurrentPostion.Position.y, 0);
                this.transform.eulerAngles = new Vector3(0.0f, 0.0f, occ.CurrentPostion.Angle);

                HandleThruster(occ.CurrentPostion.ThrusterActive, occ.RotateRightInput, occ.RotateLeftInput);

                if (myRB == null)
                {
                    Debug.LogError($"{Time.fixedTime} ProcessControlCommand Rigidbody null ");
                }
                else
                {
                    myRB.velocity = occ.CurrentPostion.Velocity;
                }
            }

            if (occ.Command == ObjectControlCommand.eCommand.FireOnly)
            {
                // FireOnly is skipped for the local player's own ship.
                if (this.SpaceObjectId != GameController.instance.PlayerShipID)
                {
                    Fire();
                }

            }
            else //ObjectControlCommand.eCommand.Update
            {
                if (occ.ThrustInput && myRB != null)
                {
                    HandleThruster(true, occ.RotateRightInput, occ.RotateLeftInput);

                    // Thrust is a force along the ship's up vector, followed by a speed cap.
                    myRB.AddForce(gameObject.transform.up * GameParameters.ShipThrustSpeed);

                    {
                        // Limit base on squares, async for sets of values
                        var x = myRB.velocity.x;
                        var y = myRB.velocity.y;

                        // The cap compares squared lengths and avoids a square root unless it is
                        // needed.
                        var velo = x * x + y * y;

                        float max = GameParameters.ShipMaxSpeed;
                        if (Buff.IsBuffCarriedBySO(this.SpaceObjectId, Buff.BuffType.BuffThrustSpeed))
                        {
                            // The BuffThrustSpeed buff raises the cap by
                            // GameParameters.BuffMaxSpeedPercentIncrease percent.
                            max *= (1f + (GameParameters.BuffMaxSpeedPercentIncrease / 100));
                        }

                        var maxSquared = max * max;

                        // With max 10 and velocity (8, 8), velo is 128, which is more than 100.
                        // The factor sqrt(100/128) is about 0.884, giving about (7.07, 7.07) and a
                        // speed of exactly 10 with the same direction.
                        if (velo > maxSquared)
                        {
                            //just limit through velocity
                            var division = Mathf.Sqrt(maxSquared / velo);
                            myRB.velocity *= division;
                        }
                    }
                }
                else if (occ.ReverseInput && myRB != null)
                {
                    // Whether the thruster shows while reversing is decided by
                    // GameParameters.ShipReverseShowThruster.
                    HandleThruster(GameParameters.ShipReverseShowThruster, occ.RotateRightInput, occ.RotateLeftInput);

                    // Reverse pushes against up with ShipReversePercentage percent of forward
                    // thrust. For example, 50 gives half thrust backwards.
                    myRB.AddForce(gameObject.transform.up * (-GameParameters.ShipThrustSpeed * (GameParameters.ShipReversePercentage / 100f)));

                    {
                        // Limit base on squares, async for sets of values
                        var x = myRB.velocity.x;
                        var y = myRB.velocity.y;

                        var velo = x * x + y * y;

                        float max = GameParameters.ShipMaxSpeed;
                        if (Buff.IsBuffCarriedBySO(this.SpaceObjectId, Buff.BuffType.BuffThrustSpeed))
                        {
                            max *= (1f + (GameParameters.BuffMaxSpeedPercentIncrease / 100));
                        }

                        var maxSquared = max * max;

                        if (Mathf.Abs(velo) > maxSquared)
                        {
                            //just limit through velocity
                            var division = Mathf.Sqrt(maxSquared / velo);
                            myRB.velocity *= division;
                        }
                    }
                }

                // The thruster is switched off only when neither thrust nor reverse is held.
                if (!occ.ThrustInput && !occ.ReverseInput)
                {//lets go
                    HandleThruster(false, false, false);
                }

                if (occ.RotateRightInput)
                {
                    if (rotateSpeed < 0)
                    {
                        rotateSpeed = 0;
                    }

                    rotateSpeed = rotateDelta;
                }

                // If both rotate inputs are held, this later assignment wins, so the ship turns
                // left (negative speed).
                if (occ.RotateLeftInput)
                {
                    if (rotateSpeed > 0)
                    {
                        rotateSpeed = 0;
                    }
                    rotateSpeed = -rotateDelta;
                }

                if (!occ.RotateLeftInput && !occ.RotateRightInput)
                {
                    rotateSpeed = 0;
                }

                if (occ.FireInput)
                {
                    Fire();
                }

                // Clamping to plus or minus topRotateSpeed keeps rotateSpeed within range even if
                // rotateDelta is larger.
                rotateSpeed = Mathf.Clamp(rotateSpeed, -topRotateSpeed, topRotateSpeed);
                Rotate();
            }


        }

    }

    public static bool IsInsideRedZone(GameObject go)
    {
        return IsInsideRedZone(go.transform.position);
    }
    /// <summary>
    /// Radius is the absolute localScale.x of the zone object, and squared distances are compared.
    /// The method returns true when the point is at or beyond that radius. For example, with scale
    /// 50, a point 60 away gives 2500 &lt;= 3600, which is true, and a point 40 away gives false.
    /// </summary>
    public static bool IsInsideRedZone(Vector3 point)
    {
        GameObject redZone = PlaceZones.instance.redZone; // redzone object is Zone circle with collider 1

        float zoneRadius = Mathf.Abs(redZone.transform.localScale.x); // for now, this is for red zone only, not safezone
        float distanceInSquareToShip = Mathf.Abs((redZone.transform.position - point).sqrMagnitude);

        return (zoneRadius * zoneRadius) <= distanceInSquareToShip;
    }
    /// <summary>
    /// Performs the same test as the static overload, using this object's position.
    /// </summary>
    public bool IsInsideRedZone()
    {
        GameObject redZone = PlaceZones.instance.redZone; // redzone object is Zone circle with collider 1

        float zoneRadius = Mathf.Abs(redZone.transform.localScale.x); // for now, this is for red zone only, not safezone
        float distanceInSquareToShip = Mathf.Abs((redZone.transform.position - this.transform.position).sqrMagnitude);

        return (zoneRadius * zoneRadius) <= distanceInSquareToShip;

    }

    /// <summary>
    /// Returns false until the cache has been filled at least once. It uses this object's own
    /// Collider2D, not myCollider.
    /// </summary>
    public bool IsOutsideOfSafeZone()
    {
        bool IsOutsideSafeZone = false;

        // siply check if we are not intersecting with any of the colliders
        if (StaticSafeZoneColliders == null || Time.fixedTime >= (TimeLastColliderCalculated + GameParameters.TimeBetweenZoneChecks))
        {
            if (PlaceZones.instance != null)
            {
                GameObject safezone = PlaceZones.instance.safeZone;

                if (safezone != null)
                {
                    TimeLastColliderCalculated = Time.fixedTime;
                    // lossyScale.x of the safe-zone object is used directly as the overlap radius.
                    StaticSafeZoneColliders = Physics2D.OverlapCircleAll(safezone.transform.position, safezone.transform.lossyScale.x);
                }
                else
                {
                    Debug.LogWarning("(PlaceZones.instance.redZone == null)");
                }
            }
            else
            {
                Debug.LogWarning("(PlaceZones.instance == null)");
            }
        }

        if (StaticSafeZoneColliders != null && !StaticSafeZoneColliders.Contains(this.GetComponent<Collider2D>()))
        {
            IsOutsideSafeZone = true;
        }


        return IsOutsideSafeZone;
    }

    public bool OutOfMap()
    {
        int mapsizex_local = GameParameters.MapSizeX;
        int mapsizey_local = GameParameters.MapSizeY;

        // Covers [-MapSizeX, MapSizeX) by [-MapSizeY, MapSizeY). For example, with MapSizeX 100, x
        // = 100 counts as out of the map and x = -100 does not, because Rect.Contains excludes the
        // max edges.
        Rect mapBoundaries = new Rect(new Vector2(-mapsizex_local, -mapsizey_local), new Vector2(2 * mapsizex_local, 2 * mapsizey_local));

        return !mapBoundaries.Contains(this.gameObject.transform.position);

    }

    /// <summary>
    /// Decides which objects are flagged NearPlayerShip for syncing. All ships are flagged during a
    /// full update, all freighters always, and otherwise anything within SyncBubbleRadius of a
    /// human-controlled or spectated ship.
    /// </summary>
    public static void SetFlagsForObjectsByPlayers()
    {
        SpaceObject[] AllSpaceGameObjects = GameController.instance.AllSpaceGameObjects;
        // For the first 2 seconds after GameStartedTimeStamp, every ship is forced to be updated.
        bool ForceUpdateAll = GameController.instance.GameStarted && !GameController.instance.InPregame && Time.fixedTime < (GameController.instance.GameStartedTimeStamp + 2.0f); // first 2 seconds 

        if(GameParameters.SyncBubbleActive == false)
        {
            ForceUpdateAll = true;
        }

        // Schedules periodic full syncs. For example, with SyncBubbleTimeForCatchup 5, a call at
        // 10.02 forces a full update and the next one is due after 15.02.
        if(Time.fixedTime > LastAllShipUpdateTime)
        {
            LastAllShipUpdateTime = Time.fixedTime + GameParameters.SyncBubbleTimeForCatchup;
            ForceUpdateAll = true;

        }

        for (int shipid = 0; shipid < GameParameters.MaxShips; shipid++)
        {
            if (AllSpaceGameObjects[shipid] != null)
            {
                // Ship flags are reset to ForceUpdateAll on each pass, so a ship stays flagged
                // only if the bubble loop below sets it again.
                AllSpaceGameObjects[shipid].NearPlayerShip = ForceUpdateAll; //Just update first SpaceObjects, which are reserved for ships
            }
        }

        for (int freighterid = 0; freighterid < GameParameters.MaxFreighters; freighterid++)
        {
            if (AllSpaceGameObjects[freighterid + GameParameters.FreighterStartIndex] != null)
            {
                AllSpaceGameObjects[freighterid + GameParameters.FreighterStartIndex].NearPlayerShip = true;
            }
        }

        // In a full update the bubble checks are skipped, because every ship is already flagged.
        if (ForceUpdateAll)
        {// Update entire map for a few seconds on game start, so latecomers get all updates
            return;
        }

        for (int shipid = 0; shipid < GameParameters.MaxShips; shipid++)
        {
            Ship ship = AllSpaceGameObjects[shipid] as Ship;
            // real player
            if (ship != null)
            {
                // AI ships create a sync bubble only while someone is spectating them.
                if(ship.ShipIsAIControlled == false || ship.HasSpectator)
                {
                    ship.NearPlayerShip = true;

                    // Any collider within SyncBubbleRadius of the ship flags its SpaceObject,
                    // including other ships. Colliders without a SpaceObject component are
                    // ignored.
                    foreach (var collider in Physics2D.OverlapCircleAll(ship.GetPosition(), GameParameters.SyncBubbleRadius))
                    {
                        GameObject go = collider.gameObject;
                        SpaceObject obj = null;

                        if (go != null)
                        {
                            obj = go.GetComponent<SpaceObject>();
                        }

                        if (obj != null)
                        {
                            obj.NearPlayerShip = true;
                        }
                    }

                }
            }
        }
    }
}
