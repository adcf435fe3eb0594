/*
 * Creates Zalmevan2 speed monitor profiles and is exported to the composition container as both
 * factory base types. The constructor subscribes to culture changes so that SupportedEvaluations
 * is rebuilt on the UI thread, and it also builds the string once at construction.
 * CreateFromConfig creates a profile only from a Wendy configuration whose basis block has a
 * matching profile name and version, and returns null in every other case. SupportsDevice compares
 * the device type with the Zalmevan2 monitor type.
 */
using System;
using System.Collections.Generic;

using System.ComponentModel.Composition;
using System.Windows;
using DravaRia.AtgCommunication;
using ZalmevanBaseInterface;
using CommonDeviceInterface.Profile;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterfaces.Device;
using WendyBaseInterface.Config;
using CommonProfileModule.Profile;
using Prism.Events;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using CommonServiceLocator;

namespace CommonProfileModule.ProfileZalmevan2.Speed
{
    [Export(typeof(AbstractCombinedConfigProfileFactory))]
    [Export(typeof(AbstractConfigProfileFactory))]
    public class Zalmevan2MonitorSpeedProfileFactory : AbstractCombinedConfigProfileFactory
    {
        /// <summary>
        /// Hides the base constant with the same name. ProfileVersionPriority reports this value,
        /// 3.
        /// </summary>
        public new const uint PROFILE_VERSION_PRIORITY = 3;

        public override uint ProfileVersionPriority => PROFILE_VERSION_PRIORITY;


        private CommonUIInterfaces.I18n.Ii18nManager i18nManager =
        ServiceLocator.Current.GetInstance<CommonUIInterfaces.I18n.Ii18nManager>();

        [ImportingConstructor]
        public Zalmevan2MonitorSpeedProfileFactory(IEventAggregator eventAggregator)
            : base(@"CommonProfileModule", @"lblSpeedProfile")
        {
            // The handler runs on the UI thread, so SetSupportedEvaluations reads the resource
            // dictionary there each time the culture changes.
            eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);
            SetSupportedEvaluations();
        }

        private void OnCurrentCultureChanged(string culture)
        {
            SetSupportedEvaluations();
        }

        public override string ProfileName4Remoting => @"Speed Profile";


        /// <summary>
        /// Returns null when the config is not an AbstractWendyConfig, when block (10, 1) is
        /// absent, when either path is missing, when the name differs, or when the version is
        /// anything other than "0.0" or "0.1". For example, a matching name with version "0.2"
        /// gives null.
        /// </summary>
        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            if (config is AbstractWendyConfig wendyConfig)
            {
                var basisInfo = wendyConfig.ConfigContainer.GetBlock<BasisInfo>((byte)10, (byte)1);
                if (basisInfo != null && basisInfo.PathExist("Profile.Name") &&
                    basisInfo.PathExist("Profile.Version"))
                {
                    var prof_version = basisInfo.GetValue<string>("Profile.Version");
                    if (basisInfo.GetValue<string>("Profile.Name") == Zalmevan2MonitorSpeedProfile.PROFILE_NAME_ZALMEVAN)
                    {
                        if (prof_version == Zalmevan2MonitorSpeedProfile.PROFILE_VERSION_ZALMEVAN ||
                            prof_version == Zalmevan2MonitorSpeedProfile.PROFILE_VERSION_ZALMEVAN_0_1)
                        {
                            // A new profile is filled from the whole Wendy configuration, not only
                            // from the basis block.
                            var profile = new Zalmevan2MonitorSpeedProfile();
                            profile.ReadFromContainer(wendyConfig);
                            return profile;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Joins the localized lblSpeed and lblAcceleration texts. With entries "A" and "B", the
        /// loop builds "A, B, " and the Substring cuts the last two characters, giving "A, B".
        /// There are always two entries, so the length is never below 2.
        /// </summary>
        public void SetSupportedEvaluations()
        {
            ResourceDictionary speedDic = ServiceLocator.Current.GetInstance<Ii18nManager>().GetResourceDictionary("CommonProfileModule");
            List<string> evals = new List<string>();

            evals.Add(speedDic["lblSpeed"] as string);
            evals.Add(speedDic["lblAcceleration"] as string);

            var supp = "";
            foreach (var ev in evals)
            {
                supp += ev + ", "; ;
            }
            supp = supp.Substring(0, supp.Length - 2);
            SupportedEvaluations = supp;
        }

        public override bool SupportsDevice(IDevice device)
        {
            // The null-conditional operator passes null as the device type when device is null.
            return new Zalmevan2MonitorDeviceType().DeviceTypeEqual(device?.DeviceType);
        }

        public override AbstractConfigProfile CreateNew()
        {
            return new Zalmevan2MonitorSpeedProfile();
        }
    }
}
