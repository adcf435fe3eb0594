/*
 * Shared base for the SMax definitions. It creates a Ttarget profile, binds it to the target
 * device and copies every section of the Tsource profile into it with the two transfer helpers. It
 * then returns a default config filled from that profile, so derived classes only choose the two
 * profile types.
 */
using ZalmevanMonitorModule;
using Zalmevan2MonitorModule;
using BobToWendyConverterModule.Converter.ZalmevanToZalmevan2;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.Profile.SMax;
using CommonProfileModule.ProfileZalmevan2.SMax;
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.DataAnnotations;

namespace BobToWendyConverterModule.Converter.WendyToZalmevan2.Smax
{
    /// <summary>
    /// The new() constraint on Ttarget is what lets TransferImpl create the target with new
    /// Ttarget().
    /// </summary>
    public class AbstractSmaxTransferDefinition<Tsource, Ttarget> : AbstractTransferDefinition<Zalmevan2MonitorDevice, Tsource>
       where Tsource : AbstractSMaxProfile
       where Ttarget : AbstractZalmevan2SMaxProfile, new()
    {
        /// <summary>
        /// Passes 13 to the base; the derived SMax definitions reach this constructor through
        /// base().
        /// </summary>
        public AbstractSmaxTransferDefinition() : base(13)
        {

        }

        protected override IDeviceConfig TransferImpl(Zalmevan2MonitorDevice targetDevice, Tsource source)
        {
            var target = new Ttarget();
            target.EditorDeviceContext = targetDevice;
            WendyToZalmevanTransferHelper.Transfer(source.BasicSetting, target.BasicSetting);


            WendyToZalmevanTransferHelper.Transfer(source.Input1, target.Input1);

            WendyToZalmevanTransferHelper.Transfer(source.Input2, target.Input2);


            // The digital-in, measurement and digital-out sections use the ZalmevanToZalmevan2
            // helper, while the other sections use the WendyToZalmevan helper.
            ZalmevanToZalmevan2TransferHelper.Transfer(source.DigitalInPins, target.DigitalInPins as CommonProfileModule.ProfileZalmevan2.Zalmevan2DigitalInViewModel);

            ZalmevanToZalmevan2TransferHelper.Transfer(source.MeasurementViewModel, target.MeasurementViewModel);


            WendyToZalmevanTransferHelper.Transfer(source.CurrentOut1, target.CurrentOut1);


            WendyToZalmevanTransferHelper.Transfer(source.CurrentOut2, target.CurrentOut2);


            // As in the digital-in copy, the as cast gives null instead of throwing if the output
            // has another type.
            ZalmevanToZalmevan2TransferHelper.Transfer(source.DigitalOut1, target.DigitalOut1 as CommonProfileModule.ProfileZalmevan2.Zalmevan2DigitalOutputViewModel);

            ZalmevanToZalmevan2TransferHelper.Transfer(source.DigitalOut2, target.DigitalOut2 as CommonProfileModule.ProfileZalmevan2.Zalmevan2DigitalOutputViewModel);

            var bobConfig = target.CreateNewDefaultConfig();
            // Runs after every copy, so the config is filled from the completed profile.
            target.WriteToContainer(bobConfig);
            return bobConfig;
        }
    }
}
