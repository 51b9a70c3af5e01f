using System;
using RSG;

namespace Torrotec.Framework.Time
{
    /// <summary>
    /// Gives the current date and time, from the server or the device clock.
    /// </summary>
    public interface ITimeService
    {
        bool IsInitialized { get; }

        bool IsServerTime { get; }

        DateTime GetDateTime(TimeFormat format = TimeFormat.UTC);

        IPromise Initialize();
    }
}
