using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using CommonProfileModule.Profile.Speed;
using CommonProfileModule.ProfileZalmevan.Speed;
using CommonProfileModule.ProfileZalmevan2.Speed;
using DravaRia.AtgCommunication;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Moq;
using PelraVia.GeneratedCode;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule.Interfaces;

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
    }
}
