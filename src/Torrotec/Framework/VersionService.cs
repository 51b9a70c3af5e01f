/*
 * Reads the application's version from CurrentBundleVersion and the version last recorded on the
 * device from version.txt in persistentDataPath, stored as 'version/build'. A first run writes the
 * current values, so both sides match. Callers compare the two after Load, and MigrationDone
 * records the current version once their migration work has finished.
 */
using System.IO;
using UnityEngine;

namespace Torrotec.Framework
{
    public class VersionService
    {
        public delegate void VersionLoaded();
        protected SymanticVersion applicationVersion;
        protected SymanticVersion savedVersion;

        protected int buildVersion;
        protected int savedBuildNumber;

        private VersionLoaded versionLoaded;

        public VersionService()
        {
        }

        public SymanticVersion ApplicationVersion
        {
            get { return applicationVersion; }
        }

        public SymanticVersion SavedVersion
        {
            get { return savedVersion; }
            internal set { savedVersion = value; }
        }

        public int BuildNumber
        {
            get { return buildVersion; }
        }

        public int SavedBuildNumber
        {
            get { return savedBuildNumber; }
            internal set { savedBuildNumber = value; }
        }

        public VersionLoaded internal_VersionLoaded
        {
            get { return versionLoaded; }
            internal set { versionLoaded = value; }
        }

        /// <summary>
        /// The stored delegate is invoked at the end of this call, before it returns, so it sees
        /// both versions already set.
        /// </summary>
        public void Load(VersionLoaded versionLoaded)
        {
            this.versionLoaded = versionLoaded;
            try
            {
                applicationVersion = new SymanticVersion(CurrentBundleVersion.version);
                buildVersion = CurrentBundleVersion.build;
            }
            catch
            {
                // Any failure reading or parsing the bundle version becomes this generic
                // exception.
                throw new System.Exception("Set application version, bundle version and build number.");
            }
            var versionPath = Path.Combine(Application.persistentDataPath, "version.txt");
            if (!File.Exists(versionPath))
            {
                Utilities.IO.WriteAllText(versionPath, CurrentBundleVersion.version + "/" + CurrentBundleVersion.build);
            }
            var versionText = File.ReadAllText(versionPath);
            // '1.2.3/45' gives 1.2.3 and build 45. Text without '/' holds only a version, and the
            // build is then -1.
            if (versionText.Contains("/"))
            {
                savedVersion = new SymanticVersion(versionText.Split('/')[0]);
                savedBuildNumber = int.Parse(versionText.Split('/')[1]);
            }
            else
            {
                savedVersion = new SymanticVersion(versionText);
                savedBuildNumber = -1;
            }
            this.versionLoaded();
        }

        public void MigrationDone()
        {
            // Rebuilt from text so savedVersion is a separate instance from applicationVersion,
            // and Bump calls on one leave the other unchanged.
            savedVersion = new SymanticVersion(applicationVersion.ToString());
            savedBuildNumber = buildVersion;
            var versionPath = Path.Combine(Application.persistentDataPath, "version.txt");
            Utilities.IO.WriteAllText(versionPath, savedVersion + "/" + savedBuildNumber);
        }
    }
}
