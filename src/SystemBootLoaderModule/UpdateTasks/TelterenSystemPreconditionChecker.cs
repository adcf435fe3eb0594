/*
 * Checks whether a TelterenSystemDevice is ready for an update and returns a list of named
 * preconditions, each marked Ok, Failed or NA. In order it checks the Ethernet connection quality,
 * the RS485 bus flag of the active communication card, and the data diode flag of the active card.
 * If a passive card socket is found, its data diode flag is checked too. The last check is whether
 * every WendyBaseDevice in the system yields a config that maps to a known profile. Errors inside
 * each check's try block mark that check Failed instead of escaping, and FitsTarget tells callers
 * which devices this checker accepts.
 */
using DravaRia.AtgCommunication;
using PelraVia.GeneratedCode;
using SyvaTec;
using CommonDeviceInterface.Device;
using CommonDeviceInterface.Profile;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterface.GlobalApplicationSettings;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Linq;
using WendyBaseInterface;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;

namespace SystemBootLoaderModule.UpdateTasks
{
    /// <summary>
    /// Exported through MEF under the IPreconditionChecker contract, so callers obtain it by
    /// contract rather than by type.
    /// </summary>
    [Export(typeof(IPreconditionChecker))]
    public class TelterenSystemPreconditionChecker : IPreconditionChecker
    {
        /// <summary>
        /// Resolved from the service locator only on first use. In CheckPreconditions that happens
        /// only for a device that is not Online, because the || short-circuits.
        /// </summary>
        private readonly Lazy<IFactoryModeManager> _factoryModeManager = new Lazy<IFactoryModeManager>(() => ServiceLocator.Current.GetInstance<IFactoryModeManager>());

        /// <summary>
        /// Filled by MEF composition; if the checker is constructed directly, the field keeps its
        /// default null.
        /// </summary>
        [Import]
        private IConfigProfileManager _configProfileManager;

        public IEnumerable<PreCondition> CheckPreconditions(IDevice targetDev)
        {
            List<PreCondition> ret = new List<PreCondition>();

            // Any device other than a TelterenSystemDevice yields null rather than an empty list;
            // when a debugger is attached, execution stops here first.
            if (!(targetDev is TelterenSystemDevice bbSys))
            {
                if (Debugger.IsAttached)
                    Debugger.Break();

                return null;
            }

            //--- Precondition: Check that system is connected via ethernet ---//
            var precondSystemIsConnectedViaEthernet = new PreCondition("SystemBootLoaderModule", "lblSystemIsConnectedViaEthernet") { State = ConditionState.NA };
            // A null Socket makes the lifted comparison false, so a missing connection counts as
            // Failed rather than NA.
            if (bbSys.Socket?.ConnectionQuality == ConnectionQualityEnum.FullConnectivity)
                precondSystemIsConnectedViaEthernet.State = ConditionState.Ok;
            else
                precondSystemIsConnectedViaEthernet.State = ConditionState.Failed;
            ret.Add(precondSystemIsConnectedViaEthernet);

            //--- Precondition: Connected to active com card ---//
            var precondConnectedToActiveComCard = new PreCondition("SystemBootLoaderModule", "lblConnectedToActiveCommunictationCard") { State = ConditionState.NA };
            // Entries are added to the list before their state is settled, so a check that throws
            // still appears, marked Failed.
            ret.Add(precondConnectedToActiveComCard);
            try
            {
                var proStatus = bbSys.EnhancedDataExechange.GetBlock(4, 1) as ComCardProStatus;
                // A result that is null, or a block of another type, counts as Failed.
                if (proStatus != null)
                {
                    ComCardProStatusConst cfg = new ComCardProStatusConst();
                    // The mask test needs every bit of _RS485_BUS_ACTIVE set; a partial match
                    // fails.
                    if ((proStatus.Statusflags & cfg._RS485_BUS_ACTIVE) == cfg._RS485_BUS_ACTIVE)
                        precondConnectedToActiveComCard.State = ConditionState.Ok;
                    else
                        precondConnectedToActiveComCard.State = ConditionState.Failed;
                }
                else
                    precondConnectedToActiveComCard.State = ConditionState.Failed;
            }
            catch
            {
                precondConnectedToActiveComCard.State = ConditionState.Failed;
            }

            //--- Precondition: Data diode of active com card is disabled ---//
            var precondDataDiodeActiveCard = new PreCondition("SystemBootLoaderModule", "lblDataDiodeDisabledActiveComCard");
            ret.Add(precondDataDiodeActiveCard);
            try
            {
                // A null socket from the lookup is passed on as it is; any exception from the
                // check lands in the catch as Failed.
                var socket = GetComCardSocket(bbSys, true);
                precondDataDiodeActiveCard.State = IsDataDiodeCheckOk(socket) ? ConditionState.Ok : ConditionState.Failed;
            }
            catch
            {
                precondDataDiodeActiveCard.State = ConditionState.Failed;
            }

            //--- Precondition: Data diode of passive com card is disabled ---//
            var socketComCardPassive = GetComCardSocket(bbSys, false);
            // The passive entry is added only when a card socket with an address different from
            // the active one is found; otherwise the list has no passive entry at all.
            if (socketComCardPassive != null)
            {
                var precondDataDiodePassiveCard = new PreCondition("SystemBootLoaderModule", "lblDataDiodeDisabledPassiveComCard");
                ret.Add(precondDataDiodePassiveCard);
                try
                {
                    precondDataDiodePassiveCard.State = IsDataDiodeCheckOk(socketComCardPassive) ? ConditionState.Ok : ConditionState.Failed;
                }
                catch
                {
                    precondDataDiodePassiveCard.State = ConditionState.Failed;
                }
            }

            //--- Precondition: All devices have a valid configuration ---//
            var precondAllConfigValid = new PreCondition("SystemBootLoaderModule", "lblAllConfigsValid") { State = ConditionState.NA };
            // The NA set just above is overwritten at once: the overall result starts Ok, and each
            // failing device turns it Failed.
            precondAllConfigValid.State = ConditionState.Ok;
            ret.Add(precondAllConfigValid);
            try
            {
                var devices = bbSys.GetAllDevice().OfType<WendyBaseDevice>();

                foreach (var dev in devices)
                {
                    // One entry per device, named by its display name and used only as a
                    // subcondition of the overall check.
                    var precond = new PreCondition(dev.DisplayName);

                    try
                    {
                        // A device in the bootloader has its config checked only in factory mode;
                        // otherwise it falls to the else branch with an "In Bootloader" message.
                        if (dev.OnlineState == OnlineStateEnum.Online || (_factoryModeManager.Value.FactoryModeActive && dev.OnlineState == OnlineStateEnum.InBootloader))
                        {
                            // The device's received config is turned into a profile; an
                            // UnknownConfigProfile result fails both this device's entry and the
                            // overall check.
                            if (_configProfileManager.CreateProfileFromConfig(dev.RecvConfig()) is UnknownConfigProfile)
                            {
                                precondAllConfigValid.State = ConditionState.Failed;

                                precond.State = ConditionState.Failed;
                                precond.Message = $"{dev.DisplayName}: Invalid configuration";
                            }
                            else
                            {
                                precond.State = ConditionState.Ok;
                            }
                        }
                        else
                        {
                            precondAllConfigValid.State = ConditionState.Failed;
                            precond.State = ConditionState.Failed;
                            // InUpdate, Offline, Missing, WrongPort, NoResponse and any other
                            // state all report Offline; only InBootloader has its own text.
                            switch (dev.OnlineState)
                            {
                                case OnlineStateEnum.InUpdate:
                                case OnlineStateEnum.Offline:
                                case OnlineStateEnum.Missing:
                                case OnlineStateEnum.WrongPort:
                                case OnlineStateEnum.NoResponse:
                                    precond.Message = $"{dev.DisplayName}: Offline";
                                    break;
                                case OnlineStateEnum.InBootloader:
                                    precond.Message = $"{dev.DisplayName}: In Bootloader";
                                    break;
                                default:
                                    precond.Message = $"{dev.DisplayName}: Offline";
                                    break;
                            }
                        }
                    }
                    catch
                    {
                        // A device whose config read or profile lookup throws fails without a
                        // Message, so it appears only under its display name.
                        precond.State = ConditionState.Failed;
                        precondAllConfigValid.State = ConditionState.Failed;
                    }

                    // Passing devices are dropped, so Subconditions holds only the failed devices.
                    if (precond.State == ConditionState.Failed)
                        precondAllConfigValid.Subconditions.Add(precond);
                }
            }
            catch
            {
                // This is reached if enumerating the devices fails; subconditions added before the
                // failure stay in place.
                precondAllConfigValid.State = ConditionState.Failed;
            }

            return ret;
        }

