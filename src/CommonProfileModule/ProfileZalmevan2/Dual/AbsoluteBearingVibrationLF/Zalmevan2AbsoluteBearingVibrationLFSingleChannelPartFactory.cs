/*
 * Makes this channel part discoverable and describable. MEF exports the factory under the common
 * single-channel factory type. It builds a parts for a Zalmevan2 or Zalmevan2 HW8 monitor. It also
 * keeps a comma-separated text of the supported evaluations in the current UI language. That text
 * is rebuilt when the factory is constructed and again on every culture change event, so it
 * follows language switches.
 */
using ZalmevanBaseInterface;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.Dual;
using CommonServiceLocator;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using Prism.Events;
using System;
using System.ComponentModel.Composition;
using System.Windows;
using WendyBaseInterface;
using WendyBaseInterface.WendyProfil;

namespace CommonProfileModule.ProfileZalmevan2.Dual.AbsoluteBearingVibrationLF
{
    [Export(typeof(AbstractCommonSingleChannelPartFactory))]
    public class Zalmevan2AbsoluteBearingVibrationLFSingleChannelPartFactory : AbstractVibrationSingleChannelPartFactory
    {
        /// <summary>
        /// MEF supplies the event aggregator when it creates the export.
        /// </summary>
        [ImportingConstructor]
        public Zalmevan2AbsoluteBearingVibrationLFSingleChannelPartFactory(IEventAggregator eventAggregator)
            : base("CommonProfileModule", "lblAbsoluteBearingVibrationLF", "Zalmevan2AbsoluteBearingVibrationLF", "0.0")
        {
            // The handler runs on the UI thread, where the resource dictionary is read.
            eventAggregator.GetEvent<CurrentCultureChangedEvent>()
                           .Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);

            // Fills SupportedEvaluations at once, so it is set before any culture change arrives.
            SetSupportedEvaluations();
        }

        private void OnCurrentCultureChanged(string culture)
        {
            SetSupportedEvaluations();
        }

        public override AbstractSingleChannelPart Create(byte channelNo, AbstractDigitalInViewModel _feederDi)
        {
            return new Zalmevan2AbsoluteBearingVibrationLFSingleChannelPart(channelNo, _feederDi);
        }

        public override bool SupportsDevice(IWendyDevice device)
        {
            // Matches either Zalmevan2 monitor type. A null device passes a null device type to
            // both checks.
            return new Zalmevan2MonitorDeviceType().DeviceTypeEqual(device?.DeviceType) ||
                   new Zalmevan2HW8MonitorDeviceType().DeviceTypeEqual(device?.DeviceType);
        }

        /// <summary>
        /// Reads nine evaluation labels from the module's resource dictionary, in the same order
        /// the measurement groups them. It joins them with ", " and trims the trailing separator.
        /// For example, labels A, B and C would first build "A, B, C, ", and the trim leaves "A, B,
        /// C".
        /// </summary>
        public void SetSupportedEvaluations()
        {
            ResourceDictionary resourceDic =
                ServiceLocator.Current.GetInstance<Ii18nManager>()
                              .GetResourceDictionary("CommonProfileModule");

            var tokens = new System.Collections.Generic.List<string>();
            // A value that is not a string becomes null here. Concatenation treats null as empty,
            // so the output keeps an empty slot between separators.
            tokens.Add(resourceDic["lblAcceleration0P"] as string);
            tokens.Add(resourceDic["lblAccelerationPP"] as string);
            tokens.Add(resourceDic["lblAccelerationRMS"] as string);
            tokens.Add(resourceDic["lblVelocity0P"] as string);
            tokens.Add(resourceDic["lblVelocityPP"] as string);
            tokens.Add(resourceDic["lblVelocityRMS"] as string);
            tokens.Add(resourceDic["lblDisplacement0P"] as string);
            tokens.Add(resourceDic["lblDisplacementPP"] as string);
            tokens.Add(resourceDic["lblDisplacementRMS"] as string);

            string supportedEvaluations = "";

            foreach (var token in tokens)
            {
                supportedEvaluations = supportedEvaluations + token + ", ";
            }
            // Never underflows: nine tokens always add at least 18 characters, so cutting the last
            // two is always in range.
            supportedEvaluations = supportedEvaluations.Substring(0, supportedEvaluations.Length - 2);

            SupportedEvaluations = supportedEvaluations;
        }
    }
}
