/*
 * Pairs a guid string with a resource path. FullSerializer reads and writes the two private fields
 * through their fsProperty attributes, and the getters leave them read-only to other code.
 */
using System;
using FullSerializer;

namespace Torrotec.Framework
{
    [Serializable]
    public class GuidToResourceMap
    {
        public GuidToResourceMap(string guid, string path)
        {
            this.guid = guid;
            this.path = path;
        }

        public GuidToResourceMap()
        {
        }

        [fsProperty] private string guid;
        [fsProperty] private string path;

        public string Guid
        {
            get { return guid; }
        }

        public string Path
        {
            get { return path; }
        }
    }
}
