/*
 * Unit tests, run under MSTest, that fix the behaviour of SystemVersion: a four-part version
 * (major, minor, build, revision) plus a beta flag. They cover two ways to build one. Direct
 * arguments reject negatives, while a VersionInfo with a negative major is read as a beta marker.
 * They also cover the string routes TryParse and ToString, which spell beta differently. The
 * remaining tests fix value equality and ordering, including the rule that a beta sorts below the
 * stable release with the same numbers. Every test builds fresh instances, so no state is shared
 * and the tests can run in any order.
 */
using AtgCommonModule.Helper;
using PelraVia.GeneratedCode;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System;

namespace CommonTest.Version
{
    /// <summary>
    /// [TestClass] lets the MSTest runner discover this class, and each [TestMethod] below is run
    /// on its own, so a failure in one never affects another.
    /// </summary>
    [TestClass]
    public class SystemVersionTests
    {
        /// <summary>
        /// Checks that the five-argument constructor copies each value unchanged and in the right
        /// place.
        /// </summary>
        [TestMethod]
        public void Constructor_ValidParameters_ShouldSetProperties()
        {
            // Arrange
            int expectedMajor = 1;
            // The values 0, 123 and 456 are all different from each other and from the major, so a
            // constructor that swapped two fields would fail one of the assertions below.
            int expectedMinor = 0;
            int expectedBuild = 123;
            int expectedRevision = 456;
            // true is used here because a constructor that ignored the flag would leave the bool
            // default, false, and the last assertion would catch it.
            bool expectedIsBeta = true;

            // Act
            var systemVersion = new SystemVersion(expectedMajor, expectedMinor, expectedBuild, expectedRevision, expectedIsBeta);

            // Assert
            Assert.AreEqual(expectedMajor, systemVersion.Major);
            Assert.AreEqual(expectedMinor, systemVersion.Minor);
            Assert.AreEqual(expectedBuild, systemVersion.Build);
            Assert.AreEqual(expectedRevision, systemVersion.Revision);
            Assert.IsTrue(systemVersion.IsBetaVersion);
        }

        /// <summary>
        /// The four negative-argument tests each put a negative number in exactly one position and
        /// keep the others valid, so each shows that this one parameter is range-checked on its
        /// own. By default [ExpectedException] passes only when exactly ArgumentOutOfRangeException
        /// escapes, not a derived type.
        /// </summary>
        [TestMethod]
        [ExpectedException(typeof(ArgumentOutOfRangeException))]
        public void Constructor_NegativeMajor_ThrowsException()
        {
            // Unlike the VersionInfo constructor tested below, a negative major passed here is an
            // error, not a beta marker.
            new SystemVersion(-1, 0, 0, 0, false);
        }

        [TestMethod]
        [ExpectedException(typeof(ArgumentOutOfRangeException))]
        public void Constructor_NegativeMinor_ThrowsException()
        {
            // Major is a valid 1, so only the negative minor can be the cause of the exception.
            new SystemVersion(1, -1, 0, 0, false);
        }

        [TestMethod]
        [ExpectedException(typeof(ArgumentOutOfRangeException))]
        public void Constructor_NegativeBuild_ThrowsException()
        {
            // Only the build is negative here, at -123.
            new SystemVersion(1, 0, -123, 0, false);
        }

        [TestMethod]
        [ExpectedException(typeof(ArgumentOutOfRangeException))]
        public void Constructor_NegativeRevision_ThrowsException()
        {
            // Only the revision is negative here, at -456, which shows the last component is
            // validated as well.
            new SystemVersion(1, 0, 0, -456, false);
        }

        /// <summary>
        /// This test and the next use the same numbers and change only the fifth argument, so the
        /// beta flag is the only thing being tested.
        /// </summary>
        [TestMethod]
        public void Constructor_NonBetaVersion_IsBetaVersionIsFalse()
        {
            var systemVersion = new SystemVersion(1, 0, 123, 456, false);
            Assert.IsFalse(systemVersion.IsBetaVersion);
        }

        [TestMethod]
        public void Constructor_BetaVersion_IsBetaVersionIsTrue()
        {
            var systemVersion = new SystemVersion(1, 0, 123, 456, true);
            Assert.IsTrue(systemVersion.IsBetaVersion);
        }

