/*
 * Configures a two-channel speed monitor. The base profile drives construction through the
 * overridden factory methods below, which create the sensor inputs, two speed measurements,
 * per-channel current outputs, the data source list and two delta RPM view models. Writing and
 * reading go through an AtgContainer, where data log requests, sensor min/max helper metadata and
 * the delta RPM settings are stored per channel. Stored versions 0.0, 0.1 and 0.2 are accepted,
 * and 0.2 is the version this class reports as its own.
 */
using DixonProfileModule.Common;
using System.Collections.Generic;
using System.ComponentModel;
using DixonProfileModule.Interfaces;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterfaces.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using WendyProfileModule.Interfaces;
using PelraVia.GeneratedCode;
using DravaRia.AtgCommunication;
using WendyProfileModule.Common;
using CommonUIInterface.Extensions;
using DixonProfileModule.SwFunctions;
using BsonParser;
using WendyProfileModule;
using System;
using System.Linq.Expressions;

namespace DixonProfileModule.ProfileDixon.Speed {
    public class MonitorSpeedProfile : AbstractMonitorSpeedProfile
    {
        #region PublicConsts

        /// <summary>
        /// Compared by the factory with the Profile.Name entry of a stored configuration to pick
        /// this class.
        /// </summary>
        public const string PROFILE_NAME = "DixonMonitorSpeedProfile";
        public const string PROFILE_VERSION = "0.0";
        public const string PROFILE_VERSION_0_1 = "0.1";
        public const string PROFILE_VERSION_0_2 = "0.2";

        #endregion

        #region Properties

        #region ViewModel

        public DeltaRPMViewModel DeltaRPM1 { get; protected set; }
        public DeltaRPMViewModel DeltaRPM2 { get; protected set; }

        #endregion

        #region CommonProfileInterface

        public override string ProfileName => PROFILE_NAME;

        /// <summary>
        /// Older stored versions still pass IsValidProfileVersion, but the profile reports itself
        /// as 0.2.
        /// </summary>
        public override string ProfileVersion => PROFILE_VERSION_0_2;

        protected override bool IsValidProfileVersion(string version) => IsValidProfileVersionStatic(version);
        /// <summary>
        /// Static so the factory can test a stored version before creating a profile. The
        /// comparison is exact, so "0.3", "0.20" or null return false.
        /// </summary>
        public static bool IsValidProfileVersionStatic(string version)
        {
            if( version == PROFILE_VERSION
            || version == PROFILE_VERSION_0_1
            || version == PROFILE_VERSION_0_2
            )
            {
                return true;
            }
            return false;
        }

        public override bool HasChanges
        {
            get
            {
                // in some cases, this function will be called before DeltaRPMs have been initialised!
                // e.g. Preselection-combined-configurator!

                if ((DeltaRPM1 != null) && (DeltaRPM2 != null))
                {
                    // A change in either delta RPM view model counts as a change of the whole
                    // profile.
                    return base.HasChanges || DeltaRPM1.HasChanges || DeltaRPM2.HasChanges;
                }
                else
                {
                    return base.HasChanges;
            }
        }
        }

        /// <summary>
        /// The report name is looked up under lblSpeed in the shared dictionary; if that entry is
        /// not a string, the result is null.
        /// </summary>
        protected override string GetReportProfileNames() => i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblSpeed"] as string;

        protected override string GetReportProfileId() => "lblRptProfile";

        #endregion

        #endregion

        #region Constructor

        #endregion

        #region Methods

        #region AbstractMonitorSpeedCommonProfile overrides

        protected override SensorInputViewModel CreateSensorInputViewModel(int channelNumber, ChannelEnum measureChannel, System.Func<SensorComponent, bool> sensorFilter, System.Func<SensorComponent, bool> checkLowerSensorLimitEnabled = null, System.Func<SensorComponent, bool> checkUpperSensorLimitEnabled = null)
        {
            // Built with false here, where the redundant profile passes true.
            var bypassAffectsCokViewModel = new BypassAffectsCokViewModel(channelNumber, false);
            return new SensorInputViewModel(channelNumber, measureChannel, bypassAffectsCokViewModel, sensorFilter, checkLowerSensorLimitEnabled, checkUpperSensorLimitEnabled);
        }

