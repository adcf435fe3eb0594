/*
 * Edits, stores and reloads the alert and danger upper limits of a not-first-order analysis for
 * one numbered digital output, kept as two Monitoring blocks in an AtgContainer. WriteToContainer
 * fills both blocks from the bound properties, records the enabled flag in BasisInfo, links the
 * block outputs to data-capture event slots and then describes gauge, flag and notification
 * widgets in the status metadata. ReadFromContainer reverses this: it finds the blocks by the
 * per-output tag and throws if a block's fixed settings differ from what SetMonitoring writes. The
 * feeder measurement supplies data sources, measuring range and unit, and its property changes are
 * forwarded to the bound range and unit properties. A ChangeDetector compares the edited
 * parameters with the values captured after the last load to set HasChanges.
 */
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using System.ComponentModel;
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using DixonProfileModule.Common;
using WendyProfileModule.Interfaces;
using CommonUIInterfaces.I18n;
using CommonServiceLocator;
using WendyBaseInterface.WendyProfile;
using GenericUIModule.WidgetDescription;
using BsonParser;
using DixonProfileModule.Interfaces;
using WendyProfileModule;
using CommonDeviceInterface.LogEvent;
using CommonDeviceInterface.Profile;
using WendyProfileModule.Common;
using PelraVia.DefaultDataDescriptions;
using LimitHelper = DixonProfileModule.Common.LimitHelper;

namespace DixonProfileModule.ProfileDixon.DigitalOutputSubparts
{
    /// <summary>
    /// Of the two Monitoring blocks, the first always carries the alert limit and the second the
    /// danger limit; writing, reading and metadata code all index them that way.
    /// </summary>
    [I18NAttribute("DixonProfileModule")]
    public class NotFirstOrderDigitalOutputSubpartViewModel : AbstractDigitalOutputSubpartViewModel<INotFirstOrderAnalysis, INotFirstOrderSettings>
    {
        /// <summary>
        /// Address of the analysis tracking status block for this output, built in the constructor
        /// from the output number; the MeasOK flag and the out-of-speed-range notification bind to
        /// its result-valid field.
        /// </summary>
        private readonly BlockAddress ba_NotFirstOrderState;
        /// <summary>
        /// Stamped on this output's two Monitoring blocks when allocating and used to find them
        /// again on read: 33 for output 1, 34 for output 2, and 0 for any other number, since
        /// InitBlockAddresses leaves it unset then.
        /// </summary>
        private ushort tag;
        private const int AlertOr = 0;
        private const int DangerOr = 1;
        private const int AlertBand1 = 0;
        private const int DangerBand1 = 1;
        /// <summary>
        /// Tracks FunctionEnabled, AlertLimit, DangerLimit and LimitSuppressionEnabled against
        /// their last captured values.
        /// </summary>
        private ChangeDetector<NotFirstOrderDigitalOutputSubpartViewModel> _changeDetector;

        private float _alertLimit;

        private float _dangerLimit;

        /// <summary>
        /// Starts true, so limit suppression is on until a stored flag is loaded.
        /// </summary>
        private bool _limitSuppressionEnabled = true;

        /// <summary>
        /// The tag is set before the change detector captures originals, and the feeder handler is
        /// attached only when a feeder exists; without one the range and unit properties fall back
        /// to 0 and an empty string.
        /// </summary>
        public NotFirstOrderDigitalOutputSubpartViewModel(WendyProfileModule.Interfaces.IMeasurement feeder, IOutputSettings[] configs, int number)
            : base(feeder, configs, number)
        {
            DisplayName = string.Format(PropertyHelper.GetLocalizedString(DisplayNameLblParts[0], "DixonProfileModule"));
            InitBlockAddresses();
            InitChangeDetector();
            if (this.feeder != null)
            {
                this.feeder.PropertyChanged += Feeder_PropertyChanged;
            }
            //  0x3A = 58
            ba_NotFirstOrderState = new BlockAddress(0x3A, (byte)number, 0);
        }

        #region Properties

