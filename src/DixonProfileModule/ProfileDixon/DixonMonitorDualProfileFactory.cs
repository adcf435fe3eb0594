using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using CommonDeviceInterface.Profile;
using DixonProfileModule.Common;

namespace DixonProfileModule.ProfileDixon
{
    /// <summary>
    /// Factory of the dual-channel profile of the Dixon monitor card (normal and HW8); reading,
    /// the device check and the new profile come from the base.
    /// </summary>
    [Export(typeof(DixonMonitorDualProfileFactory))]
    [Export(typeof(AbstractConfigProfileFactory))]
    public class DixonMonitorDualProfileFactory : AbstractMonitorDualProfileFactory
    {
        public override uint ProfileVersionPriority => ProfileVersionPriority_Dixon;

        [ImportingConstructor]
        public DixonMonitorDualProfileFactory([Import] IEnumerable<AbstractCommonSingleChannelPartFactory> availablePartFactories)
            : base(availablePartFactories)
        {
        }

        /// <summary>
        /// Keeps the part factories that support a Dixon monitor; a new device serves only as the
        /// probe.
        /// </summary>
        protected override IEnumerable<AbstractCommonSingleChannelPartFactory> FilterPartFactories(IEnumerable<AbstractCommonSingleChannelPartFactory> factories)
        {
            var monitor = new FenbeRio.DixonMonitorDevice();
            return factories.Where(x => x.SupportsDevice(monitor));
        }

        public override string ProfileName4Remoting => base.ProfileName4Remoting + "Dixon";
    }
}
