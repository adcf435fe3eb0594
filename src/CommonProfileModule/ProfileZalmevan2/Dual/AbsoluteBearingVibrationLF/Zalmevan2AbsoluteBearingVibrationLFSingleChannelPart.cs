/*
 * Defines one channel of the low-frequency absolute bearing vibration profile part. The factory
 * creates it, and the abstract vibration part calls its overrides to build the sensor input, the
 * measurement view model and the setup wizard page. The name and version constants identify the
 * part, and the measurement key names it for display.
 */
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.Dual;
using CommonUIInterface.Wizard;
using WendyBaseInterface;
using WendyBaseInterface.WendyProfile;
using WendyBaseInterface.WendyProfil;

namespace CommonProfileModule.ProfileZalmevan2.Dual.AbsoluteBearingVibrationLF
{
    public class Zalmevan2AbsoluteBearingVibrationLFSingleChannelPart: AbstractVibrationOpModeSingleChannelPart
    {
        #region Properties

        /// <summary>
        /// Same name and version strings that the factory passes to its base constructor; keep both
        /// in step.
        /// </summary>
        public const string PROFILE_PART_NAME = "Zalmevan2AbsoluteBearingVibrationLF";
        public const string PROFILE_PART_VERSION = "0.0";

        protected override string ProfilePartName
        {
            get { return PROFILE_PART_NAME; }
        }

        protected override string ProfilePartVersion
        {
            get { return PROFILE_PART_VERSION; }
        }

        #endregion

        #region Ctor

        public Zalmevan2AbsoluteBearingVibrationLFSingleChannelPart(byte channelNo, Profile.AbstractDigitalInViewModel _feederDI)
            : base(channelNo, _feederDI)
        {
            // Runs after the base constructor with the same digital input feeder, so base state
            // set from the channel number is already in place.
            InitSubviewmodels(_feederDI);
        }

        protected override SensorInputViewModel CreateSensorInput()
        {
            // The channel number serves twice, once as an int and once cast to a channel enum
            // value. The filter lets six sensor kinds through, the same six as the setup page's
            // SensorFilter.
            SensorInputViewModel sI = new SensorInputViewModel((int)ChannelNo, (CommonDeviceInterface.Profile.ChannelEnum)(int)ChannelNo, x => x is VoltageDrivenPiezoElectricSensor || x is PiezoElectricSensor || x is SeismicSensor || x is LowFreqSeismicSensor || x is IvpSensor || x is LowFreqElectrodynamicSensor);
            // Without a component database the input keeps whatever selection its constructor gave
            // it, and SetOriginals is not called.
            if (_componentDatabase != null)
            {
                sI.SelectedSensor = _componentDatabase.DefaultComponent.DefaultPiezoElectricSensor;
                sI.SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection;
                // Called only after the default sensor and explosion protection are assigned.
                sI.SetOriginals();
            }
            return sI;
        }

        protected override AbstractVibrationMeasurementViewModel CreateMeasurement(ISensorInput sensorInput)
        {
            // Passes this part as parent, so the measurement can reach the owning channel.
            return new Zalmevan2AbsoluteBearingVibrationLFMeasurementViewModel(this, sensorInput, base.ChannelNo);
        }

        protected override IWizardSubPage CreateSetupSubPage()
        {
            return new Zalmevan2AbsoluteBearingVibrationLFSingleChannelSetupViewModel(this);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Same resource key the factory uses as its label.
        /// </summary>
        public override string MeasurementKey { get { return "lblAbsoluteBearingVibrationLF"; } }

        #endregion
    }
}
