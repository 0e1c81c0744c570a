// Main logic of ship movement and ship-to-ship interactions, as well as ship display including sounds, nametags, ion trails, etc.
// One instance of this script exists per Ship that is currently in the game on one client.

using Assets.Scripts;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;


public class Ship : SpaceObject
{
    // local vars
    private enum MovementState { Wander, Alert, Attack }; // Used to control which behaviors are active in our AI
    private enum IonTypes { ShipShuttle, ShipBat, ShipButterfly, ShipCatamaran, ShipPincher, ShipArrow, ShipDragonfly, ShipImperial, ShipBlimp, ShipCentrifuge, ShipClipper, ShipDyad, ShipKonk, ShipMartian, ShipMoth, ShipSlipstream };
    public enum IonTextures { IonColorWhite, IonColorYellow, IonColorOrange, IonColorRed, IonColorPink, IonColorPurple, IonColorLightBlue, IonColorDarkGreen, IonColorBlue, IonColorLightGreen, IonColorRainbow }
    public enum ThrustTypes { ThrusterPulseBlue, ThrusterPulseRed, ThrusterPulseYellow }
    private string[] shipTypes; // Holds the names of all ship types, taken from the asset labeler
    private int thrustLength = 300;
    private float TimeShieldRechargeStarted; // Used to track our Time.fixedTime when our Ship's shield has been fully depleted
    public bool ShieldIsRecharging; // True when our ship is using our shield to recharge health, can't do this two ticks in a row without knowing whether the first chunked succeeded or not
    public Image healthBar; // Contains reference to the ship's health bitmap canvas
    public Image shieldBar; // Contains reference to the ship's shield bitmap canvas
    [HideInInspector]
    public GameObject EnergyBar; // Contains reference to the ship's health & shield canvas object
    public Transform NametagPosition; // Contains reference to the nametag offset, useful for scaling of multiple nametags
    public GameObject NametagPrefab; // This prefab is instantiated for each ship and used to track our Nice Nametag that is cached with the Ship, useful for preserving the RTT texture handle
    public Transform HealthTagPosition; // Contains reference to the health tag offset, useful for scaling of multiple nametags
    public GameObject HealthTagPrefab; // This prefab is instantiated for each ship and used to track our Nice Nametag that is cached with the Ship, useful for preserving the RTT texture handle
    private Nametag HealthTag; // Pointer to the name tagpopup object, so that we can modify it directly
    private Text healthText; // Text child of healthBar to show healthBar's value
    private Image healthOutline; // Outline of healthBar
    private Color healthOutlineColor; // Default color of healthBar's outline
    private Text shieldText; // Text child of shieldBar to show shieldBar's value
    private Image shieldOutline; // Outline of shieldBar
    private Color shieldOutlineColor; // Default color of shieldBar's outline
    private float TimeUntilCanBounceAgain; // Guards against double-bounce
    private float TimeForNextAIPacket;
    private float TimeForNextHealthTagUpdate;
    protected float TimeForNextFire; // Ensures that SecondsBetweenValidFire is respected for Ships
    public GameObject bulletPrefab; // references bullets to be used when our ship fires
    public GameObject shipTip; // Marks the very front of our ship
    public GameObject mapMarker; // Each ship has an extra sprite that was set to keep track of what it should look like in the legend
    public GameObject radarMarker; // Each ship has a dot on the radar called the radarMarker
    // IonTextrailTextureCustomization
    [Header("SameOrderAsAssetLaberShipTypes")]
    public GameObject[] ionTrailPresets; // Contains list of prefabs with fixed properties so that we can quickly enable one to make it look visually pleasing
    public GameObject ThrusterIonTrail; // Ion trail cosmetic when ion trails are a texture override (meaning Ion trail PNG size won't pull up constant size ion trail like ion trail presets)
    private TrailRenderer[] IonTrailRenders; // Each ship has four children that have ion trail prefabs
    public int shipType; // Controls which ionTrail variable to select from with our ion trail presets
    public SpriteRenderer myRenderer; // Final evolved sprite image, used to get color of ship for ion trail
    public GameObject myShieldObject; // Object holding the sprite that displays the shield aura
    public SpriteRenderer myShieldRenderer;
    public GameObject thrustObj; // Anim object shown when the ship is thrusting forward
    public AudioSource myThrustAS; // Audio source for ship thrust sound
    public int MyId; // Used so we can easily check our own Ship Id given two pointers to ship objects
    protected float TimeOfNextAction; // Used to control our AI action rate
    protected int currentAction; // What are we doing on the next TimeOfNextAction (to make things stutters a little instead of just being constantly mechanical
    protected int fireShotsWaiting; // Allows us to make our ships stagger shots when in a line at each other (don't fire 5 shots then wait, try firing 1 shot then waiting 20% of the way through our next cooldown, etc
    private bool ShipCosmeticsInitialized; // This feels a little too clever. If sSip cosmetics are initialized in the Awake(), then player's don't see their own skin for some reason. 
    public int killer; // Id of our killer
    private int counter; // counter used for fading in Ship's load 
    private bool turnAwayCollide;
    private float TimeLastZoneCheck;    // Used to set the next time at which to check for OOB status
    public float TimeSpentOutsideMap;   // Tracks how much time we're spent OOB in total
    private float TimeLastEnergyRegen; // Holds the time at which we last regenerated energy
    private GameObject nameTagParentGameObject; // To a subscript of the nameobject, will have the nice text material and instantiation
    private Nametag nameTagParent; // Function for scaling the nametag buddy an appropriate amount, and changing colors when we hover over scoreboard names
    private GameObject HealthTagParentGameObject; // To a subscript of the nameobject, will have the nice text material and instantiation
    private float shipName;
    public GameObject MyTarget;
    [HideInInspector]
    public LayerMask AsteroidMask;
    [HideInInspector]
    public LayerMask ShipMask;
    private int AvoidCollisionDirection;
    public Transform LeftWing;
    public Transform RightWing;
    [HideInInspector]
    public float ReflexTimer;
    [HideInInspector]
    public bool SawTargetLastFrame;
    [HideInInspector]
    public float EvasionTimer;
    [HideInInspector]
    public int EvasiveManeuver;     // whether our bot is doing something useful to survive, or not
    AiStateMachineHandler Brain;
    bool DisplayHealth; // If the admin has pressed alt+h to set health display on or off
    [HideInInspector]
    public bool MadeASound;
    float MadeASoundTimer;
    public float TimeLastBuffCollected; // Used to trigger Buff Wears Off mechanism
    [HideInInspector]
    public bool HasBuff;    // Controls whether we have permissions to pick up buffs
    bool HasPlayedFreighterAlert; // Used to make sure freighter warning sound is only played once
    public GameObject ZoneFilter;
    public GameObject ThrustAnim; // Stores reference to thrust animation child object, as we change it dynamically
    bool ShieldBreakSoundPlayed; // Used to allow a shieldbreak sound independent of other sounds
    private SpriteRenderer RadarMarkerSprite;
    private bool ShieldSpriteSwapped;
    private float VictoryBehaviorTimer;
    private bool VictoryBehaviorTurnRight;
    [HideInInspector]
    public bool Victory;
    private bool VictoryBehaviorTurning;
    private bool VictoryBehaviorAlternator;
    private float VictoryBehaviorAngle;
    private float ThrusterDefaultRotation;
    private int ThrustType; // Selects which thruster animation the animator plays
    private Animator ThrustAnimator; // reference to anim editor for customizing in code
    private bool ThrustScaleIncreased;
    private Vector2 ThrustStartingScale;
    private bool PlayEnergyDepleteSfx;


