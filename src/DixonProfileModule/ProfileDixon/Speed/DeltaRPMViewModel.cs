using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using DravaRia.AtgCommunication;
using BsonParser;
using PelraVia.GeneratedCode;
using PelraVia.DefaultDataDescriptions;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.Profile;
using WendyBaseInterface.WendyProfile;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using log4net;
using Prism.Mvvm;
using WendyProfilModule.Groups;
using WendyProfileModule;
using WendyProfileModule.Common;
using GenericUIModule.WidgetDescription;

namespace DixonProfileModule.ProfileDixon.Speed
{
    [I18NAttribute("DixonProfileModule")]
    public class DeltaRPMViewModel : BindableBase, IResetCustomSetting
    {
        protected static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        protected ChangeDetector<DeltaRPMViewModel> _changeDetector;
        protected Ii18nManager i18nManager = ServiceLocator.Current.GetInstance<Ii18nManager>();
        protected AbstractSpeedMeasurementViewModel feederMeasurement;
        protected List<ProfileConfigGroup> _configGroups = new List<ProfileConfigGroup>();
        private bool _hasChanges;
        private int _maxTriggerRange = 3200;
        private int _minTriggerRange = 2800;
        private int _posDelta = 50;
        private int _negDelta = 50;

        public DeltaRPMViewModel(AbstractSpeedMeasurementViewModel _feederMeasurement)
        {
            this.feederMeasurement = _feederMeasurement;

            this.initMinMaxValues();

            // The weak event manager subscribes without the measurement holding a strong reference
            // to this view model. A change of Maximumspeed or ChannelOff alters validator bounds
            // and IsActive, so all fields are re-announced.
            PropertyChangedEventManager.AddHandler(this.feederMeasurement, this.Measurement_PropertyChanged,
                nameof(this.feederMeasurement.Maximumspeed));

            PropertyChangedEventManager.AddHandler(this.feederMeasurement, this.Measurement_PropertyChanged,
                nameof(this.feederMeasurement.ChannelOff));

            // Runs last so the originals are taken after the maximum has been clamped.
            this.InitChangeDetector();
        }

        private void initMinMaxValues()
        {
            // The default maximum of 3200 may exceed what the feeder allows; clamping it here
            // keeps the initial value inside the range validator's bounds.
            if (this._maxTriggerRange > this.feederMeasurement.Maximumspeed)
            {
                this._maxTriggerRange = this.feederMeasurement.Maximumspeed;
                // Raises change notifications for all four fields so bound views and validators
                // pick up the clamped value.
                this.Measurement_PropertyChanged(null, null);
            }
        }

        private void Measurement_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.RaisePropertyChanged("MinTriggerRange");
            this.RaisePropertyChanged("MaxTriggerRange");
            this.RaisePropertyChanged("PosDelta");
            this.RaisePropertyChanged("NegDelta");
        }

        private void InitChangeDetector()
        {
            this._changeDetector = new ChangeDetector<DeltaRPMViewModel>(this);
            this._changeDetector.SetHasChanges = (x) =>
            {
                this.HasChanges = x;
            };
            this._changeDetector.Add(x => x.MinTriggerRange);
            this._changeDetector.Add(x => x.MaxTriggerRange);
            this._changeDetector.Add(x => x.PosDelta);
            this._changeDetector.Add(x => x.NegDelta);
            // Records the current field values as the baseline; HasChanges becomes true when a
            // tracked field differs from it.
            this._changeDetector.SetOriginals();
        }

        public bool HasChanges
        {
            get { return this._hasChanges; }
            protected set
            {
                if (this._hasChanges != value)
                {
                    this._hasChanges = value;
                    this.RaisePropertyChanged("HasChanges");
                }
            }
        }

        protected virtual void InitConfigGroups()
        {
            this._configGroups = new List<ProfileConfigGroup>();
            var cgSpeed = new WendyDavConfigGroup(this, "^Delta$", "^Delta_O$",
                "DixonProfileModule", this.DisplayNameId, OverviewColumn.Processing,
                (ChannelEnum)this.feederMeasurement.ChannelNo, GroupType.Measuring);
            this._configGroups.Add(cgSpeed);
        }

        /// <summary>
        /// Channel 1 gets its own label; every other channel number shows the channel 2 label.
        /// </summary>
        protected virtual string DisplayNameId
        {
            get
            {
                if (feederMeasurement.ChannelNo == 1)
                    return "lblDelta1";
                return "lblDelta2";
            }
        }

