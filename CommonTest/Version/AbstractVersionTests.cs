/*
 * Checks that SystemVersion and SemanticVersion compare with each other through CompareTo. Each
 * test calls it in both directions and expects exactly -1, 0 or 1, with opposite signs for the two
 * directions. Together the rows fix the rules. Major, minor and build/patch decide first, and
 * SystemVersion's revision and SemanticVersion's build metadata have no effect. A beta
 * SystemVersion equals a semantic version with a preRelease such as "dev10", while null and empty
 * preRelease both count as a release. At equal numbers, a beta or pre-release ranks below a
 * release.
 */
using AtgCommonModule.Helper;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace CommonTest.Version
{
    [TestClass]
    public class AbstractVersionTests
    {
        [TestMethod]
        [DataRow(1, 0, 0, 0, false, 1, 0, 0, "", "")]
        [DataRow(2, 3, 4, 0, false, 2, 3, 4, "", "")]
        [DataRow(2, 3, 4, 0, true, 2, 3, 4, "dev10", "123")]
        [DataRow(7, 2, 6, 0, true, 7, 2, 6, "dev10", null)]
        [DataRow(4, 5, 6, 0, false, 4, 5, 6, null, null)]
        [DataRow(4, 5, 6, 7, false, 4, 5, 6, null, null)]
        [DataRow(4, 5, 6, int.MaxValue, false, 4, 5, 6, null, null)]
        [DataRow(7, 2, 6, 0, false, 7, 2, 6, null, null)]
        [DataRow(7, 2, 6, 0, false, 7, 2, 6, "", null)]
        [DataRow(7, 2, 6, 0, false, 7, 2, 6, "", "")]
        public void CompareTo_ShouldBeEqual_WhenComparingDifferentVersionTypes(
                int majorSystem, int minorSystem, int buildSystem, int revisionSystem, bool isBeta,
                int majorSemantic, int minorSemantic, int patch, string preRelease, string buildMetadata)
        {
            var systemVersion = new SystemVersion(majorSystem, minorSystem, buildSystem, revisionSystem, isBeta);
            var semanticVersion = new SemanticVersion(majorSemantic, minorSemantic, patch, preRelease, buildMetadata);

            var result1 = systemVersion.CompareTo(semanticVersion);
            var result2 = semanticVersion.CompareTo(systemVersion);

            // Both directions are asserted, so a CompareTo that disagrees between the two classes
            // fails here.
            Assert.AreEqual(0, result1);
            Assert.AreEqual(0, result2);
        }

        /// <summary>
        /// The numbers are identical and only the beta flag differs, so the beta side ranks lower
        /// from either direction.
        /// </summary>
        [TestMethod]
        public void CompareTo_SystemBeta_OlderThan_SemanticNonBeta()
        {
            var systemVersion = new SystemVersion(7, 2, 6, 0, true);
            var semanticVersion = new SemanticVersion(7, 2, 6, null, null);

            var result1 = systemVersion.CompareTo(semanticVersion);
            var result2 = semanticVersion.CompareTo(systemVersion);

            Assert.AreEqual(-1, result1);
            Assert.AreEqual(1, result2);
        }

        /// <summary>
        /// Mirror of the previous test, with the pre-release on the semantic side.
        /// </summary>
        [TestMethod]
        public void CompareTo_SemanticBeta_OlderThan_SystemNonBeta()
        {
            var systemVersion = new SystemVersion(7, 2, 6, 0, false);
            var semanticVersion = new SemanticVersion(7, 2, 6, "dev19", null);

            var result1 = systemVersion.CompareTo(semanticVersion);
            var result2 = semanticVersion.CompareTo(systemVersion);

            Assert.AreEqual(1, result1);
            Assert.AreEqual(-1, result2);
        }

        [DataTestMethod]
        [DataRow(1, 0, 0, 0, false)]
        [DataRow(1, 0, 0, 0, true)]
        [DataRow(1, 1, 0, 0, true)]
        [DataRow(1, 1, 1, 1, true)]
        [DataRow(1, 1, 1, 1, false)]
        [DataRow(1, int.MaxValue, 0, 0, true)]
        [DataRow(1, 1, int.MaxValue, 1, false)]
        [DataRow(2, 3, 4, 0, true)]
        public void CompareTo_SystemVersionsOlderThanSemanticVersion(int major, int minor, int build, int revision, bool isBeta)
        {
            var systemVersion = new SystemVersion(major, minor, build, revision, isBeta);
            var semanticVersion = new SemanticVersion(2, 3, 4, null, null);

            var result1 = systemVersion.CompareTo(semanticVersion);
            var result2 = semanticVersion.CompareTo(systemVersion);

            Assert.AreEqual(-1, result1);
            Assert.AreEqual(1, result2);
        }

        /// <summary>
        /// Every row expects the SystemVersion to rank above 4.2.3-dev21, with result1 equal to 1.
        /// Patch 4 beats patch 3 even when the system side is beta, and int.MaxValue parts are
        /// expected to compare without error.
        /// </summary>
        [DataTestMethod]
        [DataRow(4, 2, 4, 0, true)]
        [DataRow(4, 2, 4, 0, false)]
        [DataRow(4, 5, 6, 0, false)]
        [DataRow(4, 5, 6, 7, false)]
        [DataRow(4, 5, 6, int.MaxValue, false)]
        [DataRow(42, 5, 6, int.MaxValue, false)]
        [DataRow(int.MaxValue, 1, 2, int.MaxValue, false)]
        [DataRow(int.MaxValue, 0, 0, int.MaxValue, false)]
        public void CompareTo_SystemVersionsOlderThanSemanticVersionBeta(int major, int minor, int build, int revision, bool isBeta)
        {
            var systemVersion = new SystemVersion(major, minor, build, revision, isBeta);
            var semanticVersion = new SemanticVersion(4, 2, 3, "dev21", "42");

            var result1 = systemVersion.CompareTo(semanticVersion);
            var result2 = semanticVersion.CompareTo(systemVersion);

            Assert.AreEqual(1, result1);
            Assert.AreEqual(-1, result2);
        }

        /// <summary>
        /// Against stable 7.2.6, 7.2.7-dev10 still ranks higher, so a pre-release tag does not
        /// outweigh a larger patch number.
        /// </summary>
        [DataTestMethod]
        [DataRow(7, 2, 7, "dev10", null)]
        [DataRow(7, 2, 7, "dev10", "164")]
        [DataRow(7, 2, 7, null, null)]
        [DataRow(7, 3, 6, null, null)]
        [DataRow(8, 2, 6, null, null)]
        public void CompareTo_SemanticVersionsNewerThanSystemVersion(int majorSemantic, int minorSemantic, int patch, string preRelease, string buildMetadata)
        {
            var systemVersion = new SystemVersion(7, 2, 6, 0, false);
            var semanticVersion = new SemanticVersion(majorSemantic, minorSemantic, patch, preRelease, buildMetadata);

            var result1 = systemVersion.CompareTo(semanticVersion);
            var result2 = semanticVersion.CompareTo(systemVersion);

            Assert.AreEqual(-1, result1);
            Assert.AreEqual(1, result2);
        }

        /// <summary>
        /// Uses the same rows as the previous test plus 7.2.6 with no preRelease, which must rank
        /// above the beta 7.2.6.0.
        /// </summary>
        [DataTestMethod]
        [DataRow(7, 2, 6, null, null)]
        [DataRow(7, 2, 7, "dev10", null)]
        [DataRow(7, 2, 7, "dev10", "164")]
        [DataRow(7, 2, 7, null, null)]
        [DataRow(7, 3, 6, null, null)]
        [DataRow(8, 2, 6, null, null)]
        public void CompareTo_SemanticVersionsNewerThanSystemVersionBeta(int majorSemantic, int minorSemantic, int patch, string preRelease, string buildMetadata)
        {
            var systemVersion = new SystemVersion(7, 2, 6, 0, true);
            var semanticVersion = new SemanticVersion(majorSemantic, minorSemantic, patch, preRelease, buildMetadata);

            var result1 = systemVersion.CompareTo(semanticVersion);
            var result2 = semanticVersion.CompareTo(systemVersion);

            Assert.AreEqual(-1, result1);
            Assert.AreEqual(1, result2);
        }
    }
}
