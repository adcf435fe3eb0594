using CommonDAVFramework.Attributes;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using DixonProfileModule.ProfileDixon;
using JalteRo.Profile.Dual.RelativeShaftVibrationLF;
using System;
using System.Linq;
using WendyBaseInterface.WendyProfile;
using DixonProfileModule.ProfileDixon.Dual;
using DixonProfileModule.ProfileDixon.DigitalOutputSubparts;
using System.ComponentModel.Composition;
using Dixon6BaseInterface;
using Prism.Events;
using WendyBaseInterface;
using DixonBaseInterface;
using CommonUIInterfaces.I18n;
using CommonUIInterface.I18n;
using System.Collections.Generic;
using DixonProfileModule.Interfaces;
using DravaRia.AtgCommunication;
using System.Windows;
using WendyProfileModule.Interfaces;

namespace ElroNor.Profile.Dual.RelativeShaftVibrationLF
{
    /// <summary>
    /// Single channel part for low-frequency relative shaft vibration on the DIXON6 card. It reuses
    /// the DIXON5 behaviour and swaps in DIXON6 sensor input, measurement and digital output view
    /// models plus its own profile name and version.
    /// </summary>
    public class Dixon6RelativeShaftVibrationLFSingleChannelPart : Dixon5RelativeShaftVibrationLFSingleChannelPart
    {
        #region Constant section
        /// <summary>
        /// The profile part name is needed several times. It's a constant to
        /// avoid typing errors.
        /// </summary>
        public const string PROFILE_PART_NAME_DIXON6 = "Dixon6RelativeShaftVibrationLF";

        /// <summary>
        /// The profile version is needed several times. It's a constant to
        /// avoid typing errors.
        /// </summary>
        public const string PROFILE_PART_VERSION_DIXON6 = "0.0"; 
        #endregion

        public Dixon6RelativeShaftVibrationLFSingleChannelPart(byte channelNo, AbstractDigitalInViewModel feederDi, IBasicOperationModeSettings basicFeeder) : base(channelNo, feederDi, basicFeeder)
        {
        }

        #region Create methods
        /// <summary>
        /// Creates a new DIXON6 sensor input viewmodel.
        /// </summary>
        /// <returns>Returns a new DIXON6 sensor input viewmodel.</returns>
        protected override SensorInputViewModel CreateSensorInput()
        {
            // Bypass starts as not affecting channel OK; the flag is false here for every new
            // channel.
            BypassAffectsCokViewModel bypassAffectsCok = new BypassAffectsCokViewModel((int)ChannelNo, false);

            // The filter admits eddy current sensors, and voltage inputs only when they are custom
            // components, so the sensor list offers nothing else.
            SensorInputViewModel sensorInput = new Dixon6SensorInputViewModel(ChannelNo, (ChannelEnum)this.ChannelNo,
              bypassAffectsCok,
              x => x is AbstractEddyCurrentSensor || (x.IsCustomComponent && x is VoltageInputComponent),
              null, null);

            //set default values
            if (_componentDatabase != null)
            {
                // Defaults come from the component database only when one is available; without it
                // the input keeps whatever the view model starts with.
                sensorInput.SelectedSensor = _componentDatabase.DefaultComponent.DefaultEddyCurrentSensorDynamic;
                sensorInput.SelectedConverter = _componentDatabase.DefaultComponent.DefaultConverter;
                sensorInput.SelectedExProtection = _componentDatabase.DefaultComponent.DefaultExProtection;
                // Marking the defaults as originals keeps a freshly created channel from showing
                // as changed.
                sensorInput.SetOriginals();
            }
            return sensorInput;
        }
        /// <summary>
        /// Creates a new measurement view model based on the given sensor input.
        /// </summary>
        /// <param name="sensorInput">The sensor input to create a measurement for.</param>
        /// <returns>Returns a new measurement view model of this DIXON6 single channel part.</returns>
        protected override AbstractVibrationMeasurementViewModel CreateMeasurement(ISensorInputExt sensorInput)
        {
            return new Dixon6RelativeShaftVibrationLFMeasurementViewModel(this,
              sensorInput, ChannelNo);
        }

