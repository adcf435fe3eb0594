/*
 * Shared base for SMax transfer definitions that target the Dixon6 monitor device: it passes 97 to
 * the base constructor and requires both profile types to derive from the SMax profile base.
 */
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using DixonProfileModule.ProfileDixon.SMax;
using Dixon6MonitorModule;
using System;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.DixonToDixon6.SMax
{
	public abstract class AbstractSmaxTransferDefinition<Tsource, TTarget> : AbstractTransferDefinition<Dixon6MonitorDevice, Tsource>
		where Tsource : AbstractDixonSMaxProfile
		where TTarget : AbstractDixonSMaxProfile, new()
	{
		protected AbstractSmaxTransferDefinition() : base(97) { }
	}
}
