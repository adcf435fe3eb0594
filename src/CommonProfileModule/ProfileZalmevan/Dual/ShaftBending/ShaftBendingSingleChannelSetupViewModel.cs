/*
 * Wizard setup page for the shaft bending part: it preselects the static eddy-current sensor and
 * the default converter, and limits sensor choices to EddyCurrentSensor instances.
 */
using System;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonProfileModule.Profile.Dual;

namespace CommonProfileModule.ProfileZalmevan.Dual.ShaftBending
{
    public class ShaftBendingSingleChannelSetupViewModel : AbstractVibrationSingleChannelSetupViewModel
    {
        /// <summary>
        /// Takes the shaft bending part itself, not the general vibration part the other setup
        /// pages accept.
        /// </summary>
        public ShaftBendingSingleChannelSetupViewModel(ShaftBendingSingleChannelPart part)
            : base(part)
        {
        }

        protected override void SetPreselection()
        {
            // Only the sensor and converter are preselected; ex-protection stays as the base sets
            // it.
            SelectedSensor = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorStatic;
            SelectedConverter = _componentDatabase.DefaultComponent.DefaultConverter;
        }

        protected override Func<SensorComponent, bool> SensorFilter
        {
            get { return (x) => x is EddyCurrentSensor; }
        }
    }
}
