// Stand-in for Unity's Texture2D (UnityEngine): a texture of a given size; no pixels are kept (nothing is rendered),
// so ReadPixels and Apply have nothing to copy or upload.
namespace UnityEngine
{
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }
    }
}
