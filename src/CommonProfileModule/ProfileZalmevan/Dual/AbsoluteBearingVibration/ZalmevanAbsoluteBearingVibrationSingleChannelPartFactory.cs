/*
 * Registers, through an MEF export, the factory that creates absolute bearing vibration channel
 * parts for Zalmevan monitor devices. On construction it builds SupportedEvaluations, a
 * comma-separated list of nine localized evaluation names. It rebuilds that list on the UI thread
 * whenever the current culture changes, so the text follows the selected language.
 */
namespace CommonProfileModule.ProfileZalmevan.Dual.AbsoluteBearingVibration
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Windows;

    using CommonDeviceInterfaces.Device;

    using CommonServiceLocator;

    using global::CommonProfileModule.Profile;
    using global::CommonProfileModule.Profile.Dual;

    using CommonUIInterfaces.I18n;
    using CommonUIInterface.I18n;
    
    using ZalmevanBaseInterface;

    using Prism.Events;

    using WendyBaseInterface;
    using WendyBaseInterface.WendyProfil;

    /// <summary>
    /// Absolut Lagerschwingung
    /// </summary>
    [Export(typeof(AbstractCommonSingleChannelPartFactory))]
    public class ZalmevanAbsoluteBearingVibrationSingleChannelPartFactory : AbstractVibrationSingleChannelPartFactory
    {
        /// <summary>
        /// The third base argument repeats the literal of
        /// ZalmevanAbsoluteBearingVibrationSingleChannelPart.PROFILE_PART_NAME, while the version
        /// is read from that class's constant.
        /// </summary>
        [ImportingConstructor]
        public ZalmevanAbsoluteBearingVibrationSingleChannelPartFactory(IEventAggregator eventAggregator)
            : base("CommonProfileModule", "lblAbsoluteBearingVibration", "ZalmevanAbsoluteBearingVibration", ZalmevanAbsoluteBearingVibrationSingleChannelPart.PROFILE_PART_VERSION)
        {
            
            // The handler runs on the UI thread and ignores its culture string; the labels are
            // read again from the resource dictionary on each call.
            eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);
            this.SetSupportedEvaluations();
            
        }

        private void OnCurrentCultureChanged(string culture)
        {
            this.SetSupportedEvaluations();
        }

        public override AbstractSingleChannelPart Create(byte channelNo, AbstractDigitalInViewModel _feederDI)
        {
            return new ZalmevanAbsoluteBearingVibrationSingleChannelPart(channelNo, _feederDI);
        }

        public override bool SupportsDevice(IWendyDevice device)
        {
            // The null-conditional hands a null DeviceType to DeviceTypeEqual when device is null,
            // instead of throwing here.
            return new ZalmevanMonitorDeviceType().DeviceTypeEqual(device?.DeviceType);
        }

        public void SetSupportedEvaluations()
        {
            ResourceDictionary resourceDict =
                ServiceLocator.Current.GetInstance<Ii18nManager>().GetResourceDictionary("CommonProfileModule");
            List<string> evaluationList = new List<string>();
            evaluationList.Add(resourceDict["lblAcceleration0P"] as string);
            evaluationList.Add(resourceDict["lblAccelerationPP"] as string);
            evaluationList.Add(resourceDict["lblAccelerationRMS"] as string);
            evaluationList.Add(resourceDict["lblVelocity0P"] as string);
            evaluationList.Add(resourceDict["lblVelocityPP"] as string);
            evaluationList.Add(resourceDict["lblVelocityRMS"] as string);
            evaluationList.Add(resourceDict["lblDisplacement0P"] as string);
            evaluationList.Add(resourceDict["lblDisplacementPP"] as string);
            evaluationList.Add(resourceDict["lblDisplacementRMS"] as string);
            // The loop appends ", " after every label, and the last two characters are then cut
            // off. For labels A and B this gives "A, B, ", trimmed to "A, B". The list always has
            // nine entries, so the string is never shorter than the two characters removed.
            string evalutionsString = "";
            foreach (string item in evaluationList)
            {
                evalutionsString += item + ", ";
            }
            evalutionsString = evalutionsString.Substring(0, evalutionsString.Length - 2);
            this.SupportedEvaluations = evalutionsString;
        }
    }
}
