/*
 * Abstract base for the system device's states that keeps the rack and card model in line with
 * status blocks reported by the device. Block change and removal events update
 * SystemDevice.RackInfo, whose entries are keyed by component address and index. Card and rack
 * status changes then find, create or move rack and card devices in the current project. Changes
 * to the device collections and the status tree are made through UiTaskHandler.DoInGUISync. Events
 * without a handler are ignored by DefaultEvtHandler, which keeps the current state.
 */
using DravaRia;
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using SyvaTec.StateMachine.Events;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using CommonServiceLocator;
using CommonUIInterface.UiTaskHandler;
using log4net;
using log4net.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using WendyBaseInterface;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.WendyRack;
using WendyBaseInterface.WendySystem;

namespace SyvaTec.StateMachine
{
    public abstract class TelterenSystemBaseState : AbstractState
    {
        /// <summary>
        /// Rack factories are fetched from the service locator on first use only, once for each
        /// state instance. They are used to learn which rack type an existing rack has.
        /// </summary>
        private readonly Lazy<IEnumerable<IWendyRackFactory>> rackFactories = new Lazy<IEnumerable<IWendyRackFactory>>(() => ServiceLocator.Current.GetAllInstances<IWendyRackFactory>());

        /// <summary>
        /// Null when the context or its additional context is missing or is not a
        /// TelterenSystemDevice.
        /// </summary>
        protected TelterenSystemDevice SystemDevice => base.Context?.AdditionalContext as TelterenSystemDevice;

        /// <summary>
        /// Component address 12 is handled here with CardStatus entries and 13 with RackStatus
        /// entries, matching OnBlockChanged. Removing a card's entry also disconnects the card at
        /// its rack and slot. Removing a rack entry only drops it from RackInfo and leaves the rack
        /// device in place.
        /// </summary>
        public AbstractState OnBlockRemoved(OnBlockRemovedEvent evt)
        {
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat(">{0}(evt.Component: {1}, idx: {2})", System.Reflection.MethodBase.GetCurrentMethod().Name, evt.Component, evt.Index);
            }
            if (evt.Component == 12)
            {
                PelraVia.GeneratedCode.CardStatus cs = SystemDevice.RackInfo.OfType<PelraVia.GeneratedCode.CardStatus>().FirstOrDefault((PelraVia.GeneratedCode.CardStatus x) => x.Index == evt.Index && x.ComponentAddr == evt.Component);
                if (cs != null)
                {
                    SystemDevice.RackInfo.Remove(cs);
                    if (Log.IsDebugEnabled)
                    {
                        Log.DebugFormat("call CardDisconnection: Rack: {0}, Slot: {1}", cs.Rack, cs.Slotnumber);
                    }
                    SystemDevice.CardDisconnection(cs.Rack, cs.Slotnumber);
                }
            }
            if (evt.Component == 13)
            {
                PelraVia.GeneratedCode.RackStatus rs = SystemDevice.RackInfo.OfType<PelraVia.GeneratedCode.RackStatus>().FirstOrDefault((PelraVia.GeneratedCode.RackStatus x) => x.Index == evt.Index && x.ComponentAddr == evt.Component);
                if (rs != null)
                {
                    SystemDevice.RackInfo.Remove(rs);
                }
            }
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat("<{0}", System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
            return this;
        }
        /// <summary>
        /// Rebuilds the system extensions for a new interface version. Existing extensions lose
        /// their socket before the list is cleared. Every registered factory is then asked for a
        /// new extension in UiOrder order, and a factory that returns null adds nothing.
        /// </summary>
        public virtual AbstractState OnInterfaceVersionChangedEvtChanged(InterfaceVersionChangedEvt evt)
        {
            IEnumerable<IWendySystemExtensionFactory> interfaceVersionClasses = ServiceLocator.Current.GetAllInstances<IWendySystemExtensionFactory>();
            foreach (IWendySystemExtension ext in SystemDevice.SystemExtensions)
            {
                ext.AtgSocket = null;
            }
            UiTaskHandler.DoInGUISync(delegate
            {
                SystemDevice.SystemExtensions.Clear();
            });
            foreach (IWendySystemExtensionFactory i in interfaceVersionClasses.OrderBy((IWendySystemExtensionFactory x) => x.UiOrder))
            {
                IWendySystemExtension instance = i.CreateService(SystemDevice);
                if (instance != null)
                {
                    UiTaskHandler.DoInGUISync(delegate
                    {
                        SystemDevice.SystemExtensions.Add(instance);
                    });
                }
            }
            return this;
        }

