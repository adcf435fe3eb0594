/*
 * State used when the card reports that it is in its bootloader. On entry it replaces the device's
 * status tree with a small one built from base card info and version info. That tree marks the
 * device online and raises the maintenance notification. From here the only transitions are to
 * offline on disconnection and to the wait-disconnect state.
 */
using GenericUIModule.ViewModels;
using BsonParser;
using DravaRia.StateMaschine;
using WendyBaseInterface.StateMachine;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using DevStatus = GenericUIModule.ViewModels;
using CommonDeviceInterface.Device;
using PelraVia.DefaultDataDescriptions;
using WendyBaseInterface.StatusParser;
using WendyProfileModule.BasicMetaData;
using DravaRia.AtgCommunication;
using WendyProfileModule;
using PelraVia.GeneratedCode;
using System.Runtime.CompilerServices;

namespace LanviVia.StateMachine
{
    public class BootloaderState : WendyTempProcBaseState
    {
        public BootloaderState()
        {
        }

        /// <summary>
        /// A disconnection always leads to a new OffineState.
        /// </summary>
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
            // Bootloader while still only the base card info is known.
            Device.OnlineState = OnlineStateEnum.Bootloader;
            // The status is written into a BSON document as flat dotted paths. WendyStatusParser
            // at the end turns its elements into the tree that replaces Device.StatusRoot.
            var bsonRoot = new BsonDocument();
            CardInfoMetaData.InitCardInfo(bsonRoot);
            PelraVia.DefaultDataDescriptions.VersionInfo.AddVersionInfo(bsonRoot, "");
            bsonRoot.SetElement("GUI.Online.C", true);
            // The current ConfigState is stored as its int value, so the GUI.ConfigState node has
            // a numeric value.
            bsonRoot.SetElement("GUI.ConfigState.C", (int)Device.ConfigState);
            // Sets the first maintenance state flag and the text key lblMaintenanceMessage, so the
            // notification shows that label.
            bsonRoot.SetElement("GUI.Notification.Info.Maintenance.State.1.State" + ".C", true);
            bsonRoot.SetElement("GUI.Notification.Info.Maintenance.Text" + ".TT", "lblMaintenanceMessage");
            var wendyStatusParser = new WendyStatusParser();
            Device.StatusRoot = wendyStatusParser.GetStatusTree("root", bsonRoot.Elements);
        }
    }
}
