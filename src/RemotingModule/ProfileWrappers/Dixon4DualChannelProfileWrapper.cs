/*
 * Extends the inherited dual-channel measurement parameters with a selection parameter for the
 * out-of-speed-range suppression mode, exchanged as the mode's Type text.
 */
using System.Diagnostics;
using System.Linq;
using GalriLio.ProfileDixon.Dual.Eccentricity;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Dual.Eccentricity;
using DixonProfileModule.ProfileDixon.DigitalOutputSubparts;

namespace RemotingModule.ProfileWrappers {
    [DebuggerDisplay("DualChannel<{wrappedProfile.Input1.ProfilePartName},{wrappedProfile.Input2.ProfilePartName}>")]
    public class Dixon4DualChannelProfileWrapper : DixonDualChannelProfileWrapper {
        public Dixon4DualChannelProfileWrapper(DixonMonitorDualProfile profile) : base(profile) { }

        protected override void InitMeasurement(EccentricityMeasurementViewModel mvm, string prefix) {
            // The base measurement parameters are kept, and the suppression mode is registered
            // under the same prefix.
            base.InitMeasurement(mvm, prefix);

            // The setter maps text back to the first available mode whose Type text equals v, and
            // First throws InvalidOperationException if none matches; the third lambda lists the
            // allowed values as the Type texts of all available modes.
            AddSelectionParam(prefix + ".SelectedOutOfSpeedRangeSuppressionMode",
                      (p) => (mvm as Dixon4EccentricityMeasurementViewModel).SelectedOutOfSpeedRangeSuppressionMode.Type.ToString(),
                      (p, v) => (mvm as Dixon4EccentricityMeasurementViewModel).SelectedOutOfSpeedRangeSuppressionMode = (mvm as Dixon4EccentricityMeasurementViewModel).AvailableOutOfSpeedRangeSuppressionModes.First((x) => x.Type.ToString() == v),
                      (p) => (mvm as Dixon4EccentricityMeasurementViewModel).AvailableOutOfSpeedRangeSuppressionModes.Select((x) => x.Type.ToString()).ToArray());
        }
    }
}
