/*
 * Adds a shaft vibration profile for Dixon4 monitor cards, made of a profile, its measurement view
 * model and a MEF-exported factory. The factory matches a device configuration by the name and
 * version in its metadata block, then builds the profile and has it read the container. The
 * profile supplies its Dixon4 view model through CreateMeasurement. The view model's mask joins
 * shared system error bits with per-channel sensor, AC and DC fault bits. The factory keeps its
 * SupportedEvaluations text in step with the UI culture by building it at construction and again
 * on every culture change event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;

using DravaRia.AtgCommunication;
using CommonDAVFramework;
using CommonDAVFramework.Attributes;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using WendyBaseInterface.Config;
using WendyBaseInterface.WendyProfile;
using Prism.Events;

using Dixon4BaseInterface;
using BrinoLia.ProfileDixon.AbsoluteShaftVibration;
using GalriLio;
using GalriLio.ProfileDixon;
using PelraVia.GeneratedCode;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.AbsoluteShaftVibration;
using WendyProfileModule;
using CommonDeviceInterface.Profile;
using DixonBaseInterface;
using ObriVex;

namespace GalriLio.ProfileDixon.AbsoluteShaftVibration
{
    #pragma warning disable 1591

    [I18N("GalriLio")]
    public class Dixon4AbsoluteShaftVibrationMeasurementViewModel : Dixon2AbsoluteShaftVibrationMeasurementViewModel
    {
        public Dixon4AbsoluteShaftVibrationMeasurementViewModel(ISensorInputExt feeder1, ISensorInputExt feeder2)
            : base(feeder1, feeder2)
        {
        }

        /// <summary>
        /// Builds the mask by OR-ing SystemStateConst flags onto zero. Because &amp;&amp; binds
        /// tighter than ||, the bypass test reads feeder 1 for channel 1 and feeder 2 for channel
        /// 2. Short-circuiting means the other feeder is never touched. A channelNo other than 1 or
        /// 2 gets only the five shared bits, with no bypass or channel bits.
        /// </summary>
        public override uint GetChannelNOkDelayedMask(byte channelNo)
        {
            SystemStateConst state = new SystemStateConst();
            uint resultValue = 0;
            resultValue |= state.SW_ERR;
            resultValue |= state.HW_ERR;
            resultValue |= state.STATUS_NOT_OPERATIONAL;
            resultValue |= state.TEMP_SHUTDOWN;
            resultValue |= state.ERR_DELAYED;

            if (channelNo == 1 && _feeder1.BypassAffectsCokViewModel.BypassAffectsCok || channelNo == 2 && _feeder2.BypassAffectsCokViewModel.BypassAffectsCok)
            {
                resultValue |= state.BYPASS;
            }

            // Each channel adds its own sensor, AC signal and DC signal bits, each in both
            // immediate and delayed form, so channel 1 and channel 2 masks differ only in these
            // six bits and possibly BYPASS.
            if (channelNo == 1)
            {
                resultValue |= state.SENSOR_IDX1_NOK;
                resultValue |= state.SENSOR_IDX1_NOK_DELAYED;

                resultValue |= state.SIGNAL_AC_IDX1_NOK;
                resultValue |= state.SIGNAL_AC_IDX1_NOK_DELAYED;

                resultValue |= state.SIGNAL_DC_IDX1_NOK;
                resultValue |= state.SIGNAL_DC_IDX1_NOK_DELAYED;
            }
            if (channelNo == 2)
            {
                resultValue |= state.SENSOR_IDX2_NOK;
                resultValue |= state.SENSOR_IDX2_NOK_DELAYED;

                resultValue |= state.SIGNAL_AC_IDX2_NOK;
                resultValue |= state.SIGNAL_AC_IDX2_NOK_DELAYED;

                resultValue |= state.SIGNAL_DC_IDX2_NOK;
                resultValue |= state.SIGNAL_DC_IDX2_NOK_DELAYED;
            }

            return resultValue;
        }
    }

    public class Dixon4AbsoluteShaftVibrationProfile : Dixon2AbsoluteShaftVibrationProfile
    {
        /// <summary>
        /// new hides the base class constants. The overriding properties below return these values,
        /// so code reading ProfileName or ProfileVersion through the base type still sees this
        /// profile's name and version.
        /// </summary>
        public new const string PROFILE_NAME = "Velneria4AbsoluteShaftVibration";
        public new const string PROFILE_VERSION = "0.0";

        public override string ProfileName
        {
            get { return PROFILE_NAME; }
        }

        public override string ProfileVersion
        {
            get { return PROFILE_VERSION; }
        }

        /// <summary>
        /// Accepts only an exact, case-sensitive match with PROFILE_VERSION; null or any other
        /// string gives false.
        /// </summary>
        public static bool IsValidProfileVersion(string version)
        {
            if (version == PROFILE_VERSION)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the metadata block at COMPONENT_METADATA index 1. It throws
        /// ProfileConstandException, passing the failing metadata path, when the stored name
        /// differs from ProfileName or the stored version is not accepted.
        /// </summary>
        protected override void ReadMetaDataFromContainer(AtgContainer configContainer)
        {
            BasisInfo profileMetaData = configContainer.GetBlock<BasisInfo>(BlockAddress.COMPONENT_METADATA, 1);
            if (profileMetaData.GetValue<string>("Profile.Name") != ProfileName)
                throw new ProfileConstandException("Profile.Name");
            if (!IsValidProfileVersion(profileMetaData.GetValue<string>("Profile.Version")))
                throw new ProfileConstandException("Profile.Version");
        }

        /// <summary>
        /// Override hook that hands both inputs to the Dixon4 view model, so the measurement uses
        /// the mask defined above.
        /// </summary>
        protected override AbsoluteShaftVibrationMeasurementViewModel CreateMeasurement(SensorInputViewModel input1, SensorInputViewModel input2)
        {
            return new Dixon4AbsoluteShaftVibrationMeasurementViewModel(input1, input2);
        }
    }

    /// <summary>
    /// Exported under both factory contracts, so MEF consumers of either type discover the same
    /// factory.
    /// </summary>
    [Export(typeof(AbstractConfigProfileFactory))]
    [Export(typeof(AbstractCombinedConfigProfileFactory))]
    public class Dixon4AbsoluteShaftVibrationProfileFactory : AbstractCombinedConfigProfileFactory
    {
        /// <summary>
        /// Returns a fixed 7, the same value the cylinder pressure factory returns.
        /// </summary>
        public override uint ProfileVersionPriority
        {
            get { return 7; }
        }

        [ImportingConstructor]
        public Dixon4AbsoluteShaftVibrationProfileFactory(IEventAggregator eventAggregator)
      : base("GalriLio", "lblAbsoluteShaftVibration")
        {
            // The subscription delivers later culture changes on the UI thread. The direct call
            // that follows fills SupportedEvaluations once, so it holds text before any change
            // event arrives.
            eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);
            SetSupportedEvaluations();
        }

        void OnCurrentCultureChanged(string culture)
        {
            SetSupportedEvaluations();
        }

        /// <summary>
        /// Retrieve an instance of a specific profile from a given configuration.
        /// </summary>
        /// <param name="config">Device configuration</param>
        /// <returns>Configuration profile instance.</returns>
        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            // Returns null instead of throwing when the config is not an AbstractWendyConfig, has
            // no metadata block, lacks either path, or names another profile or version. PathExist
            // is tested before GetValue, so missing entries are never read.
            Dixon4AbsoluteShaftVibrationProfile profile = null;
            AbstractWendyConfig wc = config as AbstractWendyConfig;
            if (wc != null)
            {
                BasisInfo profileMetaData = wc.ConfigContainer.GetBlock<BasisInfo>(BlockAddress.COMPONENT_METADATA, 1);

                if (profileMetaData != null &&
                  profileMetaData.PathExist("Profile.Name") && profileMetaData.PathExist("Profile.Version"))
                {
                    var version = profileMetaData.GetValue<string>("Profile.Version");
                    if (profileMetaData.GetValue<string>("Profile.Name") == Dixon4AbsoluteShaftVibrationProfile.PROFILE_NAME
                        && Dixon4AbsoluteShaftVibrationProfile.IsValidProfileVersion(version))
                    {
                        // A match yields a fresh profile that then loads its state from the whole
                        // config through ReadFromContainer.
                        profile = new Dixon4AbsoluteShaftVibrationProfile();
                        profile.ReadFromContainer(wc);
                    }
                }
            }
            
            return profile;
        }

        private void SetSupportedEvaluations()
        {
            // Looks up three labels in the GalriLio resource dictionary obtained through the
            // service locator. A value that isn't a string becomes null through as, and
            // concatenation then adds only its separator.
            ResourceDictionary resources = ServiceLocator.Current.GetInstance<Ii18nManager>().GetResourceDictionary("GalriLio");

            var supportedSettings = new List<string>();
            supportedSettings.Add(resources["lblDisplacement0P"] as string);
            supportedSettings.Add(resources["lblDisplacementPP"] as string);
            supportedSettings.Add(resources["lblDisplacementRMS"] as string);

            // For labels A, B and C the loop yields "A, B, C, " and the Substring below turns it
            // into "A, B, C". The list always holds three entries, so the string is at least six
            // characters long and the trim can't fail.
            string str = "";
            foreach (var setting in supportedSettings)
            {
                str += setting + ", ";
            }

            // remove last ", "
            str = str.Substring(0, str.Length - 2);

            SupportedEvaluations = str;
        }

        public override bool SupportsDevice(IDevice device)
        {
            // Only the Dixon4 card types are accepted here, unlike the cylinder pressure
            // factory, which also accepts Dixon5.
            return new Dixon4MonitorCardDeviceType().DeviceTypeEqual(device?.DeviceType)
           || new Dixon4MonitorCardHW8DeviceType().DeviceTypeEqual(device?.DeviceType);
        }

        /// <summary>
        /// Creates a new profile config.
        /// </summary>
        /// <returns>The new profile config.</returns>
        public override AbstractConfigProfile CreateNew()
        {
            // Creates a blank profile without reading any container, unlike CreateFromConfig.
            return new Dixon4AbsoluteShaftVibrationProfile();
        }

    }
    #pragma warning restore 1591
}
