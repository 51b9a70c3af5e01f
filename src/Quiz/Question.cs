/*
 * Holds one quiz question with its time limit and the texts of its correct and false answers.
 */
namespace Quiz
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class Question
    {
        public Guid Id;
        public float Time { set; get; }
        public string Text { get; set; }
        public List<string> Correct { get; set; }
        public List<string> False { get; set; }

        /// <summary>
        /// Writes the question as a JSON object with the keys Id, Time, Text, Correct and False,
        /// which QuestionDataPersistence.GetQuestions reads back. The two answer lists become JSON
        /// arrays in their current order.
        /// </summary>
        public SimpleJSON.JSONNode SaveToSimpleJSON()
        {
            SimpleJSON.JSONNode saveObject = new SimpleJSON.JSONClass();
            saveObject["Id"] = Id.ToString();
            saveObject["Time"].AsFloat = Time;
            saveObject["Text"] = Text;

            SimpleJSON.JSONNode jsonCorrect = new SimpleJSON.JSONArray();
            foreach (string n in Correct)
                jsonCorrect.Add(n);

            SimpleJSON.JSONNode jsonFalse = new SimpleJSON.JSONArray();
            foreach (string n in False)
                jsonFalse.Add(n);

            saveObject["Correct"] = jsonCorrect;
            saveObject["False"] = jsonFalse;
            return saveObject;
        }
    }
}
