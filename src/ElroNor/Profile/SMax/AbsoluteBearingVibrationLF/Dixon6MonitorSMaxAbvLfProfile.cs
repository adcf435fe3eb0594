/*
 * Supplies an SMax absolute bearing vibration profile for Dixon6 monitor cards, together with the
 * factory that creates it. The profile changes its base class in four ways: it swaps in Dixon6
 * view models for measurement, digital inputs, digital outputs and output mapping, it fixes its
 * name and version to constants, and it limits both inputs to the same set of sensor types. The
 * factory is exported through MEF under two factory base types. It either builds a blank profile
 * or rebuilds one from a device config, and it rebuilds only after the config's basis info shows
 * this exact profile name and version.
 */
namespace ElroNor.Profile.SMax.AbsoluteBearingVibrationLF
{
    using DravaRia.AtgCommunication;

    using PelraVia.GeneratedCode;

    using CommonDAVFramework.Attributes;

    using CommonDeviceInterface;
    using CommonDeviceInterface.Profile;
    using CommonDeviceInterfaces.ComponentsDatabase;



    using DixonProfileModule.ProfileDixon;
    using DixonProfileModule.ProfileDixon.DigitalOutputSubparts;
    using DixonProfileModule.ProfileDixon.SMax;
    using DixonProfileModule.ProfileDixon.SMax.AbsoluteBearingVibrationLF;
    using DixonProfileModule.ProfileDixon.DigitalOutputMapping;
    
    using System;
    using System.ComponentModel.Composition;

    using Dixon6BaseInterface;

    using WendyBaseInterface;
    using WendyBaseInterface.Config;
    using WendyBaseInterface.WendyProfile;

    using CommonDeviceInterfaces.Device;
    using Prism.Events;


    /// <summary>
    ///     Absolute Bearing Vibration Smax Profile
    /// </summary>
    [I18NAttribute("ElroNor")]
    public class Dixon6MonitorSMaxAbvLfProfile : JalteRo.Profile.SMax.AbsoluteBearingVibrationLF.Dixon5MonitorSMaxAbvLfProfile
    {
        /// <summary>
        /// unique profile name
        /// </summary>
        public const string PROFILE_NAME = "Dixon6AbsoluteBearingVibrationSmaxLf";

        /// <summary>
        /// current profile version
        /// </summary>
        public const string PROFILE_VERSION = "0.0";

        #region Protected methods
        /// <inheritdoc/>
        protected override AbstractSMaxMeasurementViewModel CreateMeasurement(DixonProfileModule.Interfaces.ISensorInputExt input1, DixonProfileModule.Interfaces.ISensorInputExt input2)
        {
            // Both inputs go to the Dixon6 measurement view model, which also sets up the
            // channel-ok blocks; input1 becomes its first feeder and input2 its second.
            return new Dixon6SMaxAbvLfMeasurementViewModel(input1, input2);
        }

        /// <inheritdoc/>
        protected override DixonProfileModule.ProfileDixon.DigitalInViewModel CreateDigitalInViewModel()
        {
            // Builds the digital input view model from this profile's BasicSetting; the
            // measurement view model reads the static reset-latch function addresses of
            // Dixon6DigitalInViewModel when it writes the channel-ok blocks.
            return new Dixon6DigitalInViewModel(BasicSetting, true);
        }

        /// <inheritdoc/>
        protected override DigitalOutputViewModel CreateDigitalOutputViewModel(int ChannelNo, WendyProfileModule.Interfaces.IChannelOk measurement, DixonProfileModule.ProfileDixon.SensorInputViewModel sensorInput, DixonProfileModule.Interfaces.IBasicOperationModeSettings _basicFeeder, AbstractDigitalInViewModel _feederDI = null, params WendyProfileModule.Interfaces.IMeasurement[] availableFeeder)
        {
            // One settings object has every listed output feature switched on, so each digital
            // output channel offers band limits, energy in band, gap voltage, multiple thresholds,
            // peak phase, not-first-order, band-by-orders and the other flagged outputs.
            OutputSettings setting = new OutputSettings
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
            // The settings go in as a one-element array; the channel number, measurement, sensor
            // input, feeder digital input (null unless given), basic settings and any extra
            // feeders pass through unchanged.
            return new Dixon6DigitalOutputViewModel(ChannelNo, new OutputSettings[] { setting }, measurement, sensorInput, _feederDI, _basicFeeder, availableFeeder);
        }
        
        /// <inheritdoc/>
        protected override DigitalOutputMappingViewModel CreateDigitalOutputMappingViewModel()
        {
            // Mapping gets the digital input pins, both digital outputs and each input's
            // bypass-affects-channel-ok view model, so Input1 and Input2 are dereferenced here and
            // must already be set when this runs.
            return new Dixon6DigitalOutputMappingViewModel(DigitalInPins, DigitalOut1, DigitalOut2,
                                                            this.Input1.BypassAffectsCokViewModel, this.Input2.BypassAffectsCokViewModel);
        }
        #endregion

        #region Public (overrides of) properties
        /// <inheritdoc />
        public override string ProfileName
        {
            get
            {
                // The factory compares this name against the Profile.Name entry of a stored
                // config.
                return PROFILE_NAME;
            }
        }

