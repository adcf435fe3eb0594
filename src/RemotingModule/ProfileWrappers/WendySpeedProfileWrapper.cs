/*
 * Registers the Wendy speed profile's parameters: first the base set, then the digital inputs,
 * then both measurements under the prefixes "Measurement 1" and "Measurement 2", each extended
 * with a transmission ratio.
 */
using CommonProfileModule.Profile.Speed;

namespace RemotingModule.ProfileWrappers
{
    public class WendySpeedProfileWrapper : Abstracts.AbstractSpeedProfileWrapper<WendyMonitorSpeedProfile>
    {
        public WendySpeedProfileWrapper(WendyMonitorSpeedProfile profile) : base(profile)
        {
        }

        /// <summary>
        /// The lambdas capture mvm and ignore p, so "Measurement 1.Transmissionratio" stays bound
        /// to the object passed here even if the profile later holds another measurement.
        /// </summary>
        protected override void InitMeasurement(AbstractSpeedMeasurementViewModel mvm, string prefix)
        {
            base.InitMeasurement(mvm, prefix);

            AddParam(prefix + ".Transmissionratio", p => mvm.Transmissionratio, (p, v) => { mvm.Transmissionratio = v; });
        }

        protected override void InitParameter()
        {
            base.InitParameter();

            InitDigitalInput(wrappedProfile.DigitalInPins);
            InitMeasurement(wrappedProfile.Measurement1, "Measurement 1");
            InitMeasurement(wrappedProfile.Measurement2, "Measurement 2");
        }
    }
}
