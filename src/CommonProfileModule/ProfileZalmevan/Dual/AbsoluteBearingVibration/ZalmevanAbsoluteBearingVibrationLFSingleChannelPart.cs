/*
 * Describes one low-frequency absolute bearing vibration channel as a profile part. Its overrides
 * provide the part name and version, a sensor input limited to certain sensor types, a measurement
 * view model built on a given sensor input, and a setup wizard page. Each of these is tied to this
 * part's channel number.
 */
using System.ComponentModel.Composition;
using DravaRia.AtgCommunication;
using CommonDeviceInterface.Profile;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.Dual;
using CommonProfileModule.ProfileZalmevan.Dual.AbsoluteBearingVibrationLF;
using CommonUIInterface.Wizard;
using Prism.Events;
using WendyBaseInterface.WendyProfile;
using WendyBaseInterface.WendyProfil;
using WendyProfileModule;
using ZalmevanBaseInterface;
using CommonDeviceInterfaces.ComponentsDatabase;

namespace CommonProfileModule.ProfileZalmevan.Dual.AbsoluteBearingVibration
{
    /// <summary>
    /// Uses the base class for reading and writing the container; only the part name, version and
    /// sensor choice differ here.
    /// </summary>
    public class ZalmevanAbsoluteBearingVibrationLFSingleChannelPart : AbstractVibrationSingleChannelPart
    {
        #region Protected Properties
        /// <summary>
        /// These are public constants, so other code can use the part name and version without an
        /// instance; the two properties below return them.
        /// </summary>
        public const string PROFILE_PART_NAME = "ZalmevanAbsoluteBearingVibrationLF";
        public const string PROFILE_PART_VERSION = "0.0";
        #endregion

        /// <summary>
        /// Both arguments go unchanged to the base constructor, and nothing else is set here.
        /// </summary>
        public ZalmevanAbsoluteBearingVibrationLFSingleChannelPart(byte channelNo, AbstractDigitalInViewModel _feederDi) : base(channelNo, _feederDi)
        {
        }

        protected override string ProfilePartName
        {
            get { return PROFILE_PART_NAME; }
        }

        protected override string ProfilePartVersion
        {
            get { return PROFILE_PART_VERSION; }
        }

        protected override SensorInputViewModel CreateSensorInput()
        {
            // Only piezoelectric, seismic, IVP and low-frequency electrodynamic sensors are
            // offered for this channel.
            var sensorInput = new SensorInputViewModel(ChannelNo,
                (ChannelEnum)ChannelNo,
                x => x is VoltageDrivenPiezoElectricSensor ||
                x is PiezoElectricSensor ||
                x is SeismicSensor ||
                x is LowFreqSeismicSensor ||
                x is IvpSensor ||
                x is LowFreqElectrodynamicSensor);
            // Without a component database the sensor input starts with nothing selected.
            if (_componentDatabase != null)
            {
                // The database's piezoelectric default becomes the preselected sensor.
                sensorInput.SelectedSensor = _componentDatabase.DefaultComponent.DefaultPiezoElectricSensor;
                sensorInput.SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection;
                // SetOriginals is called only after both defaults are assigned, so whatever it
                // records includes both selections.
                sensorInput.SetOriginals();
            }

            return sensorInput;
        }

        protected override AbstractVibrationMeasurementViewModel CreateMeasurement(ISensorInput sensorInput)
        {
            // Each call builds a new measurement view model for the given sensor input, with this
            // part as its parent and the same channel number.
            return new ZalmevanAbsoluteBearingVibrationLFMeasurementViewModel(this, sensorInput, ChannelNo);
        }

        protected override IWizardSubPage CreateSetupSubPage()
        {
            // Each call creates a new setup page bound to this part.
            return new ZalmevanAbsoluteBearingVibrationLFSingleChannelSetupViewModel(this);
        }

        public override string MeasurementKey
        {
            // The key is fixed, so it is the same for every instance and channel.
            get { return "lblAbsoluteBearingVibrationLF"; }
        }
    }
}
