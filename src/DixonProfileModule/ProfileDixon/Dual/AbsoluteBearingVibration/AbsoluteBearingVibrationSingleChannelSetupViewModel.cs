/*
 * Setup page view model for an absolute bearing vibration channel. It passes the part to the
 * vibration base class, preselects the component database's default piezo-electric sensor and
 * restricts the sensor choice through SensorFilter.
 */
using CommonDeviceInterface.ComponentsDatabase;

namespace DixonProfileModule.ProfileDixon.Dual.AbsoluteBearingVibration
{
    public class AbsoluteBearingVibrationSingleChannelSetupViewModel : AbstractVibrationSingleChannelSetupViewModel
    {
        public AbsoluteBearingVibrationSingleChannelSetupViewModel(AbstractVibrationSingleChannelPart part) : base(part)
        {
        }

        /// <summary>
        /// The preselected sensor is taken from the base class's component database, so that
        /// database must be available when the base calls this.
        /// </summary>
        protected override void SetPreselection()
        {
            SelectedSensor = _componentDatabase.DefaultComponent.DefaultPiezoElectricSensor;
        }

        /// <summary>
        /// Only piezo-electric and seismic sensors are offered here; custom voltage-input
        /// components are left out of this filter.
        /// </summary>
        protected override System.Func<CommonDeviceInterfaces.ComponentsDatabase.SensorComponent, bool> SensorFilter => x => x is CommonDeviceInterfaces.ComponentsDatabase.VoltageDrivenPiezoElectricSensor || x is CommonDeviceInterfaces.ComponentsDatabase.PiezoElectricSensor || x is CommonDeviceInterfaces.ComponentsDatabase.SeismicSensor;
    }
}
