/*
 * Turns stored mission sessions from SessionContext into ScoreItem lists for one mission. The
 * score queries fetch that mission's sessions and sort them by GetScore from highest down. Each
 * session is paired with its player (the user loaded through IUserService), its score and its
 * EndedAt time. Scores keeps every session, HighScores keeps only each player's best, and
 * PlayerScores keeps one given user's sessions; HighScore and PlayerHighScore take the first item
 * of those sorted lists. PlayerTries counts a user's sessions for the mission without the result
 * filter. Every method rejects a null mission or user with ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Torrotec.Framework
{
    /// <summary>
    /// Read-only record of one score; the constructor rejects a null user or mission with
    /// ArgumentException naming the parameter.
    /// </summary>
    public class ScoreItem
    {
        private User user;
        private Mission mission;
        private int score;
        private DateTime dateTimeOfScore;

        public ScoreItem(User user, Mission mission, int score, DateTime dateTimeOfScore)
        {
            if (user == null)
            {
                throw new ArgumentException("User may not be null.", "user");
            }
            if (mission == null)
            {
                throw new ArgumentException("Mission may not be null.", "mission");
            }
            this.user = user;
            this.mission = mission;
            this.score = score;
            this.dateTimeOfScore = dateTimeOfScore;
        }

        public User User
        {
            get { return user; }
        }

        public Mission Mission
        {
            get { return mission; }
        }

        public int Score
        {
            get { return score; }
        }

        public DateTime DateTimeOfScore
        {
            get { return dateTimeOfScore; }
        }

    }

    /// <summary>
    /// Scores come from stored mission sessions with a Success (= Completed) result. Sessions
    /// without a player session are skipped.
    /// </summary>
    public class ScoreService : IScoreService
    {
        private SessionContext sessionContext;
        private IUserService userService;

        public ScoreService(SessionContext sessionContext, IUserService userService, IMissionService missionService)
        {
            this.sessionContext = sessionContext;
            this.userService = userService;
        }

        public IEnumerable<ScoreItem> Scores(Mission mission)
        {
            if(mission == null)
            {
                throw new ArgumentException("Parameter mission must not be null.", "mission");
            }

            // The two ? placeholders take mission.Id and MissionResult.Success in that order.
            IEnumerable<MissionSession> result = sessionContext.MissionSessions.SelectWhere("WHERE MissionId == ? && Result == ?", mission.Id, MissionResult.Success);
            // OrderByDescending is stable, so equal scores keep the order the query returned them
            // in.
            result = result.Where(r => r.PlayerSession != null).OrderByDescending(r => r.GetScore());

            List<ScoreItem> scores = new List<ScoreItem>();

            // Get users
            foreach (var item in result)
            {
                // One lookup per session, so a player with several sessions is fetched several
                // times; a missing user aborts the whole list rather than being skipped.
                User user = userService.GetById(item.PlayerSession.PlayerId);
                if(user == null)
                {
                    throw new UserNotFoundException("User for player session not found.");
                }
                // EndedAt is nullable, and .Value throws InvalidOperationException for a session
                // stored without an end time.
                scores.Add(new ScoreItem(user, mission, item.GetScore(), item.EndedAt.Value));
            }

            // A filled List is returned, so the query and lookups run now, not when the caller
            // enumerates.
            return scores;
        }

        public IEnumerable<ScoreItem> HighScores(Mission mission)
        {
            if (mission == null)
            {
                throw new ArgumentException("Parameter mission must not be null.", "mission");
            }

            IEnumerable<MissionSession> result = sessionContext.MissionSessions.SelectWhere("WHERE MissionId == ? && Result == ?", mission.Id, MissionResult.Success);
            result = result.Where(r => r.PlayerSession != null).OrderByDescending(r => r.GetScore());

            List<ScoreItem> scores = new List<ScoreItem>();

            // Get users
            foreach (var item in result)
            {
                // Results are sorted highest first, so the first entry per player is that player's
                // best, and later ones are skipped before any lookup. Example: sessions for A 90,
                // B 80, A 70 give A 90 then B 80.
                if (scores.Find(l => l.User.Id == item.PlayerSession.PlayerId) != null)
                {
                    continue;
                }
                User user = userService.GetById(item.PlayerSession.PlayerId);
                if (user == null)
                {
                    throw new UserNotFoundException("User for player session not found.");
                }
                scores.Add(new ScoreItem(user, mission, item.GetScore(), item.EndedAt.Value));
            }

            return scores;
        }

        public ScoreItem HighScore(Mission mission)
        {
            if (mission == null)
            {
                throw new ArgumentException("Parameter mission must not be null.", "mission");
            }

            // Builds the full list, user lookups included, and takes its first item: the top
            // score, or null when no successful session exists.
            return Scores(mission).FirstOrDefault();
        }

        public IEnumerable<ScoreItem> PlayerScores(Mission mission, User user)
        { 
            if (mission == null)
            {
                throw new ArgumentException("Parameter mission must not be null.", "mission");
            }
            if (user == null)
            {
                throw new ArgumentException("Parameter user must not be null.", "user");
            }

            IEnumerable<MissionSession> result = sessionContext.MissionSessions.SelectWhere("WHERE MissionId == ? && Result == ?", mission.Id, MissionResult.Success);
            // The given user is used as-is rather than looked up, so this method never throws
            // UserNotFoundException.
            result = result.Where(r => (r.PlayerSession != null && r.PlayerSession.PlayerId == user.Id)).OrderByDescending(r => r.GetScore());

            List<ScoreItem> scores = new List<ScoreItem>();

            foreach (var item in result)
            {
                scores.Add(new ScoreItem(user, mission, item.GetScore(), item.EndedAt.Value));
            }

            return scores;
        }

        public int PlayerTries(Mission mission, User user)
        { 
            if (mission == null)
            {
                throw new ArgumentException("Parameter mission must not be null.", "mission");
            }
            if (user == null)
            {
                throw new ArgumentException("Parameter user must not be null.", "user");
            }

            // No Result filter here, so a try is any stored session of this user for the mission,
            // whatever its result.
            var result = sessionContext.MissionSessions.SelectWhere("WHERE MissionId == ?", mission.Id);
            return result.Where(r => (r.PlayerSession != null && r.PlayerSession.PlayerId == user.Id)).Count();
        }

        public ScoreItem PlayerHighScore(Mission mission, User user)
        {
            if (mission == null)
            {
                throw new ArgumentException("Parameter mission must not be null.", "mission");
            }
            if (user == null)
            {
                throw new ArgumentException("Parameter user must not be null.", "user");
            }

            // The user's best score, or null when they have no successful session for the mission.
            return PlayerScores(mission, user).FirstOrDefault();
        }

        public bool PlayerHighScore(Mission mission, User user, out ScoreItem highScore)
        {
            if (mission == null)
            {
                throw new ArgumentException("Parameter mission must not be null.", "mission");
            }
            if (user == null)
            {
                throw new ArgumentException("Parameter user must not be null.", "user");
            }
            highScore = PlayerScores(mission, user).FirstOrDefault();
            // True exactly when a score was found; highScore is null otherwise.
            return !(highScore == null);
        }
    }
}
