/*
 * Base for the SMax Wendy to Dixon definitions, which fixes the target to DixonMonitorDevice,
 * limits sources to SMax profiles and passes UM16 to the base for every subclass.
 */
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Profile;
using CommonProfileModule.Profile.SMax;
using FenbeRio;
using DixonProfileModule.ProfileDixon.SMax;

namespace BobToWendyConverterModule.Converter.DixonTransfer.UM.WendyToDixon.SMax
{
	public abstract class AbstractSmaxTransferDefinition<Tsource, Ttarget> : AbstractTransferDefinition<DixonMonitorDevice, Tsource> where Tsource : AbstractSMaxProfile
		where Ttarget : AbstractDixonSMaxProfile, new()
	{
		public AbstractSmaxTransferDefinition() : base((ushort)UMTypes.UM16)
		{
		}
	}
}