        /// <summary>
        /// The first entry serves as the localization key for DisplayName and as the label passed
        /// to the limit suppression metadata.
        /// </summary>
        public override string[] DisplayNameLblParts => new string[] { "lblNotFirstOrderAnalysis" };

        #endregion

        /// <summary>
        /// Apart from the ^ and $ anchors this text equals the Group attribute on the parameters
        /// below.
        /// </summary>
        public override string Group { get { return "^NotFirstOrderLimits$"; } }


        /// <summary>
        /// Availability follows the analysis flag on the feeder, while the enabled default comes
        /// from the output settings in IsFunctionEnabled.
        /// </summary>
        protected override bool IsFunctionAvailable(INotFirstOrderAnalysis feeder)
        {
            return feeder.NotFirstOrderAnalysisActiv;
        }

        protected override void RegisterFunctionAvailableChanged(INotFirstOrderAnalysis feeder)
        {
            if (feeder != null)
            {
                // Besides availability, range changes are forwarded so the properties named by the
                // RangeValidator attributes report new bounds.
                feeder.PropertyChanged += (s, e) =>
                {
                    switch (e.PropertyName)
                    {
                        case nameof(feeder.NotFirstOrderAnalysisActiv):
                            RaiseIsFunctionAvailableChanged();
                            break;
                        case nameof(feeder.NotFirstOrderMeasuringRangeMax):
                            RaisePropertyChanged(nameof(MeasuringRangeMax));
                            break;
                        case nameof(feeder.NotFirstOrderMeasuringRangeMin):
                            RaisePropertyChanged(nameof(MeasuringRangeMin));
                            break;
                    }
                };
            }
        }

        #region protected Methods

		/// <summary>
		/// Only the upper limit is active: the lower limit is pushed to float.MinValue with zero
		/// hysteresis, latching is off and the reset-latch address is zeroed. Each fixed value
		/// written here is checked again in CheckMonitoring, so a change to one must be made in
		/// both or reloading the profile throws.
		/// </summary>
		private void SetMonitoring(Monitoring blk, BlockAddress dataSource, BlockAddress statusSource, float threshold, float hysteresis, bool enableLimitSuppression)
		{
			blk.Threshold.Lowerhysteresisvalue = 0;
			blk.Threshold.Lowerlimitvalue = float.MinValue;
			blk.Threshold.Processvaluemax = int.MaxValue;

			blk.Threshold.Upperlimitvalue = threshold;
			blk.Threshold.Upperhysteresisvalue = hysteresis;
			blk.Datasource = dataSource;
			blk.Statussource = statusSource;
			blk.Enablelatching = false;
			blk.Resetlatchfct = new BlockAddress(0, 0, 0);
			blk.Enablelimitsuppr = enableLimitSuppression;
        }

		/// <summary>
		/// Throws ProfileConstandException naming the first field that does not match what
		/// SetMonitoring would write; when ProfileHelper.checkInactive() returns true nothing is
		/// checked.
		/// </summary>
		private void CheckMonitoring(Monitoring blk, BlockAddress dataSource,
			BlockAddress statusSource,
			float threshold, float hysteresis, bool enableLimitSuppression, BasisInfo bInfo)
		{
			if (ProfileHelper.checkInactive()) return;

			if (blk.Threshold.Lowerhysteresisvalue != 0) throw new ProfileConstandException(@"Threshold.Lowerhysteresisvalue");
			if (blk.Threshold.Lowerlimitvalue != float.MinValue) throw new ProfileConstandException(@"Threshold.Lowerlimitvalue");
			if (blk.Threshold.Processvaluemax != int.MaxValue) throw new ProfileConstandException(@"Threshold.Processvaluemax");

			if (blk.Threshold.Upperlimitvalue != threshold) throw new ProfileConstandException(@"Threshold.Upperlimitvalue");
			if (blk.Threshold.Upperhysteresisvalue != hysteresis) throw new ProfileConstandException(@"Threshold.Upperhysteresisvalue");
			if (blk.Statussource != statusSource) throw new ProfileConstandException(@"Monitoring.Statussource");

			var defaultBA = new BlockAddress(0, 0, 0);
			if (blk.Resetlatchfct != defaultBA)
				throw new ProfileConstandException(@"Monitoring.Resetlatchfct");
			if (blk.Enablelatching)
				throw new ProfileConstandException(@"Monitoring.Enablelatching");
			if (blk.Enablelimitsuppr != enableLimitSuppression)
				throw new ProfileConstandException(@"Monitoring.EnableLimitSuppr");
		
			// The data source is compared only for profile parts carrying a version entry other
			// than "0.0"; with a missing entry or "0.0" any data source is accepted.
			var path = WendyBaseInterface.WendyProfil.AbstractSingleChannelPartFactory.GetProfilePartVersionPath((byte)Number);
			bool isNewProfilPart = bInfo.PathExist(path) && bInfo.GetValue<string>(path) != "0.0";
			if (isNewProfilPart)
			{
				if (blk.Datasource != dataSource ) throw new ProfileConstandException(@"Monitoring.Datasource");
			}
		}

