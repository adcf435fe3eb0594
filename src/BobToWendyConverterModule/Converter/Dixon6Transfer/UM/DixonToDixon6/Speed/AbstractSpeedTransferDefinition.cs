/*
 * Copies settings field by field from a Dixon speed monitor profile into a new Dixon6 speed
 * profile, then writes that profile into a new default config and returns it. TransferImpl creates
 * the destination bound to the target device and runs the shared copy steps for basic settings,
 * inputs, digital inputs, measurements, current outputs and digital outputs. It leaves two
 * variant-specific steps to subclasses: the extra digital inputs and the delta-RPM blocks. The
 * measurement and digital-output copies are private, while the delta-RPM copy is protected so that
 * subclasses can call it from TransferDeltaRPM.
 */
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using DixonProfileModule.ProfileDixon.Speed;
using DixonProfileModule.ProfileDixon.SpeedHW8;
using Dixon6MonitorModule;
using System;
using System.Linq;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.DixonToDixon6.Speed
{
	/// <summary>
	/// Passes 39 to the base constructor; Tdst needs a parameterless constructor because
	/// TransferImpl creates it with new.
	/// </summary>
	public abstract class AbstractSpeedTransferDefinition<Tscr, Tdst> : AbstractTransferDefinition<Dixon6MonitorDevice, Tscr>
		where Tscr : MonitorSpeedProfile
		where Tdst : MonitorSpeedProfile, new()
	{
		protected AbstractSpeedTransferDefinition() : base(39) { }

		protected override IDeviceConfig TransferImpl(Dixon6MonitorDevice targetDevice, Tscr source)
		{
			// The destination is tied to the target device in its initializer, before any copy
			// step runs.
			Tdst destination = new Tdst
			{
				EditorDeviceContext = targetDevice
			};

			//Get basic settings
			WendyToZalmevanTransferHelper.Transfer(source.BasicSetting, destination.BasicSetting);

			//Get dynamic settings
			Converter.Dixon2Transfer.DixonToDixon2TransferHelper.Transfer(source.Input1, destination.Input1);
			Converter.Dixon2Transfer.DixonToDixon2TransferHelper.Transfer(source.Input2, destination.Input2);
			// The subclass copies its variant-specific digital inputs first, then the inputs
			// common to all speed variants are copied.
			TransferDigitalInput(source.DigitalInPins, destination.DigitalInPins);
			TransferCommonSpeedInParts(source.DigitalInPins, destination.DigitalInPins);
			// Resolves to the private measurement overload below; both measurement channels go
			// through the same field copy.
			Transfer(source.Measurement1, destination.Measurement1);
			Transfer(source.Measurement2, destination.Measurement2);
			Converter.Dixon2Transfer.DixonToDixon2TransferHelper.Transfer(source.CurrentOut1, destination.CurrentOut1);
			Converter.Dixon2Transfer.DixonToDixon2TransferHelper.Transfer(source.CurrentOut2, destination.CurrentOut2);
			// Digital outputs are paired by TransferID, not by position; see the overload below.
			Transfer(source.DigitalOutPins, destination.DigitalOutPins);
			// Subclass hook: the non-redundant variant copies two delta-RPM blocks, and the
			// redundant variant copies one.
			TransferDeltaRPM(source, destination);


			//write transferred config
			IDeviceConfig transferredConfig = destination.CreateNewDefaultConfig();
			// The destination is written to the config only after every copy step, so any value
			// set after this line would not reach the returned config.
			destination.WriteToContainer(transferredConfig);
			return transferredConfig;
		}
		protected abstract void TransferDigitalInput(SpeedDigitalInViewModel src, SpeedDigitalInViewModel dst);

		protected abstract void TransferDeltaRPM(Tscr src, Tdst dst);

		protected void TransferCommonSpeedInParts(SpeedDigitalInViewModel scr, SpeedDigitalInViewModel dst)
		{
			// Each call copies one digital-input function; these fifteen exist on every
			// SpeedDigitalInViewModel, unlike the extras handled in TransferDigitalInput.
			Converter.Dixon2Transfer.DixonToDixon2TransferHelper.TransferDigitalInInternal(scr.Identify, dst.Identify);
			Converter.Dixon2Transfer.DixonToDixon2TransferHelper.TransferDigitalInInternal(scr.ResetLatchAll, dst.ResetLatchAll);
			Converter.Dixon2Transfer.DixonToDixon2TransferHelper.TransferDigitalInInternal(scr.ResetLatchOut1, dst.ResetLatchOut1);
			Converter.Dixon2Transfer.DixonToDixon2TransferHelper.TransferDigitalInInternal(scr.ResetLatchOut2, dst.ResetLatchOut2);
			Converter.Dixon2Transfer.DixonToDixon2TransferHelper.TransferDigitalInInternal(scr.ResetLatchOut4, dst.ResetLatchOut4);
			Converter.Dixon2Transfer.DixonToDixon2TransferHelper.TransferDigitalInInternal(scr.ResetLatchOut5, dst.ResetLatchOut5);
			Converter.Dixon2Transfer.DixonToDixon2TransferHelper.TransferDigitalInInternal(scr.ResetMaxSpeed1, dst.ResetMaxSpeed1);
			Converter.Dixon2Transfer.DixonToDixon2TransferHelper.TransferDigitalInInternal(scr.ResetMaxSpeed2, dst.ResetMaxSpeed2);
			Converter.Dixon2Transfer.DixonToDixon2TransferHelper.TransferDigitalInInternal(scr.ResetRotationalDirection, dst.ResetRotationalDirection);
			Converter.Dixon2Transfer.DixonToDixon2TransferHelper.TransferDigitalInInternal(scr.TestValue1Active, dst.TestValue1Active);
			Converter.Dixon2Transfer.DixonToDixon2TransferHelper.TransferDigitalInInternal(scr.TestValue2Active, dst.TestValue2Active);
			Converter.Dixon2Transfer.DixonToDixon2TransferHelper.TransferDigitalInInternal(scr.TestValue1Deactive, dst.TestValue1Deactive);
			Converter.Dixon2Transfer.DixonToDixon2TransferHelper.TransferDigitalInInternal(scr.TestValue2Deactive, dst.TestValue2Deactive);
			Converter.Dixon2Transfer.DixonToDixon2TransferHelper.TransferDigitalInInternal(scr.EventTrigger, dst.EventTrigger);
			Converter.Dixon2Transfer.DixonToDixon2TransferHelper.TransferDigitalInInternal(scr.SnapShot, dst.SnapShot);
		}

		private void Transfer(AbstractSpeedMeasurementViewModel scr, AbstractSpeedMeasurementViewModel dst)
		{
			// The custom settings selected by the pattern ^Measurement$ are copied before the
			// named properties below.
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
			dst.Testvaluesourceselect = scr.Testvaluesourceselect;
			dst.TestvalueToCurrentOut_Enabled = scr.TestvalueToCurrentOut_Enabled;
			dst.Testvalue_Enabled = scr.Testvalue_Enabled;
			dst.Timeout = scr.Timeout;
			dst.Transmissionratio = scr.Transmissionratio;
			dst.Up_Tr_Thr_Limit = scr.Up_Tr_Thr_Limit;

			{
				// The transmission ratio numerator and denominator exist only on the concrete
				// measurement types, so they are copied only when source and destination are the
				// same kind; any other pairing leaves these two unchanged on the destination.
				var srcSpeed = scr as SpeedMeasurementViewModel;
				var dstSpeed = dst as SpeedMeasurementViewModel;

				if (dstSpeed != null && srcSpeed != null)
				{
					dstSpeed.Transmissionrationumerator = srcSpeed.Transmissionrationumerator;
					dstSpeed.Transmissionratiodenominator = srcSpeed.Transmissionratiodenominator;
				}
			}

			{
				// The same guard for the HW8 measurement type; the inner braces keep each pair of
				// casts in its own scope.
				var srcHw8 = scr as SpeedHW8MeasurementViewModel;
				var dstHw8 = dst as SpeedHW8MeasurementViewModel;

				if (dstHw8 != null && srcHw8 != null)
				{
					dstHw8.Transmissionrationumerator = srcHw8.Transmissionrationumerator;
					dstHw8.Transmissionratiodenominator = srcHw8.Transmissionratiodenominator;
				}
			}
		}

		private void Transfer(SpeedDigitalOutViewModel scr, SpeedDigitalOutViewModel dst)
		{
			dst.LimitSuppressionEnabled = scr.LimitSuppressionEnabled;

			// The loop walks the destination's outputs, so a destination output with no source
			// counterpart keeps its own settings, and a source output with no match is ignored.
			foreach (SpeedDigitalOutDataObject output_dst in dst.Outputs)
			{
				// Find returns null when no source output has the same TransferID, and that output
				// is then skipped.
				SpeedDigitalOutDataObject output_scr = scr.Outputs.Find(o => o.TransferID == output_dst.TransferID);

				// The selections are chosen again from the destination's own available lists
				// instead of being copied as objects. The data source must match on both the Item1
				// measure channel and the Item2 Id, and FirstOrDefault yields the default value
				// when nothing matches.
				if (output_scr != null)
				{
					//there is change in the DataSources due to existing Scalar Frequency function
					//therefore here is a specific transformation in added
					output_dst.SelectedDataSource = output_dst.AvailableDataSources.FirstOrDefault(d => d.Item1.MeasureChannel == output_scr.SelectedDataSource.Item1.MeasureChannel
						&& d.Item2.Id == output_scr.SelectedDataSource.Item2.Id);

					// The function is matched by FuncId in the destination's list, with the
					// default value when none matches.
					output_dst.SelectedFunction = output_dst.AvailableFunctions.FirstOrDefault(f => f.FuncId == output_scr.SelectedFunction.FuncId);
					output_dst.InnerLimitA = output_scr.InnerLimitA;
					output_dst.InnerLimitB = output_scr.InnerLimitB;
					output_dst.InnerHysteresis = output_scr.InnerHysteresis;

					output_dst.Led1 = output_scr.Led1;
					output_dst.Led2 = output_scr.Led2;
					// The circuit mode is matched on EnumEntry, with the same default-on-no-match
					// behaviour.
					output_dst.SelectedCircuitMode = output_dst.AvailableCircuitMode.FirstOrDefault(c => c.EnumEntry == output_scr.SelectedCircuitMode.EnumEntry);
				}
			}
		}

		protected void Transfer(DeltaRPMViewModel src, DeltaRPMViewModel dest)
		{
			// Copies the four delta-RPM values one to one; subclasses call this once per delta-RPM
			// block.
			dest.NegDelta = src.NegDelta;
			dest.PosDelta = src.PosDelta;
			dest.MaxTriggerRange = src.MaxTriggerRange;
			dest.MinTriggerRange = src.MinTriggerRange;
		}
	}
}
