// Stand-in for the Unity engine: UnityEngine.KeyCode, the keys the game reads.
namespace UnityEngine
{
    public enum KeyCode
    {
        Tab = 9,
        Return = 13,
        Escape = 27,
        BackQuote = 96,
        KeypadEnter = 271,
        UpArrow = 273,
        DownArrow = 274,
        RightShift = 303,
        LeftShift = 304
    }
}
