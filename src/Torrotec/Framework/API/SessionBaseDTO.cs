/*
 * Carries the session fields shared by the API session payloads: start time, optional stop time,
 * end type as a string, and a free-form dictionary. FullSerializer reads and writes the private
 * fields marked fsProperty, and the public properties only wrap them. ConvertSessionEndType turns
 * the framework's SessionEndType enum into the string form stored in SessionEndType.
 */
namespace Torrotec.Framework.API
{
    using FullSerializer;

    using JsonApi;

    using System;
    using System.Collections.Generic;

    public class SessionBaseDTO : JsonApiObject
    {
        public SessionBaseDTO ()
        {
        }

        [fsProperty]
        private DateTime startedAt;

        public DateTime StartedAt {
            get {
                return startedAt;
            }
            set {
                startedAt = value;
            }
        }

        /// <summary>
        /// Nullable so that a session that has not stopped can be represented with no stop time.
        /// </summary>
        [fsProperty]
        private DateTime? stoppedAt;

        public DateTime? StoppedAt {
            get {
                return stoppedAt;
            }
            set {
                stoppedAt = value;
            }
        }

        [fsProperty]
        private string sessionEndType;

        public string SessionEndType {
            get {
                return sessionEndType;
            }
            set {
                sessionEndType = value;
            }
        }

        [fsProperty]
        private Dictionary<string, object> appSpecificData;

        public Dictionary<string, object> AppSpecificData {
            get {
                return appSpecificData;
            }
            set {
                appSpecificData = value;
            }
        }

        /// <summary>
        /// Maps each known enum member to a fixed string, for example StandardOnMinimise gives
        /// "applicationMinimise". Any value outside the five cases, such as an int cast to the
        /// enum, throws. The cases write Framework.SessionEndType because inside this class the
        /// bare name refers to the string property.
        /// </summary>
        public static string ConvertSessionEndType (SessionEndType sessionEndType)
        {
            switch (sessionEndType) {
                case Framework.SessionEndType.None:
                    return "none";
                case Framework.SessionEndType.Standard:
                    return "standard";
                case Framework.SessionEndType.StandardOnMinimise:
                    return "applicationMinimise";
                case Framework.SessionEndType.StandardOnQuit:
                    return "applicationQuit";
                case Framework.SessionEndType.Abnormal:
                    return "abnormal";
                default:
                    throw new Exception ("unknown end type");
            }
        }
    }
}
