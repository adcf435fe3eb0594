using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using CommonDeviceInterface.Profile;
using WendyBaseInterface;
using WendyBaseInterface.Config;
using DravaRia.AtgCommunication;
using WendyProfileModule.Output;
using CommonUIInterfaces.I18n;
using CommonServiceLocator;
using CommonDeviceInterfaces.Device;
using System.ComponentModel.Composition;
using CommonUIInterface.I18n;

namespace CommonProfileModule.Profile.Speed
{
    /// <summary>
    /// Implementierung eines SpeedProfiles. Basierend auf WendyMonitorSpeedProfile und ergänzt um Redundanz-Option.
    /// </summary>
    public class WendyMonitorSpeedProfileRedundant : WendyMonitorSpeedProfile
    {
        /// <summary>
        /// Profilname.
        /// </summary>
        public const string PROFILE_NAME_REDUNDANT = "WendyMonitorSpeedProfileRedundant";

        /// <summary>
        /// Profilversion.
        /// </summary>
        public const string PROFILE_VERSION_REDUNDANT = "0.0";


        /// <summary>
        /// Redundanz-Measurement. In AddDataSources angelegt.
        /// </summary>
        private RedundantScalarMeasurement redundancy;

        /// <summary>
        /// Konstruktor.
        /// </summary>
        public WendyMonitorSpeedProfileRedundant() : base()
        {
            // Both inputs need a load resistor in redundant mode.
            Input1.NeedsLoadResistor = true;
            Input2.NeedsLoadResistor = true;
        }

        /// <summary>
        /// Unlike the base profile, each output may choose any data source, and in this profile
        /// that is only the redundancy measurement.
        /// </summary>
        protected override void CreateCurrentOutput()
        {
            // DataSources must already be filled when this runs, or the outputs get an empty
            // source list.
            CurrentOut1 = new AnalogOutputViewModel(1, DataSources.ToArray());
            // The range still comes from each channel's own maximum speed.
            CurrentOut1.InputRangeMax = (float)Measurement1.Maximumspeed;
            CurrentOut1.SetOriginals();
            CurrentOut2 = new AnalogOutputViewModel(2, DataSources.ToArray());
            CurrentOut2.InputRangeMax = (float)Measurement2.Maximumspeed;
            CurrentOut2.SetOriginals();
        }

        /// <summary>
        /// Diese Methode gibt die fuer eine Messung zur Verfuegung stehenden Sensordaten an.
        /// </summary>
        protected override void AddDataSources()
        {
            //Im Gegensatz zu WendyMonitorSpeedProfile wird hier nur die RedundantScalarMeasurement bereitgestellt.
            redundancy = new RedundantScalarMeasurement(Measurement1, Measurement2);
            // Only the merged source is offered; channel, difference, direction and "off" sources
            // are left out here.
            DataSources.Add(redundancy);
        }


        /// <summary>
        /// Schreibt serialisierte Daten in den uebergebenen AtgContainer.
        /// </summary>
        /// <param name="configContainer">Container.</param>
        public override void WriteProfileSpecificsToContainer(AtgContainer configContainer)
        {
            // The redundancy measurement is created in AddDataSources, so this must only run after
            // the data sources are built.
            redundancy.WriteToContainer(configContainer);

            // When both outputs use the same source, both SrcInfo values are cleared.
            if (CurrentOut1.SelectedSource == CurrentOut2.SelectedSource)
            {
                //also beides auf Redundanz geschaltet
                CurrentOut1.SrcInfo = "";
                CurrentOut2.SrcInfo = "";
            }
        }

        /// <summary>
        /// Liest die Profildaten aus den uebergebenen AtgContainer.
        /// </summary>
        /// <param name="configContainer">Container.</param>
        public override void ReadProfileSpecificsFromContainer(AtgContainer configContainer)
        {
            // Needs the redundancy measurement to exist, as the write does.
            redundancy.ReadFromContainer(configContainer);
        }

        protected override SpeedDigitalInViewModel GetDigitalInViewModel()
        {
            // True marks the redundant variant.
            return new SpeedDigitalInViewModel(true);
        }

        protected override ChannelEnum GetChannelEnumValue(int chNo)
        {
            // All channel numbers map to the redundant channel.
            return ChannelEnum.ChannelComb;
        }

        #region AbstractMonitorSpeedProfile's members
        public override string ProfileName
        {
            get { return PROFILE_NAME_REDUNDANT; }
        }

        public override string ProfileVersion
        {
            get { return PROFILE_VERSION_REDUNDANT; }
        }

