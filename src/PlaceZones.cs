/*
 * Holds the single scene instance that places the shrinking red zone and the target safe zone.
 * Awake clones playZone into safeZone, Start records the red zone's starting transform, and
 * ResetRedZone restores that transform and clears the closure flags. CreateZoneClosureInfo
 * precomputes a chain of nested square zones from GameParameters.RedZoneClosureRules, each drawn
 * inside the previous one by CreateRandomZone. UpdateZones copies transforms and time supplied in
 * a RedZoneInfoClass straight onto the two zone objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts;

public class PlaceZones : MonoBehaviour
{

	/// <summary>
	/// Set in Awake and cleared in OnDestroy; other scripts such as Radar read redZone and safeZone
	/// through it.
	/// </summary>
	public static PlaceZones instance;

	[SerializeField] Text gameInfoText;

	[SerializeField] GameObject playZone;
	[SerializeField] public GameObject redZone;

	[HideInInspector] public int currentZoneNumber;
	bool noMoreZones;
	[HideInInspector] public bool zoneIsClosing;
	bool countingDownToZoneClosure;
	public GameObject safeZone;
	float scaleFactor;
	float closureStartTime;
	bool zoneInfoProcessed;
	/// <summary>
	/// Filled by CreateZoneClosureInfo in rule order, one entry per RedZoneClosureRules element.
	/// </summary>
	List<ZoneClosureInfo> allZonesClosureInfo;
	public Vector3 RedZoneStartGameScale;
	public Vector3 RedZoneStartGamePostion;
	public Transform RedZoneStartGameParent;
	public float ZoneTime;
	/// <summary>
	/// Sum over all rules of open seconds plus TimeBetweenZoneClosureStarts, rebuilt from zero on
	/// each CreateZoneClosureInfo call.
	/// </summary>
	public float TotalZoneClosureTimes;

	ZoneClosureInfo CurrentClosureInfo=null;
	bool FreightersSpawnedForThisZone = false;

	/// <summary>
	/// One planned zone; CreateRandomZone sets only the center, the square scale and OpenTime.
	/// </summary>
	public class ZoneClosureInfo
	{
		public Vector3 currentZoneScale;
		public Vector2 currentZoneCenterPoint;
		public float OpenTime;

		public Vector3 RedzoneStartPos;
		public int RedzoneStepsMadeToAlignment;
		public int	stepsForAlignmnet;
		public int RedzoneStepsTotal;
		public int RedzoneStepsMadeTotal;
		public float DistanceToShrink;
		public float ShrinkStartTime;
	}


	private void Awake()
	{
		// The layer is chosen before Instantiate below, so the safeZone clone starts on the same
		// layer.
		if (GameParameters.PlayZoneOnRadarOnly)
			playZone.layer = 18;
		else
			playZone.layer = 13;

		Debug.Log("PlayZone awake");
		instance = this;
		zoneIsClosing = false;
		countingDownToZoneClosure = false;
		noMoreZones = false;
		CurrentClosureInfo = null;
		// Hides this object's own sprite; the visible zones are redZone and the cloned safeZone.
		this.GetComponent<SpriteRenderer>().enabled = false;
		

		// Instantiate without a parent makes the clone a scene root, so its local and world
		// transforms match.
		safeZone = Instantiate(playZone);
		safeZone.transform.localScale = Vector3.one;
		safeZone.transform.position = Vector3.zero; 
	}

	private void OnDestroy()
	{
		instance = null;
	}
	private void Start()
	{
		Debug.Log(Time.fixedTime + " PlaceZone Start");
		currentZoneNumber = 0;
		// Captured in Start so ResetRedZone can put the red zone back where the scene placed it,
		// parent included.
		RedZoneStartGamePostion = redZone.transform.position;
		RedZoneStartGameScale = redZone.transform.localScale;
		RedZoneStartGameParent = redZone.transform.parent;
		zoneInfoProcessed = true;
		countingDownToZoneClosure = false;
		zoneIsClosing = false;
		FreightersSpawnedForThisZone = false;
	}

	void FixedUpdate()
	{
	}

	public void ResetRedZone( bool SpawnZoneFreighters = false)
	{
		Debug.Log(Time.fixedTime + " ResetRedZone");
		safeZone.transform.position = Vector3.zero; 
		// The safe zone returns to the origin at a fixed 50 by 50 scale.
		safeZone.transform.localScale = new Vector3 ( 50f, 50f, 1);
		redZone.transform.position = RedZoneStartGamePostion;
		redZone.transform.localScale = RedZoneStartGameScale;
		redZone.transform.SetParent(RedZoneStartGameParent);
		if (SpawnZoneFreighters)
		{
			// Destroys the freighter slots FreighterStartIndex through FreighterStartIndex +
			// MaxFreighters - 1 so a new closure starts without them.
			for (int i = 0; i < GameParameters.MaxFreighters; i++)
				SpaceObject.DestroySpaceObject(GameParameters.FreighterStartIndex + i);
			FreightersSpawnedForThisZone = false;
		}

		countingDownToZoneClosure = false;
		currentZoneNumber = 0;
		zoneIsClosing = false;
		noMoreZones = false;
		CurrentClosureInfo = null;
		zoneInfoProcessed = true;
	}

	public void StartPlayfieldClosure()
	{
		Debug.Log(Time.fixedTime + " Starting Playfield Closure");

		// ResetRedZone sets zoneInfoProcessed to true, so the false below must come after this
		// call.
		ResetRedZone( true);

		zoneInfoProcessed = false;
	}

	public void CreateZoneClosureInfo()
	{
		Debug.Log(Time.fixedTime + " SetupZones");

		allZonesClosureInfo = new List<ZoneClosureInfo>();

		float _mapSizeX = GameParameters.MapSizeX;
		float _mapSizeY = GameParameters.MapSizeY;
		// The red zone is scaled to the map diagonal so it covers the whole rectangle; a 100 by 80
		// map gives about 128.06.
		float _mapDiagonal = Mathf.Sqrt(_mapSizeX * _mapSizeX + _mapSizeY * _mapSizeY);

		// initialize playfield to be whole map
		redZone.transform.position = Vector2.zero;
		redZone.transform.localScale = new  Vector3(_mapDiagonal, _mapDiagonal, 0);
		// With no parent, localScale is the world scale.
		redZone.transform.parent = null;

		ZoneClosureInfo lastZoneClosureInfo = null;
		TotalZoneClosureTimes = 0;

		for (int i=0; i<GameParameters.RedZoneClosureRules.Length; i++)
		{
			// Each rule's x is the zone size as a percent of the map and y its open time in
			// seconds; each new zone is placed from the one before it.
			lastZoneClosureInfo = CreateRandomZone(lastZoneClosureInfo, GameParameters.RedZoneClosureRules[i].x, GameParameters.RedZoneClosureRules[i].y);
			// Example: two rules with y of 60 and 45 and a gap of 30 give 90 + 75 = 165 seconds.
			TotalZoneClosureTimes += GameParameters.RedZoneClosureRules[i].y + GameParameters.TimeBetweenZoneClosureStarts;
			allZonesClosureInfo.Add(lastZoneClosureInfo);
		}

		CurrentClosureInfo = null;

		zoneInfoProcessed = false;
	}

	ZoneClosureInfo CreateRandomZone (ZoneClosureInfo lastZone, float percentZone, float openTimeSeconds)
	{
		float border = 1f;

		// With no previous zone, the base is a square of the larger map side centered at the
		// origin.
		if (lastZone == null)
		{
			float maxSide = Mathf.Max(GameParameters.MapSizeX, GameParameters.MapSizeY);
			lastZone = new ZoneClosureInfo()
			{
				currentZoneCenterPoint = Vector2.zero,
				currentZoneScale = new Vector3(maxSide, maxSide, 0),
				OpenTime = 0
			};
		}

		Vector3 size = lastZone.currentZoneScale;
		// Zones are squares sized from the larger map dimension; a 100 by 80 map at 50 percent
		// gives a side of 50.
		float newSide = Mathf.Max(GameParameters.MapSizeX * percentZone / 100, GameParameters.MapSizeY * percentZone / 100);
		Vector3 newScale = new Vector3(newSide, newSide, 0);
		
		double newHalfWidth = newScale.x / 2;
		double prevHalfWidth = size.x / 2;
		double innerWidth = prevHalfWidth - newHalfWidth;
		// Continuing with a base side of 100: previous half 50, new half 25, inner 25, minus the
		// border gives 24, so the center may shift up to 24 units per axis. If the new zone is not
		// smaller, this clamps to 0 and the center stays put.
		float half = Mathf.Max(0, (float)innerWidth - border * 1);

		double offsetX = UnityEngine.Random.Range(-half, half);
		double offsetY = UnityEngine.Random.Range(-half, half);
		// The offset is added to the previous center, keeping each zone inside its predecessor
		// with the border to spare.
		Vector2 newPosition = new Vector2((float)offsetX + lastZone.currentZoneCenterPoint.x, (float)offsetY + lastZone.currentZoneCenterPoint.y);

		ZoneClosureInfo zone = new ZoneClosureInfo()
		{
			currentZoneCenterPoint = newPosition,
			currentZoneScale = newScale,
			OpenTime = openTimeSeconds
		};

		return zone;
	}

	void Closure()
	{	}

	void SetupeNextSafeZone(Vector2 centerPoint, Vector3 scale)
	{
		// Uses localPosition; safeZone has no parent from Awake, so this is its world position.
		safeZone.transform.localPosition = new Vector3(centerPoint.x, centerPoint.y, 0);
		safeZone.transform.localScale = scale;
	}

	/// <summary>
	/// Applies zone state received in a command, overwriting both transforms and ZoneTime directly
	/// with no checks or blending.
	/// </summary>
	public void UpdateZones(ObjectControlCommand.RedZoneInfoClass RedZoneInfo)
	{
		redZone.transform.localScale = RedZoneInfo.RedZoneScale;
		redZone.transform.position = RedZoneInfo.RedZonePosition;
		safeZone.transform.localScale = RedZoneInfo.SafeZoneScale;
		safeZone.transform.position = RedZoneInfo.SafeZonePosition;
		ZoneTime = RedZoneInfo.ZoneTime;
	}

	void SpawnFreighters()
	{
	}
}
