/*
 * Makes relative shaft vibration single-channel parts for monitor-card devices and exports the
 * factory to MEF under the shared part-factory contract. Create builds one part per channel number
 * from the given digital-in view model and operation mode settings. SupportsDevice limits use to
 * five monitor-card device types.
 */
using System.ComponentModel.Composition;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using DixonBaseInterface;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Dual;
using DixonProfileModule.ProfileDixon.Dual.RelativeShaftVibration;
using Prism.Commands;
using Prism.Events;
using WendyBaseInterface;
using BraroTo;
using ObriVex;
using Dixon4BaseInterface;

namespace BrinoLia.ProfileDixon.Dual.RelativeShaftVibration
{
    /// <summary>
    /// The base is named in full because the short name would resolve to this class itself inside
    /// this namespace.
    /// </summary>
    [Export(typeof(AbstractCommonSingleChannelPartFactory))]
    public class RelativeShaftVibrationSingleChannelPartFactory :
        DixonProfileModule.ProfileDixon.Dual.RelativeShaftVibration.RelativeShaftVibrationSingleChannelPartFactory
    {
        [ImportingConstructor]
        public RelativeShaftVibrationSingleChannelPartFactory(IEventAggregator eventAggregator) : base(eventAggregator)
        {
        }

        public override AbstractCommonSingleChannelPart Create(byte channelNo,
            AbstractDigitalInViewModel _feederDi,
            IBasicOperationModeSettings _basicFeeder)
        {
            return new RelativeShaftVibrationSingleChannelPart(channelNo, _feederDi, _basicFeeder);
        }

        public override bool SupportsDevice(IWendyDevice device)
        {
            var type1 = new Dixon2MonitorCardDeviceType();
            var type2 = new Dixon4MonitorCardDeviceType();
            var type3 = new Dixon5MonitorCardDeviceType();
            var type4 = new Dixon2MonitorCardHW8DeviceType();
            var type5 = new Dixon4MonitorCardHW8DeviceType();

            // Evaluation stops at the first matching type. For a null device, null is passed to
            // DeviceTypeEqual, so the result then depends on that method. The 5 card's HW8 type is
            // not in this list.
            return type1.DeviceTypeEqual(device?.DeviceType) ||
                type2.DeviceTypeEqual(device?.DeviceType) ||
                type3.DeviceTypeEqual(device?.DeviceType) ||
                type4.DeviceTypeEqual(device?.DeviceType) ||
                type5.DeviceTypeEqual(device?.DeviceType);
        }
    }
}
