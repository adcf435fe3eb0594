/*
 * Defines the Zalmevan2 absolute shaft vibration profile and the MEF-exported factory that builds
 * it from a device config. CreateFromConfig reads block (10, 1) of a Wendy config's container.
 * Only when that block's name equals PROFILE_NAME and its version is 0.0 or 0.1 does it construct
 * a profile and call ReadFromContainer; otherwise it returns null. The profile's
 * ReadMetaDataFromContainer override checks the same block again and throws
 * ProfileConstandException on a mismatch. The factory also builds its localized
 * SupportedEvaluations text once at construction and again on each culture-change event.
 */
using DravaRia.AtgCommunication;
using BsonParser;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.AbsoluteShaftVibration;
using CommonUIInterface.I18n;
using log4net;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Reflection;
using System.Windows.Documents;
using WendyBaseInterface.Config;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule.Interfaces;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using System.Windows;
using CommonDeviceInterfaces;
using ZalmevanBaseInterface;

namespace CommonProfileModule.ProfileZalmevan2.AbsoluteShaftVibration
{
    /// <summary>
    /// Profile for absolute shaft vibration on Zalmevan2 devices. It accepts stored profiles with
    /// version 0.0 or 0.1 and always reports itself as 0.1.
    /// </summary>
    public class Zalmevan2AbsoluteShaftVibrationProfile : AbstractAbsoluteShaftVibrationProfile
    {
        public const string PROFILE_NAME = "Zalmevan2AbsoluteShaftVibration";
        /// <summary>
        /// Still accepted when reading, but ProfileVersion always returns PROFILE_VERSION_0_1, so a
        /// profile read from a 0.0 container reports 0.1.
        /// </summary>
        public const string PROFILE_VERSION = "0.0";
	    public const string PROFILE_VERSION_0_1 = "0.1";

		public override string ProfileName
        {
            get
            {
                return PROFILE_NAME;
            }
        }

        public override string ProfileVersion
        {
            get
            {
                return PROFILE_VERSION_0_1;
            }
        }

        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		public Zalmevan2AbsoluteShaftVibrationProfile() : base() { }

		private const string PROFILE_NAME_KEY = "Profile.Name";

        protected override void ReadMetaDataFromContainer(AtgContainer configContainer)
        {
            // This is the same block, with the same indices, that the factory checks before it
            // creates the profile.
            BasisInfo metaDataBlock = configContainer.GetBlock<BasisInfo>(10, 1);

            var name = metaDataBlock.GetValue<string>(PROFILE_NAME_KEY);
            // ProfileName returns PROFILE_NAME, so a container written for any other profile is
            // rejected here.
            if (name != ProfileName)
            {
                throw new ProfileConstandException(PROFILE_NAME_KEY);
            }

            var version = metaDataBlock.GetValue<string>("Profile.Version");

	        // Versions 0.0 and 0.1 are exchangeable.
			if (version != PROFILE_VERSION && version != PROFILE_VERSION_0_1)
            {
                throw new ProfileConstandException("Profile.Version");
            }
        }

        /// <summary>
        /// Passes every argument through unchanged, so the base profile gets the Zalmevan2-specific
        /// output view model in place of its default one.
        /// </summary>
        protected override DigitalOutputViewModel CreateMeasurementDigitalOutput(int ChannelNo, IChannelOk measurement, AbstractDigitalInViewModel _feederDI = null, params IMeasurement[] availableFeeder)
        {
	        return new Zalmevan2DigitalOutputViewModel(ChannelNo, measurement, _feederDI, availableFeeder);
        }

        protected override void InitDigitalInViewModel()
        {
            // Combined channel with both channels enabled and the operation mode shown. Profile is
            // set so the view model can reach back to this profile.
            DigitalInPins = new Zalmevan2DigitalInViewModel(isCombinedChannel: true, channel1Disabled: false, channel2Disabled: false, showOperationMode: true)
            {
                Profile = this
            };
        }
	}

