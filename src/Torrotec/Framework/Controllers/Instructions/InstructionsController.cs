/*
 * Closes the help scene: OnClickReturn queues it for unloading and starts the scene loader.
 */
using Torrotec.Framework.Models;
using UnityEngine;
using Zenject;

namespace Torrotec.Framework.Controllers.Instructions
{
    public class InstructionsController : MonoBehaviour
    {
        SceneControl sceneControl;
        
        /// <summary>
        /// Zenject calls this after the component is created to supply the scene control.
        /// </summary>
        [Inject]
        public void MonoConstructor(SceneControl sceneControl, IPlayerService playerService, IGamePreferenceService gamePreferenceService)
        {
            this.sceneControl = sceneControl;
        }

        public void OnClickReturn()
        {
            // Unloads help; the main menu it was opened from stays loaded beside it.
            this.sceneControl.Loader.EnqueueSceneForUnloading(this.sceneControl.Scenes.HelpScene);
            // Start runs the queued unload; no loading scene is passed here.
            this.sceneControl.Loader.Start();
        }
    }
}
