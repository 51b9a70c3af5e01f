/*
 * Console commands that forward to QuestionDataPersistence, which must be assigned before either
 * runs. The all-missions command prefixes "Loaded questions: " to its result, and the per-mission
 * command returns its result as is.
 */
namespace Quiz
{
    using Torrotec.Framework.Console;
    using UnityEngine;

    public class GameCommand : ICommandClass
    {
        #region Public Fields

        public QuestionDataPersistence QuestionDataPersistence;

        #endregion Public Fields

        #region Public Methods

        [CommandAttribute("LoadAndSaveAllMissionQuestionsFromExcel")]
        public string LoadAndSaveAllMissionQuestionsFromExcel()
        {
            return "Loaded questions: " + QuestionDataPersistence.LoadAndSaveAllMissionQuestionsFromExcel();
        }

        [CommandAttribute("LoadAndSaveQuestionsFromExcel")]
        public string LoadAndSaveQuestionsFromExcel(string missionName)
        {
            return QuestionDataPersistence.LoadAndSaveQuestionsFromExcel(missionName);
        }

        #endregion Public Methods
    }
}
