/*
 * A MEF-exported factory that registers the eccentricity part name and version 0.1 with its base
 * class and creates EccentricitySingleChannelPart instances. It decides whether the part applies
 * to a device by its type, and to a saved configuration by that configuration's basis info. It
 * also keeps a localized, comma-separated list of supported evaluations in SupportedEvaluations,
 * rebuilding it at construction and on every culture change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Reflection;
using System.Windows;
using DravaRia.AtgCommunication;
using CommonDAVFramework.Helper;
using CommonServiceLocator;
using CommonUIInterface.I18n;
using log4net;
using Prism.Events;
using DixonBaseInterface;
using DixonProfileModule.Interfaces;
using WendyBaseInterface;
using WendyProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon.Dual;
using WendyProfileModule;

namespace DixonProfileModule.ProfileDixon.Dual.Eccentricity
{
    [Export(typeof(AbstractCommonSingleChannelPartFactory))]
    public class EccentricitySingleChannelPartFactory : AbstractCommonSingleChannelPartFactory
    {
        [ImportingConstructor]
        public EccentricitySingleChannelPartFactory(IEventAggregator eventAggregator)
            : base("DixonProfileModule", "lblEccentricity", EccentricitySingleChannelPart.PROFILE_PART_NAME, EccentricitySingleChannelPart.PROFILE_PART_VERSION_0_1)
        {
            // The culture-change handler runs on the UI thread. The immediate call fills
            // SupportedEvaluations before any culture change happens.
            eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);
            this.SetSupportedEvaluations();
        }

        private void OnCurrentCultureChanged(String culture)
        {
            this.SetSupportedEvaluations();
        }

        public override AbstractCommonSingleChannelPart Create(byte channelNo, AbstractDigitalInViewModel _feederDi, IBasicOperationModeSettings _basicFeeder)
        {
            return new EccentricitySingleChannelPart(channelNo, _feederDi, _basicFeeder);
        }

        public override bool SupportsDevice(IWendyDevice device)
        {
            // True only for the two Dixon monitor card device types. When device is null, the
            // null-conditional passes a null DeviceType to DeviceTypeEqual.
            return new DixonMonitorCardDeviceType().DeviceTypeEqual(((IWendyDevice)device)?.DeviceType) ||
                   new DixonMonitorCardHW8DeviceType().DeviceTypeEqual(((IWendyDevice)device)?.DeviceType)
                ;
        }

        public override bool FitsToConfig(byte channelNo, AtgContainer configContainer)
        {
            // For channel 2 the keys are "ProfilePart2Version" and "ProfilePart2Name". They are
            // read from the block at the fixed address 0x0A, 0x01.
            string profileVersionKey = $"ProfilePart{channelNo}Version";
            string profileNameKey = $"ProfilePart{channelNo}Name";

            BasisInfo _ba_BasisInfo = configContainer.GetBlock<BasisInfo>(0x0A, 0x01);

            // A missing block returns false. Unlike ReadBasisInfoFromContainer, only
            // PROFILE_PART_NAME is accepted, and the version must be "0.0" or "0.1".
            if (_ba_BasisInfo != null && _ba_BasisInfo.GetValue<string>(profileNameKey) == EccentricitySingleChannelPart.PROFILE_PART_NAME &&
                EccentricitySingleChannelPart.IsValidProfileVersion(_ba_BasisInfo.GetValue<string>(profileVersionKey)))
            {
                return true;
            }

            return false;
        }

        public void SetSupportedEvaluations()
        {
            ResourceDictionary dicDixonProfileModule = ServiceLocator.Current.GetInstance<CommonUIInterfaces.I18n.Ii18nManager>().GetResourceDictionary("DixonProfileModule");

            // A missing key, or a value that is not a string, becomes null and is appended as an
            // empty entry.
            List<string> keys = new List<string>()
            {
                dicDixonProfileModule["lblPeakPeak"] as string,
                dicDixonProfileModule["lblMinimum"] as string,
                dicDixonProfileModule["lblMaximum"] as string
            };

            string supportedEvaluations = "";
            foreach (string callKey in keys)
            {
                supportedEvaluations += callKey + ", ";
            }
            // Drops the trailing ", ", so the labels A, B and C become "A, B, C".
            supportedEvaluations = supportedEvaluations.Substring(0, supportedEvaluations.Length - 2);

            this.SupportedEvaluations = supportedEvaluations;
        }
    }
}
