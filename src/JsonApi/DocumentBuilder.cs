/*
 * Assembles a JSON:API Document through chained calls, each of which changes one shared Document
 * field and returns the builder. Containers such as links, included and meta are created on first
 * use, so entries can be added in any order. Build hands back that same instance rather than a
 * copy, so calls made after Build still change the returned document.
 */
using System;
using System.Collections.Generic;

namespace JsonApi
{
    public class DocumentBuilder
    {
        private Document document = new Document();

        public DocumentBuilder SetPrimaryData<T>(T data) where T : JsonApiObject
        {
            this.document.SetMainResource(data);
            return this;
        }

        /// <summary>
        /// The list overload makes the primary data a collection, while the single-object overload
        /// above sets one resource. Both leave the shape handling to Document.SetMainResource.
        /// </summary>
        public DocumentBuilder SetPrimaryData<T>(List<T> data) where T : JsonApiObject
        {
            this.document.SetMainResource(data);
            return this;
        }

        public DocumentBuilder IncludeResource<T>(List<T> resource) where T : JsonApiObject
        {
            foreach (var r in resource)
            {
                this.document.AddIncludedResource(r);
            }
            return this;
        }

        public DocumentBuilder IncludeResource<T>(T resource) where T : JsonApiObject
        {
            this.document.AddIncludedResource(resource);
            return this;
        }

        /// <summary>
        /// Unlike the generic overloads, which go through Document.AddIncludedResource, this one
        /// writes an already-built Resource straight into the Included collection, creating it if
        /// needed.
        /// </summary>
        public DocumentBuilder IncludeResource(Resource resource)
        {
            if (this.document.Included == null)
            {
                this.document.Included = new Included();
            }
            this.document.Included.Add(resource);
            return this;
        }

        public DocumentBuilder AddLink(LinkType linkType, Link link)
        {
            if (this.document.Links == null)
            {
                this.document.Links = new Links();
            }

            // Maps each LinkType onto its JSON:API top-level member name; note that Previous is
            // stored under "prev", not "previous".
            switch (linkType)
            {
                case LinkType.Self:
                    this.document.Links.Add("self", link);
                    break;
                case LinkType.Related:
                    this.document.Links.Add("related", link);
                    break;
                case LinkType.First:
                    this.document.Links.Add("first", link);
                    break;
                case LinkType.Next:
                    this.document.Links.Add("next", link);
                    break;
                case LinkType.Previous:
                    this.document.Links.Add("prev", link);
                    break;
                case LinkType.Last:
                    this.document.Links.Add("last", link);
                    break;
                // An "about" link belongs to an error object (see ErrorBuilder.AboutLink), so
                // asking for it at document level throws NotSupportedException, as does any
                // unlisted enum value.
                case LinkType.About:
                    throw new NotSupportedException("About is not supported as top level link.");

                default:
                    throw new NotSupportedException("Unsupported top level link.");
            }

            return this;
        }

        public DocumentBuilder SetApiVersion(string version)
        {
            this.document.JsonApi = new JsonApi(version);
            return this;
        }

        public DocumentBuilder AddMeta(string key, object value)
        {
            if (this.document.Meta == null)
            {
                this.document.Meta = new Meta();
            }

            this.document.Meta.Add(key, value);
            return this;
        }

        public DocumentBuilder AddMeta(Meta meta)
        {
            if (this.document.Meta == null)
            {
                this.document.Meta = new Meta();
            }

            foreach (string key in meta.Keys)
            {
                this.document.Meta[key] = meta[key];
            }
            return this;
        }

        public Document Build()
        {
            return this.document;
        }
    }
}