        /// <summary>
        /// With a positive major, the four numbers are copied as they are. IsBetaVersion is false
        /// because, on this route, the flag is worked out from the major rather than passed in.
        /// </summary>
        [TestMethod]
        public void Constructor_WithVersionInfo_PositiveMajor_ShouldSetPropertiesCorrectly()
        {
            var versionInfo = new VersionInfo
            {
                Major = 1,
                Minor = 2,
                Build = 3,
                Revision = 4
            };

            var systemVersion = new SystemVersion(versionInfo);

            Assert.AreEqual(1, systemVersion.Major);
            Assert.AreEqual(2, systemVersion.Minor);
            Assert.AreEqual(3, systemVersion.Build);
            Assert.AreEqual(4, systemVersion.Revision);
            Assert.IsFalse(systemVersion.IsBetaVersion);
        }

        /// <summary>
        /// A negative major marks a beta. The expected Major is the absolute value (-1 gives 1) and
        /// IsBetaVersion becomes true, while minor, build and revision are unchanged.
        /// </summary>
        [TestMethod]
        public void Constructor_WithVersionInfo_NegativeMajor_ShouldInvertMajorAndSetBeta()
        {
            var versionInfo = new VersionInfo
            {
                Major = -1,
                Minor = 2,
                Build = 3,
                Revision = 4
            };

            var systemVersion = new SystemVersion(versionInfo);

            Assert.AreEqual(1, systemVersion.Major);
            Assert.AreEqual(2, systemVersion.Minor);
            Assert.AreEqual(3, systemVersion.Build);
            Assert.AreEqual(4, systemVersion.Revision);
            Assert.IsTrue(systemVersion.IsBetaVersion);
        }

        /// <summary>
        /// Zero is the boundary case: it is not negative, so 0 stays 0 and the version is stable. A
        /// check written as major &lt;= 0 would wrongly mark this version as a beta and fail the
        /// test.
        /// </summary>
        [TestMethod]
        public void Constructor_WithVersionInfo_ZeroMajor_ShouldNotInvertMajorAndSetBetaFalse()
        {
            var versionInfo = new VersionInfo
            {
                Major = 0,
                Minor = 2,
                Build = 3,
                Revision = 4
            };

            var systemVersion = new SystemVersion(versionInfo);

            Assert.AreEqual(0, systemVersion.Major);
            Assert.AreEqual(2, systemVersion.Minor);
            Assert.AreEqual(3, systemVersion.Build);
            Assert.AreEqual(4, systemVersion.Revision);
            Assert.IsFalse(systemVersion.IsBetaVersion);
        }

        /// <summary>
        /// The values 5, 10 and 15 are all different, so mixing up minor, build and revision when
        /// copying from VersionInfo would be caught.
        /// </summary>
        [TestMethod]
        public void Constructor_WithVersionInfo_MinorBuildRevisionShouldBeSetCorrectly()
        {
            var versionInfo = new VersionInfo
            {
                Major = 1,
                Minor = 5,
                Build = 10,
                Revision = 15
            };

            var systemVersion = new SystemVersion(versionInfo);

            Assert.AreEqual(1, systemVersion.Major);
            Assert.AreEqual(5, systemVersion.Minor);
            Assert.AreEqual(10, systemVersion.Build);
            Assert.AreEqual(15, systemVersion.Revision);
            Assert.IsFalse(systemVersion.IsBetaVersion);
        }

        /// <summary>
        /// TryParse returns a bool and passes the parsed value back through an out parameter. A
        /// plain dotted string with four parts gives a stable version.
        /// </summary>
        [TestMethod]
        public void TryParse_ValidVersionString_ReturnsTrueAndSetsSystemVersion()
        {
            // Arrange
            string versionString = "1.2.3.4";

            // Act
            bool result = SystemVersion.TryParse(versionString, out var systemVersion);

            // Assert
            Assert.IsTrue(result);
            // The IsNotNull check comes before the property reads, so a true result with no object
            // fails with a clear message instead of a NullReferenceException.
            Assert.IsNotNull(systemVersion);
            Assert.AreEqual(1, systemVersion.Major);
            Assert.AreEqual(2, systemVersion.Minor);
            Assert.AreEqual(3, systemVersion.Build);
            Assert.AreEqual(4, systemVersion.Revision);
            Assert.IsFalse(systemVersion.IsBetaVersion);
        }