    // Ship Cosmetics related vars
    IonTypes IonSelection; // Adjusts model type
    IonTextures IonTextureSelection; // Adjusts ion trail color
    [HideInInspector]
    public ObjectControlCommand AIocc;
    ThrustTypes ThrustSelection; // Selects the thruster type
    public Texture2D SwapTexture; // Gets passed to shader
    public Material MyMat; // Saves our material as a different instance so we can customize it per ship
    public ShipDisplayInfo myDisplayInfo;
    private float LastTimeCollided; // Time of our last counted collision
    private int LastSpaceObjectIdWeHit; // Id of the space object we last collided with

    // shared vars
    public float SecondsBetweenValidFire
    {
        get 
        {
            float baseValue = GameParameters.SecondsBetweenValidFire;
            if (Buff.IsBuffCarriedBySO(SpaceObjectId, Buff.BuffType.BuffFireRate)) 
            { 
                // The buff cuts the cooldown by a percentage. For example, a base of 0.5 s with a
                // 20 percent increase gives 0.5 × 80 / 100 = 0.4 s.
                return baseValue * ((100f-GameParameters.BuffFireRatePercentIncrease) / 100f);
            }
            else
            {
                return baseValue;
            }
        }
    }
    public int MaxEnergy
    {
        get
        {
            int baseValue = GameParameters.MaxEnergy; 
            // The buff raises the energy cap by a flat amount and does not scale it.
            if (Buff.IsBuffCarriedBySO(SpaceObjectId, Buff.BuffType.BuffEnergyCapacity)) { return baseValue + GameParameters.BuffEnergyCapacityIncrease; }
            else
            {
                return baseValue;
            }
        }
    }
    public float MaxShield
    {
        get
        {
            float baseValue = GameParameters.MaxShield; 
            if (Buff.IsBuffCarriedBySO(SpaceObjectId, Buff.BuffType.BuffShieldIncrease)) 
            { 
                // The buff raises the shield cap by a flat amount. Start still fills the shield
                // only to the unbuffed base value.
                return baseValue + GameParameters.BuffShieldIncrease;
            }
            else
            {
                return baseValue;
            }
        }
    }
    // Our ship has a base class SpaceObject that we use to keep track of how many spaceObjects have taken up in the game. Each subclass of SpaceObject must instantiate one.
    private void Awake()
    {
        myType = SpaceObject.SpaceObjectType.Ship;
        SpaceObjectAwake();
        ShipIsAIControlled = false;
        HasSpectator = false;
        ShieldIsRecharging = false;
        TimeOfLastCombat = 0f;
        TimeLastEnergyRegen = 0f;
        TimeSpentOutsideMap = 0f;
        TimeLastZoneCheck = 0f;
        TimeLastBuffCollected = 0f;
        shieldBar = null;
        healthBar = null;
        warningTextObj = null;
        AvoidCollisionDirection = 0;
        DebugInfo = string.Empty; // Used to populate health tags, if we want
        HealthTag = null;
        nameTagParent = null;
        ShieldBreakSoundPlayed = false;
        EvasionTimer = 0f;
        ShipCosmeticsInitialized = false; // see variable declaration for backstory
        shipTypes = AssetLabeler.instance.AllShipTypes;
        destructible = true; // All ships start off destructible, at least until they're spawned and can be hit
        base.gameObject.tag = "Player";

        myRB = GetComponent<Rigidbody2D>();
        myAS = GetComponent<AudioSource>();
        myAS.spatialBlend = 1f;  // Sound to 3D, full
        myThrustAS = thrustObj.GetComponent<AudioSource>();
        myThrustAS.spatialBlend = 1f;  // Sound to 3D, full
        myThrustAS.clip = SoundsLibrary.Instance.ShipThrustSound;

        myRenderer = GetComponent<SpriteRenderer>();
        if (myShieldObject != null) { myShieldRenderer = myShieldObject.GetComponent<SpriteRenderer>(); }

        TimeForNextFire = 0.0f; // This will quickly become much much bigger, but setting it to zero means our ship is ready to shoot
        counter = thrustLength / 10;
        ThrustAnimator = ThrustAnim.GetComponent<Animator>();

        // Selecting each variation of ship, ion trail, and thruster emissions
        shipType = UnityEngine.Random.Range(0, shipTypes.Length); // Randomly selects a ship type to assign to this ship. Later on, players may select their preference
        myRenderer.sprite = AssetLabeler.instance.ShipSpriteLabelsDict[shipTypes[shipType]];
        myShieldRenderer.sprite = AssetLabeler.instance.ShieldSpriteLabelsDict[shipTypes[shipType]];
        SetTrailPreset(shipType);
        mapMarker.GetComponent<SpriteRenderer>().sprite = AssetLabeler.instance.ShipSpriteLabelsDict[shipTypes[shipType]];
        int random = UnityEngine.Random.Range(0, AssetLabeler.instance.AllShipColors.Length);
        // The material is copied so this ship's Skin texture does not change the shared material.
        var newMat = new Material(myRenderer.material);
        newMat.SetTexture("Skin", AssetLabeler.instance.ShipTextureLabelsDict[AssetLabeler.instance.AllShipColors[random]]);
        myRenderer.material = newMat;
        RadarMarkerSprite = radarMarker.GetComponent<SpriteRenderer>();
        RadarMarkerSprite.color = GameParameters.RadarColorShip;
        ThrustType = UnityEngine.Random.Range(0, AssetLabeler.instance.AllThrustIconSprites.Length);
        ThrusterDefaultRotation = ThrustAnim.transform.localEulerAngles.z;
        AsteroidMask = LayerMask.GetMask("Asteroids");
        ShipMask = LayerMask.GetMask("Players");
        ThrustStartingScale = ThrustAnim.transform.localScale;
    }
    // start is called before the first frame update
    void Start()
    { // This can't be done until Awake() has finished, but don't code outside of Start() when you can help it
        SpaceObjectStart();
        health = GameParameters.MaxHealth;
        shield = GameParameters.MaxShield;
        energy = GameParameters.MaxEnergy;

        if (SpaceObjectId == GameController.instance.PlayerShipID) { radarMarker.GetComponent<SpriteRenderer>().enabled = false; }
        // The zone tint is hidden on every ship except the local player's.
        if (SpaceObjectId != GameController.instance.PlayerShipID)
        {
            if (ZoneFilter == null)
            {
                ZoneFilter = this.transform.Find("ZoneBuffTint").gameObject;
            }
            ZoneFilter.SetActive(false);
        }
        GameObject MapMarkerObject = GameObject.Find("map_marker");
        healthText = GameObject.Find("HealthBarText")?.GetComponent<Text>();
        shieldText = GameObject.Find("ShieldBarText")?.GetComponent<Text>();
        healthOutline = GameObject.Find("HealthBarOutline")?.GetComponent<Image>();
        shieldOutline = GameObject.Find("ShieldBarOutline")?.GetComponent<Image>();
        if (healthText == null || shieldText == null || healthOutline == null || shieldOutline == null)
        {
            Debug.LogError(string.Format("{0} Ship components missing {1}", Time.fixedTime, SpaceObjectId));
        }
        if (healthOutline != null)
        {
            healthOutlineColor = healthOutline.color;
        }
        if (shieldOutline != null)
        {
            shieldOutlineColor = shieldOutline.color;
        }
        MapMarkerObject.SetActive(false);

        // The AI does not act before 3 s of fixed time.
        TimeOfNextAction = 3.0f; // Set the time at which the ship should spawn (just a hair after beginning transmissions)

        if (name == null) { Debug.LogError(Time.fixedTime + "Ship Name was null"); name = string.Empty; }
        warningTextObj?.SetActive(false);
        UIHandler.instance.LoadingUI(false);

        // The id suffix must be added before the nose lookup below. That lookup uses a root path
        // built from this name, so the ship has to sit at the scene root under exactly this name.
        name += SpaceObjectId;

        shipTip = GameObject.Find("/" + name + "/Nose/Tip");
        if (shipTip == null) { Debug.LogError(Time.fixedTime + " Unable to find our ships nose " + name); }

        nameTagParentGameObject = Instantiate<GameObject>(NametagPrefab, NametagPosition.position, Quaternion.identity);
        HealthTagParentGameObject = Instantiate<GameObject>(HealthTagPrefab, HealthTagPosition.position, Quaternion.identity);
        HealthTagParentGameObject.SetActive(false);

        Brain = new AiStateMachineHandler(this); // Initialize our ship with a behavior tree manager for supervising ship decisions
        myDisplayInfo = GameController.instance.ShipDisplayInfos[SpaceObjectId];
    }

