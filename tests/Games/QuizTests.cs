/*
 * Exercises the Quiz mission end to end, the answer credit formula, and the console commands that
 * import questions from a workbook. Build replaces the context's installers with the quiz's own,
 * and wires the continue button to QuestionController.CheckIfCorrect, with an AnswerContainer
 * built from a prefab whose click toggles selection. Pick selects answers and taps continue. Next
 * stands in for the end of the transition animation by stopping it and calling ShowNextQuestion.
 * Workbook writes a minimal spreadsheet whose sheets all share one data part, and the last test
 * imports it through the console before playing the imported question.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using GlobalGameScripts;
using Quiz;
using TMPro;
using Torrotec.Framework;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace Game.Tests.Games
{
    // Quiz: the mission's questions one by one, each timed; the player selects answers and taps
    // continue; 60 % credit passes.
    public class QuizTests
    {
        private const string Mission = "Quiz.HACCP_0.1";
        /// <summary>
        /// These are the progress-bar sprites for a right, half-right and wrong answer; Points
        /// compares against them by reference.
        /// </summary>
        private static readonly Sprite Right = new Sprite(), Half = new Sprite(), Wrong = new Sprite();

        private static Answer AnswerPrefab()
        {
            var prefab = Engine.Prefab("Answer", typeof(Image), typeof(Button), typeof(Answer));
            var answer = prefab.GetComponent<Answer>();
            foreach (var (field, value) in new (string, object)[] { ("answerText", MissionScene.Add<TextMeshProUGUI>("Text", prefab.transform)), ("background", prefab.GetComponent<Image>()),
                ("feedbackGood", new GameObject("Good")), ("feedbackWrong", new GameObject("Wrong")), ("button", prefab.GetComponent<Button>()) })
            {
                Engine.Serialize(answer, field, value);
            }
            // Clicking an answer toggles its selection, so each answer must be clicked at most
            // once per question.
            prefab.GetComponent<Button>().onClick.AddListener(answer.ToggleSelect);
            return answer;
        }

        // The scene: its own installer (the quiz's controller is the scene's IGlobalGameController),
        // the question with its answers and continue button, the progress bar, the backgrounds.
        private static void Build(SceneContext context)
        {
            // Any installers already on the context are dropped so that only the quiz installer
            // binds the game controller.
            context.Installers.Clear();
            context.Installers.Add(MissionScene.Add<Quiz.GameInstaller>("Installer", null));
            var next = MissionScene.Add<Button>("Continue", null);
            var question = MissionScene.Add<QuestionController>("Question", null, ("anim", MissionScene.Add<Animation>("Fade", null)), ("img", MissionScene.Add<Image>("Image", null)),
                ("answerContainer", MissionScene.Add<AnswerContainer>("Answers", null, ("answer", AnswerPrefab()))), ("questionText", MissionScene.Add<TextMeshProUGUI>("QuestionText", null)), ("continueButton", next));
            next.onClick.AddListener(question.CheckIfCorrect);
            MissionScene.Add<ProgressBar>("Progress", null, ("answerPoint", Engine.Prefab("Point", typeof(Image))), ("correct", Right), ("halfCorrect", Half), ("wrong", Wrong));
            // The background entry is keyed by the mission name without its question-set suffix.
            MissionScene.Add<QuizBackgrounds>("Backgrounds", null, ("backgrounds", new[] { new Background { MissionName = "Quiz.HACCP", BackgroundImage = new Sprite() } }));
        }

        // Selects the picked answers and taps continue.
        private static void Pick(Func<Answer, bool> pick)
        {
            // Each answer matching the predicate is clicked once, which selects it.
            foreach (var answer in UnityEngine.Object.FindObjectsOfType<Answer>().Where(pick))
            {
                MissionScene.Click(answer.GetComponent<Button>());
            }
            MissionScene.Click(GameObject.Find("Continue").GetComponent<Button>());
        }

        // The transition animation played after an answer ends: the next question shows, or the end.
        private static void Next()
        {
            var fade = UnityEngine.Object.FindObjectOfType<Animation>();
            // The transition must already be playing after continue; otherwise the answer was not
            // accepted.
            Assert.True(fade.isPlaying);
            fade.Stop();
            UnityEngine.Object.FindObjectOfType<QuestionController>().ShowNextQuestion();
            Engine.Step(0);
        }

        private static IEnumerable<Sprite> Points()
        {
            // One sprite per child image of the bar; a point not answered yet may have none, which
            // is why a later assert skips nulls.
            return UnityEngine.Object.FindObjectOfType<ProgressBar>().GetComponentsInChildren<Image>().Select(i => i.sprite);
        }

        [Fact]
        public void AnsweringSixtyPercentRightPassesWithACreditScoreAndLessFails()
        {
            using (var scene = new MissionScene())
            {
                scene.Start(Mission, Build);
                scene.Play();
                foreach (var right in new[] { true, true, false, true })
                {
                    // The timer restarts for each question, so each one begins at the start time.
                    Assert.Equal(scene.Game.StartTime, scene.Game.RemainingTime);
                    Pick(a => a.CorrectAnswer == right);
                    Next();
                }
                // The fifth question is left to time out and counts as wrong: three right out of
                // five is 60 %, which passes.
                scene.Seconds(20);
                Next();
                Assert.Equal(GlobalGameState.Score, scene.Game.GlobalGameState);
                // The bar shows three Right points and two Wrong points.
                Assert.Equal(new[] { 3, 2 }, new[] { Right, Wrong }.Select(s => Points().Count(p => p == s)));
                scene.Continue();

                scene.Start(Mission, Build);
                scene.Play();
                // Selecting every answer makes the wrong picks offset the right ones, and the
                // point shows Wrong.
                Pick(a => true);
                Next();
                Assert.Equal(Wrong, Points().First(p => p != null));
                for (var i = 0; i < 4; i++)
                {
                    // Two more right answers and two all-wrong ones give 2 right out of 5, 40 %,
                    // which fails.
                    Pick(a => a.CorrectAnswer == i < 2);
                    Next();
                }
                Assert.Equal(GlobalGameState.Failed, scene.Game.GlobalGameState);
                scene.Continue();

                scene.AssertStored(600, MissionResult.Completed, MissionResult.Failed);
            }
        }

        /// <summary>
        /// Credit is (right picks − wrong picks) / right answers: "ABD" gives (2 − 1) / 3 = 1/3,
        /// and "AD" gives (1 − 1) / 3 = 0.
        /// </summary>
        [Theory]
        [InlineData("ABD", 1 / 3f)]
        [InlineData("AD", 0f)]
        public void CreditIsTheRightPicksLessTheWrongPicksOverAllRightAnswers(string picks, float credit)
        {
            Engine.Reset();
            var answers = MissionScene.Add<AnswerContainer>("Answers", null, ("answer", AnswerPrefab()));
            answers.SetAnswers(new Question { Correct = new List<string> { "A", "B", "C" }, False = new List<string> { "D", "E" } });
            foreach (var answer in answers.GetComponentsInChildren<Answer>().Where(a => picks.Contains(a.GetComponentInChildren<TextMeshProUGUI>().text)))
            {
                MissionScene.Click(answer.GetComponent<Button>());
            }
            // The comparison is made to 5 decimal places.
            Assert.Equal(credit, answers.FactorCorrect(), 5);
        }

        // A workbook whose named sheets all hold the same rows, written as its XML parts; a cell is
        // a text, a whole number or a boolean.
        private static void Workbook(string path, string[] sheets, params object[][] rows)
        {
            // ns is the common schema base, and rels is the relationships namespace built on it.
            const string ns = "http://schemas.openxmlformats.org/", rels = ns + "officeDocument/2006/relationships";
            // Strings become inline strings; booleans are typed "b" with a value of 1 or 0; whole
            // numbers are written plainly. For example, true becomes <c t="b"><v>1</v></c>.
            string Cell(object v) => v is string ? $"<c t=\"inlineStr\"><is><t>{v}</t></is></c>" : $"<c{(v is bool ? " t=\"b\"" : "")}><v>{Convert.ToInt32(v)}</v></c>";
            using (var zip = ZipFile.Open(path, ZipArchiveMode.Create))
            {
                // Every sheet's relationship targets the same sheet.xml, which is why all named
                // sheets hold the same rows.
                foreach (var (name, xml) in new[] {
                    ("xl/workbook.xml", $"<workbook xmlns=\"{ns}spreadsheetml/2006/main\" xmlns:r=\"{rels}\"><sheets>" + string.Concat(sheets.Select((s, i) => $"<sheet name=\"{s}\" sheetId=\"{i + 1}\" r:id=\"s{i}\"/>")) + "</sheets></workbook>"),
                    ("xl/_rels/workbook.xml.rels", $"<Relationships xmlns=\"{ns}package/2006/relationships\">" + string.Concat(sheets.Select((s, i) => $"<Relationship Id=\"s{i}\" Type=\"{rels}/worksheet\" Target=\"sheet.xml\"/>")) + "</Relationships>"),
                    ("xl/sheet.xml", $"<worksheet xmlns=\"{ns}spreadsheetml/2006/main\"><sheetData>" + string.Concat(rows.Select(r => "<row>" + string.Concat(r.Select(Cell)) + "</row>")) + "</sheetData></worksheet>") })
                {
                    // Disposing the writer flushes and closes the entry before the next one is
                    // created.
                    using (var writer = new StreamWriter(zip.CreateEntry(name).Open()))
                    {
                        writer.Write(xml);
                    }
                }
            }
        }

        [Fact]
        public void ConsoleCommandsImportEachMissionsQuestionsFromItsSheetAndSteerTheRunningQuiz()
        {
            // There are nineteen mission names, each prefixed with "Quiz." to match the mission
            // keys.
            var names = ("InfectedProtection_0.1 InfectedProtection_1.2 InfectedProtection_2.3 InfectedProtection_3.4 PersonalHygiene_0.1 PersonalHygiene_1.2 PersonalHygiene_2.3 "
                + "PersonalHygiene_3.4 CompanyHygiene_0.3 CompanyHygiene_1.4 ProductHygiene_0.1 ProductHygiene_1.2 ProductHygiene_2.3 Allergens_0.2 Allergens_1.4 HACCP_0.1 HACCP_1.2 HACCP_2.3 HACCP_3.4")
                .Split(' ').Select(n => "Quiz." + n).ToArray();
            // A fresh temp folder on each run keeps earlier runs' workbooks out of the way.
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString())).FullName;
            // A question row is followed by three answer rows, each holding its text and whether
            // it is right.
            Workbook(Path.Combine(folder, "Quiz.xlsx"), names, new object[] { 1, "Which foods must be kept at 5°C or colder?", 30 },
                new object[] { "", "Cooked rice", true }, new object[] { "", "Raw chicken", true }, new object[] { "", "Dry pasta", false });
            using (var scene = new MissionScene())
            {
                scene.Start(Mission, Build);
                // The console command must use the same persistence instance the game container
                // resolves.
                Assert.Same(scene.GameContainer.Resolve<QuestionDataPersistence>(), scene.GameContainer.Resolve<GameCommand>().QuestionDataPersistence);
                var directory = Directory.GetCurrentDirectory();
                // The import reads Quiz.xlsx from the working directory.
                Directory.SetCurrentDirectory(folder);
                // The working directory is restored even when an assertion throws, so later tests
                // do not run inside the temp folder.
                try
                {
                    Assert.Contains("Dry pasta", scene.Run.Type("GameCommand.LoadAndSaveQuestionsFromExcel " + Mission));
                    // The reply lists every mission in the order its sheet was written.
                    Assert.Equal("Loaded questions: " + string.Join(", ", names), scene.Run.Type("GameCommand.LoadAndSaveAllMissionQuestionsFromExcel"));
                }
                finally
                {
                    Directory.SetCurrentDirectory(directory);
                }
                // The imported questions are stored under a configuration entry named without the
                // mission's last suffix, for example Quiz.Allergens_1.4 becomes Quiz.Allergens_1.
                Assert.Contains("Raw chicken", scene.Resolve<IConfigurationService>().GetByName("Quiz.Allergens_1").GetValue<string>("Questions"));
                // Ending the scenario before Play records this run as failed.
                Assert.StartsWith("Scenario ended", scene.Run.Type("GlobalGameCommand.EndScenario true"));
                scene.Continue();

                // The next run asks the imported question.
                scene.Start(Mission, Build);
                scene.Play();
                // The expected text has a space before °C that the workbook cell lacks.
                Assert.Equal("Which foods must be kept at 5 °C or colder?", GameObject.Find("QuestionText").GetComponent<TextMeshProUGUI>().text);
                scene.Seconds(5);
                // The reply is matched verbatim.
                Assert.Equal("Added 2.00 seconds to the scanario", scene.Run.Type("GlobalGameCommand.AddTime 2"));
                // Picking one of the two right answers gives (1 − 0) / 2 = 0.5 credit, shown as
                // the Half sprite on the only point.
                Pick(a => a.GetComponentInChildren<TextMeshProUGUI>().text == "Cooked rice");
                Assert.Equal(Half, Points().Single());
                // The console ends the scenario while the answer's transition plays; its end changes nothing.
                Assert.StartsWith("Scenario ended", scene.Run.Type("GlobalGameCommand.EndScenario true"));
                // The transition is still playing here, so Next's assertion holds after the
                // console end.
                Next();
                Assert.Equal(GlobalGameState.Failed, scene.Game.GlobalGameState);
                scene.Continue();
                // Both runs, the console-ended import run and the half-credit run, are stored as
                // failed.
                Assert.Equal(new[] { MissionResult.Failed, MissionResult.Failed }, scene.Results());
            }
        }
    }
}
