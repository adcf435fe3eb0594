/*
 * Configures the two-channel HW8 speed monitor profile and the MEF-exported factory that
 * recognises or creates it. The profile fills hooks of AbstractMonitorSpeedProfile with HW8 sensor
 * inputs, two linked speed measurements, the data source list, one current output per measurement
 * and one delta RPM model per measurement. Those delta RPM settings travel through the
 * AtgContainer beside the inherited data. The factory matches a config by the profile name and
 * version stored in BasisInfo block 10/1, and refreshes its evaluations text when the UI culture
 * changes.
 */
using PelraVia.GeneratedCode;
using WendyProfileModule.Common;
using WendyProfileModule;
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using BsonParser;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.LogEvent;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonUIInterface.Extensions;
using DixonProfileModule.ProfileDixon.Speed;
using DixonProfileModule.SwFunctions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using WendyProfileModule.Interfaces;
using System.ComponentModel.Composition;
using CommonDeviceInterfaces.Device;
using WendyBaseInterface.Config;
using DixonBaseInterface;
using CommonUIInterfaces.I18n;
using CommonServiceLocator;
using System.Windows;
using Prism.Events;

namespace DixonProfileModule.ProfileDixon.SpeedHW8
{
    /// <summary>
    /// DeltaRPM1 and DeltaRPM2 stay null until CreateAdditionalViewModels runs, so HasChanges and
    /// CreateConfigGroups check them first. A subclass that overrides CreateAdditionalViewModels
    /// without calling it leaves them null, which is what the redundant profile does.
    /// </summary>
    public class MonitorSpeedHW8Profile : global::DixonProfileModule.ProfileDixon.Speed.AbstractMonitorSpeedProfile
    {

        /* note: When changing profile version, add the value to IsValidProfileVersion(version) ! */
        public const string PROFILE_NAME = "VelneriaMonitorSpeedHW8Profile";
        public const string PROFILE_VERSION = "0.0"; // first profile h/w 7 version // must be 0.0 because the monitor does not store db version 0.0 and the id can not extracted otherwise
        public const string PROFILE_VERSION_0_1 = "0.1"; // adapt extend status data config of monitor ( extended Dd Log Data )
        public const string PROFILE_VERSION_0_2 = "0.2"; // ACV2789: Wrong adjustability of delta RPM configuration

        public global::DixonProfileModule.ProfileDixon.Speed.DeltaRPMViewModel DeltaRPM1 { get; protected set; }
        public global::DixonProfileModule.ProfileDixon.Speed.DeltaRPMViewModel DeltaRPM2 { get; protected set; }

        public MonitorSpeedHW8Profile() : base() { }

        protected override SpeedDigitalOutViewModel CreateDigitalOutputViewModel(SpeedDigitalInViewModel _digitalInPins, List<IScalarMeasurement> DataSources, SensorInputViewModel _input1, SensorInputViewModel _input2)
        {
            return new global::DixonProfileModule.ProfileDixon.Speed.SpeedDigitalOutViewModel(_digitalInPins, _input1, _input2, DataSources);
        }

        /// <summary>
        /// Accepts every AbstractEddyCurrentSensor subtype, Hall sensors and magnetic pickups; chNo
        /// is ignored, so both channels get the same filter.
        /// </summary>
        public override Func<SensorComponent, bool> GetSensorFilter(int chNo)
        {
            return x => (x is AbstractEddyCurrentSensor)
            || x is HallSensor
            || x is MagneticPickupSensor;
        }

        /// <summary>
        /// Returns false for eddy-current sensors, so of the sensors GetSensorFilter accepts, only
        /// Hall and magnetic pickup sensors get the lower-limit check.
        /// </summary>
        public override Func<SensorComponent, bool> GetCheckLowerSensorLimitEnabled()
        {
            return x => x is HallSensor || x is MagneticPickupSensor;
        }

        /// <summary>
        /// Gives each channel its own BypassAffectsCokViewModel built with false; the redundant
        /// profile's override passes true here instead.
        /// </summary>
        protected override SensorInputViewModel CreateSensorInputViewModel(int channelNumber, ChannelEnum measureChannel, Func<SensorComponent, bool> sensorFilter, Func<SensorComponent, bool> checkLowerSensorLimitEnabled = null, Func<SensorComponent, bool> checkUpperSensorLimitEnabled = null)
        {
            BypassAffectsCokViewModel bypassAffectsCokViewModel = new BypassAffectsCokViewModel(channelNumber, false);
            return new HW8SensorInputViewModel(channelNumber, measureChannel, bypassAffectsCokViewModel, sensorFilter, checkLowerSensorLimitEnabled, checkUpperSensorLimitEnabled);
        }

