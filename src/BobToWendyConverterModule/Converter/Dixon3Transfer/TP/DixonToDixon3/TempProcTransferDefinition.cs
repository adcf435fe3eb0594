/*
 * Turns a temperature-processor profile into a configuration for a Dixon3 temperature-processor
 * device. It builds a fresh Dixon3 profile bound to the target device, copies each section of the
 * source into it, and then serializes that profile into a new default config container. Each
 * private Transfer overload handles one section. Choices such as units, feeders, data sources and
 * functions are re-picked from the destination's own option lists by matching a channel, id, index
 * or value. Digital input signals are copied through a static helper of the WendyToDixon
 * converter.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using QuariLix;
using QuariLix.Profile;
using DixonProfileModule.Output;
using GalveTo.Profile;
using WendyProfileModule.Interfaces;
using IDeviceConfig = CommonDeviceInterfaces.Device.IDeviceConfig;

namespace BobToWendyConverterModule.Converter.Dixon3Transfer.TP.DixonToDixon3
{
	/// <summary>
	/// The MEF Export attribute makes this class available to composition under the
	/// ITransferDefinition contract.
	/// </summary>
	[Export(typeof (ITransferDefinition))]
	public class TempProcTransferDefinition : AbstractTransferDefinition<Dixon3TempProcDevice, DixonTempProcProfile>
	{
		public TempProcTransferDefinition() :
			base(41)
		{
		}

		protected override IDeviceConfig TransferImpl(Dixon3TempProcDevice targetDevice, DixonTempProcProfile source)
		{
			// EditorDeviceContext is set in the initializer, so the target device is attached
			// before any section is filled.
			var dst = new Dixon3TempProcProfile(false) {EditorDeviceContext = targetDevice};

			// Basic settings are copied by a shared helper before the per-section transfers.
			WendyToZalmevanTransferHelper.Transfer(source.BasicSetting, dst.BasicSetting);

			// The four sensor inputs are copied pairwise, so input 1 goes to input 1 and so on;
			// the destination models are cast to the Dixon3 input type that the overload expects.
			Transfer(source.SensorInputModel1, dst.SensorInputModel1 as Dixon3TempProcInputViewModel);
			Transfer(source.SensorInputModel2, dst.SensorInputModel2 as Dixon3TempProcInputViewModel);
			Transfer(source.SensorInputModel3, dst.SensorInputModel3 as Dixon3TempProcInputViewModel);
			Transfer(source.SensorInputModel4, dst.SensorInputModel4 as Dixon3TempProcInputViewModel);

			Transfer(source.DigitalInPins, dst.DigitalInPins as Dixon3TempProcDigitalInViewModel);
			Transfer(source.CJCViewModel, dst.CJCViewModel);
			Transfer(source.CompositeViewModel, dst.CompositeViewModel);
			Transfer(source.DigitalOutPins, dst.DigitalOutPins as Dixon3DigitalOutViewModel);

			Transfer(source.CurrentOut1, dst.CurrentOut1);
			Transfer(source.CurrentOut2, dst.CurrentOut2);
			Transfer(source.CurrentOut3, dst.CurrentOut3);
			Transfer(source.CurrentOut4, dst.CurrentOut4);

			// The container is created and written only after every section is filled, so the
			// returned config holds the fully transferred state; a section changed after
			// WriteToContainer would not reach it.
			var container = dst.CreateNewDefaultConfig();
			dst.WriteToContainer(container);

			return container;
		}

		/// <summary>
		/// Composites are paired by Index, so a source composite whose index has no destination
		/// counterpart is skipped. Within a pair, the selection, mode, check states and range are
		/// copied.
		/// </summary>
		private void Transfer(TempProcCompositeViewModel src, TempProcCompositeViewModel dst)
		{
			foreach (var sourceComposite in src.CompositeValues)
			{
				var targetComposite = dst.CompositeValues.FirstOrDefault(x => x.Index == sourceComposite.Index);
				if (targetComposite != null)
				{
					// The new selection must match the source selection's measure channel and
					// scalar source and must also be available on the target; if no item
					// qualifies, FirstOrDefault leaves the selection null.
					targetComposite.SelectedSourceItem = targetComposite.AvailableSourceItems.FirstOrDefault(x =>
																											 x.Measurement.MeasureChannel ==
																											 sourceComposite.SelectedSourceItem.Measurement.
																												 MeasureChannel &&
																											 x.IsAvailable &&
																											 x.ScalarSource.Source ==
																											 sourceComposite.SelectedSourceItem.ScalarSource.Source);
					targetComposite.SelectedMode = sourceComposite.SelectedMode;

					// Check states are paired by ScalarSource.Id, and source items with no
					// destination counterpart are ignored.
					foreach (SourceItem srcSourceItem in sourceComposite.AvailableSourceItems)
					{
						var dstSource = targetComposite.AvailableSourceItems.FirstOrDefault(x => x.ScalarSource.Id == srcSourceItem.ScalarSource.Id);

						if (dstSource != null)
						{
							dstSource.IsChecked = srcSourceItem.IsChecked;
						}
					}

					targetComposite.RangeMin = sourceComposite.RangeMin;
					targetComposite.RangeMax = sourceComposite.RangeMax;
				}
			}
		}

		/// <summary>
		/// Each choice is looked up in the destination's own option lists, because the source's
		/// option objects belong to the source profile.
		/// </summary>
		private void Transfer(TempProcAnalogOutputViewModel src, TempProcAnalogOutputViewModel dst)
		{
			// When the source offers feeder selection, the feeder is matched by its runtime type.
			// For example, a source input sub-channel on channel 2, sub-channel 1, selects the
			// destination input sub-channel with channel 2 and sub-channel 1. If nothing matches,
			// the first ScalarMeasurementOff entry is chosen instead.
			if (src.FeederSelectionAvailable)
			{
				var inputCh = src.SelectedFeeder as TempProcInputSubCh;
				var cjcCh = src.SelectedFeeder as TempProcCompositeValueViewModel;

				if (inputCh != null)
				{
					dst.SelectedFeeder = dst.AvailableFeeder.OfType<TempProcInputSubCh>()
											.FirstOrDefault(
												x =>
													x.MeasureChannel == src.SelectedFeeder.MeasureChannel &&
													x.SubCh ==
													(src.SelectedFeeder as TempProcInputSubCh)?.SubCh) ??
										   (IScalarMeasurement)
										   dst.AvailableFeeder.OfType<ScalarMeasurementOff>().FirstOrDefault();
				}
				else if (cjcCh != null)
				{
					// A composite-value feeder is matched by measure channel and composite Index,
					// with the same fallback to the off entry.
					dst.SelectedFeeder = dst.AvailableFeeder.OfType<TempProcCompositeValueViewModel>()
											.FirstOrDefault(
												x =>
													x.MeasureChannel == src.SelectedFeeder.MeasureChannel &&
													x.Index == (src.SelectedFeeder as TempProcCompositeValueViewModel).Index) ??
										   (IScalarMeasurement)
										   dst.AvailableFeeder.OfType<ScalarMeasurementOff>().FirstOrDefault();
				}
				else
				{
					// Any other feeder type maps straight to the off entry.
					dst.SelectedFeeder = dst.AvailableFeeder.OfType<ScalarMeasurementOff>().FirstOrDefault();
				}
			}

			// The source is resolved by Id only when the source allows source selection; First
			// throws InvalidOperationException if the destination has no source with that Id.
			if (src.SourceSelectionAvailable)
			{
				dst.SelectedSource =
					dst.AvailableSources.First(x => x.Id == src.SelectedSource.Id);
			}

			// The current range is matched by its Value rather than by object, so both lists must
			// contain an entry with the same value.
			dst.SelectedCurrentRange = dst.AvailableCurrentRanges.First(x => x.Value == src.SelectedCurrentRange.Value);

			// Custom settings are read from the source and written to the destination using the
			// same selection string on both sides.
			dst.SetCustomSettings("^Output$", src.GetCustomSettings("^Output$"));
			dst.SuppressionEnabled = src.SuppressionEnabled;
			dst.CurrentDelay = src.CurrentDelay;
			dst.InputRangeMax = src.InputRangeMax;
			dst.InputRangeMin = src.InputRangeMin;
			dst.BreakPointEnabled = src.BreakPointEnabled;
			dst.BreakPointScale1 = src.BreakPointScale1;
			dst.BreakPointScale2 = src.BreakPointScale2;
			dst.BreakPointValue1 = src.BreakPointValue1;
			dst.BreakPointValue2 = src.BreakPointValue2;
		}

		/// <summary>
		/// ProcessUnit is the only value that is re-resolved, by unit Id in dst.TheUnits; the other
		/// values are assigned directly.
		/// </summary>
		private void Transfer(TempProcInputViewModel scr, Dixon3TempProcInputViewModel dst)
		{
			dst.GainFactor = scr.GainFactor;
			dst.Inputtype = scr.Inputtype;
			dst.PointId = scr.PointId;
			dst.ProcessUnit = dst.TheUnits.First(x => x.Unit.Id == scr.ProcessUnit.Unit.Id);
			dst.SelectedSensorA = scr.SelectedSensorA;
			dst.SelectedSensorB = scr.SelectedSensorB;
			dst.StartProcessValue = scr.StartProcessValue;
			dst.EndProcessValue = scr.EndProcessValue;
			dst.TempoffsetA = scr.TempoffsetA;
			dst.TempoffsetB = scr.TempoffsetB;
			dst.ZeroPoint = scr.ZeroPoint;

			dst.MaxrangeA = scr.MaxrangeA;
			dst.MaxrangeB = scr.MaxrangeB;
			dst.MinrangeA = scr.MinrangeA;
			dst.MinrangeB = scr.MinrangeB;
		}

		/// <summary>
		/// The source has one Bypass setting, and it is copied into each of the four per-channel
		/// bypass entries. Identify, the sixteen latch resets, ResetMaxTemp and EventTrigger are
		/// copied one to one.
		/// </summary>
		private void Transfer(TempProcDigitalInViewModel scr, Dixon3TempProcDigitalInViewModel dst)
		{
			Converter.DixonTransfer.TP.WendyToDixon.TempProcTransferDefinition.Transfer(scr.Bypass, dst.BypassCh1);
			Converter.DixonTransfer.TP.WendyToDixon.TempProcTransferDefinition.Transfer(scr.Bypass, dst.BypassCh2);
			Converter.DixonTransfer.TP.WendyToDixon.TempProcTransferDefinition.Transfer(scr.Bypass, dst.BypassCh3);
			Converter.DixonTransfer.TP.WendyToDixon.TempProcTransferDefinition.Transfer(scr.Bypass, dst.BypassCh4);
			Converter.DixonTransfer.TP.WendyToDixon.TempProcTransferDefinition.Transfer(scr.Identify, dst.Identify);
			Converter.DixonTransfer.TP.WendyToDixon.TempProcTransferDefinition.Transfer(scr.ResetLatchOut1, dst.ResetLatchOut1);
			Converter.DixonTransfer.TP.WendyToDixon.TempProcTransferDefinition.Transfer(scr.ResetLatchOut2, dst.ResetLatchOut2);
			Converter.DixonTransfer.TP.WendyToDixon.TempProcTransferDefinition.Transfer(scr.ResetLatchOut3, dst.ResetLatchOut3);
			Converter.DixonTransfer.TP.WendyToDixon.TempProcTransferDefinition.Transfer(scr.ResetLatchOut4, dst.ResetLatchOut4);
			Converter.DixonTransfer.TP.WendyToDixon.TempProcTransferDefinition.Transfer(scr.ResetLatchOut5, dst.ResetLatchOut5);
			Converter.DixonTransfer.TP.WendyToDixon.TempProcTransferDefinition.Transfer(scr.ResetLatchOut6, dst.ResetLatchOut6);
			Converter.DixonTransfer.TP.WendyToDixon.TempProcTransferDefinition.Transfer(scr.ResetLatchOut7, dst.ResetLatchOut7);
			Converter.DixonTransfer.TP.WendyToDixon.TempProcTransferDefinition.Transfer(scr.ResetLatchOut8, dst.ResetLatchOut8);
			Converter.DixonTransfer.TP.WendyToDixon.TempProcTransferDefinition.Transfer(scr.ResetLatchOut9, dst.ResetLatchOut9);
			Converter.DixonTransfer.TP.WendyToDixon.TempProcTransferDefinition.Transfer(scr.ResetLatchOut10, dst.ResetLatchOut10);
			Converter.DixonTransfer.TP.WendyToDixon.TempProcTransferDefinition.Transfer(scr.ResetLatchOut11, dst.ResetLatchOut11);
			Converter.DixonTransfer.TP.WendyToDixon.TempProcTransferDefinition.Transfer(scr.ResetLatchOut12, dst.ResetLatchOut12);
			Converter.DixonTransfer.TP.WendyToDixon.TempProcTransferDefinition.Transfer(scr.ResetLatchOut13, dst.ResetLatchOut13);
			Converter.DixonTransfer.TP.WendyToDixon.TempProcTransferDefinition.Transfer(scr.ResetLatchOut14, dst.ResetLatchOut14);
			Converter.DixonTransfer.TP.WendyToDixon.TempProcTransferDefinition.Transfer(scr.ResetLatchOut15, dst.ResetLatchOut15);
			Converter.DixonTransfer.TP.WendyToDixon.TempProcTransferDefinition.Transfer(scr.ResetLatchOut16, dst.ResetLatchOut16);
			Converter.DixonTransfer.TP.WendyToDixon.TempProcTransferDefinition.Transfer(scr.ResetMaxTemp, dst.ResetMaxTemp);
			Converter.DixonTransfer.TP.WendyToDixon.TempProcTransferDefinition.Transfer(scr.EventTrigger, dst.EventTrigger);
		}

		/// <summary>
		/// The CJC data source is a pair, matched on the first item's measure channel and the
		/// second item's Id.
		/// </summary>
		private void Transfer(TempProcCJCViewModel scr, TempProcCJCViewModel dst)
		{
			dst.CJCFixValue = scr.CJCFixValue;
			dst.SelectedDataSource = dst.AvailableDataSources.First(
				x => x.Item1.MeasureChannel == scr.SelectedDataSource.Item1.MeasureChannel &&
					 x.Item2.Id == scr.SelectedDataSource.Item2.Id);
		}

		/// <summary>
		/// The loop runs over the destination outputs and finds the source output with the same
		/// ChannelNo, so source outputs on channels the destination lacks are ignored.
		/// </summary>
		private void Transfer(DigitalOutViewModel scr, Dixon3DigitalOutViewModel dst)
		{
			dst.LimitSuppressionEnabled = scr.LimitSuppressionEnabled;

			foreach (var dstOutput in dst.Outputs)
			{
				var scrOutput = scr.Outputs.FirstOrDefault(x => x.ChannelNo == dstOutput.ChannelNo);
				// The channel-OK settings are copied first, then the hysteresis and limits.
				Transfer(scrOutput.COKObject, dstOutput.COKObject);
				dstOutput.InnerHysteresis = scrOutput.InnerHysteresis;
				dstOutput.InnerLimitA = scrOutput.InnerLimitA;
				dstOutput.InnerLimitB = scrOutput.InnerLimitB;

				// The circuit mode, data source and function are each re-picked from the output's
				// own lists, by EnumEntry, by channel and Id, and by FuncId respectively.
				dstOutput.SelectedCircuitMode =
					dstOutput.AvailableCircuitMode.First(
						x => x.EnumEntry == scrOutput.SelectedCircuitMode.EnumEntry);

				dstOutput.SelectedDataSource =
					dstOutput.AvailableDataSources.First(
						x =>
							x.Item1.MeasureChannel == scrOutput.SelectedDataSource.Item1.MeasureChannel &&
							x.Item2.Id == scrOutput.SelectedDataSource.Item2.Id);

				dstOutput.SelectedFunction =
					dstOutput.AvailableFunctions.First(x=>x.FuncId==scrOutput.SelectedFunction.FuncId);
			}
		}

		private void Transfer(DigitalOutCOKObject scr, DigitalOutCOKObject dst)
		{
			dst.BypassAffectsChannelOk = scr.BypassAffectsChannelOk;

			// Each destination channel-OK item takes its Checked flag from the source item with
			// the same sub-channel and input channel number.
			foreach (var dstCOKItem in dst.COKItems)
			{
				var scrCOKItem =
					scr.COKItems.FirstOrDefault(
						x =>
							x.SubChannel == dstCOKItem.SubChannel &&
							x.InputChannelNo == dstCOKItem.InputChannelNo);
				dstCOKItem.Checked = scrCOKItem.Checked;
			}
		}
	}
}
