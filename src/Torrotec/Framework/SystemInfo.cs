/*
 * Serializable snapshot of the device's hardware and platform capabilities, copied from Unity's
 * SystemInfo when an instance is constructed. Enum values are stored as their member names, so the
 * snapshot holds only strings, numbers and flags. deviceUniqueIdentifier does not hold Unity's
 * device id. It holds an installation id kept in game preferences: the first construction creates
 * and saves one, and later constructions reuse it, so the id stays the same for an installation
 * until its preferences are cleared.
 */
using Torrotec.Framework.Database;
using UnityEngine;
using System;

namespace Torrotec.Framework
{
    [Serializable]
    public class SystemInfo
    {
        public string deviceModel;

        public string deviceName;

        public string deviceType;

        public string deviceUniqueIdentifier;

        public int graphicsDeviceID;

        public string graphicsDeviceName;

        public string graphicsDeviceType;

        public string graphicsDeviceVendor;

        public int graphicsDeviceVendorID;

        public string graphicsDeviceVersion;

        /// <summary>
        /// Video memory in megabytes, as Unity reports it.
        /// </summary>
        public int graphicsMemorySize;

        public bool graphicsMultiThreaded;

        public int graphicsShaderLevel;

        public int maxTextureSize;

        public string npotSupport;

        public string operatingSystem;

        public int processorCount;

        public string processorType;

        public int supportedRenderTargetCount;

        public bool supports3DTextures;

        public bool supportsAccelerometer;

        public bool supportsComputeShaders;

        public bool supportsGyroscope;

        public bool supportsImageEffects;

        public bool supportsInstancing;

        public bool supportsLocationService;

        public bool supportsRenderTextures;

        public bool supportsRenderToCubemap;

        public bool supportsShadows;

        public bool supportsSparseTextures;

        /// <summary>
        /// Unity exposes this as an int rather than a bool, so it is kept as an int.
        /// </summary>
        public int supportsStencil;

        public bool supportsVibration;

        /// <summary>
        /// System memory in megabytes, as Unity reports it.
        /// </summary>
        public int systemMemorySize;

        /// <summary>
        /// Preference key under which the installation id is stored. Changing it makes every
        /// installation generate a new id on its next construction.
        /// </summary>
        public const string InstallationIdKey = "installationId";

        /// <summary>
        /// Not free of side effects: the first construction writes to the game preferences.
        /// </summary>
        public SystemInfo(IGamePreferenceService gamePreferenceService)
        {
            GamePreferences prefs = gamePreferenceService.GetGamePreferences();

            Guid installationId;

            // Reuses the saved id when present, so repeated constructions report the same
            // identifier.
            if (prefs.GuidExists(InstallationIdKey))
            {
                installationId = prefs.GetGuid(InstallationIdKey);
            }
            else
            {
                installationId = Guid.NewGuid();
                prefs.SetGuid(InstallationIdKey, installationId);

                // Saving right away means the next construction finds the new id instead of
                // generating another one.
                gamePreferenceService.UpdateGamePreferences();
            }

            // Values are read once here; later changes to the hardware or settings are not
            // reflected in this instance.
            this.deviceModel = UnityEngine.SystemInfo.deviceModel;
            this.deviceName = UnityEngine.SystemInfo.deviceName;
            // ToString gives the enum member name.
            this.deviceType = UnityEngine.SystemInfo.deviceType.ToString();
            // Holds the installation id from the preferences, not Unity's device identifier.
            this.deviceUniqueIdentifier = installationId.ToString();
            this.graphicsDeviceID = UnityEngine.SystemInfo.graphicsDeviceID;
            this.graphicsDeviceName = UnityEngine.SystemInfo.graphicsDeviceName;
            this.graphicsDeviceType = UnityEngine.SystemInfo.graphicsDeviceType.ToString();
            this.graphicsDeviceVendor = UnityEngine.SystemInfo.graphicsDeviceVendor;
            this.graphicsDeviceVendorID = UnityEngine.SystemInfo.graphicsDeviceVendorID;
            this.graphicsDeviceVersion = UnityEngine.SystemInfo.graphicsDeviceVersion;
            this.graphicsMemorySize = UnityEngine.SystemInfo.graphicsMemorySize;
            this.graphicsMultiThreaded = UnityEngine.SystemInfo.graphicsMultiThreaded;
            this.graphicsShaderLevel = UnityEngine.SystemInfo.graphicsShaderLevel;
            this.maxTextureSize = UnityEngine.SystemInfo.maxTextureSize;
            this.npotSupport = UnityEngine.SystemInfo.npotSupport.ToString();
            this.operatingSystem = UnityEngine.SystemInfo.operatingSystem;
            this.processorCount = UnityEngine.SystemInfo.processorCount;
            this.processorType = UnityEngine.SystemInfo.processorType;
            this.supportedRenderTargetCount = UnityEngine.SystemInfo.supportedRenderTargetCount;
            this.supports3DTextures = UnityEngine.SystemInfo.supports3DTextures;
            this.supportsAccelerometer = UnityEngine.SystemInfo.supportsAccelerometer;
            this.supportsComputeShaders = UnityEngine.SystemInfo.supportsComputeShaders;
            this.supportsGyroscope = UnityEngine.SystemInfo.supportsGyroscope;
            this.supportsImageEffects = UnityEngine.SystemInfo.supportsImageEffects;
            this.supportsInstancing = UnityEngine.SystemInfo.supportsInstancing;
            this.supportsLocationService = UnityEngine.SystemInfo.supportsLocationService;
            this.supportsRenderTextures = UnityEngine.SystemInfo.supportsRenderTextures;
            this.supportsRenderToCubemap = UnityEngine.SystemInfo.supportsRenderToCubemap;
            this.supportsShadows = UnityEngine.SystemInfo.supportsShadows;
            this.supportsSparseTextures = UnityEngine.SystemInfo.supportsSparseTextures;
            this.supportsStencil = UnityEngine.SystemInfo.supportsStencil;
            this.supportsVibration = UnityEngine.SystemInfo.supportsVibration;
            this.systemMemorySize = UnityEngine.SystemInfo.systemMemorySize;
        }
    }
}