        public override bool HasChanges
        {
            // Repeated here so output edits still count if this override is changed without the
            // base's.
            get { return base.HasChanges || CurrentOut1.HasChanges || CurrentOut2.HasChanges; }
        }
        #endregion

        protected override string GetReportProfileNames()
        {
            // Report uses the redundant profile name; the report ID is shared with the base
            // profile.
            return (i18nManager.GetResourceDictionary("SharedDictionaries_Gobal"))["lblSpeedProfileRedundant"] as string;
        }

        protected override string GetReportProfileId()
        {
            return "lblRptProfile";
        }

    }

    /// <summary>
    /// Factory für eine Implementierung eines SpeedProfiles.
    /// </summary>
    [Export(typeof(AbstractCombinedConfigProfileFactory))]
    [Export(typeof(AbstractConfigProfileFactory))]
    public class WendyMonitorSpeedProfileRedundantFactory : AbstractCombinedConfigProfileFactory
    {
        private Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

        public override uint ProfileVersionPriority
        {
            get { return 1; }
        }

        /// <summary>
        /// Konstruktor.
        /// </summary>
        /// <param name="eventAggregator">Event-Aggregator zum Abonnieren von Events bei Sprachänderung.</param>
        [ImportingConstructor]
        public WendyMonitorSpeedProfileRedundantFactory(Prism.Events.IEventAggregator eventAggregator)
            : base("CommonProfileModule", "lblSpeedProfileRedundant")
        {
            eventAggregator.GetEvent<CurrentCultureChangedEvent>().Subscribe(OnCurrentCultureChanged, Prism.Events.ThreadOption.UIThread);
            SetSupportedEvaluations();
        }

        private void OnCurrentCultureChanged(string culture)
        {
            SetSupportedEvaluations();
        }

        public override string ProfileName4Remoting
        {
            // Fixed remoting name, kept apart from the base profile's name.
            get { return "Speed Profile (redundant)"; }
        }

        /// <summary>
        /// Erzeugung einer Instanz der SpeedProfile. Die SpeedProfile wird mit den Einstellwerten der übergebenen Konfiguration initialisiert.
        /// </summary>
        /// <param name="config">Konfiguration.</param>
        /// <returns> Fertig initialisierte Profile oder null.</returns>
        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            WendyMonitorSpeedProfileRedundant monitorSpeedProfileRedundant = null;
            AbstractWendyConfig wendyConfig = config as AbstractWendyConfig;

            if (wendyConfig != null)
            {
                // Matches only configs stored under the redundant name and version. The base
                // factory rejects them, so each config goes to at most one of the two factories.
                BasisInfo basisInfo = wendyConfig.ConfigContainer.GetBlock<BasisInfo>(10, 1);
                if (basisInfo != null
                    && basisInfo.PathExist("Profile.Name")
                    && basisInfo.PathExist("Profile.Version")
                    && (basisInfo.GetValue<string>("Profile.Name") == WendyMonitorSpeedProfileRedundant.PROFILE_NAME_REDUNDANT)
                    && (basisInfo.GetValue<string>("Profile.Version") == WendyMonitorSpeedProfileRedundant.PROFILE_VERSION_REDUNDANT))
                {
                    monitorSpeedProfileRedundant = new WendyMonitorSpeedProfileRedundant();
                    // Reading calls ReadProfileSpecificsFromContainer, which uses the redundancy
                    // measurement built when the profile was constructed.
                    monitorSpeedProfileRedundant.ReadFromContainer(wendyConfig);
                }
            }

            return monitorSpeedProfileRedundant;
        }


        /// <summary>
        /// Hält den Wert supportedEvaluations aktuell.
        /// </summary>
        public void SetSupportedEvaluations()
        {
            ResourceDictionary rd = ServiceLocator.Current.GetInstance<Ii18nManager>().GetResourceDictionary("CommonProfileModule");
            List<string> evalNames = new List<string>();
            evalNames.Add(rd["lblSpeed"] as string);
            evalNames.Add(rd["lblAcceleration"] as string);
            string tmp = "";
            foreach (string str in evalNames)
            {
                tmp += str + ", ";
            }
            // Removes the last ", "; with two names the result is "Speed, Acceleration".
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
            // Same device check as the base factory, so both profiles are offered for the same
            // device type.
            return new WendyMonitorDeviceType().DeviceTypeEqual(device?.DeviceType);
        }

        public override AbstractConfigProfile CreateNew()
        {
            return new WendyMonitorSpeedProfileRedundant();
        }
    }
}
