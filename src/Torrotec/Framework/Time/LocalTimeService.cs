/*
 * Implements ITimeService on the device clock alone: it is ready at once and always reports local
 * rather than server time.
 */
using System;
using RSG;

namespace Torrotec.Framework.Time
{
    public class LocalTimeService : ITimeService
    {
        public LocalTimeService()
        {
        }

        #region ITimeService members

        public bool IsInitialized
        {
            get { return true; }
        }

        public bool IsServerTime
        {
            get { return false; }
        }

        public bool IsLocalTime
        {
            get { return true; }
        }

        /// <summary>
        /// UTC is the default, and any TimeFormat other than Local or UTC throws.
        /// </summary>
        public DateTime GetDateTime(TimeFormat format = TimeFormat.UTC)
        {
            switch (format)
            {
                case TimeFormat.Local:
                    return DateTime.Now;
                case TimeFormat.UTC:
                    return DateTime.UtcNow;
                default:
                    throw new Exception("TimeFormat not implemented: " + format);
            }
        }

        /// <summary>
        /// Already resolved, so callers can chain on it the same way as on
        /// RemoteTimeService.Initialize.
        /// </summary>
        public IPromise Initialize()
        {
            return Promise.Resolved();
        }

        #endregion
    }
}
