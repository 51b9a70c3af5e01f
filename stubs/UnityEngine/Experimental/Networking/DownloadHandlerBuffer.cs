// Stand-in for the Unity engine: UnityEngine.Experimental.Networking.DownloadHandlerBuffer, a reply
// body kept in memory.
namespace UnityEngine.Experimental.Networking
{
    public class DownloadHandlerBuffer : DownloadHandler
    {
    }
}
