using System;
using System.Collections.Generic;
using System.Windows;
using DravaRia.AtgCommunication;
using CommonDeviceInterface.Profile;
using WendyBaseInterface;
using WendyBaseInterface.Config;
using WendyProfileModule.Output;
using CommonUIInterfaces.I18n;
using CommonServiceLocator;
using CommonDeviceInterfaces.Device;
using System.ComponentModel.Composition;
using CommonUIInterface.I18n;

namespace CommonProfileModule.Profile.Speed
{
    /// <summary>
    /// Implementierung eines SpeedProfiles.
    /// </summary>
    public class WendyMonitorSpeedProfile : AbstractMonitorSpeedProfile
    {
        /// <summary>
        /// Profilname.
        /// </summary>
        public const string PROFILE_NAME = "WendyMonitorSpeedProfile";

        /// <summary>
        /// Profilversion.
        /// </summary>
        public const string PROFILE_VERSION = "0.0";

        /// <summary>
        /// Konstruktor.
        /// </summary>
        public WendyMonitorSpeedProfile()
        {
        }

        /// <summary>
        /// Each output offers only its own channel's speed, so its input range ends at that
        /// channel's maximum speed.
        /// </summary>
        protected override void CreateCurrentOutput()
        {
            CurrentOut1 = new AnalogOutputViewModel(1, new WendyProfileModule.Interfaces.IScalarMeasurement[] { Measurement1 });
            CurrentOut1.InputRangeMax = (float)Measurement1.Maximumspeed;
            // SetOriginals records the values just set as the baseline, so a fresh profile does
            // not report HasChanges from its own construction.
            CurrentOut1.SetOriginals();
            CurrentOut2 = new AnalogOutputViewModel(2, new WendyProfileModule.Interfaces.IScalarMeasurement[] { Measurement2 });
            CurrentOut2.InputRangeMax = (float)Measurement2.Maximumspeed;
            CurrentOut2.SetOriginals();
        }

        /// <summary>
        /// Diese Methode gibt die fuer eine Messung zur Verfuegung stehenden Sensordaten an.
        /// </summary>
        protected override void AddDataSources()
        {
            // DataSources order is what the output source lists see: channel 1, channel 2,
            // difference, direction, then "off".
            DataSources.Add(Measurement1);
            DataSources.Add(Measurement2);
            // Difference and direction are built from both channels, so Measurement1 and
            // Measurement2 must already exist when this runs.
            diff = new DiffScalarMeasurement(new WendyProfileModule.Interfaces.IScalarMeasurement[] { Measurement1, Measurement2 });
            DataSources.Add(diff);
            rotdir = new RotationalDirectionBinaryMeasurement(new WendyProfileModule.Interfaces.IScalarMeasurement[] { Measurement1, Measurement2 });
            DataSources.Add(rotdir);
            // The "off" entry lets an output be switched to no source.
            DataSources.Add(new WendyProfileModule.Interfaces.ScalarMeasurementOff());
        }

        /// <summary>
        /// Schreibt serialisierte Daten in den uebergebenen AtgContainer.
        /// </summary>
        /// <param name="configContainer">Container.</param>
        public override void WriteProfileSpecificsToContainer(AtgContainer configContainer)
        {
        }

        /// <summary>
        /// Liest die Profildaten aus den uebergebenen AtgContainer.
        /// </summary>
        /// <param name="configContainer">Container.</param>
        public override void ReadProfileSpecificsFromContainer(AtgContainer configContainer)
        {
        }

        /// <summary>
        /// Helper-Methode um Datalogging-Anforderungen, die in ProfileSpecifics liegen
        /// (Ruptur, Separation) in den Container zu schreiben
        /// </summary>
        /// <param name="configContainer">Container.</param>
        protected override void WriteDataLogReqToContainer(AtgContainer configContainer)
        {
        }

        /// <summary>
        /// Nothing to check here, since this profile writes no datalogging requirements of its own.
        /// </summary>
        protected override void CheckDataLogReq(AtgContainer configContainer)
        {
        }

        protected override SpeedDigitalInViewModel GetDigitalInViewModel()
        {
            // Non-redundant variant: false here, true in the redundant profile.
            return new SpeedDigitalInViewModel(false);
        }

        protected override ChannelEnum GetChannelEnumValue(int chNo)
        {
            // Only channels 1 and 2 exist; any other number maps to eUNDEFINED.
            if (chNo == 1)
                return ChannelEnum.Channel1;
            else if (chNo == 2)
                return ChannelEnum.Channel2;
            else
                return ChannelEnum.NoChannel;
        }

        #region AbstractMonitorSpeedProfile's members
        public override string ProfileName
        {
            get { return PROFILE_NAME; }
        }

        public override string ProfileVersion
        {
            get { return PROFILE_VERSION; }
        }

        public override bool HasChanges
        {
            // Output edits are not covered by the base check, so both current outputs are added to
            // the dirty test.
            get { return base.HasChanges || CurrentOut1.HasChanges || CurrentOut2.HasChanges; }
        }
        #endregion

        protected override string GetReportProfileNames()
        {
            return (i18nManager.GetResourceDictionary("SharedDictionaries_Gobal"))["lblSpeed"] as string;
        }

