/*
 * Sets WendyMonitorSMaxAbvProfile as source and Zalmevan2MonitorSMaxAbvProfile as target for the
 * shared SMax copy in AbstractSmaxTransferDefinition.
 */
using ZalmevanMonitorModule;
using Zalmevan2MonitorModule;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Profile.SMax.AbsoluteBearingVibration;
using CommonProfileModule.ProfileZalmevan2.SMax.AbsoluteBearingVibration;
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
    public class SMaxAbvTransferDefinition : AbstractSmaxTransferDefinition<WendyMonitorSMaxAbvProfile, Zalmevan2MonitorSMaxAbvProfile>
    {
        public SMaxAbvTransferDefinition() : base()
        {

        }


    }
}
