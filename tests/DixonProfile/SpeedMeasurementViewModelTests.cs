/*
 * Checks how the standard and HW8 speed view models read their optional speed settings back from a
 * device block. Each view model is made without its constructor and given a custom settings map,
 * then the private static read method is called through reflection with a MeasureSpeedExt block.
 * Both reads run on the same instance, inverted output first and normal second, so each read must
 * set advanced synchronization from the inversion it reads rather than keep the earlier value.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using DixonProfileModule.ProfileDixon.Speed;
using DixonProfileModule.ProfileDixon.SpeedHW8;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using PelraVia.GeneratedCode;

namespace DeviceUtility.Tests.DixonProfile
{
    /// <summary>
    /// The speed channels of the Dixon profiles (standard and HW8): their optional settings read back from the device.
    /// (The view model's constructor loads WPF; the read step runs here on an instance made without
    /// it, with custom measurement settings on.)
    /// </summary>
    [TestClass]
    public class SpeedMeasurementViewModelTests
    {
        /// <summary>
        /// Builds a block with one tooth and an N-per-rotation pulse output that differs only in
        /// inversion, checks that the inversion was taken over, and returns whether advanced
        /// synchronization ended up on.
        /// </summary>
        private static bool ReadSynchronization(AbstractSpeedMeasurementViewModel viewModel, WorkmodeSelect inversion)
        {
            var ms = new MeasureSpeedExt { Numberofteeth = 1, Pulseoutfunction = ImpulseOutputSelect.N_PER_ROTATION, Pulseoutinvers = inversion };
            // The method is looked up on the concrete type, so the HW8 view model runs its own
            // read and not the standard one.
            viewModel.GetType().GetMethod("ReadOptionalMeasureSpeedFromContainer", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { ms, viewModel });
            Assert.AreEqual(inversion, viewModel.Pulseoutinvers);
            return viewModel.ActivateAdvancedSynchronization;
        }

        private static AbstractSpeedMeasurementViewModel WithCustomMeasurementSettings(System.Type type)
        {
            var viewModel = (AbstractSpeedMeasurementViewModel)RuntimeHelpers.GetUninitializedObject(type);
            // Stands in for the settings map the constructor would have filled.
            typeof(AbstractSpeedMeasurementViewModel).GetField("_customSettings", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(viewModel, new Dictionary<string, bool> { { "^Measurement$", true } });
            return viewModel;
        }

        [TestMethod]
        public void ReadOptionalSettings_AdvancedSynchronizationFollowsTheInversionJustRead()
        {
            var viewModel = WithCustomMeasurementSettings(typeof(SpeedMeasurementViewModel));

            // An inverted pulse output cannot be synchronized (CheckIfSyncPulseIsActive2).
            Assert.IsFalse(ReadSynchronization(viewModel, WorkmodeSelect.INVERSE), "inverted output read after a normal one");
            Assert.IsTrue(ReadSynchronization(viewModel, WorkmodeSelect.NORMAL), "normal output read after an inverted one");
        }

        [TestMethod]
        public void ReadOptionalSettings_HW8_AdvancedSynchronizationFollowsTheInversionJustRead()
        {
            var viewModel = WithCustomMeasurementSettings(typeof(SpeedHW8MeasurementViewModel));

            Assert.IsFalse(ReadSynchronization(viewModel, WorkmodeSelect.INVERSE), "inverted output read after a normal one");
            Assert.IsTrue(ReadSynchronization(viewModel, WorkmodeSelect.NORMAL), "normal output read after an inverted one");
        }
    }
}
