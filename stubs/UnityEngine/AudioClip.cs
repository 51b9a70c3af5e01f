// Stand-in for the Unity engine: UnityEngine.AudioClip, an art or sound asset (no content here).
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }
}
