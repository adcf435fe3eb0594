/*
 * Supplies the wizard setup page for the low-frequency part. Before the part is initialized it
 * preselects the component database's default piezoelectric sensor. Its SensorFilter limits the
 * selectable sensors to the six types the LF part's CreateSensorInput accepts.
 */
using CommonProfileModule.Profile.AcquisitionSetting;
using CommonDeviceInterfaces.ComponentsDatabase;
using System;
using WendyBaseInterface.WendyProfile;

namespace CommonProfileModule.Profile.Dual.AbsoluteBearingVibration {
    public class AbsoluteBearingVibrationLFSingleChannelSetupViewModel : AbstractVibrationSingleChannelSetupViewModel {
        #region Konstructor
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="part"></param>
        public AbsoluteBearingVibrationLFSingleChannelSetupViewModel(AbstractVibrationSingleChannelPart part)
            : base(part) { }
        #endregion

        #region Methods
        /// <summary>
        /// Sets preselection values before the parts is initialized.
        /// </summary>
        protected override void SetPreselection() {
            SelectedSensor = _componentDatabase.DefaultComponent.DefaultPiezoElectricSensor;
        }

        /// <summary>
        /// Returns the sensor filter.
        /// </summary>
        protected override Func<SensorComponent, bool> SensorFilter {
            get {
                // Keep this list identical to the one in the LF part's CreateSensorInput, or the
                // setup page and the channel's sensor input would accept different sensors.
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
