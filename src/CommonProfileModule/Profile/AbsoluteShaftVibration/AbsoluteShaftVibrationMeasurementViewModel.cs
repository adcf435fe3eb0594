/*
 * Configures one absolute shaft vibration measurement that combines two sensor inputs into one
 * channel. It holds the editable settings, writes them into the device configuration container,
 * reads them back, and publishes the status metadata the UI reads: flags, live values, trend and
 * FFT widgets. The constructor runs Init, which fills block addresses, key sources, status
 * sources, scalar sources and default speed limits in that order, then snapshots the values for
 * change tracking. WriteToContainer fills both channel vibration blocks, the combined block, the
 * status manager and the data log requests, then calls WriteMetadataToContainer. ReadFromContainer
 * checks the same blocks against the current settings, recovers the editable values and resets the
 * change baseline. The two bypass flags feed the not-ok bit masks, and both the status manager
 * entries and the UI data sources are built from those masks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using WendyProfileModule.Common;
using WendyBaseInterface.WendyProfile;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Profile;
using GenericUIModule.WidgetDescription;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using CommonDAVFramework.Attributes;
using PelraVia.DefaultDataDescriptions;
using BsonParser;
using Prism.Mvvm;
using CommonUIInterfaces.I18n;
using PelraVia;
using CommonProfileModule.Profile.AcquisitionSetting;
using WendyProfilModule.Groups;
using System.Windows.Media.TextFormatting;

namespace CommonProfileModule.Profile.AbsoluteShaftVibration
{
    /// <summary>
    /// View model for the combined measurement. The two feeders are the sensor inputs for channel 1
    /// and channel 2, and every factor, valid range, source and point id written into the
    /// acquisition blocks comes from them.
    /// </summary>
    [I18N("CommonProfileModule")]
    public class AbsoluteShaftVibrationMeasurementViewModel : BindableBase, WendyProfileModule.Interfaces.IScalarMeasurement, WendyBaseInterface.WendyProfile.IResetCustomSetting, CommonDeviceInterface.Profile.IProfilePart, IBypassCokCombined, IBypassCok
    {
        #region Private Fields

        /// <summary>
        /// This string is the key of the measurement group's entry in _customSettings and the main
        /// group name given to the config group, and ResetCustomSetting compares against it
        /// exactly. The next constant names the optional group, which holds the speed limits and
        /// rotations per cycle.
        /// </summary>
        private const string CP_MEASUREMENT_GROUP = "^Measurement$";
        private const string CP_MEASUREMENT_OPTICAL_GROUP = "^Measurement_O$";
        /// <summary>
        /// Metadata roots for the combined channel's capturable-channel entry and for each single
        /// channel. WriteMetadataToContainer appends .Name, .PointId, .Widgets and .TimeDataWidgets
        /// to them.
        /// </summary>
        private const string START_CAPTURABLE_CHANNELS_META_PATH = "GUI.Channels.Combined";
        private const string START_CHANNEL1_META_PATH = "GUI.Channels.1";
        private const string START_CHANNEL2_META_PATH = "GUI.Channels.2";
        /// <summary>
        /// Channel tags passed to UIMetaDataPaths to build the card-info field paths for the
        /// combined channel and for each single channel.
        /// </summary>
        private const string CHANNEL_COMBINED = "CC";
        private const string CHANNEL1 = "C1";
        private const string CHANNEL2 = "C2";
        /// <summary>
        /// Passed as the array-length argument each time a SystemStatus data source is built from
        /// _ba_SystemState.
        /// </summary>
        private const ushort SENSOR_IDX_ARRAY_LEN = 4;

        /// <summary>
        /// Sensor inputs for channel 1 and channel 2, fixed in the constructor. Their
        /// Volt2SIFactor, valid AC and DC ranges, Source and PointId are read on every write or
        /// check, so a changed sensor takes effect on the next WriteToContainer.
        /// </summary>
        protected ISensorInput _feeder1;
        protected ISensorInput _feeder2;

        // Sources
        protected BlockAddress _measurementNotOkSource;
        /// <summary>
        /// Status-manager addresses for the combined state, ok and not-ok, immediate and delayed,
        /// assigned in InitMeasurementSources. The per-channel counterparts are held in _channel1Ok
        /// and _channel2Ok.
        /// </summary>
        protected BlockAddress _measurementDelayedNotOkSource;
        protected BlockAddress _measurementOkSource;
        protected BlockAddress _measurementDelayedOkSource;

        protected string _displayName;

        /// <summary>
        /// Combined not-ok data source built once in InitMeasurementSources from the union of both
        /// channel masks. It is assigned only there, during construction, so it uses the bypass
        /// flags as they stand at that point.
        /// </summary>
        private BlockDataSource _measurementNotOkBlockDataSource;

        /// <summary>
        /// Ordered list of tach choices filled by InitKeySources. SelectedKeySource is always set
        /// to one of these entries.
        /// </summary>
        private List<WendyBaseInterface.WendyProfile.KeySource> _keySources;
        /// <summary>
        /// Watches the settings registered in InitChangeDetector and reports through HasChanges.
        /// </summary>
        private CommonDAVFramework.Helper.ChangeDetector<AbsoluteShaftVibrationMeasurementViewModel> _changeDetector;
        private bool _hasChanges;
        /// <summary>
        /// Addresses of the configuration and status blocks this measurement uses. All of them are
        /// assigned in InitBlockAddress before anything else in Init reads them.
        /// </summary>
        private BlockAddress _ba_statusManager;
        private BlockAddress _ba_SystemState;
        private BlockAddress _ba_DataLogReq1;
        private BlockAddress _ba_DataLogReq2;
        private BlockAddress _ba_BasisInfo;
        private BlockAddress _ba_NoTach;
        private BlockAddress _ba_Tach1;
        private BlockAddress _ba_Tach2;
        private BlockAddress _ba_MeasureVibDyn1;
        private BlockAddress _ba_MeasureVibDyn2;
        private BlockAddress _ba_MeasureVibDynComb;
        private BlockAddress _ba_MeasureVibDyn1_Value;
        private BlockAddress _ba_MeasureVibDyn2_Value;

        /// <summary>
        /// Per-channel ok descriptors. Both point GlobalCardWarning at the same status-manager
        /// address, while InitMeasurementSources fills in each channel's own ok and not-ok
        /// addresses.
        /// </summary>
        protected WendyProfileModule.Interfaces.ChannelOk _channel1Ok = new()
        {
            GlobalCardWarning = new BlockAddress(4, 1, 32)
        };

        protected WendyProfileModule.Interfaces.ChannelOk _channel2Ok = new()
        {
            GlobalCardWarning = new BlockAddress(4, 1, 32)
        };

        /// <summary>
        /// Acquisition helper that writes the channel settings into the vibration blocks and checks
        /// them on read. Its BlockLen is also the length the speed settings are sized against.
        /// </summary>
        private AbsoluteShaftVibrationAcq acqSetting = new();

        /// <summary>
        /// Custom-settings switch per group name. A key that was never set reads as false in
        /// GetCustomSettings.
        /// </summary>
        private Dictionary<string, bool> _customSettings = new();
        private WendyBaseInterface.WendyProfile.KeySource _selectedKeySource;
        private bool _useSpeed;
        private double _measuringRange;
        private double _subspeed;
        private double _overSpeed;
        private double speedTolerance;
        private string _pointId = "";
        private ChannelEnum _measureChannel;
        private string _measurementDisplayName;
        /// <summary>
        /// Default nominal speed in rpm. The constructor's call to ResetSpeedCustomSetting derives
        /// the initial Subspeed, SpeedTolerance and OverSpeed from it.
        /// </summary>
        private double _nominalSpeed = 3000;
        private WendyProfileModule.Interfaces.NumericScalarSource _scalarDisplacement0P;
        /// <summary>
        /// Defaults for damping and cutoff frequency. WriteToContainer passes these only to
        /// SetMeasurementCh2, and ReadFromContainer loads them from the second vibration block.
        /// </summary>
        private double _sensor1Damping = 0.56;
        private double _sensor1CutoffFrequency = 4.5;
        private IEnumerable<ProfileConfigGroup> _configGroups;
        private AbstractConfigProfile _profile;
        /// <summary>
        /// Defaults for rotations per cycle. They equal the values that ResetSpeedCustomSetting
        /// restores.
        /// </summary>
        private short rotationsPerCycleStationary = 4;
        private short rotationsPerCycleInstationary = 2;
        /// <summary>
        /// Replaced in InitScalarSources by a list that holds the displacement source.
        /// </summary>
        protected IEnumerable<WendyProfileModule.Interfaces.AbstractScalarSource> _scalarSources = new List<WendyProfileModule.Interfaces.AbstractScalarSource>();
        /// <summary>
        /// Whether a bypass on channel 1 or channel 2 counts toward that channel's not-ok state.
        /// Both start as true and are reloaded from the status metadata in ReadFromContainer, where
        /// a missing entry also gives true.
        /// </summary>
        private bool _bypassAffectsCok = true;
        private bool _bypassAffectsCok2 = true;
        #endregion

        #region Private Methods

        /// <summary>
        /// Benötigte Parameter hier initialisieren, da das Model danach erst erzeugt wird.
        /// </summary>
        private void Init()
        {
            // Ties DisplayName and MeasurementDisplayName to the MeasurementKey text in the
            // CommonProfileModule resources through the i18n manager.
            var ii18Manager = CommonServiceLocator.ServiceLocator.Current.GetInstance<Ii18nManager>();
            ii18Manager.RegisterPropertyUpdate(this, "CommonProfileModule", MeasurementKey, x => x.DisplayName);
            ii18Manager.RegisterPropertyUpdate(this, "CommonProfileModule", MeasurementKey, x => x.MeasurementDisplayName);

            // The order matters. Key sources copy the tach addresses set by InitBlockAddress.
            // InitMeasurementSources needs _ba_SystemState and creates the scalar source that the
            // MeasuringRange setter writes into. ResetSpeedCustomSetting starts from the default
            // NominalSpeed of 3000. InitChangeDetector comes last so its originals are the
            // initialized values.
            InitBlockAddress();
            InitKeySources();
            InitMeasurementSources();
            ResetSpeedCustomSetting();
            InitChangeDetector();
            // PropertyChangedEventManager keeps a weak reference, so the feeder does not keep this
            // view model alive. The empty property name subscribes to every change, and the
            // handler filters them.
            System.ComponentModel.PropertyChangedEventManager.AddHandler((INotifyPropertyChanged)_feeder1, feeder1_PropertyChanged, "");
        }

        private void feeder1_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // MRangeMax is computed from _feeder1's AC range and Volt2SIFactor. When the sensor
            // selection changes, MeasuringRange is raised again so its range validator and
            // bindings re-read that bound.
            if (e.PropertyName == "SelectedSensor")
                RaisePropertyChanged(nameof(MeasuringRange));
        }

        public AbsoluteShaftVibrationMeasurementViewModel(ISensorInput feeder1, ISensorInput feeder2)
        {
            // The feeders must be assigned before Init, which subscribes to _feeder1. The combined
            // channel set here is the one MeasureChannel hands to the config group.
            _feeder1 = feeder1;
            _feeder2 = feeder2;
            _measureChannel = ChannelEnum.ChannelComb;
            Init();
        }

        #endregion Private Methods


        #region Protected Fields and Properties

        /// <summary>
        /// Exposes the combined not-ok source built in InitMeasurementSources.
        /// </summary>
        public BlockDataSource MeasurementNotOkBlockDataSource => _measurementNotOkBlockDataSource;

        public BlockAddress MeasurementNotOkSource
        {
            get
            {
                return _measurementNotOkSource;
            }
        }

        public BlockAddress MeasurementDelayedNotOkSource
        {
            get
            {
                return _measurementDelayedNotOkSource;
            }
        }

        public BlockAddress MeasurementOkSource
        {
            get
            {
                return _measurementOkSource;
            }
        }

        public BlockAddress MeasurementDelayedOkSource => _measurementDelayedOkSource;

        /// <summary>
        /// This measurement has no additional ok source, so this interface member always returns
        /// null.
        /// </summary>
        public BlockAddress AdditionalMeasurementOkSource => null;

        public WendyProfileModule.Interfaces.IChannelOk Channel1Ok
        {
            get
            {
                return _channel1Ok;
            }
        }

        public WendyProfileModule.Interfaces.IChannelOk Channel2Ok
        {
            get
            {
                return _channel2Ok;
            }
        }
        #endregion Protected Fields and Properties

        public string Name
        {
            get
            {
                // Fixed name that is not localized; DisplayName carries the localized text.
                return "Absolute Shaft Vibration";
            }
        }

        public string DisplayName
        {
            get
            {
                return _displayName;
            }
            set
            {
                _displayName = value;
                RaisePropertyChanged("DisplayName");
            }
        }

        /// <summary>
        /// Metadata roots for the combined channel. The GUI path equals
        /// START_CAPTURABLE_CHANNELS_META_PATH. The data path is the prefix for the value, range,
        /// channel-ok, rotation and evaluation entries written in WriteMetadataToContainer.
        /// </summary>
        public string MetaDataGuiPath
        {
            get
            {
                return "GUI.Channels.Combined";
            }
        }

        public string MetaDataDataPath
        {
            get
            {
                return "Data.ChannelCombined";
            }
        }

        protected void InitKeySources()
        {
            // The list order is key 1, key 2, then the time entry built from BlockAddress(0, 0,
            // 0), whose Index is 0 and therefore selects the paths without tach. FirstOrDefault
            // makes key 1 the default, and the SelectedKeySource setter derives UseSpeed from its
            // Index.
            _keySources = new List<WendyBaseInterface.WendyProfile.KeySource>();
            _keySources.Add(new WendyBaseInterface.WendyProfile.KeySource("lblKey1", _ba_Tach1));
            _keySources.Add(new WendyBaseInterface.WendyProfile.KeySource("lblKey2", _ba_Tach2));
            _keySources.Add(new WendyBaseInterface.WendyProfile.KeySource("lblTime", _ba_NoTach));

            SelectedKeySource = KeySources.FirstOrDefault();
        }

        /// <summary>
        /// Builds channel 1's or channel 2's not-ok mask over the system status. The four global
        /// software, hardware, not-operational and temperature bits are always set. The bypass and
        /// delayed-error bits are added only when that channel's bypass flag is set. The given
        /// channel's sensor, AC and DC bits are added with their delayed variants. Any channelNo
        /// other than 1 or 2 yields only the four global bits. The status-manager entries and the
        /// UI data sources both use this mask, so they agree on what not-ok means.
        /// </summary>
        public uint GetChannelNOkDelayedMask(byte channelNo)
        {
            // A new constants object is created on every call; only its bit fields are read.
            var cst = new SystemStateConst();
            uint channelNotOkMask = 0;
            channelNotOkMask |= cst.SW_ERR;
            channelNotOkMask |= cst.HW_ERR;
            channelNotOkMask |= cst.STATUS_NOT_OPERATIONAL;
            channelNotOkMask |= cst.TEMP_SHUTDOWN;
            // bypass hat nur auf den Kanal wirkung, in dem es eingestellt wurde
            if ((channelNo == 1 && BypassAffectsCok) || (channelNo == 2 && BypassAffectsCok2))
            {
                // Example: with BypassAffectsCok false and BypassAffectsCok2 true, channel 1's
                // mask lacks BYPASS and ERR_DELAYED while channel 2's mask has both.
                channelNotOkMask |= cst.BYPASS;
                channelNotOkMask |= cst.ERR_DELAYED;
            }
            // The two channel blocks exclude each other, so each mask carries only its own sensor
            // and signal bits. Callers OR two masks together when both channels count.
            if (channelNo == 1)
            {
                channelNotOkMask |= cst.SENSOR_IDX1_NOK;
                channelNotOkMask |= cst.SENSOR_IDX1_NOK_DELAYED;
                channelNotOkMask |= cst.SIGNAL_AC_IDX1_NOK;
                channelNotOkMask |= cst.SIGNAL_AC_IDX1_NOK_DELAYED;
                channelNotOkMask |= cst.SIGNAL_DC_IDX1_NOK;
                channelNotOkMask |= cst.SIGNAL_DC_IDX1_NOK_DELAYED;
            }
            if (channelNo == 2)
            {
                channelNotOkMask |= cst.SENSOR_IDX2_NOK;
                channelNotOkMask |= cst.SENSOR_IDX2_NOK_DELAYED;
                channelNotOkMask |= cst.SIGNAL_AC_IDX2_NOK;
                channelNotOkMask |= cst.SIGNAL_AC_IDX2_NOK_DELAYED;
                channelNotOkMask |= cst.SIGNAL_DC_IDX2_NOK;
                channelNotOkMask |= cst.SIGNAL_DC_IDX2_NOK_DELAYED;
            }
            return channelNotOkMask;
        }

        /// <summary>
        /// Nur die Delayed-Messages
        /// </summary>
        /// <param name="channelNo"></param>
        /// <returns></returns>
        public uint GetChannelNOkDelayedOnlyMask(int channelNo)
        {
            // ERR_DELAYED is included regardless of the bypass flags, and neither the global bits
            // nor the immediate sensor and signal bits are set. A channelNo other than 1 or 2
            // gives ERR_DELAYED alone.
            var cst = new SystemStateConst();
            uint channelNotOkMask = 0;
            channelNotOkMask |= cst.ERR_DELAYED;
            if (channelNo == 1)
            {
                channelNotOkMask |= cst.SENSOR_IDX1_NOK_DELAYED;
                channelNotOkMask |= cst.SIGNAL_AC_IDX1_NOK_DELAYED;
                channelNotOkMask |= cst.SIGNAL_DC_IDX1_NOK_DELAYED;
            }
            if (channelNo == 2)
            {
                channelNotOkMask |= cst.SENSOR_IDX2_NOK_DELAYED;
                channelNotOkMask |= cst.SIGNAL_AC_IDX2_NOK_DELAYED;
                channelNotOkMask |= cst.SIGNAL_DC_IDX2_NOK_DELAYED;
            }
            return channelNotOkMask;
        }

        /// <summary>
        /// Paths inside the BasisInfo block. Measurement.Range holds MeasuringRange and
        /// MeasurementCS holds the measurement group's custom-settings switch.
        /// </summary>
        protected string EvaluationMetaPath
        {
            get
            {
                return "Measurement.Evaluation";
            }
        }

        protected string MeasurementRangeMetaPath
        {
            get
            {
                return "Measurement.Range";
            }
        }

        protected string MeasurementCustomSettingsMetaPath => "MeasurementCS";

        /// <summary>
        /// Copies the current settings into the configuration blocks, each fetched from the
        /// container by its fixed address and then filled through its properties. Profile must be
        /// set before this is called, because the metadata step at the end reads
        /// Profile.ConfigGroups.
        /// </summary>
        public void WriteToContainer(AtgContainer configContainer)
        {
            var basisInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);

            var measurementBlockVibDyn1 = configContainer.GetBlock<MeasureVibDyn>(_ba_MeasureVibDyn1);
            var measurementBlockVibDyn2 = configContainer.GetBlock<MeasureVibDyn>(_ba_MeasureVibDyn2);
            var measurementBlockCombVibDyn1 = configContainer.GetBlock<MeasureCombVib>(_ba_MeasureVibDynComb);

            var dts = configContainer.GetBlock<StatusManager>(_ba_statusManager);

            var datalogreq = configContainer.GetBlock<DataLogReq>(_ba_DataLogReq1);
            var datalogreq2 = configContainer.GetBlock<DataLogReq>(_ba_DataLogReq2);

            // BasisInfo keeps the range, the custom-settings switch and the combined PointId so
            // ReadFromContainer can restore them.
            basisInfo.SetValue(MeasurementRangeMetaPath, MeasuringRange);
            basisInfo.SetValue(MeasurementCustomSettingsMetaPath, GetCustomSettings(CP_MEASUREMENT_GROUP));
            basisInfo.SetValue("PointIdCombined", PointId);

            // The volt-to-SI factors are narrowed to float because the acquisition helper takes
            // floats. Only channel 2 also receives damping and cutoff.
            var factor1 = (float)_feeder1.Volt2SIFactor;
            var factor2 = (float)_feeder2.Volt2SIFactor;
            acqSetting.SetMeasurementCh1(measurementBlockVibDyn1.Measvibdyn, factor1);
            acqSetting.SetMeasurementCh2(measurementBlockVibDyn2.Measvibdyn, Sensor1Damping,
                (float)(Sensor1CutoffFrequency), factor2);

            // Each acquisition block gets its own feeder's source and valid AC and DC windows. For
            // channel 1 these are the same ranges MRangeMax is computed from.
            acqSetting.SetAcquisition(measurementBlockVibDyn1.Acqvibdyn, _feeder1.Source,
                (float)_feeder1.ValidACRangeMin,
                (float)_feeder1.ValidACRangeMax,
                (float)_feeder1.ValidDCRangeMin,
                (float)_feeder1.ValidDCRangeMax);

            acqSetting.SetAcquisition(measurementBlockVibDyn2.Acqvibdyn, _feeder2.Source,
                (float)_feeder2.ValidACRangeMin,
                (float)_feeder2.ValidACRangeMax,
                (float)_feeder2.ValidDCRangeMin,
                (float)_feeder2.ValidDCRangeMax);

            //Drehzahleinstellungen auf die Erfasser setzen
            if (SelectedKeySource.Value.Index == 0)
            {
                // There are three cases, applied the same way to both channels. The time entry
                // (Index 0) writes speed settings without tach. A tach with custom settings off
                // passes only NominalSpeed and the block length. A tach with custom settings on
                // also passes the user's speed limits and rotation counts.
                SpeedsettingsHelper.SetSpeedsettingWithoutTach(measurementBlockVibDyn1.Measvibdyn.Speedsetting, (int)acqSetting.BlockLen);
                SpeedsettingsHelper.SetSpeedsettingWithoutTach(measurementBlockVibDyn2.Measvibdyn.Speedsetting, (int)acqSetting.BlockLen);
            }
            else
            {
                // Custom settings off: whatever Subspeed, SpeedTolerance and OverSpeed hold is not
                // written; the helper gets only the nominal speed.
                if (!GetCustomSettings(CP_MEASUREMENT_GROUP))
                {
                    SpeedsettingsHelper.SetSpeedsettingWithTach(measurementBlockVibDyn1.Measvibdyn.Speedsetting, SelectedKeySource.Value, NominalSpeed, (int)acqSetting.BlockLen);
                    SpeedsettingsHelper.SetSpeedsettingWithTach(measurementBlockVibDyn2.Measvibdyn.Speedsetting, SelectedKeySource.Value, NominalSpeed, (int)acqSetting.BlockLen);
                }
                else
                {
                    // In the argument order the instationary rotation count comes before the
                    // stationary one. The Check call in ReadFromContainer uses the same order.
                    SpeedsettingsHelper.SetSpeedsettingWithTach(measurementBlockVibDyn1.Measvibdyn.Speedsetting, SelectedKeySource.Value, NominalSpeed, Subspeed, SpeedTolerance, OverSpeed, (int)RotationsPerCycleInstationary, (int)RotationsPerCycleStationary, (int)acqSetting.BlockLen);
                    SpeedsettingsHelper.SetSpeedsettingWithTach(measurementBlockVibDyn2.Measvibdyn.Speedsetting, SelectedKeySource.Value, NominalSpeed, Subspeed, SpeedTolerance, OverSpeed, (int)RotationsPerCycleInstationary, (int)RotationsPerCycleStationary, (int)acqSetting.BlockLen);
                }
            }

            // The combined block reads each channel's value from element 2 of that channel's
            // vibration block (the _Value addresses). Channel 1 is weighted by +1 and channel 2 by
            // −1, and Calculation is set to 0.
            measurementBlockCombVibDyn1.Datasource1 = _ba_MeasureVibDyn1_Value;
            measurementBlockCombVibDyn1.Datasource2 = _ba_MeasureVibDyn2_Value;
            measurementBlockCombVibDyn1.Factor1 = 1;
            measurementBlockCombVibDyn1.Factor2 = -1;
            measurementBlockCombVibDyn1.Calculation = 0;

            // Six status-manager entries, each with expectation value 0. Entries 0 and 1 take the
            // full not-ok masks of channel 1 and channel 2, and entry 2 takes their union. Entries
            // 3 to 5 repeat that pattern with the delayed-only masks. The masks reflect the bypass
            // flags at the time of writing, so a changed flag needs a new write.
            dts.Internalstate[0].Expectationvalue = 0;
            dts.Internalstate[0].Internalstatusmask = (int)GetChannelNOkDelayedMask(1);
            dts.Internalstate[1].Expectationvalue = 0;
            dts.Internalstate[1].Internalstatusmask = (int)GetChannelNOkDelayedMask(2);
            dts.Internalstate[2].Expectationvalue = 0;
            dts.Internalstate[2].Internalstatusmask = (int)(GetChannelNOkDelayedMask(1) | GetChannelNOkDelayedMask(2));
            dts.Internalstate[3].Expectationvalue = 0;
            dts.Internalstate[3].Internalstatusmask = (int)GetChannelNOkDelayedOnlyMask(1);
            dts.Internalstate[4].Expectationvalue = 0;
            dts.Internalstate[4].Internalstatusmask = (int)GetChannelNOkDelayedOnlyMask(2);
            dts.Internalstate[5].Expectationvalue = 0;
            dts.Internalstate[5].Internalstatusmask = (int)(GetChannelNOkDelayedOnlyMask(1) | GetChannelNOkDelayedOnlyMask(2));

            // Each data log request gets an address with the same block type and instance as
            // _ba_MeasureVibDyn1 or _ba_MeasureVibDyn2, but element 3.
            DataLogReqHelper.SetDataLogReq(datalogreq, new BlockAddress(3, 1, 3));
            DataLogReqHelper.SetDataLogReq(datalogreq2, new BlockAddress(3, 2, 3));

            // Metadata is written last so the sample-frequency entries read the decimation rates
            // just set in the acquisition blocks.
            WriteMetadataToContainer(configContainer, measurementBlockVibDyn1.Acqvibdyn, measurementBlockVibDyn2.Acqvibdyn);
        }

        /// <summary>
        /// Restores the settings from a container. Each block is verified with Check helpers that
        /// receive the same arguments as the Set helpers in WriteToContainer. The method ends with
        /// SetOriginals, so the loaded values become the baseline for HasChanges.
        /// </summary>
        public void ReadFromContainer(AtgContainer configContainer)
        {
            var sm = WendyProfileModule.ProfileHelper.GetStatusMetaData(configContainer);
            // The bypass flags are read first because the masks and widgets built later depend on
            // them. A missing entry falls back to true.
            BypassAffectsCok = sm.GetElementValueOrFallback(WendyBaseInterface.WidgetPaths.BypassCokHelper.GetBypassAffectsChannelOkBsonPath(1), true);
            BypassAffectsCok2 = sm.GetElementValueOrFallback(WendyBaseInterface.WidgetPaths.BypassCokHelper.GetBypassAffectsChannelOkBsonPath(2), true);

            var basisInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);

            var measurementBlockVibDyn1 = configContainer.GetBlock<MeasureVibDyn>(_ba_MeasureVibDyn1);
            var measurementBlockVibDyn2 = configContainer.GetBlock<MeasureVibDyn>(_ba_MeasureVibDyn2);

            var dts = configContainer.GetBlock<StatusManager>(_ba_statusManager);

            var datalogreq = configContainer.GetBlock<DataLogReq>(_ba_DataLogReq1);
            var datalogreq2 = configContainer.GetBlock<DataLogReq>(_ba_DataLogReq2);

            // The range goes through the property, so the displacement source's RangeMax follows
            // it. If the container has no PointIdCombined entry, PointId keeps its current value.
            MeasuringRange = basisInfo.GetValue<double>(MeasurementRangeMetaPath);
            if (basisInfo.PathExist("PointIdCombined"))
            {
                PointId = basisInfo.GetValue<string>("PointIdCombined");
            }
            // Setting the switch raises a change for all properties, which re-evaluates every
            // attribute that refers to asMeasurement.
            SetCustomSettings(CP_MEASUREMENT_GROUP, basisInfo.GetValue<bool>(MeasurementCustomSettingsMetaPath));

            var factor1 = (float)_feeder1.Volt2SIFactor;
            var factor2 = (float)_feeder2.Volt2SIFactor;

            // The acquisition blocks are checked against the current feeders' sources and valid
            // ranges, not against stored copies of them.
            acqSetting.CheckAcquisition(measurementBlockVibDyn1.Acqvibdyn, _feeder1.Source,
                (float)_feeder1.ValidACRangeMin,
                (float)_feeder1.ValidACRangeMax,
                (float)_feeder1.ValidDCRangeMin,
                (float)_feeder1.ValidDCRangeMax);

            acqSetting.CheckAcquisition(measurementBlockVibDyn2.Acqvibdyn, _feeder2.Source,
                (float)_feeder2.ValidACRangeMin,
                (float)_feeder2.ValidACRangeMax,
                (float)_feeder2.ValidDCRangeMin,
                (float)_feeder2.ValidDCRangeMax);

            // Damping is stored in thousandths, so 560 becomes 0.56. Both values come from the
            // second block and are loaded before CheckMeasurementCh2, so that check compares the
            // block with them.
            Sensor1Damping = measurementBlockVibDyn2.Measvibdyn.Bandwidthsettings.Damping / 1000d;
            Sensor1CutoffFrequency = measurementBlockVibDyn2.Measvibdyn.Bandwidthsettings.Cutofffrequencylow;
            acqSetting.CheckMeasurementCh1(measurementBlockVibDyn1.Measvibdyn, factor1);
            acqSetting.CheckMeasurementCh2(measurementBlockVibDyn2.Measvibdyn, Sensor1Damping,
                (float)(Sensor1CutoffFrequency), factor2);

            // The key source is matched on both Index and Component of the tach selected in block
            // 1. The setter then updates UseSpeed.
            SelectedKeySource = KeySources.FirstOrDefault(x => x.Value.Index == measurementBlockVibDyn1.Measvibdyn.Speedsetting.Tachselect.Index && x.Value.Component == measurementBlockVibDyn1.Measvibdyn.Speedsetting.Tachselect.Component);

            if (SelectedKeySource.Value.Index == 0)
            {
                SpeedsettingsHelper.CheckSpeedsettingWithoutTach(measurementBlockVibDyn1.Measvibdyn.Speedsetting, (int)acqSetting.BlockLen);
                SpeedsettingsHelper.CheckSpeedsettingWithoutTach(measurementBlockVibDyn2.Measvibdyn.Speedsetting, (int)acqSetting.BlockLen);
            }
            else
            {
                // Speed limits come from the first block's four trigger-mode entries. Entry 0
                // gives Subspeed and entry 3 gives OverSpeed. Entries 1 and 2 act as a lower and
                // an upper bound: their midpoint is NominalSpeed and half their difference is
                // SpeedTolerance. Example: 2950 and 3050 give NominalSpeed 3000 and SpeedTolerance
                // 50. The trigger-source values of entries 1 and 2 give the stationary and
                // instationary rotation counts.
                Subspeed = measurementBlockVibDyn1.Measvibdyn.Speedsetting.Speedstarttriggermode[0].Speedvalue;
                OverSpeed = measurementBlockVibDyn1.Measvibdyn.Speedsetting.Speedstarttriggermode[3].Speedvalue;
                NominalSpeed = (measurementBlockVibDyn1.Measvibdyn.Speedsetting.Speedstarttriggermode[2].Speedvalue + measurementBlockVibDyn1.Measvibdyn.Speedsetting.Speedstarttriggermode[1].Speedvalue) / 2;
                SpeedTolerance = (measurementBlockVibDyn1.Measvibdyn.Speedsetting.Speedstarttriggermode[2].Speedvalue - measurementBlockVibDyn1.Measvibdyn.Speedsetting.Speedstarttriggermode[1].Speedvalue) / 2;
                RotationsPerCycleStationary = (short)measurementBlockVibDyn1.Measvibdyn.Speedsetting.Speedstarttriggermode[1].Triggersourcevalue;
                RotationsPerCycleInstationary = (short)measurementBlockVibDyn1.Measvibdyn.Speedsetting.Speedstarttriggermode[2].Triggersourcevalue;
                // With custom settings off, ResetSpeedCustomSetting then replaces the derived
                // limits and rotation counts with defaults computed from the loaded NominalSpeed.
                if (!GetCustomSettings(CP_MEASUREMENT_GROUP))
                {
                    SpeedsettingsHelper.CheckSpeedsettingWithTach(measurementBlockVibDyn1.Measvibdyn.Speedsetting, SelectedKeySource.Value, NominalSpeed, (int)acqSetting.BlockLen);
                    SpeedsettingsHelper.CheckSpeedsettingWithTach(measurementBlockVibDyn2.Measvibdyn.Speedsetting, SelectedKeySource.Value, NominalSpeed, (int)acqSetting.BlockLen);
                    ResetSpeedCustomSetting();
                }
                else
                {
                    SpeedsettingsHelper.CheckSpeedsettingWithTach(measurementBlockVibDyn1.Measvibdyn.Speedsetting, SelectedKeySource.Value, NominalSpeed, Subspeed, SpeedTolerance, OverSpeed, (int)RotationsPerCycleInstationary, (int)RotationsPerCycleStationary, (int)acqSetting.BlockLen);
                    SpeedsettingsHelper.CheckSpeedsettingWithTach(measurementBlockVibDyn2.Measvibdyn.Speedsetting, SelectedKeySource.Value, NominalSpeed, Subspeed, SpeedTolerance, OverSpeed, (int)RotationsPerCycleInstationary, (int)RotationsPerCycleStationary, (int)acqSetting.BlockLen);
                }
            }

            // Checked against the same addresses that WriteToContainer writes.
            DataLogReqHelper.CheckDataLogReq(datalogreq, new BlockAddress(3, 1, 3));
            DataLogReqHelper.CheckDataLogReq(datalogreq2, new BlockAddress(3, 2, 3));

            // The loaded values now count as unchanged.
            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Builds the status metadata the UI reads and stores it back with SetStatusMetaData at the
        /// end. It covers the bypass flags, channel names and point ids, the flag widgets for each
        /// channel's ok state, live values, the trend and FFT widgets, sample rates and the
        /// combined data entries. Label keys go under .TT, literal values under .C and live data
        /// sources under .DS.
        /// </summary>
        private void WriteMetadataToContainer(AtgContainer container, AcquisitionVibDyn acqVibDyn1, AcquisitionVibDyn acqVibDyn2)
        {
            var sm = WendyProfileModule.ProfileHelper.GetStatusMetaData(container);
            // Stored so that ReadFromContainer can restore both bypass flags.
            sm.SetElement(WendyBaseInterface.WidgetPaths.BypassCokHelper.GetBypassAffectsChannelOkBsonPath(1), BypassAffectsCok);
            sm.SetElement(WendyBaseInterface.WidgetPaths.BypassCokHelper.GetBypassAffectsChannelOkBsonPath(2), BypassAffectsCok2);

            var widgetsPath = "";
            var timeDataWidgetsPath = "";
            // Name and PointId of the combined channel, plus its card-info fields. The card-info
            // helpers take a channel tag and a field key.
            sm.SetElement(START_CAPTURABLE_CHANNELS_META_PATH + ".Name.TT", "lblChannelCombined");
            sm.SetElement(START_CAPTURABLE_CHANNELS_META_PATH + ".PointId.C", PointId);
            sm.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME(CHANNEL_COMBINED, "CHC") + ".TT", "lblPointIdCombined");
            sm.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE(CHANNEL_COMBINED, "CHC") + ".C", PointId);

            // The value, unit and data-source card fields are added only if a numeric scalar
            // source exists. After InitScalarSources that source is the displacement source.
            if (ScalarSources.FirstOrDefault(x => x is WendyProfileModule.Interfaces.NumericScalarSource) is WendyProfileModule.Interfaces.NumericScalarSource scalarSourceNumeric)
            {
                sm.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME(CHANNEL_COMBINED, "CHV") + ".TT", "lblValue");
                sm.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_UNIT(CHANNEL_COMBINED, "CHV") + ".C", scalarSourceNumeric.UnitId);
                sm.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE(CHANNEL_COMBINED, "CHV") + ".DS", scalarSourceNumeric.ValueSource);
            }

            // CapturableChannelCH1
            sm.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME(CHANNEL1, "CH1") + ".TT", "lblPointId1");
            // The single-channel card fields show each feeder's own PointId, not the combined
            // PointId.
            sm.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE(CHANNEL1, "CH1") + ".C", _feeder1.PointId);

            // CapturableChannelCH2
            sm.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME(CHANNEL2, "CH2") + ".TT", "lblPointId2");
            sm.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE(CHANNEL2, "CH2") + ".C", _feeder2.PointId);

            // CHCWidgets
            widgetsPath = START_CAPTURABLE_CHANNELS_META_PATH + ".Widgets";
            timeDataWidgetsPath = START_CAPTURABLE_CHANNELS_META_PATH + ".TimeDataWidgets";

            // Each data source below filters _SystemStatus of the system-status block with a bit
            // mask. Card health uses the four global bits, the channel sources use the full not-ok
            // masks, and the rest use single sensor, signal or bypass bits.
            var sts = new SystemStateConst();
            #region CombineChannelCHC
            var systemStateSource = BlockDataSourceHelper.CreateBlockDataSource(_ba_SystemState, (SystemStatus blk) => blk._SystemStatus, SENSOR_IDX_ARRAY_LEN, sts.SW_ERR | sts.HW_ERR | sts.TEMP_SHUTDOWN | sts.STATUS_NOT_OPERATIONAL);
            // Here chc holds channel 1's mask and chn holds channel 2's; bypassCHC_OkSource uses
            // their union.
            var chcNotOkMaskFromSystemState = GetChannelNOkDelayedMask(1);
            var chnNotOkMaskFromSystemState = GetChannelNOkDelayedMask(2);
            var channelNotOkSource = BlockDataSourceHelper.CreateBlockDataSource(_ba_SystemState, (SystemStatus blk) => blk._SystemStatus, SENSOR_IDX_ARRAY_LEN, chcNotOkMaskFromSystemState);
            var channelNOkSource = BlockDataSourceHelper.CreateBlockDataSource(_ba_SystemState, (SystemStatus blk) => blk._SystemStatus, SENSOR_IDX_ARRAY_LEN, chnNotOkMaskFromSystemState);
            var bypassCHC_OkSource = BlockDataSourceHelper.CreateBlockDataSource(_ba_SystemState, (SystemStatus blk) => blk._SystemStatus, SENSOR_IDX_ARRAY_LEN, chcNotOkMaskFromSystemState | chnNotOkMaskFromSystemState);
            var sensorStateSource = BlockDataSourceHelper.CreateBlockDataSource(_ba_SystemState, (SystemStatus blk) => blk._SystemStatus, SENSOR_IDX_ARRAY_LEN, sts.SENSOR_IDX1_NOK);
            var signalStateSource = BlockDataSourceHelper.CreateBlockDataSource(_ba_SystemState, (SystemStatus blk) => blk._SystemStatus, SENSOR_IDX_ARRAY_LEN, sts.SIGNAL_AC_IDX1_NOK | sts.SIGNAL_DC_IDX1_NOK);
            var sensorNOkStateSource = BlockDataSourceHelper.CreateBlockDataSource(_ba_SystemState, (SystemStatus blk) => blk._SystemStatus, SENSOR_IDX_ARRAY_LEN, sts.SENSOR_IDX2_NOK);
            var signalNOkStateSource = BlockDataSourceHelper.CreateBlockDataSource(_ba_SystemState, (SystemStatus blk) => blk._SystemStatus, SENSOR_IDX_ARRAY_LEN, sts.SIGNAL_AC_IDX2_NOK | sts.SIGNAL_DC_IDX2_NOK);
            var bypassOkSource = BlockDataSourceHelper.CreateBlockDataSource(_ba_SystemState, (SystemStatus blk) => blk._SystemStatus, SENSOR_IDX_ARRAY_LEN, sts.BYPASS);

            // Channel 1 widget: the head flag shows channel 1's full not-ok state, and the
            // sub-flags break it into protection, sensor, signal and card health.
            var startPath = widgetsPath + ".COK1";
            UIMetaDataFlagsWidgetPaths.SetUiWidget(sm, startPath, 1, GuiWidgetOrder.CHANNELOK,
                "lblCombinedChannel1Ok");
            sm.SetElement(startPath + ".HeadFlag.TrueColor.C", "ChNotOk");
            sm.SetElement(startPath + ".HeadFlag.FalseColor.C", "Ok");
            sm.SetElement(startPath + ".HeadFlag.State.DS", channelNotOkSource);

            // Flag numbers come from one counter that keeps running across both widgets. With both
            // bypass flags true, COK1 uses 1 to 4 and COK2 uses 5 to 8. With BypassAffectsCok
            // false, COK1 skips 1 and uses 2 to 4, and COK2 still starts at 5.
            var i = 1;
            var path = i.ToString();
            // The protection flag appears only when a bypass counts toward this channel's ok
            // state.
            if (BypassAffectsCok)
            {
                sm.SetElement(startPath + UIMetaDataFlagsWidgetPaths.FLAG_NAME(path) + ".TT", "lblProtection");
                sm.SetElement(startPath + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(path) + ".C", "ChNotOk");
                sm.SetElement(startPath + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(path) + ".C", "Ok");
                sm.SetElement(startPath + UIMetaDataFlagsWidgetPaths.FLAG_STATE(path) + ".DS", bypassOkSource);
            }
            path = (++i).ToString();
            sm.SetElement(startPath + UIMetaDataFlagsWidgetPaths.FLAG_NAME(path) + ".TT", "lblSensor1");
            sm.SetElement(startPath + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(path) + ".C", "ChNotOk");
            sm.SetElement(startPath + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(path) + ".C", "Ok");
            sm.SetElement(startPath + UIMetaDataFlagsWidgetPaths.FLAG_STATE(path) + ".DS", sensorStateSource);
            path = (++i).ToString();
            sm.SetElement(startPath + UIMetaDataFlagsWidgetPaths.FLAG_NAME(path) + ".TT", "lblSignal1");
            sm.SetElement(startPath + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(path) + ".C", "ChNotOk");
            sm.SetElement(startPath + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(path) + ".C", "Ok");
            sm.SetElement(startPath + UIMetaDataFlagsWidgetPaths.FLAG_STATE(path) + ".DS", signalStateSource);
            path = (++i).ToString();
            sm.SetElement(startPath + UIMetaDataFlagsWidgetPaths.FLAG_NAME(path) + ".TT", "lblCardHealth");
            sm.SetElement(startPath + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(path) + ".C", "ChNotOk");
            sm.SetElement(startPath + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(path) + ".C", "Ok");
            sm.SetElement(startPath + UIMetaDataFlagsWidgetPaths.FLAG_STATE(path) + ".DS", systemStateSource);

            // The channel 2 widget mirrors channel 1 with channel 2's sensor and signal sources.
            // Card health uses the same global source.
            startPath = widgetsPath + ".COK2";
            UIMetaDataFlagsWidgetPaths.SetUiWidget(sm, startPath, 1, GuiWidgetOrder.CHANNELOK,
                "lblCombinedChannel2Ok");
            sm.SetElement(startPath + ".HeadFlag.TrueColor.C", "ChNotOk");
            sm.SetElement(startPath + ".HeadFlag.FalseColor.C", "Ok");
            sm.SetElement(startPath + ".HeadFlag.State.DS", channelNOkSource);
            if (BypassAffectsCok2)
            {
                path = (++i).ToString();
                sm.SetElement(startPath + UIMetaDataFlagsWidgetPaths.FLAG_NAME(path) + ".TT", "lblProtection");
                sm.SetElement(startPath + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(path) + ".C", "ChNotOk");
                sm.SetElement(startPath + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(path) + ".C", "Ok");
                sm.SetElement(startPath + UIMetaDataFlagsWidgetPaths.FLAG_STATE(path) + ".DS", bypassOkSource);
            }
            path = (++i).ToString();
            sm.SetElement(startPath + UIMetaDataFlagsWidgetPaths.FLAG_NAME(path) + ".TT", "lblSensor2");
            sm.SetElement(startPath + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(path) + ".C", "ChNotOk");
            sm.SetElement(startPath + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(path) + ".C", "Ok");
            sm.SetElement(startPath + UIMetaDataFlagsWidgetPaths.FLAG_STATE(path) + ".DS", sensorNOkStateSource);
            path = (++i).ToString();
            sm.SetElement(startPath + UIMetaDataFlagsWidgetPaths.FLAG_NAME(path) + ".TT", "lblSignal2");
            sm.SetElement(startPath + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(path) + ".C", "ChNotOk");
            sm.SetElement(startPath + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(path) + ".C", "Ok");
            sm.SetElement(startPath + UIMetaDataFlagsWidgetPaths.FLAG_STATE(path) + ".DS", signalNOkStateSource);
            path = (++i).ToString();
            sm.SetElement(startPath + UIMetaDataFlagsWidgetPaths.FLAG_NAME(path) + ".TT", "lblCardHealth");
            sm.SetElement(startPath + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(path) + ".C", "ChNotOk");
            sm.SetElement(startPath + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(path) + ".C", "Ok");
            sm.SetElement(startPath + UIMetaDataFlagsWidgetPaths.FLAG_STATE(path) + ".DS", systemStateSource);

            // When a bypass does not count toward at least one channel's ok state, a separate
            // global protection widget shows the bypass bit. Its sub-flag uses the last number
            // from the counter.
            if ((!BypassAffectsCok) || (!BypassAffectsCok2))
            {
                startPath = widgetsPath + ".Bypass";
                UIMetaDataFlagsWidgetPaths.SetUiWidget(sm, startPath, 1, GuiWidgetOrder.GLOBAL_FLAGS, "lblProtection");
                sm.SetElement(startPath + ".HeadFlag.TrueColor.C", "ChNotOk");
                sm.SetElement(startPath + ".HeadFlag.FalseColor.C", "Ok");
                sm.SetElement(startPath + ".HeadFlag.State.DS", bypassOkSource);
                sm.SetElement(startPath + UIMetaDataFlagsWidgetPaths.FLAG_NAME(path) + ".TT", "lblProtection");
                sm.SetElement(startPath + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(path) + ".C", "ChNotOk");
                sm.SetElement(startPath + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(path) + ".C", "Ok");
                sm.SetElement(startPath + UIMetaDataFlagsWidgetPaths.FLAG_STATE(path) + ".DS", bypassOkSource);
            }

            #endregion
            #region CurrentValuesCHC
            // Aktuelle Anzeige-Werte(Drehzahl/Tachofrequenz/Gleichspannung/Wechselspannung)
            // Current Value produzieren (Speed(0)/Tacho Frequency(1)/DC-Voltage(2)/AC-Voltage(3) Combined
            startPath = widgetsPath + ".CurrentValues";
            // Six live value fields for the combined channel: speed, rotational frequency, and DC
            // and AC voltage for each sensor.
            UIMetaDataFieldsWidgetPaths.SetUiWidget(sm, startPath, 2, GuiWidgetOrder.SCALAR, "lblValues");
            sm.SetElement(startPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME("1") + ".TT", "lblSpeed");
            // Speed and frequency share the tacho frequency from sensor 1's status block. Field 1
            // scales it by 60 with no decimals for rpm, and field 2 shows it in Hz with one
            // decimal. Example: 50 Hz shows as 3000 rpm and 50.0 Hz.
            var ds0 =
                BlockDataSourceHelper.CreateBlockDataSource(new BlockAddress(24, 1, 0),
                    (StatusData s) => s._TachoFrequency);

            sm.SetElement(startPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1") + ".DS", ds0);
            sm.SetElement(startPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1") + ".S", 60.0f);
            sm.SetElement(startPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1") + ".O", 0.0f);
            sm.SetElement(startPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1") + ".DP", 0);
            sm.SetElement(startPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("1") + ".C", "unit_rotations_per_minute");

            sm.SetElement(startPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME("2") + ".TT",
                "lblRotationalFrequency");
            sm.SetElement(startPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("2") + ".DS", ds0);
            sm.SetElement(startPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("2") + ".DP", 1);
            sm.SetElement(startPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("2") + ".C", "unit_hertz");

            // DC and peak-to-peak AC voltages come from status block instances 1 and 2 for the two
            // sensors, each shown with two decimals.
            sm.SetElement(startPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME("3") + ".TT", "lblSensor1Dc");
            var ds2 =
                BlockDataSourceHelper.CreateBlockDataSource(new BlockAddress(24, 1, 0),
                    (StatusData s) => s._VoltageDC);
            sm.SetElement(startPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("3") + ".DS", ds2);
            sm.SetElement(startPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("3") + ".DP", 2);
            sm.SetElement(startPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("3") + ".C", "unit_volt");

            sm.SetElement(startPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME("4") + ".TT", "lblSensor1Ac");
            var ds3 = BlockDataSourceHelper.CreateBlockDataSource(new BlockAddress(24, 1, 0),
                (StatusData s) => s._VoltagePeakPeakAC); ;
            sm.SetElement(startPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("4") + ".DS", ds3);
            sm.SetElement(startPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("4") + ".DP", 2);
            sm.SetElement(startPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("4") + ".C", "unit_volt");

            sm.SetElement(startPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME("5") + ".TT", "lblSensor2Dc");
            var ds4 =
                BlockDataSourceHelper.CreateBlockDataSource(new BlockAddress(24, 2, 0),
                    (StatusData s) => s._VoltageDC);
            sm.SetElement(startPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("5") + ".DS", ds4);
            sm.SetElement(startPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("5") + ".DP", 2);
            sm.SetElement(startPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("5") + ".C", "unit_volt");

            sm.SetElement(startPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME("6") + ".TT", "lblSensor2Ac");
            var ds5 =
                BlockDataSourceHelper.CreateBlockDataSource(new BlockAddress(24, 2, 0),
                    (StatusData s) => s._VoltagePeakPeakAC);
            sm.SetElement(startPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("6") + ".DS", ds5);
            sm.SetElement(startPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("6") + ".DP", 2);
            sm.SetElement(startPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("6") + ".C", "unit_volt");

            #endregion CurrentValues
            #region OverviewTrendCHC
            // Produzieren des Overview-Trends für CHC
            startPath = timeDataWidgetsPath + ".Trend";
            // Trend of the combined value, scaled from 0 to MeasuringRange. It takes the first
            // scalar source as a numeric source.
            UIMetaDataTrendWidgetPaths.SetUiWidget(sm, startPath, 2, GuiWidgetOrder.TREND, "");

            var scalarSourceC = ScalarSources.FirstOrDefault() as WendyProfileModule.Interfaces.NumericScalarSource;

            sm.SetElement(startPath + ".UnitId.C", scalarSourceC.UnitId);
            sm.SetElement(startPath + ".ValueRangeMin.C", 0.0);
            sm.SetElement(startPath + ".ValueRangeMax.C", MeasuringRange);
            sm.SetElement(startPath + ".Value.DS", scalarSourceC.ValueSource);
            sm.SetElement(startPath + ".Value.TD", 100);
            #endregion
            #region FFTValueCH1
            // Channel 1 entry: name, PointId and an FFT widget over that channel's time data.
            sm.SetElement(START_CHANNEL1_META_PATH + ".Name.TT", "lblChannel1");
            sm.SetElement(START_CHANNEL1_META_PATH + ".PointId.C", _feeder1.PointId);

            // FFT troduzieren für Kanal 1
            timeDataWidgetsPath = START_CHANNEL1_META_PATH + ".TimeDataWidgets";
            var fftStartPath = timeDataWidgetsPath + ".FFT1";
            // Channel 1's time data comes from block type 71, instance 1. Channel 2 below uses
            // instance 2.
            var fftData2 =
                BlockDataSourceHelper.CreateTimeDataBlockDataSource(new BlockAddress(71, 1, 0), 2068);

            sm.SetElement(fftStartPath + ".UIType.Name.C", "FFT");
            sm.SetElement(fftStartPath + ".UIType.Version.C", 1);
            sm.SetElement(fftStartPath + ".UIPriority.C", 1);
            sm.SetElement(fftStartPath + ".UIOrder.C", 20);
            // The value axis is symmetric around zero: with MeasuringRange 100 it runs from −100
            // to 100 and the spectrum range is 100. UIOrder 20 puts this FFT before channel 2's
            // FFT at 30.
            sm.SetElement(fftStartPath + ".UnitId.C", MeasuringRangeUnit);
            sm.SetElement(fftStartPath + ".SpectrumRange.C", MeasuringRange);
            sm.SetElement(fftStartPath + ".ValueRangeMin.C", MeasuringRange * -1.0);
            sm.SetElement(fftStartPath + ".ValueRangeMax.C", MeasuringRange);
            sm.SetElement(fftStartPath + ".Data.DS", fftData2);
            sm.SetElement(fftStartPath + ".Data.OA", true);

            #endregion FFTValue
            #region FFTValueCH2
            sm.SetElement(START_CHANNEL2_META_PATH + ".Name.TT", "lblChannel2");
            sm.SetElement(START_CHANNEL2_META_PATH + ".PointId.C", _feeder2.PointId);
            // FFT troduzieren für Kanal 2
            timeDataWidgetsPath = START_CHANNEL2_META_PATH + ".TimeDataWidgets";
            fftStartPath = timeDataWidgetsPath + ".FFT2";
            var fftData3 =
                BlockDataSourceHelper.CreateTimeDataBlockDataSource(
                    new BlockAddress(71, 2, 0), 2068);

            sm.SetElement(fftStartPath + ".UIType.Name.C", "FFT");
            sm.SetElement(fftStartPath + ".UIType.Version.C", 1);
            sm.SetElement(fftStartPath + ".UIPriority.C", 1);
            sm.SetElement(fftStartPath + ".UIOrder.C", 30);
            sm.SetElement(fftStartPath + ".UnitId.C", MeasuringRangeUnit);
            sm.SetElement(fftStartPath + ".SpectrumRange.C", MeasuringRange);
            sm.SetElement(fftStartPath + ".ValueRangeMin.C", MeasuringRange * -1.0);
            sm.SetElement(fftStartPath + ".ValueRangeMax.C", MeasuringRange);
            sm.SetElement(fftStartPath + ".Data.DS", fftData3);
            sm.SetElement(fftStartPath + ".Data.OA", true);

            #endregion FFT
            #region CommonMeasurementUIStateandFFT
            // Allgemeine Messwerte Karteninformationen CHC
            var ii18nManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<Ii18nManager>();

            // Acq-RateCH1 CHC
            var acqRatePath = string.Format("Data.IO.SampleFrequencyCH{0}", 1);
            // Each channel's sample frequency is the decimation rate just written to its
            // acquisition block, stored as a float with a hertz unit.
            sm.SetElement(acqRatePath + ".C", Convert.ToSingle((int)acqVibDyn1.Decimationrateac));
            sm.SetElement(acqRatePath + ".U", ii18nManager.GetUnitId("unit_hertz"));

            // Acq-RateCH2 CHC
            acqRatePath = string.Format("Data.IO.SampleFrequencyCH{0}", 2);
            sm.SetElement(acqRatePath + ".C", Convert.ToSingle((int)acqVibDyn2.Decimationrateac));
            sm.SetElement(acqRatePath + ".U", ii18nManager.GetUnitId("unit_hertz"));


            // Both bypass buttons share one data source, which masks the bypass bit together with
            // two more status bits.
            var btnDS = BlockDataSourceHelper.CreateBlockDataSource(_ba_SystemState, (SystemStatus blk) => blk._SystemStatus, SENSOR_IDX_ARRAY_LEN, sts.BYPASS | 16777216u | 33554432u);
            sm.SetElement("Data.IO.BypassCH1.DS", btnDS);
            sm.SetElement("Data.IO.BypassCH2.DS", btnDS);

            // The combined data entries are written only when the first scalar source is numeric.
            // Otherwise only the physical-quantity entry below is written, looked up with unit id
            // "0".
            var scalarSource = ScalarSources.FirstOrDefault() as WendyProfileModule.Interfaces.NumericScalarSource;
            if (scalarSource != null)
            {
                sm.SetElement(MetaDataDataPath + ".Value.DS", scalarSource.ValueSource);
                sm.SetElement(MetaDataDataPath + ".Value.U", ii18nManager.GetUnitId(scalarSource.UnitId));
                sm.SetElement(MetaDataDataPath + ".Value.IV", true);

                // Defaultwerte bei Scale bzw. Offset nicht speichern
                if (scalarSource.Scale != 1)
                {
                    // Scale 1 and offset 0 are the defaults and are not stored.
                    sm.SetElement(MetaDataDataPath + ".Value.S", scalarSource.Scale);
                }
                if (scalarSource.Offset != 0)
                {
                    sm.SetElement(MetaDataDataPath + ".Value.O", scalarSource.Offset);
                }

                sm.SetElement(MetaDataDataPath + ".ValueRangeMin.C", scalarSource.RangeMin);
                sm.SetElement(MetaDataDataPath + ".ValueRangeMin.U", ii18nManager.GetUnitId(scalarSource.UnitId));
                sm.SetElement(MetaDataDataPath + ".ValueRangeMax.C", scalarSource.RangeMax);
                sm.SetElement(MetaDataDataPath + ".ValueRangeMax.U", ii18nManager.GetUnitId(scalarSource.UnitId));

                // The combined channel-ok source uses the union of both channels' full not-ok
                // masks.
                sm.SetElement(MetaDataDataPath + ".ChannelOK.DS", bypassCHC_OkSource);
                sm.SetElement(MetaDataDataPath + ".ChannelOK.I", true);
                sm.SetElement(MetaDataDataPath + ".ChannelOK.IV", true);

                // Rotation frequency and rotation speed share ds0; only the speed entry is scaled
                // by 60.
                sm.SetElement(MetaDataDataPath + ".RotationFrequency.DS", ds0);
                sm.SetElement(MetaDataDataPath + ".RotationFrequency.U", ii18nManager.GetUnitId("unit_hertz"));

                sm.SetElement(MetaDataDataPath + ".RotationSpeed.DS", ds0);
                sm.SetElement(MetaDataDataPath + ".RotationSpeed.S", 60.0f);
                sm.SetElement(MetaDataDataPath + ".RotationSpeed.U", ii18nManager.GetUnitId("unit_rotations_per_minute"));

                sm.SetElement(MetaDataDataPath + ".PointId.C", PointId);

                // Per-channel ok sources use the full masks, the same masks as status-manager
                // entries 0 and 1.
                var stsCH1CHC = BlockDataSourceHelper.CreateBlockDataSource(_ba_SystemState, (SystemStatus blk) => blk._SystemStatus, SENSOR_IDX_ARRAY_LEN, GetChannelNOkDelayedMask(1));
                var stsCH2CHC = BlockDataSourceHelper.CreateBlockDataSource(_ba_SystemState, (SystemStatus blk) => blk._SystemStatus, SENSOR_IDX_ARRAY_LEN, GetChannelNOkDelayedMask(2));

                var pathCHC = "Data";

                sm.SetElement(pathCHC + ".Channel1.ChannelOK.DS", stsCH1CHC);
                sm.SetElement(pathCHC + ".Channel1.ChannelOK.I", true);

                sm.SetElement(pathCHC + ".Channel2.ChannelOK.DS", stsCH2CHC);
                sm.SetElement(pathCHC + ".Channel2.ChannelOK.I", true);

                sm.SetElement(pathCHC + ".Channel1.VoltageDC.DS", ds2);
                sm.SetElement(pathCHC + ".Channel1.VoltageDC.U", ii18nManager.GetUnitId("unit_volt"));

                sm.SetElement(pathCHC + ".Channel2.VoltageDC.DS", ds4);
                sm.SetElement(pathCHC + ".Channel2.VoltageDC.U", ii18nManager.GetUnitId("unit_volt"));

                sm.SetElement(pathCHC + ".Channel1.VoltageAC.DS", ds3);
                sm.SetElement(pathCHC + ".Channel1.VoltageAC.U", ii18nManager.GetUnitId("unit_volt"));

                sm.SetElement(pathCHC + ".Channel2.VoltageAC.DS", ds5);
                sm.SetElement(pathCHC + ".Channel2.VoltageAC.U", ii18nManager.GetUnitId("unit_volt"));

                sm.SetElement(pathCHC + ".Channel1.PointId.C", _feeder1.PointId);
                sm.SetElement(pathCHC + ".Channel2.PointId.C", _feeder2.PointId);

                // Zero-to-peak values for each sensor, in the scalar source's unit. Their ranges
                // run from 0 to MeasuringRange as floats.
                var ds1CHC =
                    BlockDataSourceHelper.CreateBlockDataSource(new BlockAddress(24, 1, 0),
                        (StatusData s) => s._Zero2Peak);
                sm.SetElement(pathCHC + ".Channel1.Value0P.DS", ds1CHC);
                sm.SetElement(pathCHC + ".Channel1.Value0P.U", ii18nManager.GetUnitId(scalarSource.UnitId));

                var ds6 =
                    BlockDataSourceHelper.CreateBlockDataSource(new BlockAddress(24, 2, 0),
                        (StatusData s) => s._Zero2Peak);
                sm.SetElement(pathCHC + ".Channel2.Value0P.DS", ds6);
                sm.SetElement(pathCHC + ".Channel2.Value0P.U", ii18nManager.GetUnitId(scalarSource.UnitId));

                sm.SetElement(pathCHC + ".Channel1.ValueRangeMin.C", 0.0f);
                sm.SetElement(pathCHC + ".Channel1.ValueRangeMin.U", ii18nManager.GetUnitId(scalarSource.UnitId));

                sm.SetElement(pathCHC + ".Channel2.ValueRangeMin.C", 0.0f);
                sm.SetElement(pathCHC + ".Channel2.ValueRangeMin.U", ii18nManager.GetUnitId(scalarSource.UnitId));

                sm.SetElement(pathCHC + ".Channel1.ValueRangeMax.C", (float)MeasuringRange);
                sm.SetElement(pathCHC + ".Channel1.ValueRangeMax.U", ii18nManager.GetUnitId(scalarSource.UnitId));

                sm.SetElement(pathCHC + ".Channel2.ValueRangeMax.C", (float)MeasuringRange);
                sm.SetElement(pathCHC + ".Channel2.ValueRangeMax.U", ii18nManager.GetUnitId(scalarSource.UnitId));

                // Each channel's time data reuses the source of its FFT widget.
                sm.SetElement(pathCHC + ".Channel1.TimeData.DS", fftData2);
                sm.SetElement(pathCHC + ".Channel1.TimeData.OA", true);

                sm.SetElement(pathCHC + ".Channel2.TimeData.DS", fftData3);
                sm.SetElement(pathCHC + ".Channel2.TimeData.OA", true);

                // Auslösung der Signalverarbeitung
                sm.SetElement(MetaDataDataPath + ".Evaluation.C", (byte)1);
            }
            // Without a numeric scalar source, the physical quantity is looked up with unit id
            // "0".
            sm.SetElement(MetaDataDataPath + ".Measurement.PhysicalQuantity.C", (byte)CommonUIInterface.I18n.Units.GetPhysicalQuantity(scalarSource != null ? scalarSource.UnitId : "0").Id);
            // Card name and machine come from the profile's monitor-basic config group and show
            // "-" if no such group is found. Profile must not be null here, because its
            // ConfigGroups are read directly.
            var profilDeviceVm = Profile.ConfigGroups.OfType<WendyDavConfigGroup>()
                .FirstOrDefault(g => g.Model is WendyProfileModule.WendyMonitorBasicViewModel);
            var cardName = "-";
            var machine = "-";
            if (profilDeviceVm != null && profilDeviceVm.Model is WendyProfileModule.WendyMonitorBasicViewModel wendyMonitorBasicProfile)
            {
                cardName = wendyMonitorBasicProfile.CardName;
                machine = wendyMonitorBasicProfile.Machine;
            }
            // Channel info for both capturable channels uses each feeder's PointId, factor and
            // unit, and points each channel's ok entry at the Data.ChannelN.ChannelOK paths.
            CapturableChannelsMetaDataPaths.SetChannelInfo(sm,
                        (byte)1, _feeder1.PointId,
                        cardName, machine, MeasurementDisplayName,
                        (float)_feeder1.Volt2SIFactor, _feeder1.UnitId,
                        CommonUIInterface.I18n.Units.GetPhysicalQuantity(_feeder1.UnitId).Name,
                        "Data.Channel1.ChannelOK");

            CapturableChannelsMetaDataPaths.SetChannelInfo(sm,
                           (byte)2, _feeder2.PointId,
                    cardName, machine, MeasurementDisplayName,
                    (float)_feeder2.Volt2SIFactor, _feeder2.UnitId,
                    CommonUIInterface.I18n.Units.GetPhysicalQuantity(_feeder2.UnitId).Name,
                   "Data.Channel2.ChannelOK");


            // Writes the assembled sm back into the container.
            WendyProfileModule.ProfileHelper.SetStatusMetaData(container, sm);
                #endregion
            }

        /// <summary>
        /// Registers the editable settings with the detector; when the detector reports a change
        /// state, HasChanges is updated through its private setter. SetOriginals at the end takes
        /// the current values as the baseline, and ReadFromContainer calls it again after loading.
        /// </summary>
        private void InitChangeDetector()
        {
            _changeDetector = new CommonDAVFramework.Helper.ChangeDetector<AbsoluteShaftVibrationMeasurementViewModel>(this);

            _changeDetector.SetHasChanges = (flag) => { HasChanges = flag; };
            _changeDetector.Add(x => x.SelectedKeySource);
            _changeDetector.Add(x => x.MeasuringRange);
            _changeDetector.Add(x => x.NominalSpeed);
            _changeDetector.Add(x => x.Subspeed);
            _changeDetector.Add(x => x.OverSpeed);
            _changeDetector.Add(x => x.SpeedTolerance);
            _changeDetector.Add(x => x.Sensor1Damping);
            _changeDetector.Add(x => x.Sensor1CutoffFrequency);
            _changeDetector.Add(x => x.RotationsPerCycleInstationary);
            _changeDetector.Add(x => x.RotationsPerCycleStationary);
            _changeDetector.Add(x => x.PointId);

            _changeDetector.SetOriginals();
        }

        /// <summary>
        /// Set only by the change detector's callback, and raises its own notification.
        /// </summary>
        public bool HasChanges
        {
            get
            {
                return _hasChanges;
            }
            private set
            {
                _hasChanges = value;
                RaisePropertyChanged(nameof(HasChanges));
            }
        }

        /// <summary>
        /// These addresses are fixed for this measurement. Instances 1 and 2 of the same block type
        /// separate the two channels. The _Value addresses point at element 2 of each channel's
        /// vibration block, which the combined block reads.
        /// </summary>
        protected void InitBlockAddress()
        {
            _ba_BasisInfo = new BlockAddress(10, 1, 0);
            _ba_NoTach = new BlockAddress(0, 0, 0);
            _ba_Tach1 = new BlockAddress(16, 1, 0);
            _ba_Tach2 = new BlockAddress(16, 2, 0);
            _ba_statusManager = new BlockAddress(4, 1, 0);
            _ba_SystemState = new BlockAddress(25, 1, 0);
            _ba_DataLogReq1 = new BlockAddress(70, 1, 0);
            _ba_DataLogReq2 = new BlockAddress(70, 2, 0);
            _ba_MeasureVibDyn1 = new BlockAddress(3, 1, 0);
            _ba_MeasureVibDyn2 = new BlockAddress(3, 2, 0);
            _ba_MeasureVibDynComb = new BlockAddress(19, 1, 0);
            _ba_MeasureVibDyn1_Value = new BlockAddress(3, 1, 2);
            _ba_MeasureVibDyn2_Value = new BlockAddress(3, 2, 2);
        }

        /// <summary>
        /// Only the measurement group has values to reset; any other group name is ignored.
        /// </summary>
        public void ResetCustomSetting(string groupName)
        {
            if (groupName == CP_MEASUREMENT_GROUP)
                ResetSpeedCustomSetting();
        }

        private void ResetSpeedCustomSetting()
        {
            // Derives the speed limits from NominalSpeed, with each value set through
            // PropertyHelper.ForcePropertyChange. Example with 3000 rpm: Subspeed 3000/12 = 250,
            // SpeedTolerance 3000·2/120 = 50, OverSpeed 3000·7/6 = 3500. Subspeed is never below
            // 1, and each value is truncated to an integer.
            PropertyHelper.ForcePropertyChange(x => Subspeed = x, (int)Math.Max(NominalSpeed * 1.0 / 12.0, 1)); // Drehzahl / 12
            PropertyHelper.ForcePropertyChange(x => SpeedTolerance = x, (int)(NominalSpeed * 2.0 / 120.0)); // Drehzahl / 60
            // OverSpeed is capped at 65535. Example: NominalSpeed 60000 gives min(70000, 65535) =
            // 65535, and the tolerance is then recomputed as (65535 − 60000) · 0.5, truncated to
            // 2767.
            PropertyHelper.ForcePropertyChange(x => OverSpeed = x, (int)Math.Min(NominalSpeed * 7.0 / 6.0, 65535));

            // Bei Wert von Überdrehzahl=65535 muss die Toleranz angepasst werden.
            if (OverSpeed >= 65535)
                PropertyHelper.ForcePropertyChange(x => SpeedTolerance = x, (int)((OverSpeed - NominalSpeed) * 0.5));

            // Standardwerte setzen
            PropertyHelper.ForcePropertyChange(x => RotationsPerCycleInstationary = x, (short)2);
            // These equal the field defaults, so a reset and a new instance agree.
            PropertyHelper.ForcePropertyChange(x => RotationsPerCycleStationary = x, (short)4);
        }

        /// <summary>
        /// Every group name reports that it has custom settings.
        /// </summary>
        public bool HasCustomSettings(string groupName)
        {
            return true;
        }

        /// <summary>
        /// Gives false for a group whose switch was never set.
        /// </summary>
        public bool GetCustomSettings(string groupName)
        {
            return _customSettings.ContainsKey(groupName) && _customSettings[groupName];
        }

        /// <summary>
        /// An empty property name announces a change of all properties, so every binding that
        /// depends on asMeasurement refreshes.
        /// </summary>
        public void SetCustomSettings(string groupName, bool value)
        {
            _customSettings[groupName] = value;
            RaisePropertyChanged("");
        }

        protected double IntegrationFactor
        {
            get
            {
                return 187.49024956623884;
            }
        }

        /// <summary>
        /// Stored in BasisInfo as PointIdCombined, written into the combined channel's metadata,
        /// and tracked by the change detector.
        /// </summary>
        [DisplayName("lblPointId")]
        [Description("ttPointId")]
        [CommonDAVFramework.Attributes.Cardinality(64, "ascii")]
        [Group("Measurement")]
        [Order(11)]
        [CommonDAVFramework.Attributes.Important(true)]
        public string PointId
        {
            get
            {
                return _pointId;
            }
            set
            {
                _pointId = value;
                RaisePropertyChanged(nameof(PointId));
            }
        }

        public IEnumerable<WendyBaseInterface.WendyProfile.KeySource> KeySources
        {
            get
            {
                return _keySources;
            }
        }

        /// <summary>
        /// The choices come from KeySources, shown by DisplayName. Setting this also sets UseSpeed:
        /// false for an Index of 0, true otherwise.
        /// </summary>
        [DisplayName("lblTacho")]
        [Description("ttTacho")]
        [Group("Measurement")]
        [Selection("KeySources", "DisplayName")]
        [Order(40)]
        public WendyBaseInterface.WendyProfile.KeySource SelectedKeySource
        {
            get
            {
                return _selectedKeySource;
            }
            set
            {
                _selectedKeySource = value;
                RaisePropertyChanged(nameof(SelectedKeySource));

                if (SelectedKeySource.Value.Index == 0)
                    UseSpeed = false;
                else
                    UseSpeed = true;
            }
        }

        /// <summary>
        /// Set through the SelectedKeySource setter; the speed settings name it in their Visible
        /// attributes.
        /// </summary>
        public bool UseSpeed
        {
            get
            {
                return _useSpeed;
            }
            protected set
            {
                _useSpeed = value;
                RaisePropertyChanged(nameof(UseSpeed));
            }
        }

        /// <summary>
        /// Range 1 to 65000 rpm, whole numbers. Changing it does not recompute the speed limits.
        /// Only ResetSpeedCustomSetting does that, and ReadFromContainer calls it when custom
        /// settings are off.
        /// </summary>
        [DisplayName("lblNominalSpeed")]
        [Description("ttNominalSpeed")]
        [Group("Measurement")]
        [Order(50)]
        [RangeValidator(Min = "1", Max = "65000")]
        [Visible("!UseSpeed")]
        [Unit("unit_rotations_per_minute", "false")]
        [DecimalPlaces("0")]
        [Important(true)]
        public double NominalSpeed
        {
            get
            {
                return _nominalSpeed;
            }
            set
            {
                _nominalSpeed = value;
                RaisePropertyChanged(nameof(NominalSpeed));
            }
        }

        /// <summary>
        /// The device block stores damping in thousandths (see ReadFromContainer), so the maximum
        /// of 65.535 corresponds to 65535.
        /// </summary>
        [DisplayName("lblSensor1Damping")]
        [Description("ttSensor1Damping")]
        [Group("Measurement")]
        [Order(55)]
        [RangeValidator(Min = "0", Max = "65.535")]
        [DecimalPlaces("3")]
        public double Sensor1Damping
        {
            get
            {
                return _sensor1Damping;
            }
            set
            {
                _sensor1Damping = value;
                RaisePropertyChanged(nameof(Sensor1Damping));
            }
        }

        /// <summary>
        /// Passed as a float to SetMeasurementCh2 and read back unscaled from Cutofffrequencylow of
        /// the second block.
        /// </summary>
        [DisplayName("lblSensor1CutoffFrequency")]
        [Description("ttSensor1CutoffFrequency")]
        [Group("Measurement")]
        [Order(56)]
        [RangeValidator(Min = "0", Max = "65.535")]
        [Unit("unit_hertz", "false")]
        [DecimalPlaces("3")]
        public double Sensor1CutoffFrequency
        {
            get
            {
                return _sensor1CutoffFrequency;
            }
            set
            {
                _sensor1CutoffFrequency = value;
                RaisePropertyChanged(nameof(Sensor1CutoffFrequency));
            }
        }



        /// <summary>
        /// Returns the measurement group's custom-settings switch as the string "true" or "false".
        /// The optional speed settings name this method in their Active attributes.
        /// </summary>
        public string asMeasurement()
        {
            if (GetCustomSettings(CP_MEASUREMENT_GROUP) == false)
            {
                return "false";
            }
            else
            {
                return "true";
            }
        }


        /// <summary>
        /// Also used as the FFT widgets' unit and named by MeasuringRange's Unit attribute.
        /// </summary>
        public string MeasuringRangeUnit => "unit_micrometer";

        /// <summary>
        /// Lower bound for MeasuringRange; its RangeValidator names this member and MRangeMax with
        /// a "!" prefix.
        /// </summary>
        public virtual double MRangeMin
        {
            get
            {
                return 0;
            }
        }

        public virtual double MRangeMax
        {
            get
            {
                // The upper limit of the measuring range is half the width of sensor 1's valid AC
                // range times its volt-to-SI factor, as the only evaluation is 0-P. For example, an
                // AC range from 0 to 20 V with 8 µm/V gives 80.
                return Math.Abs(_feeder1.ValidACRangeMax - _feeder1.ValidACRangeMin) * _feeder1.Volt2SIFactor / 2;
            }
        }

        /// <summary>
        /// The setter also sets the displacement source's range to 0 up to the value, and those
        /// bounds go into the ValueRangeMin and ValueRangeMax metadata. The value itself is stored
        /// in BasisInfo and sets the trend, FFT and per-channel ranges.
        /// </summary>
        [DisplayName("lblMeasuringRange")]
        [Description("ttMeasuringRange")]
        [Group("Measurement")]
        [Unit("!MeasuringRangeUnit", "false")]
        [RangeValidator(Min = "!MRangeMin", Max = "!MRangeMax")]
        [Order(30)]
        public double MeasuringRange
        {
            get
            {
                return _measuringRange;
            }
            set
            {
                _measuringRange = value;
                RaisePropertyChanged(nameof(MeasuringRange));
                UpdateMeasuringRange(0, value);
            }
        }

        /// <summary>
        /// The optional speed settings share one group. They are written to the blocks only when a
        /// tach is selected and the measurement group's custom settings are on. The two
        /// cross-checks relate them to NominalSpeed.
        /// </summary>
        [DisplayName("lblSubSpeed")]
        [Description("ttSubSpeed")]
        [Group("Measurement_O")]
        [Active("!asMeasurement")]
        [Visible("!UseSpeed")]
        [Unit("unit_rotations_per_minute", "false")]
        [RangeValidator(Min = "1", Max = "65000")]
        [DecimalPlaces("0")]
        [Order(100)]
        public double Subspeed
        {
            get
            {
                return _subspeed;
            }
            set
            {
                _subspeed = value;
                RaisePropertyChanged(nameof(Subspeed));
            }
        }

        [DisplayName("lblOverSpeed")]
        [Description("ttOverSpeed")]
        [Group("Measurement_O")]
        [Active("!asMeasurement")]
        [Visible("!UseSpeed")]
        [Unit("unit_rotations_per_minute", "false")]
        [RangeValidator(Min = "1", Max = "65535")]
        [DecimalPlaces("0")]
        [Order(110)]
        public double OverSpeed
        {
            get
            {
                return _overSpeed;
            }
            set
            {
                _overSpeed = value;
                RaisePropertyChanged(nameof(OverSpeed));
            }
        }

        [DisplayName("lblSpeedTolerance")]
        [Description("ttSpeedTolerance")]
        [Group("Measurement_O")]
        [Active("!asMeasurement")]
        [Visible("!UseSpeed")]
        [Unit("unit_rotations_per_minute", "false")]
        [RangeValidator(Min = "0", Max = "65000")]
        [DecimalPlaces("0")]
        [Order(120)]
        public double SpeedTolerance
        {
            get
            {
                return speedTolerance;
            }
            set
            {
                speedTolerance = value;
                RaisePropertyChanged(nameof(SpeedTolerance));
            }
        }

        /// <summary>
        /// Range 1 to 128. ReadFromContainer restores the stationary count from trigger entry 1 and
        /// the instationary count from entry 2.
        /// </summary>
        [DisplayName("lblRotationsPerCycleStationary")]
        [Description("ttRotationsPerCycleStationary")]
        [Group("Measurement_O")]
        [Active("!asMeasurement")]
        [Visible("!UseSpeed")]
        [RangeValidator(Min = "1", Max = "128")]
        [Order(130)]
        public short RotationsPerCycleStationary
        {
            get
            {
                return rotationsPerCycleStationary;
            }
            set
            {
                rotationsPerCycleStationary = value;
                RaisePropertyChanged(nameof(RotationsPerCycleStationary));
            }
        }

        [DisplayName("lblRotationsPerCycleInstationar")]
        [Description("ttRotationsPerCycleInstationar")]
        [Group("Measurement_O")]
        [Active("!asMeasurement")]
        [Visible("!UseSpeed")]
        [RangeValidator(Min = "1", Max = "128")]
        [Order(140)]
        public short RotationsPerCycleInstationary
        {
            get
            {
                return rotationsPerCycleInstationary;
            }
            set
            {
                rotationsPerCycleInstationary = value;
                RaisePropertyChanged(nameof(RotationsPerCycleInstationary));
            }
        }

        /// <summary>
        /// Runs only with custom settings on and a tach selected, and returns null when the setting
        /// is valid. Subspeed must not exceed NominalSpeed − SpeedTolerance: with 3000 and 50, 2950
        /// passes, while 2960 fails and marks all three properties.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckSubspeedSetting()
        {
            CheckResult result = null;
            if (GetCustomSettings(CP_MEASUREMENT_GROUP) && SelectedKeySource.Value.Index != 0 && Subspeed > NominalSpeed - SpeedTolerance)
            {
                var subspeedText = PropertyHelper.GetDisplayName(() => Subspeed, "CommonProfileModule");
                var nominalSpeedText = PropertyHelper.GetDisplayName(() => NominalSpeed, "CommonProfileModule");
                var speedToleranceText = PropertyHelper.GetDisplayName(() => SpeedTolerance, "CommonProfileModule");
                result = new CheckResult();
                result.Message = String.Format(PropertyHelper.GetLocalizedString("lbl0MustBeLessThan1Including2", "CommonProfileModule"), subspeedText, nominalSpeedText, speedToleranceText);
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => Subspeed));
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => NominalSpeed));
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => SpeedTolerance));
            }
            return result;
        }

        /// <summary>
        /// Counterpart for the upper limit: OverSpeed must be at least NominalSpeed +
        /// SpeedTolerance. With 3000 and 50, 3050 passes and 3040 fails.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckOverSpeedSetting()
        {
            CheckResult result = null;
            if (GetCustomSettings(CP_MEASUREMENT_GROUP) && SelectedKeySource.Value.Index != 0 && OverSpeed < NominalSpeed + SpeedTolerance)
            {
                var oversSpeedtText = PropertyHelper.GetDisplayName(() => OverSpeed, "CommonProfileModule");
                var nominalSpeedText = PropertyHelper.GetDisplayName(() => NominalSpeed, "CommonProfileModule");
                var speedToleranceText = PropertyHelper.GetDisplayName(() => SpeedTolerance, "CommonProfileModule");
                result = new CheckResult();
                result.Message = String.Format(PropertyHelper.GetLocalizedString("lbl0MustBeGreaterThan1Including2", "CommonProfileModule"), oversSpeedtText, nominalSpeedText, speedToleranceText);
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => OverSpeed));
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => NominalSpeed));
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => SpeedTolerance));
            }
            return result;
        }

        #region CrossChecks

        /// <summary>
        /// Reports a key source whose digital input is disabled in the profile's pin settings.
        /// Without an AbsoluteShaftVibrationProfile both inputs count as enabled, so the method
        /// returns null.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckKeySetting()
        {
            CheckResult result = null;

            bool useDin1 = true;
            bool useDin2 = true;
            var profile = this.Profile as AbsoluteShaftVibrationProfile;
            if (profile != null)
            {
                useDin1 = profile.DigitalInPins.Key1Fct.UseDin1;
                useDin2 = profile.DigitalInPins.Key2Fct.UseDin2;
            }

            if (SelectedKeySource.Value == _ba_Tach1 && !useDin1)
            {
                result = new CheckResult();
                result.Message = string.Format(PropertyHelper.GetLocalizedString("lblNoDigitalInForKey1Selected", "CommonProfileModule"));
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => SelectedKeySource));
            }

            if (SelectedKeySource.Value == _ba_Tach2 && !useDin2)
            {
                result = new CheckResult();
                result.Message = string.Format(PropertyHelper.GetLocalizedString("lblNoDigitalInForKey2Selected", "CommonProfileModule"));
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => SelectedKeySource));
            }
            return result;
        }

        #endregion CrossChecks

        /// <summary>
        /// Assigns the status-manager addresses for the combined and per-channel states; all of
        /// them lie in block (4, 1) and differ only in the element. It then builds the combined
        /// not-ok source and creates the scalar sources, which must exist before MeasuringRange is
        /// set.
        /// </summary>
        protected void InitMeasurementSources()
        {
            // Hauptsignalquelle
            _measurementNotOkSource = new BlockAddress(4, 1, 19);
            _measurementDelayedNotOkSource = new BlockAddress(4, 1, 22);

            _measurementOkSource = new BlockAddress(4, 1, 3);
            _measurementDelayedOkSource = new BlockAddress(4, 1, 6);

            // Built during construction, before ReadFromContainer can load the bypass flags, so
            // both flags are still true when these masks are computed.
            _measurementNotOkBlockDataSource = BlockDataSourceHelper.CreateBlockDataSource(_ba_SystemState, (SystemStatus blk) => blk._SystemStatus, SENSOR_IDX_ARRAY_LEN, GetChannelNOkDelayedMask(1) | GetChannelNOkDelayedMask(2));

            // Individuelle Signalquellen
            _channel1Ok.ChannelNotOkSource = new BlockAddress(4, 1, 17);
            // The channel addresses follow the same pattern as the combined ones, one element
            // lower for channel 1 and two lower for channel 2, for each of the four states.
            _channel1Ok.ChannelDelayedNotOkSource = new BlockAddress(4, 1, 20);
            _channel1Ok.ChannelOkSource = new BlockAddress(4, 1, 1);
            _channel1Ok.ChannelDelayedOkSource = new BlockAddress(4, 1, 4);

            _channel2Ok.ChannelNotOkSource = new BlockAddress(4, 1, 18);
            _channel2Ok.ChannelDelayedNotOkSource = new BlockAddress(4, 1, 21);
            _channel2Ok.ChannelOkSource = new BlockAddress(4, 1, 2);
            _channel2Ok.ChannelDelayedOkSource = new BlockAddress(4, 1, 5);

            InitScalarSources();
        }

        /// <summary>
        /// Always ChannelComb, set in the constructor.
        /// </summary>
        public ChannelEnum MeasureChannel => _measureChannel;

        public string MeasurementDisplayName
        {
            get
            {
                return _measurementDisplayName;
            }
            set
            {
                _measurementDisplayName = value;
                RaisePropertyChanged(nameof(MeasurementDisplayName));
            }
        }

        /// <summary>
        /// Resource key that Init uses for both localized display names.
        /// </summary>
        public string MeasurementKey =>"lblAbsoluteShaftVibration";

        /// <summary>
        /// The displacement 0-P value is read as _Zero2PeakAdd from the combined status block (33,
        /// 1, 0), in micrometres to match MeasuringRangeUnit. Its Source points into the combined
        /// configuration block (19, 1). RangeMax is set later by the MeasuringRange setter. The
        /// list holds only this source, which is what FirstOrDefault finds in the metadata code.
        /// </summary>
        private void InitScalarSources()
        {
            _scalarDisplacement0P = new WendyProfileModule.Interfaces.NumericScalarSource("Displacement 0-P", "CommonProfileModule", "lblDisplacement0P");


            _scalarDisplacement0P.ValueSource = BlockDataSourceHelper.CreateBlockDataSource(new BlockAddress(33, 1, 0), (StatusDataCombVib s) => s._Zero2PeakAdd);
            _scalarDisplacement0P.UnitId = "unit_micrometer";
            _scalarDisplacement0P.RangeMin = 0;

            _scalarDisplacement0P.Source = new BlockAddress(19, 1, 4);

            ScalarSources = new List<WendyProfileModule.Interfaces.AbstractScalarSource>() { _scalarDisplacement0P };
        }

        public IEnumerable<WendyProfileModule.Interfaces.AbstractScalarSource> ScalarSources
        {
            get
            {
                return _scalarSources;
            }
            set
            {
                _scalarSources = value;
                RaisePropertyChanged(nameof(ScalarSources));
            }
        }

        /// <summary>
        /// Called from the MeasuringRange setter, so it needs the displacement source created by
        /// InitScalarSources.
        /// </summary>
        private void UpdateMeasuringRange(double rangeMin, double rangeMax)
        {
            _scalarDisplacement0P.RangeMax = rangeMax;
            _scalarDisplacement0P.RangeMin = rangeMin;
        }

        private IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            // A single config group covers both the main and the optional measurement groups for
            // the combined channel.
            return new List<ProfileConfigGroup>
            {
                new WendyDavConfigGroup(this,
                    CP_MEASUREMENT_GROUP, CP_MEASUREMENT_OPTICAL_GROUP,
                    "CommonProfileModule", "lblMeasurement", OverviewColumn.Processing, MeasureChannel, GroupType.Measuring)
            };
        }

        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get
            {
                // Created on first access and then cached.
                if (_configGroups == null)
                    _configGroups = CreateConfigGroups();
                return _configGroups;
            }
        }

        public AbstractConfigProfile Profile
        {
            get
            {
                return _profile;
            }
            set
            {
                _profile = value;
                // When the profile is an AbsoluteShaftVibrationProfile, a change to either key
                // function raises SelectedKeySource again. CheckKeySetting reads these same key
                // functions.
                if (value is AbsoluteShaftVibrationProfile profile)
                {
                    profile.DigitalInPins.Key1Fct.PropertyChanged += (s, e) =>
                    {
                        // Mit dieser Notification müssen evtl. die angezeigten Gültigkeiten bzw. Autokorrekturen aktualisiert werden.
                        RaisePropertyChanged(nameof(SelectedKeySource));
                    };
                    profile.DigitalInPins.Key2Fct.PropertyChanged += (s, e) =>
                    {
                        // Mit dieser Notification müssen evtl. die angezeigten Gültigkeiten bzw. Autokorrekturen aktualisiert werden.
                        RaisePropertyChanged(nameof(SelectedKeySource));
                    };

                }
            }
        }

        /// <summary>
        /// A changed bypass flag takes effect in the container only on the next WriteToContainer,
        /// which rebuilds the status-manager masks and the widgets from it.
        /// </summary>
        public bool BypassAffectsCok
        {
            get => _bypassAffectsCok;
            set
            {
                _bypassAffectsCok = value;
                RaisePropertyChanged(nameof(BypassAffectsCok));
            }
        }

        public bool BypassAffectsCok2
        {
            get => _bypassAffectsCok2;
            set
            {
                _bypassAffectsCok2 = value;
                RaisePropertyChanged(nameof(BypassAffectsCok2));
            }
        }
    }
}
