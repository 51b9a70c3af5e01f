/*
 * Holds a major.minor.patch triple, parsed from or printed as text such as '1.4.2'. It orders
 * triples by comparing major, then minor, then patch as integers. The Bump methods change the
 * instance in place, so code that needs a fixed copy builds a new one from ToString.
 */
using System;

namespace Torrotec.Framework
{
    public class SymanticVersion
    {
        private int major;
        private int minor;
        private int patch;

        public SymanticVersion(int major, int minor, int patch)
        {
            this.major = major;
            this.minor = minor;
            this.patch = patch;
        }

        public SymanticVersion(string version)
        {
            var split = version.Split('.');
            if (split.Length != 3)
            {
                throw new Exception("string is not a valid symantic version.");
            }
            if (!int.TryParse(split[0], out major))
            {
                throw new Exception("not a valid major version.");
            }
            if (!int.TryParse(split[1], out minor))
            {
                throw new Exception("not a valid major version.");
            }
            if (!int.TryParse(split[2], out patch))
            {
                throw new Exception("not a valid major version.");
            }
        }

        #region Binary Operators

        /// <summary>
        /// Any exception from the constructor, null input included, yields false, so this never
        /// throws.
        /// </summary>
        public static bool IsValid(string symanticVersion)
        {
            try
            {
                new SymanticVersion(symanticVersion);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The first differing component decides, compared numerically. 1.10.0 &gt; 1.9.7 is true
        /// because minor 10 &gt; 9, although the text would sort the other way. Equal triples give
        /// false.
        /// </summary>
        public static bool operator >(SymanticVersion x, SymanticVersion y)
        {
            if (x.major > y.major)
            {
                return true;
            }
            if (x.major < y.major)
            {
                return false;
            }
            if (x.minor > y.minor)
            {
                return true;
            }
            if (x.minor < y.minor)
            {
                return false;
            }
            if (x.patch > y.patch)
            {
                return true;
            }
            if (x.patch < y.patch)
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// Built from == and &gt;, so it agrees with the component-wise order: 2.0.0 &gt;= 2.0.0
        /// and 2.1.0 &gt;= 2.0.9 are both true.
        /// </summary>
        public static bool operator >=(SymanticVersion x, SymanticVersion y)
        {
            if (x == y)
            {
                return true;
            }
            if (x > y)
            {
                return true;
            }
            return false;
        }

        public static bool operator <=(SymanticVersion x, SymanticVersion y)
        {
            if (x == y)
            {
                return true;
            }
            if (x < y)
            {
                return true;
            }
            return false;
        }

        public static bool operator <(SymanticVersion x, SymanticVersion y)
        {
            if (x.major < y.major)
            {
                return true;
            }
            if (x.major > y.major)
            {
                return false;
            }
            if (x.minor < y.minor)
            {
                return true;
            }
            if (x.minor > y.minor)
            {
                return false;
            }
            if (x.patch < y.patch)
            {
                return true;
            }
            if (x.patch > y.patch)
            {
                return false;
            }
            return false;
        }

        public static bool operator ==(SymanticVersion x, SymanticVersion y)
        {
            if ((x.major == y.major) && (x.minor == y.minor) && (x.patch == y.patch))
            {
                return true;
            }
            return false;
        }

        public static bool operator !=(SymanticVersion x, SymanticVersion y)
        {
            if ((x.major == y.major) && (x.minor == y.minor) && (x.patch == y.patch))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A non-SymanticVersion argument makes the cast throw, and a null one makes == dereference
        /// null. Both are caught and give false.
        /// </summary>
        public override bool Equals(object o)
        {
            try
            {
                return this == (SymanticVersion) o;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Equal triples give equal hashes, but different ones can collide: 1.2.3 and 3.2.1 both
        /// give 0. Since the Bump methods change the fields, an instance used as a dictionary key
        /// must not be bumped.
        /// </summary>
        public override int GetHashCode()
        {
            return major ^ minor ^ patch;
        }

        #endregion

        public int Major
        {
            get { return major; }
        }

        public int Minor
        {
            get { return minor; }
        }

        public int Patch
        {
            get { return patch; }
        }

        /// <summary>
        /// Lower components reset: 1.4.7 becomes 2.0.0.
        /// </summary>
        public void BumpMajor()
        {
            major++;
            minor = 0;
            patch = 0;
        }

        /// <summary>
        /// 1.4.7 becomes 1.5.0.
        /// </summary>
        public void BumpMinor()
        {
            minor++;
            patch = 0;
        }

        /// <summary>
        /// 1.4.7 becomes 1.4.8; major and minor are kept.
        /// </summary>
        public void BumpPatch()
        {
            patch++;
        }

        /// <summary>
        /// Yields text that the string constructor parses back to an equal value.
        /// </summary>
        public override string ToString()
        {
            return major + "." + minor + "." + patch;
        }
    }
}
