/*
 * Creates the Dixon5 low-frequency absolute bearing vibration single-channel part and is exported
 * to MEF for that role. It recognizes a channel in a configuration when that channel's part name
 * and version paths in the metadata block match. It supports two Dixon5 monitor card device types.
 * It also keeps a localized list of twelve supported evaluations, refreshed on every culture
 * change through the stored i18n manager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using DravaRia.AtgCommunication;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using DixonBaseInterface;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Dual;
using log4net;

namespace JalteRo.Profile.Dual.AbsoluteBearingVibrationLF
{
    [Export(typeof(AbstractCommonSingleChannelPartFactory))]
    public class Dixon5AbsoluteBearingVibrationLFSingleChannelPartFactory : AbstractVibrationSingleChannelPartFactory
    {
        /// <summary>
        /// Held so the evaluation list can be rebuilt from current-culture resources after
        /// construction.
        /// </summary>
        readonly CommonUIInterfaces.I18n.Ii18nManager _i18nManager;

        [ImportingConstructor]
        public Dixon5AbsoluteBearingVibrationLFSingleChannelPartFactory(Prism.Events.IEventAggregator eventAggregator,
            CommonUIInterfaces.I18n.Ii18nManager i18nManager)
            : base("JalteRo",
            "lblAbsoluteBearingVibrationLF",
            "Dixon5AbsoluteBearingVibrationLF", "0.0")
        {
            _i18nManager = i18nManager;
            eventAggregator.GetEvent<CommonUIInterface.I18n.CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, Prism.Events.ThreadOption.PublisherThread);
            SetSupportedEvaluations();
        }

        private void OnCurrentCultureChanged(string culture)
        {
            SetSupportedEvaluations();
        }

        /// <summary>
        /// The name and version paths are built per channel, so each channel is matched separately.
        /// Unlike the profile factory, there is no PathExist check before the values are read. A
        /// missing metadata block returns false.
        /// </summary>
        public override bool FitsToConfig(byte channelNo, AtgContainer configContainer)
        {
            var basisInfo = configContainer.GetBlock<BasisInfo>((byte)BlockAddress.COMPONENT_METADATA, 1);
            if (basisInfo != null)
            {
                var profileVersion = basisInfo.GetValue<string>(GetProfilePartVersionPath(channelNo));
                if (basisInfo.GetValue<string>(GetProfilePartNamePath(channelNo)) == ProfilePartName
                    && Dixon5AbsoluteBearingVibrationLFSingleChannelPart.IsValidProfileVersion(profileVersion))
                {
                    return true;
                }
            }
            return false;
        }

        public override AbstractCommonSingleChannelPart Create(byte channelNo, AbstractDigitalInViewModel _feederDI,
            IBasicOperationModeSettings _basicFeeder)
        {
            // Channel number and feeder objects are passed straight through without validation.
            return new Dixon5AbsoluteBearingVibrationLFSingleChannelPart(channelNo, _feederDI, _basicFeeder);
        }

        public override bool SupportsDevice(WendyBaseInterface.IWendyDevice device)
        {
            return ((new ObriVex.Dixon5MonitorCardDeviceType()).DeviceTypeEqual(device?.DeviceType) ||
                   (new ObriVex.Dixon5MonitorCardHW8DeviceType()).DeviceTypeEqual(device?.DeviceType));
        }

        /// <summary>
        /// The list runs over acceleration, velocity, displacement and voltage input, each as 0P,
        /// PP and RMS, in that order.
        /// </summary>
        public void SetSupportedEvaluations()
        {
            var resources = _i18nManager.GetResourceDictionary("JalteRo");
            List<string> evaluationList = new List<string>();
            evaluationList.Add(resources["lblAcceleration0P"] as string);
            evaluationList.Add(resources["lblAccelerationPP"] as string);
            evaluationList.Add(resources["lblAccelerationRMS"] as string);
            evaluationList.Add(resources["lblVelocity0P"] as string);
            evaluationList.Add(resources["lblVelocityPP"] as string);
            evaluationList.Add(resources["lblVelocityRMS"] as string);
            evaluationList.Add(resources["lblDisplacement0P"] as string);
            evaluationList.Add(resources["lblDisplacementPP"] as string);
            evaluationList.Add(resources["lblDisplacementRMS"] as string);
            evaluationList.Add(resources["lblVoltageInput0P"] as string);
            evaluationList.Add(resources["lblVoltageInputPP"] as string);
            evaluationList.Add(resources["lblVoltageInputRMS"] as string);

            string evaluations = "";
            foreach (var item in evaluationList)
            {
                evaluations += item + ", ";
            }
            // The list always has twelve entries, so the string ends with ", " and trimming two
            // characters removes exactly that trailing separator. Joining "A", "B", … gives "A, B,
            // …".
            evaluations = evaluations.Substring(0, evaluations.Length - 2);
            SupportedEvaluations = evaluations;

        }
    }
}