        [TestMethod]
        public void TryParse_ValidBetaVersionString_ReturnsTrueAndSetsSystemVersion()
        {
            // Arrange
            string versionString = "-1.2.3.4";

            // Act
            bool result = SystemVersion.TryParse(versionString, out var systemVersion);

            // Assert
            Assert.IsTrue(result);
            Assert.IsNotNull(systemVersion);
            Assert.AreEqual(1, systemVersion.Major);
            Assert.AreEqual(2, systemVersion.Minor);
            Assert.AreEqual(3, systemVersion.Build);
            Assert.AreEqual(4, systemVersion.Revision);
            Assert.IsTrue(systemVersion.IsBetaVersion);
        }

        /// <summary>
        /// TryParse does not accept the -beta suffix that ToString writes for betas, so the leading
        /// minus is the beta form for parsing. When parsing fails, the out value is null.
        /// </summary>
        [TestMethod]
        public void TryParse_InvalidVersionStringWithPreRelease_ReturnsFalseAndNullSystemVersion()
        {
            // Arrange
            string versionString = "1.2.3.4-beta";

            // Act
            bool result = SystemVersion.TryParse(versionString, out var systemVersion);

            // Assert
            Assert.IsFalse(result);
            Assert.IsNull(systemVersion);
        }

        /// <summary>
        /// A + suffix after the fourth part is rejected rather than ignored, so the text must end
        /// after the revision.
        /// </summary>
        [TestMethod]
        public void TryParse_InvalidBuildMetaDataString_ReturnsFalseAndNullSystemVersion()
        {
            // Arrange
            string versionString = "1.2.3.4+buildmetadata";

            // Act
            bool result = SystemVersion.TryParse(versionString, out var systemVersion);

            // Assert
            Assert.IsFalse(result);
            Assert.IsNull(systemVersion);
        }

        /// <summary>
        /// Parts that are not numbers cause parsing to fail, and the method returns false rather
        /// than throwing.
        /// </summary>
        [TestMethod]
        public void TryParse_InvalidVersionString_ReturnsFalseAndNullSystemVersion()
        {
            // Arrange
            string versionString = "invalid.version.string";

            // Act
            bool result = SystemVersion.TryParse(versionString, out var systemVersion);

            // Assert
            Assert.IsFalse(result);
            Assert.IsNull(systemVersion);
        }

        /// <summary>
        /// Two parts are not enough, so 1.2 is rejected rather than being filled out with zero
        /// build and revision.
        /// </summary>
        [TestMethod]
        public void TryParse_InvalidVersionString_MissingParts_ReturnsFalseAndNullSystemVersion()
        {
            // Arrange
            string versionString = "1.2";

            // Act
            bool result = SystemVersion.TryParse(versionString, out var systemVersion);

            // Assert
            Assert.IsFalse(result);
            Assert.IsNull(systemVersion);
        }

        /// <summary>
        /// An empty string returns false with a null result, so callers can pass it without
        /// checking first.
        /// </summary>
        [TestMethod]
        public void TryParse_EmptyString_ReturnsFalseAndNullSystemVersion()
        {
            // Arrange
            string versionString = "";

            // Act
            bool result = SystemVersion.TryParse(versionString, out var systemVersion);

            // Assert
            Assert.IsFalse(result);
            Assert.IsNull(systemVersion);
        }

        /// <summary>
        /// Null input returns false in the same way as the empty string, with no
        /// ArgumentNullException.
        /// </summary>
        [TestMethod]
        public void TryParse_NullString_ReturnsFalseAndNullSystemVersion()
        {
            // Arrange
            string versionString = null;

            // Act
            bool result = SystemVersion.TryParse(versionString, out var systemVersion);

            // Assert
            Assert.IsFalse(result);
            Assert.IsNull(systemVersion);
        }

