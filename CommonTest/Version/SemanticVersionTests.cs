/*
 * Unit tests that pin down the expected behaviour of SemanticVersion: its constructor's range
 * checks, TryParse on well-formed and malformed text, ToString formatting, CompareTo ordering,
 * value equality and the comparison operators. Each test builds its own instances and checks one
 * behaviour. Nothing is shared between tests, so they can run in any order. The expected results
 * double as a specification: a change to the version type that breaks one of these assertions
 * changes its contract for callers.
 */
using AtgCommonModule.Helper;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System;

namespace CommonTest.Version
{
    /// <summary>
    /// The class has no fields, setup or cleanup methods, so no test depends on another test having
    /// run first.
    /// </summary>
    [TestClass]
    public class SemanticVersionTests
    {
        /// <summary>
        /// All five constructor arguments must read back unchanged through the matching properties,
        /// with no trimming or normalising of the two string parts.
        /// </summary>
        [TestMethod]
        public void Constructor_ValidArguments_CreatesSemanticVersion()
        {
            int major = 1;
            int minor = 2;
            int patch = 3;
            string preRelease = "alpha";
            string buildMetadata = "001";

            SemanticVersion version = new SemanticVersion(major, minor, patch, preRelease, buildMetadata);

            Assert.AreEqual(major, version.Major);
            Assert.AreEqual(minor, version.Minor);
            Assert.AreEqual(patch, version.Patch);
            Assert.AreEqual(preRelease, version.PreRelease);
            Assert.AreEqual(buildMetadata, version.BuildMetadata);
        }

        /// <summary>
        /// Null optional parts must be accepted and stored as null rather than converted to empty
        /// strings, since the assertions use IsNull.
        /// </summary>
        [TestMethod]
        public void Constructor_NullOptionalArguments_CreatesSemanticVersion()
        {
            int major = 1;
            int minor = 2;
            int patch = 3;

            SemanticVersion version = new SemanticVersion(major, minor, patch, null, null);

            Assert.AreEqual(major, version.Major);
            Assert.AreEqual(minor, version.Minor);
            Assert.AreEqual(patch, version.Patch);
            Assert.IsNull(version.PreRelease);
            Assert.IsNull(version.BuildMetadata);
        }

        /// <summary>
        /// ExpectedException with its default settings passes only for this exact exception type,
        /// so throwing a plain ArgumentException or a subclass here would fail the test.
        /// </summary>
        [TestMethod]
        [ExpectedException(typeof(ArgumentOutOfRangeException))]
        public void Constructor_NegativeMajor_ThrowsException()
        {
            // Only the major value is negative, and the zero-values test shows that zeros are
            // valid, so the throw can only come from the major check.
            new SemanticVersion(-1, 0, 0, null, null);
        }

        [TestMethod]
        [ExpectedException(typeof(ArgumentOutOfRangeException))]
        public void Constructor_NegativeMinor_ThrowsException()
        {
            // Major and patch are zero here, so only the minor check can trigger the exception.
            new SemanticVersion(0, -1, 0, null, null);
        }

        [TestMethod]
        [ExpectedException(typeof(ArgumentOutOfRangeException))]
        public void Constructor_NegativePatch_ThrowsException()
        {
            // Major and minor are zero here, so only the patch check can trigger the exception.
            new SemanticVersion(0, 0, -1, null, null);
        }

        /// <summary>
        /// Zero is the lowest accepted value for each number. Changing the range checks from "less
        /// than zero" to "less than or equal to zero" would break this test.
        /// </summary>
        [TestMethod]
        public void Constructor_ZeroValues_CreatesSemanticVersion()
        {
            int major = 0;
            int minor = 0;
            int patch = 0;

            SemanticVersion version = new SemanticVersion(major, minor, patch, null, null);

            Assert.AreEqual(major, version.Major);
            Assert.AreEqual(minor, version.Minor);
            Assert.AreEqual(patch, version.Patch);
            Assert.IsNull(version.PreRelease);
            Assert.IsNull(version.BuildMetadata);
        }

