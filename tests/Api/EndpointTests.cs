/*
 * Drives the project's API endpoint classes (Token, Groups, Organisations, ApplicationSessions)
 * over a UnityHttpApiService against an ApiServer.Server that each test starts in its constructor.
 * Each call builds a fresh ApiConfig aimed at the server's BaseUrl and gets back a promise. Settle
 * pumps engine frames until that promise resolves or rejects. The assertions then read either the
 * returned JSON:API document or the server's own Tokens and Sessions maps, so they see what
 * actually reached the server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using iBoxDB.LocalServer;
using JsonApi;
using RSG;
using Torrotec.Framework;
using Torrotec.Framework.API;
using Torrotec.Framework.API.Endpoint;
using Torrotec.Framework.Database;
using UnityEngine;
using Xunit;

namespace Game.Tests.Api
{
    // The login and the session upload: the project's endpoints over UnityHttpApiService, against the server stand-in.
    public class EndpointTests : IDisposable
    {
        private const string GameId = "6f1c2b9e-3a47-4d2e-9c1a-8b5e7d0f4a21";
        private readonly ApiServer.Server server = new ApiServer.Server();
        private readonly IApiService service = new UnityHttpApiService(100);

        public EndpointTests()
        {
            Engine.Reset();
            server.Start(0);
        }

        public void Dispose()
        {
            // xUnit makes a new instance for each test and disposes it afterwards, so every test
            // has its own server, stopped here.
            server.Dispose();
        }

        [Fact]
        public void TokenGivesTheUserAndAToken()
        {
            // Settle gives a (value, error) pair; a rejected login leaves the document at its
            // default and puts the exception in error.
            var (document, error) = Settle(new Token(Config(), service).GetOne("anna.cook@example.com", "kitchen1"));

            Assert.Null(error);
            var user = document.GetMainResource<UserDTO>();
            Assert.Equal(("3d16fad3-8a25-48fb-b006-44f40cff5d64", "Anna Cook"), (user.Id, user.DisplayName));
            // The token in the response meta must be a key of the server's Tokens map, and that
            // key must map to the same user id the main resource carries.
            Assert.Equal(user.Id, server.Tokens[document.Meta.GetMember("token").ToString()]);
        }

        [Fact]
        public void UserGroupsAndGameOrganisationsComeWithTheirOrganisations()
        {
            // Only Item1 is kept, so a rejected login surfaces as a null document on the next line
            // rather than as an assertion message.
            var document = Settle(new Token(Config(), service).GetOne("anna.cook@example.com", "kitchen1")).Item1;
            var token = document.Meta.GetMember("token").ToString();
            var userId = new Guid(document.GetMainResource<UserDTO>().Id);

            var groups = Settle(new Groups(Config(), service).GetUserSubscriptions(token, userId)).Item1;
            var organisations = Settle(new Organisations(Config(), service).GetGameSubscriptions(token, new Guid(GameId))).Item1;

            // Assert.Equal on sequences compares element by element, so the server must return
            // groups and organisations in exactly this order.
            Assert.Equal(new[] { "Line cooks/Harbour Kitchens", "Trainees/Green Valley Catering" },
                groups.Select(g => g.DisplayName + "/" + g.Organisation.DisplayName));
            Assert.Equal(new[] { "Harbour Kitchens", "Green Valley Catering" }, organisations.Select(o => o.DisplayName));
        }

        [Fact]
        public void ApplicationSessionIsHeldByTheServer()
        {
            var session = new ApplicationSession { Id = Guid.NewGuid(), StartedAt = DateTime.UtcNow, SerialNumber = 3, PlayerSessions = new List<PlayerSession>() };
            session.ModifiedAt = session.StartedAt;
            // The preferences context is made before connection.Open, the same order every
            // database test in this document keeps.
            var connection = new Connection(new DB(new byte[0]));
            var preferences = new GamePreferencesContext(connection);
            connection.Open();
            var sessions = new ApplicationSessions(Config(), service, new GameProperties(GameId, true), new GamePreferenceService(preferences));

            // Item2 is the rejection; null means PutOne resolved.
            Assert.Null(Settle(sessions.PutOne(session)).Item2);
            var held = server.Sessions[session.Id.ToString()];
            // The server holds the resource as sent: serialNumber comes from the session and
            // applicationId from the GameProperties built with GameId.
            Assert.Equal(3, (int)held["attributes"]["serialNumber"]);
            Assert.Equal(GameId, (string)held["attributes"]["applicationId"]);
        }

        private ApiConfig Config()
        {
            // The request and response content types are both the JSON:API media type.
            return new ApiConfig(server.BaseUrl, "key", "application/vnd.api+json", "application/vnd.api+json", new SymanticVersion("1.0.0"));
        }

        // Runs engine frames in real time until the promise settles: its value or its rejection.
        private static (T, Exception) Settle<T>(IPromise<T> promise)
        {
            // Up to 500 frames, each stepping the engine 0.02 s and sleeping 20 ms, so about 10 s
            // of wall time passes before the assertion gives up. Catch also records an exception
            // thrown inside the Then callback.
            var value = default(T);
            Exception error = null;
            var settled = false;
            promise.Then(v => { value = v; settled = true; }).Catch(e => { error = e; settled = true; });
            for (var frame = 0; frame < 500 && !settled; frame++)
            {
                Engine.Step(0.02f);
                Thread.Sleep(20);
            }
            Assert.True(settled, "The promise did not settle.");
            return (value, error);
        }
    }
}
