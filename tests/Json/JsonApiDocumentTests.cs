using System;
using System.Collections.Generic;
using System.Text.Json;
using JsonApi;
using Torrotec.Framework;
using Torrotec.Framework.API;
using Xunit;

namespace Game.Tests.Json
{
    // Server replies are read as the api services read them (TryJsonDeserialize<Document>), payloads
    // are written as RequestBuilder.WithPayload writes them (document.JsonSerialize()).
    public class JsonApiDocumentTests
    {
        private static Document Read(string json)
        {
            Document doc;
            Assert.True(json.Replace('\'', '"').TryJsonDeserialize(out doc));
            return doc;
        }

        [Fact]
        public void LoginReplyGivesUserAndToken()
        {
            var doc = Read("{'data':{'type':'user','id':'3f2a9c41-7b1e-4d0a-9e55-2c8b6f1d7a90','attributes':{'displayName':'Anna Cook'}},"
                + "'meta':{'token':'9b1f0c7e2d4a6b8c0e1f3a5b7c9d1e2f4a6b8c0d2e4f6a8b'}}");

            Assert.False(doc.HasErrors);
            var user = doc.GetMainResource<UserDTO>();
            Assert.Equal("3f2a9c41-7b1e-4d0a-9e55-2c8b6f1d7a90", user.Id);
            Assert.Equal("user", user.Type);
            Assert.Equal("Anna Cook", user.DisplayName);
            Assert.Equal("9b1f0c7e2d4a6b8c0e1f3a5b7c9d1e2f4a6b8c0d2e4f6a8b", doc.Meta.GetMember("token").ToString());
        }

        [Fact]
        public void GroupCollectionResolvesOrganisationFromIncluded()
        {
            var doc = Read("{'data':["
                + "{'type':'group','id':'5b0e2c7a-1f3d-4e6b-8a9c-0d1e2f3a4b5c','attributes':{'displayName':'Kitchen'},'relationships':{'organisation':{'data':{'type':'organisation','id':'d4e5f6a7-b8c9-4d0e-a1f2-3b4c5d6e7f80'}}}},"
                + "{'type':'group','id':'7c1f3d8b-2a4e-4f7c-9b0d-1e2f3a4b5c6d','attributes':{'displayName':'Bakery'},'relationships':{'organisation':{'data':{'type':'organisation','id':'d4e5f6a7-b8c9-4d0e-a1f2-3b4c5d6e7f80'}}}}],"
                + "'included':[{'type':'organisation','id':'d4e5f6a7-b8c9-4d0e-a1f2-3b4c5d6e7f80','attributes':{'displayName':'Harbour Hotel'}}]}");

            var groups = doc.GetMainResource<List<GroupDTO>>();

            Assert.Equal(new[] { "Kitchen", "Bakery" }, groups.ConvertAll(g => g.DisplayName));
            Assert.Equal("d4e5f6a7-b8c9-4d0e-a1f2-3b4c5d6e7f80", groups[0].Organisation.Id);
            Assert.Equal("Harbour Hotel", groups[0].Organisation.DisplayName);
            Assert.Same(groups[0].Organisation, groups[1].Organisation);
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

        [Fact]
        public void SessionIsWrittenAsResourceWithAttributes()
        {
            var id = Guid.NewGuid();
            var gameId = new Guid("6f1c2b9e-3a47-4d2e-9c1a-8b5e7d0f4a21");
            Document doc = new DocumentBuilder()
                .SetPrimaryData<ApplicationSessionDTO>(new ApplicationSessionDTO()
                {
                    Type = "game-application-session",
                    Id = id.ToString(),
                    Platform = "Linux",
                    SessionEndType = SessionBaseDTO.ConvertSessionEndType(SessionEndType.Standard),
                    StartedAt = new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Utc),
                    StoppedAt = null,
                    AppSpecificData = new Dictionary<string, object> { { "level", 3 } },
                    SerialNumber = 12,
                    PlayerSessionCount = 2,
                    ApplicationId = gameId,
                    ApplicationVersion = "1.0.2",
                    SystemInfo = new Torrotec.Framework.SystemInfo(new Preferences())
                })
                .Build();

            var data = JsonDocument.Parse(doc.JsonSerialize()).RootElement.GetProperty("data");

            Assert.Equal("game-application-session", data.GetProperty("type").GetString());
            Assert.Equal(id.ToString(), data.GetProperty("id").GetString());
            var attributes = data.GetProperty("attributes");
            Assert.Equal("2024-05-06T07:08:09Z", attributes.GetProperty("startedAt").GetString());
            Assert.Equal(JsonValueKind.Null, attributes.GetProperty("stoppedAt").ValueKind);
            Assert.Equal("standard", attributes.GetProperty("sessionEndType").GetString());
            Assert.Equal(3, attributes.GetProperty("appSpecificData").GetProperty("level").GetInt32());
            Assert.Equal(2, attributes.GetProperty("playerSessionCount").GetInt32());
            Assert.Equal(gameId.ToString(), attributes.GetProperty("applicationId").GetString());
            Assert.Equal(JsonValueKind.String, attributes.GetProperty("systemInfo").GetProperty("deviceUniqueIdentifier").ValueKind);
        }

        [Fact]
        public void CachedCredentialsRoundTripThroughPrivateFields()
        {
            string json = JsonSerializeExtensions.JsonSerialize<CachedCredentials>(new CachedCredentials("anna.cook@example.com", "kitchen1"), false);
            var back = JsonSerializeExtensions.JsonDeserialize<CachedCredentials>(json);

            Assert.Contains("\"emailAddress\":\"anna.cook@example.com\"", json);
            Assert.Equal("anna.cook@example.com", back.EmailAddress);
            Assert.Equal("kitchen1", back.Password);
        }

        private class Preferences : IGamePreferenceService
        {
            private readonly GamePreferences preferences = new GamePreferences();

            public GamePreferences GetGamePreferences()
            {
                return preferences;
            }

            public void UpdateGamePreferences()
            {
            }
        }
    }
}