        protected override void CreateMeasurement()
        {
            Measurement1 = new SpeedMeasurementViewModel(1, this, Input1, null);
            // Measurement2 receives Measurement1 as a reference, so Measurement1 must be created
            // first; the first channel gets null instead.
            Measurement2 = new SpeedMeasurementViewModel(2, this, Input2, Measurement1 as SpeedMeasurementViewModel);
        }

        protected override SpeedDigitalOutViewModel CreateDigitalOutputViewModel(SpeedDigitalInViewModel _digitalInPins, List<IScalarMeasurement> DataSources, SensorInputViewModel _input1, SensorInputViewModel _input2)
        {
            // SpeedDigitalOutViewModel takes the two inputs before the data sources, the reverse
            // of this method's parameter order.
            return new SpeedDigitalOutViewModel(_digitalInPins, _input1, _input2, DataSources);
        }

        #endregion

        #region AbstractMonitorSpeedProfile overrides

        public override System.Func<SensorComponent, bool> GetSensorFilter(int chNo)
        {
            // Every channel number gets the same filter, which admits eddy-current, Hall and
            // magnetic pickup sensors.
            return (x) =>
            {
                return x is AbstractEddyCurrentSensor || x is HallSensor || x is MagneticPickupSensor;
            };
        }

        public override System.Func<SensorComponent, bool> GetCheckLowerSensorLimitEnabled()
        {
            return (x) =>
            {
                // The lower sensor limit check is enabled for Hall sensors only.
                return x is HallSensor;
            };
        }

        protected override void CreateCurrentOutput()
        {
            // Each current output is offered only its own channel's measurement, with the input
            // range topped at that measurement's maximum speed. SetOriginals runs after
            // InputRangeMax is assigned, so whatever it records already includes that value.
            CurrentOut1 = new SpeedAnalogOutputViewModel(1, new IScalarMeasurement[] { Measurement1 });
            CurrentOut1.InputRangeMax = Measurement1.Maximumspeed;
            CurrentOut1.SetOriginals();
            CurrentOut2 = new SpeedAnalogOutputViewModel(2, new IScalarMeasurement[] { Measurement2 });
            CurrentOut2.InputRangeMax = Measurement2.Maximumspeed;
            CurrentOut2.SetOriginals();
        }

        protected override void AddDataSources()
        {
            // The list order is channel 1, channel 2, their difference (also kept in diff), the
            // rotational direction sources and finally the Off entry.
            DataSources.Add(Measurement1);
            DataSources.Add(Measurement2);
            diff = new DiffScalarMeasurement(Measurement1, Measurement2);
            DataSources.Add(diff);

            AddRotationalDirectionDataSources();

            DataSources.Add(new ScalarMeasurementOff());
        }

        #endregion

        #region AbstractSpeedProfile overrides

        protected override void WriteDataLogReqToContainer(AtgContainer configContainer)
        {
            // Each channel's DataLogReq block is pointed at block address (3, n, 64), where n is
            // the channel number 1 or 2.
            var channel1 = configContainer.GetBlock<DataLogReq>(_ba_DataLogReq[0]);
            var channel2 = configContainer.GetBlock<DataLogReq>(_ba_DataLogReq[1]);

            DataLogReqHelper.SetDataLogReq(channel1, new BlockAddress(3, 1, 64));
            DataLogReqHelper.SetDataLogReq(channel2, new BlockAddress(3, 2, 64));
        }

