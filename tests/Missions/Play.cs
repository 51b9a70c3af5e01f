/*
 * Drives the game's services the way screens and mini-games do: logging a player in, starting a
 * mission with its first objective, playing a whole mission with given scores, adding UI children
 * and loading scenes. Every helper resolves services from the run's container; LogIn first waits
 * for the login scene, so a freshly constructed run can be passed to it directly.
 */
using System;
using System.Linq;
using Torrotec.Framework;
using Torrotec.Framework.API;
using UnityEngine;

namespace Game.Tests.Missions
{
    // What the login screen and a mini-game do through the services: log a player in, play a mission.
    internal static class Play
    {
        /// <summary>
        /// These are two fixed player ids. LogIn uses the first by default and picks the display
        /// name by id.
        /// </summary>
        public const string Anna = "3d16fad3-8a25-48fb-b006-44f40cff5d64", Ben = "2b597c99-9865-46ef-b3de-5d9385dc1faa";

        public static User LogIn(GameRun run, string id = Anna)
        {
            run.RunUntil(() => run.IsLoaded(run.Scenes.LoginScene));
            var users = run.Container.Resolve<IUserService>();
            // The stored user is given a current group id and saved again before login, so the
            // player logs in with a group. StartTests creates a group with this same id.
            var user = users.Update(null, null, new UserDTO { Id = id, DisplayName = id == Anna ? "Anna Cook" : "Ben Baker" }, "token");
            user.CurrentGroupId = new Guid("5b4d1407-2872-44a6-822c-ac9cce1f2396");
            users.Update(user);
            run.Container.Resolve<IPlayerService>().Login(user, AuthenticationType.Remote);
            return user;
        }

        public static void Start(GameRun run, int number)
        {
            var missions = run.Container.Resolve<IMissionService>();
            // First throws if no enabled mission has this number.
            missions.LoadMission(missions.AllEnabled().First(m => m.Number == number).Id);
            missions.StartMission();
            // Objective 1 starts together with the mission, so Mission's first score goes to this
            // objective.
            run.Container.Resolve<IObjectiveService>().StartObjective(missions.LoadedMission, 1);
        }

        // Plays mission `number` to the end as GlobalGameController does, with one objective per score.
        public static void Mission(GameRun run, int number, MissionResult result, params int[] scores)
        {
            var missions = run.Container.Resolve<IMissionService>();
            var objectives = run.Container.Resolve<IObjectiveService>();
            Start(run, number);
            for (var i = 0; i < scores.Length; i++)
            {
                // Start already opened the first objective, so only the later scores need a new
                // one. For example, scores {200, 300} give two objectives.
                if (i > 0)
                {
                    objectives.StartObjective(missions.LoadedMission, 1);
                }
                // The score is set before EndObjective so the objective being ended records it.
                run.Container.Resolve<ISaveDataService>().CurrentObjectiveScore = scores[i];
                objectives.EndObjective(result);
            }
            missions.EndMission(result);
        }

        public static T Child<T>(GameObject parent, string name) where T : Component
        {
            var child = new GameObject(name, typeof(RectTransform), typeof(T));
            // Passing false keeps the local layout rather than the world position, so the child
            // sits inside the parent's RectTransform.
            child.transform.SetParent(parent.transform, false);
            return child.GetComponent<T>();
        }

        // Loads scenes through the game's scene loader, as the menus do.
        public static void Load(GameRun run, params string[] scenes)
        {
            var loader = run.Container.Resolve<SceneControl>().Loader;
            foreach (var scene in scenes)
            {
                loader.EnqueueSceneForLoading(scene);
            }
            // All scenes are queued first and the loader starts once; the helper then waits until
            // every one reports loaded.
            loader.Start();
            run.RunUntil(() => scenes.All(run.IsLoaded));
        }
    }
}
