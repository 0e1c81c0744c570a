// An asteroid of the playfield. Each asteroid keeps its slot in GameController.AllSpaceGameObjects (GameParameters.AsteroidStartIndex + n)
// for the whole match: a destroyed asteroid is only deactivated, and the server's asteroid changes place it again.

using Assets.Scripts;
using UnityEngine;

public class Asteroid : SpaceObject
{
    public int AncestorSpaceObjectId { get; set; } = -1; // Id of the asteroid this one broke off from, -1 if none
    public float TimeAsteroidDestroyed;                    // Time.fixedTime of this asteroid's last destruction
    public static int TotalAsteroidsDestroyed = 0;

    void Awake()
    {
        myRB = GetComponent<Rigidbody2D>();
        myAS = GetComponent<AudioSource>();
        destructible = true;
        myType = SpaceObjectType.Asteroid;

        SpaceObjectAwake();
    }

    void Start()
    {
        SpaceObjectStart();
    }

    void Update()
    {
        SpaceObjectUpdate();
    }

    // A ship crashed into this asteroid
    public override void HitSound()
    {
        myAS.pitch = 1f;
        myAS.PlayOneShot(SoundsLibrary.Instance.ShipCollideAsteroid, PersistentData.VolumeLevel);
    }

    // Places a new asteroid of the type at the position, at rest, with the full health of its size
    public static void PlaceAnAsteroid(AsteroidType asteroidType, Vector2 position, int spaceObjectId, bool initialSpawn, bool checkPlacement, int ancestorSpaceObjectId, int attempt)
    {
        Vector2 scale = GameController.instance.AsteroidPrefabs[(int)asteroidType].transform.localScale;
        var info = new ObjectControlCommand.SpaceObjedctStatusClass(spaceObjectId, position, scale, 0f, Vector2.zero, GameParameters.AsteroidHealthBySize[(int)asteroidType],
            ObjectControlCommand.SpaceObjedctStatusClass.AsteroidState.Active, asteroidType, ancestorSpaceObjectId);

        PlaceAnAsteroid(info, initialSpawn, checkPlacement, attempt);
    }

    // Places the asteroid the info describes in its slot, made from GameController.AsteroidPrefabs[asteroidType] when the slot is empty or holds another size
    // (a free slot, AsteroidNone, is made from the first prefab). A Destroyed info leaves the slot's asteroid inactive.
    // initialSpawn: an asteroid of the new playfield, kept in GameController.AllAsteroidsSpawnInfo and inactive until GameController.ActivateAsteroids.
    // checkPlacement and attempt drive the server's search for a spot without crystals (GameParameters.AsteroidAttemptsToPlaceWithoutDamage): server game logic, not done here.
    public static void PlaceAnAsteroid(ObjectControlCommand.SpaceObjedctStatusClass info, bool initialSpawn, bool checkPlacement, int attempt)
    {
        int id = info.SpaceObjectId;
        Asteroid asteroid = GameController.instance.AllSpaceGameObjects[id] as Asteroid;

        if (asteroid != null && asteroid.asteroidType != info.asteroidType && info.asteroidType != AsteroidType.AsteroidNone)
        {
            Destroy(asteroid.gameObject);
            asteroid = null;
        }

        if (asteroid == null)
        {
            int prefabIndex = info.asteroidType == AsteroidType.AsteroidNone ? 0 : (int)info.asteroidType;
            GameObject asteroidObject = Instantiate(GameController.instance.AsteroidPrefabs[prefabIndex], info.Position, Quaternion.identity);
            asteroid = asteroidObject.GetComponent<Asteroid>();
            asteroid.asteroidType = info.asteroidType;
            asteroid.SpaceObjectId = id;
            asteroidObject.name = "Asteroid" + id;
            GameController.instance.AllSpaceGameObjects[id] = asteroid;
        }

        asteroid.AncestorSpaceObjectId = info.AncestorSpaceObjectId;

        if (initialSpawn)
        {
            GameController.instance.AllAsteroidsSpawnInfo[id - GameParameters.AsteroidStartIndex] = info;
            asteroid.gameObject.SetActive(false);
        }
        else if (info.State == ObjectControlCommand.SpaceObjedctStatusClass.AsteroidState.Active)
        {
            asteroid.gameObject.SetActive(true);
            asteroid.HasBeenActive = true;
            asteroid.SetHealth(info.Health);
            asteroid.SetPosition(info.Position);
            asteroid.SetScale(info.Scale);
            asteroid.SetSpin(info.Spin);
            asteroid.SetVelocity(info.Velocity);
        }
        else
        {
            asteroid.gameObject.SetActive(false);
        }
    }

    // Takes the asteroid out of the playfield; its slot stays for the next placement
    public void DestroyThisAsteroid(bool increaseTotalDestroyed)
    {
        if (increaseTotalDestroyed)
        {
            TotalAsteroidsDestroyed++;
        }
        TimeAsteroidDestroyed = Time.fixedTime;
        gameObject.SetActive(false);
    }

    public static void DestroyAllAsteroids()
    {
        Debug.Log($"{Time.fixedTime} DestroyAllAsteroids");
        for (int i = 0; i < GameParameters.MaxAsteroids; i++)
        {
            Asteroid asteroid = GameController.instance.AllSpaceGameObjects[GameParameters.AsteroidStartIndex + i] as Asteroid;
            if (asteroid != null && asteroid.gameObject.activeSelf)
            {
                asteroid.DestroyThisAsteroid(false);
            }
        }
    }
}
