/*
 * Imports quiz questions from a spreadsheet into the configuration store and reads them back for
 * play. The constructor picks the configuration entry for the loaded mission, or for a fixed
 * default mission, and GetQuestions parses the JSON held under its Questions value. The import
 * methods read one sheet per mission name and group its rows into questions. They then serialize
 * the questions with Question.SaveToSimpleJSON and write the result to the matching entry.
 */
namespace Quiz
{
    using Torrotec.Framework;
    using SimpleJSON;
    using System;
    using System.Collections.Generic;
    using GlobalGameScripts;
    using UnityEngine;

    public class QuestionDataPersistence
    {
        private Configuration configuration;
        private IConfigurationService configurationService;
        string missionName;

        public QuestionDataPersistence(IMissionService missionService, IConfigurationService configurationService)
        {
            this.configurationService = configurationService;
            // Default mission used when no mission is loaded.
            missionName = "Quiz.HACCP_0.1";
            if (missionService.LoadedMission != null)
            {
                missionName = missionService.LoadedMission.Name;
            }
            // Dropping the last two characters removes the level suffix: Quiz.HACCP_0.1 becomes
            // the entry name Quiz.HACCP_0.
            configuration = configurationService.GetByName(missionName.Substring(0, missionName.Length - 2));
        }

        /// <summary>
        /// Imports every listed mission in turn, logs the JSON stored for each, and returns the
        /// names joined with commas.
        /// </summary>
        public string LoadAndSaveAllMissionQuestionsFromExcel()
        {
            string[] missionNames =
            {
                "Quiz.InfectedProtection_0.1", "Quiz.InfectedProtection_1.2", "Quiz.InfectedProtection_2.3", "Quiz.InfectedProtection_3.4",
                "Quiz.PersonalHygiene_0.1", "Quiz.PersonalHygiene_1.2", "Quiz.PersonalHygiene_2.3", "Quiz.PersonalHygiene_3.4",
                "Quiz.CompanyHygiene_0.3", "Quiz.CompanyHygiene_1.4",
                "Quiz.ProductHygiene_0.1", "Quiz.ProductHygiene_1.2", "Quiz.ProductHygiene_2.3",
                "Quiz.Allergens_0.2", "Quiz.Allergens_1.4",
                "Quiz.HACCP_0.1", "Quiz.HACCP_1.2", "Quiz.HACCP_2.3", "Quiz.HACCP_3.4"
            };

            foreach (var missionName in missionNames)
            {
                Debug.Log(LoadAndSaveQuestionsFromExcel(missionName));
            }
            return String.Join(", ", missionNames);
        }

        public string LoadAndSaveQuestionsFromExcel(string missionName)
        {
            GameDataFromExcel gameDataExcel = new GameDataFromExcel();
            List<Row> excelData = gameDataExcel.LoadFromFile("Quiz.xlsx", missionName);
            List<Question> questions = new List<Question>();

            // A row with text in its first cell starts a new question, with the text from the
            // second cell and the time from the third. A row with an empty first cell but text in
            // the second adds an answer to the latest question: correct when the third cell reads
            // true, false otherwise. Rows with both cells empty are skipped.
            foreach (Row row in excelData)
            {
                if (row.Cells[0].Text != string.Empty)
                {
                    Question question = new Question()
                    {
                        Id = Guid.NewGuid(),
                        Text = row.Cells[1].Text,
                        Time = row.Cells[2].AsFloat,
                        Correct = new List<string>(),
                        False = new List<string>()
                    };
                    questions.Add(question);
                }
                else if (row.Cells[1].Text != string.Empty)
                {
                    if (row.Cells[2].AsBool)
                    {
                        questions[questions.Count - 1].Correct.Add(row.Cells[1].Text);
                    }
                    if (!row.Cells[2].AsBool)
                    {
                        questions[questions.Count - 1].False.Add(row.Cells[1].Text);
                    }
                }
            }

            SimpleJSON.JSONNode saveObject = new SimpleJSON.JSONArray();
            foreach (Question question in questions)
            {
                saveObject.Add(question.SaveToSimpleJSON());
            }

            string saveString = saveObject.ToString();

            // Uses the same name rule as the constructor, so the sheet Quiz.Allergens_1.4 is saved
            // to the entry Quiz.Allergens_1.
            Configuration configurationEntity = configurationService.GetByName(missionName.Substring(0, missionName.Length - 2));
            configurationEntity.SetValue("Questions", saveString);
            configurationService.Update(configurationEntity);
            // Returns the value read back from the entry after the update.
            return configurationEntity.GetValue<string>("Questions");
        }

        /// <summary>
        /// Builds new Question objects from the stored JSON on each call and keeps the stored Ids.
        /// The question text and every answer pass through FindAndReplace.Temperature with the
        /// Celsius type before use.
        /// </summary>
        public List<Question> GetQuestions()
        {
            List<Question> questions = new List<Question>();
            string questionData = configuration.GetValue<string>("Questions");
            SimpleJSON.JSONNode loaded = SimpleJSON.JSONNode.Parse(questionData);

            foreach (var question in loaded.Childs)
            {
                Question newQuestion = new Question()
                {
                    Id = new Guid(question["Id"].Value),
                    Time = question["Time"].AsFloat,
                    Text = FindAndReplace.Temperature<ThermalReading.Celsius>(question["Text"].Value),
                    Correct = new List<string>(),
                    False = new List<string>()
                };
                foreach(var correct in question["Correct"].Childs)
                {
                    newQuestion.Correct.Add(FindAndReplace.Temperature<ThermalReading.Celsius>(correct.Value));
                }
                foreach(var wrong in question["False"].Childs)
                {
                    newQuestion.False.Add(FindAndReplace.Temperature<ThermalReading.Celsius>(wrong.Value));
                }
                questions.Add(newQuestion);
            }
            
            return questions;
        }
    }
}
