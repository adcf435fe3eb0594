/*
 * Configures one limit-monitoring digital output, channel 1 or 2, over a chosen numeric scalar
 * source. It uses four threshold monitors (positive and negative, alert and danger), and two OR
 * blocks combine them into an alert sum and a danger sum. ReadFromContainer reads the enabled flag
 * and the tagged Monitoring and LogicBlock blocks into the editable properties, and throws if a
 * block does not have the shape this class writes. WriteToContainer allocates and fills those
 * blocks, wires event capture, and publishes status metadata; when disabled it writes only
 * constant alarm metadata. A ChangeDetector compares the properties against values captured after
 * construction and after each read, and feeds HasChanges.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DravaRia.AtgCommunication;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using CommonDAVFramework.Attributes;
using CommonDAVFramework.Helper;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.DigitalOutputSubparts;
using CommonUIInterfaces.I18n;
using WendyBaseInterface.WendyProfile;
using WendyProfileModule;
using WendyProfileModule.Common;
using WendyProfileModule.Interfaces;

namespace CommonProfileModule.ProfileZalmevan2.DigitalOutputSubparts
{
	[I18N("CommonProfileModule")]
	public class DistStatDigitalOutputSubpartViewModel :
		AbstractDigitalOutputSubpartViewModel<IScalarMeasurement>
	{
		/// <summary>
		/// Tag stamped on every Monitoring and LogicBlock this channel allocates, and used as the
		/// filter when reading them back. It is set to 8 for Number 1 and 9 for Number 2; any other
		/// Number leaves it at its default.
		/// </summary>
		private ushort tag;
		/// <summary>
		/// Positions of the alert and danger OR blocks in the tagged LogicBlock list; write and
		/// read use the same indices.
		/// </summary>
		private const int AlertOr = 0;
		private const int DangerOr = 1;
		/// <summary>
		/// Positions of the four threshold monitors in the tagged Monitoring list. WriteToContainer
		/// allocates five blocks and ReadFromContainer indexes the same positions, so both must
		/// stay in this order.
		/// </summary>
		private const int PosDangerAlarmBlockId = 0;
		private const int PosAlertAlarmBlockId = 1;
		private const int NegAlertAlarmBlockId = 2;
		private const int NegDangerAlarmBlockId = 3;
		/// <summary>
		/// SystemStatusExt block that WriteMetadataToContainer reads monitoring and logic status
		/// words from.
		/// </summary>
		private BlockAddress ba_SystemState = new BlockAddress(25, 1, 0);
		/// <summary>
		/// Fifth allocated monitor. It gets the positive danger threshold but a per-channel status
		/// source, and ReadFromContainer never reads or checks it.
		/// </summary>
		private const int ChannelStatusId = 4;
		/// <summary>
		/// Per-channel reset-latch function address chosen in the constructor. It is written into
		/// every Monitoring block and compared by CheckMonitoring.
		/// </summary>
		private BlockAddress ba_ResetLatchFct;

		/// <summary>
		/// Listens for "ScalarSources" changes on the feeder. It re-announces AvailableSources and,
		/// only if the current selection has vanished from the new list, picks a replacement, so a
		/// still-valid user choice survives a refresh. With no feeder nothing is subscribed.
		/// </summary>
		protected override void RegisterFunctionAvailableChanged(IScalarMeasurement feeder)
		{
			INotifyPropertyChanged x = feeder;
			if (x != null)
				x.PropertyChanged +=
					delegate (object s, PropertyChangedEventArgs e)
					{
						if (e.PropertyName == "ScalarSources")
						{
							RaisePropertyChanged("AvailableSources");

							if (!AvailableSources.Contains(SelectedSource))
							{
								SelectedSource = AvailableSources.FirstOrDefault();
								// Final choice after a refresh: with sources [A, B], channel 2
								// ends on B and channel 1 on A. With one or three sources, both
								// channels take the first source, or null if the list is empty.
								if ((Number == 2) && (AvailableSources.Count() == 2)) { SelectedSource = AvailableSources.Last();}

								else SelectedSource = AvailableSources.FirstOrDefault();
							}
						}
					};
		}

		/// <summary>
		/// Reports the function as available for every feeder, so the FunctionAvailable checks in
		/// read and write depend only on what the base class does with this.
		/// </summary>
		protected override bool IsFunctionAvailable(IScalarMeasurement feeder)
		{
			return true;
		}

		/// <summary>
		/// Number picks the tag and the reset-latch address. Then the first numeric source is
		/// selected and the multiplier is set to 1.0, all before the change detector records its
		/// originals.
		/// </summary>
		public DistStatDigitalOutputSubpartViewModel(IMeasurement feeder, int number) : base(feeder, number)
		{
			DisplayName = PropertyHelper.GetLocalizedString("lblLimitValueMonitoring", "CommonProfileModule");
			switch (Number)
			{
				case 1:
					tag = 8;
					ba_ResetLatchFct = ProfileFunctions.Ba_ResetLatchCh1Fct;
					break;
				case 2:
					tag = 9;
					ba_ResetLatchFct = ProfileFunctions.Ba_ResetLatchCh2Fct;
					break;
			}
			// Going through the setter also hooks the source's PropertyChanged and raises RangeMax
			// and RangeMin, so range validators see the new bounds.
			SelectedSource = AvailableSources.FirstOrDefault();
			MultiplierValue = 1.0f;
			// Must run last: SetOriginals snapshots the values set above, so they are not reported
			// as user changes.
			InitChangeDetector();
		}

		private void InitChangeDetector()
		{
			// Registers the eleven tracked properties. SetHasChanges pushes the detector's verdict
			// into HasChanges, and SetOriginals marks the current values as the baseline.
			_changeDetector = new ChangeDetector<DistStatDigitalOutputSubpartViewModel>(this);
			_changeDetector.SetHasChanges = x => { HasChanges = x; };
			_changeDetector.Add(x => x.FunctionEnabled);
			_changeDetector.Add(x => x.SelectedSource);
			_changeDetector.Add(x => x.PosDangerAlarmThreshold);
			_changeDetector.Add(x => x.PosAlertAlarmThreshold);
			_changeDetector.Add(x => x.NegAlertAlarmThreshold);
			_changeDetector.Add(x => x.NegDangerAlarmThreshold);
			_changeDetector.Add(x => x.Hysteresis);
			_changeDetector.Add(x => x.MultiplierValue);
			_changeDetector.Add(x => x.EnableLatching);
			_changeDetector.Add(x => x.LimitSuppressionEnabled);
			_changeDetector.Add(x => x.DelayTime);
			_changeDetector.SetOriginals();
		}
		private ChangeDetector<DistStatDigitalOutputSubpartViewModel> _changeDetector;
		private NumericScalarSource _selectedSource;



		/// <summary>
		/// Configures an upper-limit monitor. The upper limit and upper hysteresis carry the user
		/// values, while the lower limit is parked at float.MinValue with zero hysteresis so only
		/// the upper side can trip. The delay goes from seconds to whole milliseconds, e.g. 1.5 s
		/// becomes 1500 ms.
		/// </summary>
		private static void SetPosMonitoring(Monitoring blk, BlockAddress dataSource, BlockAddress statusSource, float threshold, float hysteresis, bool enableLatching, BlockAddress resetLatchFct ,
																						   bool enableLimitSuppr, float multiplierValue, float delayTime)
		{
			blk.Threshold.Lowerhysteresisvalue = 0.0f;
			blk.Threshold.Lowerlimitvalue = float.MinValue;
			blk.Threshold.Processvaluemax = int.MaxValue;
			blk.Threshold.Upperlimitvalue = threshold;
			blk.Threshold.Upperhysteresisvalue = hysteresis;
			blk.Datasource = dataSource;
			blk.Statussource = statusSource;
			blk.Enablelatching = enableLatching;
			blk.Resetlatchfct = resetLatchFct;
			blk.Enablelimitsuppr = enableLimitSuppr;
			blk.Multipliervalue = multiplierValue;
			blk.Delaytimems = Convert.ToInt32(delayTime*1000);
		}

		/// <summary>
		/// Mirror of SetPosMonitoring for a lower-limit monitor. The lower limit and lower
		/// hysteresis carry the user values, and the upper side is parked at float.MaxValue with
		/// zero hysteresis. CheckMonitoring relies on exactly one side being in use.
		/// </summary>
		private static void SetNegMonitoring(Monitoring blk, BlockAddress dataSource, BlockAddress statusSource, float threshold, float hysteresis, bool enableLatching, BlockAddress resetLatchFct,
																						   bool enableLimitSuppr, float multiplierValue, float delayTime)
		{
			blk.Threshold.Lowerhysteresisvalue = hysteresis;
			blk.Threshold.Lowerlimitvalue = threshold;
			blk.Threshold.Processvaluemax = int.MaxValue;
			blk.Threshold.Upperlimitvalue = float.MaxValue;
			blk.Threshold.Upperhysteresisvalue = 0.0f;
			blk.Datasource = dataSource;
			blk.Statussource = statusSource;
			blk.Enablelatching = enableLatching;
			blk.Resetlatchfct = resetLatchFct;
			blk.Enablelimitsuppr = enableLimitSuppr;
			blk.Multipliervalue = multiplierValue;
			blk.Delaytimems = Convert.ToInt32(delayTime * 1000);
		}

		/// <summary>
		/// Validates a monitor read from the container against the expected single-sided shape and
		/// the current settings. It throws ProfileConstandException naming the first field that
		/// differs, and skips all checks when ProfileHelper.checkInactive() returns true.
		/// Multiplier, delay and limit suppression are not compared.
		/// </summary>
		private void CheckMonitoring(Monitoring blk, BlockAddress dataSource, BlockAddress statusSource, float threshold, float hysteresis, bool enableLatching, BlockAddress resetLatchFct)
		{
			if (ProfileHelper.checkInactive())
				return;

			// At least one hysteresis side must be zero, as both Set methods leave it.
			if ((blk.Threshold.Lowerhysteresisvalue != 0.0f) && (blk.Threshold.Upperhysteresisvalue != 0.0f))
				throw new ProfileConstandException("Monitoring.Lowerhysteresisvalue");

			// At least one limit must sit at its open extreme; a block with both sides finite is
			// rejected.
			if ((blk.Threshold.Lowerlimitvalue != float.MinValue) && (blk.Threshold.Upperlimitvalue != float.MaxValue))
				throw new ProfileConstandException("Monitoring.Lowerlimitvalue");

			if (blk.Threshold.Processvaluemax != int.MaxValue)
				throw new ProfileConstandException("Monitoring.Processvaluemax");

			// Threshold may match either side, so one check serves both directions. Example: a
			// negative block with Lowerlimitvalue 5 passes for threshold 5 because its upper side
			// holds float.MaxValue.
			if ((blk.Threshold.Upperlimitvalue != threshold) && (blk.Threshold.Lowerlimitvalue != threshold))
				throw new ProfileConstandException("Monitoring.Upperlimitvalue");

			if ((blk.Threshold.Upperhysteresisvalue != hysteresis) && (blk.Threshold.Lowerhysteresisvalue != hysteresis))
				throw new ProfileConstandException("Monitoring.Upperhysteresisvalue");

			if (blk.Datasource != dataSource)
				throw new ProfileConstandException("Monitoring.Datasource");

			if (blk.Statussource != statusSource)
				throw new ProfileConstandException("Monitoring.Statussource");

			if (blk.Resetlatchfct != resetLatchFct)
				throw new ProfileConstandException("Monitoring.Resetlatchfct");

			if (blk.Enablelatching != enableLatching)
				throw new ProfileConstandException("Monitoring.Enablelatching");
		}
		/// <summary>
		/// A missing "ST-DOutN.Enabled" key counts as disabled. When disabled, only the four
		/// thresholds are reset to defaults and the other properties keep their values. When
		/// enabled, the tagged blocks are loaded, checked and turned back into properties.
		/// SetOriginals at the end makes the loaded state the unchanged baseline.
		/// </summary>
		public override void ReadFromContainer(AtgContainer container)
		{
            var basisInfo = container.GetBlock<BasisInfo>(10, 1);
			if ( basisInfo.PathExist("ST-DOut" + Number.ToString() + ".Enabled") )
            {
				FunctionEnabled = basisInfo.GetValue<bool>("ST-DOut" + Number.ToString() + ".Enabled");
			}
			else
            {
				FunctionEnabled = false;
            }

			if (!FunctionEnabled)
			{
				// SetDefaultLimits derives the limits from SelectedSource's range, so a source
				// must already be selected here.
				SetDefaultLimits();
			}
			if (FunctionEnabled && FunctionAvailable)
			{
				// Blocks are found by tag, and the fixed indices below match the allocation order
				// used in WriteToContainer.
				var logicBlocks = ProfileHelper.GetAllocBlocks<LogicBlock>(container, 13, blk => blk.Tag == tag);
				LogicBlock alertOr = logicBlocks[AlertOr];
				LogicBlock dangerOr = logicBlocks[DangerOr];

				var monitorings = ProfileHelper.GetAllocBlocks<Monitoring>(container, 6, blk => blk.Tag == tag);
				var monitorPosAlertAlarm = monitorings[PosAlertAlarmBlockId];
				var monitorPosDangerAlarm = monitorings[PosDangerAlarmBlockId];
				var monitorNegAlertAlarm = monitorings[NegAlertAlarmBlockId];
				var monitorNegDangerAlarm = monitorings[NegDangerAlarmBlockId];

				// The positive alert monitor's data source must belong to one of the feeder's
				// numeric sources; that match becomes SelectedSource on the next line.
				if (feeder.ScalarSources.Any(x => (x is NumericScalarSource) && ((NumericScalarSource) x).Source == monitorPosAlertAlarm.Datasource) == false)
					throw new ProfileConstandException("Monitoring.PosAlertAlarm.Datasource");
				
				SelectedSource = (NumericScalarSource)feeder.ScalarSources.First(x => (x is NumericScalarSource) && ((NumericScalarSource)x).Source == monitorPosAlertAlarm.Datasource);
				

				// Each threshold is taken from the side its monitor uses. The shared settings come
				// from the positive alert block alone, and the CheckMonitoring calls below verify
				// only hysteresis and latching on the other three.
				PosAlertAlarmThreshold = monitorPosAlertAlarm.Threshold.Upperlimitvalue;
				PosDangerAlarmThreshold = monitorPosDangerAlarm.Threshold.Upperlimitvalue;
				NegAlertAlarmThreshold = monitorNegAlertAlarm.Threshold.Lowerlimitvalue;
				NegDangerAlarmThreshold = monitorNegDangerAlarm.Threshold.Lowerlimitvalue;
				Hysteresis = monitorPosAlertAlarm.Threshold.Upperhysteresisvalue;
				// Stored milliseconds become seconds, e.g. 2500 becomes 2.5.
				DelayTime = monitorPosAlertAlarm.Delaytimems / 1000.0f;
				EnableLatching = monitorPosAlertAlarm.Enablelatching;
 				LimitSuppressionEnabled = monitorPosAlertAlarm.Enablelimitsuppr;
				MultiplierValue = monitorPosAlertAlarm.Multipliervalue;
				CheckMonitoring(monitorPosAlertAlarm, SelectedSource.Source, this.feeder.MeasurementNotOkSource, PosAlertAlarmThreshold, Hysteresis, EnableLatching, ba_ResetLatchFct);
				CheckMonitoring(monitorPosDangerAlarm, SelectedSource.Source, this.feeder.MeasurementNotOkSource, PosDangerAlarmThreshold, Hysteresis, EnableLatching, ba_ResetLatchFct);
				CheckMonitoring(monitorNegAlertAlarm, SelectedSource.Source, this.feeder.MeasurementNotOkSource, NegAlertAlarmThreshold, Hysteresis, EnableLatching, ba_ResetLatchFct);
				CheckMonitoring(monitorNegDangerAlarm, SelectedSource.Source, this.feeder.MeasurementNotOkSource, NegDangerAlarmThreshold, Hysteresis, EnableLatching, ba_ResetLatchFct);

				// Confirms each OR block combines the positive and negative monitor outputs of its
				// level; the OR outputs then become the published alert and danger sources.
				LogicBlockHelper.CheckOr(alertOr, LogicBlockHelper.InversionEnum.None, monitorPosAlertAlarm.Address.GetValueAddr(1), monitorNegAlertAlarm.Address.GetValueAddr(1));
				LogicBlockHelper.CheckOr(dangerOr, LogicBlockHelper.InversionEnum.None, monitorPosDangerAlarm.Address.GetValueAddr(1), monitorNegDangerAlarm.Address.GetValueAddr(1));

				AlertSource = alertOr.Address.GetValueAddr(1);
				DangerSource = dangerOr.Address.GetValueAddr(1);
			}
			_changeDetector.SetOriginals();
		}

		/// <summary>
		/// When enabled and available, this allocates five tagged monitors and two tagged OR
		/// blocks, fills them, and links the OR outputs to event capture and metadata. Otherwise it
		/// writes only the disabled alarm metadata and allocates no blocks.
		/// </summary>
		public override void WriteToContainer(AtgContainer container)
		{
			var basisInfo = container.GetBlock<BasisInfo>(10, 1);
            if (FunctionEnabled && FunctionAvailable)
			{
				//event change detection
				var dataCaptureEvt = container.GetBlock<DataCaptureEvt>(97, 1);

				// Five monitors: the four thresholds at the positions named by the constants, plus
				// the extra block at ChannelStatusId.
				var monitorings = ProfileHelper.AllocBlocks<Monitoring>(container, 6, 5, blk => blk.Tag = tag);
				var monitorPosAlertAlarm = monitorings[PosAlertAlarmBlockId];
				var monitorPosDangerAlarm = monitorings[PosDangerAlarmBlockId];
				var monitorNegAlertAlarm = monitorings[NegAlertAlarmBlockId];
				var monitorNegDangerAlarm = monitorings[NegDangerAlarmBlockId];
				var monitorPosDangerAlarmChannelOk = monitorings[ChannelStatusId];

				// The enabled flag is written only in this branch.
				basisInfo.SetValue("ST-DOut" + Number.ToString() + ".Enabled", FunctionEnabled);
				var logicBlocks = ProfileHelper.AllocBlocks<LogicBlock>(container, 13, 2, blk => blk.Tag = tag);
				LogicBlock alertOr = logicBlocks[AlertOr];
				LogicBlock dangerOr = logicBlocks[DangerOr];

				SetPosMonitoring(monitorPosAlertAlarm, this.SelectedSource.Source, this.feeder.MeasurementNotOkSource, PosAlertAlarmThreshold, Hysteresis, EnableLatching, ba_ResetLatchFct, LimitSuppressionEnabled, MultiplierValue, DelayTime);
				SetPosMonitoring(monitorPosDangerAlarm, this.SelectedSource.Source, this.feeder.MeasurementNotOkSource, PosDangerAlarmThreshold, Hysteresis, EnableLatching, ba_ResetLatchFct,  LimitSuppressionEnabled, MultiplierValue, DelayTime);
				SetNegMonitoring(monitorNegAlertAlarm, this.SelectedSource.Source, this.feeder.MeasurementNotOkSource, NegAlertAlarmThreshold, Hysteresis, EnableLatching, ba_ResetLatchFct,  LimitSuppressionEnabled, MultiplierValue, DelayTime);
				SetNegMonitoring(monitorNegDangerAlarm, this.SelectedSource.Source, this.feeder.MeasurementNotOkSource, NegDangerAlarmThreshold, Hysteresis, EnableLatching, ba_ResetLatchFct, LimitSuppressionEnabled, MultiplierValue, DelayTime);

				// Per-channel status address: channel 1 gives (4, 1, 17) and channel 2 gives (4,
				// 1, 18).
				var monitorPosDangerAlarmValue = new BlockAddress(4, 1, (short) (Number + 16));
				SetPosMonitoring(monitorPosDangerAlarmChannelOk, this.SelectedSource.Source, monitorPosDangerAlarmValue, PosDangerAlarmThreshold, Hysteresis, EnableLatching, ba_ResetLatchFct, LimitSuppressionEnabled, MultiplierValue, DelayTime);
				LogicBlockHelper.SetOr(alertOr, LogicBlockHelper.InversionEnum.None, monitorPosAlertAlarm.Address.GetValueAddr(1), monitorNegAlertAlarm.Address.GetValueAddr(1));
				LogicBlockHelper.SetOr(dangerOr, LogicBlockHelper.InversionEnum.None, monitorPosDangerAlarm.Address.GetValueAddr(1), monitorNegDangerAlarm.Address.GetValueAddr(1));

				AlertSource = alertOr.Address.GetValueAddr(1);
				DangerSource = dangerOr.Address.GetValueAddr(1);

				// Connects the alert and danger OR outputs to per-channel capture event slots.
				// These are the same event IDs that WriteMetadataToContainer publishes under
				// SumAlertState and SumDangerState.
				switch (Number)
				{
					case 1:
						dataCaptureEvt.Datasource[EventIdHelper.GetIDEventIndex(0x101)] = alertOr.Address.GetValueAddr(1);
						dataCaptureEvt.Datasource[EventIdHelper.GetIDEventIndex(0x201)] = dangerOr.Address.GetValueAddr(1);
						break;
					case 2:
						dataCaptureEvt.Datasource[EventIdHelper.GetIDEventIndex(0x102)] = alertOr.Address.GetValueAddr(1);
						dataCaptureEvt.Datasource[EventIdHelper.GetIDEventIndex(0x202)] = dangerOr.Address.GetValueAddr(1);
						break;
				}

				// Runs after the blocks are filled, because the metadata is built from their Index
				// and Address values.
				WriteMetadataToContainer(container, monitorPosAlertAlarm, monitorPosDangerAlarm, monitorNegAlertAlarm, monitorNegDangerAlarm,	alertOr, dangerOr);
			}
			else
			{
				WriteDisabledAlarm(container);
			}
		}

		/// <summary>
		/// Builds data sources that read the live status bits of each monitor and OR block from
		/// SystemStatusExt, and the live threshold and hysteresis fields from the monitors
		/// themselves. It publishes them under a widget path and under the feeder's Alarm data
		/// path, then stores the metadata back. The status arrays are indexed with Index - 1.
		/// </summary>
		private void WriteMetadataToContainer(AtgContainer container,
									  Monitoring monitorPosAlertAlarm,
									  Monitoring monitorPosDangerAlarm,
									  Monitoring monitorNegAlertAlarm,
									  Monitoring monitorNegDangerAlarm,
									  LogicBlock alertOr,
									  LogicBlock dangerOr)
		{
			var statusMetaData = ProfileHelper.GetStatusMetaData(container);
			var monitorStateConst = new MonitorStateConst();

			// Positive alert and danger sources: trip state and latch state from the status word,
			// plus upper-side threshold and hysteresis.
			var limitsState = BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, blk => blk._MonitoringStatus[monitorPosAlertAlarm.Index - 1], 2, monitorStateConst.STATUS_MON_IS_NOK);
			var limitsDangerState = BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, blk => blk._MonitoringStatus[monitorPosDangerAlarm.Index - 1], 2, monitorStateConst.STATUS_MON_IS_NOK);
			var latchActive = BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, blk => blk._MonitoringStatus[monitorPosAlertAlarm.Index - 1], 2, monitorStateConst.STATUS_MON_LATCH_ACTIVE);
			var latchDangerActive = BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, blk => blk._MonitoringStatus[monitorPosDangerAlarm.Index - 1], 2, monitorStateConst.STATUS_MON_LATCH_ACTIVE);
			var limitsActiveThreshold = BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitorPosAlertAlarm.Address, blk => blk._Threshold._UpperLimitValue);
			var limitsDangerActiveThreshold = BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitorPosDangerAlarm.Address, blk => blk._Threshold._UpperLimitValue);
			var limitsActiveHysteresis = BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitorPosAlertAlarm.Address, blk => blk._Threshold._UpperHysteresisValue);
			var limitsDangerActiveHysteresis = BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitorPosDangerAlarm.Address, blk => blk._Threshold._UpperHysteresisValue);

			// Negative sources read the lower-side threshold and hysteresis, matching what
			// SetNegMonitoring writes.
			var limitsStateNegAlert = BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, blk => blk._MonitoringStatus[monitorNegAlertAlarm.Index - 1], 2, monitorStateConst.STATUS_MON_IS_NOK);
			var limitsStateNegDanger = BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, blk => blk._MonitoringStatus[monitorNegDangerAlarm.Index - 1], 2, monitorStateConst.STATUS_MON_IS_NOK);
			var latchActiveNegAlert = BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, blk => blk._MonitoringStatus[monitorNegAlertAlarm.Index - 1], 2, monitorStateConst.STATUS_MON_LATCH_ACTIVE);
			var latchActiveNegDanger = BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, blk => blk._MonitoringStatus[monitorNegDangerAlarm.Index - 1], 2, monitorStateConst.STATUS_MON_LATCH_ACTIVE);
			var limitsActiveThresholdNeg = BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitorNegAlertAlarm.Address, blk => blk._Threshold._LowerLimitValue);
			var limitsDangerActiveThresholdNeg = BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitorNegDangerAlarm.Address, blk => blk._Threshold._LowerLimitValue);
			var limitsActiveHysteresisNeg = BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitorNegAlertAlarm.Address, blk => blk._Threshold._LowerHysteresisValue);
			var limitsDangerActiveHysteresisNeg = BlockDataSourceHelper.CreateBlockDataSource<Monitoring, float>(monitorNegDangerAlarm.Address, blk => blk._Threshold._LowerHysteresisValue);

			// Sum states read the status words of the two OR blocks.
			var sumAlertState = BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, blk => blk._LogicStatus[alertOr.Index - 1], 2, 32768u);
			var sumDangerState = BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, blk => blk._LogicStatus[dangerOr.Index - 1], 2, 32768u);
			// Widget id is the feeder GUI path plus a name built from the source name,
			// "LinGaugeStatic" and "DO1" or "DO2".
			string id = feeder.MetaDataGuiPath + ".Widgets." +  GenericUIModule.WidgetDescription.UIMetaDataPaths.GetWidgetName(SelectedSource.Name, "LinGaugeStatic", "DO" + Number);					

			GenericUIModule.WidgetDescription.UIMetaDataLinGaugeStaticWidgetPaths.SetUiWidget(statusMetaData, id, 1, GenericUIModule.WidgetDescription.GuiWidgetOrder.LIMIT, SelectedSource.DisplayNameStringId, null, null, null, null);

			statusMetaData.SetElement(id + ".PosDangerAlarm.State.DS", limitsDangerState);
			statusMetaData.SetElement(id + ".PosDangerAlarm.Latched.DS", latchDangerActive);
			statusMetaData.SetElement(id + ".PosDangerAlarm.Threshold.DS", limitsDangerActiveThreshold);
			statusMetaData.SetElement(id + ".PosDangerAlarm.Hysteresis.DS", limitsDangerActiveHysteresis);

			statusMetaData.SetElement(id + ".PosAlertAlarm.State.DS", limitsState);
			statusMetaData.SetElement(id + ".PosAlertAlarm.Latched.DS", latchActive);
			statusMetaData.SetElement(id + ".PosAlertAlarm.Threshold.DS", limitsActiveThreshold);
			statusMetaData.SetElement(id + ".PosAlertAlarm.Hysteresis.DS", limitsActiveHysteresis);

			statusMetaData.SetElement(id + ".NegAlertAlarm.State.DS", limitsStateNegAlert);
			statusMetaData.SetElement(id + ".NegAlertAlarm.Latched.DS", latchActiveNegAlert);
			statusMetaData.SetElement(id + ".NegAlertAlarm.Threshold.DS", limitsActiveThresholdNeg);
			statusMetaData.SetElement(id + ".NegAlertAlarm.Hysteresis.DS", limitsActiveHysteresisNeg);

			statusMetaData.SetElement(id + ".NegDangerAlarm.State.DS", limitsStateNegDanger);
			statusMetaData.SetElement(id + ".NegDangerAlarm.Latched.DS", latchActiveNegDanger);
			statusMetaData.SetElement(id + ".NegDangerAlarm.Threshold.DS", limitsDangerActiveThresholdNeg);
			statusMetaData.SetElement(id + ".NegDangerAlarm.Hysteresis.DS", limitsDangerActiveHysteresisNeg);

			statusMetaData.SetElement(id + ".MeasRangeMax.C", SelectedSource.DisplayRangeMax);
			statusMetaData.SetElement(id + ".MeasRangeMin.C", SelectedSource.DisplayRangeMin);
			statusMetaData.SetElement(id + ".Value.DS", SelectedSource.ValueSource);
			statusMetaData.SetElement(id + ".StartValue.C", 0.0);
			statusMetaData.SetElement(id + ".Unit.C", SelectedSource.UnitId);
			statusMetaData.SetElement(id + ".COK.DS", this.feeder.MeasurementNotOkBlockDataSource);

			// Latch reset commands are published only with latching on: id 3 "ResetLatch1" for
			// channel 1 and id 4 "ResetLatch2" for channel 2.
			if (EnableLatching)
			{
				switch (number)
				{
					case 1:
						statusMetaData.SetElement("GUI.CardCommmands.Ids." + number.ToString() + ".C", (ushort)3);
						statusMetaData.SetElement("GUI.CardCommmands.Name." + number.ToString() + ".C", "ResetLatch1");
						break;
					case 2:
						statusMetaData.SetElement("GUI.CardCommmands.Ids." + number.ToString() + ".C", (ushort)4);
						statusMetaData.SetElement("GUI.CardCommmands.Name." + number.ToString() + ".C", "ResetLatch2");
						break;
				}
			}

			// Suppression metadata uses the positive danger monitor's status word with the
			// suppression-active mask.
			if (LimitSuppressionEnabled)
			{

				var limitsDangerState2 = BlockDataSourceHelper.CreateBlockDataSource<SystemStatusExt, ushort>(ba_SystemState, blk => blk._MonitoringStatus[monitorPosDangerAlarm.Index - 1], 2, monitorStateConst._STATUS_MON_SUPPR_ACTIVE);

				LimitHelper.SetMetaDataLimitSuppression(statusMetaData, feeder.MetaDataGuiPath, limitsDangerState2, feeder.MeasureChannel, Number);
			}

			var iUnitManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<Ii18nManager>();

			string path;
			// A combined-channel feeder keeps one subtree per output, e.g.
			// "Data.ChannelCombined.Alarm2."; any other feeder writes to a single ".Alarm."
			// subtree.
			if (this.feeder.MetaDataDataPath == "Data.ChannelCombined")
				path = feeder.MetaDataDataPath + ".Alarm" + Number + ".";
			else
				path = feeder.MetaDataDataPath + ".Alarm.";
			// The enabled tree holds live ".DS" data sources, while WriteDisabledAlarm writes ".C"
			// constants under the same names.
			statusMetaData.SetElement(path + "Enabled.C", true);

			statusMetaData.SetElement(path + "PosAlertLimit.DS", limitsActiveThreshold);
			statusMetaData.SetElement(path + "PosAlertLimit.U", iUnitManager.GetUnitId(SelectedSource.UnitId));
			statusMetaData.SetElement(path + "PosAlertState.DS", limitsState);
			statusMetaData.SetElement(path + "PosAlertLatched.DS", latchActive);
			statusMetaData.SetElement(path + "PosAlertHysteresis.DS", limitsActiveHysteresis);
			statusMetaData.SetElement(path + "PosAlertHysteresis.U", iUnitManager.GetUnitId(SelectedSource.UnitId));

			statusMetaData.SetElement(path + "PosDangerLimit.DS", limitsDangerActiveThreshold);
			statusMetaData.SetElement(path + "PosDangerLimit.U", iUnitManager.GetUnitId(SelectedSource.UnitId));
			statusMetaData.SetElement(path + "PosDangerState.DS", limitsDangerState);
			statusMetaData.SetElement(path + "PosDangerLatched.DS", latchDangerActive);
			statusMetaData.SetElement(path + "PosDangerHysteresis.DS", limitsDangerActiveHysteresis);
			statusMetaData.SetElement(path + "PosDangerHysteresis.U", iUnitManager.GetUnitId(SelectedSource.UnitId));

			statusMetaData.SetElement(path + "NegAlertLimit.DS", limitsActiveThresholdNeg);
			statusMetaData.SetElement(path + "NegAlertLimit.U", iUnitManager.GetUnitId(SelectedSource.UnitId));
			statusMetaData.SetElement(path + "NegAlertState.DS", limitsStateNegAlert);
			statusMetaData.SetElement(path + "NegAlertLatched.DS", latchActiveNegAlert);
			statusMetaData.SetElement(path + "NegAlertHysteresis.DS", limitsActiveHysteresisNeg);
			statusMetaData.SetElement(path + "NegAlertHysteresis.U", iUnitManager.GetUnitId(SelectedSource.UnitId));

			statusMetaData.SetElement(path + "NegDangerLimit.DS", limitsDangerActiveThresholdNeg);
			statusMetaData.SetElement(path + "NegDangerLimit.U", iUnitManager.GetUnitId(SelectedSource.UnitId));
			statusMetaData.SetElement(path + "NegDangerState.DS", limitsStateNegDanger);
			statusMetaData.SetElement(path + "NegDangerLatched.DS", latchActiveNegDanger);
			statusMetaData.SetElement(path + "NegDangerHysteresis.DS", limitsDangerActiveHysteresisNeg);
			statusMetaData.SetElement(path + "NegDangerHysteresis.U", iUnitManager.GetUnitId(SelectedSource.UnitId));
			statusMetaData.SetElement(path + "AlarmEnabled.C", true);
			// Sum alert and danger entries carry the same per-channel event IDs that
			// WriteToContainer put into the capture block.
			switch (Number)
			{
				case 1:
					statusMetaData.SetElement(path + "SumAlertState.DS", sumAlertState);
					statusMetaData.SetElement(path + "SumAlertState.EVT", EventIdHelper.GetIDEventID(0x101));
					statusMetaData.SetElement(path + "SumAlertState.IV", true);
					statusMetaData.SetElement(path + "SumDangerState.DS", sumDangerState);
					statusMetaData.SetElement(path + "SumDangerState.EVT", EventIdHelper.GetIDEventID(0x201));
					statusMetaData.SetElement(path + "SumDangerState.IV", true);
					statusMetaData.SetElement(path + "SumDangerState.IDA", true);
					break;
				case 2:
					statusMetaData.SetElement(path + "SumAlertState.DS", sumAlertState);
					statusMetaData.SetElement(path + "SumAlertState.EVT", EventIdHelper.GetIDEventID(0x102));
					statusMetaData.SetElement(path + "SumAlertState.IV", true);
					statusMetaData.SetElement(path + "SumDangerState.DS", sumDangerState);
					statusMetaData.SetElement(path + "SumDangerState.EVT", EventIdHelper.GetIDEventID(0x202));
					statusMetaData.SetElement(path + "SumDangerState.IV", true);
					statusMetaData.SetElement(path + "SumDangerState.IDA", true);
					break;
			}

			// The metadata was fetched and edited in memory, so it must be written back to take
			// effect.
			ProfileHelper.SetStatusMetaData(container, statusMetaData);
		}

		/// <summary>
		/// Publishes the Alarm subtree as constants with Enabled false, zero limits and false
		/// states. Unit ids still come from SelectedSource, so a source must be selected. The
		/// widget tree and the blocks are left untouched.
		/// </summary>
		private void WriteDisabledAlarm(AtgContainer container)
		{
			var statusMetaData = ProfileHelper.GetStatusMetaData(container);

			string path;
			if (this.feeder.MetaDataDataPath == "Data.ChannelCombined")
				path = feeder.MetaDataDataPath + ".Alarm" + Number + ".";
			else
				path = feeder.MetaDataDataPath + ".Alarm.";

			var iUnitManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<Ii18nManager>();
			statusMetaData.SetElement(path + "Enabled.C", false);

			statusMetaData.SetElement(path + "PosAlertLimit.C", 0.0f);
			statusMetaData.SetElement(path + "PosAlertLimit.U", iUnitManager.GetUnitId(SelectedSource.UnitId));
			statusMetaData.SetElement(path + "PosAlertState.C", false);
			statusMetaData.SetElement(path + "PosAlertLatched.C", false);
			statusMetaData.SetElement(path + "PosAlertHysteresis.C", 0.0);
			statusMetaData.SetElement(path + "PosAlertHysteresis.U", iUnitManager.GetUnitId(SelectedSource.UnitId));

			statusMetaData.SetElement(path + "PosDangerLimit.C", 0.0);
			statusMetaData.SetElement(path + "PosDangerLimit.U", iUnitManager.GetUnitId(SelectedSource.UnitId));
			statusMetaData.SetElement(path + "PosDangerState.C", false);
			statusMetaData.SetElement(path + "PosDangerLatched.C", false);
			statusMetaData.SetElement(path + "PosDangerHysteresis.C", 0.0);
			statusMetaData.SetElement(path + "PosDangerHysteresis.U", iUnitManager.GetUnitId(SelectedSource.UnitId));

			statusMetaData.SetElement(path + "NegAlertLimit.C", 0.0);
			statusMetaData.SetElement(path + "NegAlertLimit.U", iUnitManager.GetUnitId(SelectedSource.UnitId));
			statusMetaData.SetElement(path + "NegAlertState.C", false);
			statusMetaData.SetElement(path + "NegAlertLatched.C", false);
			statusMetaData.SetElement(path + "NegAlertHysteresis.C", 0.0);
			statusMetaData.SetElement(path + "NegAlertHysteresis.U", iUnitManager.GetUnitId(SelectedSource.UnitId));

			statusMetaData.SetElement(path + "NegDangerLimit.C", 0.0);
			statusMetaData.SetElement(path + "NegDangerLimit.U", iUnitManager.GetUnitId(SelectedSource.UnitId));
			statusMetaData.SetElement(path + "NegDangerState.C", false);
			statusMetaData.SetElement(path + "NegDangerLatched.C", false);
			statusMetaData.SetElement(path + "NegDangerHysteresis.C", 0.0);
			statusMetaData.SetElement(path + "NegDangerHysteresis.U", iUnitManager.GetUnitId(SelectedSource.UnitId));
			statusMetaData.SetElement(path + "AlarmEnabled.C", false);
			
			ProfileHelper.SetStatusMetaData(container, statusMetaData);
		}

		/// <summary>
		/// Returns a string rather than a bool because the Active("!limitMonitoringActive")
		/// attributes refer to it to enable the editable properties.
		/// </summary>
		public string limitMonitoringActive()
		{
			if (!FunctionEnabled)
				return "false";
			else
				return "true";
		}

		/// <summary>
		/// Deferred LINQ over the feeder's current list, so each access reflects any change to
		/// ScalarSources.
		/// </summary>
		public IEnumerable<NumericScalarSource> AvailableSources
		{
			get { return feeder.ScalarSources.Where(x => x is NumericScalarSource).Select(x => (NumericScalarSource) x); }
		}

		/// <summary>
		/// True only when more than one numeric source exists.
		/// </summary>
		public bool SourceSelectionAvailable
		{
			get { return (AvailableSources.Count() > 1); }
		}

		/// <summary>
		/// With no source, Unit, RangeMin and RangeMax fall back to "" and 0, which the threshold
		/// validators then use as bounds.
		/// </summary>
		public string Unit
		{
			get
			{
				if (_selectedSource == null)
				{
					return "";
				}
				return _selectedSource.UnitId;
			}
		}

		public double RangeMax
		{
			get
			{
				if (_selectedSource == null)
				{
					return 0;
				}
				return _selectedSource.RangeMax;
			}
		}

		public double RangeMin
		{
			get
			{
				if (_selectedSource == null)
				{
					return 0;
				}
				return _selectedSource.RangeMin;
			}
		}


		/// <summary>
		/// Upper bound for Hysteresis: the smaller of 20 % of the source span and the gap between
		/// the alert thresholds. Example: range 0..100 gives 20, and alerts at 80 and 20 give 60,
		/// so the result is 20. Alerts at 55 and 45 would give 10.
		/// </summary>
		public double HysteresisMax
		{
			get
			{
				double fiHysteresisMaxRange = Math.Abs(RangeMax - RangeMin) * 0.2;
				double fiHysteresisMaxThreshold = Math.Abs(PosAlertAlarmThreshold - NegAlertAlarmThreshold);
				if (fiHysteresisMaxThreshold < fiHysteresisMaxRange) { return fiHysteresisMaxThreshold;}
				return fiHysteresisMaxRange;
			}
		}
		
		public double HysteresisMin 
		{
			get { return 0.0; }
		}

		/// <summary>
		/// Overrides only to attach the display attributes; storage stays in the base class.
		/// </summary>
		[DisplayName("lblEnabled"), Description("ttEnabled"), Group("Output"), Order(10)]
		public override bool FunctionEnabled
		{
			get { return base.FunctionEnabled; }
			set { base.FunctionEnabled = value; }
		}

		[DisplayName("lblEvaluation"), Description("ttEvaluation"), Group("Output"), Order(20)]
		[Selection("AvailableSources", "DisplayName")]
		[Visible("!SourceSelectionAvailable")]
		public NumericScalarSource SelectedSource
		{
			get { return _selectedSource; }
			// Moves the change subscription from the old source to the new one. It then raises the
			// range notifications directly, because the new source may never fire one itself.
			set
			{
				if (_selectedSource != null)
				{
					_selectedSource.PropertyChanged -= _selectedSource_PropertyChanged;
				}
				_selectedSource = value;
				if (_selectedSource != null)
				{
					_selectedSource.PropertyChanged += _selectedSource_PropertyChanged;
				}
				_selectedSource_PropertyChanged(null, null);
				RaisePropertyChanged("SelectedSource");
			}
		}

		/// <summary>
		/// Ignores sender and args, which is why the setter can call it with nulls.
		/// </summary>
		private void _selectedSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			RaisePropertyChanged("RangeMax");
			RaisePropertyChanged("RangeMin");
		}

		private float _posDangerAlarmThreshold;
		/// <summary>
		/// The four threshold setters store the value and notify without comparing it to the old
		/// one. Each threshold is validated against the selected source's range.
		/// </summary>
		[DisplayName("lblObererhauptalarm"), Description("ttObererhauptalarm"), Group("Output"), Order(30)]
		[RangeValidator(Min = "!RangeMin", Max = "!RangeMax")]
		[Unit("!Unit", "false")]
		[Active("!limitMonitoringActive")]
		public float PosDangerAlarmThreshold
		{
			get { return _posDangerAlarmThreshold; }
			set
			{
				_posDangerAlarmThreshold = value;
				RaisePropertyChanged("PosDangerAlarmThreshold");
			}
		}

		private float _posAlertAlarmThreshold;

		[DisplayName("lblOberervoralarm"), Description("ttOberervoralarm"), Group("Output"), Order(40)]
		[RangeValidator(Min = "!RangeMin", Max = "!RangeMax")]
		[Unit("!Unit", "false")]
		[Active("!limitMonitoringActive")]
		public float PosAlertAlarmThreshold
		{
			get { return _posAlertAlarmThreshold; }
			set
			{
				_posAlertAlarmThreshold = value;
				RaisePropertyChanged("PosAlertAlarmThreshold");
			}
		}

		private float _negAlertAlarmThreshold;

		[DisplayName("lblUnterervoralarm"), Description("ttUnterervoralarm"), Group("Output"), Order(50)]
		[RangeValidator(Min = "!RangeMin", Max = "!RangeMax")]
		[Unit("!Unit", "false")]
		[Active("!limitMonitoringActive")]
		public float NegAlertAlarmThreshold
		{
			get { return _negAlertAlarmThreshold; }
			set
			{
				_negAlertAlarmThreshold = value;
				RaisePropertyChanged("NegAlertAlarmThreshold");
			}
		}

		private float _negDangerAlarmThreshold;

		[DisplayName("lblUntererhauptalarm"), Description("ttUntererhauptalarm"), Group("Output"), Order(60)]
		[RangeValidator(Min = "!RangeMin", Max = "!RangeMax")]
		[Unit("!Unit", "false")]
		[Active("!limitMonitoringActive")]
		public float NegDangerAlarmThreshold
		{
			get { return _negDangerAlarmThreshold; }
			set
			{
				_negDangerAlarmThreshold = value;
				RaisePropertyChanged("NegDangerAlarmThreshold");
			}
		}
		
		/// <summary>
		/// The three cross-checks together require PosDanger &gt;= PosAlert &gt;= NegAlert &gt;=
		/// NegDanger. Equal values pass because each test is strict. Each returns null when
		/// satisfied, or a CheckResult that marks the first property named in its message.
		/// </summary>
		[CrossCheckMethod]
		public CheckResult CrossCheckAlarmLimit_HiHi_Hi()
		{
			CheckResult fiReturn = null;
			if (PosDangerAlarmThreshold < PosAlertAlarmThreshold)
			{
				string fiModuleName = "CommonProfileModule";
				string fiDisplayNameDanger = PropertyHelper.GetDisplayName(() =>PosDangerAlarmThreshold, fiModuleName);
				string fiDisplayNameAlert = PropertyHelper.GetDisplayName(() => PosAlertAlarmThreshold, fiModuleName);
				fiReturn = new CheckResult();
				fiReturn.Message = string.Format(PropertyHelper.GetLocalizedString("lblMustBeGreaterThan", fiModuleName), fiDisplayNameDanger, fiDisplayNameAlert);
				fiReturn.PropertyInfos.Add(PropertyHelper.GetProperty(() => PosDangerAlarmThreshold));
				return fiReturn;
			}
			return fiReturn;
		}

		[CrossCheckMethod]
		public CheckResult CrossCheckAlarmLimit_Hi_Lo()
		{
			CheckResult fiReturn = null;
			// Example: positive alert 20 and negative alert 30 fails here and flags
			// PosAlertAlarmThreshold.
			if (PosAlertAlarmThreshold < NegAlertAlarmThreshold)
			{
				string fiModuleName = "CommonProfileModule";
				string fiDisplayNameAlert = PropertyHelper.GetDisplayName(() => PosAlertAlarmThreshold, fiModuleName);
				string fiDisplayNameAlertNeg = PropertyHelper.GetDisplayName(() => NegAlertAlarmThreshold, fiModuleName);
				fiReturn = new CheckResult();
				fiReturn.Message = string.Format(PropertyHelper.GetLocalizedString("lblMustBeGreaterThan", fiModuleName), fiDisplayNameAlert, fiDisplayNameAlertNeg);
				fiReturn.PropertyInfos.Add(PropertyHelper.GetProperty(() => PosAlertAlarmThreshold));
				return fiReturn;
			}
			return fiReturn;
		}

		[CrossCheckMethod]
		public CheckResult CrossCheckAlarmLimit_Lo_LoLo()
		{
			CheckResult fiReturn = null;
			if (NegAlertAlarmThreshold < NegDangerAlarmThreshold)
			{
				string fiModuleName = "CommonProfileModule";
				string fiDisplayNameAlertNeg = PropertyHelper.GetDisplayName(() => NegAlertAlarmThreshold, fiModuleName);
				string fiDisplayNameDangerNeg = PropertyHelper.GetDisplayName(() => NegDangerAlarmThreshold, fiModuleName);
				fiReturn = new CheckResult();
				fiReturn.Message = string.Format(PropertyHelper.GetLocalizedString("lblMustBeGreaterThan", fiModuleName), fiDisplayNameAlertNeg, fiDisplayNameDangerNeg);
				fiReturn.PropertyInfos.Add(PropertyHelper.GetProperty(() => NegAlertAlarmThreshold));
				return fiReturn;
			}
			return fiReturn;
		}

		private float _hysteresis;

		/// <summary>
		/// Limited to 0 through HysteresisMax, so the allowed range shrinks as the alert thresholds
		/// move closer together.
		/// </summary>
		[DisplayName("lblAlarmHysteresis"), Description("ttHysteresis"), Group("Output"), Order(100)]
		[RangeValidator(Min = "!HysteresisMin", Max = "!HysteresisMax")]
		[Unit("!Unit", "false")]
		[Active("!limitMonitoringActive")]
		public float Hysteresis
		{
			get { return _hysteresis; }
			set
			{
				_hysteresis = value;
				RaisePropertyChanged("Hysteresis");
			}
		}


		/// <summary>
		/// Edited in seconds, 0 to 20 with one decimal, and stored as whole milliseconds by the Set
		/// methods.
		/// </summary>
		[DisplayName("lblDelay"), Description("ttDigitalOutDelay"), Group("Output"), Order(110)]
		[RangeValidator(Min = "0", Max = "20")]
		[Unit("unit_second", "false")]
		[Active("!limitMonitoringActive")]
		[DecimalPlaces("1")]
		public float DelayTime
		{
			get { return _delayTime; }
			set
			{
				_delayTime = value;
				RaisePropertyChanged("DelayTime");
			}
		}


		private float _delayTime;
		private bool _enableLatching;

		[DisplayName("lblLatching"), Description("ttLatching"), Group("Output"), Order(120)]
		[Active("!limitMonitoringActive")]
		public bool EnableLatching
		{
			get { return _enableLatching; }
			set
			{
				_enableLatching = value;
				RaisePropertyChanged("EnableLatching");
			}
		}
	
		private float _multiplierValue;

		/// <summary>
		/// Hidden property limited to 1.0 to 5.0. The constructor sets it to 1.0, and it is
		/// otherwise only loaded from the positive alert block.
		/// </summary>
		[DisplayName("lblLimitLevelMultiplier"), Description("ttLimitlevelmultiplier"), Group("Output"), Order(160)]
		[RangeValidator(Min = "1.0", Max = "5.0")]
		[Visible("false")]
		[Active("!limitMonitoringActive")]
		public float MultiplierValue
		{
			get { return _multiplierValue; }
			set
			{
				_multiplierValue = value;
				RaisePropertyChanged("MultiplierValue");
			}
		}


		/// <summary>
		/// Starts true. It drives Enablelimitsuppr in every monitor and whether suppression
		/// metadata is published.
		/// </summary>
		private bool _limitSuppressionEnabled = true;

		[DisplayName("lblLimitSuppression"), Description("ttLimitSuppression"), Group("Output"), Order(170)]
		[Active("!limitMonitoringActive")]
		public bool LimitSuppressionEnabled
		{
			get { return _limitSuppressionEnabled; }
			set
			{
				_limitSuppressionEnabled = value;
				RaisePropertyChanged("LimitSuppressionEnabled");
			}
		}

		public override string Group
		{
			// Same group name as the properties' Group attributes, wrapped in ^ and $.
			get { return "^Output$"; }
		}

		/// <summary>
		/// Places the limits at fixed fractions of the source span. Example: range 0..100 gives
		/// PosDanger 90, PosAlert 80, NegAlert 20 and NegDanger 10, which satisfies all three
		/// cross-checks. Hysteresis and the other settings are left unchanged.
		/// </summary>
		public override void SetDefaultLimits()
		{
			float scalarSourceRange = (float)SelectedSource.RangeMax - (float)SelectedSource.RangeMin;

			PosDangerAlarmThreshold = (float)(SelectedSource.RangeMax - 0.1 * scalarSourceRange);
			PosAlertAlarmThreshold = (float)(SelectedSource.RangeMax - 0.2 * scalarSourceRange);
			NegAlertAlarmThreshold = (float)(SelectedSource.RangeMin + 0.2 * scalarSourceRange);
			NegDangerAlarmThreshold = (float)(SelectedSource.RangeMin + 0.1 * scalarSourceRange);

		}
	}
}
