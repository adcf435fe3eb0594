/*
 * Configures two-channel speed monitoring for this device type by overriding hooks of
 * AbstractMonitorSpeedProfile. Each channel gets an input view model, a Zalmevan2 speed
 * measurement and an analog output. Besides the two measurements, the selectable data sources
 * include a difference, a rotational direction and an off entry. Per-channel delta-RPM view models
 * add their own config groups and their own container read and write. The override hooks depend on
 * each other's order: measurements must exist before data sources and outputs are built, and the
 * delta-RPM models must exist before the container is read or written.
 */
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.Speed;
using CommonProfileModule.ProfileZalmevan2.Speed;
using CommonUIInterface.I18n;
using CommonUIInterfaces.I18n;
using WendyProfileModule;
using WendyProfileModule.Interfaces;
using WendyProfileModule.Output;
using WendyBaseInterface.WendyProfile;
using BsonParser;
using PelraVia.GeneratedCode;
using PelraVia.DefaultDataDescriptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using AtgCommunication = DravaRia.AtgCommunication;

namespace CommonProfileModule.ProfileZalmevan2.SpeedHW8
{
    public class Zalmevan2MonitorSpeedHW8Profile : AbstractMonitorSpeedProfile
    {
        #region Parameters/Properties 

        /// <summary>
        /// The name is stored in saved configurations, and the factory matches it against
        /// nameof(Zalmevan2MonitorSpeedHW8Profile), so the class name and this constant must stay
        /// equal.
        /// </summary>
        public const string PROFILE_NAME_ZALMEVAN = "Zalmevan2MonitorSpeedHW8Profile";
        /// <summary>
        /// Both versions are accepted when loading, both here in ReadMetaDataFromContainer and in
        /// the factory, while ProfileVersion reports only the newer one.
        /// </summary>
        public const string PROFILE_VERSION_ZALMEVAN = "0.0";
        public const string PROFILE_VERSION_ZALMEVAN_0_1 = "0.1";

        /// <summary>
        /// One per channel, built from Measurement1 and Measurement2 in CreateAdditionalViewModels,
        /// so they stay null until that has run.
        /// </summary>
        private DeltaRPMViewModel _deltaRPM1;
        private DeltaRPMViewModel _deltaRPM2;

        public DeltaRPMViewModel DeltaRPM1
        {
            get { return _deltaRPM1; }
            protected set { _deltaRPM1 = value; }
        }
        public DeltaRPMViewModel DeltaRPM2
        {
            get { return _deltaRPM2; }
            protected set { _deltaRPM2 = value; }
        }
        #endregion

        #region Construction 

        public Zalmevan2MonitorSpeedHW8Profile()
            : base()
        {
              
        }
        #endregion

        #region Methods

        /// <summary>
        /// chNo is ignored, so both channels accept the same three sensor kinds.
        /// </summary>
        public override Func<SensorComponent, bool> GetSensorFilter(int chNo)
        {
            return x =>
            x is AbstractEddyCurrentSensor
            || x is HallSensor
            || x is MagneticPickupSensor;
        }

        /// <summary>
        /// Eddy-current sensors pass GetSensorFilter but are left out here, so only Hall and
        /// magnetic pickup sensors get a lower-limit check.
        /// </summary>
        public override Func<SensorComponent, bool> GetCheckLowerSensorLimitEnabled()
        {
            return x =>
            x is HallSensor
            || x is MagneticPickupSensor;
        }

        protected override SensorInputViewModel CreateSensorInputViewModel(int channelNumber, ChannelEnum measureChannel, Func<SensorComponent, bool> sensorFilter, Func<SensorComponent, bool> checkLowerSensorLimitEnabled = null, Func<SensorComponent, bool> checkUpperSensorLimitEnabled = null)
        {
                return new Zalmevan2HW8SensorInputViewModel(channelNumber, measureChannel, sensorFilter, checkLowerSensorLimitEnabled, checkUpperSensorLimitEnabled);
        }

