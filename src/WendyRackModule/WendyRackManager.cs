using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using log4net;
using WendyBaseInterface.WendyRack;
using WendyRackModule.Racks.SystemRack;

namespace WendyRackModule
{
    /// <summary>
    /// Handles the creation of <see cref="IWendyRack"/> objects.
    /// </summary>
    [Export(typeof(IWendyRackManager))]
    public class WendyRackManager : IWendyRackManager
    {
        #region Fields
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        [Import]
        private IEnumerable<IWendyRackFactory> wendyRackFactories;

        /// <summary>
        /// Kept outside the imported set so a rack can still be created when no factory is
        /// registered.
        /// </summary>
        private readonly SystemRackFactory defaultRackFactory = new SystemRackFactory();
        #endregion

        #region IWendyRackManager Members
        /// <summary>
        /// Creates a <see cref="IWendyRack"/> objects acording to the <paramref name="rackType"/>. If the type is not found, an default object is created.
        /// </summary>
        /// <param name="rackType">Type of <see cref="IWendyRack"/> object.</param>
        /// <param name="isVirtual">Indicates if the card is virtual.</param>
        /// <returns>Returns a <see cref="IWendyRack"/> object.</returns>
        public IWendyRack CreateRack(int rackType, bool isVirtual)
        {
            // The first factory whose RackType matches wins, so duplicate registrations for one
            // type are resolved by import order.
            var factory = wendyRackFactories.FirstOrDefault(x => x.RackType == rackType);

            if (factory != null)
            {
                return factory.CreateRack(isVirtual);
            }

            // Unknown types are not an error for the caller; they are logged and a
            // SystemRack-based default is returned instead.
            if (Log.IsErrorEnabled)
            {
                Log.ErrorFormat("Unknown Rack Type ({0}) -> create default rack", rackType);
            }
            return defaultRackFactory.CreateRack(isVirtual);
        }

        /// <summary>
        /// Returns 0 when no imported factory recognises the rack, including racks built by the
        /// default factory unless a SystemRack factory is also imported.
        /// </summary>
        public int GetRackType(IWendyRack rack)
        {
            return wendyRackFactories.Where(x => x.CheckRackType(rack)).Select(x => x.RackType).FirstOrDefault();
        }

        #endregion
    }
}
