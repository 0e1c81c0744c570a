/*
 * Health crystals are pickups that are reused as a pool of space objects kept in GameController's
 * shared AllSpaceGameObjects array. CreateCrystal either looks for a free slot in the crystal
 * index range or uses the id it is given. It then instantiates a new prefab into an empty slot, or
 * reactivates the crystal already stored there with a new position and health. DestroyCrystal only
 * deactivates the object, so its slot counts as free for the next CreateCrystal. Awake sets the
 * base SpaceObject fields and then calls the shared base hook, and Start and Update forward to
 * base hooks too.
 */
using UnityEngine;
using Assets.Scripts;

public class HealthCrystal : SpaceObject
{
   private SpriteRenderer mySR;
   /// <summary>
   /// Set to Time.fixedTime in Start, in CreateCrystal for new crystals, and again when an inactive
   /// crystal is reused.
   /// </summary>
   public float TimeCreated;  // time in seconds

   void Awake()
    {
      myRB = GetComponent<Rigidbody2D>();
      mySR = GetComponent<SpriteRenderer>();
      destructible = false;
      shield = 0f;
      myType = SpaceObjectType.HealthCrystal;

      SpaceObjectAwake();
    }

    void Start()
    {
      TimeCreated = Time.fixedTime;
      Debug.Log(string.Format("{0}  Crystal {1} created {2}", Time.fixedTime, SpaceObjectId, TimeCreated));

      SpaceObjectStart();
    }

    // Update is called once per frame
   void Update()
   {
      SpaceObjectUpdate();
   }

   void OnTriggerEnter2D(Collider2D collision)
   {
   }

   /// <summary>
   /// Deactivates rather than destroys, so the object stays in its AllSpaceGameObjects slot and
   /// CreateCrystal's search treats that slot as free.
   /// </summary>
   public void DestroyCrystal()
   {
      if (gameObject.activeSelf)
      {
         gameObject.SetActive(false);
      }
   }

   /// <summary>
   /// A negative SpaceObjectId (the default -1) triggers a search for a slot; a non-negative id is
   /// used directly as the array index.
   /// </summary>
   public static void CreateCrystal (Vector2 position, int health, int SpaceObjectId = -1)
   {
      if (SpaceObjectId < 0)
      {
         bool foundSpot = false;
         SpaceObject mySO;

         // The slot index is i + HealthCrystalStartIndex; for example, with a start index of 100
         // and MaxCrystals of 20, slots 100 to 119 are checked and the first one that is null or
         // inactive wins.
         for (int i = 0; i < GameParameters.MaxCrystals; i++)
         {
            SpaceObjectId = i + GameParameters.HealthCrystalStartIndex;
            mySO = GameController.instance.AllSpaceGameObjects[SpaceObjectId];

            if (mySO == null || mySO.gameObject.activeSelf == false)
            {
               foundSpot = true;
               break;
            }
         }

         // When every crystal slot holds an active object, an error is logged and nothing is
         // created.
         if (foundSpot == false)
         {
            Debug.LogError(Time.fixedTime + " Unable to create crystal. No room.");
            return;
         }
      }

      if (GameController.instance.AllSpaceGameObjects[SpaceObjectId] == null)
      {
         HealthCrystal crystal = Instantiate(GameController.instance.HealthCrystalPrefab, position,
                           Quaternion.identity);
         
         crystal.SetHealth(health);

         // Gives each new crystal a random spin between -100 and 100 degrees per second.
         float maxRotationSpeed = 100.0f;
         float rotation = Random.Range(-maxRotationSpeed, maxRotationSpeed);
         crystal.myRB.angularVelocity = rotation;

         crystal.SpaceObjectId = SpaceObjectId;
         crystal.TimeCreated = Time.fixedTime;

         GameController.instance.AllSpaceGameObjects[SpaceObjectId] = crystal;
      }
      else
      {
         // The cast requires the occupied slot to hold a HealthCrystal.
         HealthCrystal crystal = (HealthCrystal)GameController.instance.AllSpaceGameObjects[SpaceObjectId];
         // Activity is read before SetActive(true) so that TimeCreated resets only when the
         // crystal was inactive; an active crystal reused by explicit id keeps its creation time.
         bool previous = crystal.gameObject.activeSelf;
         crystal.SetPosition(position);
         crystal.gameObject.SetActive(true);

         crystal.SetPosition(position);
         crystal.SetHealth(health);

         crystal.ObjectUsedUp = false;

         if (previous == false)
         {
            crystal.TimeCreated = Time.fixedTime;
         }
      }
   }

}
