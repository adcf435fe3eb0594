/*
 * Exports a factory that creates absolute bearing vibration channel parts and keeps a localized
 * text listing the evaluations they support. The base constructor receives the module name, label
 * key, part name and version. The constructor subscribes to culture changes and builds the list
 * once, and every later change of culture rebuilds it.
 */
using System;
using System.ComponentModel.Composition;
using DravaRia.AtgCommunication;
using CommonDeviceInterface.Profile;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.Dual;
using CommonServiceLocator;
using CommonUIInterface;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using Prism.Events;
using WendyBaseInterface;
using WendyBaseInterface.WendyProfil;
using WendyProfileModule;
using ZalmevanBaseInterface;
using System.Collections.Generic;

namespace CommonProfileModule.ProfileZalmevan2.Dual.AbsoluteBearingVibration
{
    /// <summary>
    /// The MEF export registers this class under the abstract factory type.
    /// </summary>
    [Export(typeof(AbstractCommonSingleChannelPartFactory))]
    public class Zalmevan2AbsoluteBearingVibrationSingleChannelPartFactory : AbstractVibrationSingleChannelPartFactory
    {
        [ImportingConstructor]
        public Zalmevan2AbsoluteBearingVibrationSingleChannelPartFactory(IEventAggregator eventAggregator)
        : base("CommonProfileModule", "lblAbsoluteBearingVibration", "Zalmevan2AbsoluteBearingVibration", "0.0")
        {
            // Rebuilding on the UI thread keeps the label text in step with the current language
            // after each culture change.
            eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);
            SetSupportedEvaluations();
        }

        private void OnCurrentCultureChanged(string culture)
        {
            SetSupportedEvaluations();
        }

        public override AbstractSingleChannelPart Create(byte channelNo, AbstractDigitalInViewModel _feederDi)
        {
            return new Zalmevan2AbsoluteBearingVibrationSingleChannelPart(channelNo, _feederDi);
        }

        public override bool SupportsDevice(IWendyDevice device)
        {
            // A device matches if its type equals either the Zalmevan2 monitor type or the HW8
            // monitor type; a null device passes a null type instead of throwing here.
            return (new Zalmevan2MonitorDeviceType()).DeviceTypeEqual(device?.DeviceType) || (new Zalmevan2HW8MonitorDeviceType()).DeviceTypeEqual(device?.DeviceType);
        }

        /// <summary>
        /// The nine labels cover 0-P, P-P and RMS for acceleration, velocity and displacement, in
        /// the same order as the acquisition mapping, joined with ", " and without a trailing
        /// separator.
        /// </summary>
        public void SetSupportedEvaluations()
        {
            // Any entry that is not a string becomes null through "as" and is joined as empty
            // text.
            var resDic = ServiceLocator.Current.GetInstance<Ii18nManager>().GetResourceDictionary("CommonProfileModule");

            List<string> supevals = new List<string>();


            supevals.Add(resDic["lblAcceleration0P"] as string);
            supevals.Add(resDic["lblAccelerationPP"] as string);
            supevals.Add(resDic["lblAccelerationRMS"] as string);

            supevals.Add(resDic["lblVelocity0P"] as string);
            supevals.Add(resDic["lblVelocityPP"] as string);
            supevals.Add(resDic["lblVelocityRMS"] as string);

            supevals.Add(resDic["lblDisplacement0P"] as string);
            supevals.Add(resDic["lblDisplacementPP"] as string);
            supevals.Add(resDic["lblDisplacementRMS"] as string);

            string supevalstr = "";
            foreach (string s in supevals)
            {
                supevalstr += s + ", ";
            }
            // The list always holds nine entries, so the text is at least 18 characters; for
            // example "a, b, " loses its last two characters and becomes "a, b".
            supevalstr = supevalstr.Substring(0, supevalstr.Length - 2);

            SupportedEvaluations = supevalstr;
        }
    }
}
