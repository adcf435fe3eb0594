/*
 * Publishes, through MEF exports under both factory base types, the factory for
 * MonitorSpeedProfile. It creates a blank profile, or one read from a device configuration that
 * names this profile, and reports which device type it supports. The SupportedEvaluations text is
 * built from localized labels at construction and rebuilt on each culture change.
 */
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using Prism.Events;
using DixonBaseInterface;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using CommonUIInterface.I18n;

namespace DixonProfileModule.ProfileDixon.Speed {
    [Export(typeof(AbstractCombinedConfigProfileFactory))]
    [Export(typeof(AbstractConfigProfileFactory))]
    public class MonitorSpeedProfileFactory : AbstractCombinedConfigProfileFactory
    {
        public override uint ProfileVersionPriority => 4;

        private Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

        [ImportingConstructor]
        public MonitorSpeedProfileFactory(IEventAggregator eventAggregator) : base("DixonProfileModule", "lblSpeedProfile")
        {
            // Culture changes are handled on the UI thread, where the evaluations text is rebuilt.
            eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);
            SetSupportedEvaluations();
        }

        # region I18n

        /// <summary>
        /// Called on changes of current culture to allow language dependent string updates.
        /// </summary>
        private void OnCurrentCultureChanged(string culture)
        {
            SetSupportedEvaluations();
        }

        #endregion

        #region Commonprofile interface

        public override string ProfileName4Remoting => "Speed Profile";

        #endregion

        #region Abstract profile factory interface

        /// <summary>
        /// Returns null unless the configuration is an AbstractWendyConfig whose BasisInfo block
        /// (10, 1) has both paths, the exact name DixonMonitorSpeedProfile and a version this
        /// profile accepts. A configuration named DixonMonitorSpeedProfileRedundant therefore
        /// yields null here.
        /// </summary>
        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            MonitorSpeedProfile newPro = null;
            var config1 = config as WendyBaseInterface.Config.AbstractWendyConfig;
            if (config1 != null)
            {
                var profileBlock = config1.ConfigContainer.GetBlock<DravaRia.AtgCommunication.BasisInfo>(10, 1);
                // The PathExist checks run before GetValue, so a block missing either key stops
                // the test early.
                if (profileBlock != null
                && profileBlock.PathExist("Profile.Name")
                && profileBlock.PathExist("Profile.Version")
                &&(profileBlock.GetValue<string>("Profile.Name") == MonitorSpeedProfile.PROFILE_NAME)
                && MonitorSpeedProfile.IsValidProfileVersionStatic(profileBlock.GetValue<string>("Profile.Version")))
                {
                    newPro = new MonitorSpeedProfile();
                    // The profile is constructed first and then filled from the whole
                    // configuration, not only from the profile block.
                    newPro.ReadFromContainer(config1);
                }
            }
            return newPro;
        }

        public void SetSupportedEvaluations()
        {
            var resource = ServiceLocator.Current.GetInstance<Ii18nManager>().GetResourceDictionary("DixonProfileModule");
            List<string> evaluations = new List<string>();
            evaluations.Add(resource["lblSpeed"] as string);
            evaluations.Add(resource["lblAcceleration"] as string);

            var evaluationsString = "";
            foreach (var name in evaluations)
            {
                // Each label is followed by ", " and the last two characters are cut, so labels A
                // and B give "A, B, " and then "A, B".
                evaluationsString += name + ", ";
            }
            evaluationsString = evaluationsString.Substring(0, evaluationsString.Length - 2);
            base.SupportedEvaluations = evaluationsString;
        }

        public override bool SupportsDevice(IDevice device)
        {
            var type = new DixonMonitorCardDeviceType();
            // A null device passes a null DeviceType to the comparison.
            return type.DeviceTypeEqual(device?.DeviceType);
        }
        public override AbstractConfigProfile CreateNew()
        {
            return new MonitorSpeedProfile();
        }

        #endregion
    }
}
