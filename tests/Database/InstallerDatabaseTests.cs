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
        private readonly string version = CurrentBundleVersion.version;
        private readonly int build = CurrentBundleVersion.build;

        public InstallerDatabaseTests()
        {
            Engine.Reset();
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "db-" + Guid.NewGuid());
        }

        public void Dispose()
        {
            CurrentBundleVersion.version = version;
            CurrentBundleVersion.build = build;
            Directory.Delete(Application.persistentDataPath, true);
        }

        private static IConnection Connect()
        {
            IConnection connection = null;
            var versionService = new VersionService();
            versionService.Load(() => { });
            new GameObject("x").AddComponent<AndroidConnectionFactory>().Create(versionService, c => connection = c);
            Assert.True(Engine.RunUntil(() => { Thread.Sleep(1); return connection != null; }, 3000));
            return connection;
        }

        [Fact]
        public void FirstRunCopiesTheShippedFileAndEveryMissionFindsItsObjectiveTextsAndConfiguration()
        {
            IConnection connection = Connect();
            Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "db1.box")));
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
            Assert.Equal(Enumerable.Range(1, 11), missions.AllEnabled().Select(m => m.Number));
            foreach (Mission mission in missions.AllEnabled())
            {
                Assert.Equal(1, objectives.GetObjective(mission, 1).Number);
                Assert.DoesNotContain("NOT found", texts.GetTranslation(mission.TitleKey, formatter) + texts.GetTranslation(mission.DescriptionKey, formatter));
                Assert.Contains(Enum.GetNames(typeof(MissionGroup.Type)), type => mission.Name.StartsWith(type + "."));
                Assert.True(Directory.Exists(Path.Combine(Application.dataPath, mission.MainSceneName)), mission.MainSceneName);
                mission.GetMissionIcon();
                Configuration row = configurations.GetByName(mission.Name.Substring(0, mission.Name.Length - 2));
                Assert.True(mission.Name.StartsWith("Quiz.") ? row.ValueExists<string>("Questions") : row.GetValue<float>("Time.Difficulty." + mission.Name.Last()) > 0, mission.Name);
            }

            Assert.Equal("Welcome, Anna!", texts.GetTranslation("Profile.Welcome", formatter, new Dictionary<string, object> { { "user", "Anna" } }));
            Assert.Equal("The e-mail address or the password is wrong.", texts.GetTranslation("Error.InvalidCredentials", formatter));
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
            Mission first = missions.Missions.SelectWhere("WHERE Number == ?", 1).Single();
            first.Enabled = false;
            missions.Missions.Update(first);
            missions.SaveChanges();
            var preferenceService = new GamePreferenceService(preferences);
            preferenceService.GetGamePreferences().SetFloat("Music", 0.25f);
            preferenceService.UpdateGamePreferences();

            CurrentBundleVersion.build = build + 1;
            connection = Connect();
            sessions = new SessionContext(connection);
            missions = new MissionContext(connection);
            preferences = new GamePreferencesContext(connection);
            connection.Open();
            Assert.NotNull(sessions.ApplicationSessions.Find(session.Id));
            Assert.True(missions.Missions.Find(first.Id).Enabled);
            Assert.Equal(0.25f, new GamePreferenceService(preferences).GetGamePreferences().GetFloat("Music"));
            Assert.Equal(version + "/" + (build + 1), File.ReadAllText(Path.Combine(Application.persistentDataPath, "version.txt")));
        }
    }
}
