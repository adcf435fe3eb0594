/*
 * Wizard setup page for the low-frequency part: it preselects the static eddy-current sensor and
 * the default converter, and restricts sensor choices to EddyCurrentSensor instances.
 */
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonProfileModule.Profile.Dual;
using System;

namespace CommonProfileModule.ProfileZalmevan.Dual.RelativShaftVibrationLF
{
    public class ZalmevanRelativShaftVibrationLFSingleChannelSetupViewModel : AbstractVibrationSingleChannelSetupViewModel
    {
        public ZalmevanRelativShaftVibrationLFSingleChannelSetupViewModel(AbstractVibrationSingleChannelPart part)
            : base(part)
        {
        }

        protected override void SetPreselection()
        {
            // Only the sensor and converter are preselected; ex-protection is left to the base.
            SelectedSensor = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorStatic;
            SelectedConverter = _componentDatabase.DefaultComponent.DefaultConverter;
        }

        protected override Func<SensorComponent, bool> SensorFilter
        {
            get { return (x) => x is EddyCurrentSensor; }
        }
    }
}
