/*
 * Shared fields for every session entity: start, modification, end and upload timestamps, a serial
 * number, free-form custom data, and an end type stored as an int.
 */
using System;
using System.Collections.Generic;

namespace Torrotec.Framework
{
    public class BaseSession : ISynchronisableEntity, ITimeStampedEntity
    {
        public BaseSession()
        {
            // New instances always start with an empty dictionary rather than null.
            CustomData = new Dictionary<string, object>();
        }

        public int SessionEndType { get; set; }
        /// <summary>
        /// Null means the row has never been uploaded. The background services also treat a
        /// ModifiedAt later than this value as pending.
        /// </summary>
        public DateTime? SynchronisedAt { get; set; }
        public DateTime StartedAt { get; set; }
        public DateTime ModifiedAt { get; set; }
        public DateTime? EndedAt { get; set; }
        public Dictionary<string, object> CustomData { get; set; }
        [Index(false)]
        public int SerialNumber { get; set; }
        
        public void SetSessionEndType(SessionEndType sessionEndType)
        {
            // The enum is stored as its int value and cast back by GetSessionEndType.
            SessionEndType = (int)sessionEndType;
        }

        public SessionEndType GetSessionEndType()
        {
            return (SessionEndType)SessionEndType;
        }
    }
}
