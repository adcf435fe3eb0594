/*
 * Adds a boolean glitch-suppression parameter on top of the inherited analog input parameters, but
 * only for inputs that are vibration single-channel parts.
 */
using GalriLio.ProfileDixon.Dual.Eccentricity;
using JalteRo.Profile;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Dual;
using System.Diagnostics;

namespace RemotingModule.ProfileWrappers {
    [DebuggerDisplay("DualChannel<{wrappedProfile.Input1.ProfilePartName},{wrappedProfile.Input2.ProfilePartName}>")]
    public class Dixon5DualChannelProfileWrapper : Dixon4DualChannelProfileWrapper {
        public Dixon5DualChannelProfileWrapper(DixonMonitorDualProfile profile) : base(profile) { }

        protected override void InitAnalogInputParameters() {
            base.InitAnalogInputParameters();
            // Each input is checked on its own, so a profile where only Input 2 is a vibration
            // part gets "Input 2.GlitchSuppression" and no entry for input 1.
            if (wrappedProfile.Input1 is AbstractVibrationSingleChannelPart) {
                // The lambdas capture svm, so they read and write the sensor input view model
                // found at registration time, not one looked up later.
                var svm = wrappedProfile.Input1.SensorInput as Dixon5SensorInputViewModel;
                AddParam<bool>("Input 1.GlitchSuppression", (p) => svm.GlitchSuppressionEnabled, (p, v) => svm.GlitchSuppressionEnabled = v);
            }
            if (wrappedProfile.Input2 is AbstractVibrationSingleChannelPart) {
                var svm = wrappedProfile.Input2.SensorInput as Dixon5SensorInputViewModel;
                AddParam<bool>("Input 2.GlitchSuppression", (p) => svm.GlitchSuppressionEnabled, (p, v) => svm.GlitchSuppressionEnabled = v);
            }
        }
    }
}
