/*
 * Runs queued scene loads and unloads as a state machine that advances one step per Tick, which
 * Zenject calls each frame through ITickable. Start optionally brings up a loading scene, freezes
 * Time.timeScale and sets the background loading priority. Tick then dequeues operations one at a
 * time, unloading synchronously and starting each load asynchronously with scene activation held
 * back. When the queue is empty, every load is parked and the minimum load time has passed, all
 * held loads are released together. Once Unity reports them done, the loading scene is removed,
 * time scale is restored, state is reset and OnOperationComplete is raised. Progress blends
 * operation progress with elapsed time for a loading bar.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using UnityEngine.SceneManagement;

namespace Torrotec.Framework
{
    /// <summary>
    /// One queued request: a scene name and whether it is loaded or unloaded.
    /// </summary>
    public class SceneLoadOperation
    {
        private string sceneName;
        private SceneLoadType type;
        private AsyncOperation asyncOperation;

        public SceneLoadOperation(string sceneName, SceneLoadType type)
        {
            this.sceneName = sceneName;
            this.type = type;
        }

        public AsyncOperation AsyncOperation
        {
            get { return asyncOperation; }
            set { asyncOperation = value; }
        }

        public string SceneName
        {
            get { return sceneName; }
        }

        public SceneLoadType Type
        {
            get { return type; }
        }
    }

    /// <summary>
    /// Scene Loader that loads and unloads multiple scenes and (optionally) shows a given loadscene.
    /// </summary>
    public class SceneLoader : ITickable
    {
        /// <summary>
        /// Drives Tick; the property setters and Start accept changes only while it is Idle.
        /// </summary>
        private SceneLoaderState sceneloaderState = SceneLoaderState.Idle;
        /// <summary>
        /// Operations run in enqueue order, one dequeued per Tick.
        /// </summary>
        private Queue<SceneLoadOperation> operationQueue = new Queue<SceneLoadOperation>();
        private List<SceneLoadOperation> loadOps = new List<SceneLoadOperation>();

        private SceneLoadOperation currentOperation = null;
        private AsyncOperation currentAsyncOperation = null;
        /// <summary>
        /// Every started load's handle, kept until Reset; the progress and activation checks run
        /// over the whole list.
        /// </summary>
        private List<AsyncOperation> asyncOperations = new List<AsyncOperation>();

        /// <summary>
        /// Counts loads and unloads together and is the divisor in OperationProgress.
        /// </summary>
        private int totalOperations = 0;
        /// <summary>
        /// Each finished unload adds a full 1.0 to the progress sum.
        /// </summary>
        private int unloadOperationsCompleted = 0;

        private string loadingSceneName;
        private float minimumLoadTime = 0;
        /// <summary>
        /// Accumulated from unscaled time, since timeScale is 0 during a run.
        /// </summary>
        private float currentLoadTime = 0;
        private bool unloadUnusedAssetsOnComplete = true;
        /// <summary>
        /// Saved by Start and written back in ActivateScenes.
        /// </summary>
        private float timeScaleOnStartLoad = 0;

        private ThreadPriority loadPriority = ThreadPriority.Low;

        /// <summary>
        /// The priority while async loading scenes in the background.
        /// </summary>
        public ThreadPriority Priority
        {
            get { return loadPriority; }
            set
            {
                if (sceneloaderState != SceneLoaderState.Idle)
                {
                    throw new Exception("set property before calling start");
                }
                loadPriority = value;
            }
        }

        /// <summary>
        /// Unload unused assets immediately after all scenes are loaded
        /// </summary>
        /// <value>Whether to unload after load.</value>
        public bool UnloadUnusedAssetsOnComplete
        {
            get { return unloadUnusedAssetsOnComplete; }
            set
            {
                if (sceneloaderState != SceneLoaderState.Idle)
                {
                    throw new Exception("set property before calling start");
                }
                // Reset sets this back to true after every run, so a false value applies to one
                // run only.
                unloadUnusedAssetsOnComplete = value;
            }
        }

        /// <summary>
        /// Event emitted when all operations are completed.
        /// </summary>
        public event EventHandler OnOperationComplete;
          

        public SceneLoaderState State
        {
            get { return sceneloaderState; }
        }

        /// <summary>
        /// The loading progress [0.0 - 1.0].
        /// </summary>
        public float Progress
        {
            // Example: two loads at 0.45 and 0.9 plus one finished unload give (0.45 + 0.9 + 1) /
            // 3 ≈ 0.78. With minimumLoadTime 4 and 1 second elapsed, the time term is 0.25, so
            // Progress is 0.25.
            get
            {
                if (sceneloaderState == SceneLoaderState.Idle)
                {
                    return 0;
                }

                // Guards the division in OperationProgress.
                if (totalOperations == 0)
                {
                    return 1;
                }

                // With no minimum time, the time term is skipped, which also avoids dividing by
                // zero.
                if(minimumLoadTime == 0)
                {
                    return OperationProgress;
                }

                return Mathf.Min(currentLoadTime / minimumLoadTime, OperationProgress);
            }
        }

        private float OperationProgress
        {
            get
            {
                var val = 0f;

                foreach (AsyncOperation a in asyncOperations)
                {
                    val += a.progress;
                }

                val += unloadOperationsCompleted;

                // Parked loads report about 0.9, so this stays below 1 until activation finishes.
                return val / (totalOperations);
            }
        }

        private bool IsCurrentOperationReadyForActivation
        {
            get
            {
                // Uses the same 0.9 threshold as AllOperationsReadyForActivation, so the next
                // queued operation starts as soon as this load is parked rather than activated.
                return (currentAsyncOperation.isDone || currentAsyncOperation.progress >= 0.9f);
            }
        }

        private bool AllOperationsReadyForActivation
        {
            get
            {
                return
                (
                    asyncOperations.All(o => o.progress >= 0.9f) || // load percentage is only 90 percent when operation allowSceneActivation is false
                    (AllOperationsDone)
                );
            }
        }

        private bool AllOperationsDone
        {
            get
            {
                // All is true on an empty list, so when only unloads were queued, activation
                // completes at once.
                return (asyncOperations.All(o => o.isDone));
            }
        }

        /// <summary>
        /// Adds a scene that needs to be loaded asynchronously.
        /// </summary>
        /// <param name="sceneName">The name of the scene.</param>
        public void EnqueueSceneForLoading(string sceneName)
        {
            var op = new SceneLoadOperation(sceneName, SceneLoadType.Load);
            operationQueue.Enqueue(op);
            loadOps.Add(op);
            // An operation enqueued while the queue is still being drained joins the current run;
            // once activation has begun, Reset discards it.
            totalOperations++;
        }

        /// <summary>
        /// Adds a scene that needs to be unloaded.
        /// </summary>
        /// <param name="sceneName">The name of the scene.</param>
        public void EnqueueSceneForUnloading(string sceneName)
        {
            // Unloads count toward totalOperations but add nothing to asyncOperations, so their
            // share of progress appears only when they run.
            operationQueue.Enqueue(new SceneLoadOperation(sceneName, SceneLoadType.Unload));
            totalOperations++;
        }

        /// <summary>
        /// Start the scene operations.
        /// </summary>
        /// <param name="loadingSceneName">Optional. A loading scene name that needs to be shown during loadiing.</param>
        /// <param name="minimumLoadTime">Minimum amount of time the sceneloader should take to load scenes.</param>
        public void Start(string loadingSceneName, float minimumLoadTime)
        {
            if (sceneloaderState != SceneLoaderState.Idle)
            {
                throw new SceneLoaderException("Cannot start sceneloader: It is busy.");
            }

            // An empty queue returns without touching time scale or priority, so no run starts and
            // OnOperationComplete is not raised.
            if (operationQueue.Count == 0)
            {
                return;
            }

            this.loadingSceneName = loadingSceneName;
            this.minimumLoadTime = minimumLoadTime;
            timeScaleOnStartLoad = UnityEngine.Time.timeScale;

            Application.backgroundLoadingPriority = loadPriority;
            // Pausing scaled time is why Tick measures elapsed time with unscaledDeltaTime.
            UnityEngine.Time.timeScale = 0;

            if (loadingSceneName != null)
            {
                sceneloaderState = SceneLoaderState.LoadingLoadScene;
                // LoadScene completes on a later frame, so the LoadingLoadScene state lets one
                // Tick pass before the queue is processed.
                SceneManager.LoadScene(loadingSceneName, LoadSceneMode.Additive);
            }
            else
            {
                sceneloaderState = SceneLoaderState.WaitingForNextOperation;
            }
        }

        /// <summary>
        /// Start the scene operations.
        /// </summary>
        /// <param name="minimumLoadTime">Minimum amount of time the sceneloader should take to load scenes.</param>
        public void Start(float minimumLoadTime)
        {
            // A null loading scene skips the LoadingLoadScene state.
            this.Start(null, minimumLoadTime);
        }

        /// <summary>
        /// Start the scene operations.
        /// </summary>
        public void Start()
        {
            this.Start(0);
        }

        /// <summary>
        /// Tick this instance.
        /// Use SceneLoaderState to trigger user methods that manipulates the scene load (optional).
        /// </summary>
        public void Tick()
        {
            // No time is counted while idle or while the loading scene comes up, so
            // minimumLoadTime is measured from the first queue step.
            if (sceneloaderState != SceneLoaderState.Idle && sceneloaderState != SceneLoaderState.LoadingLoadScene)
            {
                currentLoadTime += UnityEngine.Time.unscaledDeltaTime;
            }

            switch (sceneloaderState)
            {
                case SceneLoaderState.Idle:
                    // do nothing
                    break;
                case SceneLoaderState.LoadingLoadScene:
                    sceneloaderState = SceneLoaderState.WaitingForNextOperation;
                    break;
                case SceneLoaderState.WaitingForNextOperation:

                    // With the queue empty, StartActivatingScenes returns early until all loads
                    // are parked and the minimum time has passed, so this state repeats each Tick
                    // until then.
                    if (operationQueue.Count == 0)
                    {
                        StartActivatingScenes();
                    }
                    else
                    {
                        StartNextOperation();
                    }

                    break;
                case SceneLoaderState.ProcessingOperation:

                    WaitForOperationToComplete();
                    break;
                case SceneLoaderState.ActivatingScenes:
                    ActivateScenes();
                    break;
                default:
                    throw new SceneLoaderException("Invalid SceneloaderState.");
            }
        }

        private void StartNextOperation()
        {
            // A load then waits in ProcessingOperation, while an unload goes straight back to
            // WaitingForNextOperation, so each operation takes at least one Tick.
            currentOperation = operationQueue.Dequeue();

            switch (currentOperation.Type)
            {
                case SceneLoadType.Load:
                    StartNextOperationLoad();
                    break;
                case SceneLoadType.Unload:
                    DoNextOperationUnload();
                    break;
                default:
                    throw new SceneLoaderException("Invalid OperationType.");
            }
        }

        private void DoNextOperationUnload()
        {
            // Counted as complete at once because SceneManager.UnloadScene is synchronous.
            SceneManager.UnloadScene(currentOperation.SceneName);
            unloadOperationsCompleted++;
            sceneloaderState = SceneLoaderState.WaitingForNextOperation;
        }

        private void StartNextOperationLoad()
        {
            currentAsyncOperation = SceneManager.LoadSceneAsync(currentOperation.SceneName, LoadSceneMode.Additive);
            // Holding activation keeps the scene parked near 0.9 until StartActivatingScenes
            // releases every load together.
            currentAsyncOperation.allowSceneActivation = false;
            asyncOperations.Add(currentAsyncOperation);
            sceneloaderState = SceneLoaderState.ProcessingOperation;
        }

        private void WaitForOperationToComplete()
        {
            if(currentOperation == null)
            {
                throw new SceneLoaderException("Cannot handle operation: No operation set.");
            }
            if(currentAsyncOperation == null)
            {
                throw new SceneLoaderException("Cannot handle operation: No INTERNAL operation set.");
            }
            if(IsCurrentOperationReadyForActivation)
            {
                sceneloaderState = SceneLoaderState.WaitingForNextOperation;
            }
        }

        private void StartActivatingScenes()
        {
            // Both must hold: every load is parked or done, and at least minimumLoadTime seconds
            // of unscaled time have elapsed.
            if(!AllOperationsReadyForActivation || currentLoadTime < minimumLoadTime)
            {
                return;
            }
            sceneloaderState = SceneLoaderState.ActivatingScenes;
            currentOperation = null;
            currentAsyncOperation = null;

            foreach (AsyncOperation o in asyncOperations)
            {
                o.allowSceneActivation = true;
            }
        }

        private void ActivateScenes()
        {
            // Called every Tick in ActivatingScenes until Unity has finished activating each load.
            if (!AllOperationsDone)
            {
                return;
            }

            if (loadingSceneName != null)
            {
                // The loading scene is removed only after the loaded scenes are active, so it
                // stays on screen until then.
                SceneManager.UnloadScene(loadingSceneName);
            }

            if (unloadUnusedAssetsOnComplete)
            {
                Resources.UnloadUnusedAssets();
            }

            UnityEngine.Time.timeScale = timeScaleOnStartLoad;

            // Reset runs before EmitComplete, so a handler sees Idle and can enqueue and Start a
            // new run; Reset also sets Priority to Normal and UnloadUnusedAssetsOnComplete to
            // true.
            Reset();

            EmitComplete();
        }

        private void Reset()
        {
            sceneloaderState = SceneLoaderState.Idle;
            operationQueue = new Queue<SceneLoadOperation>();
            asyncOperations = new List<AsyncOperation>();
            loadOps = new List<SceneLoadOperation>();
            currentOperation = null;
            currentAsyncOperation = null;
            totalOperations = 0;
            unloadOperationsCompleted = 0;
            loadingSceneName = null;
            minimumLoadTime = 0;
            currentLoadTime = 0;
            unloadUnusedAssetsOnComplete = true;
            timeScaleOnStartLoad = 0;
            loadPriority = ThreadPriority.Normal;
        }

        private void EmitComplete()
        {
            // Subscribers are dropped before the handlers run, so each run is reported once, and a
            // handler that subscribes again (for a run it starts) is kept for the next run.
            EventHandler handlers = OnOperationComplete;
            OnOperationComplete = null;
            if(handlers != null)
            {
                handlers(this, new EventArgs());
            }
        }
    }
}