        protected virtual bool IsRedundant
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Built lazily on first access, and rebuilt whenever the list is empty.
        /// </summary>
        public IEnumerable<ProfileConfigGroup> ConfigGroups
        {
            get
            {
                if (this._configGroups == null || this._configGroups.Count() == 0)
                {
                    this.InitConfigGroups();
                }
                return this._configGroups;
            }
        }

        [DisplayName("lblMaxTriggerRange")]
        [Description("ttMaxTriggerRange")]
        [Group("Delta")]
        [Unit("unit_rotations_per_minute", "false")]
        [Order(10)]
        [RangeValidatorAttribute(Min = "!GetMaxTriggerRangeMin", Max = "!GetMaxTriggerRangeMax")]
        [Important(true)]
        [Active("!IsActive")]
        public int MaxTriggerRange
        {
            get { return this._maxTriggerRange; }
            set
            {
                this._maxTriggerRange = value;
                this.RaisePropertyChanged("MaxTriggerRange");
            }
        }

        [DisplayName("lblMinTriggerRange")]
        [Description("ttMinTriggerRange")]
        [Group("Delta")]
        [Unit("unit_rotations_per_minute", "false")]
        [Order(20)]
        [RangeValidatorAttribute(Min = "!GetMinTriggerRangeMin", Max = "!GetMinTriggerRangeMax")]
        [Important(true)]
        [Active("!IsActive")]
        public int MinTriggerRange
        {
            get { return this._minTriggerRange; }
            set
            {
                this._minTriggerRange = value;
                this.RaisePropertyChanged("MinTriggerRange");
            }
        }

        [DisplayName("lblPosDelta")]

        [Description("ttPosDelta")]
        [Group("Delta")]
        [Unit("unit_rotations_per_minute", "false")]
        [Order(30)]
        [RangeValidatorAttribute(Min = "1", Max = "!GetPosDeltaMax")]
        [Active("!IsActive")]
        public int PosDelta
        {
            get { return this._posDelta; }
            set
            {
                this._posDelta = value;
                this.RaisePropertyChanged("PosDelta");
            }
        }

        [DisplayName("lblNegDelta")]
        [Description("ttNegDelta")]
        [Group("Delta")]
        [Unit("unit_rotations_per_minute", "false")]
        [Order(40)]
        [RangeValidatorAttribute(Min = "1", Max = "!GetNegDeltaMax")]
        [Active("!IsActive")]
        public int NegDelta
        {
            get { return this._negDelta; }
            set
            {
                this._negDelta = value;
                this.RaisePropertyChanged("NegDelta");
            }
        }

        public int GetNegDeltaMax
        {
            // The allowed delta is the width of the trigger range minus one, and never less than
            // 1, so the Min = "1" validator always has a valid range; with 2800..3200 the maximum
            // delta is 399.
            get { return Math.Max(this.MaxTriggerRange - this.MinTriggerRange - 1, 1); }
        }

        public int GetPosDeltaMax
        {
            get { return Math.Max(this.MaxTriggerRange - this.MinTriggerRange - 1, 1); }
        }

        /// <summary>
        /// The lowest allowed maximum is one above the current minimum, clamped to the range
        /// 1..Maximumspeed, so the validator bounds never cross.
        /// </summary>
        public int GetMaxTriggerRangeMin
        {
            get
            {
                if (this.MinTriggerRange <= this.GetMinTriggerRangeMin)
                {
                    return this.GetMinTriggerRangeMin;
                }
                else if (this.MinTriggerRange >= this.GetMaxTriggerRangeMax)
                {
                    return this.GetMaxTriggerRangeMax;
                }
                return this.MinTriggerRange + 1;
            }
        }

        public int GetMaxTriggerRangeMax
        {
            get
            {
                return this.feederMeasurement.Maximumspeed;
            }
        }

        public int GetMinTriggerRangeMin
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// The highest allowed minimum is one below the current maximum, and never more than
        /// Maximumspeed - 1; with MaxTriggerRange at 3200 and Maximumspeed at 5000 it is 3199.
        /// </summary>
        public int GetMinTriggerRangeMax
        {
            get
            {
                if (this.MaxTriggerRange <= this.GetMinTriggerRangeMin)
                {
                    return this.GetMinTriggerRangeMin;
                }
                else if (this.MaxTriggerRange >= this.GetMaxTriggerRangeMax)
                {
                    return this.GetMaxTriggerRangeMax - 1;
                }
                return this.MaxTriggerRange - 1;
            }
        }

