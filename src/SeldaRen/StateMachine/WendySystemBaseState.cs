/*
 * Common base of the device's states: it reaches the device through the context and holds the
 * handlers every state inherits for block changes, block removals and interface-version changes.
 * Blocks from component 0xc (card status) and 0xd (rack status) are mirrored into RackInfo,
 * replacing any entry with the same index and component. These blocks also drive the lookup or
 * creation of racks and cards, and every changed block then goes to the status tree. Changes to
 * device collections and the project run through UiTaskHandler.DoInGUISync. Events without a
 * handler leave the state unchanged.
 */
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using PelraVia.GeneratedCode;
using CommonServiceLocator;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Reflection;
using CommonDeviceInterfaces.Device;
using WendyBaseInterface.WendySystem;
using WendyBaseInterface.StateMachine;
using log4net;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using CommonUIInterface.UiTaskHandler;
using DevExpress.Mvvm;
using DravaRia;
using WendyBaseInterface;
using CommonDeviceInterface.Device;
using WendyBaseInterface.WendyRack;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;
using CommonProjectInterface.Project;

namespace SeldaRen.StateMachine
{
    public abstract class WendySystemBaseState : AbstractState
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        #region protected properties
        protected WendySystemDevice SystemDevice
        {
            get
            {
                // Null when there is no context or its additional context is not a
                // WendySystemDevice; the handlers below use it without checking.
                return Context?.AdditionalContext as WendySystemDevice;
            }
        }
        #endregion

        #region state machine functions

        /// <summary>
        /// A removed card status is dropped from RackInfo and its slot is reported as disconnected;
        /// a removed rack status is only dropped. Blocks of other components change nothing here.
        /// </summary>
        public AbstractState OnBlockRemoved(OnBlockRemovedEvent evt)
        {
            if (Log.IsDebugEnabled)
                Log.DebugFormat(">{0}(evt.Component: {1}, idx: {2})", MethodBase.GetCurrentMethod().Name, evt.Component, evt.Index);

            if (evt.Component == 0xc) //cardstatus
            {
                var cs = SystemDevice.RackInfo.OfType<CardStatus>().FirstOrDefault(x => x.Index == evt.Index && x.ComponentAddr == evt.Component);
                if (cs != null)
                {
                    SystemDevice.RackInfo.Remove(cs);

                    if (Log.IsDebugEnabled)
                        Log.DebugFormat("call CardDisconnection: Rack: {0}, Slot: {1}", cs.Rack, cs.Slotnumber);

                    SystemDevice.CardDisconnection(cs.Rack, cs.Slotnumber);
                }
            }

            if (evt.Component == 0xd) //rackstatus
            {
                var rs = SystemDevice.RackInfo.OfType<RackStatus>().FirstOrDefault(x => x.Index == evt.Index && x.ComponentAddr == evt.Component);
                if (rs != null)
                {
                    SystemDevice.RackInfo.Remove(rs);
                }
            }
            if (Log.IsDebugEnabled)
                Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
            return this;
        }

        /// <summary>
        /// Rebuilds the extension list. Sockets of the old extensions are detached first, the list
        /// is cleared on the GUI thread, and then each registered factory is asked in ascending
        /// UiOrder, so factories with UiOrder 1 and 5 add their extensions in that order. A factory
        /// returning null adds nothing.
        /// </summary>
        public virtual AbstractState OnInterfaceVersionChangedEvtChanged(Events.InterfaceVersionChangedEvt evt)
        {
            var factories = ServiceLocator.Current.GetAllInstances<IWendySystemExtensionFactory>();

            foreach (IWendySystemExtension i in SystemDevice.SystemExtensions)
            {
                i.AtgSocket = null;
            }
            UiTaskHandler.DoInGUISync(() =>
            {
                SystemDevice.SystemExtensions.Clear();
            }, false);
            foreach (var f in factories.OrderBy(x => x.UiOrder))
            {
                IWendySystemExtension service = f.CreateService(SystemDevice);
                if (service != null)
                {
                    UiTaskHandler.DoInGUISync(() =>
                    {
                        SystemDevice.SystemExtensions.Add(service);
                    }, false);
                }
            }

            return this;
        }

        /// <summary>
        /// Any event with no matching handler keeps the current state.
        /// </summary>
        public override AbstractState DefaultEvtHandler(IStateMachineEvent evt)
        {
            return this;
        }
        #endregion

        #region enhanced data handling
        public virtual AbstractState OnBlockChanged(OnBlockChangedEvent evt)
        {
            AbstractBlock blk = evt.Block;
            // Both the component address and the block type must match before the rack data is
            // updated.
            if (evt.Block.ComponentAddr == 0xc && evt.Block is CardStatus cs) //cardstatus
            {
                HandleCardStatusUpdate(cs);
            }
            if (evt.Block.ComponentAddr == 0xd && evt.Block is RackStatus rs) //rackstatus
            {
                HandleRackStatusUpdate(rs);
            }

            // Every block except a MalformedBlock, such as the placeholder posted when block
            // registration gives up, is wrapped in a RawByteBlock before it reaches the status
            // tree.
            if (!(blk is MalformedBlock))
                blk = new RawByteBlock(evt.Block);
            UiTaskHandler.DoInGUISync(() =>
            {
                // The status root is checked inside the GUI call, so a missing tree simply drops
                // the change.
                if (SystemDevice.StatusRoot != null)
                {
                    SystemDevice.StatusRoot.HandleChange(blk);
                }
            }, false);
            return this;
        }

