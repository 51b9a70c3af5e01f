// Stand-in for the Unity engine: UnityEngine.CrashLog.CrashReporting, the cloud crash reporter;
// there is no cloud service here, so nothing is reported.
namespace UnityEngine.CrashLog
{
    public static class CrashReporting
    {
        public static void Init(string cloudProjectId, string appVersion, string userId)
        {
        }
    }
}
