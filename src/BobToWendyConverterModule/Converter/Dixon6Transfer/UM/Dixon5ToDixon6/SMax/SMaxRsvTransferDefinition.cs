/*
 * Exported through MEF as an ITransferDefinition. Pairs Dixon5MonitorSMaxRsvProfile with
 * Dixon6MonitorSMaxRsvProfile and adds no behavior to the shared SMax base.
 */
using System.ComponentModel.Composition;
using CommonDeviceInterface.Profile;
using JalteRo.Profile.SMax.RelativeShaftVibration;
using ElroNor.Profile.SMax.RelativeShaftVibration;
using Dixon6MonitorModule;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.Dixon5ToDixon6.SMax
{
    [Export(typeof(ITransferDefinition))]
    public class SMaxRsvTransferDefinition : 
        AbstractSmaxTransferDefinition<Dixon5MonitorSMaxRsvProfile, Dixon6MonitorSMaxRsvProfile>
    {
    }
}
