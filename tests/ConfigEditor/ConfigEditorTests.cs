using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProjectInterface.Library;
using CommonProjectInterface.Project;
using CommonUIInterfaces.I18n;
using CommonUIInterfaces.UiMessages;
using DeviceManagerModule;
using DeviceUtilityConfigureModule;
using DryIoc;
using I18NModule;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;
using ProjectModule;
using TestConfig = DeviceUtility.Tests.Project.ProjectTests.TestConfig;
using TestDevice = DeviceUtility.Tests.Project.ProjectTests.TestDevice;

namespace DeviceUtility.Tests.ConfigEditor
{
    /// <summary>
    /// The device catalogue of DeviceManagerModule (DeviceManager) and the config profile manager of DeviceUtilityConfigureModule, resolved
    /// from the App container as the program joins them. The program's device and profile
    /// factories need WPF at construction here, so the tests register their own in the container
    /// the way exports arrive (the project stores the test config of ProjectTests); the program's
    /// transfer definitions are chosen in tests/Converter. The catalogue
    /// also imports the project manager, the message provider and the i18n manager, whose
    /// implementations need WPF here: the first two are mocks, the i18n manager is the program's own
    /// class left unconstructed (nothing on these paths calls it); the profile factories are made
    /// the same way, since their base constructor only registers the display name with that
    /// manager. Device groups (IDeviceTypeGroup) carry a WPF icon type, so none can be made here;
    /// their order is applied by NewItemRibbonButton. The editor and the ribbon buttons are WPF
    /// views and view models; what only they do is checked by reading.
    /// </summary>
    [TestClass]
    public class ConfigEditorTests
    {
        [ClassInitialize]
        public static void ClassInit(TestContext context)
        {
            // Assembly.GetTypes() of the program throws here (its views derive from WPF types), so
            // the project's table of config types is handed the test config, as ProjectTests do.
            typeof(DeviceConfigWrapper).GetField("typeList", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, new Dictionary<string, Type> { { typeof(TestConfig).FullName, typeof(TestConfig) } });
        }

        private static IContainer CreateContainer()
        {
            var container = AppContainer.Create(typeof(DeviceManager), typeof(ConfigProfileManager));
            container.RegisterInstance(new Mock<IProjectManager>().Object);
            container.RegisterInstance(new Mock<IMsgProvider>().Object);
            container.RegisterInstance(new Mock<ILibraryManager>().Object);
            container.RegisterInstance<Ii18nManager>((I18nManagerImpl)RuntimeHelpers.GetUninitializedObject(typeof(I18nManagerImpl)));
            return container;
        }

        private static TestDevice Device(string kind)
        {
            return new TestDevice { Name = kind, Key4Xml = new VirtualDeviceKey { IsVirtual = true } };
        }

        /// <summary>
        /// A device kind as a factory lists it; the program's device types register their names
        /// with the i18n manager, which needs WPF here.
        /// </summary>
        private static DeviceSuportDescription Kind(string name)
        {
            var type = new Mock<IDeviceType>();
            type.Setup(t => t.LongDisplayName).Returns(name);
            return new DeviceSuportDescription(type.Object, "Obsolete", 1, "ico_card");
        }

        [TestMethod]
        public void Catalogue_ListsTheDeviceKindsOfEveryFactory_AndTheFactoryOfAKindCreatesItsOfflineDevice()
        {
            var container = CreateContainer();
            var um = Kind("UM");
            var um2 = Kind("UM2");
            var um2Hw8 = Kind("UM2 HW8");
            container.RegisterInstance<IDeviceFactory>(new TestDeviceFactory("first", um));
            container.RegisterInstance<IDeviceFactory>(new TestDeviceFactory("second", um2, um2Hw8));

            var catalogue = container.Resolve<IDeviceManager>();

            CollectionAssert.AreEqual(new[] { um, um2, um2Hw8 }, catalogue.SuportDevices.ToList());
            var device = catalogue.CreateDevice(um2Hw8);
            Assert.AreEqual("second: " + um2Hw8.DeviceType.LongDisplayName, device.DisplayName);
            Assert.IsTrue(device.Key.IsVirtual);
            Assert.AreEqual(typeof(TestDevice), catalogue.GetDeviceType(um2Hw8));
            // a kind that no factory lists gives no device
            var unknown = Kind("CC");
            Assert.IsNull(catalogue.CreateDevice(unknown));
            Assert.IsNull(catalogue.GetDeviceType(unknown));
        }

        [TestMethod]
        public void ConfigOpenedAsItsProfile_ChangedAndSavedInTheProject_OpensAgainWithTheChange()
        {
            var container = CreateContainer();
            // An older generation's factory takes the same stored profile too; the one of the
            // higher ProfileVersionPriority opens it.
            container.RegisterInstance<AbstractConfigProfileFactory>(TestProfileFactory.Create("Monitor", "older", 1));
            container.RegisterInstance<AbstractConfigProfileFactory>(TestProfileFactory.Create("Monitor", "newer", 4));
            var profiles = container.Resolve<IConfigProfileManager>();
            var device = Device("newer");
            var running = new TestConfig { Value = "Monitor|Pump 1" };

            Assert.IsTrue(profiles.DevicenIsCompatibleToConfig(running, device));
            var profile = (TestProfile)profiles.CreateProfileFromConfig(running);
            Assert.AreEqual("newer", profile.Factory);
            Assert.AreEqual("Pump 1", profile.Setting);

            // as the editor saves: a new config from the profile, stored as the device's draft
            profile.Setting = "Pump 2";
            var saved = profile.CreateNewDefaultConfig();
            profile.WriteToContainer(saved);
            var project = new ProjectModule.Project();
            project.SetNamedConfig(device.Key, saved, "Draft");

            var reopened = (TestProfile)profiles.CreateProfileFromConfig(project.GetNamedConfig(device.Key, project.GetConfigNames(device.Key).Single()));
            Assert.AreEqual("newer", reopened.Factory);
            Assert.AreEqual("Pump 2", reopened.Setting);
            Assert.AreEqual("Monitor|Pump 1", running.Value);
        }

