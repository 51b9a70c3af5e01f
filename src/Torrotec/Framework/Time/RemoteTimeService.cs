/*
 * Fixes a reference moment at construction, asks the time endpoint several times at once, shifts
 * each reported server time back to that moment and averages the results. After Initialize
 * resolves, GetDateTime adds the unscaled time passed since the reference moment to that average.
 * When no reply carried a time, the device clock takes the place of the average and IsLocalTime
 * reports it.
 */
using System;
using System.Collections.Generic;
using RSG;
using Zenject;

namespace Torrotec.Framework.Time
{
    /// <summary>
    /// Estimates server time by averaging several server replies. It then advances that value by
    /// the unscaledTime passed since the reference point, which ignores timeScale.
    /// </summary>
    public class RemoteTimeService : ITimeService
    {
        /// <summary>
        /// The reference moment is unscaledTime at construction. Samples and GetDateTime both
        /// measure from it, so it must not change once Initialize has started.
        /// </summary>
        [Inject]
        public RemoteTimeService(Torrotec.Framework.API.Endpoint.Time timeEndpoint)
        {
            server = timeEndpoint;
            timeSinceUnityStartToRequestStart = TimeSpan.FromSeconds(UnityEngine.Time.unscaledTime);
        }

        public Torrotec.Framework.API.Endpoint.Time Server
        {
            get { return server; }
        }

        #region ITimeService members

        public bool IsInitialized
        {
            get { return isInitialized; }
        }

        public bool IsServerTime
        {
            get { return fetchedDateTimes.Count > 0; }
        }

        public bool IsLocalTime
        {
            get { return fetchedDateTimes.Count == 0; }
        }

        /// <summary>
        /// Example: reference 2.0 s, synced time 12:00:00 UTC and unscaledTime now 32.5 s give
        /// 12:00:30.5 UTC. The Local format converts that same moment with ToLocalTime.
        /// </summary>
        public DateTime GetDateTime(TimeFormat format = TimeFormat.UTC)
        {
            if (!IsInitialized)
            {
                throw new Exception("type not yet initialized");
            }
            if (format == TimeFormat.Local)
            {
                return (syncedDateTime + TimeSpan.FromSeconds(UnityEngine.Time.unscaledTime) - timeSinceUnityStartToRequestStart).ToLocalTime();
            }
            else
            {
                return syncedDateTime + TimeSpan.FromSeconds(UnityEngine.Time.unscaledTime) - timeSinceUnityStartToRequestStart;
            }
        }

        /// <summary>
        /// Sends all pingAmount requests at once without waiting between them. Each reply or
        /// failure increments receivedPongs. The one that brings it to pingAmount averages the
        /// samples, marks the service initialized and resolves the promise, so the promise never
        /// rejects.
        /// </summary>
        public IPromise Initialize()
        {
            var promise = new Promise();
            for (var i = 0; i < pingAmount; i++)
            {
                server.Get()
                    .Then(document =>
                    {
                        // Replies whose Meta lacks 'time' still count towards pingAmount but add
                        // no sample.
                        if (document.Meta != null && document.Meta.GetMember("time") != null)
                        {
                            var result = DateTime.Parse(document.Meta.GetMember("time").ToString());
                            // Subtracting the time elapsed since the reference moment turns each
                            // reply into an estimate of server time at that moment. A reply of
                            // 12:00:10 arriving 3 s after it records 12:00:07.
                            var timeDif = TimeSpan.FromSeconds(UnityEngine.Time.unscaledTime) -
                                          timeSinceUnityStartToRequestStart;
                            result -= timeDif;
                            fetchedDateTimes.Add(result);
                        }
                        receivedPongs++;

                        if (receivedPongs == pingAmount)
                        {
                            ProcessTimes();
                            isInitialized = true;
                            promise.Resolve();
                        }
                    })
                    .Catch(e =>
                    {
                        receivedPongs++;

                        if (receivedPongs == pingAmount)
                        {
                            ProcessTimes();
                            isInitialized = true;
                            promise.Resolve();
                        }
                    })
                    .Done();
            }

            return promise;
        }

        #endregion

        /// <summary>
        /// Averages sample ticks; with at most pingAmount dates near the present, the sum stays far
        /// below long.MaxValue. Example: samples 12:00:01 and 12:00:03 give 12:00:02.
        /// </summary>
        private void ProcessTimes()
        {
            long fetchedTicks = 0;
            for (var i = 0; i < fetchedDateTimes.Count; i++)
            {
                fetchedTicks += fetchedDateTimes[i].Ticks;
            }
            long finalTicks;
            if (fetchedDateTimes.Count == 0)
            {
                // With no samples, the device clock is used, in local ticks and shifted back to the
                // reference point as the samples are, and IsLocalTime stays true.
                finalTicks = (DateTime.Now - (TimeSpan.FromSeconds(UnityEngine.Time.unscaledTime) - timeSinceUnityStartToRequestStart)).Ticks;
            }
            else
            {
                finalTicks = fetchedTicks/fetchedDateTimes.Count;
            }
            // new DateTime(ticks) has Unspecified kind, which ToUniversalTime treats as local time
            // before converting, so the averaged ticks are read as local time.
            syncedDateTime = new DateTime(finalTicks).ToUniversalTime();
            syncedDateTime = DateTime.SpecifyKind(syncedDateTime, DateTimeKind.Utc);
        }

        #region private and protected fields

        /// <summary>
        /// The number of requests Initialize sends and the count of replies it waits for.
        /// </summary>
        private const int pingAmount = 5;
        private Torrotec.Framework.API.Endpoint.Time server;
        private bool isInitialized;
        private int receivedPongs = 0;

        /// <summary>
        /// Only successful replies carrying a time add here; the count drives IsServerTime and
        /// IsLocalTime.
        /// </summary>
        private List<DateTime> fetchedDateTimes = new List<DateTime>();

        private TimeSpan timeSinceUnityStartToRequestStart;
        private DateTime syncedDateTime;

        #endregion
    }
}
