using System;
using System.ComponentModel.Composition;
using CommonDeviceInterfaces.Device;
using CommonDeviceInterface.Profile;
using CommonProfileModule.ProfileZalmevan.Speed;
using Dixon6MonitorModule;
using ElroNor.Profile;
using ElroNor.Profile.Dual;
using ElroNor.Profile.Speed;
using DixonProfileModule.Common;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.ZalmevanToDixon6.Speed
{
    /// <summary>
    /// DIXON EXPORT DEFINITION CLASS: Speed - Zalmevan => Dixon (UM)
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    class SpeedTransferDefinition : AbstractTransferDefinition<Dixon6MonitorDevice, ZalmevanMonitorSpeedProfile>
    {
        /// <summary>
        /// Filled by MEF on composition, so an instance built with new leaves this null and
        /// TransferImpl fails at the first .Value.
        /// </summary>
        [Import]
        private Lazy<IConfigProfileManager> _configProfileManager;

        /// <summary>
        /// The value passed to the base constructor is defined by the base class, which is not
        /// shown here.
        /// </summary>
        public SpeedTransferDefinition() : base(76)
        {
        }

        protected override IDeviceConfig TransferImpl(Dixon6MonitorDevice targetDevice, ZalmevanMonitorSpeedProfile source)
        {
            //1. Convert Zalmevan To Zalmevan2
            var b2Transfer = new Converter.ZalmevanToZalmevan2.Speed.SpeedTransferDefinition();
            // Each step's output config is turned back into a profile, because the next step takes
            // a profile as its source.
            var b2Profile = _configProfileManager.Value.CreateProfileFromConfig(b2Transfer.Transfer(targetDevice, source));

            //2. Convert Zalmevan2 To Dixon
            var dixonTransfer = new Converter.DixonTransfer.UM.Zalmevan2ToDixon.Speed.SpeedTransferDefinition();
            // The same target device is passed to every step, so each intermediate conversion is
            // shaped for this Dixon6 device.
            var dixonProfile = _configProfileManager.Value.CreateProfileFromConfig(dixonTransfer.Transfer(targetDevice, b2Profile));

            //3. Convert Dixon To Dixon6
            //Can't use Microsoft CompositionContainer to get the transfer class - since this project depends on the transfering project

            //Transfer direction: Dixon -> Dixon6
            var dixon6Transfer = new Converter.Dixon6Transfer.UM.DixonToDixon6.Speed.SpeedTransferDefinition();
            // The last step's config is returned directly with no conversion to a profile, since
            // the caller expects a config.
            return dixon6Transfer.Transfer(targetDevice, dixonProfile);
        }
    }
}