    // Update is called once per frame
    void Update()
    {
        // The tag object and the DisplayHealth flag are toggled together so LateUpdate positions
        // the tag only while it is shown.
        if (PersistentData.IsPlayerAdmin && InputHandler.AltKeyPressed() && Input.GetKeyDown(KeyCode.H))
        {
            HealthTagParentGameObject.SetActive(!HealthTagParentGameObject.activeInHierarchy);
            DisplayHealth = !DisplayHealth;
        }
    }

    void FixedUpdate() 
    {
        // This check is used when displaying multiple ships for the intro screen, as we have multiple animations to switch between
        if ((ThrustAnimator.isActiveAndEnabled) && (ThrustAnimator.GetInteger("thrustType") != ThrustType)) { ThrustAnimator.SetInteger("thrustType", ThrustType); }
        // Cosmetics are retried every physics tick until this ship's display info exists. The
        // early return below skips everything else in FixedUpdate for that tick, including energy
        // regen and bar updates.
        if (!ShipCosmeticsInitialized)
        {
            myDisplayInfo = GameController.instance.ShipDisplayInfos[SpaceObjectId];
            if (myDisplayInfo == null)
            {
                Debug.LogWarning(string.Format("{0} SHip missing cosmetic info {1} ", Time.fixedTime, SpaceObjectId));
                return;
            }

            // Enum.Parse throws if the key is not one of the IonTypes names, so the display keys
            // must match those enum names exactly.
            IonSelection = (IonTypes)Enum.Parse(typeof(IonTypes), myDisplayInfo.ShipTypeKey);
            // to allow for both ion trail and thruster animation to be different or not, we check if te Ion ttrail skin is the same as the ship skin
            if (myDisplayInfo.ShipIonTrailKey != myDisplayInfo.ShipSkinKey)
            {
                IonTextureSelection = (IonTextures)Enum.Parse(typeof(IonTextures), myDisplayInfo.ShipIonTrailKey);
            }

            // Code below dynamically alters the location of our thruster ion trail position where needed to support all types of ships, based on ship type
            float ShipThrusterOffset;
            if (AssetLabeler.instance.GameThrusterOffset.ContainsKey(IonSelection.ToString()))
            {
                ShipThrusterOffset = AssetLabeler.instance.GameThrusterOffset[IonSelection.ToString()];
            }
            else
            {
                Debug.LogError("No selection made for thruster offset, setting to default value.");
                // Used when the ship type has no thruster offset entry.
                ShipThrusterOffset = 6.8f;
            }
            ThrustAnim.transform.localPosition = new Vector3(0, ShipThrusterOffset, 0);
            SetTrailColor(myRenderer.color); // calls function to set trail to ship's color
            ShipCosmeticSetup();
        }
        // If the ship was already destroyed
        if (GameController.instance.AllSpaceGameObjects[SpaceObjectId] == null)
        {
            Debug.LogWarning(" Destroyed ship Update was called " + SpaceObjectId + " mytype " + myType + " health " + health + " destructible " + destructible);
            Destroy(this.gameObject);
            return;
        }

        // One energy point is regained per interval of fire cooldown times the regen ratio. For
        // example, a 0.4 s cooldown with a ratio of 2 gives one point every 0.8 s. A fire-rate
        // buff therefore also speeds up regen.
        if ((Time.fixedTime >= TimeLastEnergyRegen + SecondsBetweenValidFire * GameParameters.ShipRatioOfFireRateToEnergyRegen) && (energy < MaxEnergy))
        {
            energy = energy + 1;
            TimeLastEnergyRegen = Time.fixedTime;
        }
        // This runs after regen so that energy above the current maximum is trimmed, for example
        // when an energy-capacity buff wears off.
        energy = Mathf.Min(MaxEnergy, energy);  // You can boost the energy above the energy max, but you're limited to whatever max is

        // The depletion sound is re-armed only after energy climbs above 2. Hovering between 0 and
        // 2 therefore cannot replay it each time the last point is spent.
        if (energy > 2) { PlayEnergyDepleteSfx = true; }
        if (energy == 0 && PlayEnergyDepleteSfx)
        {
            PlayEnergyDepleteSfx = false;
            myAS.pitch = 1f;
            AudioClip clip = SoundsLibrary.Instance.EnergyDepletedSound;
            myAS.PlayOneShot(clip, PersistentData.VolumeLevel);
        }

        // If we haven't checked our zone in long enough time
        if ((warningTextObj != null) && (Time.fixedTime >= TimeLastZoneCheck + GameParameters.TimeBetweenZoneChecks))
        {
            TimeLastZoneCheck = Time.fixedTime;

            // While out of bounds, the countdown shows the remaining seconds, floored at 0. Any
            // check found inside the map, or outside play conditions, resets the time spent
            // outside to 0.
            if ((GameController.instance.myPlayerAlive) && (OutOfMap()) && (!GameController.instance.gameOver) && (!GameController.instance.InPregame))
            {
                warningTextObj.SetActive(true);
                warningTextObj.GetComponent<TextMeshProUGUI>().text = string.Format(GameParameters.UIOutOfBoundsMessage, Mathf.Max(0f, GameParameters.SecondsUntilOutsideMapDeath - TimeSpentOutsideMap));
            }
            else
            {
                warningTextObj.SetActive(false);
                TimeSpentOutsideMap = 0f;  // Reset this here since we're establishing time within the map windows
            }
        }

        // Update our healthbar
        if (healthBar != null)
        {
            var healthFillPercent = (health / GameParameters.MaxHealth);
            // The text and outline are refreshed only when the fill changes, not every tick.
            if (healthFillPercent != healthBar.fillAmount)
            { 
                healthBar.fillAmount = healthFillPercent;
                healthText.text = string.Format("{0} <color=#e0f0f0f0>| {1}</color>", (int)health, GameParameters.MaxHealth);
                // The outline turns red at 15 or below and returns to its cached default color
                // above 15. Each color change happens once per crossing.
                if (health <= 15.0f && healthOutline.color == healthOutlineColor)
                {
                    healthOutline.color = new Color32(234, 100, 100, 255);
                }
                else if (health > 15.0f && healthOutline.color != healthOutlineColor)
                {
                    healthOutline.color = healthOutlineColor;
                }
            }
        }
        
        if (shieldBar != null)
        {
            var shieldFillPercent = (shield / MaxShield);
            if (shieldFillPercent != shieldBar.fillAmount)
            {
                shieldBar.fillAmount = shieldFillPercent;
                shieldText.text = string.Format("{0} <color=#e0f0f0f0>| {1}</color>", (int)shield, MaxShield);
                if (shield <= 15.0f && shieldOutline.color == shieldOutlineColor)
                {
                    shieldOutline.color = new Color32(234, 100, 100, 255);
                }
                else if (shield > 15.0f && shieldOutline.color != shieldOutlineColor)
                {
                    shieldOutline.color = shieldOutlineColor;
                }
            }
        }

        // Change shield sprite
        if (myShieldRenderer != null)
        {
            if (shield <= 0.0f)
            {
                // The tag is switched together with the renderer so the two stay in step.
                if (myShieldRenderer.enabled) { myShieldRenderer.enabled = false; myShieldRenderer.gameObject.tag = "DontBlink"; }
            }
            else
            {
                if (!myShieldRenderer.enabled) { myShieldRenderer.enabled = true; myShieldRenderer.gameObject.tag = "Untagged"; }
            }
        }

        // If the current time has passed MadeASoundTimer, reset the MadeASound variable to false (for AI checks)
        if (Time.fixedTime > MadeASoundTimer)
        {            
            if (MadeASound == true)
            {
                MadeASound = false;
            }
        }
        if (SpaceObjectId == GameController.instance.PlayerShipID)
        {
            if (IsFreighterClose())
            {
                // The alert plays once per approach. It is re-armed only after every freighter has
                // left the close radius.
                if (HasPlayedFreighterAlert == false)
                {
                    FreighterAlertSound();
                    HasPlayedFreighterAlert = true;
                }
            }
            else
            {
                HasPlayedFreighterAlert = false;
            }
        }
        // Adjust maximum shield if the ship's shield total exeeds the maximum shield
        if (shield > MaxShield)
        {
            shield = MaxShield;
        }
        // These flags are edge triggered. The break sound plays once when the shield reaches zero,
        // and the regen sound plays once when it first comes back above zero. Only the local
        // player hears the regen sound.
        if ((shield <= 0.0f) && (!ShieldBreakSoundPlayed))
        {
            ShieldBreakSound();
            ShieldBreakSoundPlayed = true;
        }
        else if ((shield > 0.0f) && (ShieldBreakSoundPlayed))
        {
            if (SpaceObjectId == GameController.instance.PlayerShipID)
            {
                ShieldRegenSound();
            }
            ShieldBreakSoundPlayed = false;
        }

        // Update cloaking and ship color
        if ((Buff.WhatBuffCarriedBySO(SpaceObjectId) != Buff.BuffType.none) && (RadarMarkerSprite.color != GameParameters.RadarColorShipWithBuff))
        { RadarMarkerSprite.color = GameParameters.RadarColorShipWithBuff; }
        else
        {
            if ((Buff.WhatBuffCarriedBySO(SpaceObjectId) == Buff.BuffType.none) && (RadarMarkerSprite.color != GameParameters.RadarColorShip))
            { RadarMarkerSprite.color = GameParameters.RadarColorShip; }
        }
        
        // The cloak changes only alpha. For example, 30 percent gives 0.3. This runs after the
        // buff color check above so that the color swap cannot undo the reduced opacity.
        if ((Buff.IsBuffCarriedBySO(SpaceObjectId, Buff.BuffType.BuffRadarCloaking)) && (RadarMarkerSprite.color.a != GameParameters.BuffRadarCloakedOpacityPercent/100f))
        { RadarMarkerSprite.color = new Color(RadarMarkerSprite.color.r, RadarMarkerSprite.color.g, RadarMarkerSprite.color.b, GameParameters.BuffRadarCloakedOpacityPercent/100f); }
        else
        {
            if ((!Buff.IsBuffCarriedBySO(SpaceObjectId, Buff.BuffType.BuffRadarCloaking)) && (RadarMarkerSprite.color.a != 1f))
            { RadarMarkerSprite.color = new Color(RadarMarkerSprite.color.r, RadarMarkerSprite.color.g, RadarMarkerSprite.color.b, 1f); }
        }

        // Use buffed shield sprite
        if ((Buff.IsBuffCarriedBySO(SpaceObjectId, Buff.BuffType.BuffShieldIncrease)) && (!ShieldSpriteSwapped))
        {
            myShieldRenderer.sprite = AssetLabeler.instance.ShieldBuffedSpriteLabelsDict[shipTypes[shipType]];
            ShieldSpriteSwapped = true;
        }
        else
        {
            if ((!Buff.IsBuffCarriedBySO(SpaceObjectId, Buff.BuffType.BuffShieldIncrease)) && (ShieldSpriteSwapped))
            {
                myShieldRenderer.sprite = AssetLabeler.instance.ShieldSpriteLabelsDict[shipTypes[shipType]];
                ShieldSpriteSwapped = false;
            }
        }

        // Increase thruster animation size if carried
        if ((Buff.IsBuffCarriedBySO(SpaceObjectId, Buff.BuffType.BuffThrustSpeed)) && (!ThrustScaleIncreased))
        {
            ThrustAnim.transform.localScale = new Vector2(GameParameters.BuffThrusterAnimScale, GameParameters.BuffThrusterAnimScale);
            ThrustScaleIncreased = true;
        }
        else
        {
            if ((!Buff.IsBuffCarriedBySO(SpaceObjectId, Buff.BuffType.BuffThrustSpeed)) && (ThrustScaleIncreased))
            {
                ThrustAnim.transform.localScale = ThrustStartingScale;
                ThrustScaleIncreased = false;
            }
        }

        // Turn on victory follower behaviors for all ships past the first in the grace period
        if ((!GameController.instance.InPregame) && (GameController.instance.playersAlive <= 1) && (GameController.instance.CanDeclareVictory)) { Victory = true; }

        if ((Victory == true) && GameController.instance.myPlayerAlive) { VictoryBehavior(); }

        angle = GetRotation();
        location = transform.position;
        MyId = SpaceObjectId;
        SpaceObjectUpdate();
    }

