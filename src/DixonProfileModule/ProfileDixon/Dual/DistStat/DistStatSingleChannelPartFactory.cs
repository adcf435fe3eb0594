/*
 * A MEF-exported factory for DistStatSingleChannelPart. It creates parts, decides whether a device
 * or a stored configuration fits this part type, and publishes a localized, comma-separated list
 * of supported evaluations. The list is built in the constructor and rebuilt on the UI thread each
 * time the Prism event aggregator reports a culture change.
 */
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterface.I18n;
using CommonUIInterface.Wizard;
using DixonBaseInterface;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon.DigitalOutputMapping;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using Prism.Events;
using CommonUIInterfaces.I18n;
using DravaRia.AtgCommunication;
using WendyBaseInterface;

namespace DixonProfileModule.ProfileDixon.Dual.DistStat
{
    [Export(typeof(AbstractCommonSingleChannelPartFactory))]
    public class DistStatSingleChannelPartFactory : AbstractCommonSingleChannelPartFactory
    {
        [ImportingConstructor]
        public DistStatSingleChannelPartFactory(IEventAggregator eventAggregator)
            : base("DixonProfileModule", "lblDistStat", DistStatSingleChannelPart.PROFILE_PART_NAME, DistStatSingleChannelPart.PROFILE_PART_VERSION_0_2)
        {
            eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);
            SetSupportedEvaluations();
         }

        private void OnCurrentCultureChanged(string culture)
        {
            SetSupportedEvaluations();
        }

        public override AbstractCommonSingleChannelPart Create(byte channelNo, AbstractDigitalInViewModel _feederDI, IBasicOperationModeSettings _basicFeeder)
        {
            return new DistStatSingleChannelPart(channelNo, _feederDI, _basicFeeder);
        }
   
        public override bool SupportsDevice(IWendyDevice device)
        {
            // A null device passes null to DeviceTypeEqual through the null-conditional operator;
            // either of the two monitor card types matches.
            return new DixonMonitorCardDeviceType().DeviceTypeEqual(device?.DeviceType) || new DixonMonitorCardHW8DeviceType().DeviceTypeEqual(device?.DeviceType);
        }

        /// <summary>
        /// Reads basis info block (10, 1) and builds the keys from the channel number; for channel
        /// 2 these are "ProfilePart2Version" and "ProfilePart2Name". The name must equal
        /// PROFILE_PART_NAME exactly, and a missing block returns false.
        /// </summary>
        public override bool FitsToConfig(byte channelNo, AtgContainer configContainer)
        {
            BasisInfo basisInfo = configContainer.GetBlock<BasisInfo>(10, 1);
            if (basisInfo != null)
            {
                if (DistStatSingleChannelPart.IsValidProfileVersion(basisInfo.GetValue<string>("ProfilePart" + channelNo + "Version")) &&
                basisInfo.GetValue<string>("ProfilePart" + channelNo + "Name") == DistStatSingleChannelPart.PROFILE_PART_NAME) 
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Joins the five localized labels with ", " and trims the trailing two characters, so
        /// labels A, B give "A, B". A missing resource key yields null, which concatenates as an
        /// empty string.
        /// </summary>
        public void SetSupportedEvaluations()
        {
            ResourceDictionary _resourceDictionary = ServiceLocator.Current.GetInstance<Ii18nManager>().GetResourceDictionary("DixonProfileModule");
            var listOfDisplayNames = new List<string> 
            {
                _resourceDictionary["lblDistance"] as string,  //Distance
                _resourceDictionary["lblRoddrop"] as string,   //Rod Drop
                _resourceDictionary["lblRodgap"] as string,    //Rod Gap
                _resourceDictionary["lblRoddropTriggerMode"] as string,//TriggerMode
                _resourceDictionary["lblValue"] as string,     //Value
            };
            string concatedDisplayNames = "";
            foreach (string name in listOfDisplayNames)
            {
                concatedDisplayNames += name + ", ";
            }
            concatedDisplayNames = concatedDisplayNames.Substring(0, concatedDisplayNames.Length - 2);
            SupportedEvaluations = concatedDisplayNames;
        }
    }
}
