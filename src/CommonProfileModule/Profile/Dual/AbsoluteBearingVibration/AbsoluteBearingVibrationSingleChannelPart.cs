/*
 * Describes one channel of an absolute bearing vibration profile part. The factory creates it with
 * a channel number and a digital-input view model, and the base class calls its overrides to build
 * the channel's pieces. CreateSensorInput builds a sensor input that accepts three sensor types.
 * CreateMeasurement wraps that input in AbsoluteBearingVibrationMeasurementViewModel, and
 * CreateSetupSubPage builds the wizard page bound to this part.
 */
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonProfileModule.Profile.AcquisitionSetting;
using CommonUIInterface.Wizard;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;

namespace CommonProfileModule.Profile.Dual.AbsoluteBearingVibration {
    public class AbsoluteBearingVibrationSingleChannelPart : AbstractVibrationSingleChannelPart {
        #region Consts

        /// <summary>
        /// Public so the factory passes the same name and version to its base, keeping both sides'
        /// identification of this part in step.
        /// </summary>
        public const string PROFILE_PART_NAME = "WendyAbsoluteBearingVibration";
        public const string PROFILE_PART_VERSION = "0.0";

        #endregion

        #region Konstructor
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="channelNo"></param>
        /// <param name="feederDi"></param>
        public AbsoluteBearingVibrationSingleChannelPart(byte channelNo, AbstractDigitalInViewModel _feederDi)
            : base(channelNo, _feederDi) { }
        #endregion

        #region Overrices
        protected override string ProfilePartName {
            get { return PROFILE_PART_NAME; }
        }

        protected override string ProfilePartVersion {
            get { return PROFILE_PART_VERSION; }
        }

        /// <summary>
        /// Creates and returns the corresponding measurement sensor input.
        /// </summary>
        /// <returns></returns>
        protected override SensorInputViewModel CreateSensorInput() {
            // ChannelNo is used as the integer index and, cast through int, as the ChannelEnum
            // value, so a channel number must match a defined enum member. This filter accepts
            // only three sensor types, the LF part six. The setup view model's SensorFilter
            // repeats these three, and the two need to change together.
            SensorInputViewModel sensorInput = new SensorInputViewModel(
                (int)ChannelNo,
                (ChannelEnum)(int)ChannelNo,
                x => x is VoltageDrivenPiezoElectricSensor ||
                     x is PiezoElectricSensor ||
                     x is SeismicSensor
            );

            // With no component database, nothing is preselected and SetOriginals is not called.
            if(_componentDatabase != null) {
                sensorInput.SelectedSensor = _componentDatabase.DefaultComponent.DefaultPiezoElectricSensor;
                sensorInput.SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection;
                sensorInput.SetOriginals();
            }

            return sensorInput;
        }

        /// <summary>
        /// Creats and returns the corresponding ViewModel representing the measurement.
        /// </summary>
        /// <returns></returns>
        protected override AbstractVibrationMeasurementViewModel CreateMeasurement(ISensorInput sensorInput) {
            return new AbsoluteBearingVibrationMeasurementViewModel(this, sensorInput, ChannelNo);
        }

        /// <summary>
        /// Creates and returns a corresponding ViewModel to use on the created wizard setup page.
        /// </summary>
        /// <returns></returns>
        protected override IWizardSubPage CreateSetupSubPage() {
            return new AbsoluteBearingVibrationSingleChannelSetupViewModel(this);
        }
        /// <summary>
        /// Same label key the factory passes to its base constructor.
        /// </summary>
        public override string MeasurementKey {
            get { return "lblAbsoluteBearingVibration"; }
        }
        #endregion
    }
}
