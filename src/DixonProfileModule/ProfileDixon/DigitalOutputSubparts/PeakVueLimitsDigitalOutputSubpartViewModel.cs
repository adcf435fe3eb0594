/*
 * Edits the alert and danger limits of one numbered digital output's PeakVue analysis and carries
 * them to and from an AtgContainer. When the function is available and enabled, WriteToContainer
 * allocates two Monitoring blocks stamped with a tag derived from Number, fills them, wires them
 * to triggered events and publishes status metadata. When it is only available, WriteToContainer
 * writes placeholder metadata. ReadFromContainer restores the enabled flag from BasisInfo, loads
 * limits and suppression back from the same tagged blocks and verifies their fixed fields with
 * CheckMonitoring. A change detector over four properties is reset after construction and after
 * each read, so HasChanges reflects edits since the last load.
 */
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonDeviceInterface.LogEvent;
using CommonDeviceInterface.Profile;
using CommonServiceLocator;
using CommonUIInterfaces.I18n;
using DixonProfileModule.Common;
using DixonProfileModule.Interfaces;
using IPeakVueAnalysis = DixonProfileModule.Interfaces.IPeakVueAnalysis;
using GenericUIModule.WidgetDescription;
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Common;
using WendyProfileModule.Interfaces;
using LimitHelper = DixonProfileModule.Common.LimitHelper;

namespace DixonProfileModule.ProfileDixon.DigitalOutputSubparts
{
    [I18NAttribute("DixonProfileModule")]
    public class PeakVueLimitsDigitalOutputSubpartViewModel : AbstractDigitalOutputSubpartViewModel<IPeakVueAnalysis, IPeakVueSettings>
    {
        /// <summary>
        /// Tag written onto both allocated Monitoring blocks and used again to find them on read;
        /// InitBlockAddresses sets it from Number, and it stays 0 for any Number other than 1 or 2.
        /// </summary>
        ushort tag;

        const int AlertOr = 0;
        const int DangerOr = 1;
        const int AlertBand1 = 0;
        const int DangerBand1 = 1;

        #region private members

        /// <summary>
        /// Tracks FunctionEnabled, AlertLimit, DangerLimit and LimitSuppressionEnabled against
        /// their values at the last SetOriginals call.
        /// </summary>
        private ChangeDetector<PeakVueLimitsDigitalOutputSubpartViewModel> _changeDetector;

        private readonly BlockAddress ba_SystemState = new BlockAddress(25, 1, 0);

        /// <summary>
        /// Starts as true and is replaced from the alert block only when a read finds the function
        /// enabled and available.
        /// </summary>
        private bool _limitSuppressionEnabled = true;

        #endregion

        #region čonstructor
        /// <summary>
        /// InitBlockAddresses runs before any container use so the tag is known, and
        /// InitChangeDetector runs after it so the captured originals are the freshly constructed
        /// values.
        /// </summary>
        public PeakVueLimitsDigitalOutputSubpartViewModel(IMeasurement feeder, IOutputSettings[] configs, int number)
            : base(feeder, configs, number)
        {
            // Only the first label part exists, so the display name is the localized text of that
            // single label.
            DisplayName = string.Format(PropertyHelper.GetLocalizedString(DisplayNameLblParts[0], "DixonProfileModule"));

            InitBlockAddresses();
            InitChangeDetector();

            // Range changes on the feeder are forwarded as MeasuringRangeMax and MeasuringRangeMin
            // notifications, which keeps the range validator bounds of both limits current.
            if(this.feeder != null)
            {
                ((INotifyPropertyChanged) this.feeder).PropertyChanged += Feeder_PropertyChanged;
            }            
        } 
        #endregion

        #region public properties
        /// <summary>
        /// Index 0 also serves as the label passed into the limit suppression metadata.
        /// </summary>
        public override string[] DisplayNameLblParts
        {
            get
            {
                return new[] { "lblPeakVueAnalysis"};
            }
        }
        /// <summary>
        /// The anchors make the pattern match the group name PeakVueLimits in full, which is the
        /// group on every editable property below.
        /// </summary>
        public override string Group
        {
            get
            {
                return "^PeakVueLimits$";
            }
        }

