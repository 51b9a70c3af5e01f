// Stand-in for the Unity engine: UnityEngine.RuntimePlatform, each platform a distinct value.
namespace UnityEngine
{
    /// <summary>
    /// Numbered from 0 in the listed order, unlike Unity's own values.
    /// </summary>
    public enum RuntimePlatform
    {
        Android,
        BB10Player,
        IPhonePlayer,
        LinuxPlayer,
        OSXDashboardPlayer,
        OSXEditor,
        OSXPlayer,
        OSXWebPlayer,
        PS3,
        PS4,
        PSM,
        PSP2,
        SamsungTVPlayer,
        TizenPlayer,
        WP8Player,
        WSAPlayerARM,
        WSAPlayerX64,
        WSAPlayerX86,
        WebGLPlayer,
        WiiU,
        WindowsEditor,
        WindowsPlayer,
        WindowsWebPlayer,
        XBOX360,
        XboxOne,
        tvOS
    }
}
