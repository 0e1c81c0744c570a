using UnityEngine;

public class TestRadarFunction : MonoBehaviour {

	bool grab;
	void Update ()
	{
		if (InputHandler.AltKeyPressed() && Input.GetKeyDown (KeyCode.Space))
		{
				Destroy(RTImage(transform.gameObject.GetComponent<Camera>()));
		}
	}

	Texture2D RTImage(Camera camera)
	{
		// The Render Texture in RenderTexture.active is the one
		// that will be read by ReadPixels.
		var currentRT = RenderTexture.active;
		// With no target texture, active becomes null and ReadPixels reads the screen instead.
		RenderTexture.active = camera.targetTexture;

		// Render the camera's view.
		camera.Render();

		// Make a new texture and read the active Render Texture into it.
		Texture2D image = new Texture2D(Screen.width - 10, Screen.height - 10);
		// Reads from the bottom-left corner, 10 pixels short each way: a 1920x1080 screen gives
		// 1910x1070.
		image.ReadPixels(new Rect(0, 0, Screen.width - 10, Screen.height - 10), 0, 0);
		image.Apply();

		// Replace the original active Render Texture.
		RenderTexture.active = currentRT;
		return image;
	}
}
