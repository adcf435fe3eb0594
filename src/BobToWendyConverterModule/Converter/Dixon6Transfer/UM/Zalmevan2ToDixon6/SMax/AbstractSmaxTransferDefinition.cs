using System;
using CommonDeviceInterface.Profile;
using DixonProfileModule;
using DixonProfileModule.ProfileDixon.SMax;
using Dixon6MonitorModule;
using CommonDeviceInterface.Device;
using System.ComponentModel.Composition;
using ElroNor.Profile;
using CommonProfileModule.ProfileZalmevan;
using CommonProfileModule.ProfileZalmevan2.SMax;
using ElroNor.Profile.SMax;
using ElroNor.Profile.SMax.AbsoluteBearingVibrationLF;
using CommonProfileModule.ProfileZalmevan2.SMax.AbsoluteBearingVibrationLF;
using CommonProfileModule.ProfileZalmevan2;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.Zalmevan2ToDixon6.SMax
{
    /// <summary>
    /// [UM] Zalmevan 2 SMax -> Dixon 6 SMax - Abstract Definiton Class
    /// </summary>
    public abstract class AbstractSmaxTransferDefinition<Tsource,TTarget> : AbstractTransferDefinition<Dixon6MonitorDevice, Tsource>
        where TTarget : AbstractDixonSMaxProfile, new()
        where Tsource : AbstractZalmevan2SMaxProfile
    {
        /// <summary>
        /// [UM] Creates a new instance of the <see cref="AbstractSmaxTransferDefinition{Tsource,TTarget}"/> class.
        /// </summary>
        protected AbstractSmaxTransferDefinition() : base(96)
        {
        }
    }
}
