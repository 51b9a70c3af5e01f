/*
 * Holds references to one score row's mission icon and its name, score and date text fields. It
 * exposes them as read-write properties so the code that builds a row can fill them; it has no
 * logic of its own.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

namespace Torrotec.Framework.Controllers
{
    public class ScoreItemController : MonoBehaviour
    {
        [SerializeField] Image missionIcon;
        [SerializeField] Text playerName;
        [SerializeField] Text score;
        [SerializeField] Text date;

        public Image MissionIcon
        {
            get
            {
                return missionIcon;
            }

            set
            {
                missionIcon = value;
            }
        }

        public Text PlayerName
        {
            get
            {
                return playerName;
            }

            set
            {
                playerName = value;
            }
        }

        public Text Score
        {
            get
            {
                return score;
            }

            set
            {
                score = value;
            }
        }

        public Text Date
        {
            get
            {
                return date;
            }

            set
            {
                date = value;
            }
        }
    }
}
