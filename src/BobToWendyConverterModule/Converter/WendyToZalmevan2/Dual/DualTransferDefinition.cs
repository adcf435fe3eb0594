/*
 * Converts a Wendy dual profile to a Zalmevan2 config in two stages, passing through a Zalmevan
 * config and a profile rebuilt from it.
 */
using ZalmevanMonitorModule;
using Zalmevan2MonitorModule;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using System;
using System.ComponentModel.Composition;

namespace BobToWendyConverterModule.Converter.WendyToZalmevan2.Dual
{
    [Export(typeof(ITransferDefinition))]
    class DualTransferDefinition : AbstractTransferDefinition<Zalmevan2MonitorDevice, CommonProfileModule.Profile.WendyMonitorDualProfile>
    {
        /// <summary>
        /// Filled by a MEF import; the Lazy delays creating the manager until Value is read in
        /// TransferImpl.
        /// </summary>
        [Import]
        private Lazy<IConfigProfileManager> configProfileManager;
        public DualTransferDefinition() : base(13)
        {
        }
        protected override IDeviceConfig TransferImpl(Zalmevan2MonitorDevice targetDevice, CommonProfileModule.Profile.WendyMonitorDualProfile source)
        {
            // Qualified by namespace because this class has the same name; unqualified, it would
            // construct this class again.
            var convertFromBob2ToWendyDefinition = new WendyToZalmevan.Dual.DualTransferDefinition();


            var wendyConfig = convertFromBob2ToWendyDefinition.Transfer(targetDevice, source);


            // The second stage takes a profile, so the intermediate config is turned back into one
            // here.
            var wendyProfile = configProfileManager.Value.CreateProfileFromConfig(wendyConfig);


            var convertFromWendyToZalmevan2Definition = new global::BobToWendyConverterModule.Converter.ZalmevanToZalmevan2.Dual.DualTransferDefinition();
            var bobConfig = convertFromWendyToZalmevan2Definition.Transfer(targetDevice, wendyProfile);


            return bobConfig;
        }
    }
}
