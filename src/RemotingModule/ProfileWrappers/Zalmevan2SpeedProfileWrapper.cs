/*
 * Exposes a speed-monitoring profile's settings as named, typed parameters, each bound to a
 * view-model field through a getter and setter pair. InitParameter registers the base parameters,
 * then the digital inputs, the two measurements and the speed-difference triggers. InitMeasurement
 * adds the transmission ratio fields to the base measurement registration under the caller's
 * prefix.
 */
using CommonProfileModule.ProfileZalmevan2.Speed;
using CommonProfileModule.Profile.Speed;
using RemotingModule.ProfileWrappers;

namespace RemotingModule.ProfileWrappers
{
    public class Zalmevan2SpeedProfileWrapper :
        AbstractZalmevan2SpeedProfileWrapper<Zalmevan2MonitorSpeedProfile>

    {
        public Zalmevan2SpeedProfileWrapper(Zalmevan2MonitorSpeedProfile profile) : base(profile)
        {
        }

        protected override void InitMeasurement(AbstractSpeedMeasurementViewModel mvm, string prefix)
        {
            base.InitMeasurement(mvm, prefix);
            // The cast throws InvalidCastException unless every measurement this profile hands in
            // is a Zalmevan2SpeedMeasurementViewModel.
            var bvm = (Zalmevan2SpeedMeasurementViewModel)mvm;
            // Names are the prefix plus a suffix, so Measurement1 yields "Measurement
            // 1.Transmissionrationumerator" and "Measurement 1.Transmissionratiodenominator".
            AddParam<uint>(prefix + ".Transmissionrationumerator",
                    (p) => bvm.Transmissionrationumerator, (p, v) => bvm.Transmissionrationumerator = v);
            AddParam<uint>(prefix + ".Transmissionratiodenominator",
                    (p) => bvm.Transmissionratiodenominator, (p, v) => bvm.Transmissionratiodenominator = v);
        }

        protected override void InitParameter()
        {
            base.InitParameter();
            InitDigitalInput(wrappedProfile.DigitalInPins);
            InitMeasurement(wrappedProfile.Measurement1, "Measurement 1");
            InitMeasurement(wrappedProfile.Measurement2, "Measurement 2");
            // A redundant profile registers one trigger, "Speed Diff Trigger", from
            // DeltaRPMRedundant; any other profile registers two, from DeltaRPM1 and DeltaRPM2.
            if (wrappedProfile is Zalmevan2MonitorSpeedProfileRedundant)
            {
                InitDeltaRPM(((Zalmevan2MonitorSpeedProfileRedundant)wrappedProfile).DeltaRPMRedundant, "Speed Diff Trigger");
            }
            else if (wrappedProfile != null)
            {
                InitDeltaRPM(wrappedProfile.DeltaRPM1, "Speed Diff Trigger 1");
                InitDeltaRPM(wrappedProfile.DeltaRPM2, "Speed Diff Trigger 2");
            }
        }
    }
}
