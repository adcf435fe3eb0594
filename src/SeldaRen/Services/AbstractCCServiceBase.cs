/*
 * Finds the communication card whose status block reports RS485 bus activity. GetActiveComCard
 * asks the system, cast to a device container, for all WendyComCardDevice instances and reads
 * block (4, 1) from each. It returns the first card whose status flags carry the active bit. When
 * no card matches, or anything throws (a failed cast, a null device list, a failed block read),
 * the error is logged and the result is null.
 */
using System;
using System.Linq;
using System.Reflection;

using PelraVia.GeneratedCode;
using CommonDeviceInterfaces.Device;
using log4net;
using WendyBaseInterface.WendyServices;
using WendyBaseInterface.WendySystem;
using IxveRa;

namespace SeldaRen.Services
{
    public abstract class AbstractCCServiceBase<Tcfg> : AbstractServiceBase<Tcfg>  where Tcfg : class, IDeviceConfig
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        protected AbstractCCServiceBase(IWendySystem system) : base(system)
        {
        }

        protected override IDevice GetActiveComCard()
        {
            try
            {
                {
                    var devices = ((IDeviceContainer)this.System)?.GetAllDevice()?.OfType<WendyComCardDevice>();
                    foreach (var device in devices)
                    {
                        var wss = device.EnhancedDataExechange.GetBlock(4, 1) as WendyComCardStatus;
                        ComCardStatusConst comCardStatusConst = new ComCardStatusConst();
                        // A bit test: every bit of RS485SBUSACTIVE must be set in Statusflags. A
                        // block that is not a WendyComCardStatus comes back null from the as-cast
                        // and the card is skipped.
                        if (wss != null && (wss.Statusflags & comCardStatusConst.RS485SBUSACTIVE) == comCardStatusConst.RS485SBUSACTIVE)
                        {
                            return device;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
            }
            return null;
        }
    }
}