		#endregion
		#region public methods
		/// <summary>
		/// Both Monitoring blocks are allocated and tagged even when the function is off, but the
		/// enabled flag reaches BasisInfo only when the function is available and enabled, and an
		/// absent key reads back as disabled.
		/// </summary>
		public override void WriteToContainer(AtgContainer container)
		{
			var basisInfo = container.GetBlock<BasisInfo>(10, 1);
			var monitoring = ProfileHelper.AllocBlocks<Monitoring>(container, 6, 2, x => x.Tag = tag);

			var mom0 = monitoring[0];
			var mom1 = monitoring[1];

			if (FunctionAvailable && FunctionEnabled)
			{
				basisInfo.SetValue("NFO-DOut" + this.Number + ".Enabled", this.FunctionEnabled);
				var dceBlk = container.GetBlock<DataCaptureEvt>(97, 1);

				SetMonitoring(mom0, feeder.NotFirstOrderDataSource, feeder.MeasurementNotOkSource, AlertLimit, 0, LimitSuppressionEnabled);
				SetMonitoring(mom1, feeder.NotFirstOrderDataSource, feeder.MeasurementNotOkSource, DangerLimit, 0, LimitSuppressionEnabled);

				// The alert and danger sources are value address 1 of each block; they feed the
				// data-capture slots below and are rebuilt the same way in ReadFromContainer.
				AlertSource = mom0.Address.GetValueAddr(1);
				DangerSource = mom1.Address.GetValueAddr(1);

				// Each output number has its own alert and danger event ids, the same pairs used
				// for the EVT entries in WriteMetadataToContainer; output 2, for example, puts
				// AlertSource at the slot for 3074 and DangerSource at 3330, and numbers other
				// than 1 and 2 register no slots.
				switch (this.Number)
				{
					case 1:
						dceBlk.Datasource[EventIdHelper.GetIDEventIndex(3073)] = AlertSource;
						dceBlk.Datasource[EventIdHelper.GetIDEventIndex(3329)] = DangerSource;
						break;
					case 2:
						dceBlk.Datasource[EventIdHelper.GetIDEventIndex(3074)] = AlertSource;
						dceBlk.Datasource[EventIdHelper.GetIDEventIndex(3330)] = DangerSource;
						break;
				}

				AddLogEvents(container);
				WriteMetadataToContainer(container, mom0, mom1);
			}
			else if (FunctionAvailable)
			{
				WriteMetadataToContainer(container, null, null, 2); //Funktion nicht aktiv, trotzdem Oberfläche erstellen
			}
		}
		#endregion