        /// <summary>
        /// Creates a new digital output view model based on the specified parameters.
        /// </summary>
        /// <param name="measurement">The measurement for which to create the digital output.</param>
        /// <param name="sensorInput">The sensor input view model.</param>
        /// <param name="_feederDI">The digital input feeder.</param>
        /// <param name="_basicFeeder">The basic operation mode settings.</param>
        /// <returns>Returns the new digital output view model.</returns>
        protected override DigitalOutputViewModel CreateDigitalOutputViewModel(AbstractVibrationMeasurementViewModel measurement,
       SensorInputViewModel sensorInput,
       AbstractDigitalInViewModel _feederDI,
       IBasicOperationModeSettings _basicFeeder)
        {
            // Every digital output kind is enabled for this channel type, including multiple
            // thresholds.
            OutputSettings outputSettings = new OutputSettings()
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
            };
            // The measurement is passed twice: once as the output's own measurement and once as
            // the only entry in the measurement list.
            return new Dixon6DigitalOutputViewModel(this.ChannelNo, new OutputSettings[] { outputSettings }, measurement, sensorInput, _feederDI, _basicFeeder, new IMeasurement[] { measurement });
        }
        #endregion

        #region IWendyProfilePart Overrides
        /// <summary>
        /// Gets the profile part name of this single channel part.
        /// </summary>
        protected override string ProfilePartName
        {
            get { return PROFILE_PART_NAME_DIXON6; }
        }

        /// <summary>
        /// Gets the profile part version of this single channel part.
        /// </summary>
        protected override string ProfilePartVersion
        {
            get { return PROFILE_PART_VERSION_DIXON6; }
        }
        #endregion

        /// <summary>
        /// Checks if the given version is currently realized by this profile.
        /// </summary>
        /// <param name="version">The version to check.</param>
        /// <returns>Returns true if the given version is supported, false if not.</returns>
        public static bool IsValidProfileVersion(string version)
        {
            // Only an exact, case-sensitive match with "0.0" counts; a null or differently
            // formatted version is rejected.
            if (version == PROFILE_PART_VERSION_DIXON6)
            {
                return true;
            }
            else return false;
        }

        protected override void ReadPartMetaDataFromContainer(AtgContainer configContainer)
        {
            // The basis info block is fetched before the inactive check, so a missing block still
            // fails even when checks are skipped.
            BasisInfo basisInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);

            string ProfilePartNamePath = WendyBaseInterface.WendyProfil.AbstractSingleChannelPartFactory.GetProfilePartNamePath(ChannelNo);
            string ProfilePartVersionPath = WendyBaseInterface.WendyProfil.AbstractSingleChannelPartFactory.GetProfilePartVersionPath(ChannelNo);
            // With the profile helper reporting inactive, name and version are not checked and any
            // stored profile is accepted.
            if (WendyProfileModule.ProfileHelper.checkInactive())
            {
                return;
            }
            // A stored name other than this part's name aborts loading with a constant exception
            // naming the field.
            if (basisInfo.GetValue<string>(ProfilePartNamePath) != this.ProfilePartName)
            {
                throw new ProfileConstandException("ProfileName");
            }

