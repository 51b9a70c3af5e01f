/*
 * Finds objectives either across the whole MissionContext by Guid or inside one given mission's
 * Objectives by number or name, and tracks at most one running objective. Each StartObjective
 * overload refuses while an objective runs, looks the objective up, opens a session for it through
 * the objective session service, and only then records it as current. EndObjective writes the
 * result into the active objective session when there is one, ends that session and clears the
 * current objective. A null mission argument raises MissionNotFoundException, and a missing
 * objective raises ObjectiveNotFoundException.
 */
using System;
using Zenject;
using UnityEngine;
using System.Linq;

namespace Torrotec.Framework
{
	public class ObjectiveService : IObjectiveService
	{
        private MissionContext missionContext;
        private IObjectiveSessionService objectiveSessionService;
        /// <summary>
        /// The only state: set after a session starts and cleared by EndObjective.
        /// </summary>
        private Objective currentObjective;

        [Inject]
        public ObjectiveService(MissionContext missionContext, IObjectiveSessionService objectiveSessionService)
        {
            this.missionContext = missionContext;
            this.objectiveSessionService = objectiveSessionService;
        }

        public Objective CurrentObjective
        {
            get { return currentObjective; }
        }

        public bool IsObjectiveStarted
        {
            // There is no separate flag; an objective counts as started exactly while
            // currentObjective is set.
            get { return !(currentObjective == null); }
        }

        public Objective GetObjective(Guid id)
        {
            // Searches every objective in the context, not only those of one mission.
            var objective = missionContext.Objectives.Find(id);
            if (objective == null)
            {
                throw new ObjectiveNotFoundException("Objective with id '" + id + "' not found");
            }
            return objective;
        }

        public Objective GetObjective(Mission mission, int number)
        {
            if (mission == null)
            {
                throw new MissionNotFoundException("Mission cannot be null.");
            }
            // Searches the mission's Objectives in memory; with duplicate numbers, the first in
            // that collection wins.
            var objective = mission.Objectives.FirstOrDefault(o => o.Number == number);
            if (objective == null)
            {
                throw new ObjectiveNotFoundException("Objective with number " + number + " not found");
            }
            return objective;
        }

        public Objective GetObjective(Mission mission, string name)
        {
            if (mission == null)
            {
                throw new MissionNotFoundException("Mission cannot be null.");
            }
            // String == is an exact, case-sensitive match.
            var objective = mission.Objectives.FirstOrDefault(o => o.Name == name);
            if (objective == null)
            {
                throw new ObjectiveNotFoundException("Objective with name '" + name + "' not found");
            }
            return objective;
        }

        public bool ObjectiveExists(Guid id)
        {
            return !(missionContext.Objectives.Find(id) == null);
        }

        public bool ObjectiveExists(Mission mission, int number)
        {
            // Unlike ObjectiveExists(Guid), a null mission throws here instead of returning false.
            if (mission == null)
            {
                throw new MissionNotFoundException("Mission cannot be null.");
            }
            return !(mission.Objectives.FirstOrDefault(o => o.Number == number) == null);
        }

        public bool ObjectiveExists(Mission mission, string name)
        {
            if (mission == null)
            {
                throw new MissionNotFoundException("Mission cannot be null.");
            }
            return !(mission.Objectives.FirstOrDefault(o => o.Name == name) == null);
        }

        public void StartObjective(Guid id)
        {
            if(IsObjectiveStarted)
            {
                throw new StartObjectiveException("Another Objective with name '" + currentObjective.Name + "' is already started.");
            }
            // The lookup happens before StartSession. If either throws, no session starts and
            // currentObjective stays null.
            var objective = GetObjective(id);
            objectiveSessionService.StartSession(objective);
            currentObjective = objective;
        }

        public void StartObjective(Mission mission, int number)
        {
            // The null check comes before the started check, so a null mission reports
            // MissionNotFoundException even while another objective runs.
            if (mission == null)
            {
                throw new MissionNotFoundException("Mission cannot be null.");
            }
            if (IsObjectiveStarted)
            {
                throw new StartObjectiveException("Another Objective with name '" + currentObjective.Name + "' is already started.");
            }
            // Lookup, session start and state change follow the same order as in the Guid
            // overload.
            var objective = GetObjective(mission, number);
            objectiveSessionService.StartSession(objective);
            currentObjective = objective;
        }

        public void StartObjective(Mission mission, string name)
        {
            if (mission == null)
            {
                throw new MissionNotFoundException("Mission cannot be null.");
            }
            if (IsObjectiveStarted)
            {
                throw new StartObjectiveException("Another Objective with name '" + currentObjective.Name + "' is already started.");
            }
            var objective = GetObjective(mission, name);
            objectiveSessionService.StartSession(objective);
            currentObjective = objective;
        }


        public void EndObjective(MissionResult missionResult)
        {
            if(!IsObjectiveStarted)
            {
                throw new EndObjectiveException("No objective is started.");
            }
            // The objective's result uses the MissionResult type; it is written only when a
            // session is active, and EndSession runs either way.
            if (objectiveSessionService.ActiveSession != null)
            {
                objectiveSessionService.ActiveSession.SetResult(missionResult);
            }
            objectiveSessionService.EndSession(SessionEndType.Standard);
            // Clearing this makes IsObjectiveStarted false, which lets the next StartObjective
            // proceed.
            currentObjective = null;
        }
	}
}