        /// <summary>
        /// Returns the socket of an online IP-capable card. For the active card it is the one whose
        /// connected address equals that of the system's active connection; otherwise it is the
        /// first whose address differs. No active connection, or any exception, yields null.
        /// </summary>
        private static IAtgSocket GetComCardSocket(SyvaTec.TelterenSystemDevice systemDevice, bool getActiveComCard)
        {
            try
            {
                var activeSocketAddress = systemDevice.GetActiveConnection()?.ConnectedAddr;

                if (activeSocketAddress == null)
                    return null;

                // Only Online devices that implement IIpConnectable and are WendyBaseDevice are
                // considered, in the order GetAllDevice returns them.
                var ipComCards = systemDevice.GetAllDevice().Where(x => x is IIpConnectable && x.OnlineState == OnlineStateEnum.Online).OfType<WendyBaseDevice>();

                foreach (var ipComCard in ipComCards)
                {
                    var socket = systemDevice.GetCardConnection(ipComCard.RackNo, ipComCard.SlotNo);
                    if ((getActiveComCard && (socket?.ConnectedAddr == activeSocketAddress)) || (!getActiveComCard && (socket?.ConnectedAddr != activeSocketAddress)))
                        return socket;
                }
            }
            catch
            {
                // Ignore
            }

            return null;
        }

        /// <summary>
        /// Returns true only when the status block is read and the data diode flag is not fully
        /// set; a missing block counts as not OK.
        /// </summary>
        private static bool IsDataDiodeCheckOk(IAtgSocket socket)
        {
            var enhancedDataExechange = ServiceLocator.Current.GetInstance<IEnhancedDataExechange>();

            // The exchange resolved from the service locator is pointed at the given socket before
            // the read, so the status comes from that card's connection.
            enhancedDataExechange.Socket = socket;
            var proStatus = enhancedDataExechange.GetBlock(4, 1) as ComCardProStatus;

            if (proStatus != null)
            {
                ComCardProStatusConst cfg = new ComCardProStatusConst();
                if ((proStatus.Statusflags & cfg._DATA_DIODE_ACTIVE_CARD) == cfg._DATA_DIODE_ACTIVE_CARD)
                    return false;
                else
                    return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Accepts exactly the type that CheckPreconditions handles, so a device that passes this
        /// test never gets the null result.
        /// </summary>
        public bool FitsTarget(IDevice targetDev) => targetDev is SyvaTec.TelterenSystemDevice;
    }
}
