/*
 * Exports through MEF the factory for shaft bending channel parts on Zalmevan monitor devices. The
 * constructor subscribes to culture changes and fills SupportedEvaluations at once. Each later
 * culture change rebuilds it from the localized resources, and Create returns a new shaft bending
 * part per channel.
 */
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.Dual;
using CommonServiceLocator;
using CommonUIInterface.I18n;
using Prism.Events;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using WendyBaseInterface;
using WendyBaseInterface.WendyProfil;
using ZalmevanBaseInterface;
using CommonProfileModule.ProfileZalmevan.Dual.RelativeShaftVibrationLF;

namespace CommonProfileModule.ProfileZalmevan.Dual.ShaftBending
{
    [Export(typeof(AbstractCommonSingleChannelPartFactory))]
    public class ShaftBendingSingleChannelPartFactory : AbstractVibrationSingleChannelPartFactory
    {
        /// <summary>
        /// MEF supplies the event aggregator. The name literal matches the part's
        /// PROFILE_PART_NAME, and the version is the part's constant.
        /// </summary>
        [ImportingConstructor]
        public ShaftBendingSingleChannelPartFactory(IEventAggregator eventAggregator)
            : base("CommonProfileModule", "lblShaftBending", "ZalmevanShaftBending", ShaftBendingSingleChannelPart.PROFILE_PART_VERSION)
        {
            // The handler runs on the UI thread and rebuilds SupportedEvaluations on each culture
            // change.
            eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(this.OnCurrentCultureChanged, ThreadOption.UIThread);
            SetSupportedEvaluations();
        }

        private void OnCurrentCultureChanged(string culture)
        {
            SetSupportedEvaluations();
        }

        public override AbstractSingleChannelPart Create(byte channelNo, AbstractDigitalInViewModel _feederDi)
        {
            return new ShaftBendingSingleChannelPart(channelNo, _feederDi);
        }

        public override bool SupportsDevice(IWendyDevice device)
        {
            // Only Zalmevan monitor device types match; a null device passes a null type to the
            // comparison.
            return new ZalmevanMonitorDeviceType().DeviceTypeEqual(device?.DeviceType);
        }

        public void SetSupportedEvaluations()
        {
            var res = ServiceLocator.Current.GetInstance<CommonUIInterfaces.I18n.Ii18nManager>().GetResourceDictionary("CommonProfileModule");

            List<string> sList = new List<string>();
            // A value that is not a string becomes null through as and is added as empty text.
            sList.Add(res["lblDisplacement0P"] as string);
            sList.Add(res["lblDisplacementPP"] as string);
            sList.Add(res["lblDisplacementRMS"] as string);

            string res_string = "";
            foreach (var s in sList)
            {
                res_string = res_string + s + ", ";
            }

            // Removes the trailing ", ": items A, B, C give "A, B, C, ", cut to "A, B, C".
            res_string = res_string.Substring(0, res_string.Length - 2);
            this.SupportedEvaluations = res_string;
        }
    }
}
