/*
 * State reached from CheckBootloaderState when the lowest card-info flag bit is clear. On entry it
 * builds a status document locally instead of reading one from the card. The document holds card
 * and version info, an online flag, the current config state and a maintenance notification. The
 * parsed tree becomes the device's StatusRoot. Disconnection events lead to OfflineState or
 * WaitDisconnectState.
 */
using BsonParser;
using CommonDeviceInterface.Device;
using CommonUIInterfaces.I18n;
using GalveTo.View;
using GenericUIModule.ViewModels;
using GenericUIModule.Views;
using WendyProfileModule;
using DravaRia.StateMaschine;
using WendyBaseInterface;
using CommonUIInterface.MainViewLayout;
using PelraVia.DefaultDataDescriptions;
using WendyBaseInterface.StateMachine.StateMachineEvents;

namespace GalveTo.StateMachine
{
    public class BootloaderState : DixonTempProcBaseState
    {
        public BootloaderState() : base()
        {

        }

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
            Device.OnlineState = OnlineStateEnum.Bootloader;

            var doc = new BsonDocument();

            WendyProfileModule.BasicMetaData.CardInfoMetaData.InitCardInfo(doc);
            VersionInfo.AddVersionInfo(doc, "");

            // ConfigState is stored as its integer value.
            doc.SetElement("GUI.Online.C", true);
            doc.SetElement($"GUI.ConfigState.C", (int)Device.ConfigState);
            {
                doc.SetElement("GUI.Notification.Info.Maintenance.State.1.State" + ".C", true);
                doc.SetElement("GUI.Notification.Info.Maintenance.Text" + ".TT", "lblMaintenanceMessage");
            }

            var parser = new WendyBaseInterface.StatusParser.WendyStatusParser();
            // Replaces the whole status tree, so the device shows this generated status while in
            // this state.
            Device.StatusRoot = parser.GetStatusTree("root", doc.Elements);
        }
    }
}
