using System.ComponentModel.Composition;
using DravaRia.AtgCommunication;
using ZalmevanBaseInterface;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Profile.Dual;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using Prism.Events;
using WendyBaseInterface;
using WendyProfileModule.Interfaces;
using WendyProfileModule.Output;
using CommonProfileModule.Profile;
using System;
using WendyBaseInterface.WendyProfil;
using CommonServiceLocator;
using System.Collections.Generic;
using System.Windows;

namespace CommonProfileModule.ProfileZalmevan2.Dual.Eccentricity
{
    /// <summary>
    /// Exzentrizität Dual
    /// </summary>
    [Export(typeof(AbstractCommonSingleChannelPartFactory))]
    public class EccentricitySingleChannelPartFactory : AbstractCommonSingleChannelPartFactory
    {
        /// <summary>
        /// Importierender Konstruktor
        /// </summary>
        /// <param name="eventAggregator"></param>
        [ImportingConstructor]
        public EccentricitySingleChannelPartFactory(IEventAggregator eventAggregator)
            : base("CommonProfileModule", "lblEccentricity", "Zalmevan2Eccentricity", "0.0")
        {
            // register on culture change event
            eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, ThreadOption.UIThread);

            // get supported evaluations to be displayed in ui
            SetSupportedEvaluations();
        }

        /// <summary>
        /// Diese Methode behandelt das Ereignis, wenn die aktuelle Kultur geändert wurde.
        /// Es wird für die Einschränkung der Bewertung für Rundlaufmessung verwendet, der Bewertung ist abhängig dert Sprache: "Min / Max / Peak-Peak"
        /// </summary>
        /// <param name="culture">Die Kultur</param>
        private void OnCurrentCultureChanged(string culture)
        {
            // The evaluation names are localized text, so they must be rebuilt whenever the
            // culture changes or the UI keeps showing the old language.
            SetSupportedEvaluations();
        }

        /// <summary>
        /// Diese Methode erstellt einen neuen Profil-Teil
        /// </summary>
        /// <param name="channelNo">Die Nummer des Kanals</param>
        /// <param name="_feederDi">Die Speisung digital input </param>
        /// <returns>Der Profil-Teil </returns>
        public override AbstractSingleChannelPart Create(byte channelNo, AbstractDigitalInViewModel _feederDi)
        {
            return new EccentricitySingleChannelPart(channelNo, _feederDi);
        }

        /// <summary>
        /// Diese Methode definiert aus das Gerät unterstützt
        /// </summary>
        /// <param name="device">Die Vorrichtung</param>
        /// <returns>WAHR, wenn das Gerät unterstützt </returns>
        public override bool SupportsDevice(IWendyDevice device)
        {
            // A null device passes a null device type to both checks; either of the two monitor
            // types is accepted.
            return new Zalmevan2MonitorDeviceType().DeviceTypeEqual(device?.DeviceType) ||
                   new Zalmevan2HW8MonitorDeviceType().DeviceTypeEqual(device?.DeviceType);
        }

        /// <summary>
        /// Diese Methode definiert aus das Gerät anpasst aus der Konfiguration 
        /// </summary>
        /// <param name="channelNo">Die Nummer des Kanals </param>
        /// <param name="configContainer">Die Konfiguration als Container </param>
        /// <returns>WAHR, wenn das Gerät anpasst </returns>
        public override bool FitsToConfig(byte channelNo, AtgContainer configContainer)
        {
            var versionKey = string.Format("ProfilePart{0}Version", channelNo);
            var nameKey = string.Format("ProfilePart{0}Name", channelNo);
            // Block (10, 1) must exist; if it is missing the configuration is not accepted. The
            // keys are per channel, so channel 2 reads "ProfilePart2Version" and
            // "ProfilePart2Name".
            var basisInfo = configContainer.GetBlock<BasisInfo>(10, 1);
            // Both the version and the name must match exactly; a matching name with another
            // version is rejected.
            if (basisInfo != null
                && basisInfo.GetValue<string>(versionKey) == EccentricitySingleChannelPart.PROFILE_PART_VERSION
                && basisInfo.GetValue<string>(nameKey) == EccentricitySingleChannelPart.PROFILE_PART_NAME)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Diese Methode setzt unterstützte Bewertungen
        /// </summary>
        public void SetSupportedEvaluations()
        {
            ResourceDictionary i18nDictionary = ServiceLocator.Current.GetInstance<Ii18nManager>().GetResourceDictionary("CommonProfileModule");
            List<string> nameStrings = new List<string>
            {
            i18nDictionary["lblPeakPeak"] as string, 
            i18nDictionary["lblMinimum"] as string,
            i18nDictionary["lblMaximum"] as string
            };
            string localizedNames = "";
            foreach (string nameString in nameStrings) { localizedNames = localizedNames + nameString + ", "; }
            // The list always has three entries, so there is always a trailing ", " to cut; for
            // example "A, B, C, " becomes "A, B, C".
            localizedNames = localizedNames.Substring(0, localizedNames.Length - 2);

            // SupportedEvaluations holds a single display string, not a list.
            base.SupportedEvaluations = localizedNames;
        }
    }
}
