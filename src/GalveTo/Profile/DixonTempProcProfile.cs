using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonUIInterface.DateAndTime;
using CommonUIInterface.Properties;
using DixonBaseInterface;
using DixonProfileModule.ProfileDixon;
using LanviVia.Profile.OPCData;
using GenericUIModule.WidgetDescription;
using log4net;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using WendyBaseInterface.Config;
using WendyBaseInterface.WendyProfil;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Common;
using WendyProfileModule.Interfaces;

namespace GalveTo.Profile
{
    /// <summary>
    /// Temperature process card profile
    /// </summary>
    [I18NAttribute("GalveTo")]
    public class DixonTempProcProfile : AbstractWendyConfigProfile, ITunableParametersProfile
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const int APPLICATION_TYPE_TEMP_PROC = 3;
        private const int OUTPUT_VALID_TIME = 12; //s

        public const string PROFILE_NAME = "VelneriaTempProcProfile";
        public const string PROFILE_VERSION_0 = "0.0";

        public const int IDX_MODULE_TEMPERATUR_ALARM = 16;
        public const int IDX_MODULE_STATE_OK = 9;
        public const int IDX_DOUT_COKS = 10;

        #region Blockaddresses

        /// <summary>
        /// Adress of BasisInfo
        /// </summary>
        private BlockAddress _ba_BasisInfo;

        /// <summary>
        /// Adress of Header
        /// </summary>
        private BlockAddress _ba_Header;

        /// <summary>
        /// Adress of StatusManager
        /// </summary>
        private BlockAddress _ba_StatusManager;

        /// <summary>
        /// Adress of LED
        /// </summary>
        private BlockAddress _ba_Led1;

        /// <summary>
        /// Adress of Data logger config
        /// </summary>
        private BlockAddress _ba_DataLogReq1;

        /// <summary>
        /// Adress of Data logger config
        /// </summary>
        private BlockAddress _ba_DataLogReq2;

        /// <summary>
        /// Adress of Measured value
        /// </summary>
        private static BlockAddress BA_TemperaturAlarm = new BlockAddress(
            BlockAddress.COMPONENT_STATUSMANAGER,
            (byte)1, (short)32);

        /// <summary>
        /// Adress of state nok value
        /// </summary>
        private BlockAddress _ba_StatusManager_Module_NokValue;

        #endregion Blockaddresses

        #region model definitions

        /// <summary>
        /// All measurement data sources for hardware state card
        /// </summary>
        private readonly List<IScalarMeasurement> _dataSources = new List<IScalarMeasurement>();

        /// <summary>
        /// Device name and description
        /// </summary>
        private WendyMonitorBasicViewModel _basicModel;

        /// <summary>
        /// Input 1 measurement
        /// </summary>
        private TempProcInputViewModel _sensorInputModel1;

        /// <summary>
        /// Input 2 measurement
        /// </summary>
        private TempProcInputViewModel _sensorInputModel2;

        /// <summary>
        /// Input 3 measurement
        /// </summary>
        private TempProcInputViewModel _sensorInputModel3;

        /// <summary>
        /// Input 4 measurement
        /// </summary>
        private TempProcInputViewModel _sensorInputModel4;

        /// <summary>
        /// Input 5 measurement
        /// </summary>
        private TempProcCJCViewModel _cjcViewModel;

        /// <summary>
        /// Composite measurement
        /// </summary>
        private TempProcCompositeViewModel _compositeViewModel;

        /// <summary>
        /// Digital inputs
        /// </summary>
        private readonly TempProcDigitalInViewModel _digitalInPins;

        /// <summary>
        /// Analog output 1
        /// </summary>
        private readonly TempProcAnalogOutputViewModel _currentOutViewModel1;

        /// <summary>
        /// Analog output 2
        /// </summary>
        private readonly TempProcAnalogOutputViewModel _currentOutViewModel2;

        /// <summary>
        /// Analog output 3
        /// </summary>
        private readonly TempProcAnalogOutputViewModel _currentOutViewModel3;

        /// <summary>
        /// Analog output 4
        /// </summary>
        private readonly TempProcAnalogOutputViewModel _currentOutViewModel4;

        /// <summary>
        /// Digital IO
        /// </summary>
        private readonly DigitalOutViewModel _digitalOutViewModel;

        /// <summary>
        /// Device name and description
        /// </summary>
        public WendyMonitorBasicViewModel BasicSetting
        {
            get { return _basicModel; }
        }

        /// <summary>
        /// Input 1 measurement
        /// </summary>
        public TempProcInputViewModel SensorInputModel1
        {
            get { return _sensorInputModel1; }
            protected set { _sensorInputModel1 = value; }
        }

        /// <summary>
        /// Input 2 measurement
        /// </summary>
        public TempProcInputViewModel SensorInputModel2
        {
            get { return _sensorInputModel2; }
            protected set { _sensorInputModel2 = value; }
        }

        /// <summary>
        /// Input 3 measurement
        /// </summary>
        public TempProcInputViewModel SensorInputModel3
        {
            get { return _sensorInputModel3; }
            protected set { _sensorInputModel3 = value; }
        }

        /// <summary>
        /// Input 4 measurement
        /// </summary>
        public TempProcInputViewModel SensorInputModel4
        {
            get { return _sensorInputModel4; }
            protected set { _sensorInputModel4 = value; }
        }

        /// <summary>
        /// Input 5 measurement
        /// </summary>
        public TempProcCJCViewModel CJCViewModel
        {
            get { return _cjcViewModel; }
            protected set { _cjcViewModel = value; }
        }

