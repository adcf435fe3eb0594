/*
 * Checks that a project is written to a package file and read back with its settings, that
 * HasChanges follows the saved file, that running and named configs are kept per device key with a
 * change event on each stored change, and that unknown config classes and damaged parts are passed
 * over. ClassInit first narrows the config wrapper's type table to the test configs. Before each
 * test, Init makes a fresh temporary folder, an event aggregator and a library manager, and
 * installs a global service locator that returns the last two. Cleanup removes the folder, so
 * every test starts with no files.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using CommonAdministrativeInterface.Settings;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using CommonProjectInterface.Library;
using CommonProjectInterface.Project;
using CommonServiceLocator;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;
using Prism.Events;
using ProjectModule;

namespace DeviceUtility.Tests.Project
{
    /// <summary>
    /// ProjectModule's project file, configs and library below the ProjectManager. ProjectManager itself and
    /// the App container's INavigationManager and Ii18nManager cannot be created here: their
    /// contracts carry WPF types (ResourceDictionary, Brush). Project resolves its services in one
    /// try block, so the locator is a mock that hands it the event aggregator and the real library
    /// manager and leaves the other services null, as the program's own catch does when they are
    /// missing; the device tree is therefore not walked (SaveAs with devices needs the navigation
    /// manager). The devices and configs are minimal implementations: no device or config class of
    /// the parts in scope is usable without WPF.
    /// </summary>
    [TestClass]
    public class ProjectTests
    {
        /// <summary>
        /// Fresh for each test: a folder under the temp path that Cleanup deletes with all it
        /// holds.
        /// </summary>
        private string _dir;
        /// <summary>
        /// The same instance is handed to Project through the locator, so subscriptions made here
        /// see what Project publishes.
        /// </summary>
        private EventAggregator _eventAggregator;
        private LibraryManagerImpl _library;

        /// <summary>
        /// The table is static and stays replaced for the rest of the run; its only entry is
        /// TestConfig, keyed by full name. ConfigOfAModuleNotInstalled is therefore absent, which
        /// the history test relies on.
        /// </summary>
        [ClassInitialize]
        public static void ClassInit(TestContext context)
        {
            // Assembly.GetTypes() of the program throws here (its views derive from WPF types), so
            // the wrapper's table of config types is handed the types that load.
            typeof(DeviceConfigWrapper).GetField("typeList", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, new Dictionary<string, Type> { { typeof(TestConfig).FullName, typeof(TestConfig) } });
        }

        [TestInitialize]
        public void Init()
        {
            // The "N" format gives 32 hex digits without hyphens, so each test gets its own folder
            // name.
            _dir = Path.Combine(Path.GetTempPath(), "du-project-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(_dir);
            _eventAggregator = new EventAggregator();
            var settings = new Mock<ISettingsManager>();
            // Each lambda builds a new empty list on every call, so no list instance is shared
            // between calls.
            settings.Setup(s => s.GetGlobalSettings<DeviceList>(It.IsAny<string>())).Returns(() => new DeviceList());
            settings.Setup(s => s.GetGlobalSettings<List<LibraryConfigItem>>(It.IsAny<string>())).Returns(() => new List<LibraryConfigItem>());
            _library = new LibraryManagerImpl(settings.Object, _eventAggregator, null);
            var locator = new Mock<IServiceLocator>();
            // Only these two services are set up; any other GetInstance call on this loose mock
            // returns a default value instead of throwing.
            locator.Setup(l => l.GetInstance<IEventAggregator>()).Returns(_eventAggregator);
            locator.Setup(l => l.GetInstance<ILibraryManager>()).Returns(_library);
            // The provider is global, so each test's Init replaces the previous test's locator.
            ServiceLocator.SetLocatorProvider(() => locator.Object);
        }

        [TestCleanup]
        public void Cleanup()
        {
            // Recursive delete, since saved project files are still inside the folder.
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// The way ProjectManager.Load opens a project file.
        /// </summary>
        private static ProjectModule.Project Open(string path)
        {
            var project = new ProjectModule.Project(path);
            project.Init();
            return project;
        }

        [TestMethod]
        public void SavedProject_IsOpenedAgainWithItsParts_AndHasChangesFollowsTheSavedFile()
        {
            // A project made without a path has no file, so Save has nowhere to write until SaveAs
            // gives it one.
            var project = new ProjectModule.Project();
            Assert.IsFalse(project.HasChanges);
            project.SaveSettings("Layout", new TestConfig { Value = "one" });
            Assert.IsTrue(project.HasChanges);

            var path = Path.Combine(_dir, "p.mprj");
            // SaveAs writes the package, takes the new path and makes the saved content the base
            // that HasChanges compares against.
            project.SaveAs(path);
            Assert.AreEqual(path, project.ProjectPath);
            Assert.IsFalse(project.HasChanges);
            // A second comparison opens the saved parts again.
            Assert.IsFalse(project.HasChanges);

            // Reopening through Open checks that the settings part survived the round trip.
            var opened = Open(path);
            Assert.AreEqual("one", opened.LoadSettings<TestConfig>("Layout").Value);
            // The sum is zero only when both device trees are empty.
            Assert.AreEqual(0, opened.PhysicalDevices.Devices.Count + opened.WorkspaceDevices.Devices.Count);
            Assert.IsFalse(opened.HasChanges);
            opened.SaveSettings("Layout", new TestConfig { Value = "two" });
            Assert.IsTrue(opened.HasChanges);
            // Save writes to the path taken from the file the project was opened from.
            opened.Save();
            Assert.IsFalse(opened.HasChanges);
            Assert.AreEqual("two", Open(path).LoadSettings<TestConfig>("Layout").Value);
        }

        [TestMethod]
        public void SaveWithNoPath_Fails_AndLeavesTheProjectOpenForSaveAs()
        {
            var project = new ProjectModule.Project();
            project.SaveSettings("Layout", new TestConfig { Value = "one" });
            // With no path, Save throws ArgumentNullException; the lines after it show the
            // settings are still in memory.
            Assert.ThrowsExactly<ArgumentNullException>(() => project.Save());

            Assert.AreEqual("one", project.LoadSettings<TestConfig>("Layout").Value);
            var path = Path.Combine(_dir, "p.mprj");
            project.SaveAs(path);
            Assert.AreEqual("one", Open(path).LoadSettings<TestConfig>("Layout").Value);
        }

        [TestMethod]
        public void RunningAndNamedConfigs_AreKeptPerDeviceKey_AndChangesArePublished()
        {
            var project = new ProjectModule.Project();
            var device = new TestDevice { Name = "card", Key4Xml = new VirtualDeviceKey { IsVirtual = true } };
            project.WorkspaceDevices.AddDevice(device);
            var published = new List<IDeviceKey>();
            // Every published key is collected, so the count below reveals how many stores
            // actually published.
            _eventAggregator.GetEvent<DeviceConfigListChangedEvent>().Subscribe(published.Add);

            // A key with no stored config gives null rather than throwing.
            Assert.IsNull(project.GetRunningConfig(device.Key));
            project.SetRunningConfig(device.Key, new TestConfig { Value = "running" });
            // an unchanged config adds no history entry and publishes nothing
            project.SetRunningConfig(device.Key, new TestConfig { Value = "running" });
            project.SetNamedConfig(device.Key, new TestConfig { Value = "draft" }, "Draft");

            Assert.AreEqual("running", ((TestConfig)project.GetRunningConfig(device.Key)).Value);
            Assert.AreEqual("running", ((TestConfig)project.GetConfigHistory(device.Key).Single()).Value);
            var name = project.GetConfigNames(device.Key).Single();
            // The stored name is the given name with a prefix and "_Draft" appended, so the test
            // reads it back instead of building it.
            StringAssert.EndsWith(name, "_Draft");
            Assert.AreEqual("draft", ((TestConfig)project.GetNamedConfig(device.Key, name)).Value);
            // Trace: first running set publishes, the identical set does not, the named set
            // publishes, giving two entries.
            CollectionAssert.AreEqual(new[] { device.Key, device.Key }, published);
            // An unknown key gives an empty collection, not null.
            Assert.AreEqual(0, project.GetConfigNames(new VirtualDeviceKey()).Count);

            project.DeleteNamedConfig(device.Key, name);
            Assert.AreEqual(0, project.GetConfigNames(device.Key).Count);
            // After deletion a lookup by the old name gives null.
            Assert.IsNull(project.GetNamedConfig(device.Key, name));

            // a key with characters that URIs reserve is read from where it was written
            var slotKey = new Mock<IDeviceKey>();
            slotKey.Setup(k => k.ToString()).Returns("Rack 1/Slot 2");
            project.SetRunningConfig(slotKey.Object, new TestConfig { Value = "slot" });
            // The null-conditional keeps a missing config a failed assertion instead of a
            // NullReferenceException.
            Assert.AreEqual("slot", ((TestConfig)project.GetRunningConfig(slotKey.Object))?.Value);
        }

        [TestMethod]
        public void ConfigXml_IsReadBackAsItsOwnClass()
        {
            // The wrapper decides the concrete config class while reading, using the type table
            // set in ClassInit.
            var serializer = new XmlSerializer(typeof(DeviceConfigWrapper));
            var file = Path.Combine(_dir, "c.mcfg");
            using (var writer = new StreamWriter(file))
                serializer.Serialize(writer, new DeviceConfigWrapper { Config = new TestConfig { Value = "exported" } });

            using (var reader = new StreamReader(file))
                Assert.AreEqual("exported", ((TestConfig)((DeviceConfigWrapper)serializer.Deserialize(reader)).Config).Value);
        }

        /// <summary>
        /// A device's config history that holds a config of a module this installation lacks (its
        /// class is not among the config types): that entry reads as no config, the others are
        /// read.
        /// </summary>
        [TestMethod]
        public void ConfigHistory_WithAConfigOfAModuleNotInstalled_HoldsTheOthers()
        {
            var project = new ProjectModule.Project();
            var key = new VirtualDeviceKey { IsVirtual = true };
            project.SetRunningConfig(key, new TestConfig { Value = "known" });
            // history parts are named to the tenth of a second
            Thread.Sleep(150);
            project.SetRunningConfig(key, new ConfigOfAModuleNotInstalled { Value = "other" });

            // Single holds only when the entry of the unlisted class is left out of the history.
            Assert.AreEqual("known", ((TestConfig)project.GetConfigHistory(key).Single()).Value);
        }

        [TestMethod]
        public void DamagedProjectFile_FailsToOpen_ADamagedDeviceListLeavesOnlyThatTreeEmpty()
        {
            var broken = Path.Combine(_dir, "broken.mprj");
            File.WriteAllText(broken, "no zip");
            // The constructor already fails on a file that is not a package, before Init runs.
            Assert.ThrowsExactly<FileFormatException>(() => new ProjectModule.Project(broken));

            var path = Path.Combine(_dir, "p.mprj");
            // An empty project is saved so that the package holds the device-list parts to
            // overwrite.
            new ProjectModule.Project().SaveAs(path);
            var workspace = new DeviceList { new TestDevice { Name = "kept", Key4Xml = new VirtualDeviceKey { IsVirtual = true } } };
            // Disposing the package at the end of this block writes the changed parts into the
            // file before it is opened again.
            using (var package = Package.Open(path, FileMode.Open))
            {
                using (var stream = package.GetPart(new Uri("/Devices.xml", UriKind.Relative)).GetStream())
                {
                    // Truncating first leaves no old bytes after the new, shorter content.
                    stream.SetLength(0);
                    // Three bytes, too few to form a device list, so only this part fails to read.
                    stream.Write(new byte[] { 60, 68, 101 }, 0, 3);
                }
                using (var stream = package.GetPart(new Uri("/WorkspaceDevices.xml", UriKind.Relative)).GetStream())
                {
                    stream.SetLength(0);
                    // The workspace part gets a valid list written with the same serializer type
                    // the project reads.
                    new XmlSerializer(typeof(DeviceList)).Serialize(stream, workspace);
                }
            }

            var opened = Open(path);
            Assert.AreEqual(0, opened.PhysicalDevices.Devices.Count);
            Assert.AreEqual("kept", ((TestDevice)opened.WorkspaceDevices.Devices.Single()).Name);
            // The restored key must still find the device, so Key comes from the deserialized
            // Key4Xml.
            Assert.IsTrue(opened.WorkspaceDevices.GetDevice(workspace[0].Key) != null);
        }

        /// <summary>
        /// ContentEquals and Clone use only Value, so configs with equal Value count as unchanged
        /// whatever their change date.
        /// </summary>
        public class TestConfig : IDeviceConfig
        {
            public string Value { get; set; }

            public DateTime LastChangeDate { get; set; }

            public string LastChangeBy { get; set; }

            public bool IsUnconfigured => false;

            public bool NeedsMaintenance => false;

            public bool ContentEquals(IDeviceConfig config) => config is TestConfig other && other.Value == Value;

            public IDeviceConfig Clone() => new TestConfig { Value = Value };

            public XmlSchema GetSchema() => null;

            public void ReadXml(XmlReader reader)
            {
                Value = reader.GetAttribute(nameof(Value));
                // Skip moves the reader past the whole element; without it the reader would stay
                // on the element the serializer handed in.
                reader.Skip();
            }

            public void WriteXml(XmlWriter writer)
            {
                // Value is the only data written, as an attribute of the element the serializer
                // opens.
                writer.WriteAttributeString(nameof(Value), Value);
            }
        }

        /// <summary>
        /// Has its own full type name, which is not in the wrapper's type table.
        /// </summary>
        public class ConfigOfAModuleNotInstalled : TestConfig
        {
        }

        /// <summary>
        /// Only Name and Key4Xml are public read-write properties for XmlSerializer to store; the
        /// other members are explicit interface implementations with fixed answers.
        /// </summary>
        public class TestDevice : IDevice
        {
            public string Name { get; set; }

            public VirtualDeviceKey Key4Xml { get; set; }

            /// <summary>
            /// XmlSerializer cannot serialize an interface-typed property, so the key is stored
            /// through the concrete Key4Xml.
            /// </summary>
            [XmlIgnore]
            public IDeviceKey Key => Key4Xml;

            /// <summary>
            /// Empty accessors: subscribers are dropped and the event is never raised.
            /// </summary>
            event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged { add { } remove { } }
            StateEnum IDevice.State => StateEnum.Ok;
            int IDevice.StateCardinality => 1;
            OnlineStateEnum IDevice.OnlineState => OnlineStateEnum.Virtual;
            ConfigStateEnum IDevice.ConfigState => ConfigStateEnum.NotAvailable;
            IDeviceType IDevice.DeviceType => null;
            string IDevice.DisplayName => Name;
            object IDevice.View => null;
            object IDevice.PreView => null;
            void IDevice.Peak() { }
            bool IDevice.CanCreateVirtualClone() => true;
            /// <summary>
            /// The clone gets a new virtual key, not the original's.
            /// </summary>
            IDevice IDevice.CreateVirtualClone() => new TestDevice { Name = Name, Key4Xml = new VirtualDeviceKey { IsVirtual = true } };
            bool IDevice.IsUserAllowedToChangeFirmware() => false;
        }
    }
}
