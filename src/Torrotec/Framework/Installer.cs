/*
 * An abstract Zenject installer that checks a framework configuration and then builds its bindings
 * in stages chained through callbacks. InstallBindings validates the production configuration, and
 * VersionService.Load continues with the pre-database bindings. That stage ends by asking an
 * AndroidConnectionFactory for a connection. Its callback binds the connection, data contexts,
 * services, session synchronisers and console, opens the connection, and adds the autofill
 * extension. Subclasses add their own bindings at three points: PreDatabaseConnection,
 * PostDatabaseConnection with the opened connection, and OnInstallComplete last.
 */
using System;
using Torrotec.Framework.API;
using Torrotec.Framework.API.Background;
using Torrotec.Framework.API.Endpoint;
using Torrotec.Framework.Console;
using Torrotec.Framework.Console.Commands;
using Torrotec.Framework.Database;
using Torrotec.Framework.MessageFormat;
using Torrotec.Framework.Time;
using Torrotec.Framework.Utilities;
using JsonApi;
using UnityEngine;
using Zenject;
using AutoFill;

namespace Torrotec.Framework
{
    public abstract class Installer : MonoInstaller
    {
        [SerializeField] private FrameworkConfiguration editor;
        [SerializeField] private FrameworkConfiguration develop;
        [SerializeField] private FrameworkConfiguration production;
        /// <summary>
        /// InstallConsole instantiates this prefab and binds its ConsoleController component, so
        /// the prefab must carry one.
        /// </summary>
        [SerializeField] private GameObject ConsolePrefab;

        private FrameworkConfiguration selectedConfiguration;

        private VersionService versionService;

        public override void InstallBindings()
        {
            selectedConfiguration = production;

            // These checks throw before any binding is made. The two string checks compare only
            // against string.Empty, so a null or whitespace value passes them.
            if (selectedConfiguration.ApiKey == string.Empty)
            {
                throw new Exception("Please set api-key.");
            }

            if (selectedConfiguration.GameId == string.Empty)
            {
                throw new Exception("Please set game-id.");
            }

            // The version has to be valid here because InstallApi later constructs a
            // SymanticVersion from the same string.
            if (!SymanticVersion.IsValid(selectedConfiguration.ApiVersion))
            {
                throw new Exception("Please set a valid api version in symantic versioning format.");
            }

            FetchDatabaseVersion();
        }

        public abstract void PreDatabaseConnection();

        public abstract void PostDatabaseConnection(IConnection connection);

        public abstract void OnInstallComplete();

        private void FetchDatabaseVersion()
        {
            versionService = new VersionService();
            Container.Bind<VersionService>().FromInstance(versionService).AsSingle();
            // The VersionService is bound before Load, and the rest of installation continues in
            // the callback passed to Load. CreateDatabaseConnection later hands this same instance
            // to the connection factory.
            versionService.Load(InternalPreDatabaseInstallers);
        }

        private void InternalPreDatabaseInstallers()
        {
            InstallApi();

            Container.Bind<ITimeService>().To<RemoteTimeService>().AsSingle();
            Container.Bind<GameProperties>().FromInstance(new GameProperties(selectedConfiguration.GameId, selectedConfiguration.SendData)).AsSingle();
            // FromGameObject makes Zenject create a new GameObject holding the component, and
            // NonLazy builds it when the container starts rather than on first injection.
            Container.Bind<IRequestParameters>().To<RequestParameters>().FromGameObject().AsSingle().NonLazy();
            Container.Bind<CoroutineCreator>().FromGameObject().AsSingle().NonLazy();
            Container.BindAllInterfacesAndSelf<TimerFactory>().To<TimerFactory>().AsSingle();
            // SendPerformance picks a reporting implementation or a null one behind the same
            // IRemoteLogging contract, so consumers resolve it the same way either way.
            if (selectedConfiguration.SendPerformance) {
                Container.Bind<IRemoteLogging>().To<UnityGamePerformance>().FromGameObject().AsSingle().NonLazy();
            } else {
                Container.Bind<IRemoteLogging>().To<NullGamePerformance>().FromGameObject().AsSingle().NonLazy();
            }

            Container.Bind<IMessageFormatter>()
                .To<MessageFormatter>()
                .FromInstance(new MessageFormatter(true, "en"))
                .AsSingle();

            Container.BindAllInterfacesAndSelf<SceneLoader>().To<SceneLoader>().AsSingle();
            Container.Bind<SceneControl>().AsSingle();

            // The subclass hook runs after all framework pre-database bindings exist and before
            // the connection is requested.
            PreDatabaseConnection();
            CreateDatabaseConnection();
        }

        private void InstallApi()
        {
            // Both media type arguments are the JSON:API media type.
            Container.Bind<ApiConfig>().FromInstance(new ApiConfig(
                selectedConfiguration.ApiUrl,
                selectedConfiguration.ApiKey,
                "application/vnd.api+json",
                "application/vnd.api+json",
                new SymanticVersion(selectedConfiguration.ApiVersion)
                )).AsSingle();

            Container.Bind<IApiService>().To<UnityHttpApiService>().AsSingle().WithArguments(100);

            Container.Bind<Organisations>().AsSingle();
            Container.Bind<Groups>().AsSingle();
            Container.Bind<Users>().AsSingle();
            Container.Bind<Games>().AsSingle();
            Container.Bind<Token>().AsSingle();
            Container.Bind<API.Endpoint.Time>().AsSingle();
            Container.Bind<ApplicationSessions>().AsSingle();
            Container.Bind<PlayerSessions>().AsSingle();
            Container.Bind<MissionSessions>().AsSingle();
            Container.Bind<ObjectiveSessions>().AsSingle();
        }