        protected override string GetReportProfileId()
        {
            // Same report resource key as the redundant profile; only the profile name shown
            // differs.
            return "lblRptProfile";
        }

        protected override void CreateMeasurement()
        {
            // Speed measurements are tied to Input1 and Input2 by channel number, and the data
            // sources and outputs are built from them.
            Measurement1 = new WendySpeedMeasurementViewModel(1, this, Input1);
            Measurement2 = new WendySpeedMeasurementViewModel(2, this, Input2);
        }

    }

    /// <summary>
    /// Factory für eine Implementierung eines SpeedProfiles.
    /// </summary>
    [Export(typeof(AbstractCombinedConfigProfileFactory))]
    [Export(typeof(AbstractConfigProfileFactory))]
    public class WendyMonitorSpeedProfileFactory : AbstractCombinedConfigProfileFactory
    {
        /// <summary>
        /// Resolved when the field initializes, so the service locator must be set up before MEF
        /// creates this factory.
        /// </summary>
        private Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

        /// <summary>
        /// The redundant factory returns the same priority.
        /// </summary>
        public override uint ProfileVersionPriority
        {
            get { return 1; }
        }

        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="eventAggregator">Event-Aggregator zum Abonnieren von Events bei Sprachänderung.</param>
        [ImportingConstructor]
        public WendyMonitorSpeedProfileFactory(Prism.Events.IEventAggregator eventAggregator)
            : base("CommonProfileModule", "lblSpeedProfile")
        {
            // Supported evaluation names are localized, so they are rebuilt on the UI thread
            // whenever the culture changes.
            eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, Prism.Events.ThreadOption.UIThread);
            // Filled once here so the text is present before the first culture change.
            SetSupportedEvaluations();
        }

        private void OnCurrentCultureChanged(string culture)
        {
            SetSupportedEvaluations();
        }

        public override string ProfileName4Remoting
        {
            // Fixed, untranslated name, unlike the localized display key passed to the base.
            get { return "Speed Profile"; }
        }

        /// <summary>
        /// Erzeugung einer Instanz der SpeedProfile. Die SpeedProfile wird mit den Einstellwerten der uebergebenen Konfiguration initialisiert.
        /// </summary>
        /// <remarks>Setzen sie den Rückgabewert auf <c>null</c>, wenn die Konfiguration
        /// nicht unterstützt wird.</remarks>
        /// <param name="config">Konfiguration.</param>
        /// <returns>Fertig initialisierte <c>Profile</c> oder <c>null</c>.</returns>
        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            // Stays null unless the stored profile matches, so callers can try the next factory.
            WendyMonitorSpeedProfile monitorSpeedProfile = null;
            AbstractWendyConfig wendyConfig = config as AbstractWendyConfig;

            if (wendyConfig != null)
            {
                // Profile name and version are read from the BasisInfo block at (10, 1).
                BasisInfo basisInfo = wendyConfig.ConfigContainer.GetBlock<BasisInfo>(10, 1);
                // Name and version must both be present and equal exactly. The redundant profile
                // has its own name, so its configs are never claimed here.
                if (basisInfo != null
                    && basisInfo.PathExist("Profile.Name")
                    && basisInfo.PathExist("Profile.Version")
                    && (basisInfo.GetValue<string>("Profile.Name") == WendyMonitorSpeedProfile.PROFILE_NAME)
                    && (basisInfo.GetValue<string>("Profile.Version") == WendyMonitorSpeedProfile.PROFILE_VERSION))
                {
                    monitorSpeedProfile = new WendyMonitorSpeedProfile();
                    // Settings are read only after the profile has been matched.
                    monitorSpeedProfile.ReadFromContainer(wendyConfig);
                }
            }

            return monitorSpeedProfile;
        }


        /// <summary>
        /// Hält den Wert supportedEvaluations aktuell.
        /// </summary>
        public void SetSupportedEvaluations()
        {
            // Example: "Speed" and "Acceleration" give "Speed, Acceleration".
            ResourceDictionary rd = ServiceLocator.Current.GetInstance<Ii18nManager>().GetResourceDictionary("CommonProfileModule");
            List<string> evalNames = new List<string>();
            evalNames.Add(rd["lblSpeed"] as string);
            evalNames.Add(rd["lblAcceleration"] as string);
            string tmp = "";
            foreach (string str in evalNames)
            {
                tmp += str + ", ";
            }
            // Drops the last ", " separator; the list always holds two entries, so the string is
            // never too short.
            tmp = tmp.Substring(0, tmp.Length - 2);
            SupportedEvaluations = tmp;
        }

        /// <summary>
        /// Gibt zurück ob das Profil für das jeweilige device Konfigurationen generieren kann.
        /// </summary>
        /// <param name="device">Gerät.</param>
        /// <returns>
        /// True wenn der ProfileGenerator für das Gerät verwendet
        /// werden kann, False wenn nicht.
        /// </returns>
        public override bool SupportsDevice(IDevice device)
        {
            // The null-conditional passes a null device type on, and DeviceTypeEqual decides.
            return new WendyMonitorDeviceType().DeviceTypeEqual(device?.DeviceType);
        }

        public override AbstractConfigProfile CreateNew()
        {
            return new WendyMonitorSpeedProfile();
        }
    }
}
