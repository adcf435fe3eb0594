/*
 * Exported through MEF as an ITransferDefinition. Pairs Dixon5MonitorSMaxRsvLfProfile with
 * Dixon6MonitorSMaxRsvLfProfile and adds no behavior to the shared SMax base.
 */
using System.ComponentModel.Composition;
using CommonDeviceInterface.Profile;
using JalteRo.Profile.SMax.RelativeShaftVibrationLF;
using ElroNor.Profile.SMax.RelativeShaftVibrationLF;
using Dixon6MonitorModule;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.Dixon5ToDixon6.SMax
{
    [Export(typeof(ITransferDefinition))]
    public class SMaxRsvLfTransferDefinition :
        AbstractSmaxTransferDefinition<Dixon5MonitorSMaxRsvLfProfile, Dixon6MonitorSMaxRsvLfProfile>
    {
    }
}
