/*
 * Sets WendyMonitorSMaxAbvLfProfile as source and Zalmevan2MonitorSMaxAbvLfProfile as target for
 * the shared SMax copy in AbstractSmaxTransferDefinition.
 */
using ZalmevanMonitorModule;
using Zalmevan2MonitorModule;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Profile.SMax.AbsoluteBearingVibrationLF;
using CommonProfileModule.ProfileZalmevan2.SMax.AbsoluteBearingVibrationLF;
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.DataAnnotations;

namespace BobToWendyConverterModule.Converter.WendyToZalmevan2.Smax
{
    /// <summary>
    /// Exported through MEF as an ITransferDefinition; the empty constructor calls the base one,
    /// which passes 13 on.
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    public class SMaxAbvLfTransferDefinition : AbstractSmaxTransferDefinition<WendyMonitorSMaxAbvLfProfile, Zalmevan2MonitorSMaxAbvLfProfile>
    {
        public SMaxAbvLfTransferDefinition() : base()
        {

        }

       
    }
}