        /// <summary>
        /// Each output is bound only to its own channel's measurement, and its input range ends at
        /// that measurement's Maximumspeed. SetOriginals is called after InputRangeMax is assigned,
        /// so the assigned maximum is included in what it records.
        /// </summary>
        protected override void CreateCurrentOutput()
        {
            CurrentOut1 = new AnalogOutputViewModel(1, Measurement1);
            CurrentOut1.InputRangeMax = Measurement1.Maximumspeed;
            CurrentOut1.SetOriginals();

            CurrentOut2 = new AnalogOutputViewModel(2, Measurement2);
            CurrentOut2.InputRangeMax = Measurement2.Maximumspeed;
            CurrentOut2.SetOriginals();
        }

        /// <summary>
        /// Adds five entries in this order: the two channel measurements, their difference, their
        /// rotational direction and an off entry. The redundant subclass replaces the whole list
        /// with a single entry.
        /// </summary>
        protected override void AddDataSources()
        {           
            DataSources.Add(Measurement1);
            DataSources.Add(Measurement2);

            diff = new DiffScalarMeasurement(new IScalarMeasurement[]{Measurement1, Measurement2});
            DataSources.Add(diff);

            rotdir = new RotationalDirectionBinaryMeasurement(new IScalarMeasurement[]{Measurement1, Measurement2});
            DataSources.Add(rotdir);

            DataSources.Add(new ScalarMeasurementOff());
        }
        
        //Datenhaltung
        public override void WriteProfileSpecificsToContainer(AtgCommunication.AtgContainer configContainer)
        {
            // Dereferences both delta-RPM models without a check, so CreateAdditionalViewModels
            // must have run before this is called. ReadProfileSpecificsFromContainer has the same
            // requirement.
            DeltaRPM1.WriteToContainer(configContainer);
            DeltaRPM2.WriteToContainer(configContainer);
        }
        public override void ReadProfileSpecificsFromContainer(AtgCommunication.AtgContainer configContainer)
        {
            DeltaRPM1.ReadFromContainer(configContainer);
            DeltaRPM2.ReadFromContainer(configContainer);
        }

        /// <summary>
        /// Accepts the current ProfileVersion ("0.1") or "0.0", so "0.2" throws
        /// ProfileConstandException and a missing path throws ProfileLoadException. Because
        /// ProfileVersion is virtual, in the redundant subclass both checks compare against "0.0",
        /// and only that version loads.
        /// </summary>
        protected override void ReadMetaDataFromContainer(AtgCommunication.BasisInfo bi)
        {
            if (bi.PathExist("Profile.Version"))
            {
                string version = bi.GetValue<string>("Profile.Version");
                if (version != ProfileVersion && version != PROFILE_VERSION_ZALMEVAN)
                    throw new ProfileConstandException("Profile.Version");
            }
            else
                throw new ProfileLoadException("Profile version missing: " + ProfileVersion);
        }

        protected override void WriteDataLogReqToContainer(AtgCommunication.AtgContainer configContainer)
        {
            var req1 = configContainer.GetBlock<DataLogReq>(_ba_DataLogReq[0]);
            var req2 = configContainer.GetBlock<DataLogReq>(_ba_DataLogReq[1]);

            // Each channel's data-log request is pointed at block (3, channel, 64).
            // CheckDataLogReq below checks the same two addresses, so a change here has to be made
            // there as well.
            WendyProfileModule.Common.DataLogReqHelper.SetDataLogReq(req1, new AtgCommunication.BlockAddress(3, 1, 64));
            WendyProfileModule.Common.DataLogReqHelper.SetDataLogReq(req2, new AtgCommunication.BlockAddress(3, 2, 64));
        }

