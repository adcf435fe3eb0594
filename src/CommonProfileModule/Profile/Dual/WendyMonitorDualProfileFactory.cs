/*
 * MEF-exported factory for the dual-channel monitor profile, with a fixed ProfileVersionPriority
 * of 1. Every imported single-channel part factory reaches the base constructor. The
 * FilterPartFactories override keeps only those factories whose SupportsDevice accepts a
 * WendyMonitorDevice.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using WendyBaseInterface;
using WendyMonitorModule;
using WendyProfil = WendyBaseInterface.WendyProfil;
using log4net;
using System.Reflection;
using CommonDeviceInterface.Profile;
using CommonProfileModule.Common;

namespace CommonProfileModule.Profile.Dual
{

    /// <summary>
    /// Factory for creating and providing the WendyConfigProfile
    /// </summary>
    [Export(typeof(WendyMonitorDualProfileFactory)), Export(typeof(AbstractConfigProfileFactory))]
    public class WendyMonitorDualProfileFactory : AbstractMonitorDualProfileFactory
    {
        public override UInt32 ProfileVersionPriority
        {
            get { return 1; }
        }

        #region Construction
        [ImportingConstructor]
        public WendyMonitorDualProfileFactory([Import]IEnumerable<AbstractCommonSingleChannelPartFactory> availablePartFactories)
            : base(availablePartFactories)
        {
        }


        /// <summary>
        /// Filters the incoming sequence against a single device instance, without copying it into
        /// a list.
        /// </summary>
        protected override IEnumerable<AbstractCommonSingleChannelPartFactory> FilterPartFactories(IEnumerable<AbstractCommonSingleChannelPartFactory> factories)
        {

            WendyMonitorDevice WendyDevice = new WendyMonitorDevice();

            // Where is lazy, so SupportsDevice runs again each time the result is enumerated. The
            // same WendyDevice object is reused for every check.
            return factories.Where(x => x.SupportsDevice(WendyDevice));
            
        }

        #endregion Construction

        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
