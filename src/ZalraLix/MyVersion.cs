/*
 * Represents a four-part version number and orders versions part by part: Major first, then Minor,
 * Build and Revision. The four-argument IsLowerThan does the ordering. CompareTo, IsLowerOrEqual
 * and the MyVersion overload all build on it together with Equals, so changing it changes all of
 * them. A string or System.Version is converted with any unset Build or Revision set to zero.
 */
using System;
using System.Reflection;

namespace ZalraLix
{
    
    [Obfuscation(Feature = "renaming", ApplyToMembers = true)]
    [Serializable]
    public class MyVersion:IComparable<MyVersion>,IEquatable<MyVersion>
    {
        public MyVersion(string v)
            : this(new Version(v)) {
        }

        public MyVersion(System.Version objToCopy)
        {
            Major = objToCopy.Major;
            Minor = objToCopy.Minor;
            Build = objToCopy.Build;
            Revision = objToCopy.Revision;
            Minor = Math.Max(0, Minor);
            Build = Math.Max(0, Build);
            Revision = Math.Max(0, Revision);
        }


        /// <summary>
        /// Revision keeps its default of 0.
        /// </summary>
        public MyVersion(int maj, int min, int build)
        {
            Major = maj;
            Minor = min;
            Build = build;
        }

        /// <summary>
        /// Only Major and Minor are compared. For example, 1.5.9 is lower than (1, 6) but not lower
        /// than (1, 5).
        /// </summary>
        public bool IsLowerThan(int other_major, int other_minor)
        {
            if (Major < other_major) {
                return true;
            }
            if (Major == other_major) {
                if (Minor < other_minor) {
                    return true;
                }
            }
            return false;
        }

        public bool IsLowerThan(int other_major, int other_minor, int other_build,int other_revision)
        {
            if (Major < other_major) {
                return true;
            }
            if (Major == other_major) {
                if (Minor < other_minor) {
                    return true;
                }
                if (Minor == other_minor) {
                    if (Build < other_build) {
                        return true;
                    }
                    if (Build == other_build)
                    {
                        if (Revision < other_revision)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public bool IsLowerOrEqual(MyVersion other) {
            return IsLowerThan(other) || Equals(other);
        }

        public bool IsLowerThan(MyVersion other)
        {
            return IsLowerThan(other.Major,other.Minor,other.Build,other.Revision);
        }

        public bool IsLowerThanMajorMinor(MyVersion myVersion)
        {
            return IsLowerThan(myVersion.Major,myVersion.Minor);
        }

        public MyVersion() {
        }

        public int Major { get; set; }
        public int Minor { get; set; }
        public int Build { get; set; }
        public int Revision { get; set; }

        public override string ToString()
        {
            string s = Major + "." + Minor + "." + Build;
            if (Revision != 0) {
                s = s + "." + Revision;
            }
            return s;
        }

        /// <summary>
        /// Any version that is neither lower nor equal is reported as greater.
        /// </summary>
        public int CompareTo(MyVersion obj) {
            if (IsLowerThan(obj)) {
                return -1;
            }
            if (Equals(obj)) {
                return 0;
            }
            return 1;
        }

        public override int GetHashCode() {
            int h = Major;
            return h.GetHashCode() ^ Minor.GetHashCode() ^ Build.GetHashCode() ^ Revision.GetHashCode();
        }

        /// <summary>
        /// Any argument that is not a MyVersion, including null, compares unequal.
        /// </summary>
        public override bool Equals(object obj) {
            if (!(obj is MyVersion)) {
                return false;
            }
            else {
                return Equals((MyVersion)obj);
            }
        }

        public bool Equals(MyVersion other)
        {
            return Major == other.Major && Minor == other.Minor && Build == other.Build && Revision == other.Revision;
        }
    }
}