        /// <summary>
        /// Availability follows the feeder's PeakVueAnalysisActiv flag, so switching the analysis
        /// off hides the function without touching FunctionEnabled.
        /// </summary>
        protected override bool IsFunctionAvailable(IPeakVueAnalysis feeder)
        {
            return feeder.PeakVueAnalysisActiv;
        }

        /// <summary>
        /// Turning the analysis on or off raises the availability change; range changes are
        /// re-raised under this class's own property names.
        /// </summary>
        protected override void RegisterFunctionAvailableChanged(IPeakVueAnalysis feeder)
        {
            INotifyPropertyChanged notifier = (INotifyPropertyChanged)feeder;
            if (notifier != null)
            {
                notifier.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == "PeakVueAnalysisActiv")
                        RaiseIsFunctionAvailableChanged();
                    if (e.PropertyName == "PeakVueMeasuringRangeMax")
                        RaisePropertyChanged(nameof(MeasuringRangeMax));
                    if (e.PropertyName == "PeakVueMeasuringRangeMin")
                        RaisePropertyChanged(nameof(MeasuringRangeMin));
                };
            }
        }

        /// <summary>
        /// Empty when there is no feeder; referenced by name from the Unit attributes of both
        /// limits.
        /// </summary>
        public string PeakVueUnit => feeder == null ? "" : feeder.PeakVueUnit;
        #endregion

        #region Public and overridden methods
        /// <summary>
        /// Configures one Monitoring block as a pure upper-limit check: lower limit at
        /// float.MinValue, lower hysteresis 0, latching off and a zero reset-latch address, with
        /// only the upper limit, upper hysteresis and suppression taken from the caller.
        /// CheckMonitoring expects exactly these constants, so a change here must be matched there
        /// or reads will throw.
        /// </summary>
        private void SetMonitoring(Monitoring blk, BlockAddress dataSource, BlockAddress statusSource, float threshold, float hysteresis, bool enableLimitSuppression)
        {
            blk.Threshold.Lowerhysteresisvalue = 0f;
            blk.Threshold.Lowerlimitvalue = float.MinValue;
            blk.Threshold.Processvaluemax = int.MaxValue;
            blk.Threshold.Upperlimitvalue = threshold;
            blk.Threshold.Upperhysteresisvalue = hysteresis;

            blk.Datasource = dataSource;
            blk.Statussource = statusSource;
            blk.Enablelatching = false;
            blk.Resetlatchfct = new BlockAddress(0, 0);
            blk.Enablelimitsuppr = enableLimitSuppression;
        }

        /// <summary>
        /// Does nothing when ProfileHelper.checkInactive returns true; otherwise throws
        /// ProfileConstandException naming the first field that differs from what SetMonitoring
        /// would have written. ReadFromContainer passes limits it has just read from the same
        /// blocks, so the threshold checks pass for them and the effective checks are the
        /// constants, the sources and suppression, where the danger block is compared with the
        /// alert block's flag.
        /// </summary>
        private void CheckMonitoring(Monitoring blk, BlockAddress dataSource, BlockAddress statusSource, float threshold, float hysteresis, bool enableLimitSuppression)
        {
            if (WendyProfileModule.ProfileHelper.checkInactive())
                return;

            if (blk.Threshold.Lowerhysteresisvalue != 0)
            {
                throw new ProfileConstandException("Threshold." + nameof(blk.Threshold.Lowerhysteresisvalue));
            }
            // Exact float comparison is sufficient because SetMonitoring stores this constant
            // unchanged.
            if (blk.Threshold.Lowerlimitvalue != float.MinValue)
            {
                throw new ProfileConstandException("Threshold." + nameof(blk.Threshold.Lowerlimitvalue));
            }
            if (blk.Threshold.Processvaluemax != int.MaxValue)
            {
                throw new ProfileConstandException("Threshold." + nameof(blk.Threshold.Processvaluemax));
            }
            if (blk.Threshold.Upperlimitvalue != threshold)
            {
                throw new ProfileConstandException("Threshold." + nameof(blk.Threshold.Upperlimitvalue));
            }
            if (blk.Threshold.Upperhysteresisvalue != hysteresis)
            {
                throw new ProfileConstandException("Threshold." + nameof(blk.Threshold.Upperhysteresisvalue));
            }

            if (blk.Datasource != dataSource)
            {
                throw new ProfileConstandException("Monitoring." + nameof(blk.Datasource));
            }
            if (blk.Statussource != statusSource)
            {
                throw new ProfileConstandException("Monitoring." + nameof(blk.Statussource));
            }
            if (blk.Resetlatchfct != new BlockAddress(0, 0))
            {
                throw new ProfileConstandException("Monitoring." + nameof(blk.Resetlatchfct));
            }
            if (blk.Enablelatching)
            {
                throw new ProfileConstandException("Monitoring." + nameof(blk.Enablelatching));
            }
            if (blk.Enablelimitsuppr != enableLimitSuppression)
            {
                throw new ProfileConstandException("Monitoring.EnableLimitSuppr");
            }
        }


        public override void WriteToContainer(AtgContainer container)
        {
            // The enabled flag lives in BasisInfo under "PVL-DOut" plus Number plus ".Enabled",
            // for example "PVL-DOut2.Enabled" for output 2.
            BasisInfo basisInfo = container.GetBlock<BasisInfo>(10, 1);
            // Both blocks are allocated and tagged on every write, even when the function is off;
            // index 0 becomes the alert block and index 1 the danger block, the order
            // ReadFromContainer relies on.
            var mos = container.AllocBlocks<Monitoring>(6, 2, (x) => { x.Tag = tag; });
            var mo_alert_alarm = mos[0];
            var mo_danger_alarm = mos[1];
            // The enabled key is written only in this branch, so a disabled output leaves no key
            // and ReadFromContainer falls back to false.
            if (this.FunctionAvailable && FunctionEnabled)
            {
                basisInfo.SetValue("PVL-DOut" + this.Number + ".Enabled", this.FunctionEnabled);

                var triggered_events = container.GetBlock<DataCaptureEvt>(97, 1);
                // Both blocks watch the same data and status sources with zero hysteresis; they
                // differ only in their upper limit.
                SetMonitoring(mo_alert_alarm, feeder.PeakVueDataSource, feeder.MeasurementNotOkSource, AlertLimit, 0, LimitSuppressionEnabled);
                SetMonitoring(mo_danger_alarm, feeder.PeakVueDataSource, feeder.MeasurementNotOkSource, DangerLimit, 0, LimitSuppressionEnabled);
                // The value address at index 1 of each block is what the outputs expose and what
                // the triggered events below are bound to.
                AlertSource = mo_alert_alarm.Address.GetValueAddr(1);
                DangerSource = mo_danger_alarm.Address.GetValueAddr(1);
                AddLogEvents(container);

                // Outputs 1 and 2 each bind their alert and danger blocks to their own pair of
                // event IDs; any other Number registers no triggered events, and the metadata
                // switch further down must use the same IDs.
                switch (Number)
                {
                    case 1:
                        triggered_events.Datasource[EventIdHelper.GetIDEventIndex(0x0701)] = mo_alert_alarm.Address.GetValueAddr(1);
                        triggered_events.Datasource[EventIdHelper.GetIDEventIndex(0x0801)] = mo_danger_alarm.Address.GetValueAddr(1);
                        break;
                    case 2:
                        triggered_events.Datasource[EventIdHelper.GetIDEventIndex(0x0702)] = mo_alert_alarm.Address.GetValueAddr(1);
                        triggered_events.Datasource[EventIdHelper.GetIDEventIndex(0x0802)] = mo_danger_alarm.Address.GetValueAddr(1);
                        break;
                }

                // Default priority 1 marks the widget of an active alarm configuration.
                WriteMetadataToContainer(container, mo_alert_alarm, mo_danger_alarm);
            }
            else if (this.FunctionAvailable)
            {
                //wenn das feature grundsätzlich verfügbar ist,
                //settings machen, dass Modul -Available- voll ist und das Status-Wendy-Modul weiß, dass es hier was geben könnte
                WriteMetadataToContainer(container, null, null, 2);
            }
        }

        /// <summary>
        /// Reads the container's status metadata, adds the gauge widget and the analysis-gap
        /// entries, then stores it back. Passing null blocks switches the gap entries from live
        /// data sources to constant disabled values; priority goes only to the widget definition.
        /// </summary>
        private void WriteMetadataToContainer(AtgContainer container, Monitoring mo_alert_alarm, Monitoring mo_danger_alarm, int priority = 1)
        {
            var statusMetaData = container.GetStatusMetaData();

            // The trailing dot lets keys be appended directly: with a data path P, "AlertLimit.DS"
            // becomes "P.Analysis.PeakVue.AlertLimit.DS".
            var pathGap = ((IAnalysisGap)feeder).MetaDataDataPathAnalysisGap + "." + "Analysis.PeakVue" + ".";

            Ii18nManager i18NManager = ServiceLocator.Current.GetInstance<Ii18nManager>();

            //PeakVue Widget-Definition
            string pathBase = ((IAnalysisGap)feeder).MetaDataGuiPathAnalysisGap + ".Widgets." + UIMetaDataPaths.GetWidgetName("PeakVue", "LinGauge", "DO" + Number);

            // The widget and its range, value, unit and measurement-status entries are written in
            // both cases, so the gauge appears even without alarm blocks.
            UIMetaDataLinGaugeWidgetPaths.SetUiWidget(statusMetaData, pathBase, priority, GuiWidgetOrder.ANALYSIS, "lblPeakVue");
            statusMetaData.SetElement(pathBase + ".MeasRangeMax.C", feeder.PeakVueMeasuringRangeMax);
            statusMetaData.SetElement(pathBase + ".MeasRangeMin.C", feeder.PeakVueMeasuringRangeMin);
            statusMetaData.SetElement(pathBase + ".Value.DS", feeder.PeakVueBlockDataSource);
            statusMetaData.SetElement(pathBase + ".Unit.C", feeder.PeakVueUnit);
            statusMetaData.SetElement(pathBase + ".COK.DS", feeder.MeasurementNotOkBlockDataSource);

            //if alarms exist, write DS to meta Data
            if (mo_alert_alarm != null && mo_danger_alarm != null)
            {
                // State and latch entries point at the blocks by index rather than by copied
                // values.
                BlockDataSource alert_nok = MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(mo_alert_alarm.Index);
                BlockDataSource danger_nok = MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(mo_danger_alarm.Index);

                BlockDataSource alert_latched = MonitoringBlockDataSourceHelper.CreateMonitoringLatchActiveBDS(mo_alert_alarm.Index);
                BlockDataSource danger_latched = MonitoringBlockDataSourceHelper.CreateMonitoringLatchActiveBDS(mo_danger_alarm.Index);

                // Threshold references point at the blocks' UpperLimitValue and
                // UpperHysteresisValue fields, so readers see the values stored in the blocks.
                BlockDataSource refAlertLimit = BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(mo_alert_alarm.Address, blk => blk._Threshold._UpperLimitValue);
                BlockDataSource refAlertLimitHyst = BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(mo_alert_alarm.Address, blk => blk._Threshold._UpperHysteresisValue);

                BlockDataSource refDangerLimit = BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(mo_danger_alarm.Address, blk => blk._Threshold._UpperLimitValue);
                BlockDataSource refDangerLimitHyst = BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(mo_danger_alarm.Address, blk => blk._Threshold._UpperHysteresisValue);

                statusMetaData.SetElement(pathBase + ".AlertAlarm.State.DS", alert_nok);
                statusMetaData.SetElement(pathBase + ".AlertAlarm.Latched.DS", alert_latched);
                statusMetaData.SetElement(pathBase + ".AlertAlarm.Threshold.DS", refAlertLimit);
                statusMetaData.SetElement(pathBase + ".AlertAlarm.Hysteresis.DS", refAlertLimitHyst);

                statusMetaData.SetElement(pathBase + ".DangerAlarm.State.DS", danger_nok);
                statusMetaData.SetElement(pathBase + ".DangerAlarm.Latched.DS", danger_latched);
                statusMetaData.SetElement(pathBase + ".DangerAlarm.Threshold.DS", refDangerLimit);
                statusMetaData.SetElement(pathBase + ".DangerAlarm.Hysteresis.DS", refDangerLimitHyst);

                // Suppression metadata is tied to the alert block and labelled with the first
                // display name part.
                if (LimitSuppressionEnabled)
                {
                    LimitHelper.SetMetaDataLimitSuppression(statusMetaData, ((IAnalysisGap)feeder).MetaDataGuiPathAnalysisGap, UsedMeasureChannel, Number, mo_alert_alarm, DisplayNameLblParts[0]);
                }

                //Gap, PeakVue
                statusMetaData.SetElement(pathGap + "AlarmEnabled.C", true);
                // Gap entries reuse the widget's limit references; units are stored as i18n unit
                // ids derived from the feeder's unit string.
                statusMetaData.SetElement(pathGap + "AlertLimit.DS", refAlertLimit);
                statusMetaData.SetElement(pathGap + "AlertLimit.U", i18NManager.GetUnitId(feeder.PeakVueUnit));

                statusMetaData.SetElement(pathGap + "AlertState.DS", alert_nok);
                statusMetaData.SetElement(pathGap + "DangerLimit.DS", refDangerLimit);
                statusMetaData.SetElement(pathGap + "DangerLimit.U", i18NManager.GetUnitId(feeder.PeakVueUnit));
                statusMetaData.SetElement(pathGap + "DangerState.DS", danger_nok);

                //Feature 648949: meta data for triggerd events
                switch (Number)
                {
                    // Event IDs here mirror the triggered-event bindings in WriteToContainer; only
                    // the danger state also gets the IDA flag.
                    case 1:
                        statusMetaData.SetElement(pathGap + "AlertState.EVT", EventIdHelper.GetIDEventID(0x0701));
                        statusMetaData.SetElement(pathGap + "AlertState.IV", true);

                        statusMetaData.SetElement(pathGap + "DangerState.EVT", EventIdHelper.GetIDEventID(0x0801));
                        statusMetaData.SetElement(pathGap + "DangerState.IV", true);
                        statusMetaData.SetElement(pathGap + "DangerState.IDA", true);
                        break;
                    case 2:
                        statusMetaData.SetElement(pathGap + "AlertState.EVT", EventIdHelper.GetIDEventID(0x0702));
                        statusMetaData.SetElement(pathGap + "AlertState.IV", true);

                        statusMetaData.SetElement(pathGap + "DangerState.EVT", EventIdHelper.GetIDEventID(0x0802));
                        statusMetaData.SetElement(pathGap + "DangerState.IV", true);
                        statusMetaData.SetElement(pathGap + "DangerState.IDA", true);
                        break;
                }
            }
            else
            {
                // Without blocks the same keys are written with a .C suffix and constants: alarm
                // off, both limits 0, both states false.
                statusMetaData.SetElement(pathGap + "AlarmEnabled.C", false);

                statusMetaData.SetElement(pathGap + "AlertLimit.C", 0f);
                statusMetaData.SetElement(pathGap + "AlertLimit.U", i18NManager.GetUnitId(feeder.PeakVueUnit));

                statusMetaData.SetElement(pathGap + "AlertState.C", false);
                statusMetaData.SetElement(pathGap + "DangerLimit.C", 0f);
                statusMetaData.SetElement(pathGap + "DangerLimit.U", i18NManager.GetUnitId(feeder.PeakVueUnit));
                statusMetaData.SetElement(pathGap + "DangerState.C", false);
            }

            // Stores the metadata only after every entry above is set.
            container.SetStatusMetaData(statusMetaData);
        }

        public override void ReadFromContainer(AtgContainer container)
        {
            // Same BasisInfo block that WriteToContainer uses for the enabled flag.
            BasisInfo basisInfo = container.GetBlock<BasisInfo>(10, 1);

            // Reset first so a missing key means disabled rather than keeping the previous value.
            FunctionEnabled = false;
            if (basisInfo.PathExist("PVL-DOut" + this.Number + ".Enabled"))
            {
                FunctionEnabled = basisInfo.GetValue<bool>("PVL-DOut" + this.Number + ".Enabled");
            }

            //no maua values available -> set default
            if (!this.FunctionEnabled)
            {
                // Disabled outputs store no limits, so defaults derived from the current measuring
                // range are shown instead.
                SetDefaultLimits();
            }

            // If the output is enabled but the analysis is unavailable, the limits keep whatever
            // values they had before this read.
            if (FunctionEnabled && FunctionAvailable)
            {
                // Finds the blocks by the tag from InitBlockAddresses and expects alert at index 0
                // and danger at index 1, matching allocation order.
                var mos = container.GetAllocBlocks<Monitoring>(6, x => x.Tag == tag);
                var mo_alert_alarm = mos[0];
                var mo_danger_alarm = mos[1];

                // Suppression is taken from the alert block only; CheckMonitoring then requires
                // the danger block to carry the same flag.
                this.LimitSuppressionEnabled = mo_alert_alarm.Enablelimitsuppr;
                this.AlertLimit = mo_alert_alarm.Threshold.Upperlimitvalue;
                this.DangerLimit = mo_danger_alarm.Threshold.Upperlimitvalue;

                CheckMonitoring(mo_alert_alarm, feeder.PeakVueDataSource, feeder.MeasurementNotOkSource, AlertLimit, 0, LimitSuppressionEnabled);
                CheckMonitoring(mo_danger_alarm, feeder.PeakVueDataSource, feeder.MeasurementNotOkSource, DangerLimit, 0, LimitSuppressionEnabled);
                this.AlertSource = mo_alert_alarm.Address.GetValueAddr(1);
                this.DangerSource = mo_danger_alarm.Address.GetValueAddr(1);
            }
            // After loading, the read values become the originals, so HasChanges starts as false.
            this._changeDetector.SetOriginals();
        } 
        #endregion

        /// <summary>
        /// Forwards range changes from the feeder so bindings to MeasuringRangeMax and
        /// MeasuringRangeMin refresh.
        /// </summary>
        private void Feeder_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "PeakVueMeasuringRangeMax")
                RaisePropertyChanged(nameof(MeasuringRangeMax));
            if (e.PropertyName == "PeakVueMeasuringRangeMin")
                RaisePropertyChanged(nameof(MeasuringRangeMin));
        }

        #region private methods

        /// <summary>
        /// The SetHasChanges callback pushes the detector's result into HasChanges whenever one of
        /// the four tracked properties moves away from or back to its original.
        /// </summary>
        private void InitChangeDetector()
        {
            this._changeDetector = new ChangeDetector<PeakVueLimitsDigitalOutputSubpartViewModel>(this);
            this._changeDetector.SetHasChanges = x => { HasChanges = x; };
            this._changeDetector.Add(x => x.FunctionEnabled);
            this._changeDetector.Add(x => x.AlertLimit);
            this._changeDetector.Add(x => x.DangerLimit);
            this._changeDetector.Add(x => x.LimitSuppressionEnabled);
            this._changeDetector.SetOriginals();
        }

        /// <summary>
        /// Output 1 gets tag 0x21 and output 2 gets 0x22; other numbers leave the tag at 0.
        /// </summary>
        private void InitBlockAddresses()
        {
            switch (Number)
            {
                case 1:
                    this.tag = 0x21;
                    break;
                case 2:
                    this.tag = 0x22;
                    break;
            }
        }

        /// <summary>
        /// Alert is 60% and danger 80% of the range maximum: with a maximum of 10, alert becomes 6
        /// and danger 8. With no feeder the maximum is 0 and both limits become 0.
        /// </summary>
        public override void SetDefaultLimits()
        {
            AlertLimit = (float)(MeasuringRangeMax * 0.6);
            DangerLimit = (float)(MeasuringRangeMax * 0.8);
        }

        #endregion

        /// <summary>
        /// Channel of the feeder's analysis gap, passed into the limit suppression metadata.
        /// </summary>
        public override ChannelEnum UsedMeasureChannel => ((IAnalysisGap)feeder).MeasureChannelAnalysisGap;
        public override ushort EventIdLimitSupressionActive => LogEventDefs.UM_LIMIT_SUPPRESSION_ACTIVE_ANALYSIS.Id;
        public override ushort EventIdLimitSupressionInactive => LogEventDefs.UM_LIMIT_SUPPRESSION_INACTIVE_ANALYSIS.Id;

        #region user controls
        /// <summary>
        /// Overridden only to attach the editor attributes; the value is kept by the base class.
        /// </summary>
        [DisplayName("lblEnabled")]
        [Description("ttEnabled")]
        [Group("PeakVueLimits")]
        [Order(1)]
        public override bool FunctionEnabled
        {
            get { return base.FunctionEnabled; }
            set { base.FunctionEnabled = value; }
        }

        /// <summary>
        /// Returns the enabled state as the text "true" or "false"; the Active attributes below
        /// refer to it by name with a "!" prefix, the same form used for MeasuringRangeMin and
        /// PeakVueUnit.
        /// </summary>
        public string limitMonitoringActive()
        {
            if (!this.FunctionEnabled)
                return "false";
            else
                return "true";
        }

        [DisplayName("lblLimitSuppression")]
        [Description("ttLimitSuppression")]
        [Group("PeakVueLimits")]
        [Order(2)]
        [ActiveAttribute("!limitMonitoringActive")]
        public override bool LimitSuppressionEnabled
        {
            get
            {
                return _limitSuppressionEnabled;
            }
            set
            {
                // Raises the change even when the value is unchanged.
                _limitSuppressionEnabled = value;
                RaisePropertyChanged("LimitSuppressionEnabled");
            }
        }

        /// <summary>
        /// Both bounds fall back to 0 without a feeder and serve as the RangeValidator limits of
        /// AlertLimit and DangerLimit.
        /// </summary>
        public double MeasuringRangeMin => feeder?.PeakVueMeasuringRangeMin ?? 0d;
        public double MeasuringRangeMax => feeder?.PeakVueMeasuringRangeMax ?? 0d;

        private float _alertLimit;
        [DisplayName("lblAlertAlarm")]
        [Description("ttAlertAlarm")]
        [Group("PeakVueLimits")]
        [Order(20)]
        [RangeValidator(Min = "!" + nameof(MeasuringRangeMin), Max = "!" + nameof(MeasuringRangeMax))]
        [UnitAttribute("!PeakVueUnit", "false")]
        [ActiveAttribute("!limitMonitoringActive")]
        public float AlertLimit
        {
            get { return _alertLimit; }
            set
            {
                _alertLimit = value;
                RaisePropertyChanged(nameof(AlertLimit));
            }
        }
        private float _dangerLimit;
        [DisplayName("lblDangerAlarm")]
        [Description("ttDangerAlarm")]
        [Group("PeakVueLimits")]
        [Order(10)]
        [RangeValidator(Min = "!" + nameof(MeasuringRangeMin), Max = "!" + nameof(MeasuringRangeMax))]
        [UnitAttribute("!PeakVueUnit", "false")]
        [ActiveAttribute("!limitMonitoringActive")]
        public float DangerLimit
        {
            get { return _dangerLimit; }
            set
            {
                _dangerLimit = value;
                RaisePropertyChanged(nameof(DangerLimit));
            }
        }

        /// <summary>
        /// Returns null when the limits are valid, including when they are equal; with danger 5 and
        /// alert 6 it returns a localized message naming both properties so both are marked.
        /// </summary>
        [CrossCheckMethodAttribute]
        public CheckResult CheckDangerGreaterAlertLimits()
        {
            if (DangerLimit < AlertLimit)
            {
                var lblAlaram = PropertyHelper.GetDisplayName(() => AlertLimit, "DixonProfileModule");
                var lblDangerAlaram = PropertyHelper.GetDisplayName(() => DangerLimit, "DixonProfileModule");
                return new CheckResult
                {
                    Message = String.Format(PropertyHelper.GetLocalizedString("lblMustBeGreaterThan", "DixonProfileModule"), lblDangerAlaram, lblAlaram),
                    PropertyInfos = {
                        PropertyHelper.GetProperty(() => DangerLimit),
                        PropertyHelper.GetProperty(() => AlertLimit)
                    }
                };
            }
            return null;
        }

        /// <summary>
        /// Enabled state comes from the output's EnablePeakVueDigitalOutput setting.
        /// </summary>
        protected override bool IsFunctionEnabled(IPeakVueSettings config) => config.EnablePeakVueDigitalOutput;

        #endregion
    }
}