        /// <summary>
        /// The range validators each check one field against the other's current value, so this
        /// cross check still reports the case where both fields together leave max not above min.
        /// It returns null when the values are consistent.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckTriggerRangeSettings()
        {
            CheckResult res = null;
            if (this.MaxTriggerRange <= this.MinTriggerRange)
            {
                var maxName = PropertyHelper.GetDisplayName<int>(() => this.MaxTriggerRange, "DixonProfileModule");
                var minName = PropertyHelper.GetDisplayName<int>(() => this.MinTriggerRange, "DixonProfileModule");

                res = new CheckResult();
                res.Message = string.Format(PropertyHelper.GetLocalizedString("lbl0MustBeGreaterThan1", "DixonProfileModule"), maxName,
                    minName);
                res.PropertyInfos.Add(PropertyHelper.GetProperty<int>(() => this.MaxTriggerRange));
                res.PropertyInfos.Add(PropertyHelper.GetProperty<int>(() => this.MinTriggerRange));
            }

            return res;
        }

        /// <summary>
        /// A channel counts as inactive when it is switched off, or when it is channel 2 and
        /// IsRedundant is true; the fields bind their Active state to this property.
        /// </summary>
        public bool IsActive
        {
            get
            {
                return !this.feederMeasurement.ChannelOff &&
                       !(this.feederMeasurement.ChannelNo == 2 && IsRedundant);
            }
        }

        public void WriteToContainer(AtgContainer configContainer)
        {
            BsonDocument metaData = ProfileHelper.GetStatusMetaData(configContainer);

            DeltaValueDetectionBlock deltaValueDetectionBlock =
                configContainer.GetBlock<DeltaValueDetectionBlock>(BlockAddress.COMPONENT_DELTA_DETECTION_BLOCK, this.feederMeasurement.ChannelNo);

            // The device stores speeds scaled by 1000, so 3200 rpm is written as 3200000;
            // ReadFromContainer divides by the same factor, and any fraction below 1 rpm read from
            // the device is truncated.
            deltaValueDetectionBlock.Maxtriggerrange = 1000 * this.MaxTriggerRange;
            deltaValueDetectionBlock.Mintriggerrange = 1000 * this.MinTriggerRange;
            deltaValueDetectionBlock.Deltavaluepositive = 1000 * this.PosDelta;
            deltaValueDetectionBlock.Deltavaluenegative = 1000 * this.NegDelta;
            deltaValueDetectionBlock.Datasource = this.GetDeltaRPMDataSource();

            // The detection block is always written, even for an inactive channel, but the event
            // data source and status metadata are only set up while the channel is active.
            if (!this.IsActive)
            {
                return;
            }

            // Channel 1 uses DeltaRPMExceeded1 and every other channel number uses
            // DeltaRPMExceeded2.
            var EventId = (ushort)(this.feederMeasurement.ChannelNo == 1 ? EventIdHelper.SPEED_DELTA_RPM_CH1 : EventIdHelper.SPEED_DELTA_RPM_CH2);
            configContainer
                .GetBlock<DataCaptureEvt>(BlockAddress.COMPONENT_EVENT_MGR, 1)
                .Datasource[EventIdHelper.GetIDEventIndex(EventId)] =
                deltaValueDetectionBlock.Address.GetValueAddr(1);

            //Write State evt DataSource
            BlockAddress systemStatusExtBlockAddress =
                new BlockAddress(BlockAddress.COMPONENT_SYSTEM_STATUSDATA, 1, 0);
            BlockDataSource statusDS =
                BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(
                    systemStatusExtBlockAddress,
                    blk => blk._DeltaValueDetectStatus[this.feederMeasurement.ChannelNo - 1], 2, 1);

            metaData.SetElement(this.EventDataSourcePath + ".DS", statusDS);
            metaData.SetElement(this.EventDataSourcePath + ".EVT",
                EventIdHelper.GetIDEventID(EventId));

            ProfileHelper.SetStatusMetaData(configContainer, metaData);

            this.WriteMetatDataToContainer(configContainer);
        }

