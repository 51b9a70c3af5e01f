/*
 * Holds a user's display name as a JSON API object, serialized by FullSerializer through the
 * private fsProperty field.
 */
namespace Torrotec.Framework.API
{
    using FullSerializer;

    using JsonApi;

    public class UserDTO : JsonApiObject
    {
        public UserDTO ()
        {
        }

        [fsProperty]
        private string displayName;

        public string DisplayName {
            get {
                return displayName;
            }
            set {
                displayName = value;
            }
        }
    }
}
