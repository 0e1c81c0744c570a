// Stand-in for Unity's DownloadHandlerTexture (UnityEngine.Networking): makes a Texture2D of the downloaded PNG or JPEG's size
// (no pixels are kept: nothing is rendered here).
namespace UnityEngine.Networking
{
    public class DownloadHandlerTexture : DownloadHandler
    {
        public Texture2D texture { get; private set; }

        internal override string ReceiveData(byte[] body, bool success)
        {
            base.ReceiveData(body, success);
            if (!success)
            {
                return null;
            }
            if (!TryReadSize(body, out int width, out int height))
            {
                return "Cannot decode the downloaded data as a PNG or JPEG image";
            }
            texture = new Texture2D(width, height);
            return null;
        }

        private static bool TryReadSize(byte[] d, out int width, out int height)
        {
            width = 0;
            height = 0;
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                width = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                height = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return width > 0 && height > 0;
            }
            if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                int pos = 2;
                while (pos + 9 < d.Length && d[pos] == 0xFF)
                {
                    byte marker = d[pos + 1];
                    bool startOfFrame = marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC;
                    if (startOfFrame)
                    {
                        height = (d[pos + 5] << 8) | d[pos + 6];
                        width = (d[pos + 7] << 8) | d[pos + 8];
                        return width > 0 && height > 0;
                    }
                    pos += 2 + ((d[pos + 2] << 8) | d[pos + 3]);
                }
            }
            return false;
        }
    }
}
