/*
 * A MEF-exported factory that recognises an absolute shaft vibration profile in a stored device
 * configuration and builds it, or creates an empty one. CreateFromConfig accepts only a Wendy
 * config whose basis info block has both a profile name and a version path, whose name equals
 * "DixonAbsoluteShaftVibration", and whose version passes the profile's own check; in every other
 * case it returns null. SupportedEvaluations is filled in the constructor and filled again on each
 * culture change, so the text follows the active language. SupportsDevice accepts two monitor card
 * device types.
 */
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using DixonBaseInterface;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Prism.Events;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using CommonServiceLocator;
using System;
using WendyProfileModule;
using PelraVia.GeneratedCode;
using DravaRia.AtgCommunication;
using System.Linq.Expressions;

namespace DixonProfileModule.ProfileDixon.AbsoluteShaftVibration
{
    [Export(typeof(AbstractConfigProfileFactory))]
    [Export(typeof(AbstractCombinedConfigProfileFactory))]
    public class AbsoluteShaftVibrationProfileFactory : AbstractCombinedConfigProfileFactory
    {
        public override uint ProfileVersionPriority => 4;

        [ImportingConstructor]
        public AbsoluteShaftVibrationProfileFactory(IEventAggregator eventAggregator)
            : base("DixonProfileModule", "lblAbsoluteShaftVibration")
        {
            // The handler runs on the UI thread, so SupportedEvaluations is rebuilt there with the
            // newly selected culture's resource strings.
            eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged,
                Prism.Events.ThreadOption.UIThread);

            SetSupportedEvaluations();
        }

        private void OnCurrentCultureChanged(string culture)
        {
            SetSupportedEvaluations();
        }

        /// <summary>
        /// Gets the type by which this profile will be identified by remoting
        /// </summary>
        public override string ProfileName4Remoting => "Absolute Shaft Vibration";

        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {

            // A config of any other type, a missing block, or a missing name or version path all
            // fall through to the null return.
            if (config is WendyBaseInterface.Config.AbstractWendyConfig wendyDeviceConfig)
            {
                var basisInfoBlock = wendyDeviceConfig.ConfigContainer.GetBlock<BasisInfo>(
                    (byte)10, (byte)1);
                if (basisInfoBlock != null &&
                    basisInfoBlock.PathExist("Profile.Name") &&
                    basisInfoBlock.PathExist("Profile.Version"))
                {
                    string ProfileVersion = basisInfoBlock.GetValue<string>("Profile.Version");
                    // The name must match exactly, case included, and the version must also be
                    // accepted before any profile is built.
                    if (basisInfoBlock.GetValue<string>("Profile.Name") == "DixonAbsoluteShaftVibration" &&
                        AbsoluteShaftVibrationProfile.IsValidProfileVersion(ProfileVersion)
                        )
                    {
                        AbsoluteShaftVibrationProfile profile = new AbsoluteShaftVibrationProfile();
                        // The new profile reads the whole Wendy config, not only the basis info
                        // block that was used for the check.
                        profile.ReadFromContainer(wendyDeviceConfig);
                        return profile;
                    }
                }
            }
            return null;

        }
        public void SetSupportedEvaluations()
        {
            Ii18nManager resourceService = ServiceLocator.Current.GetInstance<Ii18nManager>();
            resourceService.GetResourceDictionary("DixonProfileModule");
            IList<string> supportedEvaluations = new List<string>();
            // The list holds one label, so Join yields that label alone; with more entries it
            // would give "A, B". If the entry is not a string, "as" yields null, and Join turns
            // that into an empty string.
            supportedEvaluations.Add(resourceService.GetResourceDictionary("DixonProfileModule")["lblDisplacement0P"] as string);
            var supportedEvaluationsString = string.Join(", ", supportedEvaluations);
            SupportedEvaluations = supportedEvaluationsString;
        }

        public override bool SupportsDevice(IDevice device)
        {
            // For a null device, a null device type is passed to both comparisons.
            return (new DixonMonitorCardDeviceType()).DeviceTypeEqual(device?.DeviceType) || (new DixonMonitorCardHW8DeviceType()).DeviceTypeEqual(device?.DeviceType);
        }

        public override AbstractConfigProfile CreateNew()
        {
            // Unlike CreateFromConfig, this returns a profile that has not read any config.
            return new AbsoluteShaftVibrationProfile();
        }
    }
}
