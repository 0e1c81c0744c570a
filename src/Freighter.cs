/*
 * A freighter space object with no steering: it spawns with a sound, reports its position and
 * angle each frame through the base class, and switches off health-bar segment objects as its
 * health drops. CreateFreighter builds one from the controller's prefab, applies health, spin,
 * velocity and position, and stores it in the controller's object table under the given ID. The
 * first overload prepares full health and a random spin for a fresh spawn; the second applies
 * state supplied by the caller.
 */
using UnityEngine;
using Assets.Scripts;
using System;

public class Freighter : SpaceObject
{
    public GameObject[] HealthSegments;

    SpriteRenderer mySR;

    private int HealthSegmentIterator;
    private int MaxHealth;
    private float CurrentHealth;
    private int SegmentAmount;

    float TimeNextZoneCheck;

    void Awake()
    {
        myRB = GetComponent<Rigidbody2D>();
        mySR = GetComponent<SpriteRenderer>();

        myAS = GetComponent<AudioSource>();

        destructible = true;
        shield = 0;

        TimeNextZoneCheck = 0;
        myType = SpaceObjectType.Freighter;
        SpaceObjectAwake();

        TimeNextZoneCheck = Time.fixedTime;
    }
    // Start is called before the first frame update
    void Start()
    {
        SpaceObjectStart();
        myAS.PlayOneShot(SoundsLibrary.Instance.FreighterSpawnSound, PersistentData.VolumeLevel);

        MaxHealth = GameParameters.FreighterHealth;
        // Integer division, so any remainder is lost, e.g. health 100 over 3 segments gives 33 per
        // segment.
        SegmentAmount = MaxHealth / HealthSegments.Length;
    }


    // Update is called once per frame
    void Update()
    {
        location = transform.position;
        angle = GetRotation();

        SpaceObjectUpdate();
    }

    void FixedUpdate()
    {
        // Health is re-read every fixed step so segment changes follow damage from any source.
        CurrentHealth = GetHealth();
        ManageHealthSegments();
    }

    public static void CreateFreighter(int SpaceObjectId, Vector2 position, Vector2 velocity)
    {
        ObjectControlCommand.AllShipsPositionsClass FreighterInfo;
        // Random spin in degrees from 0 up to 360.
        float spin = UnityEngine.Random.value * 360;
        FreighterInfo = new ObjectControlCommand.AllShipsPositionsClass(position, GameParameters.FreighterHealth, 0, 0, spin, velocity, false);

        CreateFreighter(SpaceObjectId, FreighterInfo);
    }
    public static void CreateFreighter(int SpaceObjectId, ObjectControlCommand.AllShipsPositionsClass freighterInfo)
    {
        Debug.Log(Time.fixedTime + " Place freighter " + SpaceObjectId);
        GameObject newFreighterGO = Instantiate(GameController.instance.FreighterPrefab);
        // The prefab's SpaceObject component must be a Freighter or this cast throws.
        Freighter NewFreighter = (Freighter)newFreighterGO.GetComponent<SpaceObject>();
        NewFreighter.SpaceObjectId = SpaceObjectId;
        NewFreighter.SetHealth(freighterInfo.Health);
        NewFreighter.myType = SpaceObjectType.Freighter;
        NewFreighter.SetSpin(freighterInfo.Angle);

        NewFreighter.SetVelocity(freighterInfo.Velocity);
        NewFreighter.SetPosition(freighterInfo.Position);

        // Registering in the shared table is what lets other code, such as FreighterRadar, find
        // this freighter by index.
        GameController.instance.AllSpaceGameObjects[SpaceObjectId] = NewFreighter;
    }

    public override void SpawnDeathSound()
    {
        OneShotSound TempSound = Instantiate(GameController.instance.OneShotSoundPrefab, transform.position, Quaternion.identity, null);
        AudioClip ToPlay = SoundsLibrary.Instance.FreighterDeathSound;
        TempSound.PlaySound(ToPlay);
    }

    private void ManageHealthSegments()
    {
        // Tests the threshold for the next segment: with max 100 and 25 per segment, segment 0
        // goes off below 75 and segment 1 below 50.
        int tempIterator = HealthSegmentIterator + 1;
        int tempAmount = SegmentAmount * tempIterator;

        if (CurrentHealth < MaxHealth - tempAmount)
        {
            // Only one segment turns off per call, so a large hit is caught up over the following
            // fixed steps.
            HealthSegments[HealthSegmentIterator].SetActive(false);
            HealthSegmentIterator++;
        }
    }

    public override void HandleThruster(bool Activate, bool rotateRight = false, bool rotateLeft = false)
    {
        //freighter has zero controlls. this function should never run
    }
}
