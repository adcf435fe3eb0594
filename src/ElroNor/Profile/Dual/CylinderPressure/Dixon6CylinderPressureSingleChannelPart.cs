/*
 * Builds and validates one cylinder-pressure channel of a Dixon6 profile, specializing the shared
 * single-channel part. The base class calls the Create overrides to build a kPa-only sensor input,
 * the Dixon6 measurement view model and a digital output limited to multi-threshold outputs. The
 * same name and version constants serve the factory's config matching and the metadata check on
 * read, so a stored part is accepted only if both match exactly.
 */
using System.ComponentModel.Composition;
using DravaRia.AtgCommunication;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.DigitalOutputSubparts;
using DixonProfileModule.ProfileDixon.Dual;
using DixonProfileModule.ProfileDixon.Dual.CylinderPressure;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using WendyBaseInterface.WendyProfil;

namespace ElroNor.Profile.Dual.CylinderPressure
{
    public class Dixon6CylinderPressureSingleChannelPart : CylinderPressureSingleChannelPart
    {
        public const string PROFILE_PART_NAME = "Dixon6CylinderPressureSingleChannel";
        public const string PROFILE_PART_VERSION = "0.0";

        /// <summary>
        /// Adds nothing to the base constructor, which is expected to call the Create overrides
        /// below.
        /// </summary>
        public Dixon6CylinderPressureSingleChannelPart(byte channelNo, AbstractDigitalInViewModel feederDI, IBasicOperationModeSettings basicFeeder) : 
            base(channelNo, feederDI, basicFeeder)
        {
                
        }

        /// <summary>
        /// Sensor list is filtered to components whose MeasuringUnitId is "unit_kPa", and glitch
        /// suppression is not offered for this part.
        /// </summary>
        protected override SensorInputViewModel CreateSensorInput()
        {
            BypassAffectsCokViewModel bypassSetting = new BypassAffectsCokViewModel((int)ChannelNo, false);
            var pSi = new Dixon6SensorInputViewModel(ChannelNo, (ChannelEnum)ChannelNo, bypassSetting,
                x => x.MeasuringUnitId == "unit_kPa")
            {
                GlitchSuppressionAvailable = false
            };

            // Defaults are applied only when a component database is present; otherwise the input
            // keeps its constructed state.
            if (_componentDatabase != null)
            {
                pSi.SelectedSensor = (SensorComponent?)_componentDatabase.DefaultComponent.DefaultStaticPressureSensor;
                pSi.SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection;
                // Runs only after the sensor and ex-protection defaults are assigned, so it sees
                // those defaults.
                pSi.SetOriginals();
            }

            return pSi;
        }

        protected override CylinderPressureSingleMeasurementViewModel CreateMeasurementViewModel()
        {
            return new Dixon6CylinderPressureSingleMeasurementViewModel(this, SensorInput, ChannelNo);
        }

        protected override DigitalOutputViewModel CreateDigitalOutputViewModel(CylinderPressureSingleMeasurementViewModel measurement, SensorInputViewModel sensorInput, AbstractDigitalInViewModel feederDI, IBasicOperationModeSettings basicFeeder)
        {
           
            // Of the output kinds listed, only the multi-threshold digital output is enabled here.
            OutputSettings settings = new OutputSettings()
            {
                EnableBandLimitsDigitalOutput = false,
                EnableEnergyInBandLimitsDigitalOutput = false,
                EnableGapVoltageDigitalOutput = false,
                EnableMultiThresholdDigitalOutput = true,
                EnablePeakPhaseDigitalOutput = false,
                EnablePeakVueDigitalOutput = false,
                ShowMultipleThresholds = false,
                EnableNotFirstOrderDigitalOutput = false,
                EnableEnergyInBandByOrdersLimitsDigitalOutput = false

            };

            // The measurement is passed in two argument positions, and the SensorInput property is
            // used, not the sensorInput parameter.
            return new Dixon6DigitalOutputViewModel(ChannelNo, new[] { settings }, measurement, SensorInput, feederDI, basicFeeder, measurement);
        }

        protected override string ProfilePartName
        {
            get { return PROFILE_PART_NAME; }
        }

        protected override string ProfilePartVersion
        {
            get { return PROFILE_PART_VERSION; }
        }


      

        /// <summary>
        /// Accepts only an exact, case-sensitive match with PROFILE_PART_VERSION ("0.0"); null or
        /// any other string returns false.
        /// </summary>
        public static bool IsValidProfileVersion(string version)
        {
            if (version == PROFILE_PART_VERSION)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Reads this channel's stored part name and version from the BasisInfo block at paths
        /// built for ChannelNo, and throws if either does not belong to this part.
        /// </summary>
        protected override void ReadPartMetaDataFromContainer(AtgContainer configContainer)
        {
            BasisInfo? srcCont = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
            string currentProfilePartNameAddr = AbstractSingleChannelPartFactory.GetProfilePartNamePath(ChannelNo);
            string currentProfilePartVersionAddr = AbstractSingleChannelPartFactory.GetProfilePartVersionPath(ChannelNo);
            // When the profile is inactive, both checks are skipped and reading returns quietly.
            if (ProfileHelper.checkInactive())
                return;
            // The name is checked first, so a config with a wrong name and a wrong version reports
            // "ProfileName".
            if (srcCont.GetValue<string>(currentProfilePartNameAddr) != ProfilePartName)
            {
                throw new ProfileConstandException("ProfileName");
            }

            string? profilpartversion = srcCont.GetValue<string>(currentProfilePartVersionAddr);
            if (!IsValidProfileVersion(profilpartversion))
            {
                throw new ProfileConstandException("ProfileVersion");
            }
        }
    }
}
