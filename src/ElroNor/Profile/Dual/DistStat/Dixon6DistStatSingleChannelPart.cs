/*
 * Builds one static distance channel of a Dixon6 profile on top of the shared distance part. The
 * base class uses the overrides to get a static sensor input, a Dixon6 distance measurement that
 * uses the part's linearization, and a digital output view model. The name and version constants
 * are what the factory matches against stored configs.
 */
using System.ComponentModel.Composition;
using Dixon6BaseInterface;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.DigitalOutputSubparts;
using DixonProfileModule.ProfileDixon.Dual.DistStat;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using CommonDAVFramework.Attributes;
using CommonDeviceInterface.Profile;

namespace ElroNor.Profile.Dual.DistStat
{
    /// <summary>
    /// Profile element for distance evaluation.
    /// </summary>
    [I18N("ElroNor")]
    public class Dixon6DistStatSingleChannelPart : DistStatSingleChannelPart
    {

        /// <summary>
        /// Name of the profile part.
        /// </summary>
        public const string PROFILE_PART_NAME = "Dixon6DistanceStatic";
        /// <summary>
        /// Version tag that IsValidProfileVersion requires to match exactly.
        /// </summary>
        public const string PROFILE_PART_VERSION = "0.0";



        public Dixon6DistStatSingleChannelPart(byte channelNo, AbstractDigitalInViewModel feederDi, IBasicOperationModeSettings basicFeeder)
            : base(channelNo, feederDi, basicFeeder)
        {
        }

        /// <summary>
        /// Selectable sensors are eddy-current, inductive and LVDT sensors, plus voltage-input
        /// components only when they are custom components.
        /// </summary>
        protected override SensorInputViewModel GetSensorInputViewModel()
        {
            BypassAffectsCokViewModel bypassSetting = new BypassAffectsCokViewModel((int)ChannelNo, false);
            Dixon6SensorInputStaticViewModel pSi = new Dixon6SensorInputStaticViewModel(ChannelNo, (ChannelEnum)ChannelNo, bypassSetting,
                x => x is CommonDeviceInterface.ComponentsDatabase.AbstractEddyCurrentSensor || x is CommonDeviceInterfaces.ComponentsDatabase.InductiveSensor
                    || x is CommonDeviceInterface.ComponentsDatabase.LVDTSensor || (x.IsCustomComponent && x is CommonDeviceInterface.ComponentsDatabase.VoltageInputComponent));

            // Without a component database, no default converter, ex protection or sensor is set.
            if (_componentDatabase != null)
            {

                pSi.SelectedConverter = _componentDatabase.DefaultComponent.DefaultConverter;
                pSi.SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection;
                pSi.SelectedSensor = (CommonDeviceInterfaces.ComponentsDatabase.SensorComponent?)_componentDatabase.DefaultComponent.DefaultEddyCurrentSensorStatic;
                // Runs after all three defaults are assigned, so it sees them.
                pSi.SetOriginals();
            }

            return pSi;
        }

        protected override DistStatMeasurementViewModel CreateMeasurementViewModel()
        {
            return new Dixon6DistStatMeasurementViewModel(this, SensorInput, ChannelNo, Linearization);
        }

        protected override DigitalOutputViewModel CreateDigitalOutputViewModel(DistStatMeasurementViewModel measurement, SensorInputViewModel sensorInput, AbstractDigitalInViewModel feederDi, IBasicOperationModeSettings basicFeeder)
        {
           
            // Gap-voltage and multi-threshold outputs are enabled and the other listed kinds are
            // turned off.
            OutputSettings settings = new OutputSettings()
            {
                EnableBandLimitsDigitalOutput = false,
                EnableEnergyInBandLimitsDigitalOutput = false,
                EnableGapVoltageDigitalOutput = true,
                EnableMultiThresholdDigitalOutput = true,
                EnablePeakPhaseDigitalOutput = false,
                EnablePeakVueDigitalOutput = false,
                ShowMultipleThresholds = false,
                EnableNotFirstOrderDigitalOutput = false,
                EnableEnergyInBandByOrdersLimitsDigitalOutput = false

            };
            // Uses the MeasurementViewModel property twice instead of the measurement parameter,
            // so that property must already be set when this runs.
            return new Dixon6DigitalOutputViewModel(ChannelNo, new[] { settings }, MeasurementViewModel, SensorInput, feederDi, basicFeeder, MeasurementViewModel);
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
        /// Only the exact string "0.0" is accepted; null or any other value returns false.
        /// </summary>
        public static bool IsValidProfileVersion(string version)
        {
            if (version == PROFILE_PART_VERSION)
                return true;
            else
                return false;
        }
    }
}
