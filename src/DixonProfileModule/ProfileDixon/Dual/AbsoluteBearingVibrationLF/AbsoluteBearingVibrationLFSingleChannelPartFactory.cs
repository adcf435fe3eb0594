/*
 * Exports through MEF the factory that recognises and creates low-frequency absolute bearing
 * vibration channel parts for two Dixon monitor card device types. FitsToConfig inspects a stored
 * configuration's basis block for this part's name and an accepted version, and Create builds the
 * part when it matches. The comma-separated SupportedEvaluations text is built from localized
 * labels at construction and rebuilt whenever the culture-changed event fires.
 */
namespace DixonProfileModule.ProfileDixon.Dual.AbsoluteBearingVibrationLF
{
	using System.Collections.Generic;
	using System.ComponentModel.Composition;

	using DravaRia.AtgCommunication;
	using CommonServiceLocator;
	using CommonUIInterface.I18n;
	using CommonUIInterfaces.I18n;
	using Prism.Events;
	using WendyBaseInterface.WendyProfil;
	using WendyBaseInterface.WendyProfile;

	using DixonBaseInterface;
	using global::DixonProfileModule.Interfaces;

	using WendyProfileModule;





	[Export(typeof(AbstractCommonSingleChannelPartFactory))]
    public class AbsoluteBearingVibrationLFSingleChannelPartFactory : AbstractVibrationSingleChannelPartFactory
    {
        [ImportingConstructor]
        public AbsoluteBearingVibrationLFSingleChannelPartFactory(IEventAggregator eventAggregator)
            : base("DixonProfileModule", "lblAbsoluteBearingVibrationLF",
                AbsoluteBearingVibrationLFSingleChannelPart.PROFILE_PART_NAME, AbsoluteBearingVibrationLFSingleChannelPart.PROFILE_PART_VERSION_0_2)
        {
            // The subscription uses the UI thread, so each rebuild after a culture change runs
            // there. The first build follows right after, in the current culture.
            eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);
            SetSupportedEvaluations();

        }
        private void OnCurrentCultureChanged(string culture)
        {
            SetSupportedEvaluations();
        }

        public override bool FitsToConfig(byte channelNo, AtgContainer configContainer)
        {
            // Returns false rather than throwing when the block is absent. The part's own
            // ReadPartMetaDataFromContainer later applies the same name and version test.
            BasisInfo info = configContainer.GetBlock<BasisInfo>(10, 1);
            if (info != null)
            {
                string profVersionSensorPath = AbstractSingleChannelPartFactory.GetProfilePartVersionPath(channelNo);
                string profNamePath = AbstractSingleChannelPartFactory.GetProfilePartNamePath(channelNo);
                if (info.GetValue<string>(profNamePath) == ProfilePartName &&
                    AbsoluteBearingVibrationLFSingleChannelPart.IsValidProfileVersion(info.GetValue<string>(profVersionSensorPath)))
                    return true;
            }
            return false;
        }

        public override AbstractCommonSingleChannelPart Create(byte channelNo, AbstractDigitalInViewModel _feederDI, IBasicOperationModeSettings _basicFeeder)
        {
            return new AbsoluteBearingVibrationLFSingleChannelPart(channelNo, _feederDI, _basicFeeder);
        }

        public override bool SupportsDevice(WendyBaseInterface.IWendyDevice device)
        {
            // Creates a new device-type object for each comparison and accepts either of the two
            // card types.
            return new DixonMonitorCardDeviceType().DeviceTypeEqual(device.DeviceType) || new DixonMonitorCardHW8DeviceType().DeviceTypeEqual(device.DeviceType);
        }
        public void SetSupportedEvaluations()
        {
            // Resolved anew from the service locator on every call rather than cached.
            var resource = CommonServiceLocator.ServiceLocator.Current.GetInstance<Ii18nManager>().GetResourceDictionary("DixonProfileModule");

            List<string> evaluations = new List<string>();
            // The order of these additions is the order in the result. A label that is not a
            // string becomes null through the as operator, and concatenation treats null as empty,
            // which leaves a blank entry between commas.
            evaluations.Add(resource["lblAcceleration0P"] as string);
            evaluations.Add(resource["lblAccelerationPP"] as string);
            evaluations.Add(resource["lblAccelerationRMS"] as string);
            evaluations.Add(resource["lblVelocity0P"] as string);
            evaluations.Add(resource["lblVelocityPP"] as string);
            evaluations.Add(resource["lblVelocityRMS"] as string);
            evaluations.Add(resource["lblDisplacement0P"] as string);
            evaluations.Add(resource["lblDisplacementPP"] as string);
            evaluations.Add(resource["lblDisplacementRMS"] as string);
            evaluations.Add(resource["lblVoltageInput0P"] as string);
            evaluations.Add(resource["lblVoltageInputPP"] as string);
            evaluations.Add(resource["lblVoltageInputRMS"] as string);
            string result = "";
            foreach (var item in evaluations)
            {
                result = result + item + ", ";
            }
            // Drops the trailing separator: for labels A and B the loop builds "A, B, " and this
            // keeps "A, B". It relies on the list never being empty, which the twelve fixed
            // entries guarantee.
            result = result.Substring(0, result.Length - 2);
            SupportedEvaluations = result;
        }
    }
}
