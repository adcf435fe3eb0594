/*
 * Builds one dynamic pressure channel on top of the Dixon5 part. It creates a filtered Dixon6
 * sensor input, then a Dixon6DynamicPressureMeasurementViewModel for the same channel, then a
 * Dixon6 digital output view model over that single measurement. The name and version constants
 * are returned by the ProfilePartName and ProfilePartVersion overrides. They are checked again
 * when metadata is read from a container, so a stored configuration loads only if its entries for
 * this channel match this part. IsValidProfileVersion is static, so the factory can test a
 * configuration before any part exists.
 */
using DixonBaseInterface;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using DixonProfileModule;
using DixonProfileModule.Common;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Dual;
using DixonProfileModule.ProfileDixon.Dual.DynamicPressure;
using DixonProfileModule.ProfileDixon.DigitalOutputSubparts;
using JalteRo.Profile.Dual.DynamicPressure;
using Dixon6BaseInterface;
using ElroNor;
using ElroNor.Common;
using WendyBaseInterface.WendyProfil;
using WendyProfileModule.Interfaces;
using System;
using System.Windows;
using WendyProfileModule;
using WendyBaseInterface.WendyProfile;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterface.ComponentsDatabase;
using ElroNor.Profile.Dual.DistStat;
using BsonParser;
using CommonDeviceInterface.Profile;

namespace ElroNor.Profile.Dual.DynamicPressure
{
    public class Dixon6DynamicPressureSingleChannelPart : Dixon5DynamicPressureSingleChannelPart
    {
        #region ProfilePartInfo
        /// <summary>
        /// Compared with the name stored under this channel's profile-part name path in the basis
        /// info block; the factory passes it to its base as well.
        /// </summary>
        public const string PROFILE_PART_NAME_DIXON6 = "Dixon6DynamicPressure";
        /// <summary>
        /// Stored configurations must carry exactly this version string; IsValidProfileVersion
        /// accepts nothing else.
        /// </summary>
        public const string PROFILE_PART_VERSION_DIXON6 = "0.0";
        #endregion

        #region constructor

        public Dixon6DynamicPressureSingleChannelPart(byte channelNo, AbstractDigitalInViewModel feederDi,
            IBasicOperationModeSettings basicFeeder) : base(channelNo, feederDi, basicFeeder)
        {
        }


        #endregion

        #region Subparts
        protected override SensorInputViewModel CreateSensorInput()
        {
            BypassAffectsCokViewModel bypassAffectsCokViewModel;
            bypassAffectsCokViewModel = new BypassAffectsCokViewModel(ChannelNo); //leave default false

            // Offers only ICP piezo sensors, voltage inputs and Kistler voltage inputs measuring
            // in bar.
            Func<SensorComponent, bool> filter = x => x is PiezoElectricICPSensor ||
                   x is VoltageInputComponent ||
                  (x is KistlerVoltageInputComponent && x.MeasuringUnitId == "unit_Bar");
            // The channel number is passed both as a byte and cast to ChannelEnum, so the enum
            // value equals the number.
            SensorInputViewModel result = new Dixon6SensorInputViewModel(ChannelNo, (ChannelEnum)ChannelNo, bypassAffectsCokViewModel, filter);
            // Without a component database the sensor input keeps its own defaults and
            // SetOriginals is not called.
            if (_componentDatabase != null)
            {
                // The default piezoelectric pressure sensor is preselected, and it must also pass
                // the filter above to be offered.
                result.SelectedSensor = _componentDatabase.DefaultComponent.DefaultPiezoElectricPressureSensor;
                result.SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection;
                // Records the defaults as the original values, so they do not count as user
                // changes.
                result.SetOriginals();
            }
            return result;
        }

        protected override AbstractVibrationMeasurementViewModel CreateMeasurement(ISensorInputExt sensorInput)
        {
            // The measurement gets this part as parent; its channel number also decides the
            // reset-latch function, which is set only for channels 1 and 2.
            return new Dixon6DynamicPressureMeasurementViewModel(this, sensorInput, ChannelNo);
        }

        protected override DigitalOutputViewModel CreateDigitalOutputViewModel(
    AbstractVibrationMeasurementViewModel measurement, SensorInputViewModel sensorInput,
    AbstractDigitalInViewModel _feederDI, IBasicOperationModeSettings _basicFeeder)
        {
            // One settings entry enables every digital output type for this single measurement.
            var settings = new OutputSettings[] { new OutputSettings
            {
                EnableBandLimitsDigitalOutput = true,
                EnableEnergyInBandLimitsDigitalOutput = true,
                EnableGapVoltageDigitalOutput = true,
                EnableMultiThresholdDigitalOutput = true,
                EnablePeakPhaseDigitalOutput = true,
                EnablePeakVueDigitalOutput = true,
                ShowMultipleThresholds = true,
                EnableNotFirstOrderDigitalOutput = true,
                EnableEnergyInBandByOrdersLimitsDigitalOutput = true,

            } };
            // The same measurement is passed on its own and as the only entry of the IMeasurement
            // array.
            return new Dixon6DigitalOutputViewModel(ChannelNo, settings, measurement, sensorInput,
                _feederDI, _basicFeeder, new IMeasurement[] { measurement });
        }
        #endregion //Subparts

        #region ProfileThings
        protected override string ProfilePartName
        {
            get { return PROFILE_PART_NAME_DIXON6; }
        }

        protected override string ProfilePartVersion
        {
            get { return PROFILE_PART_VERSION_DIXON6; }
        }

        public static bool IsValidProfileVersion(string version)
        {
            // An ordinal string compare, so "0.0" matches, while null, "0.00" or "0.0 " are
            // rejected.
            if (version == PROFILE_PART_VERSION_DIXON6) return true;
            return false;
        }

        /// <summary>
        /// The block is read before the inactive check, but the name and version are compared only
        /// when the profile is active. A mismatch throws.
        /// </summary>
        protected override void ReadPartMetaDataFromContainer(AtgContainer configContainer)
        {
            var basisInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
            // The name and version keys are built per channel, so each channel stores its own
            // entries in the same basis info block.
            var profilePartNameKey = AbstractSingleChannelPartFactory.GetProfilePartNamePath(ChannelNo);
            var profilePartVersionKey = AbstractSingleChannelPartFactory.GetProfilePartVersionPath(ChannelNo);
            if (ProfileHelper.checkInactive()) return;
            // Compared with the overridden ProfilePartName, so a configuration saved by another
            // part type for this channel throws here.
            if (basisInfo.GetValue<string>(profilePartNameKey) != ProfilePartName)
            {
                throw new ProfileConstandException("ProfileName");
            }
            // Uses the same static version check that the factory's FitsToConfig uses, so the two
            // cannot disagree on which versions are accepted.
            if (!IsValidProfileVersion(basisInfo.GetValue<string>(profilePartVersionKey)))
            {
                throw new ProfileConstandException("ProfileVersion");
            }
        }
        #endregion
    }
}
