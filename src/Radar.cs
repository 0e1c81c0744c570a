/*
 * Drives a rotating radar display and a pointer toward the safe zone for the ship the camera
 * follows. Each frame Update returns early unless the followed object exists, the game has started
 * and PlaceZones has both zones; it then shows the pointer and distance readout only while that
 * ship is outside the safe zone.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts;

public class Radar : MonoBehaviour {
	public Camera RadarCamera;
	public float RotationSpeed;
	public GameObject PointerObject;
	public GameObject MaskImage;
	public GameObject RenderTexture;
	public Text DistanceMeter;
	public float MilesAwayFromZone;
	private RectTransform maskRect;
	private GameObject player;
	private Ship playerShip;

	private void Awake()
	{
		Debug.Log("Radar Awake");
	}
	private void Start () {
		 RotationSpeed = GameParameters.RadarRotationSpeed;

		DistanceMeter.text = "";
		maskRect = MaskImage.GetComponent<RectTransform>();
    }
	
	// Update is called once per frame
	void Update () {
		// The follow index is bounds-checked on both sides before AllSpaceGameObjects is indexed.
		if (GameController.instance.CameraFollowID >= GameController.instance.AllSpaceGameObjects.Length)
			return;

		if (GameController.instance.CameraFollowID < 0)
			return;

		if (GameController.instance.AllSpaceGameObjects[GameController.instance.CameraFollowID] == null)
			return;

		if (GameController.instance.InPregame)
			return;

		if (GameController.instance?.GameStarted != true || PlaceZones.instance.redZone == null || PlaceZones.instance.safeZone == null)
		{
			return;
		}

		player = GameController.instance.AllSpaceGameObjects[GameController.instance.CameraFollowID].gameObject;

		if (player == null)
			return;

		playerShip = player.GetComponent<Ship>();
		if (playerShip == null)
			return;

		DistanceMeter.gameObject.SetActive(playerShip.IsOutsideOfSafeZone());
		PointerObject.SetActive(playerShip.IsOutsideOfSafeZone());

		GameObject safeZone = PlaceZones.instance.safeZone;

		Vector2 playerPosition = player.transform.position;
		Vector2 zonePosition = safeZone.transform.position;
		Vector2 relativePosition = zonePosition - playerPosition;
		float distance = Vector2.Distance(playerPosition, zonePosition);
		
		// make closest edge the distance point instead of centerpoint
		distance = distance - safeZone.transform.lossyScale.x;

		// The distance is scaled by 1.0936 and labelled in yards; Math.Max below shows 0.0 rather
		// than a negative value once the ship is within the edge offset.
		MilesAwayFromZone = distance * 1.0936f;

		DistanceMeter.text = Math.Max(0, Math.Round(MilesAwayFromZone,1)).ToString("N1") + " Yards";

		// Angle is measured from +Y with its sign flipped: a zone straight to the right gives
		// Atan2(1, 0) = 90, then -90, adjusted below to 270.
		float rotate = Mathf.Atan2(relativePosition.x, relativePosition.y) * Mathf.Rad2Deg * -1;

		float adjustedRotation = rotate < 0 ? 360 + rotate : rotate;

		PointerObject.transform.localEulerAngles = new Vector3(0, 0, adjustedRotation);

		// Turns the mask by 360 / RotationSpeed degrees per second, one full clockwise turn every
		// RotationSpeed seconds, while the render texture object is held unrotated.
		maskRect.Rotate(new Vector3(0,0,360) * -(Time.deltaTime / RotationSpeed));
		RenderTexture.transform.rotation = Quaternion.identity;
	}
}
