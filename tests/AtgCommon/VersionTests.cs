using System;
using AtgCommonModule.FirmwarePackage;
using AtgCommonModule.Helper;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DeviceUtility.Tests.AtgCommon
{
    /// <summary>
    /// Versions as firmware packages and devices give them (021_CommonTest's version tests cover the
    /// kinds in detail; they run on Windows only).
    /// </summary>
    [TestClass]
    public class VersionTests
    {
        /// <summary>
        /// Text parses to the kind it is written in; the kinds order by major, minor and build/patch,
        /// a beta or pre-release below its release; text of neither kind is the lowest version.
        /// </summary>
        [TestMethod]
        public void ParseVersion_OrdersSystemAndSemanticVersions()
        {
            AbstractVersion system = VersionHelper.ParseVersion("2.3.4.9");
            AbstractVersion systemBeta = VersionHelper.ParseVersion("-2.3.4.9");
            AbstractVersion semantic = VersionHelper.ParseVersion("2.3.4");
            AbstractVersion preRelease = VersionHelper.ParseVersion("2.3.5-rc.1");
            AbstractVersion unknown = VersionHelper.ParseVersion("v2");

            Assert.IsInstanceOfType(system, typeof(SystemVersion));
            Assert.IsInstanceOfType(semantic, typeof(SemanticVersion));
            Assert.AreEqual(0, system.CompareTo(semantic));
            Assert.AreEqual(0, semantic.CompareTo(system));
            Assert.IsTrue(systemBeta < semantic);
            Assert.IsTrue(semantic > systemBeta);
            Assert.IsTrue(preRelease > system);
            Assert.IsTrue(preRelease < new SemanticVersion(2, 3, 5));
            Assert.AreEqual("0.0.0.0-beta", unknown.ToString());
            Assert.IsTrue(unknown < new SystemVersion(0, 0, 0, 0, false));
        }

        [TestMethod]
        public void Operators_FollowEqualsAndRejectOtherTypes()
        {
            Assert.IsTrue(new SystemVersion(1, 2, 3, 4, false) == new SystemVersion(1, 2, 3, 4, false));
            Assert.IsTrue(new SystemVersion(1, 2, 3, 4, false) != new SystemVersion(1, 2, 3, 4, true));
            Assert.IsTrue(new SemanticVersion(1, 2, 3, null, "7") == new SemanticVersion(1, 2, 3));
            Assert.IsFalse(new SemanticVersion(1, 2, 3) == null);
            Assert.IsTrue(new SystemVersion(1, 2, 3, 4, false) >= new SystemVersion(1, 2, 3, 4, false));
            Assert.ThrowsException<ArgumentException>(() => new SystemVersion(1, 0, 0, 0, false).CompareTo(new Version(1, 0)));
            Assert.ThrowsException<ArgumentNullException>(() => new SemanticVersion(1, 0, 0).CompareTo(null));
        }
    }
}
