/*
 * Registers remote parameters for the HW8 speed profile on top of the shared speed wrapper. Each
 * parameter key is a prefix such as "Measurement 1" plus a dotted field name, and its getter and
 * setter lambdas act on captured view models. Two base steps are extended: measurements gain
 * transmission-ratio parameters, and HW8 sensor inputs get a filtered sensor selection in place of
 * the base Sensor parameter. InitParameter runs the base registration first and then adds digital
 * inputs, both measurements and the speed-difference triggers.
 */
using CommonProfileModule.ProfileZalmevan2.SpeedHW8;
using CommonProfileModule.Profile.Speed;
using CommonProfileModule.Profile;

namespace RemotingModule.ProfileWrappers
{
    public class Zalmevan2Hw8SpeedProfileWrapper : AbstractZalmevan2SpeedProfileWrapper<Zalmevan2MonitorSpeedHW8Profile>
    {
        public Zalmevan2Hw8SpeedProfileWrapper(Zalmevan2MonitorSpeedHW8Profile profile) : base(profile)
        {
        }

        protected override void InitMeasurement(AbstractSpeedMeasurementViewModel mvm, string prefix)
        {
            base.InitMeasurement(mvm, prefix);
            // The cast throws InvalidCastException unless the measurement is an HW8 view model, so
            // only those may reach this override.
            Zalmevan2SpeedHW8MeasurementViewModel bvm = (Zalmevan2SpeedHW8MeasurementViewModel)mvm;
            // For example, prefix "Measurement 1" yields the key "Measurement
            // 1.Transmissionrationumerator". The lambdas ignore p and use the captured bvm.
            AddParam(prefix + ".Transmissionrationumerator", p => bvm.Transmissionrationumerator, (p, v) => bvm.Transmissionrationumerator = v);
            AddParam(prefix + ".Transmissionratiodenominator", p => bvm.Transmissionratiodenominator, (p, v) => bvm.Transmissionratiodenominator = v);
        }

        protected override void InitSensorInput(SensorInputViewModel svm, string prefix)
        {
            base.InitSensorInput(svm, prefix);
            if (svm is Zalmevan2HW8SensorInputViewModel bsvm) { 
                // The base call has already registered this key, so it is removed and then
                // registered again as a selection.
                RemoveParam(prefix + ".Sensor");
                // Options and setter lookup both use bsvm.SensorFilter, so a name is resolved
                // within the same filtered list it was offered from.
                AddSelectionParam(
                    prefix + ".Sensor",
                    p => bsvm.SelectedSensor.Name,
                    (p, v) => bsvm.SelectedSensor = GetSensor(v, bsvm.SensorFilter),
                    p => SensorList(bsvm.SensorFilter));
            }
        }

        protected override void InitParameter()
        {
            base.InitParameter();
            InitDigitalInput(wrappedProfile.DigitalInPins);
            InitMeasurement(wrappedProfile.Measurement1, "Measurement 1");
            InitMeasurement(wrappedProfile.Measurement2, "Measurement 2");
            // The redundant subtype is tested first and gets one trigger. Any other profile gets
            // two numbered triggers.
            if (wrappedProfile is Zalmevan2MonitorSpeedHW8ProfileRedundant)
                InitDeltaRPM(((Zalmevan2MonitorSpeedHW8ProfileRedundant) wrappedProfile).DeltaRPMRedundant, "Speed Diff Trigger");
            else if (wrappedProfile != null)
            {
                InitDeltaRPM(wrappedProfile.DeltaRPM1, "Speed Diff Trigger 1");
                InitDeltaRPM(wrappedProfile.DeltaRPM2, "Speed Diff Trigger 2");
            }
        }
    }

}