        /// <summary>
        /// Each output is bound to only its own measurement, and its input range ends at that
        /// measurement's Maximumspeed, so both measurements must exist before this runs.
        /// SetOriginals is called only after InputRangeMax is set.
        /// </summary>
        protected override void CreateCurrentOutput()
        {
            CurrentOut1 = new SpeedAnalogOutputViewModel(1, new IScalarMeasurement[] { Measurement1 });
            CurrentOut1.InputRangeMax = this.Measurement1.Maximumspeed;
            CurrentOut1.SetOriginals();

            CurrentOut2 = new SpeedAnalogOutputViewModel(2, new IScalarMeasurement[] { Measurement2 });
            CurrentOut2.InputRangeMax = this.Measurement2.Maximumspeed;
            CurrentOut2.SetOriginals();
        }

        /// <summary>
        /// Adds, in this order, speed 1, speed 2, a difference measurement built from both,
        /// whatever AddRotationalDirectionDataSources contributes, and finally an off entry.
        /// Measurement1 and Measurement2 must already exist because diff is built from them.
        /// </summary>
        protected override void AddDataSources()
        {
            DataSources.Add(this.Measurement1);
            DataSources.Add(this.Measurement2);
            diff = new DiffScalarMeasurement(this.Measurement1, this.Measurement2);
            DataSources.Add(this.diff);
            AddRotationalDirectionDataSources();
            DataSources.Add(new ScalarMeasurementOff());
        }

        /// <summary>
        /// Writes only the delta RPM settings, and ReadProfileSpecificsFromContainer mirrors it, so
        /// a setting added to one must be added to the other. Unlike HasChanges, this has no null
        /// check, so CreateAdditionalViewModels must have run first.
        /// </summary>
        public override void WriteProfileSpecificsToContainer(AtgContainer configContainer)
        {
            DeltaRPM1.WriteToContainer(configContainer);
            DeltaRPM2.WriteToContainer(configContainer);
        }

        public override void ReadProfileSpecificsFromContainer(AtgContainer configContainer)
        {
            DeltaRPM1.ReadFromContainer(configContainer);
            DeltaRPM2.ReadFromContainer(configContainer);
        }

        /// <summary>
        /// Points the two DataLogReq blocks found through _ba_DataLogReq[0] and [1] at block
        /// addresses (3,1,64) and (3,2,64), one per channel. CheckDataLogReq tests the same
        /// addresses, so both methods must change together.
        /// </summary>
        protected override void WriteDataLogReqToContainer(AtgContainer configContainer)
        {
            var dataLogReq1 = configContainer.GetBlock<DataLogReq>(this._ba_DataLogReq[0]);
            var dataLogReq2 = configContainer.GetBlock<DataLogReq>(this._ba_DataLogReq[1]);

            DataLogReqHelper.SetDataLogReq(dataLogReq1, new BlockAddress(3, 1, 64));  // ACV2244: Diagnosistics: Status data logging of configured speed card
            DataLogReqHelper.SetDataLogReq(dataLogReq2, new BlockAddress(3, 2, 64));  // ACV2244: Diagnosistics: Status data logging of configured speed card
        }

        /// <summary>
        /// Reads the status meta data document and adds four data sources: SensMax and SensMin from
        /// the StatusDataSpeedExt blocks at 32/1/0 and 32/2/0, one pair per channel. It then stores
        /// the document back with SetStatusMetaData.
        /// </summary>
        protected override void WriteHelperMetaData(AtgContainer configContainer)
        {
            BsonDocument bsonDoc = ProfileHelper.GetStatusMetaData(configContainer);
            BlockAddress bAStatusDataSpd1 = new BlockAddress(32, 1, 0);
            BlockAddress bAStatusDataSpd2 = new BlockAddress(32, 2, 0);

            // HW8 only:
            bsonDoc.SetElement("Helper.Speed.SensMax.1.DS", BlockDataSourceHelper.CreateBlockDataSource(bAStatusDataSpd1, (StatusDataSpeedExt blk) => blk._SensMax));
            bsonDoc.SetElement("Helper.Speed.SensMin.1.DS", BlockDataSourceHelper.CreateBlockDataSource(bAStatusDataSpd1, (StatusDataSpeedExt blk) => blk._SensMin));
            bsonDoc.SetElement("Helper.Speed.SensMax.2.DS", BlockDataSourceHelper.CreateBlockDataSource(bAStatusDataSpd2, (StatusDataSpeedExt blk) => blk._SensMax));
            bsonDoc.SetElement("Helper.Speed.SensMin.2.DS", BlockDataSourceHelper.CreateBlockDataSource(bAStatusDataSpd2, (StatusDataSpeedExt blk) => blk._SensMin));
            ProfileHelper.SetStatusMetaData(configContainer, bsonDoc);
        }

