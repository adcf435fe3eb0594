/*
 * Handles the card while it runs its bootloader. Entering the state marks the device as Bootloader
 * and replaces its status tree with one built locally. Disconnection events move it to OffineState
 * or WaitDisconnectState.
 */
using DravaRia.StateMaschine;
using PelraVia.DefaultDataDescriptions;
using BsonParser;
using CommonDeviceInterface.Device;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyMonitorModule.StateMachine;
using WendyBaseInterface.StatusParser;
using WendyProfileModule.BasicMetaData;

namespace FenbeRio.StateMachine
{
    public class BootloaderState : DixonMonitorBaseState
    {
        public BootloaderState() : base()
        {
        }

        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OffineState();
        }

        public AbstractState OnWaitDisconnection(OnWaitDisconnectionEvent evt)
        {
            return new WaitDisconnectState();
        }

        public override void EnterState()
        {
            Device.OnlineState = OnlineStateEnum.Bootloader;

            // The status document is built by hand from default card info, an empty version string
            // and the current config state, plus one active maintenance notification whose text
            // entry is lblMaintenanceMessage.
            var srcContainer = new BsonDocument();
            CardInfoMetaData.InitCardInfo(srcContainer);
            VersionInfo.AddVersionInfo(srcContainer, "");
            srcContainer.SetElement("GUI.Online.C", true); //set online because bootloader is an online state, not running behind
            srcContainer.SetElement("GUI.ConfigState.C", (int)Device.ConfigState);

            string basePath = "GUI.Notification.Info.Maintenance.State.1";
            srcContainer.SetElement($"{basePath}.State.C", true);

            string textPath = "GUI.Notification.Info.Maintenance.Text";
            srcContainer.SetElement($"{textPath}.TT", "lblMaintenanceMessage");

            var statusParser = new WendyStatusParser();
            // The tree parsed under 'root' replaces the device's status root.
            Device.StatusRoot = statusParser.GetStatusTree("root", srcContainer.Elements);
        }
    }
}
