// Stand-in for Unity's DownloadHandler (UnityEngine.Networking): holds the body of a finished web request.
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        private byte[] data = new byte[0];

        public string text
        {
            get { return Encoding.UTF8.GetString(data); }
        }

        // Takes the body; returns an error text if the handler cannot use it.
        internal virtual string ReceiveData(byte[] body, bool success)
        {
            data = body;
            return null;
        }
    }
}
