/*
 * Provides the MEF-exported factory for the combined cylinder-pressure profile, registered under
 * both the plain and the combined factory base types. It keeps a comma-separated, localized list
 * of supported evaluations up to date. The list is built once in the constructor and rebuilt on
 * the UI thread whenever the culture changes. It accepts either of two Dixon card device types and
 * creates profiles blank or from a stored configuration.
 */
namespace DixonProfileModule.ProfileDixon.CylinderPressureCombined
{
    using DravaRia.AtgCommunication;
    using CommonDeviceInterface.Profile;
    using CommonDeviceInterfaces.Device;
    using CommonUIInterface.I18n;
    using CommonUIInterfaces.I18n;
    using DixonBaseInterface;
    using GenericUIModule.WidgetDescription;
    using Prism.Events;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using WendyBaseInterface.Config;

    [Export(typeof(AbstractConfigProfileFactory))]
    [Export(typeof(AbstractCombinedConfigProfileFactory))]
    public class CylinderPressureCombinedProfileFactory : AbstractCombinedConfigProfileFactory
    {
        private Ii18nManager i18nManager;
        public override uint ProfileVersionPriority => 4;
        /// <summary>
        /// The evaluation list is computed immediately, so it is available before the first
        /// culture-change event arrives.
        /// </summary>
        [ImportingConstructor]
        public CylinderPressureCombinedProfileFactory(IEventAggregator eventAggregator, Ii18nManager i18nManager) : base(nameof(DixonProfileModule), "lblCylinderPressureCombined")
        {
            this.i18nManager = i18nManager;
            eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(this.OnCurrentCultureChanged, ThreadOption.UIThread);
            this.SetSupportedEvaluations();
        }

        private void OnCurrentCultureChanged(string culture)
        {
            this.SetSupportedEvaluations();
        }

        public override string ProfileName4Remoting => "CylinderPressureCombined";

        /// <summary>
        /// Joins thirteen localized labels with ", " in a fixed order: the five chamber 1 values,
        /// the five chamber 2 values, then the three rod values. Any entry whose value is not a
        /// string becomes an empty item in the joined text.
        /// </summary>
        public void SetSupportedEvaluations()
        {
            var sV = i18nManager.GetResourceDictionary(nameof(DixonProfileModule));

            var tmpSA = new List<string>();
            tmpSA.Add(sV["lblDischargePressureChamber1"] as string);
            tmpSA.Add(sV["lblSuctionPressureChamber1"] as string);
            tmpSA.Add(sV["lblMaximumPressureChamber1"] as string);
            tmpSA.Add(sV["lblMinimumPressureChamber1"] as string);
            tmpSA.Add(sV["lblCompressionRatioChamber1"] as string);
            tmpSA.Add(sV["lblDischargePressureChamber2"] as string);
            tmpSA.Add(sV["lblSuctionPressureChamber2"] as string);
            tmpSA.Add(sV["lblMaximumPressureChamber2"] as string);
            tmpSA.Add(sV["lblMinimumPressureChamber2"] as string);
            tmpSA.Add(sV["lblCompressionRatioChamber2"] as string);
            tmpSA.Add(sV["lblPeakRodCompression"] as string);
            tmpSA.Add(sV["lblPeakRodTension"] as string);
            tmpSA.Add(sV["lblDegreeOfRodReversal"] as string);
            base.SupportedEvaluations = string.Join(", ", tmpSA);
        }

        /// <summary>
        /// A null device passes a null device type to both comparisons instead of being
        /// dereferenced.
        /// </summary>
        public override bool SupportsDevice(IDevice device)
        {
            return new DixonMonitorCardDeviceType().DeviceTypeEqual(device?.DeviceType) ||  new DixonMonitorCardHW8DeviceType().DeviceTypeEqual(device?.DeviceType);
        }

        public override AbstractConfigProfile CreateNew()
        {
            return new CylinderPressureCombinedProfile();
        }

        /// <summary>
        /// Returns null when the configuration is not an AbstractWendyConfig, has no basis block
        /// (10, 1), lacks either path, or carries another name or an unaccepted version. The
        /// version is read before its path is checked. When the checks pass, ReadFromContainer
        /// still validates the header and can throw.
        /// </summary>
        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            CylinderPressureCombinedProfile ret = null;
            AbstractWendyConfig wendyConfig = config as AbstractWendyConfig;
            if (wendyConfig != null)
            {
                BasisInfo basisInfoBlock = wendyConfig.ConfigContainer.GetBlock<BasisInfo>(10, 1);
                if (basisInfoBlock != null)
                {
                    string version = basisInfoBlock.GetValue<string>("Profile.Version");
                    if (basisInfoBlock.PathExist("Profile.Name")
                        && basisInfoBlock.PathExist("Profile.Version")
                        && basisInfoBlock.GetValue<string>("Profile.Name") == CylinderPressureCombinedProfile.PROFILE_NAME
                        && CylinderPressureCombinedProfile.IsValidProfileVersion(version)
                        )
                    {
                        ret = new CylinderPressureCombinedProfile();
                        ret.ReadFromContainer(wendyConfig);
                    }

                }
            }

            return ret;
        }
    }
}