        protected override void CheckDataLogReq(AtgContainer configContainer)
        {
            var dataLogReq1 = configContainer.GetBlock<DataLogReq>(this._ba_DataLogReq[0]);
            var dataLogReq2 = configContainer.GetBlock<DataLogReq>(this._ba_DataLogReq[1]);

            // ACV2244: Diagnosistics: Status data logging of configured speed card
            DataLogReqHelper.CheckDataLogReq(dataLogReq1, new BlockAddress(3, 1, 64));
            DataLogReqHelper.CheckDataLogReq(dataLogReq2, new BlockAddress(3, 2, 64));
        }

        protected override SpeedDigitalInViewModel GetDigitalInViewModel()
        {
            return new global::DixonProfileModule.ProfileDixon.Speed.DixonSpeedDigitalInViewModel(false);
        }

        /// <summary>
        /// Only channels 1 and 2 exist. Any other number maps to ChannelEnum.NoChannel rather than
        /// throwing.
        /// </summary>
        protected override ChannelEnum GetChannelEnumValue(int chNo)
        {
            switch (chNo)
            {
                case 1:
                    return ChannelEnum.Channel1;
                case 2:
                    return ChannelEnum.Channel2;
                default:
                    return ChannelEnum.NoChannel;
            }
        }

        public override string ProfileName => PROFILE_NAME;
        /// <summary>
        /// New profiles report 0.2, while configs stored as 0.0 or 0.1 are still accepted on read.
        /// </summary>
        public override string ProfileVersion => PROFILE_VERSION_0_2; // at least DRAVARIA_3_3_0 needed because of ACV2229

        protected override bool IsValidProfileVersion(string version)
        {
            return IsValidProfileVersionStatic(version);
        }

        /// <summary>
        /// Static so the factory can test a stored version before any profile exists. Only the
        /// exact strings "0.0", "0.1" and "0.2" pass; null or any other value returns false.
        /// </summary>
        public static bool IsValidProfileVersionStatic(string version)
        {
            if (version == PROFILE_VERSION ||
                version == PROFILE_VERSION_0_1 ||
                version == PROFILE_VERSION_0_2)
            {
                return true;
            }
            return false;
        }

        public override bool HasChanges
        {
            get
            {
                // With either delta RPM model null, only base.HasChanges counts, so the getter can
                // be read before CreateAdditionalViewModels or in a subclass that never creates
                // them.
                return (DeltaRPM1 != null && DeltaRPM2 != null) ? (base.HasChanges || DeltaRPM1.HasChanges || DeltaRPM2.HasChanges) : base.HasChanges;
            }
        }

        protected override string GetReportProfileNames()
        {
            // The as cast gives null if the lblSpeed entry of SharedDictionaries_Gobal is not a
            // string.
            return this.i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblSpeed"] as string;
        }

        protected override string GetReportProfileId()
        {
            return "lblRptProfile";
        }

        /// <summary>
        /// Measurement2 receives Measurement1 as a SpeedHW8MeasurementViewModel, so Measurement1
        /// must be created first, and Input1 and Input2 must already exist.
        /// </summary>
        protected override void CreateMeasurement()
        {
            Measurement1 = new SpeedHW8MeasurementViewModel(1, this, Input1);

            // measurms speed 2
            Measurement2 = new SpeedHW8MeasurementViewModel(2, this, Input2, Measurement1 as SpeedHW8MeasurementViewModel);
        }

        /// <summary>
        /// Calls the base first, then builds one delta RPM model per measurement. The empty
        /// property name subscribes HasChanges_PropertyChanged to every property change of each
        /// model through the weak PropertyChangedEventManager.
        /// </summary>
        protected override void CreateAdditionalViewModels()
        {
            base.CreateAdditionalViewModels();
            DeltaRPM1 = new global::DixonProfileModule.ProfileDixon.Speed.DeltaRPMViewModel(this.Measurement1);
            DeltaRPM2 = new global::DixonProfileModule.ProfileDixon.Speed.DeltaRPMViewModel(this.Measurement2);
            PropertyChangedEventManager.AddHandler(this.DeltaRPM1, this.HasChanges_PropertyChanged, "");
            PropertyChangedEventManager.AddHandler(this.DeltaRPM2, this.HasChanges_PropertyChanged, "");
        }

