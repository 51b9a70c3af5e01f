using System;
using Torrotec.Framework.JWT;
using Torrotec.Framework.Utilities;
using Zenject;

namespace Torrotec.Framework
{
    /// <summary>
    /// Detects whether a referring Browser context has passed widget data.
    /// If so, the widget extracts the passed data.
    /// </summary>
    public class WidgetDataHandler : IWidgetDataHandler
    {
        IRequestParameters requestParameters;

        [Inject]
        public void MonoConstructor(IRequestParameters requestParameters)
        {
            this.requestParameters = requestParameters;
        }

        public bool HasWidgetData {
            get
            {
                return requestParameters.HasKey("widgetInputData");
            }
        }

        /// <summary>
        /// GetValue throws when the key is absent, so read this only after HasWidgetData is true.
        /// </summary>
        public string WidgetData {
            get
            {
                return requestParameters.GetValue("widgetInputData");
            }
        }

        /// <summary>
        /// True with the mission's id when the widget data names a mission to play.
        /// </summary>
        public bool IsSingleMissionGame(out Guid missionId)
        {
            missionId = Guid.Empty;
            if (!HasWidgetData)
            {
                return false;
            }
            var mission = JsonWebToken.Decode(WidgetData, string.Empty, false).JsonDeserialize<API.WidgetInputDTO>().Data.Mission;
            return mission != null && !string.IsNullOrEmpty(mission.id) && Guid.TryParse(mission.id, out missionId);
        }
    }
}
