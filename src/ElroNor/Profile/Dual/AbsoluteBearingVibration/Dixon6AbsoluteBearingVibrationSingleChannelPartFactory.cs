/*
 * Creates the single-channel part for the absolute bearing vibration profile and checks whether a
 * stored configuration container matches it, using the part name and version recorded for the
 * channel. It reports support only for the two monitor card device types. It also keeps
 * SupportedEvaluations as one comma-separated string of localized evaluation labels. That string
 * is built in the constructor and rebuilt on the UI thread each time the culture-changed event
 * fires, so the label text follows the current language.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using DravaRia.AtgCommunication;
using CommonDeviceInterfaces.Device;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using Dixon6BaseInterface;
using ElroNor.Profile.Dual.AbsoluteBearingVibrationLF;
using DixonBaseInterface;
using DixonProfileModule;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Dual;
using DixonProfileModule.ProfileDixon.Dual.AbsoluteBearingVibrationLF;
using Prism.Events;
using WendyBaseInterface;
using WendyBaseInterface.WendyProfil;

namespace ElroNor.Profile.Dual.AbsoluteBearingVibration
{
    [Export(typeof(AbstractCommonSingleChannelPartFactory))]
    public class Dixon6AbsoluteBearingVibrationSingleChannelPartFactory : AbstractVibrationSingleChannelPartFactory
    {
        [ImportingConstructor]
        public Dixon6AbsoluteBearingVibrationSingleChannelPartFactory(IEventAggregator eventAggregator, Ii18nManager i18nManager) : base("ElroNor", "lblAbsoluteBearingVibration", "Dixon6AbsoluteBearingVibration", "0.0")
        {
            // Must be assigned before the subscription and the first SetSupportedEvaluations call
            // below, because that method reads _i18nManager straight away.
            _i18nManager = i18nManager;

            // ThreadOption.UIThread makes the handler run on the UI thread, so the resource lookup
            // and the SupportedEvaluations update happen there after each culture change.
            eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(this.OnCurrentCultureChanged, ThreadOption.UIThread);
            SetSupportedEvaluations();
        }

        private void OnCurrentCultureChanged(string culture)
        {
            SetSupportedEvaluations();
        }

        private readonly Ii18nManager _i18nManager;

        /// <summary>
        /// The channel number and feeder settings are passed through unchanged, and each call
        /// returns a new part instance.
        /// </summary>
        public override AbstractCommonSingleChannelPart Create(byte channelNo, AbstractDigitalInViewModel _feederDi, IBasicOperationModeSettings _basicFeeder)
        {
            return new Dixon6AbsoluteBearingVibrationSingleChannelPart(channelNo, _feederDi, _basicFeeder);
        }

        /// <summary>
        /// Diese Methode prüft, ob der Mulitchannel-Peek-Block zum abstrakten AbsoluteBearingVibration-Profil passt. Dabei wird verglichen,
        /// ob die PartName und PartVersion identisch sind.
        /// </summary>
        /// <param name="configContainer">Multichannel-Peek-Block</param>
        /// <returns>true wenn das Profil zum Kanal passt, ansonsten false</returns>
        public override bool FitsToConfig(byte channelNo, AtgContainer configContainer)
        {
            // When the container has no such block, the result is null and the method returns
            // false.
            BasisInfo profilePartInfo = configContainer.GetBlock<BasisInfo>((byte)10, (byte)1);

            if (profilePartInfo != null)
            {
                // Both conditions must hold: the stored name must equal ProfilePartName, and the
                // stored version must pass the part class's IsValidProfileVersion check.
                string profilePartVersion = profilePartInfo.GetValue<string>(AbstractSingleChannelPartFactory.GetProfilePartVersionPath(channelNo));
                if (profilePartInfo.GetValue<string>(AbstractSingleChannelPartFactory.GetProfilePartNamePath(channelNo)) == ProfilePartName)
                    if (Dixon6AbsoluteBearingVibrationSingleChannelPart.IsValidProfileVersion(profilePartVersion))
                        return true;
            }
            return false;
        }

        public override bool SupportsDevice(IWendyDevice device)
        {
            // Returns true when the device type equals either of the two monitor card types. The
            // device itself is not inspected beyond its DeviceType.
            return new Dixon6MonitorCardDeviceType().DeviceTypeEqual(device?.DeviceType) || new Dixon6MonitorCardHW8DeviceType().DeviceTypeEqual(device?.DeviceType);
        }

        public void SetSupportedEvaluations()
        {
            // Each lookup uses "as string", so a missing or non-string entry becomes null. Because
            // concatenating null gives an empty string, that entry leaves an empty slot between
            // two commas.
            System.Windows.ResourceDictionary resources = _i18nManager.GetResourceDictionary("ElroNor");
            List<string> listEvaluations = new List<string>();
            listEvaluations.Add(resources[@"lblAcceleration0P"] as string);
            listEvaluations.Add(resources[@"lblAccelerationPP"] as string);
            listEvaluations.Add(resources[@"lblAccelerationRMS"] as string);
            listEvaluations.Add(resources[@"lblVelocity0P"] as string);
            listEvaluations.Add(resources[@"lblVelocityPP"] as string);
            listEvaluations.Add(resources[@"lblVelocityRMS"] as string);

            listEvaluations.Add(resources[@"lblDisplacement0P"] as string);
            listEvaluations.Add(resources[@"lblDisplacementPP"] as string);
            listEvaluations.Add(resources[@"lblDisplacementRMS"] as string);

            listEvaluations.Add(resources[@"lblVoltageInput0P"] as string);
            listEvaluations.Add(resources[@"lblVoltageInputPP"] as string);
            listEvaluations.Add(resources[@"lblVoltageInputRMS"] as string);

            string supportedEvaluations = "";

            foreach (string evaluation in listEvaluations)
            {
                supportedEvaluations += evaluation + ", ";
            }
            // Cuts the ", " added after the last label, so "A, B, " becomes "A, B". The list
            // always holds twelve entries, so the string is never shorter than two characters
            // here.
            supportedEvaluations = supportedEvaluations.Substring(0, supportedEvaluations.Length - 2);
            SupportedEvaluations = supportedEvaluations;
        }
    }
}