        /// <summary>
        /// Appends the delta RPM groups after the base groups, and only when both models exist.
        /// </summary>
        protected override IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            var configGroups = base.CreateConfigGroups().ToList();
            if (DeltaRPM1 != null && DeltaRPM2 != null)
            {
                configGroups.AddRange(DeltaRPM1.ConfigGroups);
                configGroups.AddRange(DeltaRPM2.ConfigGroups);
            }
            return configGroups;
        }
    }

    /// <summary>
    /// Exported under both factory base types; ProfileVersionPriority is 4 for this factory and for
    /// the redundant one.
    /// </summary>
    [Export(typeof(AbstractCombinedConfigProfileFactory))]
    [Export(typeof(AbstractConfigProfileFactory))]
    public class MonitorSpeedHW8ProfileFactory : AbstractCombinedConfigProfileFactory
    {
        public override uint ProfileVersionPriority => 4; // higher than TorvoZo 2.8.1.1

        private Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

        /// <summary>
        /// Subscribes to culture changes on the UI thread and also builds the evaluations text once
        /// right away, so SupportedEvaluations is set before any culture change.
        /// </summary>
        [ImportingConstructor]
        public MonitorSpeedHW8ProfileFactory(IEventAggregator eventAggregator) : base("TorvoZo", "lblSpeedProfile")
        {
            //Current culture changed event fires when we switch cultures.
            eventAggregator.GetEvent<global::CommonUIInterface.I18n.CurrentCultureChangedEvent>().Subscribe(this.OnCurrentCultureChanged, ThreadOption.UIThread);

            SetSupportedEvaluations();
        }

        private void OnCurrentCultureChanged(string culture)
        {
            SetSupportedEvaluations();
        }
        public override string ProfileName4Remoting => "Speed Profile";


        /// <summary>
        /// Returns null when the config is not a Galveto config, when block 10/1 is missing, or
        /// when the stored profile name or version does not match. The caller can then try other
        /// factories.
        /// </summary>
        public override AbstractConfigProfile CreateFromConfig(IDeviceConfig config)
        {
            MonitorSpeedHW8Profile profile = null;
            AbstractWendyConfig galvetoConfig = config as AbstractWendyConfig;
            if (galvetoConfig != null)
            {
                DravaRia.AtgCommunication.BasisInfo block = galvetoConfig.ConfigContainer.GetBlock<DravaRia.AtgCommunication.BasisInfo>(10, 1);
                // Both PathExist checks run before GetValue, so a block lacking Profile.Name or
                // Profile.Version is skipped. The exact PROFILE_NAME match keeps configs of the
                // redundant profile, which has a different name, out of this factory.
                if (block != null && block.PathExist("Profile.Name") && block.PathExist("Profile.Version") && block.GetValue<string>("Profile.Name") == MonitorSpeedHW8Profile.PROFILE_NAME && MonitorSpeedHW8Profile.IsValidProfileVersionStatic(block.GetValue<string>("Profile.Version")))
                {
                    profile = new MonitorSpeedHW8Profile();
                    profile.ReadFromContainer(galvetoConfig);
                }
            }
            return profile;
        }

        /// <summary>
        /// Joins the localized lblSpeed and lblAcceleration labels from the TorvoZo dictionary with
        /// ", ". With labels Speed and Acceleration, the loop yields "Speed, Acceleration, " and
        /// Substring drops the last two characters, leaving "Speed, Acceleration". The list always
        /// holds two entries, so the string is at least four characters long and Substring stays in
        /// range.
        /// </summary>
        public void SetSupportedEvaluations()
        {
            ResourceDictionary resourceDictionary = ServiceLocator.Current.GetInstance<Ii18nManager>().GetResourceDictionary("TorvoZo");

            List<string> supportedEvaluationKeys = new List<string>();

            supportedEvaluationKeys.Add(resourceDictionary["lblSpeed"] as string);
            supportedEvaluationKeys.Add(resourceDictionary["lblAcceleration"] as string);
            string evalString = "";
            foreach (string key in supportedEvaluationKeys)
            {
                evalString += key + ", ";
            }
            evalString = evalString.Substring(0, evalString.Length - 2);
            SupportedEvaluations = evalString;
        }

        public override bool SupportsDevice(IDevice device)
        {
            // Accepts only devices whose type equals the HW8 monitor card type; a null device
            // passes a null type to DeviceTypeEqual.
            return (new DixonMonitorCardHW8DeviceType()).DeviceTypeEqual(device?.DeviceType);
        }

        public override AbstractConfigProfile CreateNew()
        {
            return new MonitorSpeedHW8Profile();
        }
    }
}
