// Stand-in for the Unity engine: UnityEngine.Experimental.Networking.UploadHandlerRaw, a request
// body of raw bytes.
namespace UnityEngine.Experimental.Networking
{
    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
        }
    }
}
