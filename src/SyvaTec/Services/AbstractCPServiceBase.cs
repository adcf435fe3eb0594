/*
 * Finds the communication card whose RS485 bus is reported active: the system is treated as a
 * device container, each TelterenComCardDevice is checked, and the first match is returned, else
 * null.
 */
using System;
using System.Linq;
using PelraVia.GeneratedCode;
using RalveZo;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using log4net;
using System.Reflection;
using WendyBaseInterface.WendyServices;

namespace SyvaTec.Services
{
    public abstract class AbstractCPServiceBase<Tcfg> : AbstractServiceBase<Tcfg>, IWendyService where Tcfg : class, IDeviceConfig
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        protected AbstractCPServiceBase(WendyBaseInterface.WendySystem.IWendySystem system) : base(system)
        {
        }

        protected override IDevice GetActiveComCard()
        {
            try
            {
                // Any exception in this chain or the loop, including one that follows a null
                // result here, is logged and leads to null.
                var devices = ((IDeviceContainer)System)?.GetAllDevice()?.OfType<TelterenComCardDevice>();
                foreach (var device in devices)
                {
                    ComCardProStatus comCardProStatus = device.EnhancedDataExechange.GetBlock(4, 1) as ComCardProStatus;
                    ComCardProStatusConst Statusconst = new ComCardProStatusConst();
                    // The flag test needs every bit of the mask set; a missing or differently
                    // typed status block skips the card.
                    if (comCardProStatus != null && ((comCardProStatus.Statusflags & Statusconst._RS485_BUS_ACTIVE) == Statusconst._RS485_BUS_ACTIVE))
                    {
                        return device;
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