        public virtual AbstractState OnBlockChanged(OnBlockChangedEvent evt)
        {
            AbstractBlock block = evt.Block;
            // Card and rack status blocks first update the rack model. Every block, including
            // these, is still forwarded to the status tree below.
            if (evt.Block.ComponentAddr == 12 && evt.Block is PelraVia.GeneratedCode.CardStatus)
            {
                PelraVia.GeneratedCode.CardStatus cs = evt.Block as PelraVia.GeneratedCode.CardStatus;
                if (cs != null)
                {
                    HandleCardStatusUpdate(cs);
                }
            }
            if (evt.Block.ComponentAddr == 13 && evt.Block is PelraVia.GeneratedCode.RackStatus)
            {
                PelraVia.GeneratedCode.RackStatus rs = evt.Block as PelraVia.GeneratedCode.RackStatus;
                if (rs != null)
                {
                    HandleRackStatusUpdate(rs);
                }
            }
            // Blocks other than MalformedBlock reach the status tree wrapped in a RawByteBlock. A
            // MalformedBlock, such as one raised for a block whose registration failed, is passed
            // on unchanged.
            if (!(block is MalformedBlock))
            {
                block = new RawByteBlock(evt.Block);
            }
            UiTaskHandler.DoInGUISync(delegate
            {
                // With no StatusRoot the change is dropped.
                SystemDevice.StatusRoot?.HandleChange(block);
            });
            return this;
        }

        /// <summary>
        /// Replaces any RackInfo entry with the same index and component address by the new status.
        /// GetRack is called for its side effects: it makes sure a rack with the reported number
        /// and type exists, and its return value is not used here.
        /// </summary>
        protected void HandleRackStatusUpdate(PelraVia.GeneratedCode.RackStatus rs, bool reportNewCardDetected = true)
        {
            PelraVia.GeneratedCode.RackStatus oldRs = SystemDevice.RackInfo.OfType<PelraVia.GeneratedCode.RackStatus>().FirstOrDefault((PelraVia.GeneratedCode.RackStatus x) => x.Index == rs.Index && x.ComponentAddr == rs.ComponentAddr);
            if (oldRs != null)
            {
                SystemDevice.RackInfo.Remove(oldRs);
            }
            SystemDevice.RackInfo.Add(rs);
            GetRack(rs);
        }