        /// <summary>
        /// Replaces the stored rack status with the new one, then makes sure a matching rack device
        /// exists; the returned rack is not used here.
        /// </summary>
        protected void HandleRackStatusUpdate(RackStatus rs, bool reportNewCardDetected = true)
        {
            var rackStatus = SystemDevice.RackInfo.OfType<RackStatus>()
                .FirstOrDefault(x => x.Index == rs.Index && x.ComponentAddr == rs.ComponentAddr);
            if (rackStatus != null)
            {
                SystemDevice.RackInfo.Remove(rackStatus);
            }

            SystemDevice.RackInfo.Add(rs);
            GetRack(rs);
        }

#pragma warning disable IDE1006 // Naming Styles
        /// <summary>
        /// Stores the new card status in place of the old one, then acts on its flags. A connected
        /// card gets its rack and device found or created and its position corrected. A card
        /// waiting to disconnect is reported as such, and any other card is reported disconnected.
        /// </summary>
        protected void HandleCardStatusUpdate(CardStatus cs, bool reportNewCardDetected = true)
#pragma warning restore IDE1006 // Naming Styles
        {
            if (Log.IsDebugEnabled)
                Log.DebugFormat(">{0}(Rack: {1}, Slot: {2}, cs.Flag_Addressmismatch: {3}, cs.Flag_Configured: {4}, cs.Flag_Connected: {5}, cs.Flag_Is_Bootloader: {6}, cs.Flag_Wait_Disconnect: {7}, reportNewCardDetected: {8})", MethodBase.GetCurrentMethod().Name, cs.Rack, cs.Slotnumber, cs.Flag_Addressmismatch, cs.Flag_Configured, cs.Flag_Connected, cs.Flag_Is_Bootloader, cs.Flag_Wait_Disconnect, reportNewCardDetected);

            // The previous status is kept in cardStatus so the connected branch can tell a change
            // from disconnected to connected.
            var cardStatus = SystemDevice.RackInfo.OfType<CardStatus>()
                .FirstOrDefault(x => x.Index == cs.Index && x.ComponentAddr == cs.ComponentAddr);
            if (cardStatus != null)
            {
                SystemDevice.RackInfo.Remove(cardStatus);
            }
            SystemDevice.RackInfo.Add(cs);

            if (cs.Flag_Connected)
            {
                IAtgSocket con = null;
                // get the rack
                IWendyRack rackInSystem = GetRack(cs.Rack);
                // get the device
                IWendyDevice dev = GetCard(cs);

                // fix the device position - propably sent in wrong order

                var mounted = (IRackMounted)dev;
                // When the device's parent rack, rack number or slot differ from the reported
                // ones, the reported position wins and is marked auto-detected, and the device is
                // moved into that rack in the project.
                if (mounted.Parent != rackInSystem || mounted.RackNo != cs.Rack || mounted.SlotNo != cs.Slotnumber)
                {
                    mounted.RackNo = cs.Rack;
                    mounted.SlotNo = cs.Slotnumber;
                    mounted.PositionQuality = PositionQualityEnum.AutoDetected;
                    UiTaskHandler.DoInGUISync(() =>
                    { SystemDevice.ProjectMgr.CurrentProject.MoveDevice(dev, rackInSystem); }, false);
                }

                // Only a stored status that was not connected leads to a fresh connection for the
                // slot being assigned; a card seen for the first time or one already connected
                // keeps its socket.
                if (cardStatus != null)
                {
                    if (!cardStatus.Flag_Connected)
                    {
                        if (con == null)
                            con = SystemDevice.GetCardConnection(cs.Rack, cs.Slotnumber); // need from here some information

                        dev.AtgSocket = null;
                        dev.AtgSocket = con;
                    }
                }
            }
            else if (cs.Flag_Wait_Disconnect)
            {
                SystemDevice.CardWaitDisconnection(cs.Rack, cs.Slotnumber);
            }
            else
            {
                if (Log.IsDebugEnabled)
                    Log.DebugFormat("call CardDisconnection: Rack: {0}, Slot: {1}", cs.Rack, cs.Slotnumber);
                SystemDevice.CardDisconnection(cs.Rack, cs.Slotnumber);
            }

            if (Log.IsDebugEnabled)
                Log.Debug("<" + MethodBase.GetCurrentMethod().Name);
        }

