using System;
using CommonDeviceInterface.Profile;
using CommonProfileModule.ProfileZalmevan2.Common;
using DixonProfileModule;
using DixonProfileModule.ProfileDixon.SMax;
using Dixon6MonitorModule;
using CommonDeviceInterface.Device;
using System.ComponentModel.Composition;
using ElroNor.Profile.SMax.AlarmMessage;
using ElroNor.Profile.SMax.AlarmRelay;
using ElroNor.Profile.SMax.AlarmRelayOption;
using CommonProfileModule.ProfileZalmevan.Enums;
using CommonDeviceInterface.DixonDevice.Enums;
using DixonProfileModule.ProfileDixon.SMax.AlarmMessage;
using ElroNor.Enums;
using ElroNor.Profile;
using CommonProfileModule.ProfileZalmevan;
using CommonProfileModule.ProfileZalmevan2.SMax;
using JalteRo.Profile.Converter.AbsoluteBearingVibration;
using ElroNor.Profile.SMax;
using Dixon6MonitorModule.Profile.SMax.MonitorMode;
using GalveTo.Device.Config.VibrationChannel;
using ElroNor.Profile.SMax.AbsoluteBearingVibrationLF;
using CommonProfileModule.ProfileZalmevan2.SMax.AbsoluteBearingVibrationLF;
using Dixon5MonitorModule.Profile.SMax.AbsoluteBearingLFVibrations;
using GalriLio.Profile.SMax.AbsoluteBearingLFVibration;
using Dixon6MonitorModule.Profile.SMax.RelativeBearingVibration;
using ElroNor.Profile.SMax.RelativeBearingVibration;
using CommonProfileModule.ProfileZalmevan2.SMax.RelativeBearingVibration;
using Dixon5MonitorModule.Profile.SMax.TemperatureVibration;
using CommonProfileModule.ProfileGeneric;
using CommonProfileModule.ProfileZalmevan2;
using ElroNor.Profile.SMax.TemperatureVibration;
using CommonProfileModule.ProfileZalmevan2.SMax.TemperatureVibration;
using ElroNor.Profile.SMax.DataRecording;
using ElroNor.Profile.SMax.Dual;
using Dixon4MonitorModule.Operations.Common;
using GalveTo.Device.Config.AlarmStateRelay;
using CommonProfileModule.ProfileZalmevan2.SMax.TemperatureTurbine;
using CommonProfileModule.ProfileZalmevan2.SMax.VibrationBand;
using ElroNor.Profile.SMax.VibrationBand;
using JalteRo.Profile.SMax.VibrationBand.Converter;
using DixonProfileModule.ProfileDixon.SMax.VibrationBand;
using ValdeVia.Device.Config.SerialMachineConfig.VibrationChannel;
using DixonProfileModule.ProfileDixon.SMax.MonitorMode;
using DixonProfileModule.Common.VibrationChannel;
using GalveTo.Device.ConfigEnumerations;
using DixonProfileModule.ProfileDixon.Common;
using CommonProfileModule.ProfileZalmevan2.SMax.TemperatureCalculation;
using ElroNor.Profile.SMax.CalculationTemperature;
using JalteRo.Profile.SMax.CalculationTemperature;
using GalriLio.Profile.SMax.CalculationTemperature;
using DixonProfileModule.ProfileDixon.SMax.CalculationTemperature;
using GalveTo.Device.Config.TempProcInput;
using ElroNor.Profile.SMax.SMaxCalculation;
using JalteRo.Enums;
using ElroNor.Profile.SMax.SMaxOutput;
using JalteRo.Profile.SMax.SMaxCalculation;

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