    public bool IsInCombat()
    {
        if (Buff.IsBuffCarriedBySO(SpaceObjectId, Buff.BuffType.BuffShieldRegen))
        {
            // With the shield-regen buff, the out-of-combat wait is scaled by a percentage. For
            // example, 5 s × 50 / 100 means recharge may start after 2.5 s instead of 5 s.
            return (Time.fixedTime < TimeOfLastCombat + GameParameters.TimeOutOfCombatToStartShieldRecharge * (GameParameters.BuffShieldRechargeDelayPercentModifier / 100f));
        }
        else
        {
            return (Time.fixedTime < TimeOfLastCombat + GameParameters.TimeOutOfCombatToStartShieldRecharge);
        }
    }

    void LateUpdate()
    {
        // Update player nametags to point at the players nametag location
        if ((nameTagParentGameObject != null) && (NametagPosition != null))
        {
            // The world position is the parent position plus an unrotated local offset, so the tag
            // stays at a fixed offset above the ship however it turns.
            nameTagParentGameObject.transform.position = NametagPosition.parent.transform.position + NametagPosition.transform.localPosition;
            nameTagParentGameObject.transform.rotation = Quaternion.identity;  // Fix rotation so it faces camera
            NametagPosition.transform.rotation = Quaternion.identity;  // Fix rotation of our object so it doesn't just spin around a lot
            if (GameController.instance.GameStarted)
            {
                if (!nameTagParentGameObject.activeSelf)
                {
                    nameTagParentGameObject.SetActive(true);
                }
                if (nameTagParent == null)
                {
                    nameTagParent = nameTagParentGameObject.GetComponent<Nametag>();
                }
                // A null name shows as "Null" on the tag, while the leader check below compares
                // against the raw value.
                nameTagParent.myText.text = GameController.instance.PlayerNames[SpaceObjectId]?? "Null";
                nameTagParent.DefaultColors();  // Set our text back to the default in case our highlighter moved past us on the scoreboard
                string ThisPlayerName = GameController.instance.PlayerNames[SpaceObjectId];
                // If the name appears several times in the leader list, the last matching position
                // sets the color.
                for (int i = 0; i < GameController.instance.LeadersInGame.Length; i++)
                {
                    if (ThisPlayerName == GameController.instance.LeadersInGame[i])
                    {
                        nameTagParent.ChangeColors(i);  // If this name is on the leaderboard, we color-code it based on its leaderboard position
                    }
                }
            }
            else {
                nameTagParentGameObject.SetActive(false);
            }
        }

        // Update player health tags to point at the players health tag location
        if (DisplayHealth && (HealthTagParentGameObject != null) && (HealthTagPosition != null))
        {
            HealthTagParentGameObject.transform.position = HealthTagPosition.parent.transform.position + HealthTagPosition.transform.localPosition;
            // The health tag is pinned at a fixed z of -5, whatever the ship's depth.
            HealthTagParentGameObject.transform.position = new Vector3(HealthTagParentGameObject.transform.position.x, HealthTagParentGameObject.transform.position.y, -5);
            HealthTagParentGameObject.transform.rotation = Quaternion.identity;  // Fix rotation so it faces camera
            HealthTagPosition.transform.rotation = Quaternion.identity;  // Fix rotation of our object so it doesn't just spin around a lot
            if (GameController.instance.GameStarted)
            {
                if (!HealthTagParentGameObject.activeSelf) { HealthTagParentGameObject.SetActive(true); }
                if (HealthTag == null) { HealthTag = HealthTagParentGameObject.GetComponent<Nametag>(); }

                if (Time.fixedTime >= TimeForNextHealthTagUpdate)
                {
                    // The debug text is rebuilt at most three times a second.
                    TimeForNextHealthTagUpdate = Time.fixedTime + 1.0f/3.0f;
                    // The shield is truncated to one decimal. For example, 37.86 becomes 378 / 10
                    // = 37.8.
                    var NewText = string.Format("ID:{0} H:{1} S:{2} E:{3}\n{4}", SpaceObjectId, GetHealth(), (int)(GetShield()*10f)/10f, GetEnergy(), DebugInfo);
                    if (NewText != HealthTag.myText.text)
                    {
                        HealthTag.myText.text = NewText;  // Set our updated health string
                    }
                }
            }
            else
            {
                HealthTagParentGameObject.SetActive(false);
            }
        }
    }

