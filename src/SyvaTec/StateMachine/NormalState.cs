/*
 * Online state of the device. Entry marks the device online, disconnection leads to OfflineState,
 * and an active-connection change leads back to RackingState. An update request reattaches missing
 * sockets and creates devices for newly connected cards, staying in this state.
 */
using DravaRia;
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using PelraVia.GeneratedCode;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using System.Linq;
using WendyBaseInterface;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.WendyProtocol.EnhancedCommandExecutionProtocol;
using WendyBaseInterface.WendyProtocol.EnhancedDataExechangeProtocol;

namespace SyvaTec.StateMachine
{
    public class NormalState : TelterenSystemBaseState
    {
        public NormalState()
            : base()
        {
        }

        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OfflineState();
        }

        public AbstractState OnActiveConnectionChanged(Events.ActiveConnectionChangedEvt evt)
        {
            return new RackingState();
        }

        public AbstractState OnUpdateRequested(OnUpdateRequestedEvent evt)
        {
            // try to restore connection for NormalState
            try
            {
                // Iterates a snapshot and only fills in extensions that have no socket. Any
                // exception ends this loop silently, but the card loop below still runs.
                foreach (var ext in SystemDevice.SystemExtensions.ToList())
                {
                    if (ext.AtgSocket == null)
                        ext.AtgSocket = SystemDevice.GetActiveConnection();
                }
            }
            catch
            { }

            try
            {
                // Only cards flagged as connected are handled. Each one's key is built from module
                // type, 0 and serial number, and is matched against existing device keys.
                foreach (var status in SystemDevice.RackInfo.OfType<CardStatus>().Where(x => x.Flag_Connected).ToList())
                {
                    AtgDeviceKey connected_key = new AtgDeviceKey(status.Modultype, 0, status.Serialnumber);

                    IWendyDevice connected_device = SystemDevice.GetAllDevice().OfType<IWendyDevice>().FirstOrDefault(x => connected_key.Equals(x.Key));

                    if (connected_device == null)
                    {
                        // map device does not yet exist -> create it
                        HandleCardStatusUpdate(status, true);
                    }
                    else
                    {
                        // device availible, resume connection
                        if (connected_device.AtgSocket == null)
                            connected_device.AtgSocket = SystemDevice.GetCardConnection(((IRackMounted)connected_device).RackNo, ((IRackMounted)connected_device).SlotNo);
                    }
                }
            }
            catch
            { }

            return this;
        }

        public override void EnterState()
        {
            SystemDevice.OnlineState = OnlineStateEnum.Online;
        }
    }
}
