using System;

namespace AtgCommonModule.Helper;

/// <summary>
/// Base of the version kinds that devices and firmware packages carry (SystemVersion,
/// SemanticVersion). The kinds compare with each other by major, minor and build/patch; the
/// operators follow CompareTo and Equals of the left operand.
/// </summary>
public abstract class AbstractVersion : IComparable
{
    public int Major { get; protected set; }
    public int Minor { get; protected set; }
    public abstract bool IsBetaVersion { get; }

    /// <summary>
    /// Throws ArgumentNullException for null and ArgumentException("Arg_MustBeAbstractVersion") for
    /// any other type than a version.
    /// </summary>
    public abstract int CompareTo(object? obj);

    public abstract override bool Equals(object? obj);

    public abstract override int GetHashCode();

    public abstract override string ToString();

    public static bool operator ==(AbstractVersion? left, AbstractVersion? right)
    {
        if (left is null) return right is null;
        return left.Equals(right);
    }

    public static bool operator !=(AbstractVersion? left, AbstractVersion? right)
    {
        return !(left == right);
    }

    public static bool operator <(AbstractVersion left, AbstractVersion right)
    {
        return left.CompareTo(right) < 0;
    }

    public static bool operator >(AbstractVersion left, AbstractVersion right)
    {
        return left.CompareTo(right) > 0;
    }

    public static bool operator <=(AbstractVersion left, AbstractVersion right)
    {
        return left.CompareTo(right) <= 0;
    }

    public static bool operator >=(AbstractVersion left, AbstractVersion right)
    {
        return left.CompareTo(right) >= 0;
    }
}
