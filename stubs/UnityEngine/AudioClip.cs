// Stand-in for the Unity engine: UnityEngine.AudioClip, a sound asset (no samples here).
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }
}