        /// <summary>
        /// For a stable version, ToString joins the four numbers with dots and adds nothing else.
        /// </summary>
        [TestMethod]
        public void ToString_WithValidVersion_ReturnsCorrectString()
        {
            // Arrange
            var systemVersion = new SystemVersion(1, 2, 3, 4, false);

            // Act
            var result = systemVersion.ToString();

            // Assert
            Assert.AreEqual("1.2.3.4", result);
        }

        /// <summary>
        /// A beta shows as a -beta suffix after the revision, not as a minus on the major as in the
        /// form TryParse reads.
        /// </summary>
        [TestMethod]
        public void ToString_WithBetaVersion_ReturnsCorrectString()
        {
            // Arrange
            var systemVersion = new SystemVersion(1, 2, 3, 4, true);

            // Act
            var result = systemVersion.ToString();

            // Assert
            Assert.AreEqual("1.2.3.4-beta", result);
        }

        /// <summary>
        /// An all-zero version is valid and prints every part, so zeros are not dropped.
        /// </summary>
        [TestMethod]
        public void ToString_WithZeroVersion_ReturnsCorrectString()
        {
            // Arrange
            var systemVersion = new SystemVersion(0, 0, 0, 0, false);

            // Act
            var result = systemVersion.ToString();

            // Assert
            Assert.AreEqual("0.0.0.0", result);
        }

        [TestMethod]
        public void ToString_WithBetaVersionWithZeroMajor_ReturnsCorrectString()
        {
            // Arrange
            var systemVersion = new SystemVersion(1, 0, 0, 0, true);

            // Act
            var result = systemVersion.ToString();

            // Assert
            Assert.AreEqual("1.0.0.0-beta", result);
        }

        [TestMethod]
        public void ToString_WithBuildVersion_ReturnsCorrectString()
        {
            // Arrange
            var systemVersion = new SystemVersion(1, 0, 0, 0, false);

            // Act
            var result = systemVersion.ToString();

            // Assert
            Assert.AreEqual("1.0.0.0", result);
        }

        /// <summary>
        /// Equals compares by value, so two instances built separately with the same fields are
        /// equal.
        /// </summary>
        [TestMethod]
        public void Equals_SameVersion_ReturnsTrue()
        {
            // Arrange
            var version1 = new SystemVersion(1, 2, 3, 4, false);
            var version2 = new SystemVersion(1, 2, 3, 4, false);

            // Act
            var result = version1.Equals(version2);

            // Assert
            Assert.IsTrue(result);
        }

        /// <summary>
        /// Every part differs here, so this test only shows that unequal values are detected, not
        /// which part decides it.
        /// </summary>
        [TestMethod]
        public void Equals_DifferentVersion_ReturnsFalse()
        {
            // Arrange
            var version1 = new SystemVersion(1, 2, 3, 4, false);
            var version2 = new SystemVersion(2, 3, 4, 5, false);

            // Act
            var result = version1.Equals(version2);

            // Assert
            Assert.IsFalse(result);
        }

        /// <summary>
        /// The beta flag counts for equality: the same numbers with different flags are not equal.
        /// </summary>
        [TestMethod]
        public void Equals_SameVersionWithBeta_ReturnsFalse()
        {
            // Arrange
            var version1 = new SystemVersion(1, 2, 3, 4, true);
            var version2 = new SystemVersion(1, 2, 3, 4, false);

            // Act
            var result = version1.Equals(version2);

            // Assert
            Assert.IsFalse(result);
        }

        /// <summary>
        /// Passing null to Equals returns false rather than throwing.
        /// </summary>
        [TestMethod]
        public void Equals_OneIsNull_ReturnsFalse()
        {
            // Arrange
            var version = new SystemVersion(1, 2, 3, 4, false);

            // Act
            var result = version.Equals(null);

            // Assert
            Assert.IsFalse(result);
        }

        /// <summary>
        /// An object of another type is reported as unequal; no cast exception comes out.
        /// </summary>
        [TestMethod]
        public void Equals_DifferentType_ReturnsFalse()
        {
            // Arrange
            var version = new SystemVersion(1, 2, 3, 4, false);
            var obj = new object();

            // Act
            var result = version.Equals(obj);

            // Assert
            Assert.IsFalse(result);
        }