        /// <summary>
        /// Finds the rack device by rack number. A found rack is replaced only when the reported
        /// rack type is known and differs from the type of the factory matching its device type; an
        /// unknown type is logged and the existing rack is kept. For example, an existing factory
        /// type of 1 and a reported type of 3 produce a new rack of type 3.
        /// </summary>
        protected IWendyRack GetRack(RackStatus rs)
        {
            var inSystem = SystemDevice.Devices.OfType<IWendyRack>().FirstOrDefault(x => x.RackId == (byte)rs.Rackno);
            bool rackTypeChanged = false;
            if (inSystem != null)
            {
                if (rs.Racktype != RackTypeEnum.UNKNOWN)
                {
                    // If no factory matches, the null-conditional yields null, which never equals
                    // the reported type, so the rack counts as changed.
                    rackTypeChanged = _rackFactories.Value
                        .FirstOrDefault(fac => fac.DeviceType.DeviceTypeEqual(inSystem.DeviceType))
                        ?.RackType != (int)rs.Racktype;
                }
                else
                {
                    Log.Error("RackStatus.Racktype was Unknown");
                }
            }

            if (inSystem == null || rackTypeChanged)
            {
                IWendyRackManager rackManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<IWendyRackManager>();
                var newRack = rackManager.CreateRack((int)rs.Racktype, false);
                newRack.RackId = (byte)rs.Rackno;

                // move devices to physical device container
                if (rackTypeChanged)
                {
                    // On a type change every device of the system, the old rack included, is moved
                    // to the project's physical devices before the new rack is added.
                    UiTaskHandler.DoInGUISync(() =>
                    {
                        foreach (var dev in SystemDevice.Devices.ToList())
                        {
                            SystemDevice.ProjectMgr.CurrentProject.MoveDevice(dev, SystemDevice.ProjectMgr.CurrentProject.PhysicalDevices);
                        }
                    }, false);
                }

                UiTaskHandler.DoInGUISync(() =>
                {
                    SystemDevice.AddDevice(newRack);
                }, false);
                return newRack;
            }
            return inSystem;
        }

        /// <summary>
        /// The factory list is resolved from the service locator once per state instance, on first
        /// use.
        /// </summary>
        readonly Lazy<IEnumerable<IWendyRackFactory>> _rackFactories = new Lazy<IEnumerable<IWendyRackFactory>>(
            () => ServiceLocator.Current.GetAllInstances<IWendyRackFactory>());


        /// <summary>
        /// Unlike the overload above, this one ignores rack type: a missing rack is created with
        /// type 1 and a found one is returned as is.
        /// </summary>
        protected IWendyRack GetRack(byte rackId)
        {
            var inSystem = SystemDevice.Devices.OfType<IWendyRack>().FirstOrDefault(x => x.RackId == rackId);

            if (inSystem == null)
            {
                IWendyRackManager rackManager = CommonServiceLocator.ServiceLocator.Current.GetInstance<IWendyRackManager>();
                inSystem = rackManager.CreateRack(1, false);
                inSystem.RackId = rackId;
                UiTaskHandler.DoInGUISync(() =>
                {
                    SystemDevice.AddDevice(inSystem);
                }, false);
            }
            return inSystem;
        }

#pragma warning disable IDE1006 // Naming Styles
        /// <summary>
        /// Looks a card up by a key of module type, 0 and serial number. It searches the system's
        /// devices first, then the project's physical devices, moving a device found there into the
        /// system. Otherwise a new device is created on the slot's connection and added to the rack
        /// for its rack number.
        /// </summary>
        protected IWendyDevice GetCard(CardStatus cs)
#pragma warning restore IDE1006 // Naming Styles
        {
            AtgDeviceKey key = new AtgDeviceKey(cs.Modultype, 0, cs.Serialnumber);

            IWendyDevice devInSystem = SystemDevice.GetAllDevice().FirstOrDefault(x => x.Key.Equals(key)) as IWendyDevice;
            if (devInSystem == null)
            {
                IWendyDevice devInPhysical = SystemDevice.ProjectMgr.CurrentProject.PhysicalDevices.GetDevice(key) as IWendyDevice;
                if (devInPhysical != null)
                {
                    UiTaskHandler.DoInGUISync(
                       () => {
                           SystemDevice.ProjectMgr.CurrentProject.MoveDevice(
                               devInPhysical,
                               SystemDevice);
                       }, false);
                    return devInPhysical;
                }

                // create it
                IWendyDeviceFactoryManager ev = CommonServiceLocator.ServiceLocator.Current.GetInstance<IWendyDeviceFactoryManager>();

                var socket = SystemDevice.GetCardConnection(cs.Rack, cs.Slotnumber);

                devInSystem = ev.CreateDevice(socket, cs.Rack, cs.Slotnumber, key);

                var rackInSystem = GetRack(cs.Rack);

                UiTaskHandler.DoInGUISync(() =>
                {
                    rackInSystem.AddDevice(devInSystem);
                }, false);
            }

            return devInSystem;
        }
        #endregion
    }
}
