/*
 * Converts a Wendy speed profile to a Zalmevan2 config without mapping any field itself. The
 * result comes entirely from the two speed definitions it chains, joined by the imported profile
 * manager.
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
    /// <summary>
    /// Exported through MEF as an ITransferDefinition for a Zalmevan2MonitorDevice target and a
    /// WendyMonitorSpeedProfile source.
    /// </summary>
    [Export(typeof(ITransferDefinition))]
    class SpeedTransferDefinition : AbstractTransferDefinition<Zalmevan2MonitorDevice, WendyMonitorSpeedProfile>
    {
        [Import]
        private Lazy<IConfigProfileManager> configProfileManager;
        public SpeedTransferDefinition() : base(13)
        {
        }
        /// <summary>
        /// Two-stage conversion: the WendyToZalmevan speed definition runs first. Its config is then
        /// turned into a profile and passed to the ZalmevanToZalmevan2 speed definition.
        /// </summary>
        protected override IDeviceConfig TransferImpl(Zalmevan2MonitorDevice targetDevice, WendyMonitorSpeedProfile source)
        {
            // The namespace prefix is needed because this class shares its name; unqualified, the
            // call would build this class again.
            var convertFromBob2ToWendyDefinition = new WendyToZalmevan.Speed.SpeedTransferDefinition();


            var wendyConfig = convertFromBob2ToWendyDefinition.Transfer(targetDevice, source);


            var wendyProfile = configProfileManager.Value.CreateProfileFromConfig(wendyConfig);


            // global:: starts the lookup at the root namespace, so the path reads exactly as
            // written.
            var convertFromWendyToZalmevan2Definition = new global::BobToWendyConverterModule.Converter.ZalmevanToZalmevan2.Speed.SpeedTransferDefinition();
            var bobConfig = convertFromWendyToZalmevan2Definition.Transfer(targetDevice, wendyProfile);


            return bobConfig;
        }
    }
}
