/*
 * Builds a single JSON:API error object through chained setters on one Error instance. Build
 * returns that instance as is, so later setter calls still change an Error that was already handed
 * out.
 */
using System;

namespace JsonApi
{
    public class ErrorBuilder
    {
        private Document document;
        private Error error = new Error();

        public Error Build()
        {
            return this.error;
        }

        public ErrorBuilder Id(string id)
        {
            this.error.Id = id;
            return this;
        }

        public ErrorBuilder Id(Guid guid)
        {
            // Guid.ToString() uses the default hyphenated 36-character form.
            this.error.Id = guid.ToString();
            return this;
        }

        /// <summary>
        /// Creates the links container on first use and stores the link under "about" with the
        /// indexer, so a second call replaces the earlier link instead of adding another.
        /// </summary>
        public ErrorBuilder AboutLink(string href, Meta meta = null)
        {
            if (this.error.Links == null)
            {
                this.error.Links = new Links();
            }

            this.error.Links["about"] = new Link()
            {
                Href = href,
                Meta = meta
            };

            return this;
        }

        public ErrorBuilder Code(int code)
        {
            // The error code is held as a string, so an integer such as 404 becomes "404".
            this.error.Code = code.ToString();
            return this;
        }

        public ErrorBuilder Code(string code)
        {
            this.error.Code = code;
            return this;
        }

        public ErrorBuilder Body(string title, string detail)
        {
            this.error.Title = title;
            this.error.Detail = detail;
            return this;
        }

        public ErrorBuilder Source(string pointer, string parameter)
        {
            this.error.Source = new ErrorSource(pointer, parameter);
            return this;
        }

        public ErrorBuilder AddMeta(Meta meta)
        {
            if (this.error.Meta == null)
            {
                this.error.Meta = new Meta();
            }

            // Keys already present in the error's meta are overwritten by the incoming values.
            foreach (string key in meta.Keys)
            {
                this.error.Meta[key] = meta[key];
            }
            return this;
        }

        public ErrorBuilder AddMeta(string key, object value)
        {
            if (this.error.Meta == null)
            {
                this.error.Meta = new Meta();
            }

            this.error.Meta.Add(key, value);
            return this;
        }
    }
}