	[Export(typeof(AbstractConfigProfileFactory))]
    [Export(typeof(AbstractCombinedConfigProfileFactory))]
    public class Zalmevan2AbsoluteShaftVibrationProfileFactory : AbstractCombinedConfigProfileFactory
    {
        public override uint ProfileVersionPriority { get { return 3; } }

        [ImportingConstructorAttribute]
        public Zalmevan2AbsoluteShaftVibrationProfileFactory(IEventAggregator eventAggregator)
            : base("CommonProfileModule", "lblAbsoluteShaftVibration")
        {
            // ThreadOption.UIThread makes the handler, and so the resource lookups in
            // SetSupportedEvaluations, run on the UI thread.
            eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);

	        // Fills SupportedEvaluations at once, so the text exists before any culture change
	        // happens.
	        SetSupportedEvaluations();
		}

		private void OnCurrentCultureChanged(string culture)
        {
            SetSupportedEvaluations();
        }

        public override string ProfileName4Remoting => "Absolute Shaft Vibration";

        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            Zalmevan2AbsoluteShaftVibrationProfile profile = null;

            // Configs that are not AbstractWendyConfig skip all checks and fall through to return
            // null.
            if (config is AbstractWendyConfig wendyConfig)
            {
                var metaDataBlock = wendyConfig.ConfigContainer.GetBlock<BasisInfo>(10, 1);

                // The && chain short-circuits, so the name is only read after both paths are known
                // to exist.
                if (metaDataBlock != null
                    && metaDataBlock.PathExist("Profile.Name")
                    && metaDataBlock.PathExist("Profile.Version")
                    && metaDataBlock.GetValue<string>("Profile.Name") == Zalmevan2AbsoluteShaftVibrationProfile.PROFILE_NAME)
                {
                    // Accepts the same two versions as ReadMetaDataFromContainer, so a config that
                    // passes here also passes that check.
                    if (metaDataBlock.GetValue<string>("Profile.Version") == Zalmevan2AbsoluteShaftVibrationProfile.PROFILE_VERSION 
						|| metaDataBlock.GetValue<string>("Profile.Version") == Zalmevan2AbsoluteShaftVibrationProfile.PROFILE_VERSION_0_1)
						{
                        profile = new Zalmevan2AbsoluteShaftVibrationProfile();
                        profile.ReadFromContainer(wendyConfig);
                    }
                }
            }

            // A null result tells the caller that this factory does not handle the config.
            return profile;
        }

	    public void SetSupportedEvaluations()
	    {
		    var i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

		    var tempRessourceDictionary = i18nManager.GetResourceDictionary("CommonProfileModule");

			List<string> tempEvaluations = new List<string>();
			// The list holds exactly one entry, the localized lblDisplacement0P label.
			tempEvaluations.Add(i18nManager.GetResourceDictionary("CommonProfileModule")["lblDisplacement0P"] as string);

			string temp = "";
			foreach (string item in tempEvaluations)
			{
				temp += item + ", ";
			}

			// Removes the trailing ", ". For example, the single item "X" becomes "X, " in the
			// loop and then "X" here.
			temp = temp.Substring(0, temp.Length - 2);

			SupportedEvaluations = temp;
		}

        public override bool SupportsDevice(IDevice device)
        {
            // A device of either Zalmevan2 monitor type is accepted. A null device passes a null
            // type to both comparisons.
            return new Zalmevan2MonitorDeviceType().DeviceTypeEqual(device?.DeviceType) ||
                   new Zalmevan2HW8MonitorDeviceType().DeviceTypeEqual(device?.DeviceType);
        }

        /// <summary>
        /// Returns a profile with its constructor defaults. No container is read.
        /// </summary>
        public override AbstractConfigProfile CreateNew()
        {
            return new Zalmevan2AbsoluteShaftVibrationProfile();
        }
    }
}
