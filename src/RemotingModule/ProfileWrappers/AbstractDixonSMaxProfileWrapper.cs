/*
 * Base for wrappers of AbstractDixonSMaxProfile subclasses that passes the wrapped profile's
 * inputs, current outputs, basic settings and digital-input pins to base-class init routines under
 * fixed name prefixes, for subclasses to call during their own setup. SetDefaults marks both
 * current outputs and the measurement view model with custom settings, each given an anchored name
 * pattern and true.
 */
using DixonProfileModule.ProfileDixon.SMax;
using RemotingModule.ProfileWrappers.Abstracts;

namespace RemotingModule.ProfileWrappers {

    public abstract class AbstractDixonSMaxProfileWrapper<P> : AbstractDixonUMProfileWrapper<P> where P : AbstractDixonSMaxProfile {

        public AbstractDixonSMaxProfileWrapper(P profile) : base(profile) {
        }

        protected void InitAnalogInputParameters() {
            InitSensorInput(wrappedProfile.Input1, "Input 1");
            // Input 2 goes through the secondary-sensor routine rather than InitSensorInput, so
            // its parameters are set up differently from Input 1.
            InitSecondarySensorInput(wrappedProfile.Input2, "Input 2");
        }

        protected void InitAnalogOutputParameters() {
            InitCurrentOutput(wrappedProfile.CurrentOut1, "Current output 1", true);
            InitCurrentOutput(wrappedProfile.CurrentOut2, "Current output 2", true);
        }

        protected virtual void InitBasicParameters() {
            InitBasic(wrappedProfile.BasicSetting, true);
        }

        protected virtual void InitDigitalInputParameters() {
            InitDigitalInput(wrappedProfile.DigitalInPins, true);
        }

        protected override void SetDefaults(P profile) {
            profile.CurrentOut1.SetCustomSettings("^Output$", true);
            profile.CurrentOut2.SetCustomSettings("^Output$", true);
            profile.MeasurementViewModel.SetCustomSettings("^Measurement$", true);
        }
    }
}