        /// <summary>
        /// int.MaxValue for all three parts must be accepted, so the constructor sets no upper
        /// limit on the numbers.
        /// </summary>
        [TestMethod]
        public void Constructor_LargeValues_CreatesSemanticVersion()
        {
            int major = int.MaxValue;
            int minor = int.MaxValue;
            int patch = int.MaxValue;

            SemanticVersion version = new SemanticVersion(major, minor, patch, null, null);

            Assert.AreEqual(major, version.Major);
            Assert.AreEqual(minor, version.Minor);
            Assert.AreEqual(patch, version.Patch);
        }

        /// <summary>
        /// Each DataRow runs as its own case. A null in the last two columns means that segment is
        /// absent from the input. In "2.1.0-beta+build123", the text between the hyphen and the
        /// plus becomes the pre-release "beta", and the text after the plus becomes the build
        /// metadata "build123".
        /// </summary>
        [DataTestMethod]
        [DataRow("1.0.0", 1, 0, 0, null, null)]
        [DataRow("1.2.3-alpha", 1, 2, 3, "alpha", null)]
        [DataRow("2.1.0-beta+build123", 2, 1, 0, "beta", "build123")]
        [DataRow("0.0.1+exp.sha.5114f85", 0, 0, 1, null, "exp.sha.5114f85")]
        public void TryParse_ValidStrings_ParsesSuccessfully(
            string input,
            int expectedMajor,
            int expectedMinor,
            int expectedPatch,
            string expectedPreRelease,
            string expectedBuildMetadata)
        {
            // On success the out variable must be a non-null instance whose five parts match the
            // expected columns exactly.
            bool result = SemanticVersion.TryParse(input, out var version);

            Assert.IsTrue(result);
            Assert.IsNotNull(version);
            Assert.AreEqual(expectedMajor, version.Major);
            Assert.AreEqual(expectedMinor, version.Minor);
            Assert.AreEqual(expectedPatch, version.Patch);
            Assert.AreEqual(expectedPreRelease, version.PreRelease);
            Assert.AreEqual(expectedBuildMetadata, version.BuildMetadata);
        }

        /// <summary>
        /// Rejected inputs include blank text, a core with two or four numeric parts, a two-part
        /// core followed by a suffix, and a hyphen or plus with nothing after it. An empty
        /// pre-release or build segment therefore makes parsing fail, even though ToString treats
        /// empty strings as absent.
        /// </summary>
        [DataTestMethod]
        [DataRow("")]
        [DataRow(" ")]
        [DataRow("invalid")]
        [DataRow("1.0")]
        [DataRow("1.0.0.0")]
        [DataRow("1.0-alpha")]
        [DataRow("1.0+build123")]
        [DataRow("1.0.0-")]
        [DataRow("1.0.0+")]
        public void TryParse_InvalidStrings_ReturnsFalse(string input)
        {
            // A failed parse must both return false and leave the out value null, so a caller
            // never receives a partly filled version.
            bool result = SemanticVersion.TryParse(input, out var version);

            Assert.IsFalse(result);
            Assert.IsNull(version);
        }

        [TestMethod]
        public void TryParse_NullString_ReturnsFalse()
        {
            // Null input must give false and a null result rather than throw, so callers can pass
            // unchecked strings.
            bool result = SemanticVersion.TryParse(null, out var version);

            Assert.IsFalse(result);
            Assert.IsNull(version);
        }

        [TestMethod]
        public void TryParse_NonNumericMajorMinorPatch_ReturnsFalse()
        {
            // The input has three dot-separated parts, so the part count alone is not enough: each
            // part must also parse as an integer.
            bool result = SemanticVersion.TryParse("a.b.c", out var version);

            Assert.IsFalse(result);
            Assert.IsNull(version);
        }

        [TestMethod]
        public void TryParse_MissingPatchNumber_ReturnsFalse()
        {
            // This gives the two-part core its own named test, separate from the data-driven
            // invalid cases.
            bool result = SemanticVersion.TryParse("1.0", out var version);

            Assert.IsFalse(result);
            Assert.IsNull(version);
        }

        /// <summary>
        /// With no suffixes the output is just the three numbers joined by dots, with no padding or
        /// extra zeros.
        /// </summary>
        [TestMethod]
        public void ToString_OnlyMajorMinorPatch_ReturnsCorrectFormat()
        {
            var version = new SemanticVersion(1, 0, 0, null, null);
            string result = version.ToString();

            Assert.AreEqual("1.0.0", result);
        }

