/*
 * Publishes, through MEF exports under both factory base types, the factory for
 * MonitorSpeedProfileRedundant, with the same priority 4 as the non-redundant speed factory. It
 * builds blank redundant profiles, or ones read from device configurations that name the redundant
 * profile. It keeps the localized SupportedEvaluations text, built from the speed and acceleration
 * labels, current across culture changes.
 */
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using DixonBaseInterface;
using Prism.Events;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using DixonProfileModule.SwFunctions;
using PrismEventAgg = Prism.Events;
using CommonUIInterface.I18n;

namespace DixonProfileModule.ProfileDixon.Speed
{
    [Export(typeof(AbstractCombinedConfigProfileFactory))]
    [Export(typeof(AbstractConfigProfileFactory))]
    public class MonitorSpeedProfileRedundantFactory : AbstractCombinedConfigProfileFactory
    {
        #region Properties

        public override uint ProfileVersionPriority => 4;

        #endregion

        #region Private
        private Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
        #endregion

        #region Constructors

        [ImportingConstructor]
        public MonitorSpeedProfileRedundantFactory(IEventAggregator eventAggregator) : base("DixonProfileModule", "lblSpeedProfileRedundant")
        {
            // Culture changes are handled on the UI thread, where the evaluations text is rebuilt.
            // The constructor builds it once so it is set before any change.
            eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, PrismEventAgg.ThreadOption.UIThread);
            SetSupportedEvaluations();
        }

        #endregion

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

        public override string ProfileName4Remoting => "Speed Profile (redundant)";

        #endregion

        #region Abstract profile factory interface

        /// <summary>
        /// Yields null unless the configuration is an AbstractWendyConfig whose BasisInfo block
        /// (10, 1) holds both paths, the exact name DixonMonitorSpeedProfileRedundant and version
        /// 0.0 or 0.1. Because the name must match exactly, a DixonMonitorSpeedProfile
        /// configuration is never taken here.
        /// </summary>
        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            MonitorSpeedProfileRedundant newPro = null;
            var config1 = config as WendyBaseInterface.Config.AbstractWendyConfig;
            if (config1 != null)
            {
                var profileBlock = config1.ConfigContainer.GetBlock<DravaRia.AtgCommunication.BasisInfo>(10, 1);
                if (profileBlock != null 
                && profileBlock.PathExist("Profile.Name")
                && profileBlock.PathExist("Profile.Version")
                && (profileBlock.GetValue<string>("Profile.Name") == MonitorSpeedProfileRedundant.PROFILE_NAME_REDUNDANT)
                && MonitorSpeedProfileRedundant.IsValidProfileVersionStatic(profileBlock.GetValue<string>("Profile.Version")))
                {
                    newPro = new MonitorSpeedProfileRedundant();
                    // The profile is constructed before reading, so its constructor's input and
                    // bypass setup is in place when the configuration is loaded.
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
                // The trailing ", " is removed after the loop: labels A and B give "A, B, " and
                // then "A, B".
                evaluationsString += name + ", ";
            }
            evaluationsString = evaluationsString.Substring(0, evaluationsString.Length - 2);
            base.SupportedEvaluations = evaluationsString;
        }

        public override bool SupportsDevice(IDevice device)
        {
            var type = new DixonMonitorCardDeviceType();
            // Only the device type is compared; a null device passes null to DeviceTypeEqual.
            return type.DeviceTypeEqual(device?.DeviceType);
        }

        public override AbstractConfigProfile CreateNew()
        {
            return new MonitorSpeedProfileRedundant();
        }

        #endregion
    }
}
