/*
 * Exported through MEF as an ITransferDefinition. Pairs Dixon5MonitorSMaxAbvLfProfile with
 * Dixon6MonitorSMaxAbvLfProfile and adds no behavior to the shared SMax base.
 */
using System.ComponentModel.Composition;
using CommonDeviceInterface.Profile;
using JalteRo.Profile.SMax.AbsoluteBearingVibrationLF;
using ElroNor.Profile.SMax.AbsoluteBearingVibrationLF;
using Dixon6MonitorModule;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.Dixon5ToDixon6.SMax
{
    [Export(typeof(ITransferDefinition))]
    public class SMaxAbvLfTransferDefinition : 
        AbstractSmaxTransferDefinition<Dixon5MonitorSMaxAbvLfProfile, Dixon6MonitorSMaxAbvLfProfile>
    {
    }
}