        [TestMethod]
        public void ToString_WithPreRelease_ReturnsCorrectFormat()
        {
            // The pre-release is appended after a hyphen.
            var version = new SemanticVersion(1, 0, 0, "alpha", null);
            string result = version.ToString();

            Assert.AreEqual("1.0.0-alpha", result);
        }

        [TestMethod]
        public void ToString_WithBuildMetadata_ReturnsCorrectFormat()
        {
            // Build metadata is appended after a plus, with no hyphen when the pre-release is
            // absent.
            var version = new SemanticVersion(1, 0, 0, null, "build123");
            string result = version.ToString();

            Assert.AreEqual("1.0.0+build123", result);
        }

        [TestMethod]
        public void ToString_WithPreReleaseAndBuildMetadata_ReturnsCorrectFormat()
        {
            // When both suffixes are present, the pre-release comes first and the build metadata
            // second, giving "1.0.0-beta+build456".
            var version = new SemanticVersion(1, 0, 0, "beta", "build456");
            string result = version.ToString();

            Assert.AreEqual("1.0.0-beta+build456", result);
        }

        [TestMethod]
        public void ToString_EmptyPreReleaseAndBuildMetadata_ReturnsCorrectFormat()
        {
            // Empty strings must format the same as nulls, with no dangling hyphen or plus. The
            // result "1.0.0" is also text that TryParse accepts.
            var version = new SemanticVersion(1, 0, 0, "", "");
            string result = version.ToString();

            Assert.AreEqual("1.0.0", result);
        }

        [TestMethod]
        public void ToString_NullPreReleaseAndBuildMetadata_ReturnsCorrectFormat()
        {
            // This is the null baseline that the empty-string case above is measured against.
            var version = new SemanticVersion(1, 0, 0, null, null);
            string result = version.ToString();

            Assert.AreEqual("1.0.0", result);
        }


        /// <summary>
        /// This test asserts exactly zero for versions equal in all five parts. The ordering tests
        /// below assert only the sign of the result.
        /// </summary>
        [TestMethod]
        public void CompareTo_EqualVersions_ReturnsZero()
        {
            var version1 = new SemanticVersion(1, 2, 3, "alpha", "build123");
            var version2 = new SemanticVersion(1, 2, 3, "alpha", "build123");

            int result = version1.CompareTo(version2);

            Assert.AreEqual(0, result);
        }

        /// <summary>
        /// Only a positive sign is required here, so CompareTo may return any positive magnitude
        /// when major is higher.
        /// </summary>
        [TestMethod]
        public void CompareTo_MajorVersionGreater_ReturnsPositive()
        {
            var version1 = new SemanticVersion(2, 0, 0, null, null);
            var version2 = new SemanticVersion(1, 0, 0, null, null);

            Assert.IsTrue(version1.CompareTo(version2) > 0);
        }

        /// <summary>
        /// The mirror case: a lower major value must give a negative result.
        /// </summary>
        [TestMethod]
        public void CompareTo_MajorVersionLess_ReturnsNegative()
        {
            var version1 = new SemanticVersion(1, 0, 0, null, null);
            var version2 = new SemanticVersion(2, 0, 0, null, null);

            Assert.IsTrue(version1.CompareTo(version2) < 0);
        }

        /// <summary>
        /// Major is equal, so the minor value decides the order: 1.1.0 must sort after 1.0.0.
        /// </summary>
        [TestMethod]
        public void CompareTo_MinorVersionGreater_ReturnsPositive()
        {
            var version1 = new SemanticVersion(1, 1, 0, null, null);
            var version2 = new SemanticVersion(1, 0, 0, null, null);

            Assert.IsTrue(version1.CompareTo(version2) > 0);
        }

        /// <summary>
        /// Major is equal and minor is lower, so the result must be negative.
        /// </summary>
        [TestMethod]
        public void CompareTo_MinorVersionLess_ReturnsNegative()
        {
            var version1 = new SemanticVersion(1, 0, 0, null, null);
            var version2 = new SemanticVersion(1, 1, 0, null, null);

            Assert.IsTrue(version1.CompareTo(version2) < 0);
        }

