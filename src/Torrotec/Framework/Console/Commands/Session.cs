/*
 * Offers console commands to read and set the current objective score, print the custom data of
 * the active sessions, and delete all stored sessions. An active session is one whose
 * SessionEndType is still None. The commands work directly on the injected SessionContext tables
 * and ISaveDataService.
 */
namespace Torrotec.Framework.Console.Commands
{
    using System.Collections.Generic;
    using System.Linq;
    using System;

    using Zenject;

    public class Session : ICommandClass
    {
        [Inject]
        private SessionContext sessionContext;

        [Inject]
        private ISaveDataService saveDataService;

        /// <summary>
        /// Both Score overloads register under the full name Session.Score. FindCommand returns
        /// both, and the argument count decides which one Execute accepts.
        /// </summary>
        [Command ("Get the current score")]
        public string Score ()
        {
            int score = 0;
            
            // Any failure reading the score is turned into a message rather than reaching the
            // console as an exception.
            try {
                score = saveDataService.CurrentObjectiveScore;
            } catch {
                return "Cannot get the current score.";
            }

            return "Current score is " + score + ".";
        }

        [Command ("Set the current score")]
        public string Score (int score)
        {
            try {
                saveDataService.CurrentObjectiveScore = score;
            } catch {
                return "Cannot set the current score.";
            }

            return "Score set to " + score + ".";
        }

        [Command ("Gets the Custom data in json format.")]
        public string GetCustomData ()
        {
            // Each $ placeholder is replaced once below, either with that level's custom data as
            // JSON or with "No session".
            string format = "Application: $A\n\nPlayer: $P\n\nMission: $M\n\nObjective: $O";

            // The enum is cast to int for the query. Only the first active row is shown if more
            // than one has no end type.
            ApplicationSession activeSession = sessionContext.ApplicationSessions.SelectWhere ("WHERE SessionEndType == ?", (int)SessionEndType.None).FirstOrDefault ();

            if (activeSession != null) {
                format = format.Replace ("$A", activeSession.CustomData.JsonSerialize ());
            } else {
                format = format.Replace ("$A", "No session");
            }

            PlayerSession playerSession = sessionContext.PlayerSessions.SelectWhere ("WHERE SessionEndType == ?", (int)SessionEndType.None).FirstOrDefault ();

            if (playerSession != null) {
                format = format.Replace ("$P", playerSession.CustomData.JsonSerialize ());
            } else {
                format = format.Replace ("$P", "No session");
            }

            MissionSession missionSession = sessionContext.MissionSessions.SelectWhere ("WHERE SessionEndType == ?", (int)SessionEndType.None).FirstOrDefault ();

            if (missionSession != null) {
                format = format.Replace ("$M", missionSession.CustomData.JsonSerialize ());
            } else {
                format = format.Replace ("$M", "No session");
            }

            ObjectiveSession objectiveSession = sessionContext.ObjectiveSessions.SelectWhere ("WHERE SessionEndType == ?", (int)SessionEndType.None).FirstOrDefault ();

            if (objectiveSession != null) {
                format = format.Replace ("$O", objectiveSession.CustomData.JsonSerialize ());
            } else {
                format = format.Replace ("$O", "No session");
            }

            return format;
        }

        /// <summary>
        /// Deletes every row at every session level, whether active or ended.
        /// </summary>
        [Command ("Clear all session data, including scores and completed mission")]
        public string Clear ()
        {
            // All four queries run before any Remove, and an empty condition selects every row.
            // The name @as needs the @ because as is a keyword.
            var os = sessionContext.ObjectiveSessions.SelectWhere (string.Empty);
            var ms = sessionContext.MissionSessions.SelectWhere (string.Empty);
            var ps = sessionContext.PlayerSessions.SelectWhere (string.Empty);
            var @as = sessionContext.ApplicationSessions.SelectWhere (string.Empty);

            foreach (var o in os) {
                sessionContext.ObjectiveSessions.Remove (o);
            }

            foreach (var m in ms) {
                sessionContext.MissionSessions.Remove (m);
            }

            foreach (var p in ps) {
                sessionContext.PlayerSessions.Remove (p);
            }

            foreach (var a in @as) {
                sessionContext.ApplicationSessions.Remove (a);
            }

            // One SaveChanges writes all the removals together after every table has been
            // processed.
            sessionContext.SaveChanges ();

            return "Sessions cleared";
        }
    }
}
