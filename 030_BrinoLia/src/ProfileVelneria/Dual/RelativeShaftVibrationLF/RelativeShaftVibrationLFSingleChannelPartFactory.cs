using System.ComponentModel.Composition;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonUIInterface.Converter;
using CommonUIInterfaces.Breadcrumb;
using VelneriaBaseInterface;
using VelneriaProfileModule.Interfaces;
using VelneriaProfileModule.ProfileVelneria;
using VelneriaProfileModule.ProfileVelneria.Dual;
using VelneriaProfileModule.ProfileVelneria.Dual.RelativeShaftVibrationLF;
using Prism.Commands;
using Prism.Events;
using WendyBaseInterface;
using BraroTo;
using ObriVex;
using Velneria4BaseInterface;

namespace BrinoLia.ProfileVelneria.Dual.RelativeShaftVibrationLF
{
    /// <summary>
    /// Exported as a single-channel part factory for building dual profiles, not as a profile
    /// factory of its own.
    /// </summary>
    [Export(typeof(AbstractCommonSingleChannelPartFactory))]
    public class RelativeShaftVibrationLFSingleChannelPartFactory :
        VelneriaProfileModule.ProfileVelneria.Dual.RelativeShaftVibrationLF.RelativeShaftVibrationLFSingleChannelPartFactory
    {
        [ImportingConstructor]
        public RelativeShaftVibrationLFSingleChannelPartFactory(IEventAggregator eventAggregator) : base(eventAggregator)
        {
        }

        /// <summary>
        /// Builds one channel's part; the channel number and both settings objects are passed
        /// through unchanged.
        /// </summary>
        public override AbstractCommonSingleChannelPart Create(byte channelNo,
            AbstractDigitalInViewModel _feederDi,
            IBasicOperationModeSettings _basicFeeder)
        {
            return new RelativeShaftVibrationLFSingleChannelPart(channelNo, _feederDi, _basicFeeder);
        }

        /// <summary>
        /// Five accepted types: the standard 2, 4 and 5 cards plus the 2 and 4 HW8 variants. The 5
        /// HW8 variant is not in this list; a null device yields false.
        /// </summary>
        public override bool SupportsDevice(IWendyDevice device)
        {
            var type1 = new Velneria2MonitorCardDeviceType();
            var type2 = new Velneria4MonitorCardDeviceType();
            var type3 = new Velneria5MonitorCardDeviceType();
            var type4 = new Velneria2MonitorCardHW8DeviceType();
            var type5 = new Velneria4MonitorCardHW8DeviceType();

            return type1.DeviceTypeEqual(device?.DeviceType) ||
                type2.DeviceTypeEqual(device?.DeviceType) ||
                type3.DeviceTypeEqual(device?.DeviceType) ||
                type4.DeviceTypeEqual(device?.DeviceType) ||
                type5.DeviceTypeEqual(device?.DeviceType);
        }
    }
}