        /// <summary>
        /// The reflexive case: an instance is equal to itself.
        /// </summary>
        [TestMethod]
        public void Equals_SameObject_ReturnsTrue()
        {
            // Arrange
            var version = new SystemVersion(1, 2, 3, 4, false);

            // Act
            var result = version.Equals(version);

            // Assert
            Assert.IsTrue(result);
        }

        /// <summary>
        /// CompareTo returns exactly zero for equal values. The other ordering tests check only the
        /// sign, so any negative or positive size of result is accepted.
        /// </summary>
        [TestMethod]
        public void CompareTo_SameVersion_ReturnsZero()
        {
            // Arrange
            var version1 = new SystemVersion(1, 2, 3, 4, false);
            var version2 = new SystemVersion(1, 2, 3, 4, false);

            // Act
            var result = version1.CompareTo(version2);

            // Assert
            Assert.AreEqual(0, result);
        }

        /// <summary>
        /// Only the sign is checked, and the major alone already decides that 1 is less than 2.
        /// </summary>
        [TestMethod]
        public void CompareTo_Version1LessThanVersion2_ReturnsNegative()
        {
            // Arrange
            var version1 = new SystemVersion(1, 2, 3, 4, false);
            var version2 = new SystemVersion(2, 3, 4, 5, false);

            // Act
            var result = version1.CompareTo(version2);

            // Assert
            Assert.IsTrue(result < 0);
        }

        /// <summary>
        /// The same pair as above with the sides reversed, which checks that the comparison is
        /// antisymmetric.
        /// </summary>
        [TestMethod]
        public void CompareTo_Version1GreaterThanVersion2_ReturnsPositive()
        {
            // Arrange
            var version1 = new SystemVersion(3, 4, 5, 6, false);
            var version2 = new SystemVersion(2, 3, 4, 5, false);

            // Act
            var result = version1.CompareTo(version2);

            // Assert
            Assert.IsTrue(result > 0);
        }

        /// <summary>
        /// Two betas with the same numbers compare as equal, so the flag only breaks a tie between
        /// a beta and a stable version.
        /// </summary>
        [TestMethod]
        public void CompareTo_SameVersionWithBeta_ReturnsZero()
        {
            // Arrange
            var version1 = new SystemVersion(1, 2, 3, 4, true);
            var version2 = new SystemVersion(1, 2, 3, 4, true);

            // Act
            var result = version1.CompareTo(version2);

            // Assert
            Assert.AreEqual(0, result);
        }

        [TestMethod]
        public void CompareTo_BetaVersionComparedToStableVersion_ReturnsNegative()
        {
            // Arrange
            var version1 = new SystemVersion(1, 2, 3, 4, true);
            var version2 = new SystemVersion(1, 2, 3, 4, false);

            // Act
            var result = version1.CompareTo(version2);

            // Assert
            Assert.IsTrue(result < 0);
        }

        /// <summary>
        /// Only the fourth argument differs (5 against 4), so this shows that the last part still
        /// decides the order when the first three are equal.
        /// </summary>
        [TestMethod]
        public void CompareTo_VersionWithHigherBuild_ReturnsPositive()
        {
            // Arrange
            var version1 = new SystemVersion(1, 2, 3, 5, false);
            var version2 = new SystemVersion(1, 2, 3, 4, false);

            // Act
            var result = version1.CompareTo(version2);

            // Assert
            Assert.IsTrue(result > 0);
        }

        /// <summary>
        /// With equal majors, minor 3 beats minor 2, and the zero build and revision in both do not
        /// change this.
        /// </summary>
        [TestMethod]
        public void CompareTo_VersionWithHigherMinor_ReturnsPositive()
        {
            // Arrange
            var version1 = new SystemVersion(1, 3, 0, 0, false);
            var version2 = new SystemVersion(1, 2, 0, 0, false);

            // Act
            var result = version1.CompareTo(version2);

            // Assert
            Assert.IsTrue(result > 0);
        }

        /// <summary>
        /// Major 2 outranks major 1 when all other parts are zero.
        /// </summary>
        [TestMethod]
        public void CompareTo_VersionWithHigherMajor_ReturnsPositive()
        {
            // Arrange
            var version1 = new SystemVersion(2, 0, 0, 0, false);
            var version2 = new SystemVersion(1, 0, 0, 0, false);

            // Act
            var result = version1.CompareTo(version2);

            // Assert
            Assert.IsTrue(result > 0);
        }

