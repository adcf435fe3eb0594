/*
 * Builds a Dixon6 relative shaft vibration channel on top of the Dixon5 part. The sensor input
 * accepts eddy current sensors or custom voltage input components. The part creates the Dixon6
 * measurement, which uses the sensor input as its feeder, and a digital output with every output
 * kind enabled. The part identifies itself with its own name and version string. When the profile
 * is not inactive, reading verifies that the container holds this same name and version.
 */
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Dual;
using DixonProfileModule.ProfileDixon.DigitalOutputSubparts;
using JalteRo.Profile.Dual.RelativeShaftVibration;
using CommonDeviceInterface.Profile;
using ElroNor.Common;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Interfaces;

namespace ElroNor.Profile.Dual.RelativeShaftVibration
{
    public class Dixon6RelativeShaftVibrationSingleChannelPart : Dixon5RelativeShaftVibrationSingleChannelPart
    {
        #region constants
        /// <summary>
        /// Part name stored in the container and compared on read.
        /// </summary>
        public const string PROFILE_PART_NAME_DIXON6 = "Dixon6RelativeShaftVibration";
        /// <summary>
        /// Only this exact version string is accepted by IsValidProfileVersion.
        /// </summary>
        public const string PROFILE_PART_VERSION_DIXON6 = "0.0";
        #endregion

        #region constructor
        public Dixon6RelativeShaftVibrationSingleChannelPart(byte channelNo, AbstractDigitalInViewModel feederDi, IBasicOperationModeSettings basicFeeder)
            : base(channelNo, feederDi, basicFeeder)
        {
        }
        #endregion

        #region methods

        protected override SensorInputViewModel CreateSensorInput()
        {
            // Connector info for this channel, constructed with false as its second argument.
            var ConnectorInfo = new BypassAffectsCokViewModel((int)ChannelNo, false);

            // The predicate limits the selectable components to eddy current sensors or custom
            // voltage input components.
            var sensorInput = new Dixon6SensorInputViewModel(ChannelNo, (ChannelEnum)ChannelNo, ConnectorInfo,
                x => x is AbstractEddyCurrentSensor ||
                    (x.IsCustomComponent && x is VoltageInputComponent),
                    null, null);

            // Without a component database, the sensor, converter and Ex protection stay unset.
            // SetOriginals runs after the defaults, so they are the recorded originals.
            if (_componentDatabase != null)
            {
                sensorInput.SelectedSensor = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorDynamic;
                sensorInput.SelectedConverter = _componentDatabase.DefaultComponent.DefaultConverter;
                sensorInput.SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection;
                sensorInput.SetOriginals();
            }

            return sensorInput;
        }

        protected override AbstractVibrationMeasurementViewModel CreateMeasurement(ISensorInputExt sensorInput)
        {
            // The sensor input becomes the measurement's feeder. The measurement reads its
            // latching setting through IChannelOkLatchableInput, so the feeder must implement it.
            return new Dixon6RelativeShaftVibrationMeasurementViewModel(this, sensorInput, ChannelNo);
        }

        protected override DigitalOutputViewModel CreateDigitalOutputViewModel(
            AbstractVibrationMeasurementViewModel measurement, SensorInputViewModel sensorInput,
            AbstractDigitalInViewModel _feederDI,IBasicOperationModeSettings _basicFeeder)
        {
            // A single settings entry with every digital output kind switched on.
            OutputSettings aSame = new OutputSettings
            {
                EnableBandLimitsDigitalOutput = true,
                EnableEnergyInBandLimitsDigitalOutput = true,
                EnableGapVoltageDigitalOutput = true,
                EnableMultiThresholdDigitalOutput = true,
                EnablePeakPhaseDigitalOutput = true,
                EnablePeakVueDigitalOutput = true,
                ShowMultipleThresholds = true,
                EnableNotFirstOrderDigitalOutput = true,
                EnableEnergyInBandByOrdersLimitsDigitalOutput = true
            };

            OutputSettings[] outputs = new[] { aSame };

            // The measurement is passed both on its own and as the only element of the measurement
            // array.
            return new Dixon6DigitalOutputViewModel(ChannelNo, outputs, measurement, sensorInput, _feederDI, 
                _basicFeeder , new IMeasurement[] { measurement });
        }
        #endregion

        #region properties	
        protected override string ProfilePartName => PROFILE_PART_NAME_DIXON6;
        protected override string ProfilePartVersion => PROFILE_PART_VERSION_DIXON6;

        public static bool IsValidProfileVersion(string version)
        {
            // Uses an exact string comparison, so null or any other string returns false.
            if (PROFILE_PART_VERSION_DIXON6 == version) return true;
            return false;
        }

        #endregion
        #region read/write methods

        protected override void ReadPartMetaDataFromContainer(AtgContainer configContainer)
        {
            // The block and paths are read before the inactive check, so a missing block fails
            // even when checking is skipped.
            BasisInfo source = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);

            string partNameRelativeConfigPath = AbstractSingleChannelPartFactory.GetProfilePartNamePath(ChannelNo);
            string partVersionRelativeConfigPath = AbstractSingleChannelPartFactory.GetProfilePartVersionPath(ChannelNo);
            // When inactive, neither name nor version is verified.
            if (ProfileHelper.checkInactive()) return;

            // A name mismatch throws before the version is checked.
            if (source.GetValue<string>(partNameRelativeConfigPath) != this.ProfilePartName)
                throw new ProfileConstandException("ProfileName");
            if (!IsValidProfileVersion(source.GetValue<string>(partVersionRelativeConfigPath)))
                throw new ProfileConstandException("ProfilePartVersion");
        }
        #endregion
    }
}
