/*
 * On injection, starts Unity crash reporting with the cloud project ID and bundle version; if the
 * project ID is empty, it only logs a warning and skips this.
 */
using UnityEngine;
using UnityEngine.CrashLog;
using Zenject;

namespace Torrotec.Framework
{
    public class UnityGamePerformance : MonoBehaviour, IRemoteLogging
    {
        [Inject]
        public void MonoConstructor()
        {
            if (Application.cloudProjectId == string.Empty)
            {
                Debug.LogWarning("Cloud Project ID is empty: not initializing Unity Game Performance service.");
                return;
            }

            CrashReporting.Init(Application.cloudProjectId, CurrentBundleVersion.version, string.Empty);
        }
    }
}
