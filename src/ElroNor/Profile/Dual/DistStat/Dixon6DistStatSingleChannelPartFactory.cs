/*
 * Makes static distance channel parts available through MEF for Dixon6 monitor cards and their HW8
 * variant. It creates the parts and recognizes configs whose per-channel name and version entries
 * match the part's constants. It also keeps a localized, comma-separated summary of supported
 * evaluations, rebuilt on every culture change.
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
using WendyBaseInterface;
using CommonUIInterface.I18n;

namespace ElroNor.Profile.Dual.DistStat
{
    [Export(typeof(AbstractCommonSingleChannelPartFactory))]
    public class Dixon6DistStatSingleChannelPartFactory : AbstractCommonSingleChannelPartFactory
    {
        private readonly Ii18nManager _i18nManager;

        [ImportingConstructor]
        public Dixon6DistStatSingleChannelPartFactory(IEventAggregator eventAggregator, Ii18nManager i18NManager)
            : base("ElroNor","lblDistStat", Dixon6DistStatSingleChannelPart.PROFILE_PART_NAME, Dixon6DistStatSingleChannelPart.PROFILE_PART_VERSION)
        {
            // Assigned before SetSupportedEvaluations runs in the constructor, which depends on
            // it.
            _i18nManager = i18NManager;
            // Prism calls the handler on the UI thread, so the label rebuild never runs on the
            // publisher's thread.
            eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);
            SetSupportedEvaluations();

        }

        private void OnCurrentCultureChanged(string culture)
        {
            SetSupportedEvaluations();
        }

        public override AbstractCommonSingleChannelPart Create(byte channelNo, AbstractDigitalInViewModel _feederDI, IBasicOperationModeSettings _basicFeeder)
        {
            return new Dixon6DistStatSingleChannelPart(channelNo, _feederDI, _basicFeeder);
        }

        public override bool SupportsDevice(IWendyDevice? device)
        {
            return new Dixon6MonitorCardDeviceType().DeviceTypeEqual(device?.DeviceType) ||
                   new Dixon6MonitorCardHW8DeviceType().DeviceTypeEqual(device?.DeviceType);
        }

        /// <summary>
        /// Looks up keys such as "ProfilePart1Name" and "ProfilePart1Version" for channel 1 and
        /// returns true only if both match this part. A missing block gives false.
        /// </summary>
        public override bool FitsToConfig(byte channelNo, AtgContainer configContainer)
        {
            BasisInfo? settingsBlock = configContainer.GetBlock<BasisInfo>((byte)10, (byte)1);
            if (settingsBlock != null)
            {
                string? profilPartName = settingsBlock.GetValue<string>("ProfilePart" + channelNo.ToString() + "Name");
                string? profilPartVersion = settingsBlock.GetValue<string>("ProfilePart" + channelNo.ToString() + "Version");

                // Compares against the part's constant directly rather than the base
                // ProfilePartName property used by the cylinder-pressure factory.
                if (Dixon6DistStatSingleChannelPart.IsValidProfileVersion(profilPartVersion) &&
                    Dixon6DistStatSingleChannelPart.PROFILE_PART_NAME == profilPartName)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Concatenates five localized labels with ", " and then cuts the last two characters. For
        /// example, "A", "B" becomes "A, B, " and then "A, B".
        /// </summary>
        public void SetSupportedEvaluations()
        {
           
            ResourceDictionary dict = _i18nManager.GetResourceDictionary("ElroNor");
            // Each key is assumed to exist in the "ElroNor" dictionary and to hold a string.
            List<string> evaluations = new() { (dict["lblDistance"] as string)!, (dict["lblRoddrop"] as string)!, (dict["lblRodgap"] as string)!, (dict["lblRoddropTriggerMode"] as string)!, (dict["lblValue"] as string)! };
            string newResource = "";
            foreach (var text in evaluations)
            {
                newResource += text + ", ";

            }
            newResource = newResource.Substring(0, newResource.Length - 2);
            SupportedEvaluations = newResource;

        }
    }
}
