/*
 * Edits and stores the alert and danger upper limits of a PeakVue analysis for one digital output,
 * with Number 1 or 2. WriteToContainer takes two tagged Monitoring blocks from the container,
 * configures them as upper-limit monitors on the feeder's PeakVue data source, routes their
 * outputs into event capture slots and publishes GUI and data metadata. ReadFromContainer reverses
 * this: it reads the enabled flag, takes the limits from the blocks with the same tag, and then
 * verifies every fixed field through CheckMonitoring. A ChangeDetector watches the four editable
 * properties and takes a new baseline after each read. Feeder range changes are forwarded as
 * MeasuringRangeMin/Max notifications so the range validators follow them.
 */
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using BsonParser;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonUIInterfaces.I18n;
using GenericUIModule.WidgetDescription;
using System;
using System.ComponentModel;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Common;
using WendyProfileModule.Interfaces;

namespace CommonProfileModule.Profile.DigitalOutputSubparts
{
    [I18N("CommonProfileModule")]
    public class PeakVueLimitsDigitalOutputSubpartViewModel : AbstractDigitalOutputSubpartViewModel<IPeakVueAnalysis>
    {
        private ushort tag;
        private ChangeDetector<PeakVueLimitsDigitalOutputSubpartViewModel> _changeDetector;
        private const int AlertOr = 0;
        private const int DangerOr = 1;
        private const int AlertBand1 = 0;
        private const int DangerBand1 = 1;

        /// <summary>
        /// Address of the SystemStatus block whose _MonitoringStatus array all four state and latch
        /// sources in WriteMetadataToContainer read.
        /// </summary>
        private BlockAddress ba_SystemState = new BlockAddress(25, 1, 0);

        public PeakVueLimitsDigitalOutputSubpartViewModel(IMeasurement feeder, int number)
            : base(feeder, number)
        {
            DisplayName = string.Format(PropertyHelper.GetLocalizedString("lblPeakVueLimits", "CommonProfileModule"));
            // InitBlockAddresses must run here so that tag is set before any container read or
            // write uses it.
            InitBlockAddresses();
            InitChangeDetector();
            // Forwards the feeder's PeakVue range changes, so bindings and the RangeValidator
            // attributes that name MeasuringRangeMin/Max refresh.
            if (this.feeder != null)
                this.feeder.PropertyChanged += feeder_PropertyChanged;
        }

        public override string Group { get { return "^PeakVueLimits$"; } }

        /// <summary>
        /// Write and read touch the monitoring blocks only while this returns true, which is while
        /// the feeder's PeakVue analysis is active.
        /// </summary>
        protected override bool IsFunctionAvailable(IPeakVueAnalysis feeder)
        {
            return feeder.PeakVueAnalysisActiv;
        }

        /// <summary>
        /// Turns feeder notifications into notifications for this object: activation changes raise
        /// the availability change, and the range properties are renamed to MeasuringRangeMax/Min.
        /// </summary>
        protected override void RegisterFunctionAvailableChanged(WendyProfileModule.Interfaces.IPeakVueAnalysis feeder)
        {
            if (feeder != null)
                feeder.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == "PeakVueAnalysisActiv")
                        RaiseIsFunctionAvailableChanged();

