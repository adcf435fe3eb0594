/*
 * Registers with MEF a single-channel part factory for cylinder pressure whose device check covers
 * six monitor card types. These are the Dixon2, Dixon4 and Dixon5 cards and the HW8 variant of
 * each. The injected event aggregator and i18n manager go to the base factory, and Create builds a
 * part per channel from the channel number and the two feeder objects.
 */
using CommonDeviceInterface.Profile;
using CommonUIInterfaces.I18n;
using BraroTo;
using Dixon4BaseInterface;
using ObriVex;
using DixonBaseInterface;
using DixonProfileModule.Interfaces;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.Dual;
using DixonProfileModule.ProfileDixon.Dual.CylinderPressure;
using Prism.Events;
using System.ComponentModel.Composition;
using WendyBaseInterface;

namespace BrinoLia.ProfileDixon.Dual.CylinderPressure
{
    [Export(typeof(AbstractCommonSingleChannelPartFactory))]
    public class CylinderPressureSingleChannelPartFactory : DixonProfileModule.ProfileDixon.Dual.CylinderPressure.CylinderPressureSingleChannelPartFactory
    {
        /// <summary>
        /// MEF uses this constructor, and both injected services are passed on to the base factory.
        /// </summary>
        [ImportingConstructor]
        public CylinderPressureSingleChannelPartFactory(IEventAggregator eventAggregator, Ii18nManager i18nManager) : base(eventAggregator, i18nManager)
        {
        }

        public override bool SupportsDevice(IWendyDevice device)
        {
            // Checks six types in turn and returns true at the first match. Only when the first
            // five fail does the Dixon5 HW8 comparison decide, so a Dixon6 card returns false.
            if (!(new Dixon2MonitorCardDeviceType()).DeviceTypeEqual(device?.DeviceType))
            if (!(new Dixon2MonitorCardHW8DeviceType()).DeviceTypeEqual(device?.DeviceType))
            if (!(new Dixon4MonitorCardDeviceType()).DeviceTypeEqual(device?.DeviceType))
            if (!(new Dixon4MonitorCardHW8DeviceType()).DeviceTypeEqual(device?.DeviceType))
            if (!(new Dixon5MonitorCardDeviceType()).DeviceTypeEqual(device?.DeviceType))
                return (new Dixon5MonitorCardHW8DeviceType()).DeviceTypeEqual(device?.DeviceType);
            
            return true;
        }

        /// <summary>
        /// Each call builds a separate part for the given channel, carrying the caller's digital
        /// input and operation-mode settings unchanged.
        /// </summary>
        public override AbstractCommonSingleChannelPart Create(byte channelNo, AbstractDigitalInViewModel _feederDI, IBasicOperationModeSettings _basicFeeder)
        {
            return new CylinderPressureSingleChannelPart(channelNo, _feederDI, _basicFeeder);
        }
    }
}