        /// <summary>
        /// Channel numbers outside 1..4 fall back to the channel 1 path.
        /// </summary>
        public string MetaDataGuiPath
        {
            get
            {
                switch (this.feederMeasurement.ChannelNo)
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
        /// Reads the status metadata again because WriteToContainer has just stored its own
        /// changes, so this widget setup is added on top of them.
        /// </summary>
        private void WriteMetatDataToContainer(AtgContainer configContainer)
        {
            BsonDocument metaData = ProfileHelper.GetStatusMetaData(configContainer);

            string widgetPath = MetaDataGuiPath + ".Widgets.CurrentValues";

            UIMetaDataFieldsWidgetPaths.SetUiWidget(metaData, widgetPath
                , 2
                , GuiWidgetOrder.DELTA_RPM_VALUES, "lblDeltaRPMTriggerValues");

            BlockDataSource deltaRpmTriggerMax = BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(
                new BlockAddress(BlockAddress.COMPONENT_SPEEDSTATUSDATA, this.feederMeasurement.ChannelNo, 0),
                (s) => s._DeltaRPMTriggerMax);
            metaData.SetElement(
                widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME("1") + ".TT",
                "lblNextIncDeltaRPMTriggerValue");
            metaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1") + ".DS", deltaRpmTriggerMax);
            metaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1") + ".O", 0f);
            // A scale of 0.001 turns the raw device value back into rpm for display, matching the
            // factor of 1000 used when writing the limits.
            metaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1") + ".S", 0.001f);
            metaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1") + ".DP", 1);
            metaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("1") + ".MDP", 1);
            metaData.SetElement(
                widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("1") + ".C",
                "unit_rotations_per_minute");

            // This source reads the lower delta trigger value, not a jam value; it fills the
            // second field of the widget.
            BlockDataSource jamTriggerMin = BlockDataSourceHelper.CreateBlockDataSource<StatusDataSpeedExt, int>(
                new BlockAddress(BlockAddress.COMPONENT_SPEEDSTATUSDATA, this.feederMeasurement.ChannelNo, 0),
                (s) => s._DeltaRPMTriggerMin);
            metaData.SetElement(
                widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_NAME("2") + ".TT",
                "lblNextDecDeltaRPMTriggerValue");
            metaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("2") + ".DS", jamTriggerMin);
            metaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("2") + ".O", 0f);
            metaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("2") + ".S", 0.001f);
            metaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("2") + ".DP", 1);
            metaData.SetElement(widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_VALUE("2") + ".MDP", 1);
            metaData.SetElement(
                widgetPath + UIMetaDataFieldsWidgetPaths.FIELD_UNIT("2") + ".C",
                "unit_rotations_per_minute");


            ProfileHelper.SetStatusMetaData(configContainer, metaData);
        }

        protected virtual string EventDataSourcePath
        {
            get
            {
                return $"Data.Channel{this.feederMeasurement.ChannelNo}.DeltaRPM.State";
            }
        }

        /// <summary>
        /// Uses the measurement's data source 1 as the input to the delta detection.
        /// </summary>
        protected virtual BlockAddress GetDeltaRPMDataSource()
        {
            return this.feederMeasurement.GetDatasource(1);
        }

        public void ReadFromContainer(AtgContainer configContainer)
        {
            DeltaValueDetectionBlock deltaValueDetectionBlock =
                configContainer.GetBlock<DeltaValueDetectionBlock>(BlockAddress.COMPONENT_DELTA_DETECTION_BLOCK, this.feederMeasurement.ChannelNo);

            if (deltaValueDetectionBlock == null)
            {
                return;
            }

            // Integer division reverses the scaling applied in WriteToContainer; 2800500 reads
            // back as 2800 rpm.
            this.MaxTriggerRange = deltaValueDetectionBlock.Maxtriggerrange / 1000;
            this.MinTriggerRange = deltaValueDetectionBlock.Mintriggerrange / 1000;
            this.PosDelta = deltaValueDetectionBlock.Deltavaluepositive / 1000;
            this.NegDelta = deltaValueDetectionBlock.Deltavaluenegative / 1000;

            // Taking the loaded values as the new originals keeps HasChanges false right after a
            // read, so only edits made afterwards count as changes.
            this._changeDetector.SetOriginals();
        }

        public void ResetCustomSetting(string groupName)
        {
        }

        public bool GetCustomSettings(string groupName)
        {
            return false;
        }

        public void SetCustomSettings(string groupName, bool value)
        {
        }

        public bool HasCustomSettings(string groupName)
        {
            return false;
        }
    }
}
