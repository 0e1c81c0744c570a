using UnityEngine;

/// <summary>
/// Keeps a 16:9 viewport by letterboxing or pillarboxing the camera rect.
/// </summary>
public class CameraKeepAspectRatio : MonoBehaviour
{
    private int ScreenSizeX;
    private int ScreenSizeY;
    void RescaleCamera() //RESOLUTION_SCALING
    {
        // Recomputes only when the screen size has changed since the last rescale.
        if (Screen.width == ScreenSizeX && Screen.height == ScreenSizeY) return;
        float targetaspect = 16.0f / 9.0f;  // set the desired aspect ratio (the values in this example are
                                            // hard-coded for 16:9, but you could make them into public
                                            // variables instead so you can set them at design time)
        float windowaspect = (float)Screen.width / (float)Screen.height; // determine the game window's current aspect ratio
        // For 1920x1200, 1.6 / 1.778 = 0.9, giving a letterbox of height 0.9 at y 0.05. For
        // 2560x1080 it is 1.333, giving a pillarbox of width 0.75 at x 0.125.
        float scaleheight = windowaspect / targetaspect; // current viewport height should be scaled by this amount
        Camera camera = GetComponent<Camera>();  // obtain camera component so we can modify its viewport        
        if (scaleheight < 1.0f) // if scaled height is less than current height, add letterbox
        {
            Rect rect = camera.rect;

            rect.width = 1.0f;
            rect.height = scaleheight;
            rect.x = 0;
            rect.y = (1.0f - scaleheight) / 2.0f;

            camera.rect = rect;
        }
        else // add pillarbox
        {
            float scalewidth = 1.0f / scaleheight;

            Rect rect = camera.rect;

            rect.width = scalewidth;
            rect.height = 1.0f;
            rect.x = (1.0f - scalewidth) / 2.0f;
            rect.y = 0;

            camera.rect = rect;
        }
        ScreenSizeX = Screen.width;
        ScreenSizeY = Screen.height;
    }

    /// <summary>
    /// Widens the rect to full screen just for the clear, so the bars outside the viewport are
    /// painted black. The rect is then restored. This is skipped in the editor.
    /// </summary>
    void OnPreCull()
    {
        if (Application.isEditor) return;
        Rect wp = Camera.main.rect;
        Rect nr = new Rect(0, 0, 1, 1);

        Camera.main.rect = nr;
        GL.Clear(true, true, Color.black); // Clear the game screen.
        Camera.main.rect = wp;
    }

    // Use this for initialization
    void Start()
    {
        RescaleCamera();
    }

    void Update()
    {
        RescaleCamera();
    }
}
