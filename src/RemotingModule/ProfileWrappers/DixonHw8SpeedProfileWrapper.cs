/*
 * Registers the remote parameters of a speed monitor profile for HW8 boards, adding HW8-specific
 * entries on top of those from the shared speed wrapper base. Each override calls its base version
 * first and then adds or replaces keys under the same prefix. The Delta RPM triggers are
 * registered as one redundant trigger or as two separate triggers, depending on the concrete
 * profile type.
 */
using System.Linq;
using CommonDeviceInterfaces.ComponentsDatabase;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Dual.DistStat;
using DixonProfileModule.ProfileDixon.Speed;
using DixonProfileModule.ProfileDixon.SpeedHW8;
using RemotingModule.ProfileWrappers.Abstracts;

namespace RemotingModule.ProfileWrappers
{
    /// <summary>
    /// Profile wrapper for the Dixon monitor speed profile for HW8 digital trigger boards.
    /// Inherits from <see cref="AbstractDixonSpeedProfileWrapper{TWrappedProfile}"/>
    /// </summary>
    public class DixonHw8SpeedProfileWrapper : AbstractDixonSpeedProfileWrapper<MonitorSpeedHW8Profile>
    {
        public DixonHw8SpeedProfileWrapper(MonitorSpeedHW8Profile profile) : base(profile)
        {
        }

        protected override void InitMeasurement(AbstractSpeedMeasurementViewModel mvm, string prefix)
        {
            base.InitMeasurement(mvm, prefix);
            // The cast is unchecked, so any measurement view model other than
            // SpeedHW8MeasurementViewModel throws InvalidCastException here.
            var bvm = (SpeedHW8MeasurementViewModel)mvm;

            AddParam(prefix + ".Transmissionrationumerator", p => bvm.Transmissionrationumerator, (p, v) => bvm.Transmissionrationumerator = v);
            AddParam(prefix + ".Transmissionratiodenominator", p => bvm.Transmissionratiodenominator, (p, v) => bvm.Transmissionratiodenominator = v);
        }

        protected override void InitSensorInput(SensorInputViewModel svm, string prefix)
        {
            base.InitSensorInput(svm, prefix);
            if (svm is HW8SensorInputViewModel hw8svm)
            {
                // Removes any .Sensor entry before re-adding it, so the HW8 version takes its
                // place; its list of names and its lookup both go through SensorFilter.
                RemoveParam(prefix + ".Sensor");
                AddSelectionParam(prefix + ".Sensor",
                    p => hw8svm.SelectedSensor.Name,
                    (p, v) => hw8svm.SelectedSensor = GetSensor(v, hw8svm.SensorFilter),
                    p => SensorList(hw8svm.SensorFilter));
            }
        }

        protected override void InitDeltaRPM()
        {
            // A redundant profile exposes a single trigger. Otherwise two triggers are registered,
            // and a null profile registers none.
            if (wrappedProfile is MonitorSpeedHW8ProfileRedundant wrappedRedundantProfile)
            {
                InitDeltaRPM(wrappedRedundantProfile.DeltaRPMRedundant, "Speed Diff Trigger");
            }
            else if (wrappedProfile != null)
            {
                InitDeltaRPM(wrappedProfile.DeltaRPM1, "Speed Diff Trigger 1");
                InitDeltaRPM(wrappedProfile.DeltaRPM2, "Speed Diff Trigger 2");
            }
        }
    }
}