    void SetIonTrailerOpacity()
    {
        if (IonTrailRenders == null)
        {
            IonTrailRenders = GetComponentsInChildren<TrailRenderer>();
        }
        bool EnabledState = ThrusterIonTrail.activeSelf;
        // The texture-override trail is switched on briefly so its materials can be edited, then
        // restored to its earlier active state.
        ThrusterIonTrail.SetActive(true);
        for (int i = 0; i < IonTrailRenders.Length; i++)
        {
            TrailRenderer renderer = IonTrailRenders[i];
            foreach (Material mat in renderer.materials)
            {
                if (mat == null) { Debug.LogError(string.Format("{0} Unable to locate color of ion trail", Time.fixedTime)); continue; }
                var c = mat.GetColor("_BaseColor");
                // The configured opacity is clamped to [0, 1]. For example, 1.4 becomes 1 and -0.2
                // becomes 0.
                var newOpacity = Math.Min(1f, Math.Max(0f, GameParameters.ThrusterIonTrailerOpacity0to1));
                c.a = newOpacity;  // Set opacity of the outside wings, not the center
                mat.SetColor("_BaseColor", c);
            }
            ThrusterIonTrail.SetActive(EnabledState);
            
        }
    }

    void SetTrailPreset(int type)
    {
        foreach (var item in ionTrailPresets)
        {
            item.SetActive(false);
        }
        ThrusterIonTrail.SetActive(false);
        // An out-of-range type falls back to preset 0 rather than indexing past the array.
        if ((type >= ionTrailPresets.Length)||(type < 0))
        {
            Debug.LogError(string.Format("{0} Invaluid Ship Type {1} for ship {2} ", Time.fixedTime, type, SpaceObjectId));
            type = 0;
        }
        // A ThrusterIonTrailType of 1 selects the per-ship preset. Any other value uses the single
        // texture-override trail. All trails are switched off first so only one shows.
        if (GameParameters.ThrusterIonTrailType == 1){ ionTrailPresets[type].SetActive(true); }
        else { ThrusterIonTrail.SetActive(true); }

        // This one can be set regardless of which ion trail texture we are using
        SetIonTrailerOpacity();
    }

    // Stops the ion trails and the ship's movement, and refills its energy
    public void ResetShipMovementAndTrail()
    {
        // This relies on IonTrailRenders having been filled, which happens in Awake through
        // SetTrailPreset.
        foreach (TrailRenderer trail in IonTrailRenders)
        {
            trail.emitting = false;
        }
        myRB.velocity = Vector2.zero;
        myRB.angularVelocity= 0.0f;
        // A reset always leaves the ship with a full tank at the current, possibly buffed,
        // maximum.
        energy = MaxEnergy;
    }

    
    void SetTrailColor(Color color)
    {
        if (GameParameters.ThrusterIonTrailType == 1)
        {
            // Out-of-range values fall back to 0, matching SetTrailPreset.
            if ((shipType >= ionTrailPresets.Length) || (shipType < 0))
            {
                Debug.LogError(":( shipType variable is invalid, setting it to 0 now. The invalid type was: " + shipType);
                shipType = 0;
            }
            ionTrailPresets[shipType].GetComponent<IonTrail>().SetColorOfTrail(color);
        }
    }

    private void ApplyTrailSelection()
    {
    }

    public ObjectControlCommand.AllShipsPositionsClass GetAllShipsPositionObject()
    {
        Vector2 p = GetPosition();
        float a = GetRotation();
        Vector2 v = GetVelocity();
        return new ObjectControlCommand.AllShipsPositionsClass(p, GetHealth(), GetEnergy(), GetShield(), a, v, GetThruster());
    }
    
    public void OnDestroy()
    {
        if (nameTagParentGameObject != null)
        {
            // The tags were instantiated without a parent, so they are not destroyed with the ship
            // and must be removed here.
            Destroy(nameTagParentGameObject);  // To destroy the UI elements that are no longer attached to our object
        }
        if (HealthTagParentGameObject != null)
        {
            Destroy(HealthTagParentGameObject);  // To destroy the UI elements that are no longer attached to our object
        }
        if ((healthBar != null) && (healthBar.transform.parent != null) && (healthBar.transform.parent.gameObject != null))
        {
            Destroy(healthBar.transform.parent.gameObject);
        }
        if ((shieldBar != null) && (shieldBar.transform.parent != null) && (shieldBar.transform.parent.gameObject != null))
        {
            Destroy(shieldBar.transform.parent.gameObject);
        }
        if (EnergyBar != null)
        {
            Destroy(EnergyBar);
        }
    }


    public override void Fire()
    {
        if (shipTip == null) { Debug.LogError("Firing from a ship with no tip " + SpaceObjectId); return; }
        // Each shot needs the cooldown to have expired and costs one energy point. With zero
        // energy, nothing fires.
        if ((Time.fixedTime >= TimeForNextFire) && (energy > 0))
        {
            energy = energy - 1;
            // The bullet is spawned at z = 0 regardless of the tip's depth.
            var firedBullet = Instantiate<GameObject>(bulletPrefab, new Vector3(shipTip.transform.position.x, shipTip.transform.position.y, 0), transform.rotation); // Fire a bullet
            var damageAmount = GameParameters.ShipBulletDamage;
            if (Buff.IsBuffCarriedBySO(SpaceObjectId, Buff.BuffType.BuffBulletDamage))
            {
                damageAmount = damageAmount + GameParameters.BuffBulletDamageIncrease;
                // The damage buff also enlarges the bullet. For example, a 25 percent increase
                // scales it by 1.25.
                firedBullet.transform.localScale *= (1f + GameParameters.BuffBulletDamageSizePercentIncrease / 100f);
            }
            Bullet b = firedBullet.GetComponent<Bullet>();
            b.MyCreatorId = SpaceObjectId;
            b.damage = damageAmount;
            TimeForNextFire = Time.fixedTime + SecondsBetweenValidFire;
            FireSound();
        }
    }