        [TestMethod]
        public void ConfigThatNoFactoryTakes_IsAnUnknownProfile_FitsNoDevice_AndIsNotTransferred()
        {
            var container = CreateContainer();
            container.RegisterInstance<AbstractConfigProfileFactory>(TestProfileFactory.Create("Monitor", "newer", 4));
            container.RegisterInstance<ITransferDefinition>(new TestTransfer("newer", "relay", 1));
            var profiles = container.Resolve<IConfigProfileManager>();
            var foreign = new TestConfig { Value = "Relay|K1" };

            Assert.IsInstanceOfType(profiles.CreateProfileFromConfig(foreign), typeof(UnknownConfigProfile));
            Assert.IsFalse(profiles.DevicenIsCompatibleToConfig(foreign, Device("newer")));
            Assert.IsNull(profiles.Transfer(foreign, Device("relay")));
            // no config at all is no profile: the editor then starts a new one
            Assert.IsNull(profiles.CreateProfileFromConfig(null));
            // a stored profile that its factory takes for another device does not fit this one
            Assert.IsFalse(profiles.DevicenIsCompatibleToConfig(new TestConfig { Value = "Monitor|Pump 1" }, Device("relay")));
        }

        private class TestDeviceFactory : IDeviceFactory
        {
            private readonly string _name;

            public TestDeviceFactory(string name, params DeviceSuportDescription[] supported)
            {
                _name = name;
                SupportedDevices = supported;
            }

            public IEnumerable<DeviceSuportDescription> SupportedDevices { get; }

            public IDevice CreateDevice(DeviceSuportDescription supportDescription)
            {
                return Device(_name + ": " + supportDescription.DeviceType.LongDisplayName);
            }

            public Type GetDeviceType(DeviceSuportDescription supportDescription)
            {
                return typeof(TestDevice);
            }
        }

        /// <summary>
        /// Takes the test configs whose stored profile name is its own ("name|setting"), for the
        /// devices of its kind.
        /// </summary>
        private class TestProfileFactory : AbstractConfigProfileFactory
        {
            private string _profileName;
            private string _deviceKind;
            private uint _priority;

            private TestProfileFactory() : base(null, null)
            {
            }

            public static TestProfileFactory Create(string profileName, string deviceKind, uint priority)
            {
                var factory = (TestProfileFactory)RuntimeHelpers.GetUninitializedObject(typeof(TestProfileFactory));
                factory._profileName = profileName;
                factory._deviceKind = deviceKind;
                factory._priority = priority;
                return factory;
            }

            public override uint ProfileVersionPriority => _priority;

            public override bool SupportsDevice(IDevice device) => device?.DisplayName == _deviceKind;

            public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
            {
                var parts = (config as TestConfig)?.Value?.Split('|');
                if (parts == null || parts[0] != _profileName)
                {
                    return null;
                }

                var profile = new TestProfile(_profileName, _deviceKind);
                profile.ReadFromContainer(config);
                return profile;
            }
        }

        private class TestProfile : AbstractConfigProfile
        {
            private readonly string _profileName;

            public TestProfile(string profileName, string factory)
            {
                _profileName = profileName;
                Factory = factory;
            }

            public string Factory { get; }

            public string Setting { get; set; }

            public override bool HasChanges => false;

            public override ProfileConfigGroup SelectedGroup { get; set; }

            public override void WriteToContainer(IDeviceConfig config) => ((TestConfig)config).Value = _profileName + "|" + Setting;

            public override void ReadFromContainer(IDeviceConfig config) => Setting = ((TestConfig)config).Value.Split('|')[1];

            public override IDeviceConfig CreateNewDefaultConfig() => new TestConfig();

            public override void SetHasChanges()
            {
            }

            protected override IEnumerable<ProfileConfigGroup> CreateInitialConfigGroups() => new ProfileConfigGroup[0];
        }

        /// <summary>
        /// Moves a profile of one factory's kind to a device of another kind; the result tells
        /// which definition made it.
        /// </summary>
        private class TestTransfer : ITransferDefinition
        {
            private readonly string _sourceKind;
            private readonly string _targetKind;

            public TestTransfer(string sourceKind, string targetKind, int priority)
            {
                _sourceKind = sourceKind;
                _targetKind = targetKind;
                Priority = priority;
            }

            public int Priority { get; }

            public bool SupportsSourceProfile(AbstractConfigProfile source) => (source as TestProfile)?.Factory == _sourceKind;

            public bool SupportsDeviceTarget(IDevice targetDevice) => targetDevice.DisplayName == _targetKind;

            public IDeviceConfig Transfer(IDevice targetDevice, AbstractConfigProfile source)
            {
                var config = new TestConfig();
                source.WriteToContainer(config);
                config.Value += " (priority " + Priority + ")";
                return config;
            }
        }
    }
}
