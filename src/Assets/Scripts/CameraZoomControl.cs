using UnityEngine;
using Assets.Scripts;
public class CameraZoomControl : MonoBehaviour
{
    public float minZoom;
    public float maxZoom;
    public float sensitivity;

    private Camera myCamera;

    Vector3 startMousePos;

    /// <summary>
    /// Overwrites whatever values are set in the inspector.
    /// </summary>
    private void Awake()
    {
        Debug.Log("CameraZoomControl AWAKE");
        minZoom = 30f;
        maxZoom = 3300f;
        sensitivity = 300f;
    }

    // Start is called before the first frame update
    void Start()
    {
        myCamera = GetComponent<Camera>();
        myCamera.orthographicSize = GameParameters.ClientCameraLocation;//starting zoom
    }

    // Update is called once per frame
    void Update()
    {
        // When locked, CameraFollow resets the size every frame during a game.
        if (PersistentData.ScrollWheelUnlocked == true) //CAMERA_ZOOM_CONTROL
        {
            // If the mouse is clicked
            if (Input.GetMouseButtonDown(0))
            {
                // Save the starting position of the mouse
                startMousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                startMousePos.z = 0f;
            }

            // If the mouse is held down
            if (Input.GetMouseButton(0))
            {
                // Calculate the new position of the mouse
                Vector3 newMousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                newMousePos.z = 0f;

                // Calculate the difference between the starting position and the new position
                Vector3 diff = startMousePos - newMousePos;

                // Move the camera
                transform.position = transform.position + diff;
            }
            float tmp = myCamera.orthographicSize;
            //SCROLL_CONTROL
            tmp -= Input.GetAxis("Mouse ScrollWheel") * sensitivity;
            tmp = Mathf.Clamp(tmp, minZoom, maxZoom);
            myCamera.orthographicSize = tmp;
        }
    }
}
