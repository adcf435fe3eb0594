/*
 * Wizard setup page for the relative shaft vibration part: it preselects the static eddy-current
 * sensor and the default converter, and limits the sensor choices to EddyCurrentSensor instances.
 */
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonProfileModule.Profile.Dual;
using System;

namespace CommonProfileModule.ProfileZalmevan.Dual.RelativShaftVibration
{
    public class ZalmevanRelativShaftVibrationSingleChannelSetupViewModel : AbstractVibrationSingleChannelSetupViewModel
    {
        public ZalmevanRelativShaftVibrationSingleChannelSetupViewModel(AbstractVibrationSingleChannelPart part)
            : base(part)
        {
        }

        protected override void SetPreselection()
        {
            // Only the sensor and converter are preselected; ex-protection is left as the base
            // sets it.
            SelectedSensor = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorStatic;
            SelectedConverter = _componentDatabase.DefaultComponent.DefaultConverter;
        }

        protected override Func<SensorComponent, bool> SensorFilter
        {
            get { return (x) => x is EddyCurrentSensor; }
        }
    }
}
