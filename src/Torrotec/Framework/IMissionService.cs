using System;
using System.Collections.Generic;

namespace Torrotec.Framework
{
    /// <summary>
    /// Loads, starts and ends missions.
    /// </summary>
    public interface IMissionService
    {
        Mission LoadedMission { get; }

        Mission PreviousMission { get; }

        bool IsMissionStarted { get; }

        IEnumerable<Mission> All();

        IEnumerable<Mission> AllEnabled();

        Mission GetMission(Guid id);

        Mission GetMission(string name);

        void LoadMission(Guid id);

        void LoadMission(string name);

        void StartMission();

        void EndMission(MissionResult missionResult);
    }
}
