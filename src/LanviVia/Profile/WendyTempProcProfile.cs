using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using GenericUIModule.WidgetDescription;
using log4net;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using WendyBaseInterface;
using WendyBaseInterface.Config;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.BasicMetaData;
using WendyProfileModule.Common;
using WendyProfileModule.Interfaces;
using GalveTo.Profile;

namespace LanviVia.Profile
{
    [I18N("LanviVia")]
    public partial class WendyTempProcProfile : AbstractWendyConfigProfile
    {
        /// <summary>
        /// Logger is per type, so all instances of this profile share one log4net logger.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public const string PROFILE_NAME = "WendyTempProcProfile";
        /// <summary>
        /// Both versions are accepted on upload by ReadBasisInfoFromContainer, but only
        /// PROFILE_VERSION_0_4 is ever written through ProfileVersion.
        /// </summary>
        public const string PROFILE_VERSION_0_3 = "0.3";
        public const string PROFILE_VERSION_0_4 = "0.4";

        /// <summary>
        /// Written into Header.Selectedapplicationtype on download and compared on upload; a
        /// container with any other value is rejected as belonging to a different application.
        /// </summary>
        private const int APPLICATION_TYPE_TEMP_PROC = 3;
        /// <summary>
        /// Written to Header.Outputvalidtime_Sec and checked on upload, so changing it makes
        /// configurations that were stored earlier fail to load.
        /// </summary>
        private const int OUTPUT_VALID_TIME = 12;

        /// <summary>
        /// Has the same value as the offset in BA_TemperaturAlarm's third argument.
        /// </summary>
        public const int IDX_MODULE_TEMPERATUR_ALARM = 16;
        public const int IDX_MODULE_STATE_OK = 9;
        /// <summary>
        /// This value does two jobs. It is the first argument of _ba_BasisInfo, and it is the UI
        /// order offset for "A" widgets in WriteStatusMetaDataToContainer. Changing it moves both.
        /// </summary>
        public const int IDX_DOUT_COKS = 10;

        #region Blockaddresses
        private BlockAddress _ba_BasisInfo;
        private BlockAddress _ba_Header;
        private BlockAddress _ba_StatusManager;
        private BlockAddress _ba_Led1;
        /// <summary>
        /// Public and static because the LED slot 0 data source points at it. Block 4 is the same
        /// block as _ba_StatusManager, with offset 32.
        /// </summary>
        public static readonly BlockAddress BA_TemperaturAlarm = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, 32);

        private BlockAddress _ba_DataLogReq1;
        private BlockAddress _ba_DataLogReq2;
        private BlockAddress _ba_StatusManager_Module_NokValue;
        #endregion

        #region Profile members
        private readonly WendyMonitorBasicViewModel _basicModel;
        private TempProcInputViewModel _sensorInputModel1;
        private TempProcInputViewModel _sensorInputModel2;
        private TempProcInputViewModel _sensorInputModel3;
        private TempProcInputViewModel _sensorInputModel4;
        private TempProcCJCViewModel _cjcViewModel;
        private readonly DigitalOutViewModel _digitalOutViewModel;
        private readonly TempProcDigitalInViewModel _digitalInPins;
        private readonly TempProcAnalogOutputViewModel _currentOutViewModel1;
        private readonly TempProcAnalogOutputViewModel _currentOutViewModel2;
        private readonly TempProcAnalogOutputViewModel _currentOutViewModel3;
        private readonly TempProcAnalogOutputViewModel _currentOutViewModel4;

        public WendyMonitorBasicViewModel BasicSetting
        {
            get { return _basicModel; }
        }
        public TempProcInputViewModel SensorInputModel1
        {
            get { return _sensorInputModel1; }
            protected set { _sensorInputModel1 = value; }
        }
        public TempProcInputViewModel SensorInputModel2
        {
            get { return _sensorInputModel2; }
            protected set { _sensorInputModel2 = value; }
        }
        public TempProcInputViewModel SensorInputModel3
        {
            get { return _sensorInputModel3; }
            protected set { _sensorInputModel3 = value; }
        }
        public TempProcInputViewModel SensorInputModel4
        {
            get { return _sensorInputModel4; }
            protected set { _sensorInputModel4 = value; }
        }
        public TempProcCJCViewModel CJCViewModel
        {
            get { return _cjcViewModel; }
            protected set { _cjcViewModel = value; }
        }
        public TempProcDigitalInViewModel DigitalInPins
        {
            get { return _digitalInPins; }
        }
        public TempProcAnalogOutputViewModel CurrentOut1
        {
            get { return _currentOutViewModel1; }
        }
        public TempProcAnalogOutputViewModel CurrentOut2
        {
            get { return _currentOutViewModel2; }
        }
        public TempProcAnalogOutputViewModel CurrentOut3
        {
            get { return _currentOutViewModel3; }
        }
        public TempProcAnalogOutputViewModel CurrentOut4
        {
            get { return _currentOutViewModel4; }
        }
        public DigitalOutViewModel DigitalOutPins
        {
            get { return _digitalOutViewModel; }
        }

