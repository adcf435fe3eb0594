/*
 * Runs the device without a socket in virtual mode. On entry it clears the socket, sets the state
 * to Virtual and posts a running-config event built from Device.RunningConfig. The handler builds
 * status metadata and marks the GUI offline with the current config state. It then builds
 * Device.StatusRoot from that metadata. When the config is an AbstractWendyConfig, the metadata
 * comes from its container and every block is replayed as a block-changed event. Otherwise, a
 * fresh document carries an unconfigured notification. The handler returns this, so the device
 * stays virtual.
 */
using System.Linq;
using DravaRia.StateMaschine;
using PelraVia.DefaultDataDescriptions;
using BsonParser;
using CommonDeviceInterface.Device;
using GenericUIModule.ViewModels;
using WendyBaseInterface;
using WendyBaseInterface.Config;
using WendyBaseInterface.StateMachine;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.StatusParser;
using WendyProfileModule;
using WendyProfileModule.BasicMetaData;
namespace LanviVia.StateMachine
{
    public class VirtualState : WendyTempProcBaseState
    {

        public VirtualState()
        {

        }
        public AbstractState OnRunningConfigChanged(OnRunningConfigChangedEvent evt)
        {
           
            var createStatusTree = new WendyStatusParser();
            if (evt.Cfg != null && evt.Cfg is AbstractWendyConfig)
            {
                var doc = ProfileHelper.GetStatusMetaData(((AbstractWendyConfig)evt.Cfg).ConfigContainer);
                CardInfoMetaData.InitCardInfo(doc);
                VersionInfo.AddVersionInfo(doc, "");
                doc.SetElement("GUI.Online.C", false);
                doc.SetElement("GUI.ConfigState.C", (int)Device.ConfigState);
                // StatusRoot is set before the blocks are replayed, so the block-changed events
                // find the new tree.
                this.Device.StatusRoot = createStatusTree.GetStatusTree("root", doc.Elements);
                // Item2 of each container entry is the block that is passed on, one event per
                // block.
                foreach (var block in ((AbstractWendyConfig)evt.Cfg).ConfigContainer.AllBlocks.Select(x => x.Item2))
                {
                    this.Context.OnStateMachineEvent(new OnBlockChangedEvent(block));
                }
            }
            else
            {
                var doc = new BsonDocument();
                CardInfoMetaData.InitCardInfo(doc);
                VersionInfo.AddVersionInfo(doc, "");
                doc.SetElement("GUI.Online.C", false);
                doc.SetElement("GUI.ConfigState.C", (int)Device.ConfigState);
                // Formats to "GUI.Notification.Config.Configuration.State.1.State.C", and the text
                // path below becomes "GUI.Notification.Config.Configuration.Text.TT".
                string path = string.Format("GUI.Notification.Config.{0}.State.{1}.State", "Configuration", 1) + ".C";
                doc.SetElement(path, true);
                path = string.Format("GUI.Notification.Config.{0}.Text", "Configuration") + ".TT";
                doc.SetElement(path, "lblUnconfiguredMessage");
                this.Device.StatusRoot = createStatusTree.GetStatusTree("root", doc.Elements);
            }
            return this;
        }

  

        public override void EnterState()
        {
            Device.AtgSocket = null;
            Device.OnlineState = OnlineStateEnum.Virtual;
            // Feeds the running config to OnRunningConfigChanged, which builds the initial status
            // tree.
            this.Context.OnStateMachineEvent(new OnRunningConfigChangedEvent(Device.RunningConfig));
        }
    }
}
