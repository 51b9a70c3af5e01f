/*
 * Assembles a JSON:API error document: a Document carrying errors, plus optional top-level meta,
 * links and a jsonapi version. Every call changes the one Document created in the constructor and
 * returns the builder for chaining. Build checks that the result holds at least errors or meta
 * before returning that same instance.
 */
using System;

namespace JsonApi
{
    public class ErrorDocumentBuilder
    {
        private Document document;

        public ErrorDocumentBuilder()
        {
            this.document = new Document();
        }

        /// <summary>
        /// The errors container is created on the first added error, so a document with no AddError
        /// call keeps Errors null.
        /// </summary>
        public ErrorDocumentBuilder AddError(Error error)
        {
            if (this.document.Errors == null)
            {
                this.document.Errors = new Errors();
            }
            this.document.Errors.Add(error);

            return this;
        }

        public ErrorDocumentBuilder AddError(ErrorBuilder errorBuilder)
        {
            if (this.document.Errors == null)
            {
                this.document.Errors = new Errors();
            }
            // The ErrorBuilder is built at this point, but its Build returns its own Error
            // instance, so setters called on that builder afterwards still change the error stored
            // here.
            this.document.Errors.Add(errorBuilder.Build());

            return this;
        }

        public ErrorDocumentBuilder SetApiVersion(string version)
        {
            this.document.JsonApi = new JsonApi(version);
            return this;
        }

        public ErrorDocumentBuilder AddMeta(string key, object value)
        {
            if (this.document.Meta == null)
            {
                this.document.Meta = new Meta();
            }

            this.document.Meta.Add(key, value);
            return this;
        }

        public ErrorDocumentBuilder AddMeta(Meta meta)
        {
            if (this.document.Meta == null)
            {
                this.document.Meta = new Meta();
            }

            // Incoming keys overwrite values already in the document's meta, whereas the
            // single-key overload goes through Add.
            foreach (string key in meta.Keys)
            {
                this.document.Meta[key] = meta[key];
            }
            return this;
        }

        public ErrorDocumentBuilder AddLink(LinkType linkType, Link link)
        {
            if (this.document.Links == null)
            {
                this.document.Links = new Links();
            }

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
                case LinkType.About:
                    // As in DocumentBuilder, "about" is kept for individual errors and is rejected
                    // at top level.
                    throw new NotSupportedException("About is not supported as top level link.");

                default:
                    throw new NotSupportedException("Unsupported top level link.");
            }

            return this;
        }

        public Document Build()
        {
            // Build throws a plain Exception when neither errors nor meta were added; links or a
            // version on their own do not count.
            if (this.document.Errors == null && this.document.Meta == null)
            {
                throw new Exception("Error document should container at least and error or meta.");
            }
            return this.document;
        }
    }
}
