/*
 * MEF-exported factory that recognises, describes and creates relative shaft vibration channel
 * parts. FitsToConfig matches a channel's stored part name and version in the device
 * configuration; Create builds the part. Only the two monitor card device types are supported.
 * SupportedEvaluations is a comma-separated list of localized labels, built in the constructor and
 * rebuilt on each culture change delivered on the UI thread.
 */
using DravaRia.AtgCommunication;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonServiceLocator;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using log4net;
using Prism.Events;
using DixonProfileModule.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using WendyBaseInterface;
using WendyBaseInterface.WendyProfil;
using System.Windows;
using DixonBaseInterface;

namespace DixonProfileModule.ProfileDixon.Dual.RelativeShaftVibration
{
    [Export(typeof(AbstractCommonSingleChannelPartFactory))]
    public class RelativeShaftVibrationSingleChannelPartFactory : AbstractVibrationSingleChannelPartFactory
    {
        [ImportingConstructor]
        public RelativeShaftVibrationSingleChannelPartFactory(IEventAggregator eventAggregator) : base("TorvoZo", "lblRelativShaftVibration",
                                                                                                       RelativeShaftVibrationSingleChannelPart.PROFILE_PART_NAME,
                                                                                                       RelativeShaftVibrationSingleChannelPart.PROFILE_PART_VERSION_0_2)
        {
            eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);
            SetSupportedEvaluations();
        }

        private void OnCurrentCultureChanged(string culture)
        {
            SetSupportedEvaluations();
        }

        public override bool FitsToConfig(byte channelNo, AtgContainer configContainer)
        {
            // Returns false when the configuration has no basis info block.
            BasisInfo basisInfo = configContainer.GetBlock<BasisInfo>(10, 1);
            if (basisInfo != null)
            {
                string gotProfilePartVersion = basisInfo.GetValue<string>(AbstractSingleChannelPartFactory.GetProfilePartVersionPath(channelNo));
                // Both the stored part name and an accepted version must match; either mismatch
                // rejects the channel.
                if (basisInfo.GetValue<string>(AbstractSingleChannelPartFactory.GetProfilePartNamePath(channelNo)) == ProfilePartName
                       && RelativeShaftVibrationSingleChannelPart.IsValidProfileVersion(gotProfilePartVersion))
                {
                    return true;
                }
            }
            return false;
        }

        public override string ProfilePartName4Remoting
        {
            get
            {
                // Part names without the "RelativShaft" substring come back unchanged.
                return base.ProfilePartName.Replace("RelativShaft", "RelativeShaft");
            }
        }

        public override AbstractCommonSingleChannelPart Create(byte channelNo, AbstractDigitalInViewModel _feederDi, IBasicOperationModeSettings _basicFeeder)
        {
            return new RelativeShaftVibrationSingleChannelPart(channelNo, _feederDi, _basicFeeder);
        }

        public override bool SupportsDevice(IWendyDevice device)
        {
            return new DixonMonitorCardDeviceType().DeviceTypeEqual(device?.DeviceType) || new DixonMonitorCardHW8DeviceType().DeviceTypeEqual(device?.DeviceType);
        }

        /// <summary>
        /// Builds the text from six fixed resource keys, so the list is never empty.
        /// </summary>
        public void SetSupportedEvaluations()
        {
            List<string> evaluations = new List<string>();
            ResourceDictionary dic = ServiceLocator.Current.GetInstance<Ii18nManager>().GetResourceDictionary("TorvoZo");
            // A key that is missing or not a string adds null, which concatenates as empty text.
            evaluations.Add(dic["lblDisplacement0P"] as string);
            evaluations.Add(dic["lblDisplacementPP"] as string);
            evaluations.Add(dic["lblDisplacementRMS"] as string);
            evaluations.Add(dic["lblVoltageInput0P"] as string);
            evaluations.Add(dic["lblVoltageInputPP"] as string);
            evaluations.Add(dic["lblVoltageInputRMS"] as string);
            string items = "";
            foreach (string item in evaluations)
            {
                items += item + ", ";
            }
            // Cuts the trailing ", "; for example "A, B, " becomes "A, B".
            items = items.Substring(0, items.Length - 2);
            SupportedEvaluations = items;
        }
    }
}
