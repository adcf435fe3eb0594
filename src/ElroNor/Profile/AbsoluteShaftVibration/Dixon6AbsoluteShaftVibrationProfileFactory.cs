/*
 * Creates and recognises Dixon6 absolute shaft vibration profiles and is exported through MEF
 * under both factory base types. It rebuilds its SupportedEvaluations text from localized labels
 * at construction and again on each culture change. CreateFromConfig returns a profile read from
 * the configuration only when the container's basis info names this profile with a valid version,
 * and null otherwise.
 */
using CommonUIInterface.I18n;
using Prism.Events;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using WendyProfileModule.Common;
using Dixon6BaseInterface;
using System.Windows;
using CommonServiceLocator;
using DravaRia.AtgCommunication;
using WendyBaseInterface.Config;
using System.Collections.Generic;
using CommonUIInterfaces.I18n;
using DixonProfileModule.ProfileDixon;

namespace ElroNor.Profile.AbsoluteShaftVibration
{
    [System.ComponentModel.Composition.Export(typeof(AbstractConfigProfileFactory))]
    [System.ComponentModel.Composition.Export(typeof(AbstractCombinedConfigProfileFactory))]
    public class Dixon6AbsoluteShaftVibrationProfileFactory : AbstractCombinedConfigProfileFactory
    {
        public override uint ProfileVersionPriority
        {
            get
            {
                return 9;
            }
        }


        [System.ComponentModel.Composition.ImportingConstructor]
        public Dixon6AbsoluteShaftVibrationProfileFactory(IEventAggregator eventAggregator) : base("ElroNor", "lblAbsoluteShaftVibration")
        {
            // The handler runs on the UI thread, so the resource lookups in
            // SetSupportedEvaluations happen there as well.
            eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);
            SetSupportedEvaluations();
        }

        private void OnCurrentCultureChanged(string culture)
        {
            SetSupportedEvaluations();
        }

        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            Dixon6AbsoluteShaftVibrationProfile profile = null;

            AbstractWendyConfig wendyConfig = config as AbstractWendyConfig;
            if (wendyConfig != null)
            {
                // A non-Wendy configuration, a missing basis-info block, a missing name or version
                // path, a different name or an invalid version each leave profile null.
                BasisInfo basisInfo = wendyConfig.ConfigContainer.GetBlock<BasisInfo>(10, 1);

                if (basisInfo != null && basisInfo.PathExist("Profile.Name") && basisInfo.PathExist("Profile.Version"))
                {
                    string version = basisInfo.GetValue<string>("Profile.Version");

                    if (basisInfo.GetValue<string>("Profile.Name") == Dixon6AbsoluteShaftVibrationProfile.PROFILE_NAME && Dixon6AbsoluteShaftVibrationProfile.IsValidProfileVersion(version))
                    {
                        profile = new Dixon6AbsoluteShaftVibrationProfile();
                        profile.ReadFromContainer(wendyConfig);
                    }
                }
            }

            return profile;
        }

        private void SetSupportedEvaluations()
        {
            ResourceDictionary resources = CommonServiceLocator.ServiceLocator.Current.GetInstance<Ii18nManager>().GetResourceDictionary("ElroNor");

            List<string> list = new List<string>();
            list.Add(resources["lblDisplacement0P"] as string);
            list.Add(resources["lblDisplacementPP"] as string);
            list.Add(resources["lblDisplacementRMS"] as string);

            string res = "";
            foreach (string entry in list)
            {
                res += entry + ", ";
            }
            // The labels are joined with ", " and the trailing two characters are removed, so "A,
            // B, C, " becomes "A, B, C"; with three entries the string is always long enough.
            res = res.Substring(0, res.Length - 2);

            SupportedEvaluations = res;
        }

        public override bool SupportsDevice(IDevice device)
        {
            // Both the Dixon6 monitor card type and its HW8 variant are accepted.
            return new Dixon6MonitorCardDeviceType().DeviceTypeEqual(device?.DeviceType) || new Dixon6MonitorCardHW8DeviceType().DeviceTypeEqual(device?.DeviceType);
        }

        public override AbstractConfigProfile CreateNew()
        {
            return new Dixon6AbsoluteShaftVibrationProfile();
        }
    }
}