        /// <summary>
        /// Major and minor are equal, so the patch value decides the order: 1.0.1 must sort after
        /// 1.0.0.
        /// </summary>
        [TestMethod]
        public void CompareTo_PatchVersionGreater_ReturnsPositive()
        {
            var version1 = new SemanticVersion(1, 0, 1, null, null);
            var version2 = new SemanticVersion(1, 0, 0, null, null);

            Assert.IsTrue(version1.CompareTo(version2) > 0);
        }

        /// <summary>
        /// Only the patch differs, and it is lower on the left, so the result must be negative.
        /// </summary>
        [TestMethod]
        public void CompareTo_PatchVersionLess_ReturnsNegative()
        {
            var version1 = new SemanticVersion(1, 0, 0, null, null);
            var version2 = new SemanticVersion(1, 0, 1, null, null);

            Assert.IsTrue(version1.CompareTo(version2) < 0);
        }

        /// <summary>
        /// With the same core numbers, a version that has a pre-release must sort before one
        /// without: 1.0.0-alpha is less than 1.0.0.
        /// </summary>
        [TestMethod]
        public void CompareTo_PreReleaseVersion_ReturnsNegativeIfOtherIsNull()
        {
            var version1 = new SemanticVersion(1, 0, 0, "alpha", null);
            var version2 = new SemanticVersion(1, 0, 0, null, null);

            Assert.IsTrue(version1.CompareTo(version2) < 0);
        }

        /// <summary>
        /// The mirror case: the release 1.0.0 must compare greater than 1.0.0-alpha.
        /// </summary>
        [TestMethod]
        public void CompareTo_PreReleaseVersion_ReturnsPositiveIfCurrentIsNull()
        {
            var version1 = new SemanticVersion(1, 0, 0, null, null);
            var version2 = new SemanticVersion(1, 0, 0, "alpha", null);

            Assert.IsTrue(version1.CompareTo(version2) > 0);
        }

        /// <summary>
        /// The pre-release strings differ at the first character, 'a' against 'b', so "alpha" must
        /// sort before "beta". This is the only pre-release pair checked.
        /// </summary>
        [TestMethod]
        public void CompareTo_PreReleaseVersion_ComparesLexicographically()
        {
            var version1 = new SemanticVersion(1, 0, 0, "alpha", null);
            var version2 = new SemanticVersion(1, 0, 0, "beta", null);

            Assert.IsTrue(version1.CompareTo(version2) < 0);
        }

        /// <summary>
        /// Comparing against null must throw ArgumentNullException rather than return a value, so
        /// callers must check for null before calling CompareTo.
        /// </summary>
        [TestMethod]
        public void CompareTo_NullOther_ThrowsException()
        {
            var version1 = new SemanticVersion(1, 0, 0, null, null);

            Assert.ThrowsException<ArgumentNullException>(() => version1.CompareTo(null));
        }

        /// <summary>
        /// The variable is typed as object so that the call goes through the object-typed Equals,
        /// and the same instance must equal itself.
        /// </summary>
        [TestMethod]
        public void Equals_Object_SameInstance_ReturnsTrue()
        {
            object version = new SemanticVersion(1, 0, 0, null, null);

            Assert.IsTrue(version.Equals(version));
        }

        /// <summary>
        /// An argument of another type must give false rather than throw.
        /// </summary>
        [TestMethod]
        public void Equals_Object_DifferentType_ReturnsFalse()
        {
            var version = new SemanticVersion(1, 0, 0, null, null);
            object other = new object();

            Assert.IsFalse(version.Equals(other));
        }

        /// <summary>
        /// Passing null must give false rather than throw.
        /// </summary>
        [TestMethod]
        public void Equals_Object_Null_ReturnsFalse()
        {
            Assert.IsFalse(new SemanticVersion(1, 0, 0, null, null).Equals(null));
        }

        [TestMethod]
        public void Equals_SemanticVersion_Null_ReturnsFalse()
        {
            // The explicit cast aims the null at the SemanticVersion-typed Equals, which must also
            // give false.
            Assert.IsFalse(new SemanticVersion(1, 0, 0, null, null).Equals((SemanticVersion)null));
        }

