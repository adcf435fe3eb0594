/*
 * Configures a two-channel speed monitor profile. CreateMeasurement builds one speed measurement
 * per input. CreateCurrentOutput, AddDataSources and CreateAdditionalViewModels all read
 * Measurement1 and Measurement2, so those must already be set. The two delta-RPM view models built
 * from the measurements are written and read together with the profile, and their configuration
 * groups are appended to the base groups. Stored profiles are accepted at version "0.0" or "0.1",
 * while the profile itself reports "0.1". The digital input and output view models are Zalmevan2
 * variants, and those variants decide the external-blocking addresses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using CommonProfileModule.Profile.Speed;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.ComponentsDatabase;
using WendyProfileModule;
using WendyProfileModule.Interfaces;
using WendyProfileModule.Output;
using CommonDeviceInterface.ComponentsDatabase;
using BsonParser;
using PelraVia.DefaultDataDescriptions;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule.Common;


namespace CommonProfileModule.ProfileZalmevan2.Speed
{
    public class Zalmevan2MonitorSpeedProfile : AbstractMonitorSpeedProfile
    {
        /// <summary>
        /// The name and the two version strings are the values the factory compares against the
        /// stored Profile.Name and Profile.Version. "0.0" is still accepted when reading, and "0.1"
        /// is the current ProfileVersion.
        /// </summary>
        public const string PROFILE_NAME_ZALMEVAN = @"Zalmevan2MonitorSpeedProfile";
        public new const string PROFILE_VERSION_ZALMEVAN = @"0.0";
        public new const string PROFILE_VERSION_ZALMEVAN_0_1 = @"0.1";

        #region properties

        private DeltaRPMViewModel _deltaRPM1;

        public DeltaRPMViewModel DeltaRPM1
        {
            get { return _deltaRPM1; }
            protected set { _deltaRPM1 = value; }
        }

        private DeltaRPMViewModel _deltaRPM2;

        public DeltaRPMViewModel DeltaRPM2
        {
            get { return _deltaRPM2; }
            protected set { _deltaRPM2 = value; }
        }

        #endregion

        public Zalmevan2MonitorSpeedProfile():base()
        {
        }

        /// <summary>
        /// The chNo argument is ignored, so every channel allows the same three sensor kinds.
        /// </summary>
        public override Func<SensorComponent, bool> GetSensorFilter(int chNo)
        {
            return (x) => x is AbstractEddyCurrentSensor || x is HallSensor || x is MagneticPickupSensor;
        }

        /// <summary>
        /// Among the allowed sensors, only Hall sensors have the lower sensor limit check enabled.
        /// </summary>
        public override Func<SensorComponent, bool> GetCheckLowerSensorLimitEnabled()
        {
            return (x) => x is HallSensor;
        }

        protected override void CreateCurrentOutput()
        {
            // Each analog output is fed by one measurement, and its input range maximum is that
            // measurement's maximum speed. InputRangeMax is set before SetOriginals is called.
            CurrentOut1 = new AnalogOutputViewModel(1, new IScalarMeasurement[]{Measurement1});
            CurrentOut1.InputRangeMax = (float)Measurement1.Maximumspeed;
            CurrentOut1.SetOriginals();

            CurrentOut2 = new AnalogOutputViewModel(2, new IScalarMeasurement[] { Measurement2 });
            CurrentOut2.InputRangeMax = (float)Measurement2.Maximumspeed;
            CurrentOut2.SetOriginals();
        }

        protected override void AddDataSources()
        {
            // The two measurements are added first, then the difference and the rotational
            // direction, both built from Measurement1 and Measurement2 in that order.
            DataSources.Add(Measurement1);
            DataSources.Add(Measurement2);

            diff = new DiffScalarMeasurement(new IScalarMeasurement[]{Measurement1, Measurement2});
            DataSources.Add(diff);

            rotdir = new RotationalDirectionBinaryMeasurement(new IScalarMeasurement[]{Measurement1, Measurement2}); 
            DataSources.Add(rotdir);

            //next datasource is required due to compatibility to Zalmevan
            DataSources.Add(new ScalarMeasurementOff());

        }

        public override void WriteProfileSpecificsToContainer(AtgContainer configContainer)
        {
            // Both delta-RPM view models must exist, which CreateAdditionalViewModels ensures.
            // They are written here in the same order ReadProfileSpecificsFromContainer reads
            // them.
            DeltaRPM1.WriteToContainer(configContainer);
            DeltaRPM2.WriteToContainer(configContainer);
        }

        public override void ReadProfileSpecificsFromContainer(AtgContainer configContainer)
        {
            DeltaRPM1.ReadFromContainer(configContainer);
            DeltaRPM2.ReadFromContainer(configContainer);
        }

        /// <summary>
        /// Checks the stored version against the accepted ones. For example, "0.1" (ProfileVersion)
        /// passes and "0.0" passes. "0.2" throws ProfileConstandException, and a missing
        /// Profile.Version throws ProfileLoadException whose message names the current version
        /// "0.1".
        /// </summary>
        protected override void ReadMetaDataFromContainer(BasisInfo bi)
        {
            if(bi.PathExist("Profile.Version"))
            {
                var version = bi.GetValue<string>("Profile.Version");
                if (version != ProfileVersion && version != PROFILE_VERSION_ZALMEVAN)
                {
                    throw new ProfileConstandException("Profile.Version");
                }
            }
            else
                throw new ProfileLoadException($@"Profile version missing: {ProfileVersion}");
        }

        protected override void WriteDataLogReqToContainer(AtgContainer configContainer)
        {
            // The two request blocks get addresses that differ only in their second byte: 1 for
            // channel 1 and 2 for channel 2. CheckDataLogReq checks the same addresses, so the two
            // methods must change together.
            DataLogReq dataLogReqCh1 = configContainer.GetBlock<DataLogReq>(_ba_DataLogReq[0]);
            DataLogReq dataLogReqCh2 = configContainer.GetBlock<DataLogReq>(_ba_DataLogReq[1]);

            DataLogReqHelper.SetDataLogReq(dataLogReqCh1, new BlockAddress((byte) 3, (byte) 1, (short) 64));
            DataLogReqHelper.SetDataLogReq(dataLogReqCh2, new BlockAddress((byte) 3, (byte) 2, (short) 64));
        }

        protected override void WriteHelperMetaData(AtgContainer configContainer)
        {
            // Reads the status metadata document and adds four data-source entries. SensMax and
            // SensMin with suffix .1 read StatusDataSpeedExt at (32, 1, 0), and suffix .2 reads
            // (32, 2, 0). The updated document is then written back.
            BsonDocument bo = ProfileHelper.GetStatusMetaData(configContainer);
            BlockAddress ba_current = new BlockAddress((byte)32, 1, 0);
            BlockAddress ba_last = new BlockAddress((byte)32, 2, 0);
            bo.SetElement("Helper.Speed.SensMax.1.DS",
                                       BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, short>(
                                           ba_current, blk => blk._SensMax));
            bo.SetElement("Helper.Speed.SensMin.1.DS", 
                                       BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, short>(
                                           ba_current, blk => blk._SensMin));

            bo.SetElement("Helper.Speed.SensMax.2.DS", 
                                       BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, short>(
                                           ba_last, blk => blk._SensMax));
            bo.SetElement("Helper.Speed.SensMin.2.DS", 
                                       BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, short>(
                                           ba_last, blk => blk._SensMin));
            ProfileHelper.SetStatusMetaData(configContainer, bo);
        }

        protected override void CheckDataLogReq(AtgContainer configContainer)
        {
            DataLogReq dataLogReqCh1 = configContainer.GetBlock<DataLogReq>(_ba_DataLogReq[0]);
            DataLogReq dataLogReqCh2 = configContainer.GetBlock<DataLogReq>(_ba_DataLogReq[1]);

            DataLogReqHelper.CheckDataLogReq(dataLogReqCh1, new BlockAddress((byte) 3, (byte) 1, (short) 64));
            DataLogReqHelper.CheckDataLogReq(dataLogReqCh2, new BlockAddress((byte) 3, (byte) 2, (short) 64));
        }


        protected override SpeedDigitalInViewModel GetDigitalInViewModel()
        {
            // Built with the default isRedundant of false. Zalmevan2SpeedDigitalOutViewModel reads
            // that flag, so the outputs pick per-channel blocking addresses unless the stored
            // version is "0.0".
            return new Zalmevan2SpeedDigitalInViewModel();
        }

        protected override SpeedDigitalOutViewModel CreateSpeedDigitalOutViewModel(
            SpeedDigitalInViewModel _digitalInPins, List<IScalarMeasurement> dataSources)
        {
            return new Zalmevan2SpeedDigitalOutViewModel(_digitalInPins, dataSources);
        }

        /// <summary>
        /// Only 1 and 2 map to channels. Any other number, such as 0 or 3, gives NoChannel.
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


        #region Properties

        public override string ProfileName => PROFILE_NAME_ZALMEVAN;

        public override string ProfileVersion => PROFILE_VERSION_ZALMEVAN_0_1;


        /// <summary>
        /// Also reports unsaved edits on either analog output.
        /// </summary>
        public override bool HasChanges => base.HasChanges || CurrentOut1.HasChanges || CurrentOut2.HasChanges;

        #endregion

        protected override string GetReportProfileNames()
        {
            // The report name is the lblSpeed entry of the shared dictionary. The "as" cast gives
            // null if that entry is not a string.
            return i18nManager.GetResourceDictionary(@"SharedDictionaries_Gobal")[@"lblSpeed"] as string;
        }

        protected override string GetReportProfileId()
        {
            return @"lblRptProfile";
        }

        protected override void CreateMeasurement()
        {
            Measurement1 = new Zalmevan2SpeedMeasurementViewModel(1, this, Input1);
            Measurement2 = new Zalmevan2SpeedMeasurementViewModel(2, this, Input2);
        }

        protected override void CreateAdditionalViewModels()
        {
            // The base view models are created first, then one delta-RPM view model per
            // measurement.
            base.CreateAdditionalViewModels();
            _deltaRPM1 = new DeltaRPMViewModel(Measurement1);
            _deltaRPM2 = new DeltaRPMViewModel(Measurement2);
        }

        protected override IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            // The delta-RPM groups are appended after the base groups, and only when both view
            // models exist. Otherwise the base groups are returned unchanged.
            var retCol = base.CreateConfigGroups().ToList();

            if (DeltaRPM1 != null && DeltaRPM2 != null)
            {
                retCol.AddRange(DeltaRPM1.ConfigGroups);
                retCol.AddRange(DeltaRPM2.ConfigGroups);
            }

            return retCol;
        }
    }
}