        private void CreateDatabaseConnection()
        {
            // The factory is a component on a container-created GameObject; Create continues
            // installation through OnConnectionCreatedCallback.
            GameObject go = Container.CreateEmptyGameObject("AndroidConnectionFactory");
            AndroidConnectionFactory factory = go.AddComponent<AndroidConnectionFactory>();
            factory.Create(versionService, OnConnectionCreatedCallback);
        }

        /// <summary>
        /// Order matters here. IConnection is bound before ConnectionManager is instantiated
        /// through the container, the post-database installers then bind the services and open the
        /// connection, and OnInstallComplete runs only after the autofill extension is bound.
        /// </summary>
        private void OnConnectionCreatedCallback(IConnection connection)
        {
            Container.Bind<IConnection>().FromInstance(connection).AsSingle();

            Container.InstantiateComponent<ConnectionManager>(Container.CreateEmptyGameObject("ConnectionManager"));

            InternalPostDatabaseInstallers(connection);

            Container.InstantiateComponent<MobileLifeTimeManager>(Container.CreateEmptyGameObject("MobileLifeTimeManager"));

            InstallAutofillExtension();

            OnInstallComplete();
        }

        private void InstallAutofillExtension()
        {
            // The GameObject gets the same name that OnePasswordExtensionCallback.Update keeps
            // enforcing, and the bound instance is what OnepasswordController receives.
            GameObject go= Container.CreateEmptyGameObject("OnePasswordExtension");
            OnePasswordExtensionCallback component = Container.InstantiateComponent<OnePasswordExtensionCallback>(go);
            Container.Bind<OnePasswordExtensionCallback>().FromInstance(component).AsSingle();
        }

        private void InternalPostDatabaseInstallers(IConnection connection)
        {
            // The contexts and services are bound while the connection is still unopened; Open
            // runs only after the synchronisers and console exist.
            Container.Bind<UserContext>().FromInstance(new UserContext(connection)).AsSingle();
            Container.Bind<GamePreferencesContext>().FromInstance(new GamePreferencesContext(connection)).AsSingle();
            Container.Bind<LocalisationContext>().FromInstance(new LocalisationContext(connection)).AsSingle();
            Container.Bind<ConfigurationContext>().FromInstance(new ConfigurationContext(connection)).AsSingle();
            Container.Bind<MissionContext>().FromInstance(new MissionContext(connection)).AsSingle();
            Container.Bind<SessionContext>().FromInstance(new SessionContext(connection)).AsSingle();

            Container.Bind<IAuthenticationService>().To<AuthenticationService>().AsSingle();
            Container.Bind<IUserService>().To<UserService>().AsSingle();
            Container.Bind<IPlayerService>().To<PlayerService>().AsSingle();
            Container.Bind<IGroupService>().To<GroupService>().AsSingle();
            Container.Bind<IOrganisationService>().To<OrganisationService>().AsSingle();
            Container.Bind<IUserGroupSubscriptionService>().To<UserGroupSubscriptionService>().AsSingle();

            Container.Bind<IGamePreferenceService>().To<GamePreferenceService>().AsSingle();
            Container.Bind<ILocalisationService>().To<LocalisationService>().AsSingle();
            Container.Bind<IConfigurationService>().To<ConfigurationService>().AsSingle();

            Container.Bind<IMissionService>().To<MissionService>().AsSingle();
            Container.Bind<IObjectiveService>().To<ObjectiveService>().AsSingle();

            Container.Bind<IApplicationSessionService>().To<ApplicationSessionService>().AsSingle();
            Container.Bind<IPlayerSessionService>().To<PlayerSessionService>().AsSingle();
            Container.Bind<IMissionSessionService>().To<MissionSessionService>().AsSingle();
            Container.Bind<IObjectiveSessionService>().To<ObjectiveSessionService>().AsSingle();

            Container.Bind<ISaveDataService>().To<SaveDataService>().AsSingle();
            Container.Bind<IScoreService>().To<ScoreService>().AsSingle();

            Container.Bind<IWidgetDataHandler>().To<WidgetDataHandler>().AsSingle();

            // The container instantiates and injects each synchroniser component immediately,
            // before connection.Open.
            Container.InstantiateComponent<ApplicationSessionSynchronisation>(Container.CreateEmptyGameObject("ApplicationSessionSynchronisation"));
            Container.InstantiateComponent<PlayerSessionSynchronisation>(Container.CreateEmptyGameObject("PlayerSessionSynchronisation"));
            Container.InstantiateComponent<MissionSessionSynchronisation>(Container.CreateEmptyGameObject("MissionSessionSynchronisation"));
            Container.InstantiateComponent<ObjectiveSessionSynchronisation>(Container.CreateEmptyGameObject("ObjectiveSessionSynchronisation"));

            InstallConsole();

            connection.Open();

            // Subclasses receive the connection after Open has been called on it.
            PostDatabaseConnection(connection);
        }

        private void InstallConsole()
        {
            Container.Bind<CommandService>().AsSingle();
            // The command classes are NonLazy, so they are built when the container starts rather
            // than on first request.
            Container.Bind<Global>().AsSingle().NonLazy();
            Container.Bind<Console.Commands.User>().AsSingle().NonLazy();
            Container.Bind<Session>().AsSingle().NonLazy();
            Container.Bind<Console.Commands.Mission>().AsSingle().NonLazy();

            // The prefab is instantiated through the container so its components get injected, and
            // its ConsoleController is then bound for other injectees.
            GameObject console = Container.InstantiatePrefab(ConsolePrefab);
            Container.Bind<ConsoleController>().FromInstance(console.GetComponent<ConsoleController>());

            Container.InstantiateComponent<ConsoleDefaultInitializer>(Container.CreateEmptyGameObject("ConsoleDefaultInitializer"));
        }
    }
}