        /// <summary>
        /// Equality is by value: two separately built instances with the same parts must be equal.
        /// </summary>
        [TestMethod]
        public void Equals_SemanticVersion_SameValues_ReturnsTrue()
        {
            var version1 = new SemanticVersion(1, 2, 3, "alpha", null);
            var version2 = new SemanticVersion(1, 2, 3, "alpha", null);

            Assert.IsTrue(version1.Equals(version2));
        }

        /// <summary>
        /// From here on, each test changes exactly one part, so each field on its own must be able
        /// to make two versions unequal.
        /// </summary>
        [TestMethod]
        public void Equals_SemanticVersion_DifferentMajor_ReturnsFalse()
        {
            var version1 = new SemanticVersion(1, 0, 0, null, null);
            var version2 = new SemanticVersion(2, 0, 0, null, null);

            Assert.IsFalse(version1.Equals(version2));
        }

        [TestMethod]
        public void Equals_SemanticVersion_DifferentMinor_ReturnsFalse()
        {
            var version1 = new SemanticVersion(1, 1, 0, null, null);
            var version2 = new SemanticVersion(1, 2, 0, null, null);

            Assert.IsFalse(version1.Equals(version2));
        }

        [TestMethod]
        public void Equals_SemanticVersion_DifferentPatch_ReturnsFalse()
        {
            var version1 = new SemanticVersion(1, 0, 1, null, null);
            var version2 = new SemanticVersion(1, 0, 2, null, null);

            Assert.IsFalse(version1.Equals(version2));
        }

        /// <summary>
        /// Pre-release text takes part in equality, so "alpha" and "beta" must make otherwise
        /// identical versions unequal.
        /// </summary>
        [TestMethod]
        public void Equals_SemanticVersion_DifferentPreRelease_ReturnsFalse()
        {
            var version1 = new SemanticVersion(1, 0, 0, "alpha", null);
            var version2 = new SemanticVersion(1, 0, 0, "beta", null);

            Assert.IsFalse(version1.Equals(version2));
        }

        /// <summary>
        /// A null pre-release must not equal a non-null one.
        /// </summary>
        [TestMethod]
        public void Equals_SemanticVersion_PreReleaseNull_EqualsNonNull_ReturnsFalse()
        {
            var version1 = new SemanticVersion(1, 0, 0, null, null);
            var version2 = new SemanticVersion(1, 0, 0, "alpha", null);

            Assert.IsFalse(version1.Equals(version2));
        }

        /// <summary>
        /// Two null pre-releases must count as equal, so the null case needs no special handling by
        /// callers.
        /// </summary>
        [TestMethod]
        public void Equals_SemanticVersion_PreReleaseBothNull_ReturnsTrue()
        {
            var version1 = new SemanticVersion(1, 0, 0, null, null);
            var version2 = new SemanticVersion(1, 0, 0, null, null);

            Assert.IsTrue(version1.Equals(version2));
        }

        /// <summary>
        /// == must compare by value, because these are two distinct instances with the same parts.
        /// </summary>
        [TestMethod]
        public void Operator_Equal_TrueForEqualVersions()
        {
            var version1 = new SemanticVersion(1, 0, 0, "alpha", null);
            var version2 = new SemanticVersion(1, 0, 0, "alpha", null);

            Assert.IsTrue(version1 == version2);
        }

        /// <summary>
        /// Versions that differ only in major must not be equal under ==.
        /// </summary>
        [TestMethod]
        public void Operator_Equal_FalseForDifferentVersions()
        {
            var version1 = new SemanticVersion(1, 0, 0, null, null);
            var version2 = new SemanticVersion(2, 0, 0, null, null);

            Assert.IsFalse(version1 == version2);
        }

        /// <summary>
        /// != must give the opposite of == for the same pair.
        /// </summary>
        [TestMethod]
        public void Operator_NotEqual_TrueForDifferentVersions()
        {
            var version1 = new SemanticVersion(1, 0, 0, null, null);
            var version2 = new SemanticVersion(2, 0, 0, null, null);

            Assert.IsTrue(version1 != version2);
        }

