/*
 * Looks up missions in the MissionContext's Missions set by Guid, number or name, and takes one
 * mission at a time through a load, start and end cycle. Lookups throw MissionNotFoundException on
 * a miss, while the MissionExists overloads answer the same queries with a bool. LoadMission fills
 * the single loaded slot, and StartMission opens a session for it through the mission session
 * service. EndMission records the result, ends that session, moves the mission to PreviousMission
 * and empties the slot. UnloadMission is the other way to empty the slot, and it works only before
 * the mission is started.
 */
using System;
using Zenject;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Torrotec.Framework
{
	public class MissionService : IMissionService
	{
        private MissionContext missionContext;
        private IMissionSessionService missionSessionService;

		/// <summary>
		/// Non-null means a mission is loaded; LoadMission refuses to overwrite it.
		/// </summary>
		private Mission loadedMission;
        /// <summary>
        /// True from StartMission until EndMission; while it is set, UnloadMission refuses and
        /// StartMission throws.
        /// </summary>
        private bool isMissionStarted;

        /// <summary>
        /// Only EndMission changes it, so it keeps its value after a new mission is loaded.
        /// </summary>
        private Mission previousMission;

        [Inject]
        public MissionService(MissionContext missionContext, IMissionSessionService missionSessionService)
        {
            this.missionContext = missionContext;
            this.missionSessionService = missionSessionService;
        }

        public Mission LoadedMission
        {
			get { return loadedMission; }
        }

        public Mission PreviousMission
        {
            get { return previousMission; }
        }

        public bool IsMissionStarted
        {
            get { return isMissionStarted; }
        }

        public IEnumerable<Mission> All()
        {
            // The clause has no filter, so every mission comes back ordered by Number.
            return missionContext.Missions.SelectWhere("ORDER BY Number");
        }

        public IEnumerable<Mission> AllEnabled()
        {
            // The ? placeholder takes the next argument, true, so only enabled missions are
            // returned.
            return missionContext.Missions.SelectWhere("WHERE Enabled == ? ORDER BY Number", true);
        }

        public Mission GetMission(Guid id)
        {
            var mission = missionContext.Missions.Find(id);
            if (mission == null)
            {
                throw new MissionNotFoundException("Mission with id '" + id + "' not found");
            }
            return mission;
        }

        public Mission GetMission(int number)
        {
            // If several missions share a number, whichever row the query returns first is used.
            var mission = missionContext.Missions.SelectWhere("WHERE Number == ?", number).FirstOrDefault();
            if (mission == null)
            {
                throw new MissionNotFoundException("Mission " + number + " not found");
            }
            return mission;
        }

        public Mission GetMission(string name)
        {
            var mission = missionContext.Missions.SelectWhere("WHERE Name == ?", name).FirstOrDefault();
            if (mission == null)
            {
                throw new MissionNotFoundException("Mission '" + name + "' not found");
            }
            return mission;
        }

        public bool MissionExists(Guid id)
        {
            return !(missionContext.Missions.Find(id) == null);
        }

        public bool MissionExists(int number)
        {
            return !(missionContext.Missions.SelectWhere("WHERE Number == ?", number).FirstOrDefault() == null);
        }

        public bool MissionExists(string name)
        {
            return !(missionContext.Missions.SelectWhere("WHERE Name == ?", name).FirstOrDefault() == null);
        }

        public void LoadMission(Guid id)
        {
            // Checked first, so a second load fails even when the requested mission does not
            // exist.
            if(loadedMission != null)
            {
                throw new LoadMissionException("Another mission is already loaded.");
            }
            if(!MissionExists(id))
            {
                throw new MissionNotFoundException("Mission with id '" + id + "' does not exist.");
            }
            // MissionExists and GetMission each query the store, so a load costs two lookups.
            loadedMission = GetMission(id);
        }

        public void LoadMission(int number)
        {
            if (loadedMission != null)
            {
                throw new LoadMissionException("Another mission is already loaded.");
            }
            if (!MissionExists(number))
            {
                throw new MissionNotFoundException("Mission " + number + " does not exist.");
            }
            loadedMission = GetMission(number);
        }

        public void LoadMission(string name)
        {
            if (loadedMission != null)
            {
                throw new LoadMissionException("Another mission is already loaded.");
            }
            if (!MissionExists(name))
            {
                throw new MissionNotFoundException("Mission '" + name + "' does not exist.");
            }
            loadedMission = GetMission(name);
        }

        public void UnloadMission()
        {
            if(loadedMission == null)
            {
                throw new LoadMissionException("No mission is loaded.");
            }
            if(isMissionStarted)
            {
                throw new LoadMissionException("A started mission cannot be unloaded. End it first.");
            }
            loadedMission = null;
        }

        public void StartMission()
        {
            if(IsMissionStarted)
            {
                throw new StartMissionException("Another mission with name '" + loadedMission.Name + "' is already started.");
            }
            // The session starts before the flag is set, so if StartSession throws, the service
            // stays not started.
            missionSessionService.StartSession(loadedMission);
            isMissionStarted = true;
        }

        public void EndMission(MissionResult missionResult)
        {
            if(!IsMissionStarted)
            {
                throw new EndMissionException("No mission is started.");
            }
            // The result is written only when an active session exists, but EndSession is called
            // either way.
            if(missionSessionService.ActiveSession != null)
            {
                missionSessionService.ActiveSession.SetResult(missionResult);
            }
            missionSessionService.EndSession(SessionEndType.Standard);
            // Moving the mission to PreviousMission and clearing the slot lets the next
            // LoadMission run without UnloadMission.
            previousMission = loadedMission;
            loadedMission = null;
            isMissionStarted = false;
        }
	}
}
