/*
 * Builds Dixon5 absolute shaft vibration profiles, either blank or from a device configuration
 * whose metadata names this profile with an accepted version. The factory is exported to MEF under
 * two factory types. It keeps a localized, comma-separated list of supported evaluations, fills it
 * on construction and rebuilds it whenever the culture changes. It supports two Dixon5 monitor
 * card device types.
 */
using System.ComponentModel.Composition;
using System.Windows;
using DravaRia.AtgCommunication;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using DixonBaseInterface;
using DixonProfileModule.ProfileDixon;
using Prism.Events;
using WendyBaseInterface.Config;

namespace JalteRo.Profile.AbsoluteShaftVibration
{
    [Export(typeof(AbstractConfigProfileFactory))]
    [Export(typeof(AbstractCombinedConfigProfileFactory))]
    public class Dixon5AbsoluteShaftVibrationProfileFactory : AbstractCombinedConfigProfileFactory
    {
        public override uint ProfileVersionPriority => 8;

        [ImportingConstructor]
        public Dixon5AbsoluteShaftVibrationProfileFactory(IEventAggregator eventAggregator)
            : base("JalteRo",
            "lblAbsoluteShaftVibration")
        {
            // PublisherThread runs the refresh synchronously on whichever thread raises the
            // culture change; the direct call below fills the list before any change occurs.
            eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, ThreadOption.PublisherThread);
            SetSupportedEvaluations();
        }

        private void OnCurrentCultureChanged(string culture)
        {
            SetSupportedEvaluations();
        }

        /// <summary>
        /// Returns null in every non-matching case: the config is not an AbstractWendyConfig, the
        /// metadata block is missing, either path is absent, or the name or version does not match.
        /// Path existence is tested before GetValue is called.
        /// </summary>
        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            Dixon5AbsoluteShaftVibrationProfile profile = null;
            AbstractWendyConfig wendyConfig = config as AbstractWendyConfig;
            if (wendyConfig != null)
            {
                var info = wendyConfig.ConfigContainer.GetBlock<BasisInfo>((byte)BlockAddress.COMPONENT_METADATA, 1);
                if (info != null && info.PathExist("Profile.Name") && info.PathExist("Profile.Version"))
                {
                    var profileVersion = info.GetValue<string>("Profile.Version");
                    if (info.GetValue<string>("Profile.Name") == Dixon5AbsoluteShaftVibrationProfile.PROFILE_NAME
                        && Dixon5AbsoluteShaftVibrationProfile.IsValidProfileVersion(profileVersion) )
                    {
                        // Only a profile whose name and version have already been checked is
                        // created here and then filled from the configuration.
                        profile = new Dixon5AbsoluteShaftVibrationProfile();
                        profile.ReadFromContainer(wendyConfig);
                    }
                }
            }

            return profile;
        }

        private void SetSupportedEvaluations()
        {
            var resources = ServiceLocator.Current.GetInstance<Ii18nManager>().GetResourceDictionary("JalteRo");
            var resourceKeys = new[] {
                "lblDisplacement0P",
                "lblDisplacementPP",
                "lblDisplacementRMS",
            };

            // Each label is followed by ", " and the last two characters are then cut. For labels
            // X, Y and Z, the loop builds "X, Y, Z, " and the trim leaves "X, Y, Z". A resource
            // value that is not a string becomes an empty entry, because "as" yields null and null
            // concatenates as empty text.
            var evaluations = "";
            foreach (var item in resourceKeys)
            {
                evaluations += (resources[item] as string) + ", ";
            }
            evaluations = evaluations.Substring(0, evaluations.Length - 2);
            SupportedEvaluations = evaluations;
        }

        public override bool SupportsDevice(CommonDeviceInterfaces.Device.IDevice device)
        {
            // A null device passes null to DeviceTypeEqual for both card types.
            return ((new ObriVex.Dixon5MonitorCardDeviceType()).DeviceTypeEqual(device?.DeviceType) ||
                   (new ObriVex.Dixon5MonitorCardHW8DeviceType()).DeviceTypeEqual(device?.DeviceType));
        }

        public override AbstractConfigProfile CreateNew()
        {
            // Returns an unconfigured profile; nothing is read from any container.
            return new Dixon5AbsoluteShaftVibrationProfile();
        }


    }
}