        /// <summary>
        /// Equal versions must make != return false.
        /// </summary>
        [TestMethod]
        public void Operator_NotEqual_FalseForEqualVersions()
        {
            var version1 = new SemanticVersion(1, 0, 0, null, null);
            var version2 = new SemanticVersion(1, 0, 0, null, null);

            Assert.IsFalse(version1 != version2);
        }

        /// <summary>
        /// The relational operators must follow the same major-first ordering as CompareTo.
        /// </summary>
        [TestMethod]
        public void Operator_LessThan_TrueWhenLeftIsSmaller()
        {
            var version1 = new SemanticVersion(1, 0, 0, null, null);
            var version2 = new SemanticVersion(2, 0, 0, null, null);

            Assert.IsTrue(version1 < version2);
        }

        /// <summary>
        /// When the left side is greater, &lt; must be false.
        /// </summary>
        [TestMethod]
        public void Operator_LessThan_FalseWhenLeftIsNotSmaller()
        {
            var version1 = new SemanticVersion(2, 0, 0, null, null);
            var version2 = new SemanticVersion(1, 0, 0, null, null);

            Assert.IsFalse(version1 < version2);
        }

        /// <summary>
        /// &lt;= must be true when both sides are equal, not only when the left side is smaller.
        /// </summary>
        [TestMethod]
        public void Operator_LessThanOrEqual_TrueWhenLeftIsEqual()
        {
            var version1 = new SemanticVersion(1, 0, 0, null, null);
            var version2 = new SemanticVersion(1, 0, 0, null, null);

            Assert.IsTrue(version1 <= version2);
        }

        [TestMethod]
        public void Operator_LessThanOrEqual_TrueWhenLeftIsSmaller()
        {
            var version1 = new SemanticVersion(1, 0, 0, null, null);
            var version2 = new SemanticVersion(2, 0, 0, null, null);

            Assert.IsTrue(version1 <= version2);
        }

        /// <summary>
        /// With the left side greater, &lt;= must be false.
        /// </summary>
        [TestMethod]
        public void Operator_LessThanOrEqual_FalseWhenLeftIsGreater()
        {
            var version1 = new SemanticVersion(2, 0, 0, null, null);
            var version2 = new SemanticVersion(1, 0, 0, null, null);

            Assert.IsFalse(version1 <= version2);
        }

        /// <summary>
        /// &gt; must be true when the left major value is higher.
        /// </summary>
        [TestMethod]
        public void Operator_GreaterThan_TrueWhenLeftIsGreater()
        {
            var version1 = new SemanticVersion(2, 0, 0, null, null);
            var version2 = new SemanticVersion(1, 0, 0, null, null);

            Assert.IsTrue(version1 > version2);
        }

        /// <summary>
        /// &gt; must be false when the left side is smaller.
        /// </summary>
        [TestMethod]
        public void Operator_GreaterThan_FalseWhenLeftIsNotGreater()
        {
            var version1 = new SemanticVersion(1, 0, 0, null, null);
            var version2 = new SemanticVersion(2, 0, 0, null, null);

            Assert.IsFalse(version1 > version2);
        }

        /// <summary>
        /// &gt;= must be true when both sides are equal.
        /// </summary>
        [TestMethod]
        public void Operator_GreaterThanOrEqual_TrueWhenLeftIsEqual()
        {
            var version1 = new SemanticVersion(1, 0, 0, null, null);
            var version2 = new SemanticVersion(1, 0, 0, null, null);

            Assert.IsTrue(version1 >= version2);
        }

        /// <summary>
        /// &gt;= must be true when the left side is greater.
        /// </summary>
        [TestMethod]
        public void Operator_GreaterThanOrEqual_TrueWhenLeftIsGreater()
        {
            var version1 = new SemanticVersion(2, 0, 0, null, null);
            var version2 = new SemanticVersion(1, 0, 0, null, null);

            Assert.IsTrue(version1 >= version2);
        }

        /// <summary>
        /// &gt;= must be false when the left side is smaller, which completes the operator checks.
        /// </summary>
        [TestMethod]
        public void Operator_GreaterThanOrEqual_FalseWhenLeftIsSmaller()
        {
            var version1 = new SemanticVersion(1, 0, 0, null, null);
            var version2 = new SemanticVersion(2, 0, 0, null, null);

            Assert.IsFalse(version1 >= version2);
        }
    }
}
