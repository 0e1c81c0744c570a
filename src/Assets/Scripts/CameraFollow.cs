/*
 * Drives a Universal Render Pipeline camera. Each frame it maps the stored anti-aliasing setting
 * onto the camera's post-processing options and, while in game, snaps the camera to the followed
 * object's x/y position. ChangeCamera picks a ship to follow, records it in GameController, and
 * tells the server when the ship is not the player's own. If the requested ship is missing, it
 * falls back to the ship with the most kills. SpectateNewPlayer steps through ship slots one frame
 * at a time until it finds an occupied one, then hands that slot to ChangeCamera.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts;
using UnityEngine.Rendering.Universal;

public class CameraFollow : MonoBehaviour
{
    public GameObject CameraFollowGameObject;
    /// <summary>
    /// Slot index shared by NextPlayer and ChangeCamera; starting at -1 means the first forward
    /// step lands on slot 0.
    /// </summary>
    private int currentlyWatching = -1;

    private Camera myCamera;
    public UniversalAdditionalCameraData myUniCameraData;
    /// <summary>
    /// Only updated while a target exists, so after the target disappears it keeps the last
    /// followed spot, which ChangeCamera uses to break kill ties by distance.
    /// </summary>
    private Vector2 LastCameraLocation;

    public static CameraFollow instance;

    void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        CameraFollowGameObject = null;
        LastCameraLocation = Vector2.zero;
        if (GameController.instance != null)
        {
            // No ship is recorded as followed until ChangeCamera runs; the null check covers the
            // case where GameController has no instance yet.
            GameController.instance.CameraFollowID = -1;
        }
        myCamera = GetComponent<Camera>();
        myUniCameraData = GetComponent<UniversalAdditionalCameraData>();
    }

    // Update is called once per frame
    void Update()
    {
        //ANTI_ALIASING
        if (PersistentData.AntiAliasing > 0)
        {
            myUniCameraData.renderPostProcessing = true;
            // Settings 1 to 4 map to FXAA, then SMAA at Low, Medium and High; any other positive
            // value logs an error and takes case 0, leaving post-processing on with no
            // anti-aliasing.
            switch (PersistentData.AntiAliasing)
            {
                default:
                    Debug.LogError(Time.fixedTime + " Invalid AntiAliasing " + PersistentData.AntiAliasing);
                    goto case 0;
                case 0:
                    myUniCameraData.antialiasing = AntialiasingMode.None;
                    break;
                case 1:
                    myUniCameraData.antialiasing = AntialiasingMode.FastApproximateAntialiasing;
                    break;
                case 2:
                    myUniCameraData.antialiasing = AntialiasingMode.SubpixelMorphologicalAntiAliasing;
                    myUniCameraData.antialiasingQuality = AntialiasingQuality.Low;
                    break;
                case 3:
                    myUniCameraData.antialiasing = AntialiasingMode.SubpixelMorphologicalAntiAliasing;
                    myUniCameraData.antialiasingQuality = AntialiasingQuality.Medium;
                    break;
                case 4:
                    myUniCameraData.antialiasing = AntialiasingMode.SubpixelMorphologicalAntiAliasing;
                    myUniCameraData.antialiasingQuality = AntialiasingQuality.High;
                    break;
            }
        }
        else
        {
            myUniCameraData.renderPostProcessing = false;
            myUniCameraData.antialiasing = AntialiasingMode.None;
        }
        //CAMERA_MOVEMENT
        if (UIHandler.InGame == true && CameraFollowGameObject != null) //ALWAYS_CAMERA_FOLLOW_PLAYER_SHIP
        {
            LastCameraLocation = CameraFollowGameObject.transform.position;
            // The camera takes only the target's x and y; z is pinned at -10.
            this.transform.position = new Vector3(CameraFollowGameObject.transform.position.x, CameraFollowGameObject.transform.position.y, -10);
            if (PersistentData.ScrollWheelUnlocked == false) //ALWAYS_FIXED_CAMERA_SIZE_FOR_PLAYERS
            {
                // With the scroll wheel locked, the size is reset every frame, overriding any
                // zoom.
                myCamera.orthographicSize = GameParameters.ClientCameraLocation;
            }
        }
    }

    public void ToggleNameTags()
    {
        GetComponent<Camera>().LayerCullingToggle("Nametags");
    }

    public void ChangeCamera(int id)
    {
        Debug.Log(Time.fixedTime + " ChangeCamera " + id);
        CameraFollowGameObject = null;

        // Fallback: with kills {slot 1: 3, slot 2: 5, slot 4: 5}, highestKills is 5, the
        // candidates are [2, 4], and the one nearer LastCameraLocation wins.
        if (id < 0 || GameController.instance.AllSpaceGameObjects[id] == null)
        {
            id = -1;
            int highestKills = 0;

            for (int i = 0; i < GameParameters.MaxShips; i++)
            {
                if (GameController.instance.AllSpaceGameObjects[i] != null)
                {
                    highestKills = Mathf.Max(highestKills, GameController.instance.PlayerStats.PlayerKillsById[i]);
                }
            }

            List<int> playersWithHighestKills = new List<int>();
            for (int i = 0; i < GameParameters.MaxShips; i++)
            {
                if (GameController.instance.AllSpaceGameObjects[i] != null &&
                    GameController.instance.PlayerStats.PlayerKillsById[i] == highestKills)
                {
                    playersWithHighestKills.Add(i);
                }
            }

            // If no slot is occupied the list is empty, the else branch leaves closestPlayer at
            // -1, and nothing is followed.
            if (playersWithHighestKills.Count == 1)
            {
                id = playersWithHighestKills[0];
            }
            else
            {
                float closestDistance = float.MaxValue;
                int closestPlayer = -1;

                foreach (int player in playersWithHighestKills)
                {
                    GameObject playerGameObject = GameController.instance.AllSpaceGameObjects[player]?.gameObject;
                    if (playerGameObject != null)
                    {
                        float distance = Vector2.Distance(playerGameObject.transform.position, LastCameraLocation);
                        if (distance < closestDistance)
                        {
                            closestDistance = distance;
                            closestPlayer = player;
                        }
                    }
                }

                id = closestPlayer;
            }
        }

        // An id of -1 fails this check, so CameraFollowGameObject stays null and Update stops
        // moving the camera.
        if (id >= 0 && id < GameParameters.MaxShips)
        {
            GameController.instance.CameraFollowID = id;
            currentlyWatching = id;

            SpaceObject spaceObject = GameController.instance.AllSpaceGameObjects[id];
            CameraFollowGameObject = spaceObject.gameObject;
            Debug.Log(Time.fixedTime + " Camera changed to ship " + id + " Interpolation turned on");

            // Interpolation smooths the followed body's rendered motion between physics steps.
            spaceObject.myRB.interpolation = RigidbodyInterpolation2D.Interpolate;
            // Only ships other than the player's own get the spectator command and set the
            // spectating name.
            if (id != GameController.instance.PlayerShipID)
            {
                ObjectControlCommand occ = new ObjectControlCommand(id, ObjectControlCommand.eCommand.ShipHasSpectator);
                GameController.instance.TransmitOcc2Server(occ);

                UIHandler.instance.SpectatingName = GameController.instance.PlayerNames[id];
            }
        }
    }

    public void SpectateNewPlayer(bool forward)
    {
        StartCoroutine(NewPlayer(forward));
    }

    /// <summary>
    /// NextPlayer runs before the first check, so currentlyWatching is always in range; if every
    /// slot is empty, it keeps stepping once per frame.
    /// </summary>
    System.Collections.IEnumerator NewPlayer(bool forward)
    {
        NextPlayer(forward);
        while (GameController.instance.AllSpaceGameObjects[currentlyWatching] == null)
        {
            NextPlayer(forward);
            yield return null;
        }
        ChangeCamera(currentlyWatching);
    }

    /// <summary>
    /// Wraps within 0 to MaxShips - 1; with MaxShips 8, stepping back from 0 gives 7.
    /// </summary>
    private void NextPlayer(bool forward)
    {
        if (forward == true)
        {
            currentlyWatching++;
            if (currentlyWatching >= GameParameters.MaxShips)
            {
                currentlyWatching = 0;
            }
        }
        else
        {
            currentlyWatching--;
            if (currentlyWatching < 0)
            {
                currentlyWatching = GameParameters.MaxShips - 1;
            }
        }
    }
}
