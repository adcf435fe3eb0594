/*
 * Publishes the shared cylinder-pressure combined profile factory to MEF under both factory
 * contracts, limited to two monitor card types. It also makes CreateNew return this assembly's
 * profile class. Construction and everything else are left to the base factory.
 */
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonUIInterfaces.I18n;
using BraroTo;
using DixonBaseInterface;
using DixonProfileModule.ProfileDixon;
using DixonProfileModule.ProfileDixon.CylinderPressureCombined;
using Prism.Events;
using System.ComponentModel.Composition;
using WendyBaseInterface;

namespace BrinoLia.ProfileDixon.CylinderPressureCombined
{
    [Export(typeof(AbstractConfigProfileFactory))]
    [Export(typeof(AbstractCombinedConfigProfileFactory))]
    public class CylinderPressureCombinedProfileFactory : DixonProfileModule.ProfileDixon.CylinderPressureCombined.CylinderPressureCombinedProfileFactory
    {
        /// <summary>
        /// MEF uses this constructor and injects the event aggregator and i18n manager, which are
        /// handed to the base factory.
        /// </summary>
        [ImportingConstructor]
        public CylinderPressureCombinedProfileFactory(IEventAggregator eventAggregator, Ii18nManager i18nManager) : base(eventAggregator, i18nManager)
        {
        }

        public override bool SupportsDevice(IDevice device)
        {
            // Accepts the Dixon2 monitor card at once and otherwise returns the HW8 variant's
            // comparison, so exactly these two types pass. A null device passes a null type to
            // both comparisons.
            if (!(new Dixon2MonitorCardDeviceType()).DeviceTypeEqual(device?.DeviceType))
                return (new Dixon2MonitorCardHW8DeviceType()).DeviceTypeEqual(device?.DeviceType);
            
            return true;
        }
        /// <summary>
        /// Each call returns a fresh, independent profile instance.
        /// </summary>
        public override AbstractConfigProfile CreateNew()
        {
            return new CylinderPressureCombinedProfile();
        }
    }
}
