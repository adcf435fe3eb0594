using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.Dual;
using CommonProfileModule.Profile.Speed;
using CommonProfileModule.ProfileZalmevan.Speed;
using CommonProfileModule.ProfileZalmevan2.Speed;
using DravaRia.AtgCommunication;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;
using PelraVia.GeneratedCode;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule.Interfaces;
using ZalmevanDynamicPressure = CommonProfileModule.ProfileZalmevan.Dual.DynamicPressure;
using Zalmevan2DynamicPressure = CommonProfileModule.ProfileZalmevan2.Dual.DynamicPressure;

namespace DeviceUtility.Tests.CommonProfile
{
    /// <summary>
    /// The Zalmevan and Zalmevan2 cards' profile parts. Their view models cannot be made here (their
    /// constructors reach WPF through the i18n manager and weak event managers), so the jobs run on
    /// view models left unconstructed, with the fields their constructors would set.
    /// </summary>
    [TestClass]
    public class ZalmevanProfileTests
    {
        private static void Set(object target, Type declaring, string field, object value)
        {
            declaring.GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
        }

        /// <summary>
        /// A speed channel 1 as its constructor leaves it, with custom measurement settings on.
        /// </summary>
        private static T SpeedChannel<T>(BlockAddress source) where T : AbstractSpeedMeasurementViewModel
        {
            var vm = (T)RuntimeHelpers.GetUninitializedObject(typeof(T));
            GC.SuppressFinalize(vm);
            var feeder = new Mock<ISensorInput>();
            feeder.Setup(x => x.Source).Returns(source);
            var type = typeof(AbstractSpeedMeasurementViewModel);
            Set(vm, type, "_feeder", feeder.Object);
            Set(vm, type, "_ba_MeasureSpeed", new BlockAddress(3, 1, 0));
            Set(vm, type, "_customSettings", new Dictionary<string, bool> { { "^Measurement$", true } });
            Set(vm, type, "speed", new ExtendedNumericScalarSource("Speed"));
            Set(vm, type, "acc", new NumericScalarSource("Acceleration"));
            return vm;
        }

        /// <summary>
        /// Reads the speed block of a configuration whose pulse output is N per rotation (with
        /// synchronization) and inverted as given, and returns whether advanced synchronization is on.
        /// </summary>
        private static bool ReadSynchronization(AbstractSpeedMeasurementViewModel vm, BlockAddress source, WorkmodeSelect inversion)
        {
            var container = new AtgContainer { Index = 1 };
            var block = container.GetBlock<MeasureSpeedExt>(3, 1);
            block.Channelactive = true;
            block.Numberofteeth = 1;
            block.Maximumspeed = 3000;
            block.Datasource = source;
            block.Pulseoutfunction = ImpulseOutputSelect.N_PER_ROTATION;
            block.Pulseoutinvers = inversion;
            vm.GetType().GetMethod("ReadMeasureSpeedFromContainer", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(vm, new object[] { container });
            Assert.AreEqual(inversion, vm.Pulseoutinvers);
            return vm.ActivateAdvancedSynchronization;
        }

        private static void AdvancedSynchronization_FollowsTheInversionOfTheReadConfiguration<T>() where T : AbstractSpeedMeasurementViewModel
        {
            var source = new BlockAddress(2, 1, 1);
            var vm = SpeedChannel<T>(source);
            // An inverted pulse output cannot be synchronized (CheckIfSyncPulseIsActive2).
            Assert.IsFalse(ReadSynchronization(vm, source, WorkmodeSelect.INVERSE), "inverted output read after a normal one");
            Assert.IsTrue(ReadSynchronization(vm, source, WorkmodeSelect.NORMAL), "normal output read after an inverted one");
        }

        [TestMethod]
        public void ZalmevanSpeedRead_AdvancedSynchronizationFollowsTheInversionJustRead()
        {
            AdvancedSynchronization_FollowsTheInversionOfTheReadConfiguration<ZalmevanSpeedMeasurementViewModel>();
        }

        [TestMethod]
        public void Zalmevan2SpeedRead_AdvancedSynchronizationFollowsTheInversionJustRead()
        {
            AdvancedSynchronization_FollowsTheInversionOfTheReadConfiguration<Zalmevan2SpeedMeasurementViewModel>();
        }

        /// <summary>
        /// The sensors that the setup page of a dynamic pressure channel offers: the filter it hands
        /// the selection dialog when the user opens it.
        /// </summary>
        private static Func<SensorComponent, bool> OfferedSensors<TSetup, TPart>()
        {
            var part = RuntimeHelpers.GetUninitializedObject(typeof(TPart));
            GC.SuppressFinalize(part);
            var sensorInput = RuntimeHelpers.GetUninitializedObject(typeof(SensorInputViewModel));
            GC.SuppressFinalize(sensorInput);
            Set(part, typeof(AbstractVibrationSingleChannelPart), "_sensorInputViewModel", sensorInput);
            var setup = (AbstractVibrationSingleChannelSetupViewModel)RuntimeHelpers.GetUninitializedObject(typeof(TSetup));
            GC.SuppressFinalize(setup);
            Set(setup, typeof(AbstractVibrationSingleChannelSetupViewModel), "profile", part);
            Func<SensorComponent, bool> offered = null;
            var selection = new Mock<IComponentSelectionService>();
            selection.Setup(x => x.ShowSelectionDialog(It.IsAny<SensorComponent>(), It.IsAny<Func<SensorComponent, bool>>()))
                .Callback((SensorComponent _, Func<SensorComponent, bool> filter) => offered = filter)
                .Returns((SensorComponent)null);
            Set(setup, typeof(AbstractVibrationSingleChannelSetupViewModel), "_componentSelectionService", selection.Object);

            setup.SelectSensor();
            return offered;
        }

        private static void DynamicPressureSetup_OffersVoltageInputsOfPressureOnly<TSetup, TPart>()
        {
            // The measure units a voltage input offers need the unit dictionary (WPF): here it
            // offers none, so its sensitivity unit decides.
            var units = typeof(VoltageInputComponent).GetField("_availableMeasureUnits", BindingFlags.NonPublic | BindingFlags.Static);
            units.SetValue(null, new List<CommonUIInterface.I18n.UnitMapper>());
            try
            {
                var offered = OfferedSensors<TSetup, TPart>();
                Assert.IsTrue(offered(new PiezoElectricICPSensor()));
                Assert.IsTrue(offered(new StaticPressureSensor()));
                Assert.IsTrue(offered(new VoltageInputComponent { UnitId = "unit_mBar" }));
                Assert.IsFalse(offered(new VoltageInputComponent { UnitId = "unit_mV_per_g" }), "a voltage input of acceleration");
            }
            finally
            {
                units.SetValue(null, null);
            }
        }

        [TestMethod]
        public void ZalmevanDynamicPressureSetup_OffersVoltageInputsOfPressureOnly()
        {
            DynamicPressureSetup_OffersVoltageInputsOfPressureOnly<ZalmevanDynamicPressure.DynamicPressureSingleChannelSetupViewModel, ZalmevanDynamicPressure.DynamicPressureSingleChannelPart>();
        }

        [TestMethod]
        public void Zalmevan2DynamicPressureSetup_OffersVoltageInputsOfPressureOnly()
        {
            DynamicPressureSetup_OffersVoltageInputsOfPressureOnly<Zalmevan2DynamicPressure.DynamicPressureSingleChannelSetupViewModel, Zalmevan2DynamicPressure.DynamicPressureSingleChannelPart>();
        }
    }
}