		#region private methods
		/// <summary>
		/// Peak2Peak and any unlisted evaluation mode both give the peak-to-peak label.
		/// </summary>
		private string WidgetTitle
		{
			get
			{
				switch (this.feeder.NotFirstOrderEvaluation)
				{
					case NotFirstOrderEvalEnum.Rms:
						return "lblNotFirstOrderRMS";
					case NotFirstOrderEvalEnum.Zero2Peak:
						return "lblNotFirstOrder0P";
					case NotFirstOrderEvalEnum.Peak2Peak:
					default:
						return "lblNotFirstOrderPP";
				}
			}
		}
		/// <summary>
		/// The gauge widget with its range, value, unit and channel-ok bindings is always written;
		/// alarm, flag, notification and live data entries are written only when both blocks are
		/// given, otherwise the data entries get constant disabled values. The caller passes
		/// priority 2 when the function is not active.
		/// </summary>
		private void WriteMetadataToContainer(AtgContainer container,
			Monitoring mo_alert_alarm, Monitoring mo_danger_alarm, int priority = 1)
		{
			var statusmd = ProfileHelper.GetStatusMetaData(container);
			var dataPath = $@"{feeder.MetaDataDataPathAnalysisGap}.Analysis.NotFirstOrder.";
			var tri = ServiceLocator.Current.GetInstance<Ii18nManager>();

			// For output 1 the widget name is built from "NotFirstOrder", "LinGauge" and "DO1", so
			// each output gets its own gauge under the analysis GUI path.
			var widgetRootPath = $@"{feeder.MetaDataGuiPathAnalysisGap}.Widgets.{UIMetaDataPaths.GetWidgetName("NotFirstOrder", "LinGauge", $"DO{Number}")}";
			UIMetaDataLinGaugeWidgetPaths.SetUiWidget(statusmd, widgetRootPath,
				priority, GuiWidgetOrder.LIMIT,
				WidgetTitle);

			statusmd.SetElement(widgetRootPath + ".MeasRangeMax.C", feeder.NotFirstOrderMeasuringRangeMax);
			statusmd.SetElement(widgetRootPath + ".MeasRangeMin.C", feeder.NotFirstOrderMeasuringRangeMin);
			statusmd.SetElement(widgetRootPath + ".Value.DS", feeder.NotFirstOrderBlockDataSource);
			statusmd.SetElement(widgetRootPath + ".Unit.C", feeder.NotFirstOrderUnit);
			statusmd.SetElement(widgetRootPath + ".COK.DS", feeder.MeasurementNotOkBlockDataSource);

			if (mo_alert_alarm != null && mo_danger_alarm != null)
			{
				var alertState = MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(mo_alert_alarm.Index);
				var dangerState = MonitoringBlockDataSourceHelper.CreateMonitoringNokBDS(mo_danger_alarm.Index);
				var alertLatchedInfo = MonitoringBlockDataSourceHelper.CreateMonitoringLatchActiveBDS(mo_alert_alarm.Index);
				var dangerLatchedInfo = MonitoringBlockDataSourceHelper.CreateMonitoringLatchActiveBDS(mo_danger_alarm.Index);
				// Threshold and hysteresis bindings point at the upper-limit fields of each
				// Monitoring block rather than at this view model's limit properties.
				var alertLimit = mo_alert_alarm.Address.CreateBlockDataSource<Monitoring, float>(blk => blk._Threshold._UpperLimitValue);
				var alertHysteresis = mo_alert_alarm.Address.CreateBlockDataSource<Monitoring, float>(blk => blk._Threshold._UpperHysteresisValue);
				var dangerLimit = mo_danger_alarm.Address.CreateBlockDataSource<Monitoring, float>(blk => blk._Threshold._UpperLimitValue);
				var dangerHysteresis = mo_danger_alarm.Address.CreateBlockDataSource<Monitoring, float>(blk => blk._Threshold._UpperHysteresisValue);

				statusmd.SetElement(widgetRootPath + ".AlertAlarm.State.DS", alertState);
				statusmd.SetElement(widgetRootPath + ".AlertAlarm.Latched.DS", alertLatchedInfo);
				statusmd.SetElement(widgetRootPath + ".AlertAlarm.Threshold.DS", alertLimit);
				statusmd.SetElement(widgetRootPath + ".AlertAlarm.Hysteresis.DS", alertHysteresis);

				statusmd.SetElement(widgetRootPath + ".DangerAlarm.State.DS", dangerState);
				statusmd.SetElement(widgetRootPath + ".DangerAlarm.Latched.DS", dangerLatchedInfo);
				statusmd.SetElement(widgetRootPath + ".DangerAlarm.Threshold.DS", dangerLimit);
				statusmd.SetElement(widgetRootPath + ".DangerAlarm.Hysteresis.DS", dangerHysteresis);

                // Suppression metadata is tied to the alert block only.
                if (LimitSuppressionEnabled)
				{
					LimitHelper.SetMetaDataLimitSuppression(statusmd, feeder.MetaDataGuiPathAnalysisGap, UsedMeasureChannel, Number, mo_alert_alarm, DisplayNameLblParts[0]);
				}

				// The MeasOK flag widget and the notification state all bind to this one
				// result-valid field.
				BlockDataSource orAnalysisTrackingStateBDS = ba_NotFirstOrderState
				.CreateBlockDataSource<AnalysisTrackingStatus, uint>(blk => blk._IsResultValid, 2, 1);

				string alarmRootPath = $@"{feeder.MetaDataGuiPathAnalysisGap}.Widgets.MeasOK";
				UIMetaDataFlagsWidgetPaths.SetUiWidget(statusmd, alarmRootPath,
				1, GuiWidgetOrder.CHANNELOK,
				"lblMeasureResultValid");

				statusmd.SetElement(alarmRootPath + ".HeadFlag.TrueColor.C", "Ok");
				statusmd.SetElement(alarmRootPath + ".HeadFlag.FalseColor.C", "ChNotOk");
				statusmd.SetElement(alarmRootPath + ".HeadFlag.State.DS", orAnalysisTrackingStateBDS);

				var flagPath = @"1";
				statusmd.SetElement(alarmRootPath + UIMetaDataFlagsWidgetPaths.FLAG_NAME(flagPath) + ".TT", "lblMeasureResultValid");
				statusmd.SetElement(alarmRootPath + UIMetaDataFlagsWidgetPaths.FLAG_TRUE_COLOR(flagPath) + ".C", "Ok");
				statusmd.SetElement(alarmRootPath + UIMetaDataFlagsWidgetPaths.FLAG_FALSE_COLOR(flagPath) + ".C", "ChNotOk");
				statusmd.SetElement(alarmRootPath + UIMetaDataFlagsWidgetPaths.FLAG_STATE(flagPath) + ".DS", orAnalysisTrackingStateBDS);

				// For output 1 the keys become
				// GUI.Notification.Info.OutOfSpeedRange1.State.1.State.DS and .I, and the text
				// receives the output number and DisplayName as its two parameters.
				string ntfTag = string.Format("OutOfSpeedRange{0}", Number);
				statusmd.SetElement(string.Format("GUI.Notification.Info.{0}.State.{1}.State", ntfTag, 1) + ".DS", orAnalysisTrackingStateBDS);
				statusmd.SetElement(string.Format("GUI.Notification.Info.{0}.State.{1}.State", ntfTag, 1) + ".I", true);

				statusmd.SetElement(string.Format("GUI.Notification.Info.{0}.Text", ntfTag) + ".TT", "lblOutOfSpeedRange_X_of_Y");
				statusmd.SetElement(string.Format("GUI.Notification.Info.{0}.Text", ntfTag) + ".TTP0", Number.ToString());
				statusmd.SetElement(string.Format("GUI.Notification.Info.{0}.Text", ntfTag) + ".TTP1", DisplayName);
				statusmd.SetElement(string.Format("GUI.Notification.Info.{0}.Order", ntfTag) + ".C", 600);

				statusmd.SetElement(dataPath + "AlarmEnabled.C", true);
				statusmd.SetElement(dataPath + "AlertLimit.DS", alertLimit);
				statusmd.SetElement(dataPath + "AlertLimit.U", tri.GetUnitId(feeder.NotFirstOrderUnit));
				statusmd.SetElement(dataPath + "AlertState.DS", alertState);
				statusmd.SetElement(dataPath + "DangerLimit.DS", dangerLimit);
				statusmd.SetElement(dataPath + "DangerLimit.U", tri.GetUnitId(feeder.NotFirstOrderUnit));
				statusmd.SetElement(dataPath + "DangerState.DS", dangerState);
				// These event ids must match the data-capture slots set in WriteToContainer for
				// the same output number.
				switch (this.Number)
				{
					case 1:
						statusmd.SetElement(dataPath + "AlertState.EVT", EventIdHelper.GetIDEventID(3073));
						statusmd.SetElement(dataPath + "AlertState.IV", true);
						statusmd.SetElement(dataPath + "DangerState.EVT", EventIdHelper.GetIDEventID(3329));
						statusmd.SetElement(dataPath + "DangerState.IV", true);
						statusmd.SetElement(dataPath + "DangerState.IDA", true);
						break;
					case 2:
						statusmd.SetElement(dataPath + "AlertState.EVT", EventIdHelper.GetIDEventID(3074));
						statusmd.SetElement(dataPath + "AlertState.IV", true);
						statusmd.SetElement(dataPath + "DangerState.EVT", EventIdHelper.GetIDEventID(3330));
						statusmd.SetElement(dataPath + "DangerState.IV", true);
						statusmd.SetElement(dataPath + "DangerState.IDA", true);
						break;
				}
			}
			else
			{
				// Without blocks the limits are written as constant zeros and the states as false,
				// while the unit is still set.
				statusmd.SetElement(dataPath + "AlarmEnabled.C", false);
				statusmd.SetElement(dataPath + "AlertLimit.C", 0f);
				statusmd.SetElement(dataPath + "AlertLimit.U", tri.GetUnitId(feeder.NotFirstOrderUnit));
				statusmd.SetElement(dataPath + "AlertState.C", false);
				statusmd.SetElement(dataPath + "DangerLimit.C", 0f);
				statusmd.SetElement(dataPath + "DangerLimit.U", tri.GetUnitId(feeder.NotFirstOrderUnit));
				statusmd.SetElement(dataPath + "DangerState.C", false);
			}

			// Stores the edited status metadata back into the container.
			ProfileHelper.SetStatusMetaData(container, statusmd);
		}
		/// <summary>
		/// A missing enabled key counts as disabled. A disabled output gets default limits; an
		/// output that is enabled but unavailable keeps its current limits and sources.
		/// </summary>
		public override void ReadFromContainer(AtgContainer container)
		{
			var basisInfo = container.GetBlock<BasisInfo>(10, 1);
			FunctionEnabled = false;

			FunctionEnabled = basisInfo.GetValueOrFallback("NFO-DOut" + Number.ToString() + ".Enabled", false);

			if (!FunctionEnabled)
			{
				// For example a measuring range maximum of 10 gives an alert limit of 6 and a
				// danger limit of 8.
				SetDefaultLimits();
			}

			if (FunctionEnabled && FunctionAvailable)
			{
				// Blocks are looked up by this output's tag and taken as alert then danger,
				// matching the order in which WriteToContainer fills them.
				var blksmo = ProfileHelper.GetAllocBlocks<Monitoring>(container, 6, x => x.Tag == tag);
				var mom0 = blksmo[0];
				var mom1 = blksmo[1];

				LimitSuppressionEnabled = mom0.Enablelimitsuppr;
				AlertLimit = mom0.Threshold.Upperlimitvalue;
				DangerLimit = mom1.Threshold.Upperlimitvalue;

				// Since the thresholds and suppression flag passed in were just read from these
				// blocks, the checks catch differences in the fixed fields and sources, and a
				// danger block whose suppression flag differs from the alert block's.
				CheckMonitoring(mom0, feeder.NotFirstOrderDataSource, feeder.MeasurementNotOkSource, AlertLimit, 0, LimitSuppressionEnabled, basisInfo);
				CheckMonitoring(mom1, feeder.NotFirstOrderDataSource, feeder.MeasurementNotOkSource, DangerLimit, 0, LimitSuppressionEnabled, basisInfo);

				AlertSource = mom0.Address.GetValueAddr(1);
				DangerSource = mom1.Address.GetValueAddr(1);
			}

			// Captures the loaded values as the new baseline, so a fresh load does not mark the
			// view model as changed.
			_changeDetector.SetOriginals();
		}
		/// <summary>
		/// nameof(feeder.NotFirstOrderUnit) yields "NotFirstOrderUnit", which is also the name of
		/// this class's own unit property, so that notification reaches the Unit attributes.
		/// </summary>
		private void Feeder_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(feeder.NotFirstOrderMeasuringRangeMax):
                    RaisePropertyChanged(nameof(MeasuringRangeMax));
                    break;
                case nameof(feeder.NotFirstOrderMeasuringRangeMin):
                    RaisePropertyChanged(nameof(MeasuringRangeMin));
                    break;
                case nameof(feeder.NotFirstOrderUnit):
                    RaisePropertyChanged(nameof(feeder.NotFirstOrderUnit));
                    break;
            }
        }

        /// <summary>
        /// Only the properties added here affect HasChanges, which the detector sets through the
        /// delegate.
        /// </summary>
        private void InitChangeDetector()
        {
            _changeDetector = new ChangeDetector<NotFirstOrderDigitalOutputSubpartViewModel>(this);
            _changeDetector.SetHasChanges = x => HasChanges = x; ;
            _changeDetector.Add(x => x.FunctionEnabled);
            _changeDetector.Add(x => x.AlertLimit);
            _changeDetector.Add(x => x.DangerLimit);
            _changeDetector.Add(x => x.LimitSuppressionEnabled);
            _changeDetector.SetOriginals();
        }

        private void InitBlockAddresses()
        {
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

        /// <summary>
        /// Limits are 60 % and 80 % of the measuring range maximum; with no feeder the maximum is
        /// 0, so both become 0.
        /// </summary>
        public override void SetDefaultLimits()
        {		
			AlertLimit = (float)(MeasuringRangeMax * 0.6);
			DangerLimit = (float)(MeasuringRangeMax * 0.8);
		}

        /// <summary>
        /// Passed to LimitHelper when the limit suppression metadata is written.
        /// </summary>
        public override ChannelEnum UsedMeasureChannel
        {
            get
            {
                return feeder.MeasureChannelAnalysisGap;
            }
        }

		/// <summary>
		/// These analysis log event ids are the same for every output number.
		/// </summary>
		public override ushort EventIdLimitSupressionActive
		{
			get { return LogEventDefs.UM_LIMIT_SUPPRESSION_ACTIVE_ANALYSIS.Id; }
		}

		public override ushort EventIdLimitSupressionInactive
		{
			get { return LogEventDefs.UM_LIMIT_SUPPRESSION_INACTIVE_ANALYSIS.Id; }
		}

		/// <summary>
		/// Named by the Unit attributes of both limits; empty when no feeder is set.
		/// </summary>
		public string NotFirstOrderUnit
        {
            get
            {
                if (feeder == null)
                {
                    return "";
                }
                return this.feeder.NotFirstOrderUnit;
            }
        }

        #endregion

        ////////////////////////////////////////////////
        #region FunctionEnabled Parameter
        [DisplayName("lblEnabled")]
        [Description("ttEnabled")]
        [Group("NotFirstOrderLimits")]
        [Order(1)]
        public override bool FunctionEnabled
        {
            get { return base.FunctionEnabled; }
            set { base.FunctionEnabled = value; }
        }
        #endregion

        /// <summary>
        /// Returns the enabled state as the text "true" or "false"; the Active attributes on the
        /// limit parameters refer to it by name with a leading "!".
        /// </summary>
        public string limitMonitoringActive()
        {
            if (!this.FunctionEnabled)
            {
                return "false";
            }
            else
            {
                return "true";
            }
        }
        #region LimitSuppression Parameter
        /// <summary>
        /// Same group as the limits and ordered right after FunctionEnabled; the setter only raises
        /// PropertyChanged, and change tracking is done by the change detector.
        /// </summary>
        [DisplayName("lblLimitSuppression")]
        [Description("ttLimitSuppression")]
        [Group("NotFirstOrderLimits")]
        [Order(2)]
        [Active("!limitMonitoringActive")]
        public override bool LimitSuppressionEnabled
        {
            get
            {
                return _limitSuppressionEnabled;
            }
            set
            {
                _limitSuppressionEnabled = value;
                RaisePropertyChanged(nameof(LimitSuppressionEnabled));
            }
        }
        #endregion


        /// <summary>
        /// Lower bound named by the RangeValidator attributes; 0.0 when no feeder is set.
        /// </summary>
        public double MeasuringRangeMin
        {
            get
            {
                if (feeder == null)
                {
                    return 0.0;
                }
                return feeder.NotFirstOrderMeasuringRangeMin;
            }
        }

        /// <summary>
        /// Upper bound named by the RangeValidator attributes and the base for SetDefaultLimits;
        /// 0.0 when no feeder is set.
        /// </summary>
        public double MeasuringRangeMax
        {
            get
            {
                if (feeder == null)
                {
                    return 0.0;
                }
                return feeder.NotFirstOrderMeasuringRangeMax;
            }
        }

        #region AlertAlarm Parameter
        /// <summary>
        /// Order 20 places the alert limit after the danger limit, which has order 10; the value
        /// becomes the upper limit of the first Monitoring block.
        /// </summary>
        [DisplayName("lblAlertAlarm")]
        [Description("ttAlertAlarm")]
        [Group("NotFirstOrderLimits")]
        [Order(20)]
        [RangeValidator(Min = "!MeasuringRangeMin", Max = "!MeasuringRangeMax")]
        [Unit("!NotFirstOrderUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float AlertLimit
        {
            get
            {
                return _alertLimit;
            }
            set
            {
                _alertLimit = value;
                RaisePropertyChanged(nameof(AlertLimit));
            }
        }
        #endregion
        #region DangerAlarm Parameter

        /// <summary>
        /// Written as the upper limit of the second Monitoring block.
        /// </summary>
        [DisplayName("lblDangerAlarm")]
        [Description("ttDangerAlarm")]
        [Group("NotFirstOrderLimits")]
        [Order(10)]
        [RangeValidator(Min = "!MeasuringRangeMin", Max = "!MeasuringRangeMax")]
        [Unit("!NotFirstOrderUnit", "false")]
        [Active("!limitMonitoringActive")]
        public float DangerLimit
        {
            get
            {
                return _dangerLimit;
            }
            set
            {
                _dangerLimit = value;
                RaisePropertyChanged(nameof(DangerLimit));
            }
        }
        #endregion

        /// <summary>
        /// Equal limits pass. Alert 8 with danger 6 fails, giving a message that names danger first
        /// and then alert, and marking both properties; null means no error.
        /// </summary>
        [CrossCheckMethod]
        public CheckResult CheckDangerGreaterAlertLimits()
        {
            if (DangerLimit < AlertLimit)
            {
                CheckResult result = new CheckResult();

                string alertLimitName = PropertyHelper.GetDisplayName(() => AlertLimit, "DixonProfileModule");
                string dangerLimitName = PropertyHelper.GetDisplayName(() => DangerLimit, "DixonProfileModule");

                result.Message = string.Format(PropertyHelper.GetLocalizedString("lblMustBeGreaterThanOrEqualTo", "DixonProfileModule"), dangerLimitName, alertLimitName);
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => DangerLimit));
                result.PropertyInfos.Add(PropertyHelper.GetProperty(() => AlertLimit));
                return result;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The enabled default for this output comes from the settings' digital output flag.
        /// </summary>
        protected override bool IsFunctionEnabled(INotFirstOrderSettings config)
        {
            return config.EnableNotFirstOrderDigitalOutput;
        }
    }
}
