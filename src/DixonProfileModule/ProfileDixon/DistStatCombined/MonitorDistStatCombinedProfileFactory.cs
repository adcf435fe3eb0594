/*
 * Creates tandem/cone profiles and is exported under both factory base types. CreateNew returns a
 * blank profile. CreateFromConfig builds one only when the BasisInfo block (10, 1) of a Wendy
 * config holds the matching profile name and an accepted version. SupportedEvaluations is a
 * comma-separated list of localized evaluation labels. It is built in the constructor and rebuilt
 * on each culture change, so the list follows the current language. SupportsDevice limits the
 * factory to two monitor card device types.
 */
using System.ComponentModel.Composition;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;

using Prism.Events;

using CommonDeviceInterfaces.Device;
using CommonDeviceInterface;
using CommonDeviceInterface.Profile;

using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;

using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;

using CommonServiceLocator;


using DravaRia;
using DravaRia.AtgCommunication;

using BsonParser;

using WendyProfileModule.Interfaces;
using WendyProfilModule.Groups;
using CommonUIInterfaces.UiMessages;
using DixonBaseInterface;

using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon.DistStatCombined.Cone;
using WendyBaseInterface.Config;

namespace DixonProfileModule.ProfileDixon.DistStatCombined
{
    /// <summary>
    /// Exported under both base types, so it can be found when either AbstractConfigProfileFactory
    /// or AbstractCombinedConfigProfileFactory is imported.
    /// </summary>
    [Export(typeof(AbstractConfigProfileFactory))]
    [Export(typeof(AbstractCombinedConfigProfileFactory))]
    public class MonitorDistStatCombinedProfileFactory : AbstractCombinedConfigProfileFactory
    {
        public override uint ProfileVersionPriority
        {
            get { return 4; }
        }

        /// <summary>
        /// The base call passes the "TorvoZo" dictionary and the "lblTandemCone" key.
        /// </summary>
        [ImportingConstructor]
        public MonitorDistStatCombinedProfileFactory(IEventAggregator eventAggregator) : base("TorvoZo", "lblTandemCone")
        {
            // The UIThread option runs the rebuild on the UI thread, where the resource dictionary
            // is read.
            eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);
            // Fills SupportedEvaluations right away instead of waiting for the first culture
            // change.
            SetSupportedEvaluations();
        }

        private void OnCurrentCultureChanged(string culture)
        {
            SetSupportedEvaluations();
        }

        public override string ProfileName4Remoting
        {
            get { return "Tandem/cone"; }
        }

        /// <summary>
        /// Returns null when the config is not an AbstractWendyConfig, the block is absent, either
        /// path is missing, the name differs or the version is not accepted. A stored name equal to
        /// PROFILE_NAME with version "0.0" returns a profile.
        /// </summary>
        public override AbstractConfigProfile CreateFromConfig(CommonDeviceInterfaces.Device.IDeviceConfig config)
        {
            MonitorTandemConeProfile reVal = null;

            AbstractWendyConfig wendyConfig = config as AbstractWendyConfig;
            if (wendyConfig != null)
            {
                // Check whether config contains static profile in Basis Info block
                BasisInfo basisInfoBlockCfg1 = wendyConfig.ConfigContainer.GetBlock<BasisInfo>((byte)10, 1);
                // Both paths are checked before GetValue reads them.
                if (basisInfoBlockCfg1 != null && basisInfoBlockCfg1.PathExist("Profile.Name") &&
                    basisInfoBlockCfg1.PathExist("Profile.Version"))
                {
                    string ver = basisInfoBlockCfg1.GetValue<string>("Profile.Version");
                    if (basisInfoBlockCfg1.GetValue<string>("Profile.Name") == MonitorTandemConeProfile.PROFILE_NAME &&
                        MonitorTandemConeProfile.IsValidProfileVersion(ver))
                    {
                        //ok -> static
                        // Create a new profile
                        reVal = new MonitorTandemConeProfile();
                        // The whole Wendy config is passed in, so the profile fills itself from
                        // that container and not only from the BasisInfo block.
                        reVal.ReadFromContainer(wendyConfig);
                    }
                }
            }
            return reVal;
        }

        /// <summary>
        /// Reads ten fixed keys from the "TorvoZo" dictionary and joins them with ", ". For
        /// example, with labels A, B and C the loop builds "A, B, C, " and Substring trims it to
        /// "A, B, C".
        /// </summary>
        public void SetSupportedEvaluations()
        {
            ResourceDictionary dict = ServiceLocator.Current.GetInstance<Ii18nManager>().GetResourceDictionary("TorvoZo");
            var strEvaluations = new List<string>();
            strEvaluations.Add(dict["lblTandem"] as string);            
            strEvaluations.Add(dict["lblCone1"] as string);
            strEvaluations.Add(dict["lblCone2"] as string);
            strEvaluations.Add(dict["lblDoubleCone1"] as string);
            strEvaluations.Add(dict["lblDoubleCone2"] as string);
            strEvaluations.Add(dict["lblMinSlashMax"] as string);
            strEvaluations.Add(dict["lblAddition"] as string);
            strEvaluations.Add(dict["lblSubtraction"] as string);
            strEvaluations.Add(dict["lblAbsoluteDifference"] as string);
            strEvaluations.Add(dict["lblTandemII"] as string);
            string result = "";
            foreach (string str in strEvaluations)
            {
                result += str + ", ";
            }
            // The list always has ten entries, so the string is never shorter than two characters
            // here. A missing key yields null, which adds an empty item before its separator.
            result = result.Substring(0, result.Length - 2);
            SupportedEvaluations = result;
        }

        public override bool SupportsDevice(IDevice device)
        {
            // A null device passes a null DeviceType to both comparisons instead of throwing.
            return new DixonMonitorCardDeviceType().DeviceTypeEqual(device?.DeviceType) || new DixonMonitorCardHW8DeviceType().DeviceTypeEqual(device?.DeviceType);
        }

        public override AbstractConfigProfile CreateNew()
        {
            return new MonitorTandemConeProfile();
        }
    }
}