        /// <summary>
        /// Composite measurement
        /// </summary>
        public TempProcCompositeViewModel CompositeViewModel
        {
            get { return _compositeViewModel; }
            protected set { _compositeViewModel = value; }
        }

        /// <summary>
        /// Digital inputs configuration
        /// </summary>
        public TempProcDigitalInViewModel DigitalInPins
        {
            get { return _digitalInPins; }
        }

        /// <summary>
        /// Ai1 config
        /// </summary>
        public TempProcAnalogOutputViewModel CurrentOut1
        {
            get { return _currentOutViewModel1; }
        }

        /// <summary>
        /// Ai2 config
        /// </summary>
        public TempProcAnalogOutputViewModel CurrentOut2
        {
            get { return _currentOutViewModel2; }
        }

        /// <summary>
        /// Ai3 config
        /// </summary>
        public TempProcAnalogOutputViewModel CurrentOut3
        {
            get { return _currentOutViewModel3; }
        }

        /// <summary>
        /// Ai4 config
        /// </summary>
        public TempProcAnalogOutputViewModel CurrentOut4
        {
            get { return _currentOutViewModel4; }
        }

        /// <summary>
        /// Dio config
        /// </summary>
        public DigitalOutViewModel DigitalOutPins
        {
            get { return _digitalOutViewModel; }
        }

        #endregion model definitions

