/*
 * Registers the remote parameters of the standard speed monitor profile. The shared speed wrapper
 * base does most of the work; this class adds the transmission ratio numerator and denominator for
 * each measurement and chooses which Delta RPM triggers to register.
 */
using System.Linq;
using CommonDeviceInterfaces.ComponentsDatabase;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Speed;
using RemotingModule.ProfileWrappers.Abstracts;

namespace RemotingModule.ProfileWrappers
{
    /// <summary>
    /// Profile wrapper for the Dixon monitor speed profile. Inherits from <see cref="AbstractDixonSpeedProfileWrapper{TWrappedProfile}"/>
    /// </summary>
    public class DixonSpeedProfileWrapper : AbstractDixonSpeedProfileWrapper<MonitorSpeedProfile>
    {
        public DixonSpeedProfileWrapper(MonitorSpeedProfile profile)
           : base(profile)
        {
        }

        protected override void InitMeasurement(AbstractSpeedMeasurementViewModel mvm, string prefix)
        {
            base.InitMeasurement(mvm, prefix);
            // The cast is unchecked and runs after base registration, so a measurement view model
            // of another type throws InvalidCastException.
            var bvm = (SpeedMeasurementViewModel)mvm;

            AddParam(prefix + ".Transmissionrationumerator", p => bvm.Transmissionrationumerator, (p, v) => bvm.Transmissionrationumerator = v);
            AddParam(prefix + ".Transmissionratiodenominator", p => bvm.Transmissionratiodenominator, (p, v) => bvm.Transmissionratiodenominator = v);
        }

        protected override void InitDeltaRPM()
        {
            // A redundant profile gets one trigger under "Speed Diff Trigger". Any other non-null
            // profile gets DeltaRPM1 and DeltaRPM2 as triggers 1 and 2.
            if (wrappedProfile is MonitorSpeedProfileRedundant wrappedRedundantProfile)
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
