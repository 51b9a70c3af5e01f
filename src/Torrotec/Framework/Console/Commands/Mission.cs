namespace Torrotec.Framework.Console.Commands
{
    using Zenject;

    /// <summary>
    /// Offers a console command that reports the loaded mission's name, or a notice when no mission
    /// has started.
    /// </summary>
    public class Mission : ICommandClass
    {
        [Inject]
        IMissionService missionService;

        [Command("Returns the current mission")]
        public string CurrentMission ()
        {
            // LoadedMission is read only after IsMissionStarted is true.
            if (!missionService.IsMissionStarted) {
                return "No mission started.";
            } else {
                return missionService.LoadedMission.Name;
            }
        }
    }
}
