/*
 * Holds a relationship's links, data and meta as FullSerializer-marked private fields behind plain
 * get/set properties, with serialization routed through RelationshipConverter by the fsObject
 * attribute.
 */
using FullSerializer;

namespace JsonApi
{
    [fsObject(Converter = typeof(RelationshipConverter))]
    public class Relationship
    {
        [fsProperty]
        private Links links;

        [fsProperty]
        private RelationData data;

        [fsProperty]
        private Meta meta;


        public Relationship()
        {
        }

        public Links Links
        {
            get { return links; }
            set { links = value; }
        }  
        
        public RelationData Data
        {
            get { return data; }
            set { data = value; }
        }

        public Meta Meta
        {
            get { return meta; }
            set { meta = value; }
        }

    }

}
