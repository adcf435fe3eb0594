using System.Collections.Generic;
using System.Linq;
using BsonParser;
using WendyProfileModule.Interfaces;
using CommonUIInterface.I18n;
using Prism.Mvvm;
using CommonUIInterfaces.I18n;
using CommonServiceLocator;
using CommonDeviceInterface.ComponentsDatabase;
using CommonDeviceInterface.Profile;
using log4net;
using System.Reflection;
using DravaRia.AtgCommunication;

namespace GalveTo.Profile
{
    /// <summary>
    /// One sub-input (SubCh) of a numbered channel, exposing range, sensor, unit, status signal
    /// addresses and CJC sources for the configuration screens.
    /// </summary>
    public class TempProcInputSubCh : BindableBase, IScalarMeasurement, ICJCMeasurement, IDigitalOutNameSettings
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private BlockAddress _ba_StatusManager_OkValue;
        private BlockAddress _ba_StatusManager_NokValue;
        private BlockAddress _ba_StatusManager_DelayedOkValue;
        private BlockAddress _ba_StatusManager_DelayedNokValue;

        public byte ChannelNo { get; private set; }
        public char SubCh { get; private set; }
        /// <summary>
        /// Resolved from the service locator when the object is built, so the container must
        /// already be configured before any instance is created.
        /// </summary>
        private Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
        public IEnumerable<AbstractScalarSource> _scalarSources = new List<AbstractScalarSource>();
        List<NumericScalarSource> _cjcSources = new List<NumericScalarSource>();
        List<NumericScalarSource> _cjcTargets = new List<NumericScalarSource>();

        public TempProcInputSubCh(byte _channelNo, char _subCh)
        {
            ChannelNo = _channelNo;
            SubCh = _subCh;
        }

        private InputType _Inputtype = InputType.OFF;
        /// <summary>
        /// No change notification is raised here, so bindings do not refresh when the input type is
        /// set; ParamsList depends on this value.
        /// </summary>
        public InputType Inputtype { get => _Inputtype; set => _Inputtype = value; }

        private float _startProcessValue;

        public float StartProcessValue
        {
            get => _startProcessValue;
            set
            {
                this._startProcessValue = value;
                RaisePropertyChanged("StartProcessValue");
            }
        }
        private float _endProcessValue;

        public float EndProcessValue
        {
            get => _endProcessValue;
            set
            {
                this._endProcessValue = value;
                RaisePropertyChanged("EndProcessValue");
            }
        }
        public TemperatureSensor _selectedSensor;

        public TemperatureSensor SelectedSensor
        {
            get => _selectedSensor;
            set
            {
                this._selectedSensor = value;
                RaisePropertyChanged("SelectedSensor");
            }
        }

        private UnitWrapper _processUnit;

        public UnitWrapper ProcessUnit
        {
            get => this._processUnit;
            set
            {
                this._processUnit = value;
                this.RaisePropertyChanged("ProcessUnit");
            }
        }

        /// <summary>
        /// Channel numbers outside 1 to 4 fall back to channel 1's path, so an invalid number
        /// silently reads channel 1 metadata.
        /// </summary>
        public string MetaDataGuiPath
        {
            get
            {
                switch (this.ChannelNo)
                {
                    case 1:
                        return "GUI.Channels.1";
                    case 2:
                        return "GUI.Channels.2";
                    case 3:
                        return "GUI.Channels.3";
                    case 4:
                        return "GUI.Channels.4";
                    default:
                        return "GUI.Channels.1";
                }
            }
        }

        /// <summary>
        /// Same fallback as MetaDataGuiPath: any number other than 1 to 4 maps to "Data.Channel1".
        /// </summary>
        public string MetaDataDataPath
        {
            get
            {
                switch (this.ChannelNo)
                {
                    case 1:
                        return "Data.Channel1";
                    case 2:
                        return "Data.Channel2";
                    case 3:
                        return "Data.Channel3";
                    case 4:
                        return "Data.Channel4";
                    default:
                        return "Data.Channel1";
                }
            }
        }