        protected override void WriteHelperMetaData(AtgCommunication.AtgContainer configContainer)
        {
            // Reads the status metadata, registers a SensMax and a SensMin data source for each
            // channel from the StatusDataSpeedExt block at (32, channel, 0), and stores the
            // metadata again. Without the final SetStatusMetaData, the new elements would not
            // reach the container.
            var metadata = ProfileHelper.GetStatusMetaData(configContainer);

            var addr1 = new AtgCommunication.BlockAddress(32, 1, 0);
            var addr2 = new AtgCommunication.BlockAddress(32, 2, 0);

            metadata.SetElement("Helper.Speed.SensMax.1.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, short>(addr1, blk => blk._SensMax));
            metadata.SetElement("Helper.Speed.SensMin.1.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, short>(addr1, blk => blk._SensMin));

            metadata.SetElement("Helper.Speed.SensMax.2.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, short>(addr2, blk => blk._SensMax));
            metadata.SetElement("Helper.Speed.SensMin.2.DS", BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, short>(addr2, blk => blk._SensMin));

            ProfileHelper.SetStatusMetaData(configContainer, metadata);
        }

        protected override void CheckDataLogReq(AtgCommunication.AtgContainer configContainer)
        {
            var req1 = configContainer.GetBlock<DataLogReq>(_ba_DataLogReq[0]);
            var req2 = configContainer.GetBlock<DataLogReq>(_ba_DataLogReq[1]);

            WendyProfileModule.Common.DataLogReqHelper.CheckDataLogReq(req1, new AtgCommunication.BlockAddress(3, 1, 64));
            WendyProfileModule.Common.DataLogReqHelper.CheckDataLogReq(req2, new AtgCommunication.BlockAddress(3, 2, 64));
        }
        protected override SpeedDigitalInViewModel GetDigitalInViewModel()
        {
            return new Zalmevan2SpeedDigitalInViewModel(isRedundant: false);
        }

        protected override SpeedDigitalOutViewModel CreateSpeedDigitalOutViewModel(SpeedDigitalInViewModel _digitalInPins, List<IScalarMeasurement> dataSources)
        {
            return new Zalmevan2SpeedDigitalOutViewModel(_digitalInPins, dataSources);
        }
        /// <summary>
        /// 1 maps to Channel1 and 2 to Channel2. Any other number, such as 0 or 3, maps to
        /// NoChannel.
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
        #endregion

        #region overridable Properties
        public override string ProfileName
        {
            get { return Zalmevan2MonitorSpeedHW8Profile.PROFILE_NAME_ZALMEVAN; }
        }
        public override string ProfileVersion
        {
            // Reports "0.1", while "0.0" is still accepted when reading.
            get { return Zalmevan2MonitorSpeedHW8Profile.PROFILE_VERSION_ZALMEVAN_0_1; }
        }
        public override bool HasChanges
        {
            // Adds the two analog outputs' change state to the base result, so an edit to either
            // output marks the profile as changed.
            get { return base.HasChanges || CurrentOut1.HasChanges || CurrentOut2.HasChanges; }
        }

        protected override string GetReportProfileNames()
        {
            // Looked up on each call, so the current culture's text is used. The result is null if
            // the entry is not a string.
            return i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblSpeed"] as string;
        }
        protected override string GetReportProfileId()
        {
            return "lblRptProfile";
        }
        #endregion

        protected override void CreateMeasurement()
        {
            // Each measurement gets its channel number, this profile and the input of the same
            // channel.
            Measurement1 = new Zalmevan2SpeedHW8MeasurementViewModel(1, this, Input1);
            Measurement2 = new Zalmevan2SpeedHW8MeasurementViewModel(2, this, Input2);
        }

        protected override void CreateAdditionalViewModels()
        {
            // The base models are created first. Then one delta-RPM model is built for each
            // measurement, which must already exist.
            base.CreateAdditionalViewModels();

            _deltaRPM1 = new DeltaRPMViewModel(Measurement1);
            _deltaRPM2 = new DeltaRPMViewModel(Measurement2);
        }

        protected override IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            var result = base.CreateConfigGroups().ToList();

            // If the delta-RPM models were never built, as in the redundant subclass, only the
            // base groups are returned.
            if (DeltaRPM1 != null && DeltaRPM2 != null)
            {
                result.AddRange(DeltaRPM1.ConfigGroups);
                result.AddRange(DeltaRPM2.ConfigGroups);
            }
            return result;
        }
    }
}
