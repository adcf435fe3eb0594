/*
 * Builds a new HW8 destination profile of type Tdst from a Zalmevan2MonitorSpeedProfile-based
 * source Tscr, binds it to the target device, and turns it into a device configuration.
 * TransferImpl runs the whole conversion in a fixed order: basic settings, both inputs, digital
 * inputs, both measurement channels, both current outputs and the digital outputs, with delta-RPM
 * last. Two abstract hooks cover the parts that differ per profile variant and are left to
 * subclasses; every other step is shared here. The configuration is produced only after all
 * copying, because it is built from the state dst has at that moment.
 */
using System.Linq;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Profile.Speed;
using CommonProfileModule.ProfileZalmevan2.Speed;
using FenbeRio;

namespace BobToWendyConverterModule.Converter.DixonTransfer.UM.HW8.Zalmevan2.HW7AndLowerToHW8_Speed
{
	/// <summary>
	/// This variant takes source profiles of the older hardware, Zalmevan2MonitorSpeedProfile and
	/// its subtypes, and builds the same HW8 destination; the steps match the HW8-to-HW8 class.
	/// </summary>
	public abstract class AbstractSpeedTransferDefinition<Tscr, Tdst> :
		AbstractTransferDefinition<DixonHW8MonitorDevice, Tscr>
		where Tscr : Zalmevan2MonitorSpeedProfile
		where Tdst : DixonProfileModule.ProfileDixon.SpeedHW8.MonitorSpeedHW8Profile, new()
	{
		protected abstract void TransferDigitalInput(SpeedDigitalInViewModel src, DixonProfileModule.ProfileDixon.Speed.SpeedDigitalInViewModel dst);

		protected abstract void TransferDeltaRPM(Tscr src, Tdst dst);

		protected AbstractSpeedTransferDefinition() :
			base(46)
		{
		}

		protected override IDeviceConfig TransferImpl(DixonHW8MonitorDevice targetDevice, Tscr source)
		{
			// The new() constraint on Tdst allows a fresh profile here, and the target device is
			// set in the same expression, so it is in place before any sub-model of dst is
			// written.
			var dst = new Tdst { EditorDeviceContext = targetDevice };

			WendyToZalmevanTransferHelper.Transfer(source.BasicSetting, dst.BasicSetting);
			Zalmevan2ToDixonTransferHelper.Transfer(source.Input1, dst.Input1);
			Zalmevan2ToDixonTransferHelper.Transfer(source.Input2, dst.Input2);

			// The subclass hook runs before the inputs shared by every variant, and both steps
			// write into the same dst.DigitalInPins object.
			TransferDigitalInput(source.DigitalInPins, dst.DigitalInPins);

			TransferCommonSpeedInParts(source.DigitalInPins, dst.DigitalInPins);

			// Overload resolution on the source view model type sends each measurement channel to
			// the private Transfer below.
			Transfer(source.Measurement1, dst.Measurement1);
			Transfer(source.Measurement2, dst.Measurement2);

			Zalmevan2ToDixonTransferHelper.Transfer(source.CurrentOut1, dst.CurrentOut1);
			Zalmevan2ToDixonTransferHelper.Transfer(source.CurrentOut2, dst.CurrentOut2);
			// Digital outputs are matched pin by pin; see the private overload for what happens to
			// pins missing on either side.
			Transfer(source.DigitalOutPins, dst.DigitalOutPins);

			// The delta-RPM layout depends on the profile variant, so the subclass copies it,
			// usually through the protected Transfer overload at the end of this class.
			TransferDeltaRPM(source, dst);

			// The config starts from defaults and is then filled from dst, so this step must stay
			// after every transfer step; a change made to dst later would not reach the returned
			// config.
			var config = dst.CreateNewDefaultConfig();
			dst.WriteToContainer(config);

			return config;
		}

		protected void TransferCommonSpeedInParts(SpeedDigitalInViewModel scr, DixonProfileModule.ProfileDixon.Speed.SpeedDigitalInViewModel dst)
		{
			// Fifteen digital-input functions are carried over one by one through the same helper.
			// A function added to the view models must be added here by hand, or it keeps the
			// destination default.
			Zalmevan2ToDixonTransferHelper.TransferDigitalInInternal(scr.Identify, dst.Identify);
			Zalmevan2ToDixonTransferHelper.TransferDigitalInInternal(scr.ResetLatchAll, dst.ResetLatchAll);
			Zalmevan2ToDixonTransferHelper.TransferDigitalInInternal(scr.ResetLatchOut1, dst.ResetLatchOut1);
			Zalmevan2ToDixonTransferHelper.TransferDigitalInInternal(scr.ResetLatchOut2, dst.ResetLatchOut2);
			Zalmevan2ToDixonTransferHelper.TransferDigitalInInternal(scr.ResetLatchOut4, dst.ResetLatchOut4);
			Zalmevan2ToDixonTransferHelper.TransferDigitalInInternal(scr.ResetLatchOut5, dst.ResetLatchOut5);
			Zalmevan2ToDixonTransferHelper.TransferDigitalInInternal(scr.ResetMaxSpeed1, dst.ResetMaxSpeed1);
			Zalmevan2ToDixonTransferHelper.TransferDigitalInInternal(scr.ResetMaxSpeed2, dst.ResetMaxSpeed2);
			Zalmevan2ToDixonTransferHelper.TransferDigitalInInternal(scr.ResetRotationalDirection, dst.ResetRotationalDirection);
			Zalmevan2ToDixonTransferHelper.TransferDigitalInInternal(scr.TestValue1Active, dst.TestValue1Active);
			Zalmevan2ToDixonTransferHelper.TransferDigitalInInternal(scr.TestValue2Active, dst.TestValue2Active);
			Zalmevan2ToDixonTransferHelper.TransferDigitalInInternal(scr.TestValue1Deactive, dst.TestValue1Deactive);
			Zalmevan2ToDixonTransferHelper.TransferDigitalInInternal(scr.TestValue2Deactive, dst.TestValue2Deactive);
			Zalmevan2ToDixonTransferHelper.TransferDigitalInInternal(scr.EventTrigger, dst.EventTrigger);
			Zalmevan2ToDixonTransferHelper.TransferDigitalInInternal(scr.SnapShot, dst.SnapShot);
		}

		private void Transfer(AbstractSpeedMeasurementViewModel scr, DixonProfileModule.ProfileDixon.Speed.AbstractSpeedMeasurementViewModel dst)
		{
			// Custom settings chosen by the "^Measurement$" pattern are copied first. Where they
			// touch a property that is also assigned below, the later explicit assignment wins.
			dst.SetCustomSettings("^Measurement$",
				scr.GetCustomSettings("^Measurement$"));
			dst.Accdampingtime = scr.Accdampingtime;
			dst.Averaging = scr.Averaging;
			dst.ChannelOff = scr.ChannelOff;
			dst.Gap_Thr_Limit = scr.Gap_Thr_Limit;
			dst.Glitchsuppression = scr.Glitchsuppression;
			dst.Inputedge = scr.Inputedge;
			dst.Inputmode = scr.Inputmode;
			dst.Lo_Tr_Thr_Limit = scr.Lo_Tr_Thr_Limit;
			dst.Maximumspeed = scr.Maximumspeed;
			dst.MaxRangeAcc = scr.MaxRangeAcc;
			dst.MaxRangeSpeed = scr.MaxRangeSpeed;
			dst.Measuremode = scr.Measuremode;
			dst.MinRangeAcc = scr.MinRangeAcc;
			dst.MinRangeSpeed = scr.MinRangeSpeed;
			dst.Numberofteeth = scr.Numberofteeth;
			dst.Offstracking = scr.Offstracking;
			dst.Prefrotdirection = scr.Prefrotdirection;
			dst.Pulseoutactiv = scr.Pulseoutactiv;
			dst.Pulseoutfunction = scr.Pulseoutfunction;
			dst.ActivateAdvancedSynchronization = scr.ActivateAdvancedSynchronization;

			dst.Pulseoutinvers = scr.Pulseoutinvers;
			dst.Resrotdirection = scr.Resrotdirection;
			dst.Standstilltime = scr.Standstilltime;
			dst.Symmetry = scr.Symmetry;
			dst.Testvalue = scr.Testvalue;
			// The enum conversion goes by underlying number, not by name, so the two
			// TestvalueSourceSelect enums must keep matching values. A number with no named
			// counterpart is still stored, as C# permits undefined enum values.
			dst.Testvaluesourceselect = (DixonProfileModule.ProfileDixon.Speed.TestvalueSourceSelect)scr.Testvaluesourceselect;
			dst.TestvalueToCurrentOut_Enabled = scr.TestvalueToCurrentOut_Enabled;
			dst.Testvalue_Enabled = scr.Testvalue_Enabled;
			dst.Timeout = scr.Timeout;
			// The single ratio is not taken from the source but set to 0; only the numerator and
			// denominator pair is carried, in the blocks below.
			dst.Transmissionratio = 0;
			dst.Up_Tr_Thr_Limit = scr.Up_Tr_Thr_Limit;

			// Each of the two blocks runs only when both as-casts succeed. Otherwise the
			// destination keeps its own numerator and denominator.
			var srcSpeed = scr as Zalmevan2SpeedMeasurementViewModel;
			var dstSpeed = dst as DixonProfileModule.ProfileDixon.Speed.SpeedMeasurementViewModel;
			if (dstSpeed != null && srcSpeed != null)
			{
				dstSpeed.Transmissionrationumerator = srcSpeed.Transmissionrationumerator;
				dstSpeed.Transmissionratiodenominator = srcSpeed.Transmissionratiodenominator;
			}
			var srcHw8 = scr as CommonProfileModule.ProfileZalmevan2.SpeedHW8.Zalmevan2SpeedHW8MeasurementViewModel;
			var dstHw8 = dst as DixonProfileModule.ProfileDixon.SpeedHW8.SpeedHW8MeasurementViewModel;
			if (dstHw8 != null && srcHw8 != null)
			{
				dstHw8.Transmissionrationumerator = srcHw8.Transmissionrationumerator;
				dstHw8.Transmissionratiodenominator = srcHw8.Transmissionratiodenominator;
			}
		}

		private void Transfer(SpeedDigitalOutViewModel scr, DixonProfileModule.ProfileDixon.Speed.SpeedDigitalOutViewModel dst)
		{
			dst.LimitSuppressionEnabled = scr.LimitSuppressionEnabled;

			// The loop runs over the destination's outputs, so a pin found only in the source is
			// dropped, and a destination pin with no source match keeps its defaults.
			foreach (var output_dst in dst.Outputs)
			{
				var output_scr = scr.Outputs.FirstOrDefault(o => o.OutputPin == output_dst.OutputPin);
				if (output_scr != null)
				{
					// Selections are mapped to the destination's own option objects by key:
					// measure channel plus Item2 Id, function id, and circuit-mode enum entry.
					// When no option matches, FirstOrDefault leaves the selection null.
					output_dst.SelectedDataSource = output_dst.AvailableDataSources.FirstOrDefault(
						d => d.Item1.MeasureChannel == output_scr.SelectedDataSource.Item1.MeasureChannel
							 && d.Item2.Id == output_scr.SelectedDataSource.Item2.Id);
					output_dst.SelectedFunction =
						output_dst.AvailableFunctions.FirstOrDefault(f => f.FuncId == output_scr.SelectedFunction.FuncId);

					output_dst.InnerLimitA = output_scr.InnerLimitA;
					output_dst.InnerLimitB = output_scr.InnerLimitB;
					output_dst.InnerHysteresis = output_scr.InnerHysteresis;

					output_dst.Led1 = output_scr.Led1;
					output_dst.Led2 = output_scr.Led2;

					output_dst.SelectedCircuitMode = output_dst.AvailableCircuitMode.FirstOrDefault(
						c => c.EnumEntry == output_scr.SelectedCircuitMode.EnumEntry);
				}
			}
		}

		protected void Transfer(DeltaRPMViewModel src, DixonProfileModule.ProfileDixon.Speed.DeltaRPMViewModel dest)
		{
			// The four delta-RPM values are copied straight across. The method is protected so a
			// subclass's TransferDeltaRPM hook can call it once per delta-RPM block.
			dest.NegDelta = src.NegDelta;
			dest.PosDelta = src.PosDelta;
			dest.MaxTriggerRange = src.MaxTriggerRange;
			dest.MinTriggerRange = src.MinTriggerRange;
		}
	}
}