        /// <summary>
        /// Replaces the RackInfo entry for this card and then acts on the flags in a fixed
        /// priority. A connected card is placed into its rack. Otherwise a card waiting for
        /// disconnection is handed to CardWaitDisconnection. Any other card is disconnected.
        /// </summary>
        protected void HandleCardStatusUpdate(PelraVia.GeneratedCode.CardStatus cs, bool reportNewCardDetected = true)
        {
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat(">{0}(Rack: {1}, Slot: {2}, cs.Flag_Addressmismatch: {3}, cs.Flag_Configured: {4}, cs.Flag_Connected: {5}, cs.Flag_Is_Bootloader: {6}, cs.Flag_Wait_Disconnect: {7}, reportNewCardDetected: {8})", System.Reflection.MethodBase.GetCurrentMethod().Name, cs.Rack, cs.Slotnumber, cs.Flag_Addressmismatch, cs.Flag_Configured, cs.Flag_Connected, cs.Flag_Is_Bootloader, cs.Flag_Wait_Disconnect, reportNewCardDetected);
            }
            PelraVia.GeneratedCode.CardStatus oldCs = SystemDevice.RackInfo.OfType<PelraVia.GeneratedCode.CardStatus>().FirstOrDefault((PelraVia.GeneratedCode.CardStatus x) => x.Index == cs.Index && x.ComponentAddr == cs.ComponentAddr);
            if (oldCs != null)
            {
                SystemDevice.RackInfo.Remove(oldCs);
            }
            SystemDevice.RackInfo.Add(cs);
            if (cs.Flag_Connected)
            {
                IWendyRack rackInSystem = GetRack(cs.Rack);
                IWendyDevice dev = GetCard(cs);
                // The device returned by GetCard must implement IRackMounted, or this cast throws
                // InvalidCastException.
                var mounted = (IRackMounted)dev;
                // The device is moved only when its parent, rack number or slot differs from the
                // report. This also covers a device that GetCard took from the physical devices
                // and placed directly under the system device.
                if (mounted.Parent != rackInSystem || mounted.RackNo != cs.Rack || mounted.SlotNo != cs.Slotnumber)
                {
                    mounted.RackNo = cs.Rack;
                    mounted.SlotNo = cs.Slotnumber;
                    mounted.PositionQuality = PositionQualityEnum.AutoDetected;
                    UiTaskHandler.DoInGUISync(delegate
                    {
                        SystemDevice.ProjectMgr.CurrentProject.MoveDevice(dev, rackInSystem);
                    });
                }
                // A card that was known and disconnected but is now connected gets a fresh card
                // connection, set to null first and then assigned. A card seen for the first time
                // has no old entry and keeps the socket it got in GetCard.
                if (oldCs != null && !oldCs.Flag_Connected)
                {
                    IAtgSocket cardSocket = SystemDevice.GetCardConnection(cs.Rack, cs.Slotnumber);
                    dev.AtgSocket = null;
                    dev.AtgSocket = cardSocket;
                }
            }
            else if (cs.Flag_Wait_Disconnect)
            {
                SystemDevice.CardWaitDisconnection(cs.Rack, cs.Slotnumber);
            }
            else
            {
                if (Log.IsDebugEnabled)
                {
                    Log.DebugFormat("call CardDisconnection: Rack: {0}, Slot: {1}", cs.Rack, cs.Slotnumber);
                }
                SystemDevice.CardDisconnection(cs.Rack, cs.Slotnumber);
            }
            if (Log.IsDebugEnabled)
            {
                Log.DebugFormat("<{0}", System.Reflection.MethodBase.GetCurrentMethod().Name);
            }
        }

        /// <summary>
        /// Returns the rack whose RackId equals the reported rack number, or a new rack when none
        /// exists or its type differs from the reported one.
        /// </summary>
        protected IWendyRack GetRack(PelraVia.GeneratedCode.RackStatus rs)
        {
            IWendyRack rack = SystemDevice.Devices.OfType<IWendyRack>().FirstOrDefault((IWendyRack x) => x.RackId == (byte)rs.Rackno);
            bool changeRackType = false;
            if (rack != null)
            {
                if (rs.Racktype != PelraVia.GeneratedCode.RackTypeEnum.UNKNOWN)
                {
                    // If no factory matches the rack's device type, the known type is null and
                    // compares unequal. A report with a known type then always counts as a type
                    // change.
                    int? knownRackType = rackFactories.Value.FirstOrDefault((IWendyRackFactory fac) => fac.DeviceType.DeviceTypeEqual(rack.DeviceType))?.RackType;
                    int reportedRackType = (int)rs.Racktype;
                    changeRackType = knownRackType != reportedRackType;
                }
                else
                {
                    // An UNKNOWN type keeps the existing rack unchanged.
                    Log.Error("RackStatus.Racktype was Unknown");
                }
            }
            if (rack == null || changeRackType)
            {
                IWendyRackManager rackManager = ServiceLocator.Current.GetInstance<IWendyRackManager>();
                // The new rack gets the reported type as an int, which is also the case when no
                // rack existed and the type was UNKNOWN.
                IWendyRack newRack = rackManager.CreateRack((int)rs.Racktype, false);
                newRack.RackId = (byte)rs.Rackno;
                if (changeRackType)
                {
                    UiTaskHandler.DoInGUISync(delegate
                    {
                        // On a type change, every device of the system, including the old rack, is
                        // moved to the project's physical devices. The list is copied first
                        // because the moves change the collection being iterated.
                        IEnumerable<IDevice> allDevices = SystemDevice.Devices.ToList();
                        foreach (IDevice device in allDevices)
                        {
                            SystemDevice.ProjectMgr.CurrentProject.MoveDevice(device, SystemDevice.ProjectMgr.CurrentProject.PhysicalDevices);
                        }
                    });
                }
                UiTaskHandler.DoInGUISync(delegate
                {
                    SystemDevice.AddDevice(newRack);
                });
                return newRack;
            }
            return rack;
        }

