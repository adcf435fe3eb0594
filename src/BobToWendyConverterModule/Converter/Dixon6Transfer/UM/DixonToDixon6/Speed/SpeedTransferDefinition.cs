/*
 * Non-redundant speed variant of the shared speed transfer: it copies both delta-RPM blocks. When
 * the digital-input view models have the expected concrete types, it also copies the two external
 * blocking-function inputs.
 */
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using DixonProfileModule.ProfileDixon.Speed;
using ElroNor.Profile.Speed;
using System;
using System.ComponentModel.Composition;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.DixonToDixon6.Speed
{
	[Export(typeof(ITransferDefinition))]
	public class SpeedTransferDefinition : AbstractSpeedTransferDefinition<MonitorSpeedProfile, Dixon6MonitorSpeedProfile>
	{

		protected override void TransferDeltaRPM(MonitorSpeedProfile src, Dixon6MonitorSpeedProfile dst)
		{
			// Each channel's block goes to its counterpart: channel 1 to channel 1, channel 2 to
			// channel 2.
			Transfer(src.DeltaRPM1, dst.DeltaRPM1);
			Transfer(src.DeltaRPM2, dst.DeltaRPM2);
		}

		protected override void TransferDigitalInput(SpeedDigitalInViewModel src, SpeedDigitalInViewModel dst)
		{
			DixonSpeedDigitalInViewModel srcDigitalIn = src as DixonSpeedDigitalInViewModel;
			Dixon6SpeedDigitalInNonRedundantViewModel dstDigitalIn = dst as Dixon6SpeedDigitalInNonRedundantViewModel;

			// If either cast fails, both blocking-function inputs are skipped without any error,
			// and the destination keeps its own values.
			if (srcDigitalIn != null && dstDigitalIn != null)
			{
				Converter.Dixon2Transfer.DixonToDixon2TransferHelper.TransferDigitalInInternal(srcDigitalIn.ExternBlockingFctCh1, dstDigitalIn.ExternBlockingFctCh1);
				Converter.Dixon2Transfer.DixonToDixon2TransferHelper.TransferDigitalInInternal(srcDigitalIn.ExternBlockingFctCh2, dstDigitalIn.ExternBlockingFctCh2);
			}
		}

	}


}
