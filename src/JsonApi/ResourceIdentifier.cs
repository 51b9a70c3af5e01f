/*
 * Carries an id, a type and optional meta, validated only by the two-argument constructor; the
 * fields are protected so Resource shares them, and serialization goes through
 * ResourceIdentifierConverter.
 */
using System;
using FullSerializer;

namespace JsonApi
{
    [fsObject(Converter = typeof(ResourceIdentifierConverter))]
    public class ResourceIdentifier
    {
        [fsProperty]
        protected string id;

        [fsProperty]
        protected string type;

        [fsProperty]
        protected Meta meta;


        public ResourceIdentifier(string id, string type)
        {
            // Only a null id is rejected, so an empty id passes, whereas type must be non-empty.
            if (id == null)
            {
                throw new ArgumentException("Id is mandatory in resource identifier object.");
            }

            if (string.IsNullOrEmpty(type))
            {
                throw new ArgumentException("Type is mandatory in resource identifier object.");
            }

            this.id = id;
            this.type = type;
        }

        /// <summary>
        /// No checks here, and the property setters also accept any value.
        /// </summary>
        public ResourceIdentifier() {}

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        public string Type
        {
            get { return type; }
            set { type = value; }
        }

        public Meta Meta
        {
            get { return meta; }
            set { meta = value; }
        }

    }

}
