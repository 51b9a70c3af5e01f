using JsonApi;
using Xunit;

namespace Game.Tests.Json
{
    // Server replies are read as the api services read them (TryJsonDeserialize<Document>).
    public class JsonApiDocumentTests
    {
        private static Document Read(string json)
        {
            Document doc;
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
    }
}