        protected override void WriteHelperMetaData(AtgContainer configContainer)
        {
            // The status metadata document is read from the container, gets the four helper data
            // source entries and is then written back.
            var bson = ProfileHelper.GetStatusMetaData(configContainer);
            var channel1 = new BlockAddress(32, 1);
            var channel2 = new BlockAddress(32, 2);
            // Each key names the limit and channel, and points at the _SensMax or _SensMin short
            // field of the StatusDataSpeedExt block at address (32, n).
            bson.SetElement("Helper.Speed.SensMax.1.DS", PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, short>(channel1, (blk) => blk._SensMax));
            bson.SetElement("Helper.Speed.SensMin.1.DS", PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, short>(channel1, (blk) => blk._SensMin));
            bson.SetElement("Helper.Speed.SensMax.2.DS", PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, short>(channel2, (blk) => blk._SensMax));
            bson.SetElement("Helper.Speed.SensMin.2.DS", PelraVia.DefaultDataDescriptions.BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, short>(channel2, (blk) => blk._SensMin));
            ProfileHelper.SetStatusMetaData(configContainer, bson);
        }

        protected override void CheckDataLogReq(AtgContainer configContainer)
        {
            var channel1 = configContainer.GetBlock<DataLogReq>(_ba_DataLogReq[0]);
            var channel2 = configContainer.GetBlock<DataLogReq>(_ba_DataLogReq[1]);
            // Uses the same addresses as WriteDataLogReqToContainer; the two methods must be kept
            // in step.
            DataLogReqHelper.CheckDataLogReq(channel1, new BlockAddress(3, 1, 64));
            DataLogReqHelper.CheckDataLogReq(channel2, new BlockAddress(3, 2, 64));
        }

        protected override SpeedDigitalInViewModel GetDigitalInViewModel()
        {
            // This profile uses the Dixon digital input view model with false. The redundant
            // profile uses the plain SpeedDigitalInViewModel with true.
            return new DixonSpeedDigitalInViewModel(false);
        }

        protected override ChannelEnum GetChannelEnumValue(int chNo)
        {
            // Only 1 and 2 map to channels; any other number, such as 0 or 3, gives NoChannel.
            if(chNo == 1 )
            {
                return ChannelEnum.Channel1;
            }
            else if( chNo == 2 )
            {
                return ChannelEnum.Channel2;
            }
            return ChannelEnum.NoChannel;
        }

        #endregion AbstractSpeedProfile

        public override void WriteProfileSpecificsToContainer(AtgContainer configContainer)
        {
            // Needs the view models from CreateAdditionalViewModels. Channel 1 is written before
            // channel 2, and reading keeps the same order.
            DeltaRPM1.WriteToContainer(configContainer);
            DeltaRPM2.WriteToContainer(configContainer);
        }

        public override void ReadProfileSpecificsFromContainer(AtgContainer configContainer)
        {
            DeltaRPM1.ReadFromContainer(configContainer);
            DeltaRPM2.ReadFromContainer(configContainer);
        }

        protected override void CreateAdditionalViewModels()
        {
            // Runs the base first, then creates one delta RPM view model per measurement, so
            // Measurement1 and Measurement2 must already exist.
            base.CreateAdditionalViewModels();

            DeltaRPM1 = new DeltaRPMViewModel(Measurement1);
            DeltaRPM2 = new DeltaRPMViewModel(Measurement2);

            // react on interior changes
            PropertyChangedEventManager.AddHandler(DeltaRPM1, HasChanges_PropertyChanged, "");
            // An empty property name subscribes to every property change, so any change inside a
            // delta RPM view model reaches HasChanges_PropertyChanged.
            PropertyChangedEventManager.AddHandler(DeltaRPM2, HasChanges_PropertyChanged, "");
        }

        protected override IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            List<ProfileConfigGroup> groups = new List<ProfileConfigGroup>(base.CreateConfigGroups());
            // Skipped while the delta RPM view models do not exist. This also leaves them out for
            // the redundant profile, which never creates them.
            if ((DeltaRPM1 != null) && (DeltaRPM2 != null))
            {
                groups.AddRange(DeltaRPM1.ConfigGroups);
                groups.AddRange(DeltaRPM2.ConfigGroups);
            }
            return groups;
        }

        #endregion
    }
}