            // The name is checked first, so a config with both fields wrong reports only
            // "ProfileName".
            if (!IsValidProfileVersion(basisInfo.GetValue<string>(ProfilePartVersionPath)))
            {
                throw new ProfileConstandException("ProfilePartVersion");
            }
        }
    }

    /// <summary>
    /// Exported through MEF so the part factories are discovered without being registered by hand.
    /// </summary>
    [Export(typeof(AbstractCommonSingleChannelPartFactory))]
    public class Dixon6RelativeShaftVibrationLFSingleChannelPartFactory : DixonProfileModule.ProfileDixon.Dual.AbstractVibrationSingleChannelPartFactory
    {
        /// <summary>
        /// The i18n manager.
        /// </summary>
        private readonly Ii18nManager _i18nManager;

        /// <summary>
        /// Creates a new Dixon6RelativeShaftVibrationLFSingleChannelPartFactory.
        /// </summary>
        /// <param name="eventAggregator">The event aggregator.</param>
        /// <param name="i18nManager">The i18n manager.</param>
        [ImportingConstructor]
        public Dixon6RelativeShaftVibrationLFSingleChannelPartFactory(IEventAggregator eventAggregator, Ii18nManager i18nManager)
            : base("ElroNor", "lblRelativShaftVibrationLF", Dixon6RelativeShaftVibrationLFSingleChannelPart.PROFILE_PART_NAME_DIXON6, Dixon6RelativeShaftVibrationLFSingleChannelPart.PROFILE_PART_VERSION_DIXON6)
        {
            this._i18nManager = i18nManager;
            // Subscribing on the UI thread lets the evaluation text be rebuilt when the language
            // changes; the first build happens right after.
            eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);

            this.SetSupportedEvaluations();
        }

        private void OnCurrentCultureChanged(string culture)
        {
            SetSupportedEvaluations();
        }

        
        /// <summary>
        /// Unlike loading, this check returns false instead of throwing, so a non-matching config
        /// lets another factory be tried.
        /// </summary>
        public override bool FitsToConfig(byte channelNo, AtgContainer configContainer)
        {
            //Get Basisinfo from container
            BasisInfo basisInfo = configContainer.GetBlock<BasisInfo>(10, 1);

            if (basisInfo != null)
            {
                string version = basisInfo.GetValue<string>(WendyBaseInterface.WendyProfil.AbstractSingleChannelPartFactory.GetProfilePartVersionPath(channelNo));

                // Both the stored name and the version for this channel must match; either alone
                // is not enough.
                if (basisInfo.GetValue<string>(WendyBaseInterface.WendyProfil.AbstractSingleChannelPartFactory.GetProfilePartNamePath(channelNo)) == this.ProfilePartName
                  && Dixon6RelativeShaftVibrationLFSingleChannelPart.IsValidProfileVersion(version))
                {
                    return true;
                }
            }
            return false;
        }

        public override AbstractCommonSingleChannelPart Create(byte channelNo, AbstractDigitalInViewModel _feederDi, IBasicOperationModeSettings _basicFeeder)
        {
            return new Dixon6RelativeShaftVibrationLFSingleChannelPart(channelNo, _feederDi, _basicFeeder);
        }

        // Condition check for the device right here
        public override bool SupportsDevice(IWendyDevice device)
        {
            // Both the standard and the HW8 DIXON6 monitor card are accepted; a null device gives
            // a null type and, after both checks, false.
            if (new Dixon6BaseInterface.Dixon6MonitorCardDeviceType().DeviceTypeEqual(device?.DeviceType))
            {
                return true;
            }

            if (new Dixon6BaseInterface.Dixon6MonitorCardHW8DeviceType().DeviceTypeEqual(device?.DeviceType))
            {
                return true;
            }
            return false;
        }

        public void SetSupportedEvaluations()
        {
            ResourceDictionary Dixon6Lang = _i18nManager.GetResourceDictionary("ElroNor");

            List<string> evaluations = new List<string>();

            // The order here is the order shown to the user. A label missing from the dictionary
            // yields null and adds only an empty entry before the separator.
            evaluations.Add(Dixon6Lang["lblDisplacement0P"] as string);
            evaluations.Add(Dixon6Lang["lblDisplacementPP"] as string);
            evaluations.Add(Dixon6Lang["lblDisplacementRMS"] as string);
            evaluations.Add(Dixon6Lang["lblVoltageInput0P"] as string);
            evaluations.Add(Dixon6Lang["lblVoltageInputPP"] as string);
            evaluations.Add(Dixon6Lang["lblVoltageInputRMS"] as string);

            string evaluationsString = "";
            foreach (string evaluation in evaluations)
            {
                evaluationsString += evaluation + ", ";
            }
            // Removes the trailing ", "; with six entries the list is never empty, so the length
            // is at least 2 at this point.
            evaluationsString = evaluationsString.Substring(0, evaluationsString.Length - 2);

            SupportedEvaluations = evaluationsString;
        }

        public override string ProfilePartName4Remoting
        {
            // The remoting name spells "RelativeShaft" in full, whatever the local spelling; for
            // the current name it is unchanged.
            get { return ProfilePartName.Replace("RelativShaft", "RelativeShaft"); }
        }
    }
}
