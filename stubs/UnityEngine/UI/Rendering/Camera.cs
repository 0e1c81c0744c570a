// Stand-in for Unity's Camera (UnityEngine): an orthographic camera's settings (size, viewport rect, culling mask,
// background, target texture) and its screen-to-world mapping; Render draws nothing. Camera.main is the first active
// enabled camera tagged "MainCamera".
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public int cullingMask = -1;

        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);

        public Rect rect = new Rect(0f, 0f, 1f, 1f);

        public RenderTexture targetTexture;

        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera.enabled && camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        public Rect pixelRect
        {
            get
            {
                float screenWidth = targetTexture != null ? targetTexture.width : Screen.width;
                float screenHeight = targetTexture != null ? targetTexture.height : Screen.height;
                return new Rect(rect.x * screenWidth, rect.y * screenHeight, rect.width * screenWidth, rect.height * screenHeight);
            }
        }

        public float aspect
        {
            get
            {
                Rect pixels = pixelRect;
                return pixels.height > 0f ? pixels.width / pixels.height : 1f;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Rect pixels = pixelRect;
            float x = ((position.x - pixels.x) / pixels.width * 2f - 1f) * orthographicSize * aspect;
            float y = ((position.y - pixels.y) / pixels.height * 2f - 1f) * orthographicSize;
            return transform.position + transform.rotation * new Vector3(x, y, position.z);
        }

        public void Render()
        {
        }
    }
}
