/*
 * Writes firmware packages as OPC zip files to a temporary path and checks what the
 * BootLoaderManager resolved from the application container reads back from them. WritePackage
 * always puts FileFormatInfo.xml with the format version first and then the given parts in order.
 * Format 2.3 packages keep a description and an image per folder, and format 1.0 packages keep
 * them at the root. The last test checks VersionHelper's hardware-revision rule on descriptions
 * that are built directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Text;
using AtgCommonModule.FirmwarePackage;
using CommonDeviceInterface.BootLoader;
using DryIoc;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DeviceUtility.Tests.AtgCommon
{
    /// <summary>
    /// Firmware packages (OPC zip files) read by AtgCommonModule's BootLoaderManager from the App container, and
    /// the hardware check of a package's description.
    /// </summary>
    [TestClass]
    public class FirmwarePackageTests
    {
        private string _file;
        private IBootLoaderManager _manager;

        [TestInitialize]
        public void Init()
        {
            // A new GUID in the name gives each test its own file, so tests never share or
            // overwrite a package; Cleanup removes it afterwards.
            _file = Path.Combine(Path.GetTempPath(), "du-fwp-" + Guid.NewGuid().ToString("N") + ".fwp");
            // The manager comes from the same container the application builds, so the test covers
            // the registered implementation and not a hand-made one.
            _manager = AppContainer.Create().Resolve<IBootLoaderManager>();
        }

        [TestCleanup]
        public void Cleanup()
        {
            File.Delete(_file);
        }

        private static string Description(string version, string device, string hwMin = null, string hwMax = null)
        {
            // When hwMin is null, both HwMin and HwMax are left out, so a description with only a
            // maximum cannot be built here; this gives the case without bounds.
            return "<ContentDescription><Version>" + version + "</Version>" +
                   "<ComponentVersions><ComponentVersion name=\"cpu1\">" + version + "</ComponentVersion></ComponentVersions>" +
                   "<TargetDevice>" + device + "</TargetDevice>" +
                   (hwMin != null ? "<HwMin>" + hwMin + "</HwMin><HwMax>" + hwMax + "</HwMax>" : "") +
                   "</ContentDescription>";
        }

        /// <summary>Writes the package with its parts in the given order.</summary>
        private void WritePackage(string formatVersion, params (string name, byte[] content)[] parts)
        {
            // FileMode.Create replaces whatever the file holds, so the same path can be written
            // again within one test.
            using (Package package = Package.Open(_file, FileMode.Create))
            {
                var all = new List<(string name, byte[] content)>
                {
                    ("FileFormatInfo.xml", Encoding.UTF8.GetBytes("<FileFormatVersion><Version>" + formatVersion + "</Version></FileFormatVersion>"))
                };
                // The format part comes before the caller's parts, so every package written here
                // declares a format.
                foreach (var (name, content) in all.Concat(parts))
                {
                    // Part names become part URIs such as /Cpu1/Image; all parts share one content
                    // type, so the reader can tell them apart only by name.
                    PackagePart part = package.CreatePart(PackUriHelper.CreatePartUri(new Uri(name, UriKind.Relative)), "application/octet-stream");
                    using (Stream stream = part.GetStream())
                    {
                        stream.Write(content, 0, content.Length);
                    }
                }
            }
        }

        [TestMethod]
        public void LoadFirmwarePackages_Format2_ReadsEachDescriptionWithItsImage()
        {
            WritePackage("2.3",
                ("Cpu1/ContentDescription.xml", Encoding.UTF8.GetBytes(Description("2.1.0", "A6500-CP", "1", "3"))),
                ("Cpu1/Image", new byte[] { 1, 2, 3 }),
                ("Cpu2/ContentDescription.xml", Encoding.UTF8.GetBytes(Description("2.1.1", "A6500-CP"))),
                ("Cpu2/Image", new byte[] { 4, 5 }));

            var packages = _manager.LoadFirmwarePackages(_file).ToList();

            // Two folders give two entries, each with its own description and image, in folder
            // order.
            Assert.AreEqual(2, packages.Count);
            Assert.AreEqual("2.1.0", packages[0].ContentDescription.Version);
            Assert.AreEqual("cpu1", packages[0].ContentDescription.ComponentVersions.Single().Name);
            // Description("2.1.0", "A6500-CP", "1", "3") writes HwMax 3, which ends up in
            // MaxHwRevision.
            Assert.AreEqual("3", packages[0].ContentDescription.MaxHwRevision);
            CollectionAssert.AreEqual(new byte[] { 1, 2, 3 }, packages[0].Image);
            Assert.AreEqual("2.1.1", packages[1].ContentDescription.Version);
            // Cpu2's description had no hwMin, so no HwMin element was written and the revision
            // stays null.
            Assert.IsNull(packages[1].ContentDescription.MinHwRevision);
            CollectionAssert.AreEqual(new byte[] { 4, 5 }, packages[1].Image);
        }

        [TestMethod]
        public void LoadFirmwarePackages_Format1_ReadsTheFixedParts()
        {
            WritePackage("1.0",
                ("ContentDescription.xml", Encoding.UTF8.GetBytes(Description("1.4.0.2", "A6500-CC"))),
                ("Image", new byte[] { 9, 8, 7 }));

            var package = _manager.LoadFirmwarePackages(_file).Single();

            Assert.AreEqual("1.4.0.2", package.ContentDescription.Version);
            Assert.AreEqual("A6500-CC", package.ContentDescription.TargetDevice);
            CollectionAssert.AreEqual(new byte[] { 9, 8, 7 }, package.Image);
        }

        [TestMethod]
        public void LoadFirmwarePackages_UnknownFormatOrNoPackage_GivesNull()
        {
            // Format 3.0 is neither of the known formats, so the reader returns null even though
            // the parts are laid out in the valid format 1 way.
            WritePackage("3.0",
                ("ContentDescription.xml", Encoding.UTF8.GetBytes(Description("1.0.0.0", "A6500-CC"))),
                ("Image", new byte[] { 1 }));
            Assert.IsNull(_manager.LoadFirmwarePackages(_file));

            // Plain text is not a zip at all; the reader also returns null here instead of
            // throwing.
            File.WriteAllText(_file, "no zip");
            Assert.IsNull(_manager.LoadFirmwarePackages(_file));
        }

        /// <summary>
        /// With both bounds the hardware revision must lie in them (inclusive); without them the
        /// target device's legacy upper limit applies, and an unknown device is refused.
        /// </summary>
        [TestMethod]
        public void IsFwpCompatibleToDevice_ChecksTheHardwareRevision()
        {
            var ranged = new ContentDescription { TargetDevice = "A6500-CP", MinHwRevision = "2", MaxHwRevision = "4" };
            // "4B" passes with bounds 2 and 4, while "1" and "C7223811" fail.
            Assert.IsTrue(VersionHelper.IsFwpCompatibleToDevice(ranged, "4B"));
            Assert.IsFalse(VersionHelper.IsFwpCompatibleToDevice(ranged, "1"));
            Assert.IsFalse(VersionHelper.IsFwpCompatibleToDevice(ranged, "C7223811"));

            var legacy = new ContentDescription { TargetDevice = "A6500-CC" };
            // A6500-CC without bounds accepts 8 and refuses 9, and an unlisted device such as
            // A6500-XX is refused at any revision.
            Assert.IsTrue(VersionHelper.IsFwpCompatibleToDevice(legacy, "8"));
            Assert.IsFalse(VersionHelper.IsFwpCompatibleToDevice(legacy, "9"));
            Assert.IsFalse(VersionHelper.IsFwpCompatibleToDevice(new ContentDescription { TargetDevice = "A6500-XX" }, "1"));
        }
    }
}
