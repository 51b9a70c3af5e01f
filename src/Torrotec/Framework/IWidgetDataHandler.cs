using System;

namespace Torrotec.Framework
{
    /// <summary>
    /// Gives the widget data a referring browser context passed.
    /// </summary>
    public interface IWidgetDataHandler
    {
        bool HasWidgetData { get; }

        string WidgetData { get; }

        bool IsSingleMissionGame(out Guid missionId);
    }
}
