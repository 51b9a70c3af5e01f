/*
 * Opens the game's local database the way the installer does, through AndroidConnectionFactory, in
 * a fresh temporary persistentDataPath for every test. It then checks what the shipped database
 * holds and what survives a build bump. Connect loads a VersionService, asks the factory for a
 * connection and runs engine frames until the callback delivers it. Each test then constructs the
 * contexts it needs on that connection before calling Open. Dispose restores the bundle version
 * captured when the instance was made and deletes the folder, so a raised build or copied files
 * never reach the next test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using LevelSelector;
using Quiz;
using Torrotec.Framework;
using Torrotec.Framework.Database;
using Torrotec.Framework.MessageFormat;
using UnityEngine;
using Xunit;

namespace Game.Tests.Database
{
    // The local database as the installer opens it: AndroidConnectionFactory on a fresh persistentDataPath.
    public class InstallerDatabaseTests : IDisposable
    {
        /// <summary>
        /// Field initialisers run before the constructor, so these hold the values as they were
        /// before any test changed them.
        /// </summary>
        private readonly string version = CurrentBundleVersion.version;
        private readonly int build = CurrentBundleVersion.build;

        public InstallerDatabaseTests()
        {
            Engine.Reset();
            // A new GUID-named folder per test, so the first-run copy always happens and tests
            // never share files.
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "db-" + Guid.NewGuid());
        }

        public void Dispose()
        {
            CurrentBundleVersion.version = version;
            CurrentBundleVersion.build = build;
            // The recursive delete also removes the copied db1.box and version.txt.
            Directory.Delete(Application.persistentDataPath, true);
        }

        private static IConnection Connect()
        {
            IConnection connection = null;
            var versionService = new VersionService();
            // Load gets an empty callback, and Create follows at once without waiting for it.
            versionService.Load(() => { });
            // A throwaway GameObject carries the factory; the callback only stores the connection
            // in the local variable that RunUntil polls.
            new GameObject("x").AddComponent<AndroidConnectionFactory>().Create(versionService, c => connection = c);
            // The predicate sleeps briefly before each check; the assertion fails if the callback
            // never delivers a connection.
            Assert.True(Engine.RunUntil(() => { Thread.Sleep(1); return connection != null; }, 3000));
            return connection;
        }

        [Fact]
        public void FirstRunCopiesTheShippedFileAndEveryMissionFindsItsObjectiveTextsAndConfiguration()
        {
            IConnection connection = Connect();
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "db1.box")));
            // UserContext and SessionContext are built on the connection before Open, and their
            // objects are never used again.
            new UserContext(connection);
            var preferences = new GamePreferencesContext(connection);
            var localisation = new LocalisationContext(connection);
            var configuration = new ConfigurationContext(connection);
            var missionContext = new MissionContext(connection);
            new SessionContext(connection);
            connection.Open();

            var missions = new MissionService(missionContext, null);
            var objectives = new ObjectiveService(missionContext, null);
            var texts = new LocalisationService(localisation, new GamePreferenceService(preferences));
            var configurations = new ConfigurationService(configuration);
            var formatter = new MessageFormatter(true, "en");
            // The enabled missions must be numbered exactly 1 to 11, in this order.
            Assert.Equal(Enumerable.Range(1, 11), missions.AllEnabled().Select(m => m.Number));
            foreach (Mission mission in missions.AllEnabled())
            {
                Assert.Equal(1, objectives.GetObjective(mission, 1).Number);
                // Title and description are joined so one check covers both; "NOT found" is the
                // text this test treats as a missing translation.
                Assert.DoesNotContain("NOT found", texts.GetTranslation(mission.TitleKey, formatter) + texts.GetTranslation(mission.DescriptionKey, formatter));
                // Each mission name must start with a MissionGroup.Type name followed by a dot.
                Assert.Contains(Enum.GetNames(typeof(MissionGroup.Type)), type => mission.Name.StartsWith(type + "."));
                Assert.True(Directory.Exists(Path.Combine(Application.dataPath, mission.MainSceneName)), mission.MainSceneName);
                // The icon is fetched only to show the call does not throw.
                mission.GetMissionIcon();
                // The row name is the mission name without its last two characters:
                // "Quiz.HACCP_0.1" gives "Quiz.HACCP_0".
                Configuration row = configurations.GetByName(mission.Name.Substring(0, mission.Name.Length - 2));
                // Quiz missions need a Questions value; all other missions need a positive
                // Time.Difficulty entry keyed by the name's last character, so a name ending in
                // "1" reads "Time.Difficulty.1".
                Assert.True(mission.Name.StartsWith("Quiz.") ? row.ValueExists<string>("Questions") : row.GetValue<float>("Time.Difficulty." + mission.Name.Last()) > 0, mission.Name);
            }

            Assert.Equal("Welcome, Anna!", texts.GetTranslation("Profile.Welcome", formatter, new Dictionary<string, object> { { "user", "Anna" } }));
            Assert.Equal("The e-mail address or the password is wrong.", texts.GetTranslation("Error.InvalidCredentials", formatter));
            // The quiz mission is loaded first; the persistence object is given the mission
            // service and must then yield that quiz's five questions.
            missions.LoadMission("Quiz.HACCP_0.1");
            List<Question> questions = new QuestionDataPersistence(missions, configurations).GetQuestions();
            Assert.Equal(5, questions.Count);
            Assert.Contains("5 °C or colder", questions.SelectMany(q => q.Correct));
        }

        [Fact]
        public void VersionBumpKeepsSessionsAndPreferencesAndTakesMissionsFromTheShippedFile()
        {
            IConnection connection = Connect();
            var sessions = new SessionContext(connection);
            var missions = new MissionContext(connection);
            var preferences = new GamePreferencesContext(connection);
            connection.Open();
            var session = new ApplicationSession { Id = Guid.NewGuid() };
            sessions.ApplicationSessions.Add(session);
            sessions.SaveChanges();
            // One mission is disabled locally, one session is stored and one preference is set,
            // then the build is raised to see which of these survive a new connection.
            Mission first = missions.Missions.SelectWhere("WHERE Number == ?", 1).Single();
            first.Enabled = false;
            missions.Missions.Update(first);
            missions.SaveChanges();
            var preferenceService = new GamePreferenceService(preferences);
            preferenceService.GetGamePreferences().SetFloat("Music", 0.25f);
            preferenceService.UpdateGamePreferences();

            // Only the build number rises, so the next Connect sees a version change; Dispose puts
            // the build back.
            CurrentBundleVersion.build = build + 1;
            // persistentDataPath is unchanged, so the second connection opens the same folder.
            connection = Connect();
            sessions = new SessionContext(connection);
            missions = new MissionContext(connection);
            preferences = new GamePreferencesContext(connection);
            connection.Open();
            Assert.NotNull(sessions.ApplicationSessions.Find(session.Id));
            // The local disable is gone: after the bump the missions come from the shipped file
            // again, while the sessions and preferences are kept.
            Assert.True(missions.Missions.Find(first.Id).Enabled);
            Assert.Equal(0.25f, new GamePreferenceService(preferences).GetGamePreferences().GetFloat("Music"));
            // version.txt holds "version/build"; version 1.2.3 with build 7 raised by one gives
            // "1.2.3/8".
            Assert.Equal(version + "/" + (build + 1), File.ReadAllText(Path.Combine(Application.persistentDataPath, "version.txt")));
        }

        [Fact]
        public void GroupServicesSaveEachChangeAndTellOnlyWhatASaveChanged()
        {
            IConnection connection = Connect();
            var users = new UserContext(connection);
            connection.Open();
            var organisations = new OrganisationService(users, null);
            var groups = new GroupService(users, null);
            var subscriptions = new UserGroupSubscriptionService(users);
            var organisation = new Organisation { Id = Guid.NewGuid() };
            organisations.Add(organisation);
            var ids = new[] { Guid.NewGuid(), Guid.NewGuid() };
            groups.Add(new Group { Id = ids[0], OrganisationId = organisation.Id });
            groups.Add(new Group { Id = ids[1], OrganisationId = organisation.Id });
            var user = new User { Id = Guid.NewGuid() };
            users.Users.Add(user);
            users.SaveChanges();
            var told = new List<string>();
            // The handler is attached after the Add was saved, so only the two update saves can
            // report.
            user.PropertyChanged += (name, value) => told.Add(name);
            user.DisplayName = "Anna";
            users.Users.Update(user);
            users.SaveChanges();
            user.Token = "t";
            users.Users.Update(user);
            users.SaveChanges();
            // Each save reports only the property changed since the previous save: the second save
            // does not repeat DisplayName.
            Assert.Equal(new[] { "DisplayName", "Token" }, told);

            subscriptions.SubscribeToGroup(user.Id, ids[0]);
            // ids[0] is subscribed twice, first alone and then in the batch, yet exactly one
            // subscription per group must remain.
            subscriptions.SubscribeToGroups(user.Id, ids);
            // Both sides are sorted, because the order the service returns is not part of the
            // check.
            Assert.Equal(ids.OrderBy(i => i), subscriptions.Subscriptions(user.Id).Select(s => s.GroupId).OrderBy(i => i));
            subscriptions.UnsubscribeAll(user.Id);
            // Removal runs in reverse of creation: subscriptions, then groups, then the
            // organisation; the final counts show that both tables end up empty.
            groups.Remove(ids[0]);
            groups.Remove(ids[1]);
            organisations.Remove(organisation.Id);
            Assert.Equal((0, 0), (connection.Box.SelectCount("from Groups"), connection.Box.SelectCount("from Organisations")));
        }

        /// <summary>
        /// Jars and Boxes both point to Shelves through a foreign key of the same name, ShelfId,
        /// with SetNull.
        /// </summary>
        [Table("Shelves")]
        public class Shelf
        {
            [PrimaryKey] public Guid Id { get; set; }
            [NavigationProperty] public IList<Jar> Jars { get; set; }
            [NavigationProperty] public IList<Box> Boxes { get; set; }
        }

        [Table("Jars")]
        public class Jar
        {
            [PrimaryKey] public Guid Id { get; set; }
            [ForeignKey("Shelves", ConstrainmentType.SetNull)] public Guid ShelfId { get; set; }
            [NavigationProperty] public Shelf Shelf { get; set; }
        }

        [Table("Boxes")]
        public class Box
        {
            [PrimaryKey] public Guid Id { get; set; }
            [ForeignKey("Shelves", ConstrainmentType.SetNull)] public Guid ShelfId { get; set; }
            [NavigationProperty] public Shelf Shelf { get; set; }
        }

        public class ShelfContext : DocumentContext
        {
            public ShelfContext(IConnection connection) : base(connection) { }
            public DbSet<Shelf> Shelves { get; set; }
            public DbSet<Jar> Jars { get; set; }
            public DbSet<Box> Boxes { get; set; }
        }

        // Two tables whose foreign keys to one table share a name: each row joins only its own table's collection.
        [Fact]
        public void ARowJoinsOnlyTheCollectionOfItsOwnTable()
        {
            // A Connection over a DB made from an empty byte array, with no factory or shipped
            // file involved.
            var connection = new Connection(new iBoxDB.LocalServer.DB(new byte[0]));
            var context = new ShelfContext(connection);
            connection.Open();
            var shelf = new Shelf { Id = Guid.NewGuid() };
            context.Shelves.Add(shelf);
            var jar = new Jar { Id = Guid.NewGuid(), ShelfId = shelf.Id };
            context.Jars.Add(jar);
            context.SaveChanges();
            // Jar does not override Equals, so this holds only if the collection holds the very
            // jar instance that was added.
            Assert.Equal(new[] { jar }, shelf.Jars);
            // No box points at the shelf, so Boxes stays null rather than becoming an empty list.
            Assert.Null(shelf.Boxes);
        }
    }
}
