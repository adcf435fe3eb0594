/*
 * Holds the delta-RPM detection settings for one feeder speed channel: a trigger window (min/max
 * RPM) and the positive and negative deltas, all as whole RPM. The values are shown in the UI
 * through attributes, and the validator properties derive each value's allowed range from the
 * others and from the channel's maximum speed. A change detector compares the four values with a
 * snapshot to drive HasChanges. WriteToContainer stores them ×1000 in the channel's delta
 * detection block and, only when the channel is active, wires the alarm event and GUI status
 * metadata. ReadFromContainer divides by 1000 and takes the loaded values as the new snapshot.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.Speed;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Profile;
using Prism.Mvvm;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using WendyProfileModule;
using WendyProfilModule.Groups;
using DravaRia.AtgCommunication;
using BsonParser;
using WendyProfileModule.Common;
using GenericUIModule.WidgetDescription;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using System.Reflection;

namespace CommonProfileModule.ProfileZalmevan2.Speed
{
    [I18N("CommonProfileModule")]
    public class DeltaRPMViewModel : BindableBase, WendyBaseInterface.WendyProfile.IResetCustomSetting
    {
        protected static readonly log4net.ILog Log =
            log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        protected ChangeDetector<DeltaRPMViewModel> _changeDetector;
        protected AbstractSpeedMeasurementViewModel feederMeasurement;
        protected Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
        protected List<ProfileConfigGroup> _configGroups = new List<ProfileConfigGroup>();

        private bool _hasChanges;
        /// <summary>
        /// Defaults before clamping: the window is 2800..3200 RPM and both deltas are 50 RPM.
        /// </summary>
        private int _minTriggerRange = 2800;
        private int _maxTriggerRange = 3200;
        private int _posDelta = 50;
        private int _negDelta = 50;

        #region ctor

        /// <summary>
        /// initMinMaxValues must run before InitChangeDetector, so a clamped maximum becomes part
        /// of the original snapshot and does not count as a user change. The weak-event handlers
        /// re-notify the four settings whenever the channel's maximum speed or off state changes.
        /// </summary>
        public DeltaRPMViewModel(AbstractSpeedMeasurementViewModel _feederMeasurement)
        {
            feederMeasurement = _feederMeasurement;
            initMinMaxValues();
            PropertyChangedEventManager.AddHandler(feederMeasurement, Measurement_PropertyChanged, nameof(feederMeasurement.Maximumspeed));
            PropertyChangedEventManager.AddHandler(feederMeasurement, Measurement_PropertyChanged, nameof(feederMeasurement.ChannelOff));
            InitChangeDetector();
        }

        /// <summary>
        /// Only lowers the maximum, never raises it. With Maximumspeed 3000 the default 3200
        /// becomes 3000; with 4000 it stays 3200. The handler is called with null arguments just to
        /// push the notifications, because it ignores both parameters.
        /// </summary>
        private void initMinMaxValues()
        {
            if (_maxTriggerRange > feederMeasurement.Maximumspeed)
            {
                _maxTriggerRange = feederMeasurement.Maximumspeed;
                Measurement_PropertyChanged(null, null);
            }
        }

        /// <summary>
        /// Raises change notifications for all four settings no matter which measurement property
        /// changed, so bindings re-read them.
        /// </summary>
        private void Measurement_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RaisePropertyChanged(nameof(MinTriggerRange));
            RaisePropertyChanged(nameof(MaxTriggerRange));
            RaisePropertyChanged(nameof(PosDelta));
            RaisePropertyChanged(nameof(NegDelta));

        }

        #endregion ctor

        #region Private methods

        /// <summary>
        /// Records the current four values as originals, so HasChanges becomes true only after they
        /// differ from that snapshot. ReadFromContainer takes the loaded values as new originals.
        /// </summary>
        private void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<DeltaRPMViewModel>(this);
            // The detector reports its result through this delegate, so the HasChanges setter and
            // its notification run on every evaluation.
            _changeDetector.SetHasChanges = x => HasChanges = x;
            _changeDetector.Add(x => x.MinTriggerRange);
            _changeDetector.Add(x => x.MaxTriggerRange);
            _changeDetector.Add(x => x.PosDelta);
            _changeDetector.Add(x => x.NegDelta);
            _changeDetector.SetOriginals();
        }

        #endregion Private methods

        #region IHasChanges

        public bool HasChanges
        {
            get
            {
                return _hasChanges;
            }
            // Notifies only on an actual transition, so repeated evaluations with the same result
            // raise nothing.
            protected set
            {
                if (_hasChanges != value)
                {
                    _hasChanges = value;
                    RaisePropertyChanged(nameof(HasChanges));
                }
            }
        }

        #endregion IHasChanges

        #region Groups

        protected virtual void InitConfigGroups()
        {
            _configGroups = new List<ProfileConfigGroup>();
            // A single group is built, tied to the measurement's channel number and to the label
            // chosen by DisplayNameId.
            var deltaGroup = new WendyDavConfigGroup(this, "^Delta$", "^Delta_O$", "CommonProfileModule",DisplayNameId ,colIndex: OverviewColumn.None, channel:(ChannelEnum)feederMeasurement.ChannelNo, type: GroupType.Undefined);
            _configGroups.Add(deltaGroup);
        }

        /// <summary>
        /// Channel 1 gets lblDelta1, and every other channel number gets lblDelta2.
        /// </summary>
        protected virtual string DisplayNameId
        {
            get
            {
                if(feederMeasurement.ChannelNo == 1)
                {
                    return "lblDelta1";
                }
                return "lblDelta2";
            }
        }

        /// <summary>
        /// Always false here; IsActive uses it to disable channel 2 when a subclass returns true.
        /// </summary>
        protected virtual bool IsRedundant
        {
            get
            {
                return false;
            }
        }

        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get
            {
                // Lazy build: the list is rebuilt whenever it is null or empty, so an override
                // that adds no group would rebuild it on every read.
                if (_configGroups == null || _configGroups.Count() == 0)
                {
                    InitConfigGroups();
                }
                return _configGroups;
            }
        }

        #endregion Groups

        #region properties

        /// <summary>
        /// Order 20 places this after MaxTriggerRange (Order 10). The "!" bounds name the validator
        /// properties below, so the limits move as the other values change.
        /// </summary>
        [DisplayName("lblMinTriggerRange")]
        [Description("ttMinTriggerRange")]
        [Group("Delta")]
        [Unit("unit_rotations_per_minute", "false")]
        [Order(20)]
        [RangeValidator(Min = "1", Max = "!GetMinTriggerRangeMax")]
        [Important(true)]
        [Active("!IsActive")]
        public int MinTriggerRange
        {
            get
            {
                return _minTriggerRange;
            }
            set
            {
                // Setters neither compare nor clamp; they store any value and always notify,
                // leaving range checks to the attributes.
                _minTriggerRange = value;
                RaisePropertyChanged(nameof(MinTriggerRange));
            }
        }

        [DisplayName("lblMaxTriggerRange")]
        [Description("ttMaxTriggerRange")]
        [Group("Delta")]
        [Unit("unit_rotations_per_minute", "false")]
        [Order(10)]
        [RangeValidator(Min = "!GetMaxTriggerRangeMin", Max = "!GetMaxTriggerRangeMax")]
        [Important(true)]
        [Active("!IsActive")]
        public int MaxTriggerRange
        {
            get
            {
                return _maxTriggerRange;
            }
            set
            {
                _maxTriggerRange = value;
                RaisePropertyChanged(nameof(MaxTriggerRange));
            }
        }

        [DisplayName("lblPosDelta")]
        [Description("ttPosDelta")]
        [Group("Delta")]
        [Unit("unit_rotations_per_minute", "false")]
        [Order(30)]
        [RangeValidator(Min = "1", Max = "!GetPosDeltaMax")]
        [Active("!IsActive")]
        public int PosDelta
        {
            get
            {
                return _posDelta;
            }
            set
            {
                _posDelta = value;
                RaisePropertyChanged(nameof(PosDelta));
            }
        }

        [DisplayName("lblNegDelta")]
        [Description("ttNegDelta")]
        [Group("Delta")]
        [Unit("unit_rotations_per_minute", "false")]
        [Order(40)]
        [RangeValidator(Min = "1", Max = "!GetNegDeltaMax")]
        [Active("!IsActive")]
        public int NegDelta
        {
            get
            {
                return _negDelta;
            }
            set
            {
                _negDelta = value;
                RaisePropertyChanged(nameof(NegDelta));
            }
        }

        #endregion properties

        #region validators

        /// <summary>
        /// Both deltas share the same cap: window width minus one, at least 1. For example, max
        /// 3200 and min 2800 give 399, and max 2801 with min 2800 gives 1.
        /// </summary>
        public int GetNegDeltaMax
        {
            get
            {
                return Math.Max(MaxTriggerRange - MinTriggerRange - 1, 1);
            }
        }

        public int GetPosDeltaMax
        {
            get
            {
                return Math.Max(MaxTriggerRange - MinTriggerRange - 1, 1);
            }
        }

        /// <summary>
        /// Together with GetMinTriggerRangeMax this keeps min &lt; max. With min 2800, the maximum
        /// must be at least 2801; with max 3200, the minimum may be at most 3199.
        /// </summary>
        public int GetMaxTriggerRangeMin
        {
            get
            {
                return MinTriggerRange + 1;
            }
        }

        /// <summary>
        /// Caps the maximum at the channel's current maximum speed, the same limit initMinMaxValues
        /// applies at construction.
        /// </summary>
        public int GetMaxTriggerRangeMax
        {
            get
            {
                return feederMeasurement.Maximumspeed;
            }
        }

        public int GetMinTriggerRangeMax
        {
            get
            {
                return MaxTriggerRange - 1;
            }
        }

        #endregion validators
        #region Enables

        public bool IsActive
        {
            get
            {
                // Inactive when the channel is off, or when it is channel 2 and IsRedundant is
                // true. With IsRedundant false here, only ChannelOff matters.
                return !feederMeasurement.ChannelOff && !(feederMeasurement.ChannelNo == 2 && IsRedundant);
            }
        }
        #endregion Enables
        #region configContainer

        /// <summary>
        /// The block values and data source are written even for an inactive channel; only the
        /// event wiring and GUI metadata are skipped. Scaling example: 3200 RPM is stored as
        /// 3200000.
        /// </summary>
        public void WriteToContainer(AtgContainer configContainer)
        {
            BsonDocument av = ProfileHelper.GetStatusMetaData(configContainer);

            DeltaValueDetectionBlock deltaValueDetectionBlock = configContainer.GetBlock<DeltaValueDetectionBlock>(BlockAddress.COMPONENT_DELTA_DETECTION_BLOCK, feederMeasurement.ChannelNo);
            deltaValueDetectionBlock.Maxtriggerrange = MaxTriggerRange * 1000;
            deltaValueDetectionBlock.Mintriggerrange = MinTriggerRange * 1000;
            deltaValueDetectionBlock.Deltavaluepositive = PosDelta * 1000;
            deltaValueDetectionBlock.Deltavaluenegative = NegDelta * 1000;
            deltaValueDetectionBlock.Datasource = GetDeltaRPMDataSource();

            if (!IsActive)
                return;

            // Channel 1 uses the CH1 alarm id, and any other channel number uses the CH2 id.
            UInt32 speedAlarmId = feederMeasurement.ChannelNo == 1 ? EventIdHelper.SPEED_DELTA_RPM_CH1 : EventIdHelper.SPEED_DELTA_RPM_CH2;

            // The event's data-source slot, picked by the alarm's event index, is pointed at value
            // 1 of this channel's delta detection block.
            configContainer.GetBlock<DataCaptureEvt>((byte)97, (byte)1).Datasource[EventIdHelper.GetIDEventIndex(speedAlarmId)] = deltaValueDetectionBlock.Address.GetValueAddr(1);

            // The status array is zero-based, so channel 1 reads element 0 and channel 2 reads
            // element 1.
            BlockDataSource eventsDs = BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(new BlockAddress(25, 1, 0), s => s._DeltaValueDetectStatus[feederMeasurement.ChannelNo - 1], 2, 1);
            av.SetElement(EventDataSourcePath + ".DS", eventsDs);
            av.SetElement(EventDataSourcePath + ".EVT", EventIdHelper.GetIDEventID(speedAlarmId));

            // The metadata is written back before WriteMetatDataToContainer reads it again, so
            // that method starts from a document that already holds these event entries.
            ProfileHelper.SetStatusMetaData(configContainer, av);

            WriteMetatDataToContainer(configContainer);

        }

        public string MetaDataGuiPath
        {
            get
            {
                // Channels 1 to 4 each get their own path, and any other number falls back to
                // channel 1.
                switch (feederMeasurement.ChannelNo)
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
        /// Adds two rows to the channel's CurrentValues widget. Row 1 shows the next increasing
        /// trigger (_DeltaRPMTriggerMax) and row 2 the next decreasing trigger
        /// (_DeltaRPMTriggerMin). Both rows read the speed status block of this channel and share
        /// offset 0, factor 0.001, one decimal place and the RPM unit.
        /// </summary>
        private void WriteMetatDataToContainer(AtgContainer configContainer)
        {
            BsonDocument av = ProfileHelper.GetStatusMetaData(configContainer);

            var path = $"{MetaDataGuiPath}.Widgets.CurrentValues";

            UIMetaDataFieldsWidgetPaths.SetUiWidget(av, path, 2, GuiWidgetOrder.DELTA_RPM_VALUES, "lblDeltaRPMTriggerValues");

            BlockDataSource max = BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(
                new BlockAddress(32, feederMeasurement.ChannelNo, 0),
                s => s._DeltaRPMTriggerMax);

            av.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_NAME("1") + ".TT", "lblNextIncDeltaRPMTriggerValue");
            av.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1") + ".DS", max);
            av.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1") + ".O", 0.0f);
            av.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1") + ".S", 0.001f);
            av.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1") + ".DP", 1);
            av.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1") + ".MDP", 1);            
            av.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("1") + ".C", "unit_rotations_per_minute");

            BlockDataSource min = BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(
                new BlockAddress(32, feederMeasurement.ChannelNo, 0),
                s => s._DeltaRPMTriggerMin);

            av.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_NAME("2") + ".TT", "lblNextDecDeltaRPMTriggerValue");
            av.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("2") + ".DS", min);
            av.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("2") + ".O", 0.0f);
            av.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("2") + ".S", 0.001f);
            av.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("2") + ".DP", 1);
            av.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("2") + ".MDP", 1);            
            av.SetElement(path + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("2") + ".C", "unit_rotations_per_minute");

            ProfileHelper.SetStatusMetaData(configContainer, av);
        }

        protected virtual string EventDataSourcePath
        {
            get
            {
                // For example, channel 2 yields "Data.Channel2.DeltaRPM.State".
                return String.Format("{0}.Channel{1}.DeltaRPM.State", "Data", feederMeasurement.ChannelNo);
            }
        }

        protected virtual BlockAddress GetDeltaRPMDataSource()
        {
            // The detection input is the measurement's data source 1, and subclasses may override
            // it.
            return feederMeasurement.GetDatasource(1);
        }

        public void ReadFromContainer(AtgContainer configContainer)
        {
            DeltaValueDetectionBlock deltaValueDetectionBlock = configContainer.GetBlock<DeltaValueDetectionBlock>(BlockAddress.COMPONENT_DELTA_DETECTION_BLOCK, feederMeasurement.ChannelNo);
            // If the channel has no delta block, the current values and the change snapshot stay
            // untouched.
            if (deltaValueDetectionBlock == null) return;

            // Integer division truncates, so a stored 3200999 reads back as 3200 RPM. The setters
            // do not validate, so the order of these assignments does not affect the stored
            // values.
            MaxTriggerRange = deltaValueDetectionBlock.Maxtriggerrange / 1000;
            MinTriggerRange = deltaValueDetectionBlock.Mintriggerrange/ 1000;
            PosDelta = deltaValueDetectionBlock.Deltavaluepositive / 1000;
            NegDelta = deltaValueDetectionBlock.Deltavaluenegative / 1000;

            // Taking the loaded values as originals clears HasChanges for data that came from the
            // device.
            _changeDetector.SetOriginals();
        }

        #endregion configContainer

        #region IResetCustomSetting

        /// <summary>
        /// Custom settings are not supported: reset and set do nothing, and both queries always
        /// return false.
        /// </summary>
        public void ResetCustomSetting(string groupName)
        { }
        public bool GetCustomSettings(string groupName)
        {
            return false;
        }
        public void SetCustomSettings(string groupName, bool value)
        { }
        public bool HasCustomSettings(string groupName)
        {
            return false;
        }

        #endregion
    }
}
