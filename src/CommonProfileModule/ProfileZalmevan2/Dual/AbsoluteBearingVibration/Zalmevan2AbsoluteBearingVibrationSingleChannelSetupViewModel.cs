/*
 * Supplies the setup wizard page for absolute bearing vibration. It preselects the database's
 * default piezoelectric sensor and allows only voltage-driven piezoelectric, piezoelectric and
 * seismic sensors.
 */
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonProfileModule.Profile.Dual;
using System;

namespace CommonProfileModule.ProfileZalmevan2.Dual.AbsoluteBearingVibration
{
    public class Zalmevan2AbsoluteBearingVibrationSingleChannelSetupViewModel : AbstractVibrationSingleChannelSetupViewModel
    {
        public Zalmevan2AbsoluteBearingVibrationSingleChannelSetupViewModel(AbstractVibrationSingleChannelPart part)
            : base(part)
        {
        }

        protected override void SetPreselection()
        {
            SelectedSensor = _componentDatabase.DefaultComponent.DefaultPiezoElectricSensor;
        }

        /// <summary>
        /// Same three types as the part's CreateSensorInput filter.
        /// </summary>
        protected override Func<SensorComponent, bool> SensorFilter => x => x is VoltageDrivenPiezoElectricSensor || x is PiezoElectricSensor || x is SeismicSensor;
    }
}
