/*
 * Converts a dual profile to Dixon6 in two hops. It runs the Dixon5 dual transfer and rebuilds a
 * profile from the resulting config. It then passes that profile to the Dixon5-to-Dixon6 dual
 * transfer and returns that transfer's config.
 */
using System;
using System.ComponentModel.Composition;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using DixonProfileModule.ProfileDixon;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.DixonToDixon6.Dual
{
    [Export(typeof(ITransferDefinition))]
    public class DualTransferDefinition : 
        AbstractTransferDefinition<Dixon6MonitorModule.Dixon6MonitorDevice, DixonMonitorDualProfile>
    {
        public DualTransferDefinition() : base(97)
        {
            
        }
        protected override IDeviceConfig TransferImpl(Dixon6MonitorModule.Dixon6MonitorDevice targetDevice, DixonMonitorDualProfile source)
        {
            var dixon5Transfer = new Dixon5Transfer.UM.DixonToDixon5.Dual.DualTransferDefinition();
            var dixon5Profile = _configProfileManager.Value.CreateProfileFromConfig(dixon5Transfer.Transfer(targetDevice, source));

            var dixon6Transfer = new Dixon6Transfer.UM.Dixon5ToDixon6.Dual.DualTransferDefinition();
            return dixon6Transfer.Transfer(targetDevice, dixon5Profile);
        }

        /// <summary>
        /// Resolved from the service locator on the first Value access, so constructing this class
        /// does not need the locator to be ready.
        /// </summary>
        private readonly Lazy<IConfigProfileManager> _configProfileManager = new Lazy<IConfigProfileManager>(() =>
        {
            return ServiceLocator.Current.GetInstance<IConfigProfileManager>();
        });
    }
}
