using UnityEngine;

namespace Torrotec.Framework.Utilities
{
    /// <summary>
    /// Implements some physical characteristics about current client monitor.
    /// </summary>
    public static class Monitor
    {
        /// <summary>
        /// Buckets by diagonal inches: under 7 Small, under 12 Medium, otherwise Large. Example:
        /// 1920x1080 at 96 dpi gives sqrt(3686400 + 1166400) ≈ 2203 px, about 22.9 in, so Large.
        /// </summary>
        public static MonitorCategory Category
        {
            get
            {
                if (PhysicalDiagonal < 7)
                {
                    return MonitorCategory.Small;
                }

                if (PhysicalDiagonal < 12)
                {
                    return MonitorCategory.Medium;
                }

                return MonitorCategory.Large;
            }
        }	    
		
		private static int WidthSquared
        {
            get { return Screen.currentResolution.width * Screen.currentResolution.width; }
		}
		
		private static int HeightSquared
        {
            get { return Screen.currentResolution.height * Screen.currentResolution.height; }
        }

	    /// <summary>
	    /// Physical width in inches.
	    /// </summary>
	    public static float PhysicalWidth
	    {
		    get { return Screen.currentResolution.width / Screen.dpi; }
	    }

        /// <summary>
	    /// Physical height in inches.
	    /// </summary>
	    public static float PhysicalHeight
	    {
		    get { return Screen.currentResolution.height / Screen.dpi; }
	    }
	
	    /// <summary>
	    /// Physical diagnoal size in inches.
	    /// </summary>
	    public static float PhysicalDiagonal
        {
            // currentResolution is the screen's resolution, not the window's. Screen.dpi is 0 when
            // Unity cannot read it; the float division then gives infinity, which lands in Large.
            get { return Mathf.Sqrt(WidthSquared + HeightSquared) / Screen.dpi; }
	    }
    }
}
