/*
 * Decides whether a configured channel belongs to the relative shaft vibration profile part on
 * Dixon6 monitor cards, creates that part, and publishes a localized, comma-separated list of the
 * evaluations it supports. The list is built once at construction and rebuilt on every culture
 * change, so SupportedEvaluations follows the current UI language. FitsToConfig, SupportsDevice
 * and Create are independent of each other; only the evaluations text is shared state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using CommonDeviceInterfaces.Device;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using DixonBaseInterface;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Dual;
using Dixon6BaseInterface;
using Prism.Events;
using WendyBaseInterface;
using WendyBaseInterface.WendyProfil;
namespace ElroNor.Profile.Dual.RelativeShaftVibration
{
    /// <summary>
    /// The MEF export registers this factory under the common single-channel factory contract, so
    /// it is found alongside the other factories of that type.
    /// </summary>
    [Export(typeof(AbstractCommonSingleChannelPartFactory))]
    public class Dixon6RelativeShaftVibrationSingleChannelPartFactory : AbstractVibrationSingleChannelPartFactory
    {
        private readonly Ii18nManager _i18nManager;

        [ImportingConstructor]
        public Dixon6RelativeShaftVibrationSingleChannelPartFactory(IEventAggregator eventAggregator, Ii18nManager i18nManager) : base("ElroNor", "lblRelativShaftVibration", "Dixon6RelativeShaftVibration", "0.0")
        {
            // Assigned before SetSupportedEvaluations runs below, because that method reads
            // _i18nManager.
            _i18nManager = i18nManager;
            // The handler runs on the UI thread; the direct call that follows fills
            // SupportedEvaluations before any culture change occurs.
            eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);
		    SetSupportedEvaluations();
        }

        private void OnCurrentCultureChanged(string culture)
        {
            SetSupportedEvaluations();
        }

        public override bool FitsToConfig(byte channelNo, AtgContainer configContainer)
        {
            // A missing block at address (10, 1) makes the method return false.
            var singleChannelBi = configContainer.GetBlock<BasisInfo>(10, 1);
            // A match needs the channel's profile-part name to equal ProfilePartName and the
            // version stored at that channel's version path to pass IsValidProfileVersion.
            return singleChannelBi != null && singleChannelBi.GetValue<string>(AbstractSingleChannelPartFactory.GetProfilePartNamePath(channelNo)) == ProfilePartName && Dixon6RelativeShaftVibrationSingleChannelPart.IsValidProfileVersion(singleChannelBi.GetValue<string>(AbstractSingleChannelPartFactory.GetProfilePartVersionPath(channelNo)));
        }

        public override AbstractCommonSingleChannelPart Create(byte channelNo, AbstractDigitalInViewModel feederDi, IBasicOperationModeSettings basicFeeder)
        {
            return new Dixon6RelativeShaftVibrationSingleChannelPart(channelNo, feederDi, basicFeeder);
        }

        public override bool SupportsDevice(IWendyDevice device)
        {
            return new Dixon6MonitorCardDeviceType().DeviceTypeEqual(device?.DeviceType) || new Dixon6MonitorCardHW8DeviceType().DeviceTypeEqual(device?.DeviceType);
        }

        public void SetSupportedEvaluations()
	    {
		    var resources = _i18nManager.GetResourceDictionary("ElroNor");
		
		    // A resource key that is missing or not a string yields null here, and the
		    // concatenation below turns null into an empty entry.
		    var evaluations = new List<string>
		    {
			    resources["lblDisplacement0P"] as string,
			    resources["lblDisplacementPP"] as string,
			    resources["lblDisplacementRMS"] as string,

			    resources["lblVoltageInput0P"] as string,
			    resources["lblVoltageInputPP"] as string,
			    resources["lblVoltageInputRMS"] as string
		    };

		    var supportedEvaluations = "";

		    foreach (var text in evaluations)
		    {
			    supportedEvaluations += text + ", ";
		    }

		    // Drops the trailing ", " left by the loop; for example "A, B, " becomes "A, B". The
		    // list always has six entries, so the string is at least two characters long.
		    supportedEvaluations = supportedEvaluations.Substring(0, (supportedEvaluations.Length - 2));

		    SupportedEvaluations = supportedEvaluations;
	    }

        public override string ProfilePartName4Remoting
        {
            // Only the spelling differs for remoting; for example "xRelativShaftVibration" becomes
            // "xRelativeShaftVibration".
            get { return ProfilePartName.Replace("RelativShaft", "RelativeShaft"); }
        }
    }
}
