// Stand-in for the Unity engine: UnityEngine.SystemInfo, the device's description. This machine
// has no graphics device (the engine's null device) and no sensors.
namespace UnityEngine
{
    public static class SystemInfo
    {
        /// <summary>
        /// Gives the OS architecture here, while Unity gives the device's hardware model.
        /// </summary>
        public static string deviceModel
        {
            get { return System.Runtime.InteropServices.RuntimeInformation.OSArchitecture.ToString(); }
        }

        public static string deviceName
        {
            get { return System.Environment.MachineName; }
        }

        /// <summary>
        /// A string here, whereas Unity's deviceType, graphicsDeviceType and npotSupport return
        /// enum values.
        /// </summary>
        public static string deviceType
        {
            get { return "Desktop"; }
        }

        public static int graphicsDeviceID
        {
            get { return 0; }
        }

        public static string graphicsDeviceName
        {
            get { return "Null Device"; }
        }

        public static string graphicsDeviceType
        {
            get { return "Null"; }
        }

        public static string graphicsDeviceVendor
        {
            get { return string.Empty; }
        }

        public static int graphicsDeviceVendorID
        {
            get { return 0; }
        }

        public static string graphicsDeviceVersion
        {
            get { return "NULL 1.0 [1.0]"; }
        }

        public static int graphicsMemorySize
        {
            get { return 0; }
        }

        public static bool graphicsMultiThreaded
        {
            get { return false; }
        }

        public static int graphicsShaderLevel
        {
            get { return 0; }
        }

        public static int maxTextureSize
        {
            get { return 0; }
        }

        public static string npotSupport
        {
            get { return "None"; }
        }

        public static string operatingSystem
        {
            get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; }
        }

        public static int processorCount
        {
            get { return System.Environment.ProcessorCount; }
        }

        /// <summary>
        /// Gives only the architecture name, while Unity gives the processor's name.
        /// </summary>
        public static string processorType
        {
            get { return System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString(); }
        }

        public static int supportedRenderTargetCount
        {
            get { return 0; }
        }

        public static bool supports3DTextures
        {
            get { return false; }
        }

        public static bool supportsAccelerometer
        {
            get { return false; }
        }

        public static bool supportsComputeShaders
        {
            get { return false; }
        }

        public static bool supportsGyroscope
        {
            get { return false; }
        }

        public static bool supportsImageEffects
        {
            get { return false; }
        }

        public static bool supportsInstancing
        {
            get { return false; }
        }

        public static bool supportsLocationService
        {
            get { return false; }
        }

        public static bool supportsRenderTextures
        {
            get { return false; }
        }

        public static bool supportsRenderToCubemap
        {
            get { return false; }
        }

        public static bool supportsShadows
        {
            get { return false; }
        }

        public static bool supportsSparseTextures
        {
            get { return false; }
        }

        public static int supportsStencil
        {
            get { return 0; }
        }

        public static bool supportsVibration
        {
            get { return false; }
        }

        /// <summary>
        /// Gives the memory the garbage collector reports as available, in MB (1024 × 1024 bytes),
        /// while Unity reports the system's physical memory.
        /// </summary>
        public static int systemMemorySize
        {
            get { return (int)(System.GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); }
        }
    }
}
