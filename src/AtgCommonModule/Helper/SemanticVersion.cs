/*
 * Represents a major.minor.patch version with optional pre-release and build-metadata tags, built
 * from numbers or parsed from text. It is ordered against other semantic versions and against
 * four-part SystemVersion values, and either tag marks it as beta. Two semantic versions are
 * compared by their numbers, then by the pre-release tag, and build metadata is ignored. Against a
 * SystemVersion, Patch is matched to Build, Revision is skipped, and beta ranks below non-beta.
 */
using System;
using System.Text.RegularExpressions;

namespace AtgCommonModule.Helper;

public class SemanticVersion : AbstractVersion
{
    public int Patch { get; }
    public string? PreRelease { get; }
    public string? BuildMetadata { get; }
    public override bool IsBetaVersion => !string.IsNullOrEmpty(PreRelease) || !string.IsNullOrEmpty(BuildMetadata);

    /// <summary>
    /// Each number must be zero or more; the tags are stored as given, with no format check.
    /// </summary>
    public SemanticVersion(int major, int minor, int patch, string? preRelease = null, string? buildMetadata = null)
    {
        if (major < 0)
        {
            throw new ArgumentOutOfRangeException(nameof(major));
        }

        if (minor < 0)
        {
            throw new ArgumentOutOfRangeException(nameof(minor));
        }

        if (patch < 0)
        {
            throw new ArgumentOutOfRangeException(nameof(patch));
        }

        Major = major;
        Minor = minor;
        Patch = patch;
        PreRelease = preRelease;
        BuildMetadata = buildMetadata;
    }

    /// <summary>
    /// Accepts only the full form: e.g. "1.2.3-rc.1+exp.5" gives 1, 2 and 3 with pre-release "rc.1"
    /// and build metadata "exp.5". A number too large for int makes int.Parse throw, and the catch
    /// turns that into false.
    /// </summary>
    public static bool TryParse(string? version, out SemanticVersion? semanticVersion)
    {
        semanticVersion = default;

        if (string.IsNullOrEmpty(version)) return false;

        try
        {
            Regex regex =
                new Regex(
                    @"^(?<major>\d+)\.(?<minor>\d+)\.(?<patch>\d+)(?:-(?<prerelease>[0-9A-Za-z\-\.]+))?(?:\+(?<buildmetadata>[0-9A-Za-z\-\.]+))?$");
            Match evaluator = regex.Match(version);

            if (evaluator.Success)
            {
                int major = int.Parse(evaluator.Groups["major"].Value);
                int minor = int.Parse(evaluator.Groups["minor"].Value);
                int patch = int.Parse(evaluator.Groups["patch"].Value);

                string? prerelease = null;
                if (evaluator.Groups["prerelease"].Success)
                {
                    prerelease = evaluator.Groups["prerelease"].Value;
                }

                string? buildmetadata = null;
                if (evaluator.Groups["buildmetadata"].Success)
                {
                    buildmetadata = evaluator.Groups["buildmetadata"].Value;
                }

                semanticVersion = new SemanticVersion(major, minor, patch, prerelease, buildmetadata);
                return true;
            }
        }
        catch
        {
            return false;
        }

        return false;
    }

    /// <summary>
    /// Empty tags are left out together with their separators, e.g. 1.0.0 with build metadata "b7"
    /// and no pre-release prints as "1.0.0+b7".
    /// </summary>
    public override string ToString()
    {
        return
            $"{Major}.{Minor}.{Patch}" +
            (!string.IsNullOrEmpty(PreRelease) ? "-" + PreRelease : "") +
            (!string.IsNullOrEmpty(BuildMetadata) ? "+" + BuildMetadata : "");
    }

    public override int CompareTo(object? obj)
    {
        if (obj == null) throw new ArgumentNullException(nameof(obj));

        if (obj is SemanticVersion semVersion)
        {
            return CompareTo(semVersion);
        }

        if (obj is SystemVersion systemVersion)
        {
            int val = Major.CompareTo(systemVersion.Major);
            if (val != 0) return val;

            val = Minor.CompareTo(systemVersion.Minor);
            if (val != 0) return val;

            val = Patch.CompareTo(systemVersion.Build);
            if (val != 0) return val;

            if (IsBetaVersion != systemVersion.IsBetaVersion)
            {
                return IsBetaVersion ? -1 : 1;
            }

            return 0;
        }

        throw new ArgumentException("Arg_MustBeAbstractVersion");
    }

    private int CompareTo(SemanticVersion? other)
    {
        if (other == null) throw new ArgumentNullException(nameof(other));

        int val = Major.CompareTo(other.Major);
        if (val != 0) return val;

        val = Minor.CompareTo(other.Minor);
        if (val != 0) return val;

        val = Patch.CompareTo(other.Patch);
        if (val != 0) return val;

        return ComparePreRelease(PreRelease, other.PreRelease);
    }

    /// <summary>
    /// A missing pre-release sorts above any present one. Two present tags compare by ordinal
    /// character codes, so "alpha" sorts before "beta" and "rc.10" sorts before "rc.2".
    /// </summary>
    private static int ComparePreRelease(string? pre1, string? pre2)
    {
        if (string.IsNullOrEmpty(pre1) && string.IsNullOrEmpty(pre2)) return 0;

        if (string.IsNullOrEmpty(pre1)) return 1;
        if (string.IsNullOrEmpty(pre2)) return -1;

        return string.CompareOrdinal(pre1, pre2);
    }

    /// <summary>
    /// Equality follows CompareTo, so versions that differ only in build metadata are equal, and a
    /// SystemVersion is never equal even when CompareTo gives zero.
    /// </summary>
    public override bool Equals(object? obj)
    {
        return obj is SemanticVersion semVer && semVer.CompareTo(this) == 0;
    }

    public override int GetHashCode()
    {
        unchecked
        {
            int hash = 17;
            hash = hash * 31 + Major.GetHashCode();
            hash = hash * 31 + Minor.GetHashCode();
            hash = hash * 31 + Patch.GetHashCode();
            hash = hash * 31 + (PreRelease?.GetHashCode() ?? 0);
            hash = hash * 31 + IsBetaVersion.GetHashCode();
            return hash;
        }
    }
}
