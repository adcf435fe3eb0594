/*
 * Registers the Zalmevan speed profile's parameters: the base set, the digital inputs, then both
 * measurements, where each measurement's transmission ratio is exposed as a separate numerator and
 * denominator.
 */
using CommonDeviceInterface;
using CommonProfileModule.Profile.Speed;
using CommonProfileModule.ProfileZalmevan.Speed;

namespace RemotingModule.ProfileWrappers
{
    public class ZalmevanSpeedProfileWrapper : Abstracts.AbstractSpeedProfileWrapper<ZalmevanMonitorSpeedProfile>
    {
        public ZalmevanSpeedProfileWrapper(ZalmevanMonitorSpeedProfile profile) : base(profile)
        {
        }

        protected override void InitMeasurement(AbstractSpeedMeasurementViewModel mvm, string prefix)
        {
            base.InitMeasurement(mvm, prefix);

            // The cast throws InvalidCastException if a measurement is not a
            // ZalmevanSpeedMeasurementViewModel.
            var bvm = (ZalmevanSpeedMeasurementViewModel) mvm;
            // Each name is the prefix plus a fixed suffix, so "Measurement 2" yields "Measurement
            // 2.Transmissionratiodenominator". The getter and setter act on the captured bvm, not
            // on p.
            AddParam(prefix + ".Transmissionrationumerator",
                p => bvm.Transmissionrationumerator,
                (p, v) => { bvm.Transmissionrationumerator = v; });
            AddParam(prefix + ".Transmissionratiodenominator",
                p => bvm.Transmissionratiodenominator,
                (p, v) => { bvm.Transmissionratiodenominator = v; });
        }

        /// <summary>
        /// Base registrations run first, then the digital inputs, then Measurement1 and
        /// Measurement2, so their parameters are added in that order.
        /// </summary>
        protected override void InitParameter()
        {
            base.InitParameter();

            InitDigitalInput(wrappedProfile.DigitalInPins);
            InitMeasurement(wrappedProfile.Measurement1, "Measurement 1");
            InitMeasurement(wrappedProfile.Measurement2, "Measurement 2");
        }
    }
}