    public void PlayThrustSoundInLoop(bool on)
    {
        if (on)
        {
            // Play is called only when the sound is not already playing, so calling this every
            // tick does not restart the loop. The volume is reapplied each call so volume changes
            // take effect while it plays.
            if (!myThrustAS.isPlaying)
            {
                myThrustAS.Play();
            }
            myThrustAS.volume = PersistentData.VolumeLevel * GameParameters.ThrusterSoundPercentFullVolume / 100f; 
        }
        else
        {
            myThrustAS.Stop();
        }
    }

    public void FireSound() 
    {
        myAS.pitch = 1f;
        AudioClip clip = Buff.IsBuffCarriedBySO(SpaceObjectId, Buff.BuffType.BuffFireRate)? SoundsLibrary.Instance.BuffFireFasterSound : SoundsLibrary.Instance.FireWeaponSound;
        myAS.PlayOneShot(clip, PersistentData.VolumeLevel);
        MadeASound = true;
        // Each sound marks the ship as heard by AI for AITimeShipHeardAfterNoise seconds.
        // FixedUpdate clears the flag once that window passes.
        MadeASoundTimer = Time.fixedTime + GameParameters.AITimeShipHeardAfterNoise;
    }

    public void PlayVictorySound()
    {
        myAS.pitch = 1f;
        AudioClip clip = SoundsLibrary.Instance.VictorySound;
        myAS.PlayOneShot(clip, PersistentData.VolumeLevel);

    }

    public override void HitSound() 
    {
        if (!GameController.instance.gameOver)
        {
            if (Buff.IsBuffCarriedBySO(SpaceObjectId, Buff.BuffType.BuffShieldRegen)) { myAS.pitch = 1.2f; }
            else { myAS.pitch = 1f; }
            // A new hit clip is skipped while the source is playing, so rapid hits do not stack.
            // The AI noise window below is still refreshed even after game over.
            if (!myAS.isPlaying)
            {
                AudioClip clip = this.IsInsideRedZone() ? SoundsLibrary.Instance.ZoneHitSound : SoundsLibrary.Instance.HitSound;
                myAS.PlayOneShot(clip, PersistentData.VolumeLevel);
            }
        }
        MadeASound = true;
        MadeASoundTimer = Time.fixedTime + GameParameters.AITimeShipHeardAfterNoise;
    }
    public override void SpawnDeathSound()
    {
        GameObject newDeathSound = Instantiate<GameObject>(GameController.instance.ShipDeathPrefab, transform.position, Quaternion.identity, null);
        AudioClip clip = this.IsInsideRedZone() ? SoundsLibrary.Instance.DeathToRedZoneSound : SoundsLibrary.Instance.ShipExplosionSound;
        newDeathSound.GetComponent<DeathSound>().PlaySound(clip);
    }

    public void FreighterAlertSound()
    {
        myAS.pitch = 1f;
        myAS.PlayOneShot(SoundsLibrary.Instance.FreighterAlertSound, PersistentData.VolumeLevel);
        MadeASound = true;
        MadeASoundTimer = Time.fixedTime + GameParameters.AITimeShipHeardAfterNoise;
    }

    public void BuffPickupSound()
    {
        myAS.PlayOneShot(SoundsLibrary.Instance.BuffPickupSound, PersistentData.VolumeLevel);
        MadeASound = true;
        MadeASoundTimer = Time.fixedTime + GameParameters.AITimeShipHeardAfterNoise;
    }

    public void BuffDropSound()
    {
        myAS.PlayOneShot(SoundsLibrary.Instance.BuffDropSound, PersistentData.VolumeLevel);
        MadeASound = true;
        MadeASoundTimer = Time.fixedTime + GameParameters.AITimeShipHeardAfterNoise;
    }

    public void ShieldBreakSound()
    {
        myAS.PlayOneShot(SoundsLibrary.Instance.ShieldDepletedSound, PersistentData.VolumeLevel);
        MadeASound = true;
        MadeASoundTimer = Time.fixedTime + GameParameters.AITimeShipHeardAfterNoise;
    }

