using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Runtime.CompilerServices;
using BobToWendyConverterModule.Converter;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.Speed;
using CommonProfileModule.ProfileZalmevan.Speed;
using CommonProfileModule.ProfileZalmevan2.Speed;
using DeviceUtilityConfigureModule;
using DixonProfileModule.ProfileDixon.SpeedHW8;
using DryIoc;
using FenbeRio;
using IxveRa.Profile;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Zalmevan2MonitorModule;
using ZalmevanMonitorModule;
using TestConfig = DeviceUtility.Tests.Project.ProjectTests.TestConfig;

namespace DeviceUtility.Tests.Converter
{
    /// <summary>
    /// BobToWendyConverterModule's transfer definitions as the program joins them: every ITransferDefinition export of the
    /// program, imported by DeviceUtilityConfigureModule's ConfigProfileManager, which opens a stored config as its profile
    /// and hands it to the definition of highest priority that takes the profile and the target
    /// card. The profiles, their view models and the devices need WPF at construction here (the
    /// i18n manager, PropertyChangedEventManager), so a real transfer stops where its first step
    /// creates the target profile: the profiles and devices here are made without their
    /// constructor, and each definition is asked through a stand-in that hands on its answers and
    /// names it instead of copying. What the steps copy (view model by view model into a new
    /// default config of the target profile, each chain step's config opened again by the manager)
    /// is checked by reading.
    /// </summary>
    [TestClass]
    public class ConverterTests
    {
        private IConfigProfileManager _profiles;
        private ProfileFactory _factory;

        [TestInitialize]
        public void CreateManager()
        {
            var container = AppContainer.Create(typeof(ConfigProfileManager));
            var definitions = LoadableTypes.Of(typeof(AbstractTransferDefinition<,>).Assembly).GetTypes()
                .Where(t => typeof(ITransferDefinition).IsAssignableFrom(t)
                            && t.GetCustomAttributes(typeof(ExportAttribute), false).Cast<ExportAttribute>().Any(e => e.ContractType == typeof(ITransferDefinition)))
                .ToList();
            Assert.IsTrue(definitions.Count > 100);
            foreach (var definition in definitions)
            {
                container.RegisterInstance<ITransferDefinition>(new Named((ITransferDefinition)Activator.CreateInstance(definition, true)));
            }

            _factory = (ProfileFactory)RuntimeHelpers.GetUninitializedObject(typeof(ProfileFactory));
            container.RegisterInstance<AbstractConfigProfileFactory>(_factory);
            _profiles = container.Resolve<IConfigProfileManager>();
        }

        /// <summary>The definition that the manager hands a stored profile of the type to.</summary>
        private string Chosen<TProfile, TDevice>()
        {
            _factory.Profile = (AbstractConfigProfile)RuntimeHelpers.GetUninitializedObject(typeof(TProfile));
            var device = (IDevice)RuntimeHelpers.GetUninitializedObject(typeof(TDevice));
            GC.SuppressFinalize(device);
            var moved = (TestConfig)_profiles.Transfer(new TestConfig { Value = "stored" }, device);
            return moved?.Value.Replace("BobToWendyConverterModule.Converter.", "");
        }

        /// <summary>
        /// An older card's device class is the base of the newer one's, so the steps onto older
        /// cards also take the newer; the chain onto the card's own generation and hardware ranks
        /// above them, and a Zalmevan profile (a Wendy profile too) goes the Zalmevan way.
        /// </summary>
        [TestMethod]
        public void StoredProfile_GoesToTheStepOrChainOfTheTargetCardsGenerationAndHardware()
        {
            // a direct step and a chain
            Assert.AreEqual("WendyToZalmevan.Speed.SpeedTransferDefinition", Chosen<WendyMonitorSpeedProfile, ZalmevanMonitorDevice>());
            Assert.AreEqual("WendyToZalmevan2.Dual.DualTransferDefinition", Chosen<WendyMonitorDualProfile, Zalmevan2MonitorDevice>());
            // a Zalmevan profile goes the Zalmevan way; onto an HW8 card the HW8 way
            Assert.AreEqual("DixonTransfer.UM.ZalmevanToDixon.Speed.SpeedTransferDefinition", Chosen<ZalmevanMonitorSpeedProfile, DixonMonitorDevice>());
            Assert.AreEqual("DixonTransfer.UM.HW8.Zalmevan.Speed.SpeedTransferDefinition", Chosen<ZalmevanMonitorSpeedProfile, DixonHW8MonitorDevice>());
            Assert.AreEqual("DixonTransfer.UM.HW8.Zalmevan2.HW7AndLowerToHW8_Speed.SpeedTransferDefinition", Chosen<Zalmevan2MonitorSpeedProfile, DixonHW8MonitorDevice>());
            // a com card service's settings onto the Telteren service
            Assert.AreEqual("Telteren.Modbus.ModbusStandardTransferDefinition", Chosen<SeldaRen.Services.ModbusService.Profile.Standard.ModbusServiceProfile, SyvaTec.Services.ModbusService.ModbusServiceImpl>());
        }

        /// <summary>
        /// Nothing moves a configuration back to an older card or onto another kind of card: the
        /// manager gives no config, which the firmware update's config restore reports as not
        /// restorable (to be restored by hand).
        /// </summary>
        [TestMethod]
        public void StoredProfileThatNoDefinitionTakes_GivesNoConfig()
        {
            Assert.IsNull(Chosen<MonitorSpeedHW8Profile, ZalmevanMonitorDevice>());
            Assert.IsNull(Chosen<WendyComCardProfile, DixonMonitorDevice>());
        }

        /// <summary>Opens every stored test config as the profile the test sets.</summary>
        private class ProfileFactory : AbstractConfigProfileFactory
        {
            private ProfileFactory() : base(null, null)
            {
            }

            public AbstractConfigProfile Profile { get; set; }

            public override uint ProfileVersionPriority => ProfileVersionPriority_Wendy;

            public override bool SupportsDevice(IDevice device) => true;

            public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config) => config is TestConfig ? Profile : null;
        }

        /// <summary>
        /// A definition of the program as the manager sees it; moving the profile gives a config
        /// that names the definition.
        /// </summary>
        private class Named : ITransferDefinition
        {
            private readonly ITransferDefinition _definition;

            public Named(ITransferDefinition definition)
            {
                _definition = definition;
            }

            public int Priority => _definition.Priority;

            public bool SupportsSourceProfile(AbstractConfigProfile source) => _definition.SupportsSourceProfile(source);

            public bool SupportsDeviceTarget(IDevice targetDevice) => _definition.SupportsDeviceTarget(targetDevice);

            public IDeviceConfig Transfer(IDevice targetDevice, AbstractConfigProfile source) => new TestConfig { Value = _definition.GetType().FullName };
        }
    }
}