        /// <summary>
        /// Major 0 is a valid, lower version and sorts below 1 when the other parts are equal.
        /// </summary>
        [TestMethod]
        public void CompareTo_VersionWithLowerMajor_ReturnsNegative()
        {
            // Arrange
            var version1 = new SystemVersion(0, 2, 3, 4, false);
            var version2 = new SystemVersion(1, 2, 3, 4, false);

            // Act
            var result = version1.CompareTo(version2);

            // Assert
            Assert.IsTrue(result < 0);
        }

        /// <summary>
        /// The == operator compares values, not references, because version1 and version2 are
        /// separate objects.
        /// </summary>
        [TestMethod]
        public void TestEqualityOperator()
        {
            var version1 = new SystemVersion(1, 2, 3, 4, false);
            var version2 = new SystemVersion(1, 2, 3, 4, false);
            var version3 = new SystemVersion(2, 3, 4, 5, false);

            Assert.IsTrue(version1 == version2);
            Assert.IsFalse(version1 == version3);
        }

        /// <summary>
        /// The != operator is checked on the same three values as ==, and each result is the
        /// opposite.
        /// </summary>
        [TestMethod]
        public void TestInequalityOperator()
        {
            var version1 = new SystemVersion(1, 2, 3, 4, false);
            var version2 = new SystemVersion(1, 2, 3, 4, false);
            var version3 = new SystemVersion(2, 3, 4, 5, false);

            Assert.IsFalse(version1 != version2);
            Assert.IsTrue(version1 != version3);
        }

        [TestMethod]
        public void TestLessThanOperator()
        {
            var version1 = new SystemVersion(1, 2, 3, 4, false);
            var version2 = new SystemVersion(1, 2, 3, 5, false);
            var version3 = new SystemVersion(2, 3, 4, 5, false);

            Assert.IsTrue(version1 < version2);
            Assert.IsTrue(version1 < version3);
            Assert.IsFalse(version3 < version2);
        }

        /// <summary>
        /// The &gt; operator uses the same values as the &lt; test with the sides swapped, and the
        /// results match.
        /// </summary>
        [TestMethod]
        public void TestGreaterThanOperator()
        {
            var version1 = new SystemVersion(1, 2, 3, 4, false);
            var version2 = new SystemVersion(1, 2, 3, 5, false);
            var version3 = new SystemVersion(2, 3, 4, 5, false);

            Assert.IsTrue(version2 > version1);
            Assert.IsTrue(version3 > version1);
            Assert.IsFalse(version1 > version2);
        }

        /// <summary>
        /// &gt;= holds for equal values and fails when the left side has the lower revision (4
        /// against 5).
        /// </summary>
        [TestMethod]
        public void TestGreaterThanOrEqualOperator()
        {
            var version1 = new SystemVersion(1, 2, 3, 4, false);
            var version2 = new SystemVersion(1, 2, 3, 4, false);
            var version3 = new SystemVersion(1, 2, 3, 5, false);

            Assert.IsTrue(version1 >= version2);
            Assert.IsTrue(version3 >= version1);
            Assert.IsFalse(version1 >= version3);
        }

        [TestMethod]
        public void TestLessThanOrEqualOperator()
        {
            var version1 = new SystemVersion(1, 2, 3, 4, false);
            var version2 = new SystemVersion(1, 2, 3, 4, false);
            var version3 = new SystemVersion(1, 2, 3, 5, false);

            Assert.IsTrue(version1 <= version2);
            Assert.IsTrue(version1 <= version3);
            Assert.IsFalse(version3 <= version1);
        }

        [TestMethod]
        public void TestOperatorsBeta()
        {
            var version1 = new SystemVersion(1, 2, 3, 4, false);
            var version2 = new SystemVersion(1, 2, 3, 4, true);

            Assert.IsTrue(version1 > version2);
            Assert.IsTrue(version1 >= version2);
            Assert.IsFalse(version1 < version2);
            Assert.IsFalse(version1 <= version2);
            Assert.IsFalse(version1 == version2);
            Assert.IsTrue(version1 != version2);
        }
    }
}
