using System;
using System.ComponentModel.Composition;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using DixonProfileModule.ProfileDixon.AbsoluteShaftVibration;

namespace BobToWendyConverterModule.Converter.Dixon6Transfer.UM.DixonToDixon6.AbsoluteShaftVibration
{
    [Export(typeof(ITransferDefinition))]
    public class AbsoluteShaftVibrationTransferDefinition :
        AbstractTransferDefinition<Dixon6MonitorModule.Dixon6MonitorDevice, AbsoluteShaftVibrationProfile>
    {
        public AbsoluteShaftVibrationTransferDefinition() : base(96)
        {
        }
        /// <summary>
        /// Steps through Dixon2, Dixon4 and Dixon5 in that order. Each config is rebuilt into a
        /// profile before the next step.
        /// </summary>
        protected override IDeviceConfig TransferImpl(Dixon6MonitorModule.Dixon6MonitorDevice targetDevice, AbsoluteShaftVibrationProfile source)
        {
            var tempPro = new Dixon2Transfer.UM.DixonToDixon2.AbsoluteShaftVibration.AbsoluteShaftVibrationTransferDefinition();
            var aaa = _configProfileManager.Value.CreateProfileFromConfig(tempPro.Transfer(targetDevice, source));
            var t = new Dixon4Transfer.UM.Dixon2ToDixon4.AbsoluteShaftVibration.AbsoluteShaftVibrationTransferDefinition();
            var abc = _configProfileManager.Value.CreateProfileFromConfig(t.Transfer(targetDevice, aaa));

            var t1 = new Dixon5Transfer.UM.Dixon4ToDixon5.AbsoluteShaftVibration.AbsoluteShaftVibrationTransferDefinition();
            var rst1 = _configProfileManager.Value.CreateProfileFromConfig(t1.Transfer(targetDevice, abc));

            var t2 = new Dixon6Transfer.UM.Dixon5ToDixon6.AbsoluteShaftVibration.AbsoluteShaftVibrationTransferDefinition();
            return t2.Transfer(targetDevice, rst1);
        }

        /// <summary>
        /// Resolved lazily on the first transfer.
        /// </summary>
        private readonly Lazy<IConfigProfileManager> _configProfileManager = new Lazy<IConfigProfileManager>(() =>
        {
            return ServiceLocator.Current.GetInstance<IConfigProfileManager>();
        });
    }
}
