// Stand-in for Unity's UnityWebRequestTexture (UnityEngine.Networking): a GET request whose handler makes a Texture2D.
namespace UnityEngine.Networking
{
    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri)
        {
            return new UnityWebRequest(uri, new DownloadHandlerTexture());
        }
    }
}
