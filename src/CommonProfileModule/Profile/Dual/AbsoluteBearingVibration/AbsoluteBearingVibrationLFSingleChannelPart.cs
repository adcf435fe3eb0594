/*
 * Describes one channel of a low-frequency absolute bearing vibration profile part. The factory
 * creates it with a channel number and a digital-input view model, and the base class then calls
 * its overrides to build the channel's pieces. CreateSensorInput builds the sensor input.
 * CreateMeasurement wraps that input in the LF measurement view model, and CreateSetupSubPage
 * builds the wizard page bound to this part.
 */
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonProfileModule.Profile.AcquisitionSetting;
using CommonUIInterface.Wizard;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;

namespace CommonProfileModule.Profile.Dual.AbsoluteBearingVibration {
    public class AbsoluteBearingVibrationLFSingleChannelPart : AbstractVibrationSingleChannelPart {
        #region Consts

        /// <summary>
        /// Public so the factory can hand the same name and version to its base constructor. The
        /// part and its factory then identify this part type identically through ProfilePartName
        /// and ProfilePartVersion.
        /// </summary>
        public const string PROFILE_PART_NAME = "WendyAbsoluteBearingVibrationLF";
        public const string PROFILE_PART_VERSION = "0.0";

        #endregion

        #region Konstructor
        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="channelNo"></param>
        /// <param name="feederDi"></param>
        public AbsoluteBearingVibrationLFSingleChannelPart(byte channelNo, AbstractDigitalInViewModel _feederDi)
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
            // ChannelNo serves as the integer index and, cast through int, as the ChannelEnum
            // value, so a channel number must match a defined enum member. The filter admits six
            // sensor types, three more than the non-LF part accepts. The same six types appear in
            // the LF setup view model's SensorFilter, and the two lists need to change together.
            SensorInputViewModel sensorInput = new SensorInputViewModel(
                (int)ChannelNo,
                (ChannelEnum)(int)ChannelNo,
                x => x is VoltageDrivenPiezoElectricSensor ||
                     x is PiezoElectricSensor ||
                     x is SeismicSensor ||
                     x is LowFreqSeismicSensor ||
                     x is IvpSensor ||
                     x is LowFreqElectrodynamicSensor
            );

            // Without a component database the input gets no preselected sensor or Ex protection,
            // and SetOriginals is not called.
            if (_componentDatabase != null) {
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
            return new AbsoluteBearingVibrationLFMeasurementViewModel(this, sensorInput, ChannelNo);
        }

        /// <summary>
        /// Creates and returns a corresponding ViewModel to use on the created wizard setup page.
        /// </summary>
        /// <returns></returns>
        protected override IWizardSubPage CreateSetupSubPage() {
            return new AbsoluteBearingVibrationLFSingleChannelSetupViewModel(this);
        }
        /// <summary>
        /// Same label key the factory passes to its base constructor.
        /// </summary>
        public override string MeasurementKey {
            get { return "lblAbsoluteBearingVibrationLF"; }
        }
        #endregion
    }
}
