using System;
using UnityEngine;

namespace GlobalGameScripts
{
    /// <summary>
    /// The running mini-game as its scene's components see it: its state and clock, its score,
    /// and the calls that move it on. GlobalGameController serves every game but Quiz, whose
    /// GameController is its own.
    /// </summary>
    public interface IGlobalGameController
    {
        event Action GlobalGameStateEvent;

        event Action<bool> EndScenarioEvent;

        event Action PenaltyEvent;

        event Action backgroundEvent;

        event Action<string, Color> ShowTextFeedbackEvent;

        GlobalGameState GlobalGameState { get; }

        int Difficulty { get; }

        float RemainingTime { get; }

        float StartTime { get; }

        bool TimeStopped { get; }

        Sprite BackgroundImage { get; }

        int CurrentScore { get; }

        void EndGame();

        void SetDifficulty(int difficulty);

        void ToggleTime();

        void Penalty(float time);

        void EndScenario(bool correctly);

        void SetBackground(Sprite image);

        void SetGameTime(float time);

        void AddTime(float amount);

        void SubtractRemainingTime();

        void ChangeGlobalGameState(GlobalGameState gameState);

        void ShowTextFeedback(string key, Color color);
    }
}
