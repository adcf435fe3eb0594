/*
 * Turns a redundant speed profile into a Zalmevan2 config without mapping any field itself. The
 * result depends entirely on the two chained redundant-speed definitions and on the imported
 * profile manager that joins them.
 */
using ZalmevanMonitorModule;
using Zalmevan2MonitorModule;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonProfileModule.ProfileZalmevan.Speed;
using CommonProfileModule.Profile.Speed;
using System;
using System.ComponentModel.Composition;

namespace BobToWendyConverterModule.Converter.WendyToZalmevan2.Speed
{
    [Export(typeof(ITransferDefinition))]
    class RedundantSpeedTransferDefinition : AbstractTransferDefinition<Zalmevan2MonitorDevice, WendyMonitorSpeedProfileRedundant>
    {
        /// <summary>
        /// Filled by a MEF import; Value must resolve before the intermediate profile can be built.
        /// </summary>
        [Import]
        private Lazy<IConfigProfileManager> configProfileManager;
        public RedundantSpeedTransferDefinition() : base(13)
        {
        }
        /// <summary>
        /// Converts in two stages: first with the WendyToZalmevan definition, then through a profile
        /// with the ZalmevanToZalmevan2 definition. Both stages receive the same target device.
        /// </summary>
        protected override IDeviceConfig TransferImpl(Zalmevan2MonitorDevice targetDevice, WendyMonitorSpeedProfileRedundant source)
        {
            // Relative namespace lookup picks Converter.WendyToZalmevan.Speed here, not this class
            // of the same name, which would otherwise call itself.
            var convertFromBob2ToWendyDefinition = new WendyToZalmevan.Speed.RedundantSpeedTransferDefinition();


            var wendyConfig = convertFromBob2ToWendyDefinition.Transfer(targetDevice, source);


            var wendyProfile = configProfileManager.Value.CreateProfileFromConfig(wendyConfig);


            // global:: starts the lookup at the root namespace, so the path reads exactly as
            // written.
            var convertFromWendyToZalmevan2Definition = new global::BobToWendyConverterModule.Converter.ZalmevanToZalmevan2.Speed.RedundantSpeedTransferDefinition();
            var bobConfig = convertFromWendyToZalmevan2Definition.Transfer(targetDevice, wendyProfile);


            return bobConfig;
        }
    }
}
