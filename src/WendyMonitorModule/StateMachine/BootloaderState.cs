/*
 * Puts the device into the bootloader online state and replaces its status tree with one built
 * from a small fixed document. That document holds card info, version info, the online and
 * config-state flags, and a maintenance notification with text key lblMaintenanceMessage. A
 * disconnection moves the machine to OffineState, and a wait-disconnection request moves it to
 * WaitDisconnectState.
 */
using DravaRia.StateMaschine;
using PelraVia.DefaultDataDescriptions;
using BsonParser;
using CommonDeviceInterface.Device;
using GenericUIModule.ViewModels;
using WendyBaseInterface;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.StatusParser;
using WendyProfileModule;
using WendyProfileModule.BasicMetaData;

namespace WendyMonitorModule.StateMachine
{
    public class BootloaderState : WendyMonitorBaseState
    {
        public BootloaderState()
        { }

        [HandleEvent]
        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OffineState();
        }

        [HandleEvent]
        public AbstractState OnWaitDisconnection(OnWaitDisconnectionEvent evt)
        {
            return new WaitDisconnectState();
        }

        public override void EnterState()
        {
            Device.OnlineState = OnlineStateEnum.Bootloader;
            BsonDocument doc = new BsonDocument();
            CardInfoMetaData.InitCardInfo(doc);
            PelraVia.DefaultDataDescriptions.VersionInfo.AddVersionInfo(doc, "");
            doc.SetElement("GUI.Online.C", true);
            doc.SetElement("GUI.ConfigState.C", (int)Device.ConfigState);

            // The interpolation inserts the literal 1, so the key is
            // GUI.Notification.Info.Maintenance.State.1.State. The ".C" appended below completes
            // the element name.
            string prefix = $"GUI.Notification.Info.Maintenance.State.{1}.State";
            doc.SetElement(prefix + ".C", true);
            doc.SetElement("GUI.Notification.Info.Maintenance.Text" + ".TT", "lblMaintenanceMessage");

            WendyStatusParser parser = new WendyStatusParser();
            Device.StatusRoot = parser.GetStatusTree("root", doc.Elements);
        }
    }
}
