/*
 * Describes the data block of a widget input payload: ids and display names for a session, user,
 * group, organisation and mission, plus a token string. FullSerializer fills the fsProperty
 * fields. The nested classes are plain holders with public fields, which FullSerializer also reads
 * and writes by name. Any of the nested objects stays null when its key is absent from the JSON.
 */
namespace Torrotec.Framework.API
{
    using FullSerializer;

    public class WidgetInputDataDTO
    {
        public WidgetInputDataDTO ()
        {
        }
        
        [fsProperty]
        private _Session session;

        public _Session Session {
            get {
                return session;
            }
            set {
                session = value;
            }
        }

        [fsProperty]
        private _User user;

        public _User User {
            get {
                return user;
            }
            set {
                user = value;
            }
        }

        [fsProperty]
        private _Group group;

        public _Group Group {
            get {
                return group;
            }
            set {
                group = value;
            }
        }

        [fsProperty]
        private _Organisation organisation;

        public _Organisation Organisation {
            get {
                return organisation;
            }
            set {
                organisation = value;
            }
        }

        [fsProperty]
        private _Mission mission;

        public _Mission Mission {
            get {
                return mission;
            }
            set {
                mission = value;
            }
        }

        [fsProperty]
        private string token;

        public string Token {
            get {
                return token;
            }
            set {
                token = value;
            }
        }

        /// <summary>
        /// The leading underscore keeps each nested class name from clashing with the property of
        /// the same name declared above.
        /// </summary>
        public class _Session
        {
            public _Session ()
            {
            }

            /// <summary>
            /// Only an id is carried for the session. The other nested classes also carry a display
            /// name.
            /// </summary>
            public string id;
        }

        public class _User
        {
            public _User ()
            {
            }

            public string id;
            public string displayName;
        }
        
        public class _Group
        {
            public _Group ()
            {
            }
            
            public string id;
            public string displayName;
        }

        public class _Organisation
        {
            public _Organisation ()
            {
            }
            
            public string id;
            public string displayName;
        }

        public class _Mission
        {
            public _Mission ()
            {
            }
            
            public string id;
            public string displayName;
        }
    }
}