        /// <inheritdoc />
        public override string ProfileVersion
        {
            get
            {
                return PROFILE_VERSION;
            }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// The instance check delegates to the static version, so the factory can test a stored
        /// version before any profile object exists.
        /// </summary>
        protected override bool IsValidProfileVersion(string version)
        {
            return IsValidProfileVersionStatic(version);
        }

        public static bool IsValidProfileVersionStatic(string version)
        {
            // Only an exact string match passes: "0.0" is accepted, while "0.1", "0" or null are
            // rejected, so the factory returns null for any other stored version.
            if (version == PROFILE_VERSION)
            {
                return true;
            }
            return false; //other profile version is not compatible!
        }
        #endregion

        #region Input limitations
        /// <inheritdoc />
        protected override Func<SensorComponent, bool> LowerInputLimitationsOverride
        {
            get
            {
                // The lower input accepts both piezoelectric sensor types and low-frequency
                // seismic sensors. Seismic and low-frequency electrodynamic sensors pass only when
                // their preferred mounting is vertical. Voltage input components pass only when
                // they are custom components. The specialised voltage input component in the last
                // clause passes only when its measuring unit id is unit_gravity.
                return x => x is VoltageDrivenPiezoElectricSensor ||
                           x is PiezoElectricSensor ||
                           (x is SeismicSensor sensor && sensor.PreferredMountingDirection == MountingDirection.Vertical) ||
                           x is LowFreqSeismicSensor ||
                           (x is LowFreqElectrodynamicSensor sensor2 && sensor2.PreferredMountingDirection == MountingDirection.Vertical) ||
                           (x.IsCustomComponent && x is CommonDeviceInterface.ComponentsDatabase.VoltageInputComponent) ||
                           (x is CommonDeviceInterface.ComponentsDatabase.KistlerVoltageInputComponent && x.MeasuringUnitId == "unit_gravity");
            }
        }

        /// <inheritdoc />
        protected override Func<SensorComponent, bool> UpperInputLimitationsOverride
        {
            get
            {
                // The upper input repeats the lower input's predicate clause for clause, so both
                // inputs accept the same sensors; editing one list does not change the other.
                return x => x is VoltageDrivenPiezoElectricSensor ||
                           x is PiezoElectricSensor ||
                           (x is SeismicSensor sensor && sensor.PreferredMountingDirection == MountingDirection.Vertical) ||
                           x is LowFreqSeismicSensor ||
                           (x is LowFreqElectrodynamicSensor sensor2 && sensor2.PreferredMountingDirection == MountingDirection.Vertical) ||
                           (x.IsCustomComponent && x is  CommonDeviceInterface.ComponentsDatabase.VoltageInputComponent) ||
                           (x is CommonDeviceInterface.ComponentsDatabase.KistlerVoltageInputComponent && x.MeasuringUnitId == "unit_gravity");
            }
    }
    #endregion
}

    /// <summary>
    /// AbsoluteBearingVibration monitoring smax profile factory
    /// </summary>
    [Export(typeof(CommonDeviceInterface.Profile.AbstractConfigProfileFactory))]
    [Export(typeof(DixonProfileModule.ProfileDixon.AbstractCombinedConfigProfileFactory))]
    public class Dixon6MonitorSMaxAbvLfProfileFactory : MonitorSMaxAbvLfProfileFactory
    {
        /// <inheritdoc />
        public override uint ProfileVersionPriority => 9;

        /// <inheritdoc />
        [ImportingConstructor]
        public Dixon6MonitorSMaxAbvLfProfileFactory(IEventAggregator eventAggregator)
            : base(eventAggregator)
        { }

        /// <inheritdoc />
        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            Dixon6MonitorSMaxAbvLfProfile profile = null;
            // Any config that is not an AbstractWendyConfig goes straight to returning null.
            if (config is AbstractWendyConfig blCfg)
            {
                // Profile identity is read from the BasisInfo block at this address; if the block
                // or either path is missing, or the name or version does not match, no profile is
                // built.
                BasisInfo basisInfo = blCfg.ConfigContainer.GetBlock<BasisInfo>(10, 1);
                if (null != basisInfo &&
                    basisInfo.PathExist("Profile.Name") && basisInfo.PathExist("Profile.Version") && basisInfo.GetValue<string>("Profile.Name") == Dixon6MonitorSMaxAbvLfProfile.PROFILE_NAME &&
                    Dixon6MonitorSMaxAbvLfProfile.IsValidProfileVersionStatic(basisInfo.GetValue<string>("Profile.Version")))
                {
                    //Name and version is already checked!
                    profile = new Dixon6MonitorSMaxAbvLfProfile();
                    // The new profile loads the rest of its settings from the config only after
                    // the identity check has passed.
                    profile.ReadFromContainer(blCfg);
                }
            }

            // Null tells the caller that this factory does not handle the given config.
            return profile;
        }

        /// <inheritdoc />
        public override bool SupportsDevice(IDevice device)
        {
            // Matches either the standard or the HW8 Dixon6 monitor card type; a null device
            // passes a null device type to both comparisons.
            return new Dixon6MonitorCardDeviceType().DeviceTypeEqual(device?.DeviceType) ||
                        new Dixon6MonitorCardHW8DeviceType().DeviceTypeEqual(device?.DeviceType);
        }

        /// <inheritdoc />
        public override AbstractConfigProfile CreateNew()
        {
            // Creates a profile with default settings and reads nothing from any config.
            return new Dixon6MonitorSMaxAbvLfProfile();
        }

    }
}