                    if (e.PropertyName == "PeakVueMeasuringRangeMax")
                        RaisePropertyChanged("MeasuringRangeMax");
                    if (e.PropertyName == "PeakVueMeasuringRangeMin")
                        RaisePropertyChanged("MeasuringRangeMin");
                };
        }

        /// <summary>
        /// Only threshold, hysteresis and limit suppression vary. Every other field gets a fixed
        /// value, such as lower limit float.MinValue, latching off and a (0,0,0) reset address,
        /// which CheckMonitoring expects to find again on read.
        /// </summary>
        private void SetMonitoring(Monitoring blk, BlockAddress dataSource, BlockAddress statusSource, float threshold, float hysteresis, bool enableLimitSuppression)
        {
            blk.Threshold.Lowerhysteresisvalue = 0;
            blk.Threshold.Lowerlimitvalue = float.MinValue;
            blk.Threshold.Processvaluemax = int.MaxValue;
            blk.Threshold.Upperlimitvalue = threshold;
            blk.Threshold.Upperhysteresisvalue = hysteresis;
            blk.Datasource = dataSource; //Datasource
            blk.Statussource = statusSource;  //Statussource
            blk.Enablelatching = false;
            blk.Resetlatchfct = new BlockAddress(0, 0, 0);    //Resetlatchfct
            blk.Enablelimitsuppr = enableLimitSuppression;
        }

        /// <summary>
        /// Mirrors SetMonitoring field by field and throws ProfileConstandException naming the
        /// first field that differs, so the check order decides which field is reported.
        /// </summary>
        private void CheckMonitoring(Monitoring blk, BlockAddress dataSource, BlockAddress statusSource, float threshold, float hysteresis, bool enableLimitSuppression)
        {
            if (blk.Threshold.Lowerhysteresisvalue != 0)
                throw new ProfileConstandException("Threshold.Lowerhysteresisvalue");
            if (blk.Threshold.Lowerlimitvalue != float.MinValue)
                throw new ProfileConstandException("Threshold.Lowerlimitvalue");
            if (blk.Threshold.Processvaluemax != int.MaxValue)
                throw new ProfileConstandException("Threshold.Processvaluemax");
            if (blk.Threshold.Upperlimitvalue != threshold)
                throw new ProfileConstandException("Threshold.Upperlimitvalue");
            if (blk.Threshold.Upperhysteresisvalue != hysteresis)
                throw new ProfileConstandException("Threshold.Upperhysteresisvalue");
            if (blk.Datasource != dataSource)
                throw new ProfileConstandException("Monitoring.Datasource");
            if (blk.Statussource != statusSource)
                throw new ProfileConstandException("Monitoring.Statussource");
            if (blk.Resetlatchfct != new BlockAddress(0, 0, 0))
                throw new ProfileConstandException("Monitoring.Resetlatchfct");
            if (blk.Enablelatching != false)
                throw new ProfileConstandException("Monitoring.Enablelatching");
            if (blk.Enablelimitsuppr != enableLimitSuppression)
                throw new ProfileConstandException("Monitoring.EnableLimitSuppr");
        }

        public override void WriteToContainer(AtgContainer container)
        {
            // BasisInfo holds the per-output enabled flag under a key such as "PVL-DOut2.Enabled"
            // for Number 2.
            var spk = container.GetBlock<BasisInfo>(10, 1);
            // Both blocks are obtained whether or not the function is on, because both branches
            // pass them to the metadata writer. The tag is what ReadFromContainer filters on to
            // find them again. Index 0 is the alert monitor and index 1 the danger monitor.
            var btr = container.AllocBlocks<Monitoring>(6, 2, x => { x.Tag = tag; });
            var mo_alert_alarm = btr[0];
            var mo_danger_alarm = btr[1];

            // When the function is disabled or unavailable, the blocks are not configured and the
            // enabled key is not written. Metadata is still written with priority 2, and the alarm
            // sources appear only if FunctionEnabled is true, that is, when the function is
            // enabled but unavailable.
            if (FunctionEnabled && FunctionAvailable)
            {
                spk.SetValue("PVL-DOut" + Number.ToString() + ".Enabled", FunctionEnabled);
                var dcc = container.GetBlock<DataCaptureEvt>(97, 1);
                // Both monitors share the PeakVue data source and the measurement-not-OK status
                // source, each with zero hysteresis.
                SetMonitoring(mo_alert_alarm, feeder.PeakVueDataSource, feeder.MeasurementNotOkSource, AlertLimit, 0, LimitSuppressionEnabled);
                SetMonitoring(mo_danger_alarm, feeder.PeakVueDataSource, feeder.MeasurementNotOkSource, DangerLimit, 0, LimitSuppressionEnabled);
                // These output addresses are handed to the base class; ReadFromContainer restores
                // the same values.
                AlertSource = mo_alert_alarm.Address.GetValueAddr(1);
                DangerSource = mo_danger_alarm.Address.GetValueAddr(1);

                // Number 1 routes to events 1793/2049 and Number 2 to 1794/2050, matching the
                // event IDs published in WriteMetadataToContainer. Any other Number leaves the
                // capture slots unchanged.
                switch (Number)
                {
                    case 1:
                        dcc.Datasource[EventIdHelper.GetIDEventIndex(1793)] = mo_alert_alarm.Address.GetValueAddr(1);
                        dcc.Datasource[EventIdHelper.GetIDEventIndex(2049)] = mo_danger_alarm.Address.GetValueAddr(1);
                        break;
                    case 2:
                        dcc.Datasource[EventIdHelper.GetIDEventIndex(1794)] = mo_alert_alarm.Address.GetValueAddr(1);
                        dcc.Datasource[EventIdHelper.GetIDEventIndex(2050)] = mo_danger_alarm.Address.GetValueAddr(1);
                        break;
                }
                WriteMetadataToContainer(container, mo_alert_alarm, mo_danger_alarm);
            }
            else
                WriteMetadataToContainer(container, mo_alert_alarm, mo_danger_alarm, FunctionEnabled, 2);
        }

        /// <summary>
        /// Fetches the status metadata, fills the widget and data paths, and writes it back with
        /// SetStatusMetaData at the end. The functionEnabled parameter, not the property, decides
        /// whether the widget gets the alarm sources.
        /// </summary>
        void WriteMetadataToContainer(AtgContainer container, Monitoring mo_alert_alarm, Monitoring mo_danger_alarm, bool functionEnabled = true, int priority = 1)
        {
            var metaData = ProfileHelper.GetStatusMetaData(container);
            var monStateConst = new MonitorStateConst();
            var bi = ba_SystemState;
            // Each state or latch source reads the _MonitoringStatus entry at the block's Index
            // minus one, tested against a status constant. A monitoring block with Index 5, for
            // example, is read from _MonitoringStatus[4].
            var state = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>
                (bi, blk => blk._MonitoringStatus[mo_alert_alarm.Index - 1], 2, monStateConst.STATUS_MON_IS_NOK);
            bi = ba_SystemState;
            var state2 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>
                (bi, blk => blk._MonitoringStatus[mo_danger_alarm.Index - 1], 2, monStateConst.STATUS_MON_IS_NOK);
            bi = ba_SystemState;
            var latched = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>
                (bi, blk => blk._MonitoringStatus[mo_alert_alarm.Index - 1], 2, monStateConst.STATUS_MON_LATCH_ACTIVE);
            bi = ba_SystemState;
            var latched2 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatus, ushort>
                (bi, blk => blk._MonitoringStatus[mo_danger_alarm.Index - 1], 2, monStateConst.STATUS_MON_LATCH_ACTIVE);
            // Threshold and hysteresis sources read the live values back from each Monitoring
            // block rather than from this view model.
            var rDS = BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(mo_alert_alarm.Address, blk => blk._Threshold._UpperLimitValue);
            var hDS = BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(mo_alert_alarm.Address, blk => blk._Threshold._UpperHysteresisValue);
            var rDS2 = BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(mo_danger_alarm.Address, blk => blk._Threshold._UpperLimitValue);
            var hDS2 = BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(mo_danger_alarm.Address, blk => blk._Threshold._UpperHysteresisValue);

            // The widget path is built from the feeder's GUI path plus a name made from "PeakVue",
            // "LinGauge" and "DO" followed by the output number.
            var exAnalysis = string.Format("{0}.Widgets.{1}", feeder.MetaDataGuiPath, UIMetaDataPaths.GetWidgetName("PeakVue", "LinGauge", "DO" + number));

            UIMetaDataLinGaugeWidgetPaths.SetUiWidget(metaData, exAnalysis, priority, GuiWidgetOrder.ANALYSIS, "lblPeakVue");

            if (functionEnabled)
            {
                metaData.SetElement(exAnalysis + ".AlertAlarm.State.DS", state);
                metaData.SetElement(exAnalysis + ".AlertAlarm.Latched.DS", latched);
                metaData.SetElement(exAnalysis + ".AlertAlarm.Threshold.DS", rDS);
                metaData.SetElement(exAnalysis + ".AlertAlarm.Hysteresis.DS", hDS);
                metaData.SetElement(exAnalysis + ".DangerAlarm.State.DS", state2);
                metaData.SetElement(exAnalysis + ".DangerAlarm.Latched.DS", latched2);
                metaData.SetElement(exAnalysis + ".DangerAlarm.Threshold.DS", rDS2);
                metaData.SetElement(exAnalysis + ".DangerAlarm.Hysteresis.DS", hDS2);
            }
            // Range, value, unit and measurement-OK sources are published in both modes, so the
            // gauge has data even without alarms.
            metaData.SetElement(exAnalysis + ".MeasRangeMax.C", feeder.PeakVueMeasuringRangeMax);
            metaData.SetElement(exAnalysis + ".MeasRangeMin.C", feeder.PeakVueMeasuringRangeMin);
            metaData.SetElement(exAnalysis + ".Value.DS", feeder.PeakVueBlockDataSource);
            metaData.SetElement(exAnalysis + ".Unit.C", feeder.PeakVueUnit);
            metaData.SetElement(exAnalysis + ".COK.DS", feeder.MeasurementNotOkBlockDataSource);
            // This uses the FunctionEnabled property, not the parameter, so the
            // enabled-but-unavailable case still writes limit suppression metadata.
            if (FunctionEnabled && LimitSuppressionEnabled)
            {
                LimitHelper.SetMetaDataLimitSuppressionAnalysis(metaData, feeder.MetaDataGuiPath, mo_alert_alarm, feeder.MeasureChannel, Number);
            }

            var i18NManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<Ii18nManager>();
            var pvueAnalysisPath = string.Format("{0}.Analysis.PeakVue.", feeder.MetaDataDataPath);
            // When enabled, the data path gets live .DS sources and event IDs. When disabled, it
            // gets .C constants of 0.0f and false instead. The unit ID is written either way.
            if (FunctionEnabled)
            {
                metaData.SetElement(pvueAnalysisPath + "AlarmEnabled.C", true);
                metaData.SetElement(pvueAnalysisPath + "AlertLimit.DS", rDS);
                metaData.SetElement(pvueAnalysisPath + "AlertLimit.U", i18NManager.GetUnitId(feeder.PeakVueUnit));

                metaData.SetElement(pvueAnalysisPath + "AlertState.DS", state);
                metaData.SetElement(pvueAnalysisPath + "DangerLimit.DS", rDS2);
                metaData.SetElement(pvueAnalysisPath + "DangerLimit.U", i18NManager.GetUnitId(feeder.PeakVueUnit));

                metaData.SetElement(pvueAnalysisPath + "DangerState.DS", state2);

                switch (Number)
                {
                    case 1:
                        metaData.SetElement(pvueAnalysisPath + "AlertState.EVT", EventIdHelper.GetIDEventID(1793));
                        metaData.SetElement(pvueAnalysisPath + "AlertState.IV", true);
                        metaData.SetElement(pvueAnalysisPath + "DangerState.EVT", EventIdHelper.GetIDEventID(2049));
                        metaData.SetElement(pvueAnalysisPath + "DangerState.IV", true);
                        metaData.SetElement(pvueAnalysisPath + "DangerState.IDA", true);
                        break;
                    case 2:
                        metaData.SetElement(pvueAnalysisPath + "AlertState.EVT", EventIdHelper.GetIDEventID(1794));
                        metaData.SetElement(pvueAnalysisPath + "AlertState.IV", true);
                        metaData.SetElement(pvueAnalysisPath + "DangerState.EVT", EventIdHelper.GetIDEventID(2050));
                        metaData.SetElement(pvueAnalysisPath + "DangerState.IV", true);
                        metaData.SetElement(pvueAnalysisPath + "DangerState.IDA", true);
                        break;
                }
            }
            else
            {
                metaData.SetElement(pvueAnalysisPath + "AlarmEnabled.C", false);
                metaData.SetElement(pvueAnalysisPath + "AlertLimit.C", 0.0f);
                metaData.SetElement(pvueAnalysisPath + "AlertLimit.U", i18NManager.GetUnitId(feeder.PeakVueUnit));
                metaData.SetElement(pvueAnalysisPath + "AlertState.C", false);
                metaData.SetElement(pvueAnalysisPath + "DangerLimit.C", 0.0f);
                metaData.SetElement(pvueAnalysisPath + "DangerLimit.U", i18NManager.GetUnitId(feeder.PeakVueUnit));
                metaData.SetElement(pvueAnalysisPath + "DangerState.C", false);
            }

            ProfileHelper.SetStatusMetaData(container, metaData);
        }

        /// <summary>
        /// FunctionEnabled starts as false, so a missing key reads as disabled.
        /// </summary>
        public override void ReadFromContainer(AtgContainer container)
        {
            var spk = container.GetBlock<BasisInfo>(10, 1);
            FunctionEnabled = false;

            if (spk.PathExist("PVL-DOut" + Number.ToString() + ".Enabled"))
                FunctionEnabled = spk.GetValue<bool>("PVL-DOut" + Number.ToString() + ".Enabled");

            // Disabled outputs reset to the default limits. An output that is enabled but
            // unavailable keeps its current limits, because neither this branch nor the block read
            // below changes them.
            if (FunctionEnabled == false)
                SetDefaultLimits();

            if (FunctionEnabled && FunctionAvailable)
            {
                // The two blocks are assumed to come back in the order they were written, alert
                // first and danger second.
                var btr = container.GetAllocBlocks<Monitoring>(6, x => x.Tag == tag);
                var mo_alert_alarm = btr[0];
                var mo_danger_alarm = btr[1];

                // Limit suppression is taken from the alert block only, and CheckMonitoring then
                // requires the danger block to match it.
                LimitSuppressionEnabled = mo_alert_alarm.Enablelimitsuppr;
                AlertLimit = mo_alert_alarm.Threshold.Upperlimitvalue;
                DangerLimit = mo_danger_alarm.Threshold.Upperlimitvalue;
                // The limits are passed back in from the blocks themselves, so what these calls
                // really verify is the fixed fields. On a mismatch the exception leaves the
                // properties already updated and skips SetOriginals.
                CheckMonitoring(mo_alert_alarm, feeder.PeakVueDataSource, feeder.MeasurementNotOkSource, AlertLimit, 0, LimitSuppressionEnabled);
                CheckMonitoring(mo_danger_alarm, feeder.PeakVueDataSource, feeder.MeasurementNotOkSource, DangerLimit, 0, LimitSuppressionEnabled);

                AlertSource = mo_alert_alarm.Address.GetValueAddr(1);
                DangerSource = mo_danger_alarm.Address.GetValueAddr(1);
            }
            // Resets the baseline so that freshly loaded values do not count as user changes.
            _changeDetector.SetOriginals();
        }

        void feeder_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "PeakVueMeasuringRangeMax")
                RaisePropertyChanged("MeasuringRangeMax");
            if (e.PropertyName == "PeakVueMeasuringRangeMin")
                RaisePropertyChanged("MeasuringRangeMin");
        }

        void InitChangeDetector()
        {
            // Tracks the four persisted properties and pushes the change state into HasChanges.
            // The first baseline is taken at construction time.
            _changeDetector = new ChangeDetector<PeakVueLimitsDigitalOutputSubpartViewModel>(this);
            _changeDetector.SetHasChanges = (x) => HasChanges = x;
            _changeDetector.Add(x => x.FunctionEnabled);
            _changeDetector.Add(x => x.AlertLimit);
            _changeDetector.Add(x => x.DangerLimit);
            _changeDetector.Add(x => x.LimitSuppressionEnabled);
            _changeDetector.SetOriginals();
        }

        void InitBlockAddresses()
        {
            // The tag is 33 for output 1 and 34 for output 2, and it stays 0 for any other Number.
            switch (Number)
            {
                case 1:
                    tag = 33;
                    break;
                case 2:
                    tag = 34;
                    break;
            }
        }

        public override void SetDefaultLimits()
        {
            // Sets the defaults to 60% and 80% of the range maximum. A maximum of 50 gives an
            // alert of 30 and a danger of 40, and a null feeder gives 0 for both, which still
            // passes the cross-check.
            AlertLimit = (float)(MeasuringRangeMax * 0.6);
            DangerLimit = (float)(MeasuringRangeMax * 0.8);
        }

        public string PeakVueUnit
        {
            get
            {
                // An empty unit is returned when there is no feeder.
                return feeder == null ? "" : feeder.PeakVueUnit;
            }
        }

        /// <summary>
        /// The override exists only to attach the editor attributes; it delegates to the base
        /// property.
        /// </summary>
        [DisplayName("lblEnabled"), Description("ttEnabled"), Group("PeakVueLimits"), Order(1)]
        public override bool FunctionEnabled
        {
            get { return base.FunctionEnabled; }
            set { base.FunctionEnabled = value; }
        }

        /// <summary>
        /// The Active attributes below name this method, so those fields are active only while the
        /// function is enabled. It returns text, not a bool.
        /// </summary>
        public string limitMonitoringActive()
        {
            if (FunctionEnabled == false)
                return "false";
            else
                return "true";
        }

        /// <summary>
        /// New instances start with limit suppression on until a container read overwrites it.
        /// </summary>
        bool _limitSuppressionEnabled = true;
        [DisplayName("lblLimitSuppression"), Description("ttLimitSuppression"), Group("PeakVueLimits"), Order(2), Active("!limitMonitoringActive")]
        public bool LimitSuppressionEnabled
        {
            get
            {
                return _limitSuppressionEnabled;
            }
            set
            {
                _limitSuppressionEnabled = value;
                RaisePropertyChanged("LimitSuppressionEnabled");
            }
        }

        public double MeasuringRangeMin
        {
            get
            {
                // Returns 0 without a feeder. The RangeValidator on both limits reads this
                // property by name.
                return feeder == null ? 0 : feeder.PeakVueMeasuringRangeMin;
            }
        }

        public double MeasuringRangeMax
        {
            get
            {
                return feeder == null ? 0 : feeder.PeakVueMeasuringRangeMax;
            }
        }

        float _alertLimit;
        [DisplayName("lblAlertAlarm"), Description("ttAlertAlarm"), Group("PeakVueLimits"), Order(20), RangeValidator(Min = "!MeasuringRangeMin", Max = "!MeasuringRangeMax"),
         Unit("!PeakVueUnit", "false"), Active("!limitMonitoringActive")]
        public float AlertLimit
        {
            get
            {
                return _alertLimit;
            }
            set
            {
                _alertLimit = value;
                RaisePropertyChanged("AlertLimit");
            }
        }

        float _dangerLimit;
        /// <summary>
        /// Order(10) is lower than AlertLimit's Order(20).
        /// </summary>
        [DisplayName("lblDangerAlarm"), Description("ttDangerAlarm"), Group("PeakVueLimits"), Order(10), RangeValidator(Min = "!MeasuringRangeMin", Max = "!MeasuringRangeMax"),
         Unit("!PeakVueUnit", "false"), Active("!limitMonitoringActive")]
        public float DangerLimit
        {
            get
            {
                return _dangerLimit;
            }
            set
            {
                _dangerLimit = value;
                RaisePropertyChanged("DangerLimit");
            }
        }

        [CrossCheckMethod]
        public CheckResult CheckDangerGreaterAlertLimits()
        {
            var result = new CheckResult();
            result.Message = string.Format(PropertyHelper.GetLocalizedString("lblDangerAlarmMustBeGreaterThanAlertAlarm", "CommonProfileModule"));

            if (DangerLimit < AlertLimit)
            {
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => DangerLimit));
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => AlertLimit));
            }

            return result.PropertyInfos.Count > 0 ? result : null;
        }
    }
}
