// Stand-in for the Unity engine: UnityEngine.Experimental.Networking.UploadHandler, a request body.
namespace UnityEngine.Experimental.Networking
{
    public class UploadHandler
    {
        internal byte[] data;
    }
}
