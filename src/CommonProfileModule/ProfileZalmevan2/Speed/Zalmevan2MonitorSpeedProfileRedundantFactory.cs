/*
 * Builds the redundant speed profile, either blank or from a stored device configuration, and is
 * exported through MEF under both factory base types. The constructor subscribes to culture
 * changes so the comma-separated list of supported evaluations is rebuilt in the new language. A
 * configuration produces a profile only when its information block names this profile and version
 * exactly; otherwise CreateFromConfig returns null.
 */
using DravaRia;
using DravaRia.AtgCommunication;
using ZalmevanBaseInterface;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.Speed;
using CommonServiceLocator;
using CommonUIInterface;
using CommonUIInterfaces;
using CommonUIInterfaces.I18n;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using WendyBaseInterface.Config;

namespace CommonProfileModule.ProfileZalmevan2.Speed
{
    [Export(typeof(AbstractCombinedConfigProfileFactory)), Export(typeof(AbstractConfigProfileFactory))] 
    public class Zalmevan2MonitorSpeedProfileRedundantFactory : AbstractCombinedConfigProfileFactory
    {
        public override uint ProfileVersionPriority => 3;
        private Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

        [ImportingConstructor]
        public Zalmevan2MonitorSpeedProfileRedundantFactory(IEventAggregator eventAggregator) : base("CommonProfileModule", "lblSpeedProfileRedundant")
        {
            // The handler runs on the UI thread. SetSupportedEvaluations is also called right
            // away, so the list is filled before any culture change occurs.
            eventAggregator.GetEvent<CommonUIInterface.I18n.CurrentCultureChangedEvent> ().Subscribe(this.OnCurrentCultureChanged, ThreadOption.UIThread);
            this.SetSupportedEvaluations();
        }

        private void OnCurrentCultureChanged(string culture)
        {
            this.SetSupportedEvaluations();
        }

        public override string ProfileName4Remoting
        {
            get
            {
                return "Speed Profile (redundant)";
            }
        }

        public override AbstractConfigProfile CreateFromConfig(CommonDeviceInterfaces.Device.IDeviceConfig config)
        {
            Zalmevan2MonitorSpeedProfileRedundant speedProfile = null;

            if (config is AbstractWendyConfig wendyConfig)
            {
                // This block holds the stored profile name and version. If GetBlock returns null,
                // the check below rejects the configuration.
                DravaRia.AtgCommunication.BasisInfo informationBlock = wendyConfig.ConfigContainer.GetBlock<DravaRia.AtgCommunication.BasisInfo>((byte)10, (byte)1);

                // Both paths must exist, and both values must equal this profile's name and
                // version constants. Any other name or version leaves speedProfile null.
                if ((informationBlock != null) &&
                    informationBlock.PathExist("Profile.Name") &&
                    informationBlock.PathExist("Profile.Version") &&
                    (informationBlock.GetValue<string>("Profile.Name") == Zalmevan2MonitorSpeedProfileRedundant.PROFILE_NAME_ZALMEVAN_REDUNDANT) &&
                    (informationBlock.GetValue<string>("Profile.Version") == Zalmevan2MonitorSpeedProfileRedundant.PROFILE_VERSION_ZALMEVAN_REDUNDANT))
                {
                    speedProfile = new Zalmevan2MonitorSpeedProfileRedundant();
                    // The full configuration is read only after the name and version have matched.
                    speedProfile.ReadFromContainer(wendyConfig);
                }
            }
            return speedProfile;

        }

        public void SetSupportedEvaluations()
        {
            var setupResources = ServiceLocator.Current.GetInstance<Ii18nManager>().GetResourceDictionary("CommonProfileModule");

            // Both labels are looked up in the current culture, so each call reflects the active
            // language.
            var listEvalTypes = new List<string> {
           setupResources["lblSpeed"] as string,
            setupResources["lblAcceleration"] as string
            };

            var evalTypesStr = "";
            foreach (var evalType in listEvalTypes)
            {
                evalTypesStr = evalTypesStr + evalType + ", ";
            }

            // Removes the trailing ", " after the last item: with labels "X" and "Y", "X, Y, "
            // becomes "X, Y". A label that is missing or not a string adds nothing but its
            // separator.
            evalTypesStr = evalTypesStr.Substring(0, evalTypesStr.Length - 2);

            this.SupportedEvaluations = evalTypesStr;
        }
        /// <summary>
        /// A null device passes a null device type to DeviceTypeEqual.
        /// </summary>
        public override bool SupportsDevice(IDevice device) => new Zalmevan2MonitorDeviceType().DeviceTypeEqual(device?.DeviceType);
        public override AbstractConfigProfile CreateNew()
        {
            // Returns a profile with default settings, without reading any configuration.
            return new Zalmevan2MonitorSpeedProfileRedundant();
        }
    }
}
