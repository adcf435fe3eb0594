/*
 * Recognizes, creates and describes the absolute shaft vibration profile. The profile class only
 * supplies the fixed name and version that identify it. The factory matches a Wendy config by
 * comparing those two values with the metadata in block (10, 1). On a match it builds the profile
 * and fills it through ReadFromContainer. The factory also reports the supported monitor device
 * types and keeps a localized evaluation label that it rebuilds at construction and on every
 * culture change.
 */
using DravaRia.AtgCommunication;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using log4net;
using Prism.Events;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Reflection;
using WendyBaseInterface;
using WendyBaseInterface.Config;
using ZalmevanBaseInterface;

namespace CommonProfileModule.Profile.AbsoluteShaftVibration
{
    /// <summary>
    /// Profile for absolute shaft vibration on Wendy and Zalmevan devices; both card types store
    /// it under the same name.
    /// </summary>
    public class AbsoluteShaftVibrationProfile : AbstractAbsoluteShaftVibrationProfile
    {
        /// <summary>
        /// CreateFromConfig compares this constant with the stored "Profile.Name", so changing it
        /// stops existing saved configs from being recognized.
        /// </summary>
        public const string PROFILE_NAME = "WendyAbsoluteShaftVibration";
        public const string PROFILE_VERSION = "0.0";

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
                return PROFILE_VERSION;
            }
        }

        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public AbsoluteShaftVibrationProfile() : base() { }
    }

    /// <summary>
    /// Exported through MEF under both factory base types so either kind of lookup can find it.
    /// </summary>
    [Export(typeof(AbstractConfigProfileFactory))]
    [Export(typeof(AbstractCombinedConfigProfileFactory))]
    public class AbsoluteShaftVibrationProfileFactory : AbstractCombinedConfigProfileFactory
    {
        public override uint ProfileVersionPriority { get { return 1; } }

        [ImportingConstructorAttribute]
        public AbsoluteShaftVibrationProfileFactory(IEventAggregator eventAggregator)
            : base("CommonProfileModule", "lblAbsoluteShaftVibration")
        {
            // The handler runs on the UI thread, so SupportedEvaluations is rebuilt there after
            // the culture changes.
            eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);

            SetSupportedEvaluations();
        }

        private void OnCurrentCultureChanged(string culture)
        {
            SetSupportedEvaluations();
        }

        public override string ProfileName4Remoting => "Absolute Shaft Vibration";

        /// <summary>
        /// Returns null when the config is not a Wendy config or block (10, 1) does not name this
        /// profile and version.
        /// </summary>
        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            AbsoluteShaftVibrationProfile profile = null;

            if (config is AbstractWendyConfig wendyConfig)
            {
                var metaDataBlock = wendyConfig.ConfigContainer.GetBlock<BasisInfo>(10, 1);

                // The PathExist checks come before the GetValue calls and short-circuit the
                // condition, so a missing path rejects the config before any value is read. The
                // version must equal "0.0" exactly, because the comparison is an ordinal string
                // match.
                if (metaDataBlock != null
                    && metaDataBlock.PathExist("Profile.Name")
                    && metaDataBlock.PathExist("Profile.Version")
                    && metaDataBlock.GetValue<string>("Profile.Name") == AbsoluteShaftVibrationProfile.PROFILE_NAME
                    && metaDataBlock.GetValue<string>("Profile.Version") == AbsoluteShaftVibrationProfile.PROFILE_VERSION)
                {
                    profile = new AbsoluteShaftVibrationProfile();
                    // A profile is filled from the container only after both the name and the
                    // version have matched; otherwise the method returns null.
                    profile.ReadFromContainer(wendyConfig);
                }
            }

            return profile;
        }

        public void SetSupportedEvaluations()
        {
            var i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

            List<string> tempEvaluations = new List<string>();
            // Only one evaluation is listed, taken from the CommonProfileModule resource
            // dictionary for the current culture.
            tempEvaluations.Add(i18nManager.GetResourceDictionary("CommonProfileModule")["lblDisplacement0P"] as string);

            string temp = "";
            foreach (string item in tempEvaluations)
            {
                temp += item + ", ";
            }
            // Removes the trailing separator. For example, "A" and "B" become "A, B, " in the loop
            // and then "A, B" here.
            temp = temp.Substring(0, temp.Length - 2);

            SupportedEvaluations = temp;
        }

        public override bool SupportsDevice(IDevice device)
        {
            // The device is accepted if either the Wendy or the Zalmevan monitor type matches its
            // device type.
            return new WendyMonitorDeviceType().DeviceTypeEqual(device?.DeviceType) ||
                   new ZalmevanMonitorDeviceType().DeviceTypeEqual(device?.DeviceType);
        }

        public override AbstractConfigProfile CreateNew()
        {
            // Unlike CreateFromConfig, this reads no container, so the profile keeps its base
            // defaults.
            return new AbsoluteShaftVibrationProfile();
        }
    }
}
