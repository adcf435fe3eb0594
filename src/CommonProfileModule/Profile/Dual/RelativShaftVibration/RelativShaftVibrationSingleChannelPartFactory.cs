/*
 * Exports through MEF a factory that builds relative shaft vibration channel parts for devices
 * matching WendyMonitorDeviceType. It also keeps a localized, comma-separated list of supported
 * evaluations current by rebuilding it at each culture change.
 */
using CommonDAVFramework.ViewModel;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Profile;
using CommonServiceLocator;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using Prism.Events;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using WendyBaseInterface;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;

namespace CommonProfileModule.Profile.Dual.RelativShaftVibration
{
    [Export(typeof(AbstractCommonSingleChannelPartFactory))]
    public class RelativShaftVibrationSingleChannelPartFactory : AbstractVibrationSingleChannelPartFactory
    {
        [ImportingConstructor]
        public RelativShaftVibrationSingleChannelPartFactory(IEventAggregator eventAggregator) : base("CommonProfileModule", "lblRelativShaftVibration", "WendyRelativShaftVibration", "0.0")
        {
            // Handled on the UI thread; the list is also built once here, so it exists before any
            // culture change.
            eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);
            SetSupportedEvaluations();
        }

        private void OnCurrentCultureChanged(string culture)
        {
            SetSupportedEvaluations();
        }

        
        /// <summary>
        /// Changes the spelling for remoting; for example, a name of WendyRelativShaftVibration
        /// becomes WendyRelativeShaftVibration.
        /// </summary>
        public override string ProfilePartName4Remoting {
            get
            {
                return ProfilePartName.Replace("RelativShaft", "RelativeShaft");
            }
        }

        public override AbstractSingleChannelPart Create(byte channelNo, AbstractDigitalInViewModel _feederDi)
        {
            return new RelativShaftVibrationSingleChannelPart(channelNo,_feederDi);
        }

        public override bool SupportsDevice(IWendyDevice device)
        {
            // A null device passes a null DeviceType into the comparison instead of throwing here.
            return new WendyMonitorDeviceType().DeviceTypeEqual(device?.DeviceType);
        }

        /// <summary>
        /// Reads three localized labels in fixed order and joins them.
        /// </summary>
        public void SetSupportedEvaluations()
        {

            var resDic = ServiceLocator.Current.GetInstance<Ii18nManager>().GetResourceDictionary("CommonProfileModule");
            
            List<string> myEvalStrings = new List<string>();

            myEvalStrings.Add(resDic["lblDisplacement0P"] as string);
            myEvalStrings.Add(resDic["lblDisplacementPP"] as string);
            myEvalStrings.Add(resDic["lblDisplacementRMS"] as string);

            string s = "";
            foreach (var myEval in myEvalStrings)
            {
                s += myEval + ", ";
            }
            // Drops the trailing separator: labels A, B and C give "A, B, C, " and then "A, B, C".
            // Three entries always leave at least six characters to cut from, and a non-string
            // label contributes only ", ".
            s = s.Substring(0, s.Length - 2);

            this.SupportedEvaluations = s;
        }
    }
}