    public void ShieldRegenSound()
    {
        myAS.PlayOneShot(SoundsLibrary.Instance.ShieldReplenishSound, PersistentData.VolumeLevel);
        MadeASound = true;
        MadeASoundTimer = Time.fixedTime + GameParameters.AITimeShipHeardAfterNoise;
    }


    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Objects without a SpaceObject are attributed to KillerCollision.
        var spaceCollidedWith = collision.gameObject?.GetComponent<SpaceObject>()?.SpaceObjectId ?? KillerCollision;
        // 1st check ignore collision objects that are bullets
        // 2nd check if we're in a multiplayer game, if not, collisions don't count for anything
        // 3rd ensure we are the client colliding with this object
        if ((collision.gameObject.tag != "Bullet") && (GameController.instance.GameStarted) && (!GameController.instance.InPregame) && (SpaceObjectId == GameController.instance.PlayerShipID))
        {
            // But ensure we don't get carried off in an earthquike of collision exchange where the box is tugging us too hard in one direction, something we controlled by comparing the LastSpaceObjetIdWeHit
            if ((LastSpaceObjectIdWeHit != spaceCollidedWith) || (!(Time.fixedTime < (LastTimeCollided) + 1f)))
            {  
                LastSpaceObjectIdWeHit = spaceCollidedWith;
                LastTimeCollided = Time.fixedTime;
                float relativeVelocity = Mathf.Abs(collision.relativeVelocity.magnitude); // get magnitude of collision
                // Damage is the impact speed times the modifier, rounded half up. For example, 7.3
                // × 2 = 14.6, plus 0.5 gives 15.1, which truncates to 15.
                int totalDamage = (int)(relativeVelocity * GameParameters.VelocityConstantModifierForCollisions + 0.5);
                // Even a near-zero-speed touch costs at least 1 point.
                totalDamage = Mathf.Max(1, totalDamage); // prevent "god mode" ship stacking against a player
                
                TakeDamage(totalDamage, spaceCollidedWith, false, true);
                Debug.Log(string.Format("{0} Id {1} hit by {2} at relative velocity {3} for damage {4}", Time.fixedTime, SpaceObjectId, spaceCollidedWith, relativeVelocity, totalDamage));
                // Transmit to the sever that we took damage from a collision
                ObjectControlCommand collisionDamageOcc = new ObjectControlCommand(SpaceObjectId, totalDamage);
                GameController.instance.TransmitOcc2Server(collisionDamageOcc);
            }
        }
        // This code below allows a ship to "bounce" if it hits a stationary object, to Right itself if it inadvertently flits into a collision
        if (Time.fixedTime >= TimeUntilCanBounceAgain)
        {
            if (SpaceObjectId == GameController.instance.PlayerShipID)
            {
                // Random.Range with ints excludes the upper bound, so x is -1, 0 or 1 and the
                // torque is -35, 0 or +35. When x is 0 the bounce timer is still reset, so no spin
                // happens for that second.
                float x = (float)Math.Floor((double)UnityEngine.Random.Range(-1, 2));
                myRB.AddTorque(35.0f * x, ForceMode2D.Impulse);
                TimeUntilCanBounceAgain = Time.fixedTime + 1f;
            }
        }
    }

    public GameObject DetectShips()
    {
        // Check if there are any other ships within our detection radius
        GameObject closestShip = null;
        float shortestDistance = Mathf.Infinity; // Set the distance extremely far away as the distance

        foreach (Collider2D collider in Physics2D.OverlapCircleAll(transform.position, GameParameters.AITargetDetectionRadius))
        {
            if (collider.gameObject.layer == 12)
            {
                if (collider.gameObject.GetComponent<Ship>() != null)
                {
                    // Squared distances are enough to pick the nearest ship. The ship's own
                    // collider is excluded, and null is returned when no other ship is in range.
                    float distanceToShip = (collider.transform.position - transform.position).sqrMagnitude;
                    if (distanceToShip < shortestDistance)
                    {
                        if (collider.gameObject != this.gameObject)
                        {
                            closestShip = collider.gameObject;
                            shortestDistance = distanceToShip;
                        }
                    }

                }
            }
        }
        return closestShip; // Return Null if we can't see anyone
    }

    public bool DetectObstacle()
    {
        // Check if there are any asteroids or other ships in front of us
        RaycastHit2D hitFromTip = Physics2D.Raycast(transform.position, transform.up, GameParameters.AIAsteroidDetectionDistance, AsteroidMask);
        RaycastHit2D hitFromLeftWing = Physics2D.Raycast(LeftWing.position, transform.up, GameParameters.AIAsteroidDetectionDistance, AsteroidMask);
        RaycastHit2D hitFromRightWing = Physics2D.Raycast(RightWing.position, transform.up, GameParameters.AIAsteroidDetectionDistance, AsteroidMask);
        RaycastHit2D otherShipCheck = Physics2D.Raycast(transform.position, transform.up, GameParameters.AIOtherShipDetectionDistance, ShipMask);

        if ((hitFromTip.collider != null) || (hitFromLeftWing.collider != null) || (hitFromRightWing.collider != null) || (otherShipCheck.collider != null))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Determines whether we should use evasion behavior (the result isn't used by this function call though
    /// </summary>
    public int SetAvoidanceDirection()
    {
        if (DetectObstacle())
        {
            if (AvoidCollisionDirection == 0)   // Base case, we just got a collision
            {
                // Random.Range with ints excludes the upper bound, so the direction is 1 or 2.
                // Zero always means no obstacle.
                AvoidCollisionDirection = UnityEngine.Random.Range(1, 3);
                return AvoidCollisionDirection;
            }
            else
            {
                // The chosen side is kept while the obstacle persists, so the bot does not flip
                // between left and right each check.
                return AvoidCollisionDirection;
            }
        }
        else
        {
            AvoidCollisionDirection = 0;
            return AvoidCollisionDirection;
        }
    }

    private bool TargetInSight() // This function is tracking a vector ray directly forward from our ship's tip, which is fine, since that's where our bullets are launching from
    {                            // It will be necessary to track in the event that we model a more advanced fire model with circular spread, or a multiplicity of bullets
        if (MyTarget != null)   // Target our player if we have a target
        {
            // Only colliders on the ShipMask layers are tested. The shot is allowed only if the
            // first such collider straight ahead within fire range is the current target.
            RaycastHit2D hitFromTip = Physics2D.Raycast(transform.position, transform.up, GameParameters.AIFireRange, ShipMask);
            if (hitFromTip.collider != null)
            {
                if (hitFromTip.collider.gameObject == MyTarget)
                {
                    return true;
                }
            }
            return false;
        }
        return false;
    }

    public void PlaceholderAI()
    {
        // If we're past our action time
        if (Time.fixedTime >= TimeOfNextAction)
        {
            // The next decision is 0.5 to 1.5 s away, which makes bot input uneven rather than
            // fixed-rate.
            TimeOfNextAction = Time.fixedTime + UnityEngine.Random.Range(0.5f, 1.5f); // Set our bot to do this again in .5-1.5 seconds
            bool Forward = false, Left = false, Right = false, Shoot = false;
            // determine a state change to select a direction for this tick
            int state = UnityEngine.Random.Range(0, 7);

            switch (state)
            {
                case 0:  // forward
                    Forward = true;
                    break;

                case 1:  // fireForward
                    Forward = true;
                    Shoot = GameController.instance.IsAIDeadly;  // Controls whether the AI is deadly or a training dummy
                    break;

                case 2:  // fireStationary
                    Right = true; // Just rotate in one direction
                    Shoot = GameController.instance.IsAIDeadly;  // Controls whether the AI is deadly or a training dummy
                    break;

                case 3:  // leftForward
                    Forward = true;
                    Left = true;
                    break;

                case 4:  // rightForward
                    Right = true;
                    Forward = true;
                    break;

                case 5:  // forward
                    Forward = true;
                    break;

                default:  // stay stationary
                    Shoot = GameController.instance.IsAIDeadly;
                    break;
            }

            // With a target set and deadly AI, line of sight replaces the random shoot choice, so
            // the bot fires only when aimed at the target.
            if ((MyTarget != null) && GameController.instance.IsAIDeadly)  // Control whether we're a training dummy or an active bot here:
            {
                Shoot = TargetInSight();
            }

            AIocc = new ObjectControlCommand(SpaceObjectId, GetAllShipsPositionObject(), Forward, false, Right, Left, Shoot);
        }
    }

    public void VictoryBehavior()
    {
        warningTextObj.SetActive(false); // Don't fall for the trap!
        // Only the local player's ship may drive the victory dance, because it transmits commands
        // under its own id.
        if (SpaceObjectId != GameController.instance.PlayerShipID) { Debug.LogError(string.Format("{0} Trying to do victory dance for another ship {1}", Time.fixedTime, SpaceObjectId)); return; }
        // Victory input is throttled to one command per input-check interval rather than one per
        // physics tick.
        if (Time.fixedTime > TimeForNextAIPacket)
        {
            TimeForNextAIPacket = Time.fixedTime + GameParameters.TimeBetweenInputCheck;
            bool Left = false, Right = false;
            if (VictoryBehaviorTurning)
            {
                // The alternator flips on every packet, so while turning, the turn input is sent
                // only on every other packet. That halves the effective turn rate.
                if (VictoryBehaviorAlternator)
                {
                    // The dance cycles through two phases. It turns until the turn timer expires,
                    // then flips direction and goes straight for the straight timer, then turns
                    // again.
                    if (VictoryBehaviorTimer < Time.fixedTime)
                    {
                        VictoryBehaviorTurnRight = !VictoryBehaviorTurnRight;
                        VictoryBehaviorTurning = false;
                        VictoryBehaviorTimer = Time.fixedTime + GameParameters.VictoryBehaviorTimerStraight;
                    }
                    if (VictoryBehaviorTurnRight) { Right = true; } else { Left = true; }
                }
            }
            else
            {
                if (VictoryBehaviorTimer < Time.fixedTime)
                {
                    VictoryBehaviorTurning = true;
                    VictoryBehaviorTimer = Time.fixedTime + GameParameters.VictoryBehaviorTimerTurn;
                }
            }
            
            ObjectControlCommand occ = new ObjectControlCommand(SpaceObjectId, GetAllShipsPositionObject(), true, false, Right, Left, false);
            GameController.instance.TransmitOcc2Server(occ);
            // The same command is also applied locally at once, so the victory movement does not
            // wait for the server round trip.
            GameController.instance.HandleOcc(occ); // We run the result of our Victory Action immediately for higher performance, instead of waiting through the latency of messaging the server and having it relayed back to us. Both serve the same purpose anyway
            VictoryBehaviorAlternator = !VictoryBehaviorAlternator;
        }
    }

    bool IsFreighterClose(){
        // The squared distances are compared directly. For example, a close distance of 50 means
        // anything under 2500 squared units is close.
        float comparator = GameParameters.FreighterCloseDistance * GameParameters.FreighterCloseDistance; // Finding a square root is slow, just test for a square comparison, instead
        // Freighters occupy the fixed id range from FreighterStartIndex to FreighterStartIndex +
        // MaxFreighters - 1. Destroyed ones are null and skipped.
        for (int i=0 ; i < GameParameters.MaxFreighters ; i++){
            int SpaceObjectIndex = i+GameParameters.FreighterStartIndex;
            SpaceObject freighter = GameController.instance.AllSpaceGameObjects[SpaceObjectIndex];
            if ( freighter != null ){
                if ((freighter.gameObject.transform.position - transform.position).sqrMagnitude < comparator) { 
                    return true; 
                }
            }
        }
        return false;        
    }

    // This function cosmetically sets our player's ship/trail/thruster/name color
    void ShipCosmeticSetup()
    {
        if (string.IsNullOrEmpty(myDisplayInfo.ShipTypeKey))
        {
            Debug.LogError(string.Format("{0} Invalid null or empty ship type for spaceObject {1}", Time.fixedTime, SpaceObjectId));
            return;
        }
        // A key not found in the labeler's list gives -1. That is reset to 0 so the shield sprite
        // lookup below stays in range.
        shipType = Array.IndexOf(shipTypes, myDisplayInfo.ShipTypeKey);

        if (shipType < 0)
        {
            Debug.LogError(string.Format("{0} Unable to find ship type {1} for spaceObject {2}", Time.fixedTime, myDisplayInfo.ShipTypeKey, SpaceObjectId));
            shipType = 0;
        }
        if (myDisplayInfo.UsingDualColor)
        {
            myRenderer.sprite = AssetLabeler.instance.ShipSpriteLabelsDict[myDisplayInfo.ShipTypeKey + myDisplayInfo.ShipDualColorKey];
        }
        else
        {
            myRenderer.sprite = AssetLabeler.instance.ShipSpriteLabelsDict[myDisplayInfo.ShipTypeKey];
        }
        
        myShieldRenderer.sprite = AssetLabeler.instance.ShieldSpriteLabelsDict[shipTypes[shipType]];

        mapMarker.GetComponent<SpriteRenderer>().sprite = AssetLabeler.instance.ShipSpriteLabelsDict[myDisplayInfo.ShipTypeKey];

        // Enum.Parse throws if the thruster key is not one of the ThrustTypes names.
        ThrustSelection = (ThrustTypes)Enum.Parse(typeof(ThrustTypes), myDisplayInfo.ShipThrusterKey);
        ThrustType = (int)ThrustSelection;
        ThrustAnimator.SetInteger("thrustType", ThrustType);

        // The cached trail renderers are cleared so that SetIonTrailerOpacity refills them from
        // the preset chosen below. GetComponentsInChildren skips inactive children by default, so
        // a stale cache would keep pointing at the trails that were just turned off.
        IonTrailRenders = null;
        SetTrailPreset(shipType);

        Texture2D shipTexture = null;
        // The material is copied per ship so setting its Skin texture does not change every ship
        // sharing the original. With dual color, the base texture is the white one and the color
        // comes from the dual-color sprite.
        if (AssetLabeler.instance.ShipTextureLabelsDict.TryGetValue(myDisplayInfo.ShipSkinKey, out shipTexture))
        {
            if (myDisplayInfo.UsingDualColor)
            {
                shipTexture = AssetLabeler.instance.ShipTextureLabelsDict[GameParameters.ShipWhiteTextureKey];
            }
            var newMat = myRenderer.material;
            newMat = new Material(newMat);
            newMat.SetTexture("Skin", shipTexture);
            myRenderer.material = newMat;
        }
        // When the trail key equals the skin key, the trails reuse the ship texture. If the skin
        // lookup above failed, shipTexture is null here.
        if (myDisplayInfo.ShipIonTrailKey == myDisplayInfo.ShipSkinKey)
        {
            foreach(var tr in IonTrailRenders) 
            {
                var newMat = new Material(tr.material);
                newMat.SetTexture("_BaseMap", shipTexture);
                tr.material = newMat;
            }
        }

        Texture2D ionTexture = null;
        if (AssetLabeler.instance.IonTrailLabelsDict.TryGetValue(myDisplayInfo.ShipIonTrailKey, out ionTexture))
        {
            foreach(var tr in IonTrailRenders) 
            {
                var newMat = tr.material;
                newMat = new Material(newMat);
                newMat.SetTexture("_BaseMap", ionTexture);
                tr.material = newMat;

                TextureWrapMode mode = ionTexture.wrapMode;
                // Repeating textures are tiled along the trail; any other wrap mode stretches one
                // copy over the whole length.
                if (mode == TextureWrapMode.Repeat)
                {
                    tr.textureMode = LineTextureMode.Tile;
                }
                else
                {
                    tr.textureMode = LineTextureMode.Stretch;
                }
            }
        }
        SetIonTrailerOpacity();

        ShipCosmeticsInitialized = true;
    }

    // Applies thruster sounds and decides whether to enable thruster animation
    public override void HandleThruster(bool Activate, bool rotateRight = false, bool rotateLeft = false)
    {
        // If thruster animations are disabled in GameParameters, both the animation and the thrust
        // sound stay off even when thrusting.
        ThrusterActive = GameParameters.ThrusterAnimationsActive && Activate;
        PlayThrustSoundInLoop(ThrusterActive);
        if (ThrusterActive && !ThrustAnim.activeInHierarchy)
        {
            ThrustAnim.SetActive(true);
        }
        else if (!ThrusterActive && ThrustAnim.activeInHierarchy)
        {
            ThrustAnim.SetActive(false);
        }
        if (IonTrailRenders != null)
        {
            foreach (var trail in IonTrailRenders)
            {
                // Trails emit only while the thruster animation object is active, so they start
                // and stop together.
                trail.emitting = ThrustAnim.activeSelf;
            }
        }
        if (GameParameters.ThrustersRotate && ThrusterActive)
        {
            // The thruster leans at most ThrusterRotationAmount either side of its default angle.
            // With no turn input it eases back toward the default at the same speed.
            if (rotateLeft && ThrustAnim.transform.localEulerAngles.z > ThrusterDefaultRotation - GameParameters.ThrusterRotationAmount)
            {
                ThrustAnim.transform.Rotate(0, 0, GameParameters.ThrusterRotationSpeed*-UnityEngine.Time.deltaTime, Space.Self);
            }
            if (rotateRight && ThrustAnim.transform.localEulerAngles.z < ThrusterDefaultRotation + GameParameters.ThrusterRotationAmount)
            {
                ThrustAnim.transform.Rotate(0, 0, GameParameters.ThrusterRotationSpeed*UnityEngine.Time.deltaTime, Space.Self);
            }
            if (!rotateRight && !rotateLeft)
            {
                if (ThrustAnim.transform.localEulerAngles.z < ThrusterDefaultRotation)
                {
                    ThrustAnim.transform.Rotate(0, 0, GameParameters.ThrusterRotationSpeed*UnityEngine.Time.deltaTime, Space.Self);
                }
                else if (ThrustAnim.transform.localEulerAngles.z > ThrusterDefaultRotation)
                {
                    ThrustAnim.transform.Rotate(0, 0, GameParameters.ThrusterRotationSpeed*-UnityEngine.Time.deltaTime, Space.Self);
                }
            }
        }
    }
}
