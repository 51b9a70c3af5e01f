/*
 * Checks how JSON:API documents are read and written by the api code: an error reply,
 * relationships with no included resource, integers beyond Int32, output that does not depend on
 * the current culture, and a compound document whose shared resource is included once. Tests that
 * parse text go through Read. Read swaps single quotes for double quotes so the literals stay
 * readable, and it fails the test when parsing fails.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using JsonApi;
using Xunit;

namespace Game.Tests.Json
{
    // Server replies are read as the api services read them (TryJsonDeserialize<Document>).
    public class JsonApiDocumentTests
    {
        /// <summary>
        /// UTC kind so the written value ends in Z and the value read back can be compared after
        /// ToUniversalTime.
        /// </summary>
        private static readonly DateTime At = new DateTime(2024, 5, 1, 10, 0, 0, DateTimeKind.Utc);

#pragma warning disable CS0649 // filled through reflection
        /// <summary>
        /// The one resource type used by every test. Its fields are filled by name as attributes
        /// and relationships. The base call gives it the type note, which the sample documents use.
        /// </summary>
        private class Note : JsonApiObject
        {
            public int count;
            public long big;
            public DateTime at;
            public List<string> tags;
            public string[] words;
            public List<object> values;
            public Note parent;
            public List<Note> children;

            public Note() : base("note") { }
        }
#pragma warning restore CS0649

        private static Document Read(string json)
        {
            Document doc;
            // A failed parse fails the test here instead of handing a null document to the
            // assertions.
            Assert.True(json.Replace('\'', '"').TryJsonDeserialize(out doc));
            return doc;
        }

        [Fact]
        public void ErrorsDocumentIsReadAsErrors()
        {
            var doc = Read("{'errors':[{'status':'401','title':'Unauthorized','detail':'Wrong e-mail address or password.'}]}");

            Assert.True(doc.HasErrors);
            Assert.Null(doc.Data);
            var error = Assert.Single(doc.Errors);
            Assert.Equal("401", error.Status);
            Assert.Equal("Unauthorized", error.Title);
            Assert.Equal("Wrong e-mail address or password.", error.Detail);
        }

        [Theory]
        [InlineData("'parent':{'data':{'type':'note','id':'p'}}")]
        [InlineData("'children':{'data':[{'type':'note','id':'c'}]}")]
        [InlineData("'parent':{'links':{'related':'http://127.0.0.1/notes/p/'}}")]
        [InlineData("'parent':{'data':null}")]
        public void RelationWithNothingIncludedLeavesTheFieldEmpty(string relationship)
        {
            // In each case the related resource never appears in included: a linkage only, a
            // to-many list, a links object, or null data. In all of them parent must stay null and
            // reading must not fail.
            var note = Read("{'data':{'type':'note','id':'n','relationships':{" + relationship + "}}}").GetMainResource<Note>();

            Assert.Equal("n", note.Id);
            Assert.Null(note.parent);
        }

        [Fact]
        public void IntegersBeyondInt32KeepTheirValue()
        {
            var note = Read("{'data':{'type':'note','id':'n','attributes':{'big':5000000000,'values':[7,-5000000000]}}}").GetMainResource<Note>();

            Assert.Equal(5000000000L, note.big);
            // values is a List<object>, so each number keeps the type it fits. 7 comes back as an
            // int and -5000000000, below Int32.MinValue, comes back as a long.
            Assert.Equal(new object[] { 7, -5000000000L }, note.values);
        }

        [Fact]
        public void DatesAndListsAreWrittenInvariantly()
        {
            var culture = CultureInfo.CurrentCulture;
            // th-TH uses a non-Gregorian calendar by default, so any culture-dependent date
            // formatting would change the expected year. The finally block puts the culture back
            // for later tests.
            CultureInfo.CurrentCulture = new CultureInfo("th-TH");
            try
            {
                var doc = new DocumentBuilder().SetPrimaryData(new Note { Id = "n", at = At, tags = new List<string> { "a" }, words = new[] { "b" } })
                    .AddMeta("on", At).AddMeta("days", new List<object> { At }).Build();

                Assert.Matches("\"at\":\"2024-05-01T10:00:00Z\".*\"tags\":\\[\"a\"\\],\"words\":\\[\"b\"\\].*\"on\":\"2024-05-01T10:00:00Z\",\"days\":\\[\"2024-05-01T10:00:00Z\"\\]", doc.JsonSerialize());
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void CompoundDocumentIncludesEachResourceOnceAndReadsBack()
        {
            var parent = new Note { Id = "p", count = 2, at = At };
            var doc = new Document();
            // Both main notes point at the same parent object, so the document must include it
            // only once.
            doc.SetMainResource(new List<Note> { new Note { Id = "a", count = 1, parent = parent }, new Note { Id = "b", parent = parent } });

            Assert.Single(doc.Included);
            var notes = doc.GetMainResource<List<Note>>();
            // The parent's count and date are checked through the second note, which shows the
            // included resource is linked back on read.
            Assert.Equal((1, 2, At), (notes[0].count, notes[1].parent.count, notes[1].parent.at.ToUniversalTime()));
        }
    }
}
