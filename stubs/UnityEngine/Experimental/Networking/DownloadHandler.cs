// Stand-in for the Unity engine: UnityEngine.Experimental.Networking.DownloadHandler, a reply body.
using System.Text;

namespace UnityEngine.Experimental.Networking
{
    public class DownloadHandler
    {
        private byte[] data = new byte[0];

        public string text
        {
            get { return Encoding.UTF8.GetString(data); }
        }

        internal void Receive(byte[] body)
        {
            data = body;
        }
    }
}
