/*
 * Extends ResourceIdentifier with attributes, relationships and links, each a
 * FullSerializer-marked private field behind a plain get/set property, and routes serialization
 * through ResourceConverter.
 */
using FullSerializer;

namespace JsonApi
{
    [fsObject(Converter = typeof(ResourceConverter))]
    public class Resource : ResourceIdentifier
    {
        [fsProperty]
        private Attributes attributes;

        [fsProperty]
        private Relationships relationships;

        [fsProperty]
        private Links links;


        public Resource(string id, string type) : base(id, type)
        {
           
        }

        /// <summary>
        /// Skips the id and type checks of the two-argument constructor, so id and type stay null
        /// until set.
        /// </summary>
        public Resource() : base()
        {
           
        }

        public Attributes Attributes
        {
            get { return attributes; }
            set { attributes = value; }
        }

        public Relationships Relationships
        {
            get { return relationships; }
            set { relationships = value; }
        }

        public Links Links
        {
            get { return links; }
            set { links = value; }
        }
    }

}
