/*
 * Setup page view model for the low-frequency absolute bearing vibration channel, which preselects
 * the default piezoelectric sensor and narrows sensor choice to six accepted kinds.
 */
using System;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using CommonProfileModule.Profile.Dual;

namespace CommonProfileModule.ProfileZalmevan.Dual.AbsoluteBearingVibration
{
    public class ZalmevanAbsoluteBearingVibrationLFSingleChannelSetupViewModel : AbstractVibrationSingleChannelSetupViewModel
    {

        public ZalmevanAbsoluteBearingVibrationLFSingleChannelSetupViewModel(AbstractVibrationSingleChannelPart part) : base(part)
        {
        }

        protected override void SetPreselection()
        {
            SelectedSensor = _componentDatabase.DefaultComponent.DefaultPiezoElectricSensor;
        }

        protected override Func<SensorComponent, bool> SensorFilter
        {
            get
            {
                // The is operator also matches subclasses, so any component derived from one of
                // these six types passes.
                return x => x is VoltageDrivenPiezoElectricSensor || x is PiezoElectricSensor || x is SeismicSensor || x is LowFreqSeismicSensor || x is IvpSensor || x is LowFreqElectrodynamicSensor;
            }
        }
    }
}