        private BlockDataSource _measurementNotOkBlockDataSource;

        public BlockDataSource MeasurementNotOkBlockDataSource
        {
            get => _measurementNotOkBlockDataSource;
            set => _measurementNotOkBlockDataSource = value;
        }

        public BlockAddress MeasurementNotOkSource
        {
            get => _ba_StatusManager_NokValue;
            set => _ba_StatusManager_NokValue = value;
        }

        public BlockAddress MeasurementDelayedNotOkSource
        {
            get => this._ba_StatusManager_DelayedNokValue;
            set => _ba_StatusManager_DelayedNokValue = value;
        }

        public BlockAddress MeasurementOkSource
        {
            get => _ba_StatusManager_OkValue;
            set => _ba_StatusManager_OkValue = value;
        }

        public BlockAddress MeasurementDelayedOkSource
        {
            get => _ba_StatusManager_DelayedOkValue;
            set => _ba_StatusManager_DelayedOkValue = value;
        }

        /// <summary>
        /// This input has no additional OK signal, so it always reports null.
        /// </summary>
        public BlockAddress AdditionalMeasurementOkSource => null;

        private string _displayName;

        public string DisplayName
        {
            get => this._displayName;
            set
            {
                this._displayName = value;
                this.RaisePropertyChanged("DisplayName");
            }
        }

        /// <summary>
        /// The resource under MeasurementKey is used as a format string with the channel number as
        /// {0}; a missing key gives a null format and string.Format throws.
        /// </summary>
        public string MeasurementDisplayName => string.Format(i18nManager.GetResourceDictionary("GalveTo")[this.MeasurementKey] as string, this.ChannelNo);

        public string MeasurementKey => "lblTempProcCh";

        public string Name => $"Channel {this.ChannelNo}";

        public IEnumerable<AbstractScalarSource> ScalarSources
        {
            get => this._scalarSources;
            set
            {
                this._scalarSources = value;
                this.RaisePropertyChanged("ScalarSources");
            }
        }

        /// <summary>
        /// Like the metadata paths, unknown channel numbers map to Channel1.
        /// </summary>
        public ChannelEnum MeasureChannel
        {
            get
            {
                switch (this.ChannelNo)
                {
                    case 1:
                        return ChannelEnum.Channel1;
                    case 2:
                        return ChannelEnum.Channel2;
                    case 3:
                        return ChannelEnum.Channel3;
                    case 4:
                        return ChannelEnum.Channel4;
                    default:
                        return ChannelEnum.Channel1;
                }
            }
        }

        /// <summary>
        /// The assigned sequence is copied to a list, so later changes to the caller's collection
        /// are not seen; a null value throws.
        /// </summary>
        public IEnumerable<NumericScalarSource> CJCSources
        {
            get => this._cjcSources;
            set
            {
                this._cjcSources = value.ToList();
                this.RaisePropertyChanged("CJCSources");
            }
        }

        public IEnumerable<NumericScalarSource> CJCTargets
        {
            get => this._cjcTargets;
            set
            {
                this._cjcTargets = value.ToList();
                this.RaisePropertyChanged("CJCTargets");
            }
        }

        /// <summary>
        /// Format key for digital output names; ParamsList supplies its arguments.
        /// </summary>
        public string I18NKey => "lblDout_X_Ch_YZ";
        /// <summary>
        /// Thermocouple types pass channel and sub-channel (e.g. 3 and 'A'); RTD, process and off
        /// pass only the channel; any other type passes no arguments.
        /// </summary>
        public IEnumerable<object> ParamsList
        {
            get
            {
                switch (Inputtype)
                {
                    case InputType.TC_TC:
                    case InputType.TC_RTD:
                        return new List<object>() { ChannelNo, SubCh };
                    case InputType.RTD:
                    case InputType.PROCESS:
                    case InputType.OFF:
                        return new List<object>() { ChannelNo };
                    default:
                        return new List<object>();
                }
            }
        }
    }
}
