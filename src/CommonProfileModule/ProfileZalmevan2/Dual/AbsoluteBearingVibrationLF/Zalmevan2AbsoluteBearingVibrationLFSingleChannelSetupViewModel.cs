/*
 * Drives the setup wizard page for this channel. The page preselects the database's default
 * piezoelectric sensor, and its filter decides which sensor kinds can be chosen.
 */
using CommonDeviceInterfaces.ComponentsDatabase;
using System;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.Dual;

namespace CommonProfileModule.ProfileZalmevan2.Dual.AbsoluteBearingVibrationLF
{
    public class Zalmevan2AbsoluteBearingVibrationLFSingleChannelSetupViewModel : AbstractVibrationSingleChannelSetupViewModel
    {
        #region Ctor

        public Zalmevan2AbsoluteBearingVibrationLFSingleChannelSetupViewModel(AbstractVibrationSingleChannelPart part)
            : base(part)
        {
        }

        protected override void SetPreselection()
        {
            // Reads _componentDatabase here with no null check.
            SelectedSensor = _componentDatabase.DefaultComponent.DefaultPiezoElectricSensor;
        }

        /// <summary>
        /// The six sensor kinds match the filter in the part's CreateSensorInput. If one list
        /// changes, the other must change too, or the setup page and the sensor input will accept
        /// different sensors.
        /// </summary>
        protected override Func<SensorComponent, bool> SensorFilter
        {
            get
            {
                return x => x is VoltageDrivenPiezoElectricSensor ||
                            x is PiezoElectricSensor ||
                            x is SeismicSensor ||
                            x is LowFreqSeismicSensor ||
                            x is IvpSensor ||
                            x is LowFreqElectrodynamicSensor;
            }
        }

        #endregion
    }
}