        /// <summary>
        /// Finds a rack by id. When none exists it creates one of rack type 1 with that id and adds
        /// it to the system device, so the method never returns null unless CreateRack does.
        /// </summary>
        protected IWendyRack GetRack(byte rackId)
        {
            IWendyRack rack = SystemDevice.Devices.OfType<IWendyRack>().FirstOrDefault((IWendyRack x) => x.RackId == rackId);
            if (rack == null)
            {
                IWendyRackManager rackManager = ServiceLocator.Current.GetInstance<IWendyRackManager>();
                rack = rackManager.CreateRack(1, false);
                rack.RackId = rackId;
                UiTaskHandler.DoInGUISync(delegate
                {
                    SystemDevice.AddDevice(rack);
                });
            }
            return rack;
        }

        /// <summary>
        /// Card devices are matched by a key built from module type, 0 and serial number, so the
        /// same card is recognised in any slot. The search runs in three steps. First it looks in
        /// the system's devices. Next it looks in the project's physical devices, and a match there
        /// is moved under the system device. Last, a new device is created with the card's
        /// connection and added to its rack.
        /// </summary>
        protected IWendyDevice GetCard(PelraVia.GeneratedCode.CardStatus cs)
        {
            AtgDeviceKey key = new AtgDeviceKey(cs.Modultype, 0, cs.Serialnumber);
            IWendyDevice devInSystem = SystemDevice.GetAllDevice().FirstOrDefault((IDevice x) => x.Key.Equals(key)) as IWendyDevice;
            if (devInSystem == null)
            {
                IWendyDevice devInPhysical = SystemDevice.ProjectMgr.CurrentProject.PhysicalDevices.GetDevice(key) as IWendyDevice;
                if (devInPhysical != null)
                {
                    UiTaskHandler.DoInGUISync(delegate
                    {
                        SystemDevice.ProjectMgr.CurrentProject.MoveDevice(devInPhysical, SystemDevice);
                    });
                    return devInPhysical;
                }
                IWendyDeviceFactoryManager factoryManager = ServiceLocator.Current.GetInstance<IWendyDeviceFactoryManager>();
                IAtgSocket cardSocket = SystemDevice.GetCardConnection(cs.Rack, cs.Slotnumber);
                devInSystem = factoryManager.CreateDevice(cardSocket, cs.Rack, cs.Slotnumber, key);
                IWendyRack rackInSystem = GetRack(cs.Rack);
                UiTaskHandler.DoInGUISync(delegate
                {
                    rackInSystem.AddDevice(devInSystem);
                });
            }
            return devInSystem;
        }
        /// <summary>
        /// Any event without a matching handler keeps the current state.
        /// </summary>
        public override AbstractState DefaultEvtHandler(IStateMachineEvent evt)
        {
            return this;
        }
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
