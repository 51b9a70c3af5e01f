/*
 * Holds the top-level fields of a widget input payload for FullSerializer. The fields are two long
 * values, a type string and a nested WidgetInputDataDTO. Each private fsProperty field is
 * serialized under its own name, and the properties only expose it.
 */
namespace Torrotec.Framework.API
{
    using FullSerializer;

    public class WidgetInputDTO
    {
        public WidgetInputDTO ()
        {
        }

        [fsProperty]
        private long iat;

        public long Iat {
            get {
                return iat;
            }
            set {
                iat = value;
            }
        }
        
        [fsProperty]
        private long nbf;
        
        public long Nbf {
            get {
                return nbf;
            }
            set {
                nbf = value;
            }
        }
        
        [fsProperty]
        private string type;
        
        public string Type {
            get {
                return type;
            }
            set {
                type = value;
            }
        }
        
        /// <summary>
        /// The nested payload. Its shape is defined by WidgetInputDataDTO.
        /// </summary>
        [fsProperty]
        private WidgetInputDataDTO data;
        
        public WidgetInputDataDTO Data {
            get {
                return data;
            }
            set {
                data = value;
            }
        }
    }
}
