/*
 * Groups parameter-registration helpers for SMax profile wrappers: two sensor inputs, two current
 * outputs, basic settings and digital input pins, each read from the wrapped profile. None is
 * called here, so each subclass chooses which groups to register and in what order. SetDefaults
 * adjusts the profile before it is wrapped.
 */
using CommonProfileModule.Profile.SMax;
using RemotingModule.ProfileWrappers.Abstracts;

namespace RemotingModule.ProfileWrappers
{
    public abstract class AbstractSMaxProfileWrapper<P> : AbstractUMProfileWrapper<P> where P : AbstractSMaxProfile
    {
        public AbstractSMaxProfileWrapper(P profile) : base(profile)
        {
        }

        /// <summary>
        /// The labels become the prefixes passed to InitSensorInput, so an override in a subclass
        /// sees "Input 1" and then "Input 2".
        /// </summary>
        protected void InitAnalogInputParameters()
        {
            InitSensorInput(wrappedProfile.Input1, "Input 1");
            InitSensorInput(wrappedProfile.Input2, "Input 2");
        }

        protected void InitAnalogOutputParameters()
        {
            InitCurrentOutput(wrappedProfile.CurrentOut1, "Current output 1");
            InitCurrentOutput(wrappedProfile.CurrentOut2, "Current output 2");
        }

        protected virtual void InitBasicParameters()
        {
            InitBasic(wrappedProfile.BasicSetting);
        }

        protected virtual void InitDigitalInputParameters()
        {
            InitDigitalInput(wrappedProfile.DigitalInPins);
        }


        protected override void SetDefaults(P profile)
        {
            // Each output and the measurement view model get the same call shape: an anchored
            // pattern matching exactly one word, plus true.
            profile.CurrentOut1.SetCustomSettings("^Output$", true);
            profile.CurrentOut2.SetCustomSettings("^Output$", true);
            profile.MeasurementViewModel.SetCustomSettings("^Measurement$", true);
        }
    }
}