        #endregion

        /// <summary>
        /// Order matters. The eight input sub-channels come first, then the channel-OK measurement,
        /// then the Off entry. Feeder lists and widget numbering are derived from this sequence.
        /// </summary>
        private readonly List<IScalarMeasurement> _dataSources = new List<IScalarMeasurement>();

        /// <summary>
        /// Builds all child view models and wires their change notification. setDefaults is not
        /// read in this constructor.
        /// </summary>
        public WendyTempProcProfile(bool setDefaults = false)
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug(">" + MethodInfo.GetCurrentMethod().Name);
            }

            _basicModel = new WendyMonitorBasicViewModel(new WendyTempProcDeviceType().DisplayName, "ATG-System for A6500-CC");
            _basicModel.Profile = this;

            InitBlockAddresses();

            _sensorInputModel1 = new TempProcInputViewModel(1);
            _sensorInputModel2 = new TempProcInputViewModel(2);
            _sensorInputModel3 = new TempProcInputViewModel(3);
            _sensorInputModel4 = new TempProcInputViewModel(4);

            _dataSources.Add(_sensorInputModel1.SubChanA);
            _dataSources.Add(_sensorInputModel1.SubChanB);
            _dataSources.Add(_sensorInputModel2.SubChanA);
            _dataSources.Add(_sensorInputModel2.SubChanB);
            _dataSources.Add(_sensorInputModel3.SubChanA);
            _dataSources.Add(_sensorInputModel3.SubChanB);
            _dataSources.Add(_sensorInputModel4.SubChanA);
            _dataSources.Add(_sensorInputModel4.SubChanB);

            // Built before the channel-OK and Off entries are appended, so CJC only ever sees the
            // input sub-channels that implement ICJCMeasurement.
            _cjcViewModel = new TempProcCJCViewModel(_dataSources.Where(x => x is ICJCMeasurement).Cast<ICJCMeasurement>());

            var chanOKMeasurement = new ChannelOKScalarMeasurement();
            // Added after the CJC model was created on purpose, so digital outputs can select it
            // while CJC cannot.
            _dataSources.Add(chanOKMeasurement);

            _dataSources.Add(new ScalarMeasurementOff());
            _digitalInPins = new TempProcDigitalInViewModel();
            // Receives the whole list, including channel-OK and Off, unlike the current outputs.
            _digitalOutViewModel = new DigitalOutViewModel(_dataSources, _digitalInPins);

            // Current outputs are offered only CJC-capable measurements plus Off. Output 1 gets no
            // default feeder, while outputs 2 to 4 default to the first sub-channel of their own
            // input channel.
            _currentOutViewModel1 = new TempProcAnalogOutputViewModel(1, _dataSources.Where(x => x is ICJCMeasurement || x is IScalarMeasurementOff).ToArray());
            _currentOutViewModel2 = new TempProcAnalogOutputViewModel(2, _dataSources.Where(x => x is ICJCMeasurement || x is IScalarMeasurementOff).ToArray());
            // FirstOrDefault yields null if no sub-channel reports this ChannelNo.
            _currentOutViewModel2.SelectedFeeder = _dataSources.OfType<TempProcInputSubCh>().FirstOrDefault(i => i.ChannelNo == 2);
            _currentOutViewModel3 = new TempProcAnalogOutputViewModel(3, _dataSources.Where(x => x is ICJCMeasurement || x is IScalarMeasurementOff).ToArray());
            _currentOutViewModel3.SelectedFeeder = _dataSources.OfType<TempProcInputSubCh>().FirstOrDefault(i => i.ChannelNo == 3);
            _currentOutViewModel4 = new TempProcAnalogOutputViewModel(4, _dataSources.Where(x => x is ICJCMeasurement || x is IScalarMeasurementOff).ToArray());
            _currentOutViewModel4.SelectedFeeder = _dataSources.OfType<TempProcInputSubCh>().FirstOrDefault(i => i.ChannelNo == 4);

            #region ADD HANDLERS
            // An empty property name subscribes to every property change. The weak event manager
            // keeps the child models from holding this profile alive.
            PropertyChangedEventManager.AddHandler(_basicModel, HasChanges_PropertyChanged, "");
            PropertyChangedEventManager.AddHandler(_sensorInputModel1, HasChanges_PropertyChanged, "");
            PropertyChangedEventManager.AddHandler(_sensorInputModel2, HasChanges_PropertyChanged, "");
            PropertyChangedEventManager.AddHandler(_sensorInputModel3, HasChanges_PropertyChanged, "");
            PropertyChangedEventManager.AddHandler(_sensorInputModel4, HasChanges_PropertyChanged, "");
            PropertyChangedEventManager.AddHandler(_cjcViewModel, HasChanges_PropertyChanged, "");
            PropertyChangedEventManager.AddHandler(_digitalOutViewModel, HasChanges_PropertyChanged, "");
            PropertyChangedEventManager.AddHandler(_digitalInPins, HasChanges_PropertyChanged, "");
            PropertyChangedEventManager.AddHandler(_currentOutViewModel1, HasChanges_PropertyChanged, "");
            PropertyChangedEventManager.AddHandler(_currentOutViewModel2, HasChanges_PropertyChanged, "");
            PropertyChangedEventManager.AddHandler(_currentOutViewModel3, HasChanges_PropertyChanged, "");
            PropertyChangedEventManager.AddHandler(_currentOutViewModel4, HasChanges_PropertyChanged, "");
            #endregion
            if (Log.IsDebugEnabled)
            {
                Log.Debug("<" + MethodInfo.GetCurrentMethod().Name);
            }
        }

        private void InitBlockAddresses()
        {
            // Block addresses are built as (block, index, offset). Both data log requests share
            // block 70 and differ only in the index.
            _ba_BasisInfo = new BlockAddress(IDX_DOUT_COKS, 1, 0);
            _ba_Header = new BlockAddress(BlockAddress.COMPONENT_BLOCK_HEADER, 1, 0);
            _ba_StatusManager = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, 0);
            _ba_StatusManager_Module_NokValue = new BlockAddress(BlockAddress.COMPONENT_STATUSMANAGER, 1, 25);
            _ba_Led1 = new BlockAddress(BlockAddress.COMPONENT_DISPLAY, 1, 0);
            _ba_DataLogReq1 = new BlockAddress(BlockAddress.COMPONENT_DATA_LOG_REQ, 1, 0);
            _ba_DataLogReq2 = new BlockAddress(BlockAddress.COMPONENT_DATA_LOG_REQ, 2, 0);
        }

        #region Download
        /// <summary>
        /// A config that is not an AbstractWendyConfig leaves configContainer null, and that null
        /// is still passed to every writer below.
        /// </summary>
        public override void WriteToContainer(IDeviceConfig config)
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug(">" + MethodInfo.GetCurrentMethod().Name);
            }
            AbstractWendyConfig wendyConfig = config as AbstractWendyConfig;
            AtgContainer configContainer = null;
            if (wendyConfig != null)
            {
                configContainer = wendyConfig.ConfigContainer;
            }
            // Metadata writers read the current status metadata and store it back, so they build
            // on each other. UpdateDataMetaDataUid must stay last so it covers everything written
            // before it.
            WriteDataLogReqToContainer(configContainer);
            WriteBasisInfoToContainer(configContainer);
            WriteHeaderToContainer(configContainer);
            WriteMetaDataToContainer(configContainer);
            _basicModel.WriteToContainer(configContainer);
            WriteStatusToContainer(configContainer);
            WriteDisplaysToContainer(configContainer);
            WriteSensorInToContainer(configContainer);
            WriteCJCToContainer(configContainer);
            WriteDigitalOutToContainer(configContainer);
            WriteCurrentOutToContainer(configContainer);
            WriteDigitalInToContainer(configContainer);
            // Must run after the sensor models have written their parts, because it reads widget
            // nodes under each measurement's MetaDataGuiPath to detect duplicates.
            WriteStatusMetaDataToContainer(configContainer, wendyConfig);
            WriteSwFunctionsToMetaData(configContainer);
            ProfileHelper.UpdateDataMetaDataUid(configContainer);
            if (Log.IsDebugEnabled)
            {
                Log.Debug("<" + MethodInfo.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Writes the card info labels for the four channels. Each channel's measurement type
        /// appears twice, once under the card info paths and once under GUI.Channels.n.
        /// </summary>
        private void WriteMetaDataToContainer(AtgContainer configContainer)
        {
            BsonDocument metaData = ProfileHelper.GetStatusMetaData(configContainer);
            metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_GROUP_NAME("C1") + ".TT", "lblChannel1");
            metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("C1", "MM1") + ".TT", "lblMeasurement");
            metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C1", "MM1") + ".TT", PropertyHelper.GetEnumItemDisplayName(SensorInputModel1.Inputtype));
            metaData.SetElement("GUI.Channels.1.Measurement.TT", PropertyHelper.GetEnumItemDisplayName(SensorInputModel1.Inputtype));

            metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_GROUP_NAME("C2") + ".TT", "lblChannel2");
            metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("C2", "MM2") + ".TT", "lblMeasurement");
            metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C2", "MM2") + ".TT", PropertyHelper.GetEnumItemDisplayName(SensorInputModel2.Inputtype));
            metaData.SetElement("GUI.Channels.2.Measurement.TT", PropertyHelper.GetEnumItemDisplayName(SensorInputModel2.Inputtype));

            metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_GROUP_NAME("C3") + ".TT", "lblChannel3");
            metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("C3", "MM3") + ".TT", "lblMeasurement");
            metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C3", "MM3") + ".TT", PropertyHelper.GetEnumItemDisplayName(SensorInputModel3.Inputtype));
            metaData.SetElement("GUI.Channels.3.Measurement.TT", PropertyHelper.GetEnumItemDisplayName(SensorInputModel3.Inputtype));

            metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_GROUP_NAME("C4") + ".TT", "lblChannel4");
            metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_NAME("C4", "MM4") + ".TT", "lblMeasurement");
            metaData.SetElement(UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C4", "MM4") + ".TT", PropertyHelper.GetEnumItemDisplayName(SensorInputModel4.Inputtype));
            metaData.SetElement("GUI.Channels.4.Measurement.TT", PropertyHelper.GetEnumItemDisplayName(SensorInputModel4.Inputtype));

            OPCData.HardwareState.AddCardInfo(metaData, "Data");
            OPCData.HardwareState.AddHWStateFields(metaData, "Data");

            // The configuration version is put into metaData before it is stored back. Adding
            // elements after SetStatusMetaData would not persist them.
            WriteConfigurationVersion(metaData);
            ProfileHelper.SetStatusMetaData(configContainer, metaData);
        }

        private void WriteDigitalInToContainer(AtgContainer configContainer)
        {
            _digitalInPins.WriteToContainer(configContainer);
        }

        private void WriteBasisInfoToContainer(AtgContainer configContainer)
        {
            BasisInfo basisInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
            basisInfo.SetValue(MetaDataPaths.ProfileNamePath, ProfileName);
            basisInfo.SetValue(MetaDataPaths.ProfileVersionPath, ProfileVersion);
            CommonUIInterface.Properties.MyAssemblyInfo assemblyInfo = new CommonUIInterface.Properties.MyAssemblyInfo();
            // Records the version of the software that wrote the file, which is separate from the
            // profile version on the line above.
            basisInfo.SetValue(MetaDataPaths.MachineStudioVersionPath, assemblyInfo.InformationalVersion);
        }

        private void WriteStatusToContainer(AtgContainer configContainer)
        {
            // Fixed status supervision. The alarm is at 70.0 and shutdown at 85.0, in whatever
            // unit the card uses. Internal state 8 expects 0 under the module NOK mask, and state
            // 15 expects 0 under the temperature alarm bit.
            SystemStateConst systemState = new SystemStateConst();
            StatusManager statusManager = configContainer.GetBlock<StatusManager>(_ba_StatusManager);
            statusManager.Temperaturealarm = 70.0f;
            statusManager.Temperatureshutdown = 85.0f;
            statusManager.Internalstate[8].Expectationvalue = 0;
            // The mask depends on which sub-channels are active at download time, so it must be
            // recomputed whenever PropsAActive or PropsBActive changes.
            statusManager.Internalstate[8].Internalstatusmask = (int)GetModuleNOkMask();
            statusManager.Internalstate[15].Internalstatusmask = (int)systemState.TEMP_ALARM;
            statusManager.Internalstate[15].Expectationvalue = 0;
        }
        /// <summary>
        /// Base error bits are always included. Each sensor bit is added only when its sub-channel
        /// is active. For example, if only input 1 A and input 3 B are active, the result is the
        /// base bits plus _SENSOR_IDX1_NOK and _SENSOR_IDX6_NOK.
        /// </summary>
        public UInt32 GetModuleNOkMask()
        {
            var systemState = new SystemStateConst();

            uint result = systemState.SW_ERR | systemState.HW_ERR | systemState.STATUS_NOT_OPERATIONAL | systemState.TEMP_SHUTDOWN | systemState.BYPASS;
            result |= (_sensorInputModel1.PropsAActive ? systemState._SENSOR_IDX1_NOK : 0)
                    | (_sensorInputModel1.PropsBActive ? systemState._SENSOR_IDX2_NOK : 0)
                    | (_sensorInputModel2.PropsAActive ? systemState._SENSOR_IDX3_NOK : 0)
                    | (_sensorInputModel2.PropsBActive ? systemState._SENSOR_IDX4_NOK : 0)
                    | (_sensorInputModel3.PropsAActive ? systemState._SENSOR_IDX5_NOK : 0)
                    | (_sensorInputModel3.PropsBActive ? systemState._SENSOR_IDX6_NOK : 0)
                    | (_sensorInputModel4.PropsAActive ? systemState._SENSOR_IDX7_NOK : 0)
                    | (_sensorInputModel4.PropsBActive ? systemState._SENSOR_IDX8_NOK : 0);

            return result;
        }


        private void WriteHeaderToContainer(AtgContainer configContainer)
        {
            Header header = configContainer.GetBlock<Header>(_ba_Header);
            header.Selectedapplicationtype = APPLICATION_TYPE_TEMP_PROC;
            header.Outputvalidtime_Sec = OUTPUT_VALID_TIME;
        }

        /// <summary>
        /// Adds one static linear gauge widget per numeric scalar source. Off measurements and Off
        /// sources are excluded.
        /// </summary>
        private void WriteStatusMetaDataToContainer(AtgContainer configContainer, IDeviceConfig config)
        {
            BsonDocument metaData = ProfileHelper.GetStatusMetaData(configContainer);
            CardInfoMetaData.WriteUserInfoToContainer(metaData, config);

            // UIOrder is 130 plus 10 for sources whose name ends in "A", otherwise 30, plus the
            // running counter. For example, the first widget on an "A" source gets 141, and the
            // third widget overall, on a "B" source, gets 163.
            int uiOrderOffset = 130;

            int miscCnt = 1;
            foreach (IScalarMeasurement scalarMeasurement in _dataSources.Where(d => !(d is IScalarMeasurementOff)))
            {
                foreach (NumericScalarSource scalarsource in scalarMeasurement.ScalarSources.OfType<NumericScalarSource>().Where(n => !(n is OffScalarSource)))
                {
                    var widgetPath = scalarMeasurement.MetaDataGuiPath + ".Widgets";

                    var miscPath = "";
                    var widgets = (BsonNode)metaData.GetElement(widgetPath);
                    // A source already present under the widget path, matched by the data source
                    // name taken from the widget name, is skipped. This makes repeated downloads
                    // idempotent.
                    var duplicate = widgets.Elements.Exists(e => UIMetaDataPaths.GetDataSrcNameFromWidgetName(e.ElementName) == scalarsource.Name);
                    if (!duplicate)
                    {
                        miscPath = widgetPath + "." + UIMetaDataPaths.GetWidgetName(scalarsource.Name, "LinGaugeStatic", "MISC" + miscCnt.ToString());

                        metaData.SetElement(miscPath + ".UIType.Name.C", "LinGaugeStatic");
                        metaData.SetElement(miscPath + ".UIType.Version.C", 1);
                        metaData.SetElement(miscPath + ".UIPriority.C", 2);
                        metaData.SetElement(miscPath + ".UIOrder.C", uiOrderOffset + (scalarsource.Name.EndsWith("A") ? IDX_DOUT_COKS : 30) + miscCnt);

                        metaData.SetElement(miscPath + ".Name.TT", scalarsource.DisplayNameStringId);
                        metaData.SetElement(miscPath + ".MeasRangeMax.C", scalarsource.RangeMax);
                        metaData.SetElement(miscPath + ".MeasRangeMin.C", scalarsource.RangeMin);
                        metaData.SetElement(miscPath + ".Value.DS", scalarsource.ValueSource);

                        metaData.SetElement(miscPath + ".StartValue.C", scalarsource.RangeMin);
                        metaData.SetElement(miscPath + ".Value.S", (float)scalarsource.Scale);
                        metaData.SetElement(miscPath + ".Unit.C", scalarsource.UnitId);

                        metaData.SetElement(($"{miscPath}.COK.DS"), scalarMeasurement.MeasurementNotOkBlockDataSource);

                        // The counter only advances for widgets actually written, so skipped
                        // duplicates leave no gaps in MISC numbering or UIOrder.
                        miscCnt++;
                    }
                }
            }

            ProfileHelper.SetStatusMetaData(configContainer, metaData);
        }

        private void WriteDisplaysToContainer(AtgContainer configContainer)
        {
            // Slot 0 blinks fast while the temperature alarm block is set. Slot 2 turns the LED
            // off on module NOK. Any other state shows the default pattern, which is on.
            LEDStateConst ledState = new LEDStateConst();
            Display display = configContainer.GetBlock<Display>(_ba_Led1);
            display.Defaultledpattern = ledState._LED_CHAN_ON;

            display.Ledout[0].Ledpattern = ledState._LED_CHAN_BLINK_FAST;
            // Upload does not check slot 0, only the default pattern and slot 2.
            display.Ledout[0].Datasource = BA_TemperaturAlarm;

            //LED_PRIORITY_HIGH
            display.Ledout[2].Ledpattern = ledState._LED_CHAN_OFF;
            display.Ledout[2].Datasource = _ba_StatusManager_Module_NokValue;
        }

        private void WriteSensorInToContainer(AtgContainer configContainer)
        {
            _sensorInputModel1.WriteToContainer(configContainer);
            _sensorInputModel2.WriteToContainer(configContainer);
            _sensorInputModel3.WriteToContainer(configContainer);
            _sensorInputModel4.WriteToContainer(configContainer);
        }

        private void WriteCJCToContainer(AtgContainer configContainer)
        {
            _cjcViewModel.WriteToContainer(configContainer);
        }

        private void WriteDigitalOutToContainer(AtgContainer configContainer)
        {
            _digitalOutViewModel.WriteToContainer(configContainer);
        }

        private void WriteCurrentOutToContainer(AtgContainer configContainer)
        {
            SetSrcInfo(_currentOutViewModel1, ChannelEnum.Channel1);
            _currentOutViewModel1.WriteToContainer(configContainer);
            SetSrcInfo(_currentOutViewModel2, ChannelEnum.Channel2);
            _currentOutViewModel2.WriteToContainer(configContainer);
            SetSrcInfo(_currentOutViewModel3, ChannelEnum.Channel3);
            _currentOutViewModel3.WriteToContainer(configContainer);
            SetSrcInfo(_currentOutViewModel4, ChannelEnum.Channel4);
            _currentOutViewModel4.WriteToContainer(configContainer);
        }
        /// <summary>
        /// When the feeder belongs to another input channel, SrcInfo carries this output's channel
        /// number as a string, for example "2" for ChannelEnum.Channel2. When the channel matches,
        /// SrcInfo is left empty.
        /// </summary>
        private void SetSrcInfo(TempProcAnalogOutputViewModel currentOut, ChannelEnum channelBase)
        {
            // Must be called before WriteToContainer of the same output, because the output writes
            // SrcInfo.
            if (currentOut.SelectedFeeder.MeasureChannel != channelBase)
            {
                currentOut.SrcInfo = ((int)channelBase).ToString();
            }
            else
            {
                //if OUT is the confugured channel the feeder needs no further indexing
                currentOut.SrcInfo = "";
            }
        }

        private void WriteDataLogReqToContainer(AtgContainer configContainer)
        {
            var dataLogReq1 = configContainer.GetBlock<DataLogReq>(_ba_DataLogReq1);
            var dataLogReq2 = configContainer.GetBlock<DataLogReq>(_ba_DataLogReq2);

            // These addresses must match the ones checked in ReadDataLogRequestFromContainer, or
            // uploads of downloaded configurations fail.
            DataLogReqHelper.SetDataLogReq(dataLogReq1, new BlockAddress(BlockAddress.COMPONENT_MEASUREMENT, 1, 3));
            DataLogReqHelper.SetDataLogReq(dataLogReq2, new BlockAddress(BlockAddress.COMPONENT_MEASUREMENT, 2, 3));
        }
        #endregion Download

        #region UploadHandling

        /// <summary>
        /// Validation steps throw ProfileConstandException or ProfileLoadException to reject a
        /// container from a different profile. Because data log and basis info come first, a
        /// mismatching file is rejected before any view model is overwritten.
        /// </summary>
        public override void ReadFromContainer(IDeviceConfig config)
        {
            Log.Info("ReadFromContainer");
            if (Log.IsDebugEnabled)
            {
                Log.Debug(">" + MethodInfo.GetCurrentMethod().Name);
            }
            AbstractWendyConfig wendyConfig = config as AbstractWendyConfig;
            AtgContainer configContainer = null;
            if (wendyConfig != null)
            {
                configContainer = wendyConfig.ConfigContainer;
            }

            ReadDataLogRequestFromContainer(configContainer);
            ReadBasisInfoFromContainer(configContainer);
            ReadHeaderFromContainer(configContainer);
            _basicModel.ReadFromContainer(configContainer);
            ReadSensorInFromContainer(configContainer);
            ReadDisplayFromContainer(configContainer);
            ReadCJCFromContainer(configContainer);
            ReadDigitalOutFromContainer(configContainer);
            ReadCurrentOutFromContainer(configContainer);
            ReadDigitalInFromContainer(configContainer);
        }

        private void ReadDigitalInFromContainer(AtgContainer configContainer)
        {
            _digitalInPins.ReadFromContainer(configContainer);
        }

        /// <summary>
        /// The profile name must exist and equal PROFILE_NAME. The version must exist and be 0.3 or
        /// 0.4. A missing path and a wrong value raise different exception types.
        /// </summary>
        private void ReadBasisInfoFromContainer(AtgContainer configContainer)
        {
            BasisInfo basisInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
            if (basisInfo.PathExist(MetaDataPaths.ProfileNamePath))
            {
                if (basisInfo.GetValue<string>(MetaDataPaths.ProfileNamePath) != PROFILE_NAME)
                {
                    throw new ProfileConstandException("MetaDataPaths.ProfileNamePath");
                }
            }
            else
            {
                // The message names this profile by literal, so it must be kept in step with
                // PROFILE_NAME if that changes.
                throw new ProfileLoadException("Profile name missing: WendyTempProcProfile");
            }
            if (basisInfo.PathExist(MetaDataPaths.ProfileVersionPath))
            {
                var profileVersion = basisInfo.GetValue<string>(MetaDataPaths.ProfileVersionPath);
                if ((profileVersion != PROFILE_VERSION_0_3) && (profileVersion != PROFILE_VERSION_0_4))
                {
                    throw new ProfileConstandException("MetaDataPaths.ProfileVersionPath");
                }
            }
            else
            {
                throw new ProfileLoadException("Profile version missing.");
            }
        }

        private void ReadHeaderFromContainer(AtgContainer configContainer)
        {
            Header header = configContainer.GetBlock<Header>(_ba_Header);
            if (header.Selectedapplicationtype != APPLICATION_TYPE_TEMP_PROC)
            {
                throw new ProfileConstandException("Header.Applicationtype");
            }
            if (header.Outputvalidtime_Sec != OUTPUT_VALID_TIME)
            {
                throw new ProfileConstandException("Header.Outputvalidtime_Sec");
            }
        }

        private void ReadSensorInFromContainer(AtgContainer configContainer)
        {
            _sensorInputModel1.ReadFromContainer(configContainer);
            _sensorInputModel2.ReadFromContainer(configContainer);
            _sensorInputModel3.ReadFromContainer(configContainer);
            _sensorInputModel4.ReadFromContainer(configContainer);
        }

        private void ReadCJCFromContainer(AtgContainer configContainer)
        {
            _cjcViewModel.ReadFromContainer(configContainer);
        }

        private void ReadDigitalOutFromContainer(AtgContainer configContainer)
        {
            _digitalOutViewModel.ReadFromContainer(configContainer);
        }

        private void ReadCurrentOutFromContainer(AtgContainer configContainer)
        {
            _currentOutViewModel1.ReadFromContainer(configContainer);
            _currentOutViewModel2.ReadFromContainer(configContainer);
            _currentOutViewModel3.ReadFromContainer(configContainer);
            _currentOutViewModel4.ReadFromContainer(configContainer);
        }

        private void ReadDataLogRequestFromContainer(AtgContainer configContainer)
        {
            var dataLogReq1 = configContainer.GetBlock<DataLogReq>(_ba_DataLogReq1);
            var dataLogReq2 = configContainer.GetBlock<DataLogReq>(_ba_DataLogReq2);

            // Mirrors WriteDataLogReqToContainer: request 1 must point at block 3 index 1 offset
            // 3, and request 2 at block 3 index 2 offset 3.
            DataLogReqHelper.CheckDataLogReq(dataLogReq1, new BlockAddress(BlockAddress.COMPONENT_MEASUREMENT, 1, 3));
            DataLogReqHelper.CheckDataLogReq(dataLogReq2, new BlockAddress(BlockAddress.COMPONENT_MEASUREMENT, 2, 3));

        }

        private void ReadDisplayFromContainer(AtgContainer configContainer)
        {
            // When checkInactive reports true, the LED checks are skipped entirely.
            if (ProfileHelper.checkInactive()) return;
            LEDStateConst ledState = new LEDStateConst();
            Display display = configContainer.GetBlock<Display>(_ba_Led1);
            if (display.Defaultledpattern != ledState._LED_CHAN_ON)
            {
                throw new ProfileConstandException("led1.Defaultledpattern");
            }

            //LED_PRIORITY_HIGH

            if (display.Ledout[2].Ledpattern != ledState._LED_CHAN_OFF)
            {
                throw new ProfileConstandException("led1.Ledout[LED_PRIORITY_HIGH].Ledpattern");
            }
            if (display.Ledout[2].Datasource != _ba_StatusManager_Module_NokValue)
            {
                throw new ProfileConstandException("led1.Ledout[LED_PRIORITY_HIGH].Datasource");
            }
        }
        #endregion UploadHandling

        public override IDeviceConfig CreateNewDefaultConfig()
        {
            // A new default config starts with an empty container at index 1. The profile values
            // are only filled in later by WriteToContainer.
            var result = new WendyConfig { ConfigContainer = new AtgContainer { Index = 1 } };

            return result;
        }

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Only HasChanges notifications from child models are forwarded, re-raised as this
        /// profile's own HasChanges. Other property changes are ignored here.
        /// </summary>
        private void HasChanges_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(HasChanges))
            {
                RaisePropertyChanged(nameof(HasChanges));
            }
        }

        /// <summary>
        /// True as soon as any child model reports changes. A new child model must be added here,
        /// in the handler registration, and in CreateConfigGroups.
        /// </summary>
        public override Boolean HasChanges
        {
            get
            {
                return (_basicModel.HasChanges
                        || _digitalInPins.HasChanges
                        || _sensorInputModel1.HasChanges
                        || _sensorInputModel2.HasChanges
                        || _sensorInputModel3.HasChanges
                        || _sensorInputModel4.HasChanges
                        || _cjcViewModel.HasChanges
                        || _digitalOutViewModel.HasChanges
                        || _currentOutViewModel1.HasChanges
                        || _currentOutViewModel2.HasChanges
                        || _currentOutViewModel3.HasChanges
                        || _currentOutViewModel4.HasChanges
                );
            }
        }
        #endregion

        #region Profile_GUI
        protected override IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            if (Log.IsDebugEnabled)
            {
                Log.Debug(">" + MethodInfo.GetCurrentMethod().Name);
            }
            // Concatenation order sets the order of configuration groups in the GUI.
            IEnumerable<ProfileConfigGroup> result
                = new List<ProfileConfigGroup>()
                    .Concat(_basicModel.ConfigGroups)
                    .Concat(_sensorInputModel1.ConfigGroups)
                    .Concat(_sensorInputModel2.ConfigGroups)
                    .Concat(_sensorInputModel3.ConfigGroups)
                    .Concat(_sensorInputModel4.ConfigGroups)
                    .Concat(_cjcViewModel.ConfigGroups)
                    .Concat(_digitalOutViewModel.ConfigGroups)
                    .Concat(_digitalInPins.ConfigGroups)
                    .Concat(_currentOutViewModel1.ConfigGroups)
                    .Concat(_currentOutViewModel2.ConfigGroups)
                    .Concat(_currentOutViewModel3.ConfigGroups)
                    .Concat(_currentOutViewModel4.ConfigGroups);
            if (Log.IsDebugEnabled)
            {
                Log.Debug("<" + MethodInfo.GetCurrentMethod().Name);
            }
            return result;
        }

        public override String ProfileName
        {
            get
            {
                return PROFILE_NAME;
            }
        }
        public override String ProfileVersion
        {
            get
            {
                return PROFILE_VERSION_0_4;
            }
        }
        /// <summary>
        /// This only stamps LastChange on the basic model; the changed flag itself comes from the
        /// child models.
        /// </summary>
        public override void SetHasChanges()
        {
            _basicModel.LastChange = CommonUIInterface.DateAndTime.DateAndTimeFormater.CurrentDisplayDateTime();
        }


        protected override string GetReportProfileNames()
        {
            // Returns null if the resource is missing or is not a string.
            return i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblTempProcProfileName"] as string;
        }

        protected override string GetReportProfileId()
        {
            return "lblRptProfiles";
        }


        #endregion
    }
}
