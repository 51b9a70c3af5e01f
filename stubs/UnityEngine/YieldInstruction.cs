// Stand-in for the Unity engine: UnityEngine.YieldInstruction, an instruction a coroutine yields.
namespace UnityEngine
{
    public class YieldInstruction
    {
    }
}
