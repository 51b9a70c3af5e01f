using System.Collections.Generic;

namespace Torrotec.Framework
{
    /// <summary>
    /// Reads the scores of missions from the stored sessions.
    /// </summary>
    public interface IScoreService
    {
        IEnumerable<ScoreItem> Scores(Mission mission);

        int PlayerTries(Mission mission, User user);

        ScoreItem PlayerHighScore(Mission mission, User user);
    }
}
