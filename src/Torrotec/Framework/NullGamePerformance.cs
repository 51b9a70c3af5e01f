/*
 * An IRemoteLogging component that reports nothing. ConsoleController is injected as optional, and
 * when it is present the console gets one entry with the reporting title as its input line and
 * "Disabled" as its output.
 */
using UnityEngine;
using Zenject;
using Torrotec.Framework.Console;

namespace Torrotec.Framework
{
    public class NullGamePerformance : MonoBehaviour, IRemoteLogging
    {
        public const string NoGamePerformanceReportingTitle = "Game Performance Reporting:";
        public const string NoGamePerformanceReportingBody = "Disabled";

        [Inject]
        public void MonoConstructor([InjectOptional] ConsoleController consoleController)
        {
            if (consoleController == null)
                return;

            ReportStatusInConsole(consoleController);
        }

        private void ReportStatusInConsole(ConsoleController controller)
        {
            ConsoleItemController item = controller.InstantiateEntry();
            item.Set(NoGamePerformanceReportingTitle, NoGamePerformanceReportingBody);
        }
    }
}
