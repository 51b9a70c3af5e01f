/*
 * Bundles the scene name configuration with the shared scene loader, so that controllers receive
 * both through one injected object. Both references are set only by the constructor.
 */
namespace Torrotec.Framework
{
    public class SceneControl
    {
        SceneConfiguration scenes;
        SceneLoader sceneLoader;
        public SceneControl(SceneConfiguration scenes, SceneLoader sceneLoader)
        {
            this.scenes = scenes;
            this.sceneLoader = sceneLoader;
        }

        public SceneConfiguration Scenes
        {
            get { return scenes; }
        }

        public SceneLoader Loader
        {
            get { return sceneLoader; }
        }
    }
}
