/*
 * Holds the login form state and runs the login flow. The email, password and password-visibility
 * setters raise change events. Login raises a start event, authenticates against the server, keeps
 * only the user's groups in organisations subscribed to this game, logs the player in and caches
 * the credentials. With no connectivity it falls back to local authentication. Every outcome is
 * reported through OnLoginStart, OnLoginSuccess or OnLoginFail with a LoginError for the login
 * views, and OnLoginReset returns them to their initial state. Cached credentials are stored as
 * JSON in game preferences under one key and replayed through
 * TryAuthenticateFromCachedCredentials.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Zenject;
using Torrotec.Framework.API;
using RSG;

namespace Torrotec.Framework.Models.Login
{
    public class LoginModel : MonoBehaviour
    {
        private const string authenticationFailedErrorCode = "failedAuthentication";
        
        private string email;
        private string password;
        private bool passwordVisible;
        
        [Inject]
        private IAuthenticationService authenticationService;
        
        [Inject]
        private IPlayerService playerService;

        [Inject]
        private IGroupService groupService;

        [Inject]
        private IOrganisationService organisationService;

        [Inject]
        private IUserGroupSubscriptionService userGroupSubscriptionService; 

        [Inject]
        private GameProperties gameProperties;

        [Inject]
        private IGamePreferenceService gamePreferenceService;

        /// <summary>
        /// Each event is raised only after a null check, so raising one with no subscribers does
        /// nothing.
        /// </summary>
        public event System.Action OnLoginReset;
        public event System.Action OnLoginStart;
        public event System.Action<LoginError> OnLoginFail;
        public event System.Action OnLoginSuccess;

        public event System.Action<string> OnEmailChanged;
        public event System.Action<string> OnPasswordChanged;
        public event System.Action<bool> OnPasswordVisibleChanged;

        /// <summary>
        /// The setter raises OnEmailChanged on every assignment, even when the value is the same.
        /// </summary>
        public string Email
        {
            get
            {
                return email;
            }
            set
            {
                email = value;

                if(OnEmailChanged != null)
                    OnEmailChanged(email);
            }
        }

        public string Password
        {
            get
            {
                return password;
            }
            set
            {
                password = value;

                if(OnPasswordChanged != null)
                    OnPasswordChanged(password);
            }
        }

        public bool PasswordVisible
        {
            get
            {
                return passwordVisible;
            }
            set
            {
                passwordVisible = value;

                if(OnPasswordVisibleChanged != null)
                    OnPasswordVisibleChanged(passwordVisible);
            }
        }

        /// <summary>
        /// Null whenever the player service has no active player, which SuccesView checks every
        /// frame to detect that the player is gone.
        /// </summary>
        public User LoggedInUser
        {
            get
            {
                return playerService.ActivePlayer;
            }
        }

        /// <summary>
        /// Assigns the backing fields directly, so OnEmailChanged and OnPasswordChanged are not
        /// raised. The input views instead copy Email and Password into their fields when
        /// OnLoginStart fires.
        /// </summary>
        public void Login(string email, string password)
        {
            this.email = email;
            this.password = password;

            Login();
        }

        /// <summary>
        /// Only raises OnLoginReset and leaves the email, the password and the active player as
        /// they are.
        /// </summary>
        public void Reset()
        {
            if(OnLoginReset != null)
                OnLoginReset();
        }

        public void Login()
        {
            // If a player is already logged in, the call returns without raising any event, so the
            // views stay as they are.
            if(playerService.IsPlayerActive)
                return;

            if(OnLoginStart != null)
                OnLoginStart();

            // Server authentication resolves with a User, and FetchAndProcessGroups passes that
            // user on only if they have at least one group in an organisation subscribed to this
            // game. A rejection from either step skips the success callback and lands in Catch.
            authenticationService.ServerAuthentication(Email, Password).
                Then<User>((user) => FetchAndProcessGroups(user)).Then((user) => {

                // Credentials are cached only after a successful remote login, using the same
                // values that were sent to the server.
                playerService.Login(user, AuthenticationType.Remote);
                CacheCredentials(email, password);

                if(OnLoginSuccess != null)
                    OnLoginSuccess();

            }).Catch((e) => {

                // Without connectivity the same email and password are checked locally. For
                // example, a player who has logged in online before can sign in offline with
                // AuthenticationType.Cached, and their cached credentials are not rewritten.
                if(e is NoConnectivityException)
                {
                    var user = authenticationService.LocalAuthentication(Email, Password);
                    if(user != null)
                    {
                        playerService.Login(user, AuthenticationType.Cached);

                        if(OnLoginSuccess != null)
                            OnLoginSuccess();
                    }
                    else
                    {
                        if(OnLoginFail != null)
                            OnLoginFail(LoginError.NoInternetConnection);
                    }
                }
                else if(e is TimeOutException)
                {
                    if(OnLoginFail != null)
                        OnLoginFail(LoginError.ServerTimeout);
                }
                else if (e is HttpClientErrorException)
                {
                    HttpClientErrorException ex = e as HttpClientErrorException;

                    switch (ex.ErrorCode)
                    {
                        case HttpClientErrorCode.Unauthorized:
                            if(OnLoginFail != null)
                                OnLoginFail(LoginError.InvalidCredentials);
                            break;
                        default:
                            if(OnLoginFail != null)
                                OnLoginFail(LoginError.UnknownError);
                            break;
                    }
                }
                else if (e is HttpServerErrorException)
                {
                    HttpServerErrorException ex = e as HttpServerErrorException;

                    switch (ex.ErrorCode)
                    {
                        default: 
                            if(OnLoginFail != null)
                                OnLoginFail(LoginError.UnknownServerError);
                            break;
                    }
                }
                else if(e is RequestErrorException &&
                        (e as RequestErrorException).Errors.Count > 0)
                {
                    // Reached only when Errors is non-empty; an empty list falls through to the
                    // final branch, which reports UnknownError and logs the exception.
                    if(OnLoginFail != null)
                        OnLoginFail(LoginError.UnknownServerError);
                }
                else if(e is UserRightsException)
                {
                    // FetchAndProcessGroups raises this when no group qualifies.
                    if(OnLoginFail != null)
                        OnLoginFail(LoginError.InvalidUserRights);
                }
                else if(e is ApiFormatException)
                {
                    if(OnLoginFail != null)
                        OnLoginFail(LoginError.ResponseParseError);
                }
                else
                {
                    if(OnLoginFail != null)
                        OnLoginFail(LoginError.UnknownError);

                    // Only unrecognised exceptions are logged; the typed cases above report
                    // without logging.
                    UnityEngine.Debug.LogException(e);
                }
            }).Done(user => {
          });
        }

        /// <summary>
        /// Returns a promise that resolves with the same user once group data is stored. It chains
        /// two server calls: first the user's group subscriptions, then the organisations
        /// subscribed to the game id from GameProperties. The first result is kept in
        /// fetchedUserGroups because the second Then receives only the organisations.
        /// </summary>
        private IPromise<User> FetchAndProcessGroups(User user) 
        {
            Promise<User> promise = new Promise<User>();
            IEnumerable<GroupDTO> fetchedUserGroups = null;
            groupService.Server.GetUserSubscriptions(user.Token, user.Id)
            .Then((IEnumerable<GroupDTO> userGroups) => 
                    {
                        fetchedUserGroups = userGroups;
                        return organisationService.Server.GetGameSubscriptions(user.Token, gameProperties.GameId);
                    })
            .Then((IEnumerable<OrganisationDTO> gameOrganisations) =>
                    {
                        // Keeps the organisations of groups whose organisation id is among the
                        // game's organisations. For example, groups A and C in organisation 1 and
                        // group B in organisation 2, with only organisation 1 subscribed, give
                        // organisation 1 once after Distinct, with repeats judged by
                        // OrganisationDTO equality.
                        var organisationDTOs = fetchedUserGroups.Where(
                                g => gameOrganisations.FirstOrDefault(go => go.Id == g.Organisation.Id) != null
                                ).Select(u => u.Organisation).Distinct().ToList();

                        // Applies the same filter without projecting, so the example above yields
                        // groups A and C.
                        var groupDTOs = fetchedUserGroups.Where(
                                userGroup => gameOrganisations.FirstOrDefault(go => go.Id == userGroup.Organisation.Id) != null
                                ).ToList();

                        /* Deserialize OrganisationDTO */
                        foreach (var organisationDTO in organisationDTOs)
                        {
                            organisationService.Update(organisationDTO);
                        }

                        /* Deserialize GroupDTO */
                        foreach (var groupDTO in groupDTOs)
                        {
                            groupService.Update(groupDTO);
                        }

                        /* Update Group Subscriptions */
                        userGroupSubscriptionService.UnsubscribeAll(user.Id);
                        // All previous subscriptions are removed first, so afterwards the user's
                        // subscriptions match exactly the filtered groups, with each id parsed as
                        // a Guid.
                        userGroupSubscriptionService.SubscribeToGroups(user.Id, groupDTOs.Select(g => new Guid(g.Id)));

                        // Organisations, groups and subscriptions are already updated before this
                        // check. A user with no qualifying groups therefore ends with no
                        // subscriptions, and the login fails with InvalidUserRights.
                        if (groupDTOs.Count == 0)
                        {
                            promise.Reject(new UserRightsException("User has no group subscriptions."));
                        }
                        else
                        {
                            promise.Resolve(user);
                        }
                    })
                    .Catch((e) => 
                    {
                        // Failures from either server call or from the processing above are logged
                        // and passed on unchanged, so the Catch in Login sees the original
                        // exception type.
                        UnityEngine.Debug.LogException(e);
                        promise.Reject(e);
                    })
                    .Done();

                return promise;
            }


        /* Cached credentials methods */
        public void TryAuthenticateFromCachedCredentials()
        {
            var gamePreferences = gamePreferenceService.GetGamePreferences();

            // Does nothing when no credentials are cached. Otherwise the stored email and password
            // go through the normal Login flow, including its early return when a player is
            // already active.
            if (gamePreferences.StringExists("cachedCredentials"))
            {
                var cachedCredentials = JsonSerializeExtensions.JsonDeserialize<CachedCredentials>(gamePreferences.GetString("cachedCredentials"));
                
                Login(cachedCredentials.EmailAddress, cachedCredentials.Password);
            }
        }

        private void CacheCredentials(string email, string password)
        {
            var gamePreferences = gamePreferenceService.GetGamePreferences();
            
            // Serialised with the second argument false, then stored under the cache key and
            // written out by UpdateGamePreferences.
            var serializedCache = JsonSerializeExtensions.JsonSerialize<CachedCredentials>(new CachedCredentials(email, password), false);
            gamePreferences.SetString("cachedCredentials", serializedCache);
            gamePreferenceService.UpdateGamePreferences();
        }

        private void ClearCachedCredentials()
        {
            var gamePreferences = gamePreferenceService.GetGamePreferences();

            gamePreferences.RemoveString("cachedCredentials");
            gamePreferenceService.UpdateGamePreferences();
        }
    }

    /// <summary>
    /// Login maps this exception to LoginError.InvalidUserRights; FetchAndProcessGroups raises it
    /// when authentication succeeds but no group qualifies.
    /// </summary>
    [Serializable]
    public class UserRightsException : Exception
    {
        public UserRightsException() { }
        public UserRightsException(string message) : base(message) { }
        public UserRightsException(string message, Exception inner) : base(message, inner) { }
        protected UserRightsException(
          System.Runtime.Serialization.SerializationInfo info,
          System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }
}
