// Stand-in for Zenject (SceneContext): the component that joins a scene. When its scene loads it
// awakes before the scene's other components and makes the scene's container: a child of the
// container given by ZenjectSceneLoader, else of the first scene context's (the project-wide
// one), else the project-wide one itself. It runs its installers, makes their NonLazy values,
// and injects the scene's behaviours as they were before installing; a behaviour whose
// dependencies are not bound yet (the framework binds most services once the database opens) is
// kept disabled and injected in a later frame, when they are. Every frame it ticks the
// container's ITickable services.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    [DefaultExecutionOrder(-9999)]
    public class SceneContext : MonoBehaviour
    {
        private static SceneContext project;

        public List<MonoInstaller> Installers = new List<MonoInstaller>();

        private readonly List<MonoBehaviour> waiting = new List<MonoBehaviour>();

        public DiContainer Container { get; private set; }

        private void Awake()
        {
            var parent = ZenjectSceneLoader.TakeParent(gameObject.scene.name) ?? (project != null ? project.Container : null);
            Container = new DiContainer(parent);
            Container.scene = gameObject.scene;
            if (parent == null)
            {
                project = this;
            }
            Container.Bind<ZenjectSceneLoader>().FromInstance(new ZenjectSceneLoader(Container));
            var sceneBehaviours = gameObject.scene.GetRootGameObjects()
                .SelectMany(g => g.GetComponentsInChildren<MonoBehaviour>(true))
                .Where(b => b != this && !(b is MonoInstaller)).ToList();
            Container.BeginInstall();
            foreach (var installer in Installers)
            {
                installer.Install(Container);
            }
            Container.EndInstall();
            foreach (var behaviour in sceneBehaviours)
            {
                if (Container.CanInject(behaviour))
                {
                    Container.Inject(behaviour);
                }
                else if (behaviour.enabled)
                {
                    behaviour.enabled = false;
                    waiting.Add(behaviour);
                }
            }
        }

        private void Update()
        {
            foreach (var behaviour in waiting.Where(b => b != null && Container.CanInject(b)).ToList())
            {
                waiting.Remove(behaviour);
                Container.Inject(behaviour);
                behaviour.enabled = true;
            }
            foreach (ITickable tickable in Container.ResolveOwn(typeof(ITickable)))
            {
                tickable.Tick();
            }
        }
    }
}
