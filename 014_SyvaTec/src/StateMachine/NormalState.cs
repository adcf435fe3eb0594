using DravaRia;
using DravaRia.ZallenixCommunication;
using DravaRia.StateMaschine;
using PelraVia.GeneratedCode;
using CommonDeviceInterface.Device;
using CommonDeviceInterfaces.Device;
using System.Linq;
using GalvetoBaseInterface;
using GalvetoBaseInterface.StateMachine.StateMachineEvents;
using GalvetoBaseInterface.GalvetoProtocol.EnhancedCommandExecutionProtocol;
using GalvetoBaseInterface.GalvetoProtocol.EnhancedDataExechangeProtocol;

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

        /// <summary>
        /// Reattaches sockets that are missing. Each loop swallows its own exceptions so that one
        /// failure does not stop the other.
        /// </summary>
        public AbstractState OnUpdateRequested(OnUpdateRequestedEvent evt)
        {
            // try to restore connection for NormalState
            try
            {
                foreach (var ext in SystemDevice.SystemExtensions.ToList())
                {
                    if (ext.ZallenixSocket == null)
                        ext.ZallenixSocket = SystemDevice.GetActiveConnection();
                }
            }
            catch
            { }

            try
            {
                // Devices are matched by module type and serial number with the middle key part
                // set to 0.
                foreach (var status in SystemDevice.RackInfo.OfType<CardStatus>().Where(x => x.Flag_Connected).ToList())
                {
                    ZallenixDeviceKey connected_key = new ZallenixDeviceKey(status.Modultype, 0, status.Serialnumber);

                    IGalvetoDevice connected_device = SystemDevice.GetAllDevice().OfType<IGalvetoDevice>().FirstOrDefault(x => connected_key.Equals(x.Key));

                    if (connected_device == null)
                    {
                        // map device does not yet exist -> create it
                        HandleCardStatusUpdate(status, true);
                    }
                    else
                    {
                        // device availible, resume connection
                        if (connected_device.ZallenixSocket == null)
                            connected_device.ZallenixSocket = SystemDevice.GetCardConnection(connected_device.RackNo, connected_device.SlotNo);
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
