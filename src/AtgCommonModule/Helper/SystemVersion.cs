/*
 * Represents a four-part major.minor.build.revision version with a beta flag, built from a
 * generated VersionInfo, from numbers or from text. It is ordered against other system versions
 * and against SemanticVersion, and beta versions sort below releases with the same numbers.
 * Against a SemanticVersion, only Major, Minor and Build (as Patch) are compared before the beta
 * flag.
 */
using System;
using System.Text.RegularExpressions;
using PelraVia.GeneratedCode;

namespace AtgCommonModule.Helper;

public class SystemVersion : AbstractVersion
{
    public int Build { get; }
    public int Revision { get; }
    public override bool IsBetaVersion { get; }

    /// <summary>
    /// A negative Major in VersionInfo marks a beta build: -3 becomes Major 3 with IsBetaVersion
    /// true. The other parts are copied without range checks.
    /// </summary>
    public SystemVersion(VersionInfo versionInfo)
    {
        if (versionInfo.Major < 0)
        {
            Major = -versionInfo.Major;
            IsBetaVersion = true;
        }
        else
        {
            Major = versionInfo.Major;
            IsBetaVersion = false;
        }
        Minor = versionInfo.Minor;
        Build = versionInfo.Build;
        Revision = versionInfo.Revision;
    }

    public SystemVersion(int major, int minor, int build, int revision, bool isBeta)
    {
        if (major < 0)
        {
            throw new ArgumentOutOfRangeException(nameof(major));
        }

        if (minor < 0)
        {
            throw new ArgumentOutOfRangeException(nameof(minor));
        }

        if (build < 0)
        {
            throw new ArgumentOutOfRangeException(nameof(build));
        }

        if (revision < 0)
        {
            throw new ArgumentOutOfRangeException(nameof(revision));
        }

        Major = major;
        Minor = minor;
        Build = build;
        Revision = revision;
        IsBetaVersion = isBeta;
    }

    public static bool TryParse(string? version, out SystemVersion? systemVersion)
    {
        systemVersion = null;
        bool isBetaVersion = false;
        Regex regex =
            new Regex(
                @"^[a-zA-Z'\s]*(?<sign>-)?(?<major>\d+)\.(?<minor>\d+)\.(?<build>\d+)\.(?<revision>\d+)'?(?<beta>_Beta)?[a-zA-Z0-9_']*$");

        if (string.IsNullOrEmpty(version)) return false;

        Match evaluator = regex.Match(version);

        if (evaluator.Success)
        {
            int major = int.Parse(evaluator.Groups["major"].Value);
            int minor = int.Parse(evaluator.Groups["minor"].Value);
            int build = int.Parse(evaluator.Groups["build"].Value);
            int revision = int.Parse(evaluator.Groups["revision"].Value);
            if (evaluator.Groups["sign"].Success || evaluator.Groups["beta"].Success)
            {
                isBetaVersion = true;
            }

            systemVersion = new SystemVersion(major, minor, build, revision, isBetaVersion);
            return true;
        }

        return false;
    }

    public override string ToString()
    {
        return $"{Major}.{Minor}.{Build}.{Revision}{(IsBetaVersion ? "-beta" : "")}";
    }

    public override int CompareTo(object? obj)
    {
        if (obj == null) throw new ArgumentNullException(nameof(obj));

        if (obj is SystemVersion systemVersion)
        {
            return CompareTo(systemVersion);
        }

        if (obj is SemanticVersion semVersion)
        {
            int val = Major.CompareTo(semVersion.Major);
            if (val != 0) return val;

            val = Minor.CompareTo(semVersion.Minor);
            if (val != 0) return val;

            val = Build.CompareTo(semVersion.Patch);
            if (val != 0) return val;

            if (IsBetaVersion != semVersion.IsBetaVersion)
            {
                return IsBetaVersion ? -1 : 1;
            }

            return 0;
        }
        throw new ArgumentException("Arg_MustBeAbstractVersion");
    }

    private int CompareTo(SystemVersion? other)
    {
        if (other == null) throw new ArgumentNullException(nameof(other));

        int val = Major.CompareTo(other.Major);
        if (val != 0) return val;

        val = Minor.CompareTo(other.Minor);
        if (val != 0) return val;

        val = Build.CompareTo(other.Build);
        if (val != 0) return val;

        val = Revision.CompareTo(other.Revision);
        if (val != 0) return val;
        if (IsBetaVersion != other.IsBetaVersion)
        {
            return IsBetaVersion ? -1 : 1;
        }

        return 0;
    }

    /// <summary>
    /// Equality follows CompareTo on SystemVersion only, so a SemanticVersion is never equal even
    /// when CompareTo gives zero.
    /// </summary>
    public override bool Equals(object? obj)
    {
        return obj is SystemVersion semVer && semVer.CompareTo(this) == 0;
    }

    public override int GetHashCode()
    {
        unchecked
        {
            int hash = 17;
            hash = hash * 31 + Major.GetHashCode();
            hash = hash * 31 + Minor.GetHashCode();
            hash = hash * 31 + Build.GetHashCode();
            hash = hash * 31 + Revision.GetHashCode();
            hash = hash * 31 + IsBetaVersion.GetHashCode();
            return hash;
        }
    }
}
