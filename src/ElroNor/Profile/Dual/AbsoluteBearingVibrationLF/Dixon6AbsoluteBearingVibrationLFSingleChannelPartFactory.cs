/*
 * Registers the Dixon6 low-frequency absolute bearing vibration part with MEF as an
 * AbstractCommonSingleChannelPartFactory. The factory decides three things: whether a channel's
 * stored metadata belongs to this part, whether a device is a Dixon6 monitor card, and how to
 * create the part for a channel. It also keeps SupportedEvaluations as one localized,
 * comma-separated text. That text is rebuilt at construction and again on each culture change.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using CommonUIInterfaces.I18n;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Dual;
using Prism.Events;
using WendyBaseInterface.WendyProfil;

namespace ElroNor.Profile.Dual.AbsoluteBearingVibrationLF
{
    [Export(typeof(AbstractCommonSingleChannelPartFactory))]
    public class Dixon6AbsoluteBearingVibrationLFSingleChannelPartFactory : AbstractVibrationSingleChannelPartFactory
    {
        private readonly Ii18nManager _i18nManager;

        /// <summary>
        /// The manager must be stored before SetSupportedEvaluations runs, because that method
        /// reads it.
        /// </summary>
        [ImportingConstructor]
        public Dixon6AbsoluteBearingVibrationLFSingleChannelPartFactory(IEventAggregator eventAggregator, Ii18nManager i18nManager)
            : base("ElroNor", "lblAbsoluteBearingVibrationLF", Dixon6AbsoluteBearingVibrationLFSingleChannelPart.PROFILE_PART_NAME_DIXON6, Dixon6AbsoluteBearingVibrationLFSingleChannelPart.PROFILE_PART_VERSION_DIXON6)
        {
            _i18nManager = i18nManager;
            // Culture change events are handled on the UI thread, so the evaluation text is
            // rebuilt in the newly selected language.
            eventAggregator.GetEvent<CommonUIInterface.I18n.CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);

            SetSupportedEvaluations();
        }

        private void OnCurrentCultureChanged(string culture)
        {
            SetSupportedEvaluations();
        }

        /// <summary>
        /// Returns true only when the metadata block exists and the channel's stored part name
        /// equals ProfilePartName. The stored version must also pass the part's exact "0.0" check.
        /// A missing block gives false rather than an exception.
        /// </summary>
        public override bool FitsToConfig(byte channelNo, DravaRia.AtgCommunication.AtgContainer configContainer)
        {
            var basicInfo = configContainer.GetBlock<DravaRia.AtgCommunication.BasisInfo>(DravaRia.AtgCommunication.BlockAddress.COMPONENT_METADATA, 1);
            if (basicInfo != null)
            {
                var profileVersion = basicInfo.GetValue<string>(AbstractSingleChannelPartFactory.GetProfilePartVersionPath(channelNo));
                if (basicInfo.GetValue<string>(AbstractSingleChannelPartFactory.GetProfilePartNamePath(channelNo)) == ProfilePartName &&
                    Dixon6AbsoluteBearingVibrationLFSingleChannelPart.IsValidProfileVersion(profileVersion))
                {
                    return true;
                }
            }
            return false;

        }

        public override AbstractCommonSingleChannelPart Create(byte channelNo, AbstractDigitalInViewModel _feederDi, IBasicOperationModeSettings _basicFeeder)
        {
            return new Dixon6AbsoluteBearingVibrationLFSingleChannelPart(channelNo, _feederDi, _basicFeeder);
        }



        /// <summary>
        /// Accepts both the standard Dixon6 monitor card device type and the HW8 variant. The
        /// device's type is passed through null-conditionally.
        /// </summary>
        public override bool SupportsDevice(WendyBaseInterface.IWendyDevice device)
        {
            return new Dixon6BaseInterface.Dixon6MonitorCardDeviceType().DeviceTypeEqual(device?.DeviceType) || new Dixon6BaseInterface.Dixon6MonitorCardHW8DeviceType().DeviceTypeEqual(device?.DeviceType);
        }

        /// <summary>
        /// Looks up twelve labels in the "ElroNor" resource dictionary: acceleration, velocity,
        /// displacement and voltage input, each as 0-P, P-P and RMS. It joins them with ", ".
        /// </summary>
        public void SetSupportedEvaluations()
        {
            var res = _i18nManager.GetResourceDictionary("ElroNor");

            var evaluationKeys = new List<string>
            {
                res["lblAcceleration0P"] as string,
                res["lblAccelerationPP"] as string,
                res["lblAccelerationRMS"] as string,

                res["lblVelocity0P"] as string,
                res["lblVelocityPP"] as string,
                res["lblVelocityRMS"] as string,

                res["lblDisplacement0P"] as string,
                res["lblDisplacementPP"] as string,
                res["lblDisplacementRMS"] as string,

                res["lblVoltageInput0P"] as string,
                res["lblVoltageInputPP"] as string,
                res["lblVoltageInputRMS"] as string
            };

            var supportedEvaluations = "";

            foreach (string evaluation in evaluationKeys)
            {
                supportedEvaluations += evaluation + ", ";
            }
            // The loop leaves a trailing ", ", which is cut off here. For example, "A, B, "
            // becomes "A, B". The list always has twelve entries, so the string is never shorter
            // than two characters.
            supportedEvaluations = supportedEvaluations.Substring(0, supportedEvaluations.Length - 2);
            SupportedEvaluations = supportedEvaluations;
        }
    }
}
