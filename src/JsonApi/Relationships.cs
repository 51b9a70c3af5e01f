/*
 * Maps string keys to Relationship objects, adding nothing to Dictionary.
 */
using System.Collections.Generic;

namespace JsonApi
{
    public class Relationships : Dictionary<string, Relationship>
    {
        public Relationships() : base()
        {

        }
    }

}
