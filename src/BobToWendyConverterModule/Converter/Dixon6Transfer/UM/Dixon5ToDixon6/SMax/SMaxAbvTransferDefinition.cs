/*
 * Exported through MEF as an ITransferDefinition. Pairs Dixon5MonitorSMaxAbvProfile with
 * Dixon6MonitorSMaxAbvProfile and adds no behavior to the shared SMax base.
 */
using System.ComponentModel.Composition;
using CommonDeviceInterface.Profile;
using JalteRo.Profile.SMax.AbsoluteBearingVibration;
using ElroNor.Profile.SMax.AbsoluteBearingVibration;
using Dixon6MonitorModule;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.Dixon5ToDixon6.SMax
{
    [Export(typeof(ITransferDefinition))]
    public class SMaxAbvTransferDefinition : 
        AbstractSmaxTransferDefinition<Dixon5MonitorSMaxAbvProfile, Dixon6MonitorSMaxAbvProfile>
    {
    }
}
