/*
 * Factory exported through MEF that registers the eccentricity part under the "lblEccentricity"
 * label. It decides whether a saved channel configuration belongs to this part and creates the
 * part for a channel. It also keeps the localized list of supported evaluations up to date,
 * rebuilding it at construction and again on every culture change. Only four monitor card device
 * types are accepted.
 */
using System;
using System.Collections.Generic;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using DixonBaseInterface;
using DixonProfileModule.Common;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Dual;
using DixonProfileModule.ProfileDixon.Dual.Eccentricity;
using System.ComponentModel.Composition;
using System.Windows;
using WendyBaseInterface;
using WendyProfileModule;
using Prism.Events;
using Dixon4BaseInterface;
using ObriVex;

namespace GalriLio.ProfileDixon.Dual.Eccentricity
{
    [Export(typeof(AbstractCommonSingleChannelPartFactory))]
    public class Dixon4EccentricitySingleChannelPartFactory
        : AbstractCommonSingleChannelPartFactory
    {
        [ImportingConstructor]
        public Dixon4EccentricitySingleChannelPartFactory(IEventAggregator eventAggregator)
            : base("GalriLio", "lblEccentricity", Dixon4EccentricitySingleChannelPart.PROFILE_PART_NAME, Dixon4EccentricitySingleChannelPart.PROFILE_PART_VERSION)
        {
            // The handler runs on the UI thread because it reads resource dictionaries that are
            // tied to the current culture.
            eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);

            SetSupportedEvaluations();
        }

        private void OnCurrentCultureChanged(string culture)
        {
            SetSupportedEvaluations();
        }

        public override AbstractCommonSingleChannelPart Create(byte channelNo,
                                                                                   AbstractDigitalInViewModel _feederDi,
                                                                                  IBasicOperationModeSettings _basicFeeder)
        {
            return new Dixon4EccentricitySingleChannelPart(channelNo, _feederDi, _basicFeeder);
        }

        public override bool FitsToConfig(byte channelNo, AtgContainer configContainer)
        {
            string versionPath = WendyBaseInterface.WendyProfil.AbstractSingleChannelPartFactory.GetProfilePartVersionPath(channelNo);
            string namePath = WendyBaseInterface.WendyProfil.AbstractSingleChannelPartFactory.GetProfilePartNamePath(channelNo);

            // Reads metadata block 1. A config fits only if that block exists, its version for
            // this channel is accepted, and its stored name equals the part name.
            BasisInfo basisInfo = configContainer.GetBlock<BasisInfo>(BlockAddress.COMPONENT_METADATA, 1);
            if (basisInfo != null &&
                Dixon4EccentricitySingleChannelPart.IsValidProfileVersion(basisInfo.GetValue<string>(versionPath)) &&
                basisInfo.GetValue<string>(namePath) == Dixon4EccentricitySingleChannelPart.PROFILE_PART_NAME)
                return true;

            return false;
        }

        #region Private Methods
        /// <summary>
        /// Joins the localized labels for peak-peak, minimum and maximum with ", ". For example,
        /// entries A, B and C give "A, B, C, ", and dropping the last two characters leaves "A, B,
        /// C".
        /// </summary>
        public void SetSupportedEvaluations()
        {
            ResourceDictionary dictResource = ServiceLocator.Current.GetInstance<Ii18nManager>().GetResourceDictionary("GalriLio");
            List<string> supportEvaluations = new List<string>();
            supportEvaluations.Add(dictResource["lblPeakPeak"] as string);
            supportEvaluations.Add(dictResource["lblMinimum"] as string);
            supportEvaluations.Add(dictResource["lblMaximum"] as string);
            string concatSupportedEvaluations = "";
            foreach (string entry in supportEvaluations)
            {
                concatSupportedEvaluations = concatSupportedEvaluations + entry + ", ";
            }
            concatSupportedEvaluations = concatSupportedEvaluations.Substring(0, concatSupportedEvaluations.Length - 2);

            base.SupportedEvaluations = concatSupportedEvaluations;
        }

        public override bool SupportsDevice(IWendyDevice device)
        {
            // Checks the device type against the four monitor card types, two Dixon4 and two
            // Dixon5 with their HW8 variants; a match on any one is enough.
            var Dixon4 = new Dixon4MonitorCardDeviceType().DeviceTypeEqual(device?.DeviceType);
            var Dixon4_Hw8 = new Dixon4MonitorCardHW8DeviceType().DeviceTypeEqual(device?.DeviceType);
            var Dixon5 = new Dixon5MonitorCardDeviceType().DeviceTypeEqual(device?.DeviceType);
            var Dixon5_Hw8 = new Dixon5MonitorCardHW8DeviceType().DeviceTypeEqual(device?.DeviceType);

            return Dixon4 || Dixon4_Hw8 || Dixon5 || Dixon5_Hw8;
        }
        #endregion
    }

}