        /// <summary>
        /// Initializes a new instance of the <see cref="DixonTempProcProfile"/> class.
        /// </summary>
        /// <param name="setDefaults">if set to <c>true</c> [set defaults].</param>
        public DixonTempProcProfile(bool setDefaults = false)
        {
            if (Log.IsDebugEnabled) Log.Debug(">" + MethodBase.GetCurrentMethod().Name);

            _basicModel = new WendyMonitorBasicViewModel(((DixonDeviceType)new DixonTempProcCardDeviceType()).DisplayName, "ATG-System for A6500-CC")
            {
                Profile = this
            };

            InitBlockAddresses();

            // setup a model for each hardware input
            _sensorInputModel1 = InitInputViewModel(1);
            _sensorInputModel2 = InitInputViewModel(2);
            _sensorInputModel3 = InitInputViewModel(3);
            _sensorInputModel4 = InitInputViewModel(4);

            _dataSources.Add(_sensorInputModel1.SubChanA);
            _dataSources.Add(_sensorInputModel1.SubChanB);
            _dataSources.Add(_sensorInputModel2.SubChanA);
            _dataSources.Add(_sensorInputModel2.SubChanB);
            _dataSources.Add(_sensorInputModel3.SubChanA);
            _dataSources.Add(_sensorInputModel3.SubChanB);
            _dataSources.Add(_sensorInputModel4.SubChanA);
            _dataSources.Add(_sensorInputModel4.SubChanB);

            _cjcViewModel = new TempProcCJCViewModel(
                _dataSources
                    .Where(x => x is ICJCMeasurement)
                    .Cast<ICJCMeasurement>());
            _compositeViewModel = new TempProcCompositeViewModel(_dataSources.ToList());
            _dataSources.AddRange(_compositeViewModel.CompositeValues);
            var channelOk = new ChannelOKScalarMeasurement();
            _dataSources.Add(channelOk);
            _dataSources.Add(new ScalarMeasurementOff());

            _digitalInPins = InitDigitalInputsViewModel();
            _digitalOutViewModel = InitDigitalOutputsViewModel(_dataSources, _digitalInPins, _cjcViewModel);
            _currentOutViewModel1 = new TempProcAnalogOutputViewModel(
                1,
                _dataSources.Where(x => !(x is ChannelOKScalarMeasurement)).ToArray());
            _currentOutViewModel2 = new TempProcAnalogOutputViewModel(
                2,
                _dataSources.Where(x => !(x is ChannelOKScalarMeasurement)).ToArray())
                {
                    SelectedFeeder = _dataSources.OfType<TempProcInputSubCh>().FirstOrDefault(i => i.ChannelNo == 2)
                };
            _currentOutViewModel3 = new TempProcAnalogOutputViewModel(
                3,
                _dataSources.Where(x => !(x is ChannelOKScalarMeasurement)).ToArray())
                {
                    SelectedFeeder = _dataSources.OfType<TempProcInputSubCh>().FirstOrDefault(i => i.ChannelNo == 3)
                };
            _currentOutViewModel4 = new TempProcAnalogOutputViewModel(
                4,
                _dataSources.Where(x => !(x is ChannelOKScalarMeasurement)).ToArray())
                {
                    SelectedFeeder = _dataSources.OfType<TempProcInputSubCh>().FirstOrDefault(i => i.ChannelNo == 4)
                };

            PropertyChangedEventManager.AddHandler(_basicModel, HasChanges_PropertyChanged, string.Empty);
            PropertyChangedEventManager.AddHandler(_sensorInputModel1, HasChanges_PropertyChanged, string.Empty);
            PropertyChangedEventManager.AddHandler(_sensorInputModel2, HasChanges_PropertyChanged, string.Empty);
            PropertyChangedEventManager.AddHandler(_sensorInputModel3, HasChanges_PropertyChanged, string.Empty);
            PropertyChangedEventManager.AddHandler(_sensorInputModel4, HasChanges_PropertyChanged, string.Empty);
            PropertyChangedEventManager.AddHandler(_cjcViewModel, HasChanges_PropertyChanged, string.Empty);
            PropertyChangedEventManager.AddHandler(_compositeViewModel, HasChanges_PropertyChanged, string.Empty);
            PropertyChangedEventManager.AddHandler(_digitalOutViewModel, HasChanges_PropertyChanged, string.Empty);
            PropertyChangedEventManager.AddHandler(_digitalInPins, HasChanges_PropertyChanged, string.Empty);
            PropertyChangedEventManager.AddHandler(_currentOutViewModel1, HasChanges_PropertyChanged, string.Empty);
            PropertyChangedEventManager.AddHandler(_currentOutViewModel2, HasChanges_PropertyChanged, string.Empty);
            PropertyChangedEventManager.AddHandler(_currentOutViewModel3, HasChanges_PropertyChanged, string.Empty);
            PropertyChangedEventManager.AddHandler(_currentOutViewModel4, HasChanges_PropertyChanged, string.Empty);

            if (Log.IsDebugEnabled) Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Inits the input view model.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <returns></returns>
        protected virtual TempProcInputViewModel InitInputViewModel(byte channel)
        {
            return new TempProcInputViewModel(channel);
        }

        /// <summary>
        /// Inits the inputs view model.
        /// </summary>
        /// <returns></returns>
        protected virtual TempProcDigitalInViewModel InitDigitalInputsViewModel()
        {
            return new TempProcDigitalInViewModel();
        }

        /// <summary>
        /// Inits the outputs view model.
        /// </summary>
        /// <param name="_dataSources">The data sources.</param>
        /// <param name="_digitalInPins">The digital in pins.</param>
        /// <param name="cjcViewModel">The Cjc view model.</param>
        /// <returns></returns>
        protected virtual DigitalOutViewModel InitDigitalOutputsViewModel(
           List<IScalarMeasurement> _dataSources,
            TempProcDigitalInViewModel _digitalInPins,
            TempProcCJCViewModel cjcViewModel)
        {
            return new DigitalOutViewModel(_dataSources, _digitalInPins, cjcViewModel);
        }

        /// <summary>
        /// Inits the block addresses.
        /// </summary>
        private void InitBlockAddresses()
        {
            _ba_BasisInfo = new BlockAddress(
                BlockAddress.COMPONENT_METADATA,
                (byte)1,
                0);
            _ba_Header = new BlockAddress(
                BlockAddress.COMPONENT_BLOCK_HEADER,
                (byte)1,
                0);
            _ba_StatusManager = new BlockAddress(
                BlockAddress.COMPONENT_STATUSMANAGER,
                (byte)1,
                0);
            _ba_StatusManager_Module_NokValue = new BlockAddress(
                BlockAddress.COMPONENT_STATUSMANAGER,
                (byte)1,
                25);
            _ba_Led1 = new BlockAddress(
                BlockAddress.COMPONENT_DISPLAY,
                (byte)1,
                0);
            _ba_DataLogReq1 = new BlockAddress(
                BlockAddress.COMPONENT_DATA_LOG_REQ,
                (byte)1,
                0);
            _ba_DataLogReq2 = new BlockAddress(
                BlockAddress.COMPONENT_DATA_LOG_REQ,
                (byte)2,
                0);
        }

        /// <summary>
        /// Writes to container.
        /// </summary>
        /// <param name="config">The configuration.</param>
        public override void WriteToContainer(IDeviceConfig config)
        {
            if (Log.IsDebugEnabled) Log.Debug(">" + MethodBase.GetCurrentMethod().Name);

            var galvetoConfig = config as AbstractWendyConfig;
            AtgContainer container = null;
            if (galvetoConfig != null)
            {
                container = galvetoConfig.ConfigContainer;
            }

            WriteDataLogReqToContainer(container);
            WriteBasisInfoToContainer(container);
            WriteHeaderToContainer(container);
            WriteMetaDataToContainer(container);
            _basicModel.WriteToContainer(container);
            WriteStatusToContainer(container);
            WriteDisplaysToContainer(container);
            WriteSensorInToContainer(container);
            WriteCJCToContainer(container);
            CompositeViewModel.WriteToContainer(container);
            WriteDigitalOutToContainer(container, GetAvailableFunctions());
            WriteCurrentOutToContainer(container);
            WriteDigitalInToContainer(container);
            WriteStatusMetaDataToContainer(container, galvetoConfig);
            WriteSwFunctionsToMetaData(container);
            ProfileHelper.UpdateDataMetaDataUid(container);

            if (Log.IsDebugEnabled) Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Gets the available functions.
        /// </summary>
        /// <returns></returns>
        protected virtual List<DixonMonitorFunctionProperty> GetAvailableFunctions()
        {
            return null;
        }

        private void WriteMetaDataToContainer(AtgContainer configContainer)
        {
            var statusMetadata = ProfileHelper.GetStatusMetaData(configContainer);

            statusMetadata.SetElement(
                UIMetaDataPaths.CARD_INFO_FIELD_GROUP_NAME("C1") + ".TT",
                "lblChannel1");

            statusMetadata.SetElement(
                UIMetaDataPaths.CARD_INFO_FIELD_NAME("C1", "MM1") + ".TT",
                "lblMeasurement");
            statusMetadata.SetElement(
                UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C1", "MM1") + ".TT",
                PropertyHelper.GetEnumItemDisplayName(SensorInputModel1.Inputtype));
            statusMetadata.SetElement(
                "GUI.Channels.1.Measurement.TT",
                PropertyHelper.GetEnumItemDisplayName(SensorInputModel1.Inputtype));

            statusMetadata.SetElement(
                UIMetaDataPaths.CARD_INFO_FIELD_GROUP_NAME("C2") + ".TT",
                "lblChannel2");

            statusMetadata.SetElement(
                UIMetaDataPaths.CARD_INFO_FIELD_NAME("C2", "MM2") + ".TT",
                "lblMeasurement");
            statusMetadata.SetElement(
                UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C2", "MM2") + ".TT",
                PropertyHelper.GetEnumItemDisplayName(SensorInputModel2.Inputtype));
            statusMetadata.SetElement(
                "GUI.Channels.2.Measurement.TT",
                PropertyHelper.GetEnumItemDisplayName(SensorInputModel2.Inputtype));

            statusMetadata.SetElement(
                UIMetaDataPaths.CARD_INFO_FIELD_GROUP_NAME("C3") + ".TT",
                "lblChannel3");

            statusMetadata.SetElement(
              UIMetaDataPaths.CARD_INFO_FIELD_NAME("C3", "MM3") + ".TT",
              "lblMeasurement");
            statusMetadata.SetElement(
                UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C3", "MM3") + ".TT",
                PropertyHelper.GetEnumItemDisplayName(SensorInputModel3.Inputtype));
            statusMetadata.SetElement(
                "GUI.Channels.3.Measurement.TT",
                PropertyHelper.GetEnumItemDisplayName(SensorInputModel3.Inputtype));

            statusMetadata.SetElement(
                UIMetaDataPaths.CARD_INFO_FIELD_GROUP_NAME("C4") + ".TT",
                "lblChannel4");

            statusMetadata.SetElement(
                UIMetaDataPaths.CARD_INFO_FIELD_NAME("C4", "MM4") + ".TT",
                "lblMeasurement");
            statusMetadata.SetElement(
                UIMetaDataPaths.CARD_INFO_FIELD_VALUE("C4", "MM4") + ".TT",
                PropertyHelper.GetEnumItemDisplayName(SensorInputModel4.Inputtype));
            statusMetadata.SetElement(
                "GUI.Channels.4.Measurement.TT",
                PropertyHelper.GetEnumItemDisplayName(SensorInputModel4.Inputtype));

            HardwareState.AddCardInfo(statusMetadata, "Data");
            HardwareState.AddHWStateFields(statusMetadata, "Data");

            WriteConfigurationVersion(statusMetadata);

            ProfileHelper.SetStatusMetaData(configContainer, statusMetadata);
        }

        /// <summary>
        /// Writes the digital in configuration to container.
        /// </summary>
        /// <param name="configContainer">The configuration container.</param>
        private void WriteDigitalInToContainer(AtgContainer configContainer)
        {
            _digitalInPins.WriteToContainer(configContainer);
        }

        /// <summary>
        /// Writes the basis information1 to container.
        /// </summary>
        /// <param name="configContainer">The configuration container.</param>
        private void WriteBasisInfoToContainer(AtgContainer configContainer)
        {
            var basisInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);

            // Internal use for checks
            basisInfo.SetValue("Profile.Name", ProfileName);
            basisInfo.SetValue("Profile.Version", ProfileVersion);

            // Configuration version for GUI
            var assemblyInfo = new MyAssemblyInfo();
            basisInfo.SetValue("Profile.ConfigurationVersion", assemblyInfo.InformationalVersion);
        }

        /// <summary>
        /// Writes the status to container.
        /// </summary>
        /// <param name="configContainer">The configuration container.</param>
        private void WriteStatusToContainer(AtgContainer configContainer)
        {
            var state = new SystemStateConst();
            var statusManager = configContainer.GetBlock<StatusManager>(_ba_StatusManager);
            statusManager.Temperaturealarm = 70f;
            statusManager.Temperatureshutdown = 85f;

            // module state
            statusManager.Internalstate[8].Expectationvalue = 0;
            statusManager.Internalstate[8].Internalstatusmask =
                (int)GetModuleNOkMask();

            // temp warning active
            statusManager.Internalstate[15].Internalstatusmask = (int)state.TEMP_ALARM;
            statusManager.Internalstate[15].Expectationvalue = 0;
        }

        /// <summary>
        /// Gets the module n ok mask.
        /// </summary>
        /// <returns></returns>
        public virtual uint GetModuleNOkMask()
        {
            var state = new SystemStateConst();
            return 0u
                   | (uint)state.SW_ERR
                   | (uint)state.HW_ERR
                   | (uint)state.STATUS_NOT_OPERATIONAL
                   | (uint)state.TEMP_SHUTDOWN
                   | (uint)state.BYPASS
                   | (_sensorInputModel1.PropsAActive ? (uint)state._SENSOR_IDX1_NOK : 0u)
                   | (_sensorInputModel1.PropsBActive ? (uint)state._SENSOR_IDX2_NOK : 0u)
                   | (_sensorInputModel2.PropsAActive ? (uint)state._SENSOR_IDX3_NOK : 0u)
                   | (_sensorInputModel2.PropsBActive ? (uint)state._SENSOR_IDX4_NOK : 0u)
                   | (_sensorInputModel3.PropsAActive ? (uint)state._SENSOR_IDX5_NOK : 0u)
                   | (_sensorInputModel3.PropsBActive ? (uint)state._SENSOR_IDX6_NOK : 0u)
                   | (_sensorInputModel4.PropsAActive ? (uint)state._SENSOR_IDX7_NOK : 0u)
                   | (_sensorInputModel4.PropsBActive ? (uint)state._SENSOR_IDX8_NOK : 0u);
        }

        /// <summary>
        /// Writes the header to container.
        /// </summary>
        /// <param name="configContainer">The configuration container.</param>
        private void WriteHeaderToContainer(AtgContainer configContainer)
        {
            var headerBlock = configContainer.GetBlock<Header>(_ba_Header);
            headerBlock.Selectedapplicationtype = APPLICATION_TYPE_TEMP_PROC;
            headerBlock.Outputvalidtime_Sec = OUTPUT_VALID_TIME;
        }

        /// <summary>
        /// Writes the user info and one static linear gauge widget per numeric scalar source (as
        /// the Wendy temperature/process profile does). Off measurements and Off sources are
        /// excluded; a source that already has a widget is skipped.
        /// </summary>
        /// <param name="configContainer">The configuration container.</param>
        /// <param name="config">The configuration.</param>
        private void WriteStatusMetaDataToContainer(AtgContainer configContainer, IDeviceConfig config)
        {
            BsonDocument metaData = ProfileHelper.GetStatusMetaData(configContainer);
            WendyProfileModule.BasicMetaData.CardInfoMetaData.WriteUserInfoToContainer(metaData, config);

            // UIOrder is 130 plus IDX_DOUT_COKS for sources whose name ends in "A", otherwise 30,
            // plus the running counter.
            int uiOrderOffset = 130;

            int miscCnt = 1;
            foreach (IScalarMeasurement scalarMeasurement in _dataSources.Where(d => !(d is IScalarMeasurementOff)))
            {
                foreach (NumericScalarSource scalarSource in scalarMeasurement.ScalarSources.OfType<NumericScalarSource>().Where(n => !(n is OffScalarSource)))
                {
                    var widgetPath = scalarMeasurement.MetaDataGuiPath + ".Widgets";

                    var widgets = metaData.GetElement(widgetPath) as BsonNode;
                    if (widgets != null && widgets.Elements.Exists(e => UIMetaDataPaths.GetDataSrcNameFromWidgetName(e.ElementName) == scalarSource.Name))
                    {
                        continue;
                    }

                    var miscPath = widgetPath + "." + UIMetaDataPaths.GetWidgetName(scalarSource.Name, "LinGaugeStatic", "MISC" + miscCnt.ToString());

                    metaData.SetElement(miscPath + ".UIType.Name.C", "LinGaugeStatic");
                    metaData.SetElement(miscPath + ".UIType.Version.C", 1);
                    metaData.SetElement(miscPath + ".UIPriority.C", 2);
                    metaData.SetElement(miscPath + ".UIOrder.C", uiOrderOffset + (scalarSource.Name.EndsWith("A") ? IDX_DOUT_COKS : 30) + miscCnt);

                    metaData.SetElement(miscPath + ".Name.TT", scalarSource.DisplayNameStringId);
                    metaData.SetElement(miscPath + ".MeasRangeMax.C", scalarSource.RangeMax);
                    metaData.SetElement(miscPath + ".MeasRangeMin.C", scalarSource.RangeMin);
                    metaData.SetElement(miscPath + ".Value.DS", scalarSource.ValueSource);

                    metaData.SetElement(miscPath + ".StartValue.C", scalarSource.RangeMin);
                    metaData.SetElement(miscPath + ".Value.S", (float)scalarSource.Scale);
                    metaData.SetElement(miscPath + ".Unit.C", scalarSource.UnitId);

                    metaData.SetElement($"{miscPath}.COK.DS", scalarMeasurement.MeasurementNotOkBlockDataSource);

                    miscCnt++;
                }
            }

            ProfileHelper.SetStatusMetaData(configContainer, metaData);
        }

        /// <summary>
        /// Writes the displays to container.
        /// </summary>
        /// <param name="configContainer">The configuration container.</param>
        private void WriteDisplaysToContainer(AtgContainer configContainer)
        {
            var state = new LEDStateConst();
            var ledBlock = configContainer.GetBlock<Display>(_ba_Led1);
            ledBlock.Defaultledpattern = state._LED_CHAN_ON;
            ledBlock.Ledout[0].Ledpattern = state._LED_CHAN_BLINK_FAST;
            ledBlock.Ledout[0].Datasource = BA_TemperaturAlarm;
            ledBlock.Ledout[2].Ledpattern = state._LED_CHAN_OFF;
            ledBlock.Ledout[2].Datasource = _ba_StatusManager_Module_NokValue;
        }

        /// <summary>
        /// Writes the sensor in to container.
        /// </summary>
        /// <param name="configContainer">The configuration container.</param>
        private void WriteSensorInToContainer(AtgContainer configContainer)
        {
            var compMask = (uint)0;
            var compSrc = string.Empty;
            byte channelNo;
            var scalarsource = _cjcViewModel.SelectedDataSource?.Item1 as TempProcInputSubCh;
            if (scalarsource != null)
            {
                channelNo = scalarsource.ChannelNo;
                compSrc = channelNo.ToString() + scalarsource.SubCh;
                channelNo = scalarsource.ChannelNo;

                switch (channelNo)
                {
                    case 2:
                        compMask = _sensorInputModel2.GetChannelNOkMask(4);
                        break;

                    case 3:
                        compMask = _sensorInputModel3.GetChannelNOkMask(6);
                        break;

                    case 4:
                        compMask = _sensorInputModel4.GetChannelNOkMask(8);
                        break;

                    default:
                        compMask = _sensorInputModel1.GetChannelNOkMask(2);
                        break;
                }
            }

            _sensorInputModel1.WriteToContainer(configContainer, compMask, compSrc);
            _sensorInputModel2.WriteToContainer(configContainer, compMask, compSrc);
            _sensorInputModel3.WriteToContainer(configContainer, compMask, compSrc);
            _sensorInputModel4.WriteToContainer(configContainer, compMask, compSrc);
        }

        /// <summary>
        /// Writes the CJC to container.
        /// </summary>
        /// <param name="configContainer">The configuration container.</param>
        private void WriteCJCToContainer(AtgContainer configContainer)
        {
            _cjcViewModel.WriteToContainer(configContainer);
        }

        /// <summary>
        /// Writes the digital out to container.
        /// </summary>
        /// <param name="configContainer">The configuration container.</param>
        /// <param name="allAvailableFunctions">All available functions.</param>
        private void WriteDigitalOutToContainer(AtgContainer configContainer, List<DixonMonitorFunctionProperty> allAvailableFunctions)
        {
            _digitalOutViewModel.WriteToContainer(configContainer, allAvailableFunctions);
        }

        /// <summary>
        /// Writes the current outputs to container.
        /// </summary>
        /// <param name="configContainer">The configuration container.</param>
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
        /// Sets the SRC information.
        /// </summary>
        /// <param name="currentOut">The current out.</param>
        /// <param name="channelBase">The channel base.</param>
        private void SetSrcInfo(TempProcAnalogOutputViewModel currentOut, ChannelEnum channelBase)
        {
            if (((IMeasurement)currentOut.SelectedFeeder).MeasureChannel != channelBase)
            {
                currentOut.SrcInfo = ((int)channelBase).ToString();
            }
            else
            {
                currentOut.SrcInfo = string.Empty;
            }
        }

        /// <summary>
        /// Writes the data log req to container.
        /// </summary>
        /// <param name="configContainer">The configuration container.</param>
        private void WriteDataLogReqToContainer(AtgContainer configContainer)
        {
            var dataLogEvent = configContainer.GetBlock<DataLogReq>(_ba_DataLogReq1);
            var dataLogAlarm = configContainer.GetBlock<DataLogReq>(_ba_DataLogReq2);

            DataLogReqHelper.SetDataLogReq(dataLogEvent,
                new BlockAddress(BlockAddress.COMPONENT_MEASUREMENT, (byte)1,
                    (short)3));
            DataLogReqHelper.SetDataLogReq(dataLogAlarm,
                new BlockAddress(BlockAddress.COMPONENT_MEASUREMENT, (byte)2,
                    (short)3));
        }

        #region Container -> Profile

        /// <summary>
        /// Readings from container.
        /// </summary>
        /// <param name="config">The configuration.</param>
        public override void ReadFromContainer(IDeviceConfig config)
        {
            Log.Info("ReadFromContainer");
            if (Log.IsDebugEnabled) Log.Debug(">" + MethodBase.GetCurrentMethod().Name);

            var galvetoConfig = config as AbstractWendyConfig;
            AtgContainer configContainer = null;
            if (galvetoConfig != null)
            {
                configContainer = galvetoConfig.ConfigContainer;
            }

            ReadDataLogRequestFromContainer(configContainer);
            ReadBasisInfoFromContainer(configContainer);
            ReadHeaderFromContainer(configContainer);
            _basicModel.ReadFromContainer(configContainer);
            ReadSensorInFromContainer(configContainer);
            ReadStatusFromContainer(configContainer);
            ReadDisplayFromContainer(configContainer);
            CompositeViewModel.ReadFromContainer(configContainer);
            ReadCJCFromContainer(configContainer);
            ReadDigitalOutFromContainer(configContainer);
            ReadCurrentOutFromContainer(configContainer);
            ReadDigitalInFromContainer(configContainer);
        }

        /// <summary>
        /// Reads the digital in configuration from container.
        /// </summary>
        /// <param name="configContainer">The configuration container.</param>
        private void ReadDigitalInFromContainer(AtgContainer configContainer)
        {
            _digitalInPins.ReadFromContainer(configContainer);
        }

        /// <summary>
        /// Reads the basis information from container.
        /// </summary>
        /// <param name="configContainer">The configuration container.</param>
        /// <exception cref="ProfileConstandException">BasisInfo.Profile.Name</exception>
        /// <exception cref="ProfileConstandException">MetaDataPaths.ProfileVersionPath</exception>
        private void ReadBasisInfoFromContainer(AtgContainer configContainer)
        {
            var basisInfo = configContainer.GetBlock<BasisInfo>(_ba_BasisInfo);
            if (basisInfo.PathExist("Profile.Name"))
            {
                if (basisInfo.GetValue<string>("Profile.Name") != ProfileName)
                    throw new ProfileConstandException("MetaDataPaths.ProfileNamePath");
            }
            else
            {
                throw new ProfileLoadException("Profile name missing: " + ProfileName);
            }

            if (basisInfo.PathExist("Profile.Version"))
            {
                var version = basisInfo.GetValue<string>("Profile.Version");
                if (!IsValidProfileVersion(version))
                    throw new ProfileConstandException("MetaDataPaths.ProfileVersionPath");
            }
            else
            {
                throw new ProfileLoadException("Profile version missing: " + ProfileVersion);
            }
        }

        /// <summary>
        /// Determines whether [is valid profile version] [the specified version].
        /// </summary>
        /// <param name="version">The version.</param>
        /// <returns>
        /// 	<c>true</c> if [is valid profile version] [the specified version]; otherwise, <c>false</c>.
        /// </returns>
        public virtual bool IsValidProfileVersion(string version)
        {
            if (version == PROFILE_VERSION_0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads the header from container.
        /// </summary>
        /// <param name="configContainer">The configuration container.</param>
        /// <exception cref="ProfileConstandException">Header.Applicationtype</exception>
        private void ReadHeaderFromContainer(AtgContainer configContainer)
        {
            var headerBlock = configContainer.GetBlock<Header>(_ba_Header);
            if (headerBlock.Selectedapplicationtype != APPLICATION_TYPE_TEMP_PROC)
                throw new ProfileConstandException("Header.Applicationtype");
            if (headerBlock.Outputvalidtime_Sec != OUTPUT_VALID_TIME)
                throw new ProfileConstandException("Header.Outputvalidtime_Sec");
        }

        /// <summary>
        /// Reads the sensor in from container.
        /// </summary>
        /// <param name="configContainer">The configuration container.</param>
        private void ReadSensorInFromContainer(AtgContainer configContainer)
        {
            _sensorInputModel1.ReadFromContainer(configContainer);
            _sensorInputModel2.ReadFromContainer(configContainer);
            _sensorInputModel3.ReadFromContainer(configContainer);
            _sensorInputModel4.ReadFromContainer(configContainer);
        }

        /// <summary>
        /// Reads the CJC from container.
        /// </summary>
        /// <param name="configContainer">The configuration container.</param>
        private void ReadCJCFromContainer(AtgContainer configContainer)
        {
            _cjcViewModel.ReadFromContainer(configContainer);
        }

        /// <summary>
        /// Reads the digital out from container.
        /// </summary>
        /// <param name="configContainer">The configuration container.</param>
        private void ReadDigitalOutFromContainer(AtgContainer configContainer)
        {
            _digitalOutViewModel.ReadFromContainer(configContainer);
        }

        /// <summary>
        /// Reads the current out from container.
        /// </summary>
        /// <param name="configContainer">The configuration container.</param>
        private void ReadCurrentOutFromContainer(AtgContainer configContainer)
        {
            _currentOutViewModel1.ReadFromContainer(configContainer);
            _currentOutViewModel2.ReadFromContainer(configContainer);
            _currentOutViewModel3.ReadFromContainer(configContainer);
            _currentOutViewModel4.ReadFromContainer(configContainer);
        }

        /// <summary>
        /// Reads the data log request from container.
        /// </summary>
        /// <param name="configContainer">The configuration container.</param>
        private void ReadDataLogRequestFromContainer(AtgContainer configContainer)
        {
            var dataLogEvent = configContainer.GetBlock<DataLogReq>(_ba_DataLogReq1);
            var dataLogAlarm = configContainer.GetBlock<DataLogReq>(_ba_DataLogReq2);

            DataLogReqHelper.CheckDataLogReq(dataLogEvent,
                new BlockAddress(BlockAddress.COMPONENT_MEASUREMENT, (byte)1,
                    (short)3));
            DataLogReqHelper.CheckDataLogReq(dataLogAlarm,
                new BlockAddress(BlockAddress.COMPONENT_MEASUREMENT, (byte)2,
                    (short)3));
        }

        /// <summary>
        /// Reads the status from container.
        /// </summary>
        /// <param name="configContainer">The configuration container.</param>
        private void ReadStatusFromContainer(AtgContainer configContainer)
        {
            if (ProfileHelper.checkInactive())
                    return;
            var state = new SystemStateConst();
            var statusManager = configContainer.GetBlock<StatusManager>(_ba_StatusManager);
        }

        /// <summary>
        /// Reads the display from container.
        /// </summary>
        /// <param name="configContainer">The configuration container.</param>
        private void ReadDisplayFromContainer(AtgContainer configContainer)
        {
            if (ProfileHelper.checkInactive()) return;
            var state = new LEDStateConst();
            var ledBlock = configContainer.GetBlock<Display>(_ba_Led1);
            if (ledBlock.Defaultledpattern != state._LED_CHAN_ON)
            {
                throw new ProfileConstandException("led1.Defaultledpattern");
            }

            if (ledBlock.Ledout[2].Ledpattern != state._LED_CHAN_OFF)
            {
                throw new ProfileConstandException("led1.Ledout[LED_PRIORITY_HIGH].Ledpattern");
            }

            if (ledBlock.Ledout[2].Datasource != _ba_StatusManager_Module_NokValue)
            {
                throw new ProfileConstandException("led1.Ledout[LED_PRIORITY_HIGH].Datasource");
            }
        }

        #endregion Container -> Profile

        /// <summary>
        /// Creates the new default configuration.
        /// </summary>
        /// <returns></returns>
        public override IDeviceConfig CreateNewDefaultConfig()
        {
            return new WendyConfig()
            {
                ConfigContainer = new AtgContainer
                {
                    Index = 1
                }
            };
        }

        /// <summary>
        /// Handles the PropertyChanged event of the velneriaProfile control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void HasChanges_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HasChanges")
            {
                RaisePropertyChanged("HasChanges");
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has changes.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has changes; otherwise, <c>false</c>.
        /// </value>
        public override bool HasChanges
        {
            get
            {
                return _basicModel.HasChanges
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
                           || _compositeViewModel.HasChanges;
            }
        }

        /// <summary>
        /// Creates the configuration groups.
        /// </summary>
        /// <returns></returns>
        protected override IEnumerable<ProfileConfigGroup> CreateConfigGroups()
        {
            if (Log.IsDebugEnabled) Log.Debug(">" + MethodBase.GetCurrentMethod().Name);
            IEnumerable<ProfileConfigGroup> configGroups = new List<ProfileConfigGroup>();
            configGroups = configGroups.Concat(_basicModel.ConfigGroups);
            configGroups = configGroups.Concat(_sensorInputModel1.ConfigGroups);
            configGroups = configGroups.Concat(_sensorInputModel2.ConfigGroups);
            configGroups = configGroups.Concat(_sensorInputModel3.ConfigGroups);
            configGroups = configGroups.Concat(_sensorInputModel4.ConfigGroups);
            configGroups = configGroups.Concat(_cjcViewModel.ConfigGroups);
            configGroups = configGroups.Concat(_compositeViewModel.ConfigGroups);
            configGroups = configGroups.Concat(_digitalOutViewModel.ConfigGroups);
            configGroups = configGroups.Concat(_digitalInPins.ConfigGroups);

            _digitalInPins.ConfigGroups.First();

            configGroups = configGroups.Concat(_currentOutViewModel1.ConfigGroups);
            configGroups = configGroups.Concat(_currentOutViewModel2.ConfigGroups);
            configGroups = configGroups.Concat(_currentOutViewModel3.ConfigGroups);
            configGroups = configGroups.Concat(_currentOutViewModel4.ConfigGroups);

            if (Log.IsDebugEnabled) Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
            return configGroups;
        }

        #region factory handling

        /// <summary>
        /// Strips the name of the parameter.
        /// </summary>
        /// <param name="paraName">Name of the para.</param>
        /// <returns></returns>
        private string StripParamName(string paraName)
        {
            var returnString = paraName;
            if (returnString.Contains("."))
            {
                returnString = returnString.Substring(returnString.LastIndexOf('.') + 1);
            }

            return returnString;
        }

        /// <summary>
        /// Sets a parameter for AFM.
        /// </summary>
        /// <param name="paraName">The parameter name. The name can be looked up via the
        /// Parameters to File command.</param>
        /// <param name="value">See Profile documentation.</param>
        /// <exception cref="Exception">
        /// Unknown parameter or invalid value.
        ///</exception>
        private void SetParameter(string paraName, object value)
        {
            var choice = (string)value;
            var func = (TempProcFunctionProperty)DigitalInPins.AllAvailableFunctions.First(x => x.DisplayName == StripParamName(paraName));
            if (func != null)
            {
                func.UseDin1 = false;
                func.UseDin2 = false;
                func.UseOff = false;

                switch (choice)
                {
                    case "DIn 1":
                        func.UseDin1 = true;
                        break;

                    case "DIn 2":
                        func.UseDin2 = true;
                        break;

                    case "Unused":
                        func.UseOff = true;
                        break;

                    default:
                        throw new Exception(choice + " unknown!");
                }
            }
            else
                throw new Exception("Function '" + paraName + "' unknown!");
        }

        /// <summary>
        /// Gets a parameter from being provider..
        /// </summary>
        /// <param name="paraName">The parameter name. The name can be looked up via the
        /// Parameters to File command.</param>
        /// <returns>See profile documentation.</returns>
        /// <exception cref="Exception">Unknown parameter.</exception>
        private object GetParameter(string paraName)
        {
            var strippedParameterName = StripParamName(paraName);
            var func = (TempProcFunctionProperty)DigitalInPins.AllAvailableFunctions.First(x => x.DisplayName == strippedParameterName);
            if (func != null)
            {
                if (func.UseDin1) return "DIn 1";
                if (func.UseDin2) return "DIn 2";
                {
                    return "Unused";
                }
            }

            throw new Exception("Function '" + paraName + "' unknown!");
        }

        /// <summary>
        /// Gets the parameter values.
        /// </summary>
        /// <param name="paraName">Name of the para.</param>
        /// <returns></returns>
        private List<string> GetParameterValues(string paraName)
        {
            var returnList = new List<string>();

            for (var i = 1; i <= 2; i++)
            {
                returnList.Add("DIn " + i);
            }

            returnList.Add("Unused");

            return returnList;
        }

        #endregion factory handling

        /// <summary>
        /// Gets the name of the profile.
        /// </summary>
        /// <value>
        /// The name of the profile.
        /// </value>
        public override string ProfileName
        {
            get { return PROFILE_NAME; }
        }

        /// <summary>
        /// Gets the profile version.
        /// </summary>
        /// <value>
        /// The profile version.
        /// </value>
        public override string ProfileVersion
        {
            get { return PROFILE_VERSION_0; }
        }

        /// <summary>
        /// Changes the last change of a view model.
        /// </summary>
        public override void SetHasChanges()
        {
            _basicModel.LastChange = DateAndTimeFormater.CurrentDisplayDateTime(DateTimeFormatEnum.DateAndTime);
        }

        /// <summary>
        /// Gets the name of the report profile.
        /// </summary>
        /// <returns></returns>
        protected override string GetReportProfileNames()
        {
            return (i18nManager.GetResourceDictionary("SharedDictionaries_Gobal")["lblTempProcProfileName"] as string);
        }

        protected override string GetReportProfileId()
        {
            return "lblRptProfiles";
        }
    }
}
