/*
 * One mission card in the selection list. It exposes its widgets as properties so the list
 * controller can fill them, and switches between a locked and an unlocked look by recoloring child
 * renderers. It can play a delayed fade that unlocks it. StartMission loads the chosen mission and
 * drives the scene loader to switch from the menus into the mission scene. The injected services
 * must be set by MonoConstructor before StartMission runs.
 */
using System;
using System.Collections;
using Torrotec.Framework.Controllers;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Torrotec.Framework.Controllers.MissionSelection
{
    public class SelectMissionController : MonoBehaviour
    {
        /// <summary>
        /// Set by the list controller; StartMission looks the mission up by this id.
        /// </summary>
        Guid missionId;
        SceneControl sceneControl;
        IMissionService missionService;
        [SerializeField] Image icon;
        [SerializeField] LocalizedTextMeshPro missionName;
        [SerializeField] TextMeshProUGUI missionNumber;
        [SerializeField] TextMeshProUGUI highScore;
        [SerializeField] StarController starOne;
        [SerializeField] StarController starTwo;
        [SerializeField] StarController starThree;
        [SerializeField] Image lockedIcon;
        [SerializeField] Button button;
        /// <summary>
        /// Activated by Unlock while the lock icon is hidden.
        /// </summary>
        [SerializeField] GameObject UnlockObject;

        public Guid MissionId
        {
            get
            {
                return missionId;
            }

            set
            {
                missionId = value;
            }
        }

        public Image Icon
        {
            get
            {
                return icon;
            }

            set
            {
                icon = value;
            }
        }

        public LocalizedTextMeshPro MissionName
        {
            get
            {
                return missionName;
            }

            set
            {
                missionName = value;
            }
        }

        public TextMeshProUGUI MissionNumber
        {
            get
            {
                return missionNumber;
            }

            set
            {
                missionNumber = value;
            }
        }

        public StarController StarOne
        {
            get
            {
                return starOne;
            }

            set
            {
                starOne = value;
            }
        }

        public StarController StarTwo
        {
            get
            {
                return starTwo;
            }

            set
            {
                starTwo = value;
            }
        }

        public StarController StarThree
        {
            get
            {
                return starThree;
            }

            set
            {
                starThree = value;
            }
        }

        public TextMeshProUGUI HighScore
        {
            get
            {
                return highScore;
            }

            set
            {
                highScore = value;
            }
        }

        /// <summary>
        /// Reads lockedIcon.enabled; Unlock deactivates the icon's GameObject without clearing
        /// enabled, so a card that went through SetLocked and then Unlock still reports locked.
        /// </summary>
        public bool IsLocked
        {
            get { return lockedIcon.enabled; }
        }

        /// <summary>
        /// Disables the button and tints every child renderer black at 30% alpha. Renderers whose
        /// GameObject name contains "Lock", "Top" or "Bottom" are skipped and keep their colour;
        /// the match is a case-sensitive substring test.
        /// </summary>
        public void SetLocked()
        {
            button.enabled = false;
            lockedIcon.enabled = true;
            foreach (var render in GetComponentsInChildren<CanvasRenderer>())
            {
                if (render.gameObject.name.Contains("Lock") ||
                    render.gameObject.name.Contains("Top") ||
                    render.gameObject.name.Contains("Bottom"))
                {
                    continue;
                }

                render.SetColor(new Color(0f, 0f, 0f, 0.3f));
            }
            
        }

        /// <summary>
        /// Reverses SetLocked: it enables the button, hides the lock icon and resets the same set
        /// of renderers to white.
        /// </summary>
        public void SetUnlocked()
        {
            button.enabled = true;
            lockedIcon.enabled = false;

            foreach (var render in GetComponentsInChildren<CanvasRenderer>())
            {
                if (render.gameObject.name.Contains("Lock") ||
                    render.gameObject.name.Contains("Top") ||
                    render.gameObject.name.Contains("Bottom"))
                {
                    continue;
                }

                render.SetColor(Color.white);
            }
        }

        /// <summary>
        /// Fades every child renderer to white, including the ones that SetLocked skips by name.
        /// The button stays disabled until a fade coroutine finishes and enables it.
        /// </summary>
        public void Unlock()
        {
            lockedIcon.gameObject.SetActive(false);
            UnlockObject.SetActive(true);
            foreach (var render in GetComponentsInChildren<CanvasRenderer>())
            {
                StartCoroutine(FadeTo(Color.white, 1.0f, render));
            }
        }

        /// <summary>
        /// Registers the mission with the service and queues the selection and main menu scenes for
        /// unloading. It queues the mission's main scene for loading, then starts the loader with
        /// the loading scene and 1.5.
        /// </summary>
        public void StartMission()
        {
            Mission mission = missionService.GetMission(MissionId);

            missionService.LoadMission(MissionId);
            sceneControl.Loader.EnqueueSceneForUnloading(sceneControl.Scenes.MissionSelectionScene);
            sceneControl.Loader.EnqueueSceneForUnloading(sceneControl.Scenes.MainMenuScene);
            sceneControl.Loader.EnqueueSceneForLoading(mission.MainSceneName);
            sceneControl.Loader.Start(sceneControl.Scenes.LoadingScene, 1.5f);
            // When the loader reports completion, UnloadMenu runs a second loader pass that
            // removes the menu background scene.
            sceneControl.Loader.OnOperationComplete += UnloadMenu;
        }

        private void UnloadMenu(object sender, EventArgs e)
        {
            sceneControl.Loader.EnqueueSceneForUnloading(sceneControl.Scenes.MenuBackgroundScene);
            sceneControl.Loader.Start();
        }

        /// <summary>
        /// Waits 1.5 seconds, then interpolates each colour channel from the renderer's colour at
        /// that moment toward aValue over aTime seconds. It then sets aValue exactly and enables
        /// the button; with aTime 1 at 60 frames per second, t rises about 0.0167 per frame, so the
        /// fade takes about 60 frames.
        /// </summary>
        IEnumerator FadeTo(Color aValue, float aTime, CanvasRenderer r)
        {
            yield return new WaitForSeconds(1.5f);

            Color current = r.GetColor();
            float t = 0f;
            while (t < 1f)
            {
                Color newColor = new Color(Mathf.Lerp(current.r, aValue.r, t), Mathf.Lerp(current.g, aValue.g, t), Mathf.Lerp(current.b, aValue.b, t), Mathf.Lerp(current.a, aValue.a, t));
                r.SetColor(newColor);
                yield return null;
                t += UnityEngine.Time.deltaTime / aTime;
            }
            r.SetColor(aValue);

            button.enabled = true;
        }

        [Inject]
        public void MonoConstructor(
            SceneControl sceneControl,
            IMissionService missionService)
        {
            this.sceneControl = sceneControl;
            this.missionService = missionService;
            // Switches the icon image to sliced drawing.
            icon.type = Image.Type.Sliced;
        }

        /// <summary>
        /// Zenject factory that MissionSelectionInstaller binds to the card prefab.
        /// </summary>
        public class Factory : Factory<SelectMissionController>
        {

        }
    }
}
