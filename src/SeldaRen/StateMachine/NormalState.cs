/*
 * Steady online state: entering it marks the device online, a disconnection drops to offline, and
 * a change of active connection restarts racking. Update requests fill in missing sockets on
 * system extensions and on the devices of connected rack cards. Cards with no matching device are
 * handed to HandleCardStatusUpdate, and the state stays the same throughout.
 */
using DravaRia;
using DravaRia.StateMaschine;
using PelraVia;
using PelraVia.GeneratedCode;
using CommonDeviceInterface.Device;
using System;
using System.Linq;
using WendyBaseInterface;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.WendySystem;
using SeldaRen.StateMachine.Events;

namespace SeldaRen.StateMachine
{
    public class NormalState : WendySystemBaseState
    {
        public NormalState() { }

        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OfflineState();
        }

        public AbstractState OnActiveConnectionChanged(ActiveConnectionChangedEvt evt)
        {
            return new RackingState();
        }

        public AbstractState OnUpdateRequested(OnUpdateRequestedEvent evt)
        {
            try
            {
                // ToList iterates over a snapshot of the extensions. Extensions without a socket
                // get the active connection, and any exception ends this pass silently.
                foreach (var ext in SystemDevice.SystemExtensions.ToList())
                {
                    if (ext.AtgSocket == null)
                    {
                        ext.AtgSocket = SystemDevice.GetActiveConnection();
                    }
                }
            }
            catch { }

            try
            {
                foreach (var item in SystemDevice.RackInfo.OfType<CardStatus>().Where(x => x.Flag_Connected).ToList())
                {
                    // Devices are matched by module type and serial number, with the middle part
                    // of the key fixed at 0.
                    AtgDeviceKey connected_key = new AtgDeviceKey(item.Modultype, 0, item.Serialnumber);

                    IWendyDevice dev = SystemDevice.GetAllDevice().OfType<IWendyDevice>().FirstOrDefault(x => connected_key.Equals(x.Key));
                    //searching for unknown cards until no more cards were found and no more errors occurred
                    if (dev == null)
                    {
                        HandleCardStatusUpdate(item, true);
                    }
                    else
                    {
                        if (dev.AtgSocket == null)
                        {
                            // The device is cast to IRackMounted to read its rack and slot. Any
                            // exception here ends the loop through the empty catch below.
                            dev.AtgSocket = SystemDevice.GetCardConnection(((IRackMounted)dev).RackNo, ((IRackMounted)dev).SlotNo);
                        }
                    }
                }
            }
            catch { }

            return this;
        }

        public override void EnterState()
        {
            SystemDevice.OnlineState = OnlineStateEnum.Online;
        }
    }
}
