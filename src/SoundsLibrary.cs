using UnityEngine;

public class SoundsLibrary : MonoBehaviour
{
    public AudioClip FireWeaponSound;
    public AudioClip HitSound;
    public AudioClip ZoneHitSound;
    public AudioClip ShipThrustSound;
    public AudioClip CollideSound;
    public AudioClip ShipCollideAsteroid;
    public AudioClip DeathToRedZoneSound;
    public AudioClip VictorySound;
    public AudioClip ShipExplosionSound;
    public AudioClip AsteroidExplosionSound;
    public AudioClip ShieldDepletedSound;
    public AudioClip ShieldReplenishSound;
    public AudioClip EnergyDepletedSound;
    public AudioClip FreighterAlertSound;
    public AudioClip FreighterThrustSound;
    public AudioClip FreighterSpawnSound;
    public AudioClip FreighterDeathSound;
    public AudioClip BuffDropSound;
    public AudioClip BuffPickupSound;
    public AudioClip BuffFireFasterSound;
    public AudioClip ButtonDownSound;
    public AudioClip ButtonUpSound;

    public AudioClip TimerCountdownSound;
    public AudioClip RaspberrySound;

    private static SoundsLibrary s_Instance = null;
    /// <summary>
    /// Returns the live instance, searching the scene first. A new one is built only as a last
    /// resort. A built one has no clips assigned.
    /// </summary>
    public static SoundsLibrary Instance
    {
        get
        {
            if (s_Instance == null)
            {
                // In case we're in the middle of spinning one of these up
                s_Instance = FindObjectOfType(typeof(SoundsLibrary)) as SoundsLibrary;
            }

            // This is needed if we are constructing and referencing the instance during the same stack frame.
            if (s_Instance == null)
            {
                GameObject manager = new GameObject("SoundsLibrary");
                // AddComponent runs Awake right away, and Awake stores this same component, so the
                // assignment agrees with it.
                s_Instance = manager.AddComponent<SoundsLibrary>();
            }

            return s_Instance;
        }
    }

    void Awake()
    {
        if (s_Instance != null && s_Instance != this)
        {
            // If another copy was already constructed (for example from its own Awake()),
            // warn about it here and discard this one.
            Debug.LogWarning(string.Format("{0} Ignoring request for another copy of SoundsLibrary to be started", Time.fixedTime));
            // Destroys the whole GameObject, not just this component, so anything else attached to
            // a duplicate is lost too.
            Destroy(this.gameObject);
            return;
        }
        s_Instance = this;

        // Keeps the one instance alive across scene loads. A copy placed in a later scene is
        // therefore discarded by the check above.
        DontDestroyOnLoad(this.gameObject);
    }

    void OnDestroy()
    {
    }
}
