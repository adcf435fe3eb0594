/*
 * Exported through MEF as a single-channel part factory, it produces absolute bearing vibration
 * parts and keeps a localized, comma-separated list of their supported evaluations. MEF supplies
 * the event aggregator to the constructor. The constructor subscribes to culture changes and
 * builds the list once, so the text is set before any change occurs. Later culture changes rebuild
 * it on the UI thread from the module's resource dictionary. Create builds a part for a channel
 * number and digital input, and SupportsDevice compares the device type with a
 * WendyMonitorDeviceType.
 */
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Reflection;
using System.Windows;
using WendyBaseInterface.WendyProfile;

namespace CommonProfileModule.Profile.Dual.AbsoluteBearingVibration {
    [Export(typeof(AbstractCommonSingleChannelPartFactory))]
    public class AbsoluteBearingVibrationSingleChannelPartFactory : AbstractVibrationSingleChannelPartFactory {
        [ImportingConstructor]
        public AbsoluteBearingVibrationSingleChannelPartFactory(IEventAggregator eventAggregator)
            : base("CommonProfileModule", "lblAbsoluteBearingVibration",
                   AbsoluteBearingVibrationSingleChannelPart.PROFILE_PART_NAME,
                   AbsoluteBearingVibrationSingleChannelPart.PROFILE_PART_VERSION) {
            eventAggregator.GetEvent<CommonUIInterface.I18n.CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);

            SetSupportedEvaluations();
        }

        private void OnCurrentCultureChanged(string culture) {
            SetSupportedEvaluations();
        }

        public override
            WendyBaseInterface.WendyProfil.AbstractSingleChannelPart Create(byte channelNo,
                                                                            AbstractDigitalInViewModel _feederDi) {
            return new AbsoluteBearingVibrationSingleChannelPart(channelNo, _feederDi);
        }
        public override bool SupportsDevice(WendyBaseInterface.IWendyDevice device) {
            // For a null device a null type is passed, and DeviceTypeEqual alone decides the
            // outcome.
            return new WendyBaseInterface.WendyMonitorDeviceType().DeviceTypeEqual(device?.DeviceType);
        }

        #region Methods

        public void SetSupportedEvaluations() {
            Ii18nManager i18n = ServiceLocator.Current.GetInstance<Ii18nManager>();
            ResourceDictionary resourceDict = i18n.GetResourceDictionary("CommonProfileModule");

            var accuracies = new List<string>();
            accuracies.Add(resourceDict["lblAcceleration0P"] as string);
            accuracies.Add(resourceDict["lblAccelerationPP"] as string);
            accuracies.Add(resourceDict["lblAccelerationRMS"] as string);

            accuracies.Add(resourceDict["lblVelocity0P"] as string);
            accuracies.Add(resourceDict["lblVelocityPP"] as string);
            accuracies.Add(resourceDict["lblVelocityRMS"] as string);

            accuracies.Add(resourceDict["lblDisplacement0P"] as string);
            accuracies.Add(resourceDict["lblDisplacementPP"] as string);
            accuracies.Add(resourceDict["lblDisplacementRMS"] as string);


            // Each label gets ", " appended, then the last two characters are removed. For
            // example, X, Y gives "X, Y, " and then "X, Y". Nine fixed entries guarantee the
            // string is long enough to cut. A non-string resource value becomes null through as
            // and adds an empty entry.
            string accuraciesString = "";
            foreach(string s in accuracies) {
                accuraciesString += s + ", ";
            }
            accuraciesString = accuraciesString.Substring(0, accuraciesString.Length - 2);

            SupportedEvaluations = accuraciesString;
        }

        #endregion
    }
}
