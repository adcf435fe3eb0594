/*
 * Defines the absolute bearing vibration profile part for one channel. The base class gets the
 * channel number and digital input. The constructor then builds the sub view models, and this
 * class supplies the factories they need: the sensor input, the measurement view model and the
 * setup wizard page. Sensor choice is limited to piezoelectric and seismic sensor types. The two
 * constants identify the part and its version.
 */
using DravaRia.AtgCommunication;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.Dual;
using CommonUIInterface.Wizard;
using Prism.Mvvm;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;

namespace CommonProfileModule.ProfileZalmevan2.Dual.AbsoluteBearingVibration
{
    public class Zalmevan2AbsoluteBearingVibrationSingleChannelPart : AbstractVibrationOpModeSingleChannelPart
    {
        /// <summary>
        /// Part name reported through ProfilePartName.
        /// </summary>
        public const string PROFILE_PART_NAME = "Zalmevan2AbsoluteBearingVibration";
        public const string PROFILE_PART_VERSION = "0.0";

        public Zalmevan2AbsoluteBearingVibrationSingleChannelPart(byte channelNo, AbstractDigitalInViewModel _feederDI)
            : base(channelNo, _feederDI)
        {
            // Runs after the base constructor has finished, so it sees the channel number and
            // digital input the base received.
            InitSubviewmodels(_feederDI);
        }

        protected override string ProfilePartName => PROFILE_PART_NAME;

        protected override string ProfilePartVersion => PROFILE_PART_VERSION;

        protected override SensorInputViewModel CreateSensorInput()
        {
            // The filter accepts the same three sensor types as the setup page's SensorFilter, so
            // the part and its wizard offer the same sensor choices.
            SensorInputViewModel _sensorInput = new SensorInputViewModel((int)ChannelNo, (ChannelEnum)ChannelNo, x => x is VoltageDrivenPiezoElectricSensor || x is PiezoElectricSensor || x is SeismicSensor);
            // Without a component database the sensor input is returned with no preselected sensor
            // or Ex protection.
            if (_componentDatabase != null) 
            { 
                _sensorInput.SelectedSensor = _componentDatabase.DefaultComponent.DefaultPiezoElectricSensor;
                _sensorInput.SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection;
                // Runs after both defaults are assigned, so it sees the preselected sensor and Ex
                // protection.
                _sensorInput.SetOriginals();
            }
            return _sensorInput;
        }

        protected override AbstractVibrationMeasurementViewModel CreateMeasurement(ISensorInput sensorInput)
        {
            // Passes this part as parent and the channel number on, so the measurement is bound to
            // the same channel as its sensor input.
            return new Zalmevan2AbsoluteBearingVibrationMeasurementViewModel(this, sensorInput, ChannelNo);
        }

        protected override IWizardSubPage CreateSetupSubPage()
        {
            return new Zalmevan2AbsoluteBearingVibrationSingleChannelSetupViewModel(this);
        }

        public override string MeasurementKey => "lblAbsoluteBearingVibration";
    }
}
