/*
 * Builds the horizontal mission picker once, at injection time. It puts a spacer on each side of
 * the list and creates one card per enabled mission through the injected factory. Each card is
 * filled from the active player's high scores and is set unlocked, locked, or locked with an
 * unlock animation. It then works out a normalized horizontal scroll target from the previously
 * chosen mission, or else from the first mission without a high score. It stores that target so
 * Update can apply it once.
 */
using System.Linq;
using Torrotec.Framework.Controllers;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Torrotec.Framework.Controllers.MissionSelection
{
    public class MissionSelectionController : MonoBehaviour
    {
        /// <summary>
        /// Layout parent that receives the leading spacer, the mission cards in enumeration order
        /// and the trailing spacer; its width also sizes both spacers.
        /// </summary>
        [SerializeField] GameObject missionSelectionViewPort;
        [SerializeField] GameObject nullMissionPrefab;
        [SerializeField] ScrollRect scrollRect;

        /// <summary>
        /// Normalized horizontal scroll target from 0 to 1, computed in MonoConstructor and written
        /// to the scroll rect by the first Update.
        /// </summary>
        float posToSet;
        /// <summary>
        /// Stays true until Update has applied posToSet once.
        /// </summary>
        bool needScrollSet = true;

        [Inject]
        public void MonoConstructor(
            MissionContext context,
            IMissionService missionService,
            IScoreService scoreService,
            IPlayerService playerService,
            IPlayerSessionService playerSessionService,
            SelectMissionController.Factory missionSelectFactory)
        {
            float viewWidth = missionSelectionViewPort.transform.GetComponent<RectTransform>().rect.width;
            GameObject nullMission = Instantiate<GameObject>(nullMissionPrefab);
            nullMission.transform.SetParent(missionSelectionViewPort.transform, false);
            // The spacer's minimum width becomes half of what the viewport has left after the
            // prefab's own minimum width, less 10; for example, a viewport of 1000 and a prefab
            // minimum of 200 give (1000 - 200) / 2 - 10 = 390.
            nullMission.GetComponent<LayoutElement>().minWidth = (viewWidth - nullMission.GetComponent<LayoutElement>().minWidth) / 2 - 10;
            var firstNotUnlocked = true;
            
            // Mission from the previous loop pass, used to tell whether this card should play the
            // unlock animation.
            Mission prevMission = null;
            // This sequence is enumerated again below by Count and FirstOrDefault, not only by the
            // loop.
            var missions = missionService.AllEnabled();
            foreach (var mission in missions)
            {
                SelectMissionController missionSelect = missionSelectFactory.Create();

                var prevMissionUnlocked = false;
                var missionUnlocked = false;
                int highScore = 0;
                // Without an active player every flag stays false and the score stays 0, so only
                // missions that are unlocked by default show as unlocked.
                if (playerService.ActivePlayer != null)
                {
                    var score = scoreService.PlayerHighScore(mission, playerService.ActivePlayer);
                    if (score != null)
                    {
                        highScore = score.Score;
                    }

                    // A mission counts as unlocked for this player when any high score is recorded
                    // for it.
                    missionUnlocked = score != null;
                    // The first mission has no predecessor, so prevMissionUnlocked stays false for
                    // it.
                    if (prevMission != null)
                    {
                        if (scoreService.PlayerHighScore(prevMission, playerService.ActivePlayer) != null)
                        {
                            prevMissionUnlocked = true;
                        }
                        else
                        {
                            prevMissionUnlocked = false;
                        }
                    }
                }

                missionSelect.MissionId = mission.Id;
                missionSelect.MissionName.Key = mission.TitleKey;
                missionSelect.MissionNumber.text = mission.Number.ToString();
                missionSelect.Icon.sprite = mission.GetMissionIcon();

                if (missionUnlocked)
                {
                    missionSelect.HighScore.enabled = true;
                    // "N0" formats with group separators and no decimals, for example 12345
                    // becomes "12,345" under an English culture.
                    missionSelect.HighScore.text = highScore.ToString("N0");
                }
                else
                {
                    missionSelect.HighScore.enabled = false;
                    missionSelect.HighScore.text = string.Empty;
                }

                // All stars are reset first, and then each one is lit on its own threshold; for
                // thresholds 100, 200 and 300, a high score of 250 lights stars one and two.
                missionSelect.StarOne.TurnOff();
                missionSelect.StarTwo.TurnOff();
                missionSelect.StarThree.TurnOff();
                if (missionUnlocked)
                {
                    if (highScore >= mission.OneStarScore) { missionSelect.StarOne.TurnOn(); }
                    if (highScore >= mission.TwoStarScore) { missionSelect.StarTwo.TurnOn(); }
                    if (highScore >= mission.ThreeStarScore) { missionSelect.StarThree.TurnOn(); }
                }

                // A card is unlocked if it has a score or is unlocked by default; otherwise only
                // the predecessor's score can open it.
                if (missionUnlocked || mission.UnlockedByDefault)
                {
                    missionSelect.SetUnlocked();
                }
                else
                {
                    if (prevMissionUnlocked)
                    {
                        // When the predecessor has a score but this mission has never been tried,
                        // the card starts locked and plays the unlock fade, which re-enables its
                        // button. If the mission was tried without scoring, it is shown unlocked
                        // directly.
                        if (scoreService.PlayerTries(mission, playerService.ActivePlayer) == 0)
                        {
                            missionSelect.SetLocked();
                            missionSelect.Unlock();                            
                        }
                        else
                        {
                            missionSelect.SetUnlocked();
                        }
                    }
                    else
                    {
                        missionSelect.SetLocked();
                    }
                }

                // Passing false for worldPositionStays keeps the prefab's local layout values
                // under the viewport.
                missionSelect.transform.SetParent(missionSelectionViewPort.transform, false);

                if (firstNotUnlocked && !missionSelect.IsLocked) 
                {
                    firstNotUnlocked = false;
                }

                prevMission = mission;
            }

            // The trailing spacer is sized with the same formula as the leading one.
            GameObject lastNullMission = Instantiate<GameObject>(nullMissionPrefab);
            lastNullMission.transform.SetParent(missionSelectionViewPort.transform, false);
            lastNullMission.GetComponent<LayoutElement>().minWidth = (viewWidth - lastNullMission.GetComponent<LayoutElement>().minWidth) / 2 - 10;

            // This is the index of the last mission, at least 1 so that a single mission does not
            // divide by zero. A normalized scroll position is index / count. For example, 5
            // missions give count 4, so mission number 3 (index 2) gives 0.5.
            var count = Mathf.Max(1, Enumerable.Count(missions)-1);
            // A previous mission without a score scrolls to that mission, and one with a score
            // scrolls to the next. For example, 5 missions give count 4, so a scored mission
            // number 2 gives (1 + 1) / 4 = 0.5, capped at 1.
            if( missionService.PreviousMission != null)
            {
                if (scoreService.PlayerHighScore(missionService.PreviousMission, playerService.ActivePlayer) == null)
                {
                    posToSet = (float)getMissionIndex(missionService.PreviousMission) / count;
                }
                else
                {
                    posToSet = Mathf.Min(1, (float)(getMissionIndex(missionService.PreviousMission) + 1) / count);
                }
            }
            else
            {
                // With no previous mission, the target is the first mission without a score. If
                // every mission has a score the view scrolls to the end, and if it is mission
                // number 1 the view scrolls to the start.
                var nextMission = Enumerable.FirstOrDefault(missions, m => scoreService.PlayerHighScore(m, playerService.ActivePlayer) == null);
                if( nextMission == null )
                {
                    posToSet = 1;
                }
                else if( nextMission.Number == 1 )
                {
                    posToSet = 0;
                }
                else
                {
                    posToSet = (float)getMissionIndex(nextMission) / count;
                }                
            }

            // Scroll sensitivity grows with the mission count, for example 10 missions give 50.
            scrollRect.scrollSensitivity = Enumerable.Count(missions) * 5;
        }
        
        public void Update()
        {
            // The position is written only once, so the player's own scrolling is not overridden
            // on later frames.
            if (needScrollSet)
            {
                scrollRect.horizontalNormalizedPosition = posToSet;
                needScrollSet = false;
            }
        }

        /// <summary>
        /// Converts the 1-based mission Number into a 0-based position; the scroll targets above
        /// assume that Number matches the card's place in the list.
        /// </summary>
        private int getMissionIndex(Mission mission)
        {
            return mission.Number - 1;
        }
    }
}
