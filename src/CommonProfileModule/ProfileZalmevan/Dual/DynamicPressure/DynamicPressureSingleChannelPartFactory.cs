/*
 * MEF-exported factory for dynamic pressure channel parts on Zalmevan monitor devices.
 * Construction subscribes to culture changes and builds the localized list of the three pressure
 * evaluations, and each culture change rebuilds that list on the UI thread. Create returns a new
 * DynamicPressureSingleChannelPart for the channel, and FitsToConfig defers entirely to the base
 * check.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using DravaRia.AtgCommunication;
using ZalmevanBaseInterface;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.Dual;
using CommonServiceLocator;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using Prism.Events;
using WendyBaseInterface.WendyProfile;
using WendyBaseInterface.WendyProfil;

namespace CommonProfileModule.ProfileZalmevan.Dual.DynamicPressure
{
    [Export(typeof(AbstractCommonSingleChannelPartFactory))]
    public class DynamicPressureSingleChannelPartFactory : AbstractVibrationSingleChannelPartFactory
    {
        [ImportingConstructor]
        public DynamicPressureSingleChannelPartFactory(IEventAggregator eventAggregator)
            : base("CommonProfileModule", "lblDynamicPressure", DynamicPressureSingleChannelPart.PROFILE_PART_NAME, DynamicPressureSingleChannelPart.PROFILE_PART_VERSION)
        {
            eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);
            SetSupportedEvaluations();
        }

        private void OnCurrentCultureChanged(string culture)
        {
            SetSupportedEvaluations();
        }

        public override AbstractSingleChannelPart Create(byte channelNo, AbstractDigitalInViewModel _feederDi)
        {
            return new DynamicPressureSingleChannelPart(channelNo, _feederDi);
        }

        public override bool SupportsDevice(WendyBaseInterface.IWendyDevice device)
        {
            return new ZalmevanMonitorDeviceType().DeviceTypeEqual(device?.DeviceType);
        }

        public void SetSupportedEvaluations()
        {
            Ii18nManager i18NManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
            var module = "CommonProfileModule";

            var _unitsi18n = i18NManager.GetResourceDictionary(module);

            List<string> supportedUnits = new List<string>();
            supportedUnits.Add(_unitsi18n["lblPressure0P"] as string);
            supportedUnits.Add(_unitsi18n["lblPressurePP"] as string);
            supportedUnits.Add(_unitsi18n["lblPressureRMS"] as string);


            // Example: labels P1, P2 and P3 give "P1, P2, P3, ", and cutting the last two
            // characters leaves "P1, P2, P3". A label that is not a string adds an empty slot.
            string units = "";
            foreach (string item in supportedUnits)
            {
                units = units + item + ", ";
            }
            units = units.Substring(0, units.Length - 2);
            SupportedEvaluations = units;
        }
        public override bool FitsToConfig(byte channelNo, AtgContainer configContainer)
        {
            return base.FitsToConfig(channelNo, configContainer);
        }
    }
}
