/*
 * Exports through MEF the factory for low-frequency relative shaft vibration channel parts on
 * Zalmevan monitor devices. The constructor subscribes to culture changes and fills
 * SupportedEvaluations immediately. Each later culture change rebuilds that text from the
 * localized resources. Create returns a new LF part per channel, and the remoting name swaps
 * "RelativShaft" for "RelativeShaft".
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

namespace CommonProfileModule.ProfileZalmevan.Dual.RelativShaftVibrationLF
{
    [Export(typeof(AbstractCommonSingleChannelPartFactory))]
    public class ZalmevanRelativShaftVibrationLFSingleChannelPartFactory : AbstractVibrationSingleChannelPartFactory
    {
        /// <summary>
        /// MEF calls this with the event aggregator. The version argument is the LF part's
        /// constant, so factory and part stay in step.
        /// </summary>
        [ImportingConstructor]
        public ZalmevanRelativShaftVibrationLFSingleChannelPartFactory(IEventAggregator eventAggregator)
            : base("CommonProfileModule", "lblRelativShaftVibrationLF", "ZalmevanRelativShaftVibrationLF", ZalmevanRelativShaftVibrationLFSingleChannelPart.PROFILE_PART_VERSION)
        {
            // Prism delivers the event on the UI thread because of ThreadOption.UIThread.
            eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(this.OnCurrentCultureChanged, ThreadOption.UIThread);
            // Prism events do not replay earlier publishes, so this first call is what sets the
            // text before any culture change.
            SetSupportedEvaluations();
        }

        /// <summary>
        /// The culture argument is not used; the text is rebuilt from the current resource
        /// dictionary.
        /// </summary>
        private void OnCurrentCultureChanged(string culture)
        {
            SetSupportedEvaluations();
        }

        /// <summary>
        /// The remoting name uses "RelativeShaft", so "ZalmevanRelativShaftVibrationLF" becomes
        /// "ZalmevanRelativeShaftVibrationLF".
        /// </summary>
        public override string ProfilePartName4Remoting
        {
            get
            {
                return base.ProfilePartName.Replace("RelativShaft", "RelativeShaft");
            }
        }

        public override AbstractSingleChannelPart Create(byte channelNo, AbstractDigitalInViewModel _feederDI)
        {
            // A new part is created per call; nothing is cached.
            return new ZalmevanRelativShaftVibrationLFSingleChannelPart(channelNo, _feederDI);
        }

        public override bool SupportsDevice(IWendyDevice device)
        {
            // Only Zalmevan monitor devices get this part. A null device passes a null type.
            return new ZalmevanMonitorDeviceType().DeviceTypeEqual(device?.DeviceType);
        }

        public void SetSupportedEvaluations()
        {
            // Fetched on every call, so the strings match the resource dictionary current at that
            // time.
            var res = ServiceLocator.Current.GetInstance<CommonUIInterfaces.I18n.Ii18nManager>().GetResourceDictionary("CommonProfileModule");

            List<string> sList = new List<string>();
            // A non-string value becomes null through as and concatenates as empty text.
            sList.Add(res["lblDisplacement0P"] as string);
            sList.Add(res["lblDisplacementPP"] as string);
            sList.Add(res["lblDisplacementRMS"] as string);

            string res_string = "";
            foreach (var s in sList)
            {
                res_string = res_string + s + ", ";
            }

            // Removes the trailing ", ": items A, B, C give "A, B, C, " (9 characters), cut to "A,
            // B, C". Three entries always make the string at least six characters long.
            res_string = res_string.Substring(0, res_string.Length - 2);
            this.SupportedEvaluations = res_string;
        }
    }
}
