/*
 * Defines the Dixon6 variant of the shaft-bending channel part by reusing the Dixon5 part and
 * replacing the objects it builds. The overridden factory methods create the sensor input, the
 * measurement bound to a given sensor input, and the digital-output view model bound to both. The
 * part's name and version constants are shared with the factory, and ReadPartMetaDataFromContainer
 * uses them to reject a container whose stored part name or version differs.
 */
using DravaRia.AtgCommunication;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using DixonBaseInterface;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Dual;
using DixonProfileModule.ProfileDixon.Dual.ShaftBending;
using JalteRo.Profile.Dual.ShaftBending;
using WendyBaseInterface.WendyProfile;
using WendyBaseInterface.WendyProfil;
using WendyProfileModule;
using PelraVia.GeneratedCode;

namespace ElroNor.Profile.Dual.ShaftBending
{
    public class Dixon6ShaftBendingSingleChannelPart : Dixon5ShaftBendingSingleChannelPart
    {
        /// <summary>
        /// This name and the version below are returned by ProfilePartName and ProfilePartVersion
        /// and compared on read; the factory passes the same pair to its base constructor.
        /// </summary>
        public const string PROFILE_PART_NAME_DIXON6 = "Dixon6ShaftBending";
        public const string PROFILE_PART_VERSION_DIXON6 = "0.0";


        public Dixon6ShaftBendingSingleChannelPart(byte channelNo, AbstractDigitalInViewModel feederDi, IBasicOperationModeSettings basicFeeder) 
            :    base(channelNo, feederDi, basicFeeder)
        {
        }


        protected override SensorInputViewModel CreateSensorInput()
        {
            // The bypass view model is created per channel and handed only to the new sensor
            // input.
            BypassAffectsCokViewModel bypassAffectsCokViewModel = new BypassAffectsCokViewModel(ChannelNo);
            // The filter admits eddy-current sensors of any kind, but voltage inputs only when
            // they are custom components.
            Dixon6SensorInputViewModel sensor = new Dixon6SensorInputViewModel(ChannelNo, (ChannelEnum)ChannelNo, bypassAffectsCokViewModel,
                                                       x => x is AbstractEddyCurrentSensor || (x.IsCustomComponent && x is VoltageInputComponent));
            // Without a component database the sensor keeps its own defaults; with one, the
            // database defaults for sensor, converter and Ex protection are applied, and
            // SetOriginals is called only after all three are set.
            if (_componentDatabase != null)
            {
                sensor.SelectedSensor = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorStatic;
                sensor.SelectedConverter = _componentDatabase.DefaultComponent.DefaultConverter;
                sensor.SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection;
                sensor.SetOriginals();
            }
            return sensor;

        }

        protected override AbstractVibrationMeasurementViewModel CreateMeasurement(DixonProfileModule.Interfaces.ISensorInputExt sensorInput)
        {
            return new Dixon6ShaftBendingMeasurementViewModel(this, sensorInput, ChannelNo);
        }

        protected override DigitalOutputViewModel CreateDigitalOutputViewModel(AbstractVibrationMeasurementViewModel measurement, SensorInputViewModel sensorInput, AbstractDigitalInViewModel feederDi, IBasicOperationModeSettings basicFeeder)
        {
            // Every output option is switched on, multiple thresholds included.
            DixonProfileModule.ProfileDixon.DigitalOutputSubparts.OutputSettings os = new DixonProfileModule.ProfileDixon.DigitalOutputSubparts.OutputSettings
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
            // A single settings entry is wrapped in an array; the measurement is passed twice, as
            // the measurement and as the last constructor argument.
            DixonProfileModule.ProfileDixon.DigitalOutputSubparts.OutputSettings[] osa = {os};
            return new Dixon6DigitalOutputViewModel(ChannelNo, osa, measurement, sensorInput, feederDi, basicFeeder, measurement);
        }

        protected override string ProfilePartName
        {
            get { return PROFILE_PART_NAME_DIXON6; }
        }

        protected override string ProfilePartVersion
        {
            get { return PROFILE_PART_VERSION_DIXON6; }
        }   

        /// <summary>
        /// Hides the base check with an exact string match: only "0.0" passes, so "0.00" or null
        /// returns false.
        /// </summary>
        public new static bool IsValidProfileVersion(string version)
        {
            if (version == PROFILE_PART_VERSION_DIXON6) return true;
            return false;
        }


        protected override void ReadPartMetaDataFromContainer(AtgContainer configContainer)
        {
            // The block and both paths are fetched before the inactive check, but nothing is
            // compared when the profile is inactive.
            BasisInfo bi = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
            string namePath = AbstractSingleChannelPartFactory.GetProfilePartNamePath(ChannelNo);
            string versionPath = AbstractSingleChannelPartFactory.GetProfilePartVersionPath(ChannelNo);
            if (ProfileHelper.checkInactive() == true)
            {
                return;
            }
            // The name is checked before the version, so a wrong name throws "ProfileName" even
            // when the version would also fail; IsValidProfileVersion here resolves to this
            // class's hiding version.
            if (bi.GetValue<string>(namePath) != this.ProfilePartName) throw new ProfileConstandException("ProfileName");
            if (IsValidProfileVersion(bi.GetValue<string>(versionPath)) == false) throw new ProfileConstandException("ProfileVersion");

        }


    }
}
