/*
 * Registers a dynamic pressure factory with MEF, derived from the vibration factory base, and
 * creates DynamicPressureSingleChannelPart instances. Its SupportedEvaluations text lists six
 * localized pressure and voltage input evaluations, separated by commas and rebuilt on the UI
 * thread when the culture changes. FitsToConfig accepts a channel only when the basis info names
 * this part and the part's version check passes.
 */
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonUIInterfaces.I18n;
using DixonBaseInterface;
using DixonProfileModule.Interfaces;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

namespace DixonProfileModule.ProfileDixon.Dual.DynamicPressure
{
    [Export(typeof(AbstractCommonSingleChannelPartFactory))]
    public class DynamicPressureSingleChannelPartFactory : AbstractVibrationSingleChannelPartFactory
    {
        [ImportingConstructor]
        public DynamicPressureSingleChannelPartFactory(IEventAggregator eventAggregator)
            : base("TorvoZo", "lblDynamicPressure", DynamicPressureSingleChannelPart.PROFILE_PART_NAME, "0.1")
        {
            eventAggregator.GetEvent<CommonUIInterface.I18n.CurrentCultureChangedEvent>()
                .Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);

            SetSupportedEvaluations();
        }

        private void OnCurrentCultureChanged(string culture)
        {
            SetSupportedEvaluations();
        }

        public override AbstractCommonSingleChannelPart Create(byte channelNo, AbstractDigitalInViewModel _feederDi, IBasicOperationModeSettings _basicFeeder)
        {
            return new DynamicPressureSingleChannelPart(channelNo, _feederDi, _basicFeeder);
        }

        public override bool SupportsDevice(WendyBaseInterface.IWendyDevice device)
        {
            return new DixonMonitorCardDeviceType().DeviceTypeEqual(device?.DeviceType) ||
                   new DixonMonitorCardHW8DeviceType().DeviceTypeEqual(device?.DeviceType);
        }

        public void SetSupportedEvaluations()
        {
            // Resolves the i18n manager from the service locator on every call rather than
            // receiving it through the constructor.
            var i18n = CommonServiceLocator.ServiceLocator.Current.GetInstance<Ii18nManager>();
            var localRes = i18n.GetResourceDictionary("TorvoZo");

            var evals = new List<string>();
            evals.Add(localRes["lblPressure0P"] as string);
            evals.Add(localRes["lblPressurePP"] as string);
            evals.Add(localRes["lblPressureRMS"] as string);
            evals.Add(localRes["lblVoltageInput0P"] as string);
            evals.Add(localRes["lblVoltageInputPP"] as string);
            evals.Add(localRes["lblVoltageInputRMS"] as string);

            // With six entries the joined text always ends in ", ", which the Substring removes;
            // null entries add empty text.
            string s = "";
            foreach (var eval in evals)
            {
                s += eval + ", ";
            }
            // Remove the last superfluous ", "
            s = s.Substring(0, s.Length - 2);

            SupportedEvaluations = s;
        }

        public override bool FitsToConfig(byte channelNo, DravaRia.AtgCommunication.AtgContainer configContainer)
        {
            // Returns false if block (10, 1) holds no basis info.
            DravaRia.AtgCommunication.BasisInfo basisInfo = configContainer.GetBlock<DravaRia.AtgCommunication.BasisInfo>((byte)10, (byte)1);
            if (basisInfo != null)
            {
                // Keys come from the shared path helpers, keyed by the channel number.
                string versionPath = WendyBaseInterface.WendyProfil.AbstractSingleChannelPartFactory.GetProfilePartVersionPath(channelNo);
                string version = basisInfo.GetValue<string>(versionPath);

                if (basisInfo.GetValue<string>(WendyBaseInterface.WendyProfil.AbstractSingleChannelPartFactory.GetProfilePartNamePath(channelNo)) == this.ProfilePartName &&
                    DynamicPressureSingleChannelPart.IsValidProfileVersion(version))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
