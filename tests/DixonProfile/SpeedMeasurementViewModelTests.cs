using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using DixonProfileModule.ProfileDixon.Speed;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using PelraVia.GeneratedCode;

namespace DeviceUtility.Tests.DixonProfile
{
    /// <summary>
    /// The speed channel of the Dixon profiles: its optional settings read back from the device.
    /// (The view model's constructor loads WPF; the read step runs here on an instance made without
    /// it, with custom measurement settings on.)
    /// </summary>
    [TestClass]
    public class SpeedMeasurementViewModelTests
    {
        private static bool ReadSynchronization(SpeedMeasurementViewModel viewModel, WorkmodeSelect inversion)
        {
            var ms = new MeasureSpeedExt { Numberofteeth = 1, Pulseoutfunction = ImpulseOutputSelect.N_PER_ROTATION, Pulseoutinvers = inversion };
            typeof(SpeedMeasurementViewModel).GetMethod("ReadOptionalMeasureSpeedFromContainer", BindingFlags.NonPublic | BindingFlags.Static)
                .Invoke(null, new object[] { ms, viewModel });
            Assert.AreEqual(inversion, viewModel.Pulseoutinvers);
            return viewModel.ActivateAdvancedSynchronization;
        }

        [TestMethod]
        public void ReadOptionalSettings_AdvancedSynchronizationFollowsTheInversionJustRead()
        {
            var viewModel = (SpeedMeasurementViewModel)RuntimeHelpers.GetUninitializedObject(typeof(SpeedMeasurementViewModel));
            typeof(AbstractSpeedMeasurementViewModel).GetField("_customSettings", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(viewModel, new Dictionary<string, bool> { { "^Measurement$", true } });

            // An inverted pulse output cannot be synchronized (CheckIfSyncPulseIsActive2).
            Assert.IsFalse(ReadSynchronization(viewModel, WorkmodeSelect.INVERSE), "inverted output read after a normal one");
            Assert.IsTrue(ReadSynchronization(viewModel, WorkmodeSelect.NORMAL), "normal output read after an inverted one");
        }
    }
}
