/*
 * Hides the loading-screen image bound with Id "LoadingScreen" as soon as this component is
 * injected.
 */
using Torrotec.Framework;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace GameFeedback
{
    public class SetLoadingScreenInactive : MonoBehaviour
    {

        [Inject]
        public void Construct([Inject(Id = "LoadingScreen")] Image loadingScreen)
        {
            loadingScreen.gameObject.SetActive(false);
        }
    }
}
