/*
 * Factory exported through MEF, so it is discovered as a single channel part factory. It decides
 * whether a container's basic info block matches this part for a channel, creates channel parts,
 * and limits support to two monitor card device types. It also builds a localized, comma-separated
 * list of supported evaluations. That list is built in the constructor and rebuilt on the UI
 * thread whenever the culture-changed event fires, so it follows the current language.
 */
using DravaRia.AtgCommunication;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using DixonBaseInterface;
using DixonProfileModule.Interfaces;
using Prism.Events;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using WendyBaseInterface;
using WendyBaseInterface.WendyProfil;
using WendyProfileModule;


namespace DixonProfileModule.ProfileDixon.Dual.RelativeShaftVibrationLF
{
    [Export(typeof(AbstractCommonSingleChannelPartFactory))]
    public class RelativeShaftVibrationLFSingleChannelPartFactory : AbstractVibrationSingleChannelPartFactory
    {
        [ImportingConstructor]
        public RelativeShaftVibrationLFSingleChannelPartFactory(IEventAggregator eventAggregator) : base("TorvoZo", "lblRelativShaftVibrationLF", RelativeShaftVibrationLFSingleChannelPart.PROFILE_PART_NAME, RelativeShaftVibrationLFSingleChannelPart.PROFILE_PART_VERSION_0_2)
        {
            eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);
            SetSupportedEvaluations();
        }

        private void OnCurrentCultureChanged(string culture)
        {
            SetSupportedEvaluations();
        }

        public override bool FitsToConfig(byte channelNo, AtgContainer configContainer)
        {
            // Basic info is looked up at (10, 1); a null block gives false rather than an
            // exception.
            BasisInfo basicInfo = configContainer.GetBlock<BasisInfo>(10, 1);
            if (basicInfo != null)
            {
                var version = basicInfo.GetValue<string>(AbstractSingleChannelPartFactory.GetProfilePartVersionPath(channelNo));
                string profilePartName = basicInfo.GetValue<string>(AbstractSingleChannelPartFactory.GetProfilePartNamePath(channelNo));
                // A match needs the stored name to equal ProfilePartName and the version to be
                // 0.0, 0.1 or 0.2; e.g. a matching name with version 0.3 gives false.
                if (profilePartName == ProfilePartName && RelativeShaftVibrationLFSingleChannelPart.IsValidProfileVersion(version))
                {
                    return true;
                }
            }
            return false;
        }

        public override string ProfilePartName4Remoting
        {
            // Only the remoting name swaps "RelativShaft" for "RelativeShaft"; the name passed to
            // the base constructor would become "VelneriaRelativeShaftVibrationLF".
            get { return base.ProfilePartName.Replace("RelativShaft", "RelativeShaft"); }
        }

        public override AbstractCommonSingleChannelPart Create(byte channelNo, AbstractDigitalInViewModel _feederDi, IBasicOperationModeSettings _basicFeeder)
        {
            return new RelativeShaftVibrationLFSingleChannelPart(channelNo, _feederDi, _basicFeeder);
        }

        public override bool SupportsDevice(IWendyDevice device)
        {
            // Both monitor card types are accepted; any other device type gives false.
            if (new DixonMonitorCardDeviceType().DeviceTypeEqual(device?.DeviceType))
            {
                return true;
            }
            if (new DixonMonitorCardHW8DeviceType().DeviceTypeEqual(device?.DeviceType))
            {
                return true;
            }
            return false;
        }

        public void SetSupportedEvaluations()
        {
            // Uses the same resource key, "TorvoZo", that is passed to the base constructor.
            var resources = ServiceLocator.Current.GetInstance<Ii18nManager>().GetResourceDictionary("TorvoZo");
            List<string> items = new List<string>();

            // An entry that is not a string becomes null, and null concatenates as empty text,
            // leaving only its separator.
            items.Add(resources["lblDisplacement0P"] as string);
            items.Add(resources["lblDisplacementPP"] as string);
            items.Add(resources["lblDisplacementRMS"] as string);
            items.Add(resources["lblVoltageInput0P"] as string);
            items.Add(resources["lblVoltageInputPP"] as string);
            items.Add(resources["lblVoltageInputRMS"] as string);

            string evaluations = "";
            foreach (string item in items)
            {
                evaluations += item + ", ";
            }

            // Strips the trailing ", " left by the loop, e.g. "A, B, " becomes "A, B"; with six
            // items the string is always longer than the separator, so Substring cannot fail.
            evaluations = evaluations.Substring(0, evaluations.Length - ", ".Length);

            SupportedEvaluations = evaluations;
        }
    }
}
