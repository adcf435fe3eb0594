/*
 * Shows the card as being in maintenance. On entry the status tree is replaced by one built from a
 * fresh document rather than from the card's configuration. That document holds card and version
 * info, the online flag, the current config state and a maintenance notice. Only a disconnection
 * (to OffineState) or a wait for disconnection (to WaitDisconnectState) leaves this state.
 */
using DravaRia.StateMaschine;
using PelraVia.DefaultDataDescriptions;
using BsonParser;
using CommonDeviceInterface.Device;
using CommonUIInterface;
using CommonUIInterface.UiTaskHandler;
using GenericUIModule.ViewModels;
using log4net;
using WendyBaseInterface;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.StatusParser;
using WendyProfileModule;
using WendyProfileModule.BasicMetaData;

namespace JalbeVex.RelayStateMachine
{
    public class MaintenanceState : WendyRelayCardBaseState
    {
        public MaintenanceState()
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
            Device.OnlineState = OnlineStateEnum.Maintenance;
            BsonDocument doc = new BsonDocument();
            CardInfoMetaData.InitCardInfo(doc);
            PelraVia.DefaultDataDescriptions.VersionInfo.AddVersionInfo(doc, "");
            doc.SetElement("GUI.Online.C", true);
            doc.SetElement("GUI.ConfigState.C", (int)Device.ConfigState);

            // The interpolated {1} is the constant 1, so the key becomes
            // GUI.Notification.Info.Maintenance.State.1.State, and the line below sets its .C
            // flag.
            string prefix = $"GUI.Notification.Info.Maintenance.State.{1}.State";
            doc.SetElement(prefix + ".C", true);
            doc.SetElement("GUI.Notification.Info.Maintenance.Text" + ".TT", "lblMaintenanceMessage");

            WendyStatusParser parser = new WendyStatusParser();
            Device.StatusRoot = parser.GetStatusTree("root", doc.Elements);
        }
    }
}
