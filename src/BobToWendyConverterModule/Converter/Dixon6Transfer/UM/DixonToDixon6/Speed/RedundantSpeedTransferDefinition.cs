/*
 * Redundant speed variant of the shared speed transfer: on top of the common steps, it copies the
 * single redundant delta-RPM block and the Bypass digital input.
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
	public class RedundantSpeedTransferDefinition : AbstractSpeedTransferDefinition<MonitorSpeedProfileRedundant, Dixon6MonitorSpeedRedundantProfile>
	{

		protected override void TransferDeltaRPM(MonitorSpeedProfileRedundant src, Dixon6MonitorSpeedRedundantProfile dst)
		{
			Transfer(src.DeltaRPMRedundant, dst.DeltaRPMRedundant);
		}

		protected override void TransferDigitalInput(SpeedDigitalInViewModel src, SpeedDigitalInViewModel dst)
		{
			// Bypass is declared on the base SpeedDigitalInViewModel, so no cast is needed here.
			Converter.Dixon2Transfer.DixonToDixon2TransferHelper.TransferDigitalInInternal(src.Bypass, dst.Bypass);
		}
	}

}
