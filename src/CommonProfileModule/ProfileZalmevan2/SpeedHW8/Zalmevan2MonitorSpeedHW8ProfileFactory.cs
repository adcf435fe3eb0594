/*
 * Discovered through MEF under two factory base types, this factory recognizes saved
 * configurations of Zalmevan2MonitorSpeedHW8Profile and also creates new instances of it.
 * CreateFromConfig reads the name and version from a BasisInfo block and builds and loads a
 * profile only when both match; in every other case it returns null. SupportedEvaluations holds
 * localized labels and is rebuilt whenever the culture changes.
 */
using CommonDeviceInterface.Device;
using CommonDeviceInterface.Profile;
using CommonProfileModule.Profile;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using CommonDeviceInterfaces.Device;
using ZalmevanBaseInterface;
using DravaRia.AtgCommunication;
using WendyBaseInterface.Config;

namespace CommonProfileModule.ProfileZalmevan2.SpeedHW8
{
    [Export(typeof(AbstractCombinedConfigProfileFactory))]
    [Export(typeof(AbstractConfigProfileFactory))]
    public class Zalmevan2MonitorSpeedHW8ProfileFactory : AbstractCombinedConfigProfileFactory
    {
        /// <summary>
        /// The redundant factory uses the same priority; the two are distinguished by the profile
        /// name in CreateFromConfig.
        /// </summary>
        public override uint ProfileVersionPriority
        {
            get
            {
                return 3;
            }
        }
        CommonUIInterfaces.I18n.Ii18nManager i18nManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommonUIInterfaces.I18n.Ii18nManager>();

        [ImportingConstructor]
        public Zalmevan2MonitorSpeedHW8ProfileFactory(
            IEventAggregator eventAggregator)
            : base("CommonProfileModule", "lblSpeedProfile")
        {
            // The subscription runs on the UI thread. The first list is built right away, so
            // SupportedEvaluations is set before any culture change.
            eventAggregator.GetEvent<CommonUIInterface.I18n.CurrentCultureChangedEvent>().Subscribe(
                OnCurrentCultureChanged,
                ThreadOption.UIThread);
            SetSupportedEvaluations();
        }

        /// <summary>
        /// uses OnCurrentCultureChanged because method in abstract class is not virtual
        /// </summary>
        private void OnCurrentCultureChanged(string culture)
        {
            SetSupportedEvaluations();
        }
        public override string ProfileName4Remoting
        {
            // Fixed English text that does not change with the culture.
            get { return "Speed Profile"; }
        }
        /// <summary>
        /// Returns null when config is not an AbstractWendyConfig, when the block or either path is
        /// missing, or when the name or version does not match.
        /// </summary>
        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            Zalmevan2MonitorSpeedHW8Profile ci = null;
            if (config is AbstractWendyConfig wendyConfig)
            {
                // Name and version are taken from the BasisInfo block at (10, 1).
                BasisInfo bi = wendyConfig.ConfigContainer.GetBlock<BasisInfo>(
                    10,
                    1);
                if (bi != null && bi.PathExist("Profile.Name") && bi.PathExist("Profile.Version"))
                {
                    var profileName = bi.GetValue<string>("Profile.Name");
                    var profileVersion = bi.GetValue<string>("Profile.Version");
                    // The comparison uses the class name, not PROFILE_NAME_ZALMEVAN. Renaming the
                    // class would stop saved configurations from loading.
                    if (profileName == (nameof(Zalmevan2MonitorSpeedHW8Profile)))
                    {
                        // Both "0.0" and "0.1" load; the profile's own ReadMetaDataFromContainer
                        // repeats this version check.
                        if (profileVersion == Zalmevan2MonitorSpeedHW8Profile.PROFILE_VERSION_ZALMEVAN
                            || profileVersion == Zalmevan2MonitorSpeedHW8Profile.PROFILE_VERSION_ZALMEVAN_0_1)
                        {
                            ci = new Zalmevan2MonitorSpeedHW8Profile();
                            ci.ReadFromContainer(wendyConfig);
                        }
                    }
                }
            }
            return ci;
        }

        /// <summary>
        /// Joins the localized labels with ", " and removes the two trailing characters. For
        /// example, "Speed" and "Acceleration" become "Speed, Acceleration". The list always has
        /// two entries, so the Substring length is never negative; a missing label is joined as an
        /// empty piece.
        /// </summary>
        public void SetSupportedEvaluations()
        {
            ResourceDictionary dictWendy = CommonServiceLocator.ServiceLocator.Current.GetInstance<CommonUIInterfaces.I18n.Ii18nManager>().GetResourceDictionary("CommonProfileModule");
            List<string> speedProfileValues = new List<string>();
            speedProfileValues.Add(dictWendy["lblSpeed"]       as string);
            speedProfileValues.Add(dictWendy["lblAcceleration"]       as string);

            string supportedEvaluations = "";
            foreach(string text in speedProfileValues)
            {
                supportedEvaluations += text + ", ";
            }
            supportedEvaluations = supportedEvaluations.Substring(0, supportedEvaluations.Length - 2);
            SupportedEvaluations = supportedEvaluations;
        }

        public override bool SupportsDevice(IDevice device)
        {
            // A null device passes a null device type through the null-conditional operator, and
            // the result is left to DeviceTypeEqual.
            return new Zalmevan2HW8MonitorDeviceType().DeviceTypeEqual(device?.DeviceType);
        }
        public override AbstractConfigProfile CreateNew()
        {
            return new Zalmevan2MonitorSpeedHW8Profile();
        }
    }
}
