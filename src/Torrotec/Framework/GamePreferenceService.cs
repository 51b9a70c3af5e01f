/*
 * Holds the single game-preferences record. The first request loads it from
 * GamePreferencesContext, or creates and saves a new one with a fresh Guid if none exists, and
 * later requests return the same cached object. Callers change that object and then call
 * UpdateGamePreferences, which writes it back, saves and raises OnGamePreferencesSaved.
 */
using System;
using System.Linq;
using Zenject;

namespace Torrotec.Framework
{
    public class GamePreferenceService : IGamePreferenceService
    {
        #region Events

        public event GamePreferencesSavedEventHandler OnGamePreferencesSaved;

        #endregion

        #region Fields

        private GamePreferencesContext gamePreferencesContext;
        private GamePreferences gamePreferences;

        #endregion

        #region Constructors

        [Inject]
        public GamePreferenceService(GamePreferencesContext gamePreferencesContext)
        {
            this.gamePreferencesContext = gamePreferencesContext;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Get game preferences.
        /// </summary>
        /// <returns>Returns GamePreferences.</returns>
        public GamePreferences GetGamePreferences()
        {
            if (this.gamePreferences != null)
                return this.gamePreferences;

            // Only the first result of the query is used; any other stored records are ignored.
            this.gamePreferences = this.gamePreferencesContext.GamePreferences.SelectWhere(string.Empty, new object[0]).FirstOrDefault();

            if (this.gamePreferences != null)
                return this.gamePreferences;

            GamePreferences newGamePreferences = new GamePreferences()
            {
                Id = Guid.NewGuid()
            };

            this.gamePreferencesContext.GamePreferences.Add(newGamePreferences);
            this.gamePreferencesContext.SaveChanges();
            this.gamePreferences = newGamePreferences;
            return newGamePreferences;
        }

        /// <summary>
        /// Save game preferences.
        /// </summary>
        public void UpdateGamePreferences()
        {
            // Nothing is saved until GetGamePreferences has loaded or created the record; the
            // event fires only after SaveChanges returns.
            if (this.gamePreferences == null)
                return;

            this.gamePreferencesContext.GamePreferences.Update(this.gamePreferences);
            this.gamePreferencesContext.SaveChanges();

            if (this.OnGamePreferencesSaved != null)
                this.OnGamePreferencesSaved(this.gamePreferences);
        }

        #endregion
    }
}
