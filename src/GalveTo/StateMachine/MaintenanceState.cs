using DravaRia.StateMaschine;
using BsonParser;
using CommonDeviceInterface.Device;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.StatusParser;
using WendyProfileModule.BasicMetaData;

namespace GalveTo.StateMachine
{
    /// <summary>
    /// Entered after repeated read failures; the tree holds only card info, version and a
    /// maintenance notice so the user sees the card is reachable but not usable.
    /// </summary>
    public class MaintenanceState : DixonTempProcBaseState
    {
        public MaintenanceState()
        { }

        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OfflineState();
        }

        public AbstractState OnWaitDisconnection(OnWaitDisconnectionEvent evt)
        {
            return new WaitDisconnectState();
        }

        public override void EnterState()
        {
            Device.OnlineState = OnlineStateEnum.Maintenance;
            // Starts from an empty document, not the card's metadata, so no configuration values
            // reach this tree.
            BsonDocument doc = new BsonDocument();
            CardInfoMetaData.InitCardInfo(doc);
            PelraVia.DefaultDataDescriptions.VersionInfo.AddVersionInfo(doc, "");
            doc.SetElement("GUI.Online.C", true);
            doc.SetElement("GUI.ConfigState.C", (int)Device.ConfigState);

            // Same key pattern as the unconfigured notice in GetConfigState, but under Info and
            // Maintenance.
            doc.SetElement("GUI.Notification.Info.Maintenance.State.1.State" + ".C", true);
            doc.SetElement("GUI.Notification.Info.Maintenance.Text" + ".TT", "lblMaintenanceMessage");

            WendyStatusParser parser = new WendyStatusParser();
            // No blocks are pushed through this tree after it is built.
            Device.StatusRoot = parser.GetStatusTree("root", doc.Elements);
        }
    }
}
