/*
 * Gives callers named int, bool, float and string variables, stored in one of four session
 * services chosen by a SessionType argument, plus the score of the running objective session. Each
 * public Define, Get and Set method fixes the type and forwards to a private generic helper. Every
 * helper first asks IsSessionActiveForType whether the chosen service has an active session and
 * throws if not. It then switches on the session type to call the same-named generic method on
 * that service. A caller must therefore start the matching session before any call for that type.
 */
using System;
using UnityEngine;

namespace Torrotec.Framework
{
    public class SaveDataService : ISaveDataService
    {
        /// <summary>
        /// One service per SessionType value; every helper's switch maps each of the four values to
        /// exactly one of these.
        /// </summary>
        private IApplicationSessionService applicationSessionService;
        private IPlayerSessionService playerSessionService;
        private IMissionSessionService missionSessionService;
        private IObjectiveSessionService objectiveSessionService;

        public SaveDataService(
            IApplicationSessionService applicationSessionService,
            IPlayerSessionService playerSessionService,
            IMissionSessionService missionSessionService,
            IObjectiveSessionService objectiveSessionService
            )
        {
            this.applicationSessionService = applicationSessionService;
            this.playerSessionService = playerSessionService;
            this.missionSessionService = missionSessionService;
            this.objectiveSessionService = objectiveSessionService;
        }

        /// <summary>
        /// Reads and writes Score on the active objective session directly; with no objective
        /// session, both directions throw a plain Exception.
        /// </summary>
        public int CurrentObjectiveScore
        {
            get
            {
                if(objectiveSessionService.ActiveSession == null)
                {
                    throw new Exception("Cannot get objective score: no objective started.");
                }
                return objectiveSessionService.ActiveSession.Score;
            }
            set
            {
                if (objectiveSessionService.ActiveSession == null)
                {
                    throw new Exception("Cannot set objective score: no objective started.");
                }
                objectiveSessionService.ActiveSession.Score = value;
            }
        }

        /// <summary>
        /// These wrappers limit T to int, bool, float and string for callers outside this class.
        /// </summary>
        public void DefineInt(string name, SessionType sessionType)
        {
            DefineVariable<int>(name, sessionType);
        }

        public void DefineBool(string name, SessionType sessionType)
        {
            DefineVariable<bool>(name, sessionType);
        }

        public void DefineFloat(string name, SessionType sessionType)
        {
            DefineVariable<float>(name, sessionType);
        }

        public void DefineString(string name, SessionType sessionType)
        {
            DefineVariable<string>(name, sessionType);
        }

        public int GetInt(string name, SessionType sessionType)
        {
            return GetVariable<int>(name, sessionType);
        }

        public bool GetBool(string name, SessionType sessionType)
        {
            return GetVariable<bool>(name, sessionType);
        }

        public float GetFloat(string name, SessionType sessionType)
        {
            return GetVariable<float>(name, sessionType);
        }

        public string GetString(string name, SessionType sessionType)
        {
            return GetVariable<string>(name, sessionType);
        }

        public void SetInt(string name, int value, SessionType sessionType)
        {
            SetVariable<int>(name, value, sessionType);
        }

        public void SetBool(string name, bool value, SessionType sessionType)
        {
            SetVariable<bool>(name, value, sessionType);
        }

        public void SetFloat(string name, float value, SessionType sessionType)
        {
            SetVariable<float>(name, value, sessionType);
        }

        public void SetString(string name, string value, SessionType sessionType)
        {
            SetVariable<string>(name, value, sessionType);
        }

        /// <summary>
        /// Uses the same gate and dispatch as the other helpers and returns whatever the chosen
        /// service reports.
        /// </summary>
        private bool VariableExists<T>(string name, SessionType sessionType) 
        {
            if(!IsSessionActiveForType(sessionType))
            {
                throw new Exception("Cannot define variable: session of type " + sessionType + " is not started");
            }
            switch (sessionType)
            {
                case SessionType.ApplicationSession:
                    return applicationSessionService.VariableExists<T>(name);
                case SessionType.PlayerSession:
                    return playerSessionService.VariableExists<T>(name);
                case SessionType.MissionSession:
                    return missionSessionService.VariableExists<T>(name);
                case SessionType.ObjectiveSession:
                    return objectiveSessionService.VariableExists<T>(name);
                // Undefined SessionType values never get here, because IsSessionActiveForType has
                // already thrown ArgumentOutOfRangeException.
                default:
                    return false;
            }
        }

