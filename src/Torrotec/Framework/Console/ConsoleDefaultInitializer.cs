/*
 * When Zenject injects this component, it registers the Global, User, Session and Mission command
 * classes with the CommandService so the console can find their commands.
 */
using UnityEngine;
using Zenject;
using Torrotec.Framework.Console.Commands;

namespace Torrotec.Framework.Console
{
    public class ConsoleDefaultInitializer : MonoBehaviour
    {
        [Inject]
        public void MonoConstructor(CommandService commandService, Global global, Commands.User user, Session session, Commands.Mission mission)
        {
            commandService.AddCommandClass(global);
            commandService.AddCommandClass(user);
            commandService.AddCommandClass(session);
            commandService.AddCommandClass(mission);
        }
    }
}
