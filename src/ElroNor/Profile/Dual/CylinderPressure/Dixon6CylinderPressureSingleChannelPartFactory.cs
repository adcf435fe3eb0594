/*
 * Makes cylinder-pressure channel parts available through MEF as one of the single-channel part
 * factories. For Dixon6 monitor cards and the HW8 variant, it creates the channel part and says
 * whether a stored config belongs to it by matching the per-channel name and version. It also
 * builds a localized, comma-separated list of supported evaluations and rebuilds it whenever the
 * UI culture changes.
 */
using System.ComponentModel.Composition;
using System.Collections.Generic;
using System.Windows;
using DravaRia.AtgCommunication;
using CommonUIInterfaces.I18n;
using Prism.Events;
using CommonDeviceInterfaces.Device;
using Dixon6BaseInterface;
using DixonBaseInterface;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Dual;
using DixonProfileModule.ProfileDixon.Dual.CylinderPressure;
using WendyBaseInterface;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using CommonUIInterface.I18n;

namespace ElroNor.Profile.Dual.CylinderPressure
{
    [Export(typeof(AbstractCommonSingleChannelPartFactory))]
    public class Dixon6CylinderPressureSingleChannelPartFactory : AbstractCommonSingleChannelPartFactory
    {
        /// <summary>
        /// Used each time the evaluation labels are rebuilt, so it must stay available for the
        /// factory's lifetime.
        /// </summary>
        private readonly Ii18nManager _i18nManager;

        [ImportingConstructor]
        public Dixon6CylinderPressureSingleChannelPartFactory(IEventAggregator eventAggregator, Ii18nManager i18nManager)
            : base("ElroNor","lblCylinderPressureSingleChannel", Dixon6CylinderPressureSingleChannelPart.PROFILE_PART_NAME, Dixon6CylinderPressureSingleChannelPart.PROFILE_PART_VERSION)
        {
            _i18nManager = i18nManager;

            // Prism runs the handler on the UI thread, so SupportedEvaluations is always rebuilt
            // there.
            eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);
            // Called after _i18nManager is assigned, because SetSupportedEvaluations reads it.
            SetSupportedEvaluations();
        }
        private void OnCurrentCultureChanged(string culture)
        {
            SetSupportedEvaluations();
        }

        /// <summary>
        /// The device type is compared against both the standard and the HW8 Dixon6 monitor card
        /// types, and a match on either is enough.
        /// </summary>
        public override bool SupportsDevice(IWendyDevice? device)
        {
            return new Dixon6MonitorCardDeviceType().DeviceTypeEqual(device?.DeviceType) ||
                   new Dixon6MonitorCardHW8DeviceType().DeviceTypeEqual(device?.DeviceType);
        }

        public override AbstractCommonSingleChannelPart Create(byte channelNo, AbstractDigitalInViewModel feederDi, IBasicOperationModeSettings basicFeeder)
        {
            return new Dixon6CylinderPressureSingleChannelPart(channelNo, feederDi, basicFeeder);
        }

        /// <summary>
        /// Joins eight localized labels with ", " and strips the trailing separator. For example,
        /// "A", "B" gives "A, B, " and then "A, B".
        /// </summary>
        public void SetSupportedEvaluations()
        {
           
            ResourceDictionary dict = _i18nManager.GetResourceDictionary("ElroNor");
            // The null-forgiving casts assume every key exists and holds a string.
            List<string> evaluations = new() { (dict["lblDischargePressure"] as string)!, (dict["lblSuctionPressure"] as string)!, (dict["lblMaximumPressure"] as string)!, (dict["lblMinimumPressure"] as string)!, (dict["lblCompressionRatio"] as string)!, (dict["lblPeakRodCompression"] as string)!, (dict["lblPeakRodTension"] as string)!, (dict["lblDegreeOfRodReversal"] as string)! };
            string newResource = "";
            foreach (var text in evaluations)
            {
                newResource += text + ", ";

            }
            newResource = newResource.Substring(0, newResource.Length - 2);
            SupportedEvaluations = newResource;

        }

        /// <summary>
        /// Reads the BasisInfo block and looks up keys such as "ProfilePart2Name" for channel 2. It
        /// returns true only when the name equals ProfilePartName and the version passes
        /// IsValidProfileVersion.
        /// </summary>
        public override bool FitsToConfig(byte channelNo, AtgContainer configContainer)
        {
            BasisInfo? settingsBlock = configContainer.GetBlock<BasisInfo>((byte)10, (byte)1);
            // A missing settings block means the config cannot belong to this part.
            if (settingsBlock != null)
            {
                string? profilPartVersion = settingsBlock.GetValue<string>("ProfilePart" + channelNo.ToString() + "Version");
                string? profilPartName = settingsBlock.GetValue<string>("ProfilePart" + channelNo.ToString() + "Name");

                if ((profilPartName == ProfilePartName)
                    && Dixon6CylinderPressureSingleChannelPart.IsValidProfileVersion(profilPartVersion))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