        /// <summary>
        /// Throws before touching any service if that session is not active, so nothing is defined
        /// in an inactive session.
        /// </summary>
        private void DefineVariable<T>(string name, SessionType sessionType) 
        {
            if (!IsSessionActiveForType(sessionType))
            {
                throw new Exception("Cannot define variable: session of type " + sessionType + " is not started");
            }
            // No default branch is needed, because values outside the four cases have already
            // thrown in the activity check.
            switch (sessionType)
            {
                case SessionType.ApplicationSession:
                    applicationSessionService.DefineVariable<T>(name);
                    break;
                case SessionType.PlayerSession:
                    playerSessionService.DefineVariable<T>(name);
                    break;
                case SessionType.MissionSession:
                    missionSessionService.DefineVariable<T>(name);
                    break;
                case SessionType.ObjectiveSession:
                    objectiveSessionService.DefineVariable<T>(name);
                    break;
            }
        }

        /// <summary>
        /// Example: GetInt("lives", SessionType.PlayerSession) checks that
        /// playerSessionService.ActiveSession is non-null, then returns
        /// playerSessionService.GetVariable&lt;int&gt;("lives").
        /// </summary>
        private T GetVariable<T>(string name, SessionType sessionType)
        {
            if (!IsSessionActiveForType(sessionType))
            {
                throw new Exception("Cannot get variable: session of type " + sessionType + " is not started");
            }
            switch (sessionType)
            {
                case SessionType.ApplicationSession:
                    return applicationSessionService.GetVariable<T>(name);
                case SessionType.PlayerSession:
                    return playerSessionService.GetVariable<T>(name);
                case SessionType.MissionSession:
                    return missionSessionService.GetVariable<T>(name);
                case SessionType.ObjectiveSession:
                    return objectiveSessionService.GetVariable<T>(name);
                // Only values outside the four cases reach a default, and the activity check has
                // already thrown for them.
                default:
                    throw new Exception("Cannot get variable: unkown error.");
            }
        }

        /// <summary>
        /// Passes the value unchanged, with T fixed by the public wrapper, so SetInt sends an int
        /// and SetString sends a string, possibly null.
        /// </summary>
        private void SetVariable<T>(string name, T value, SessionType sessionType)
        {
            if (!IsSessionActiveForType(sessionType))
            {
                throw new Exception("Cannot set variable: session of type " + sessionType + " is not started");
            }
            switch (sessionType)
            {
                case SessionType.ApplicationSession:
                    applicationSessionService.SetVariable<T>(name, value);
                    break;
                case SessionType.PlayerSession:
                    playerSessionService.SetVariable<T>(name, value);
                    break;
                case SessionType.MissionSession:
                    missionSessionService.SetVariable<T>(name, value);
                    break;
                case SessionType.ObjectiveSession:
                    objectiveSessionService.SetVariable<T>(name, value);
                    break;
            }
        }

        /// <summary>
        /// The gate every helper calls first: a session type counts as active when its service's
        /// ActiveSession is non-null.
        /// </summary>
        private bool IsSessionActiveForType(SessionType sessionType)
        {
            switch (sessionType)
            {
                case SessionType.ApplicationSession:
                    return !(applicationSessionService.ActiveSession == null);
                case SessionType.PlayerSession:
                    return !(playerSessionService.ActiveSession == null);
                case SessionType.MissionSession:
                    return !(missionSessionService.ActiveSession == null);
                case SessionType.ObjectiveSession:
                    return !(objectiveSessionService.ActiveSession == null);
                default:
                    // Throwing here for unknown values is what keeps the helpers' default branches
                    // from being reached.
                    throw new ArgumentOutOfRangeException("sessionType");
            }
        }
    }
}
