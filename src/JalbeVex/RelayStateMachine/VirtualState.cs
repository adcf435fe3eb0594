/*
 * Builds a status tree for a card shown without a connection, using only the running
 * configuration. EnterState drops the socket, marks the device virtual and raises a running-config
 * event with the current configuration. The handler builds the tree from the configuration's
 * status metadata and replays its stored blocks, or it builds a minimal unconfigured tree. The
 * handler always stays in this state, so each later configuration change rebuilds the tree.
 */
using DravaRia.StateMaschine;
using PelraVia.DefaultDataDescriptions;
using BsonParser;
using CommonDeviceInterface.Device;
using System.Linq;
using WendyBaseInterface.Config;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.StatusParser;
using WendyProfileModule;
using WendyProfileModule.BasicMetaData;

namespace JalbeVex.RelayStateMachine
{
    /// <summary>
    /// Shows a card that has no connection: the socket is dropped and the status tree is built
    /// only from the running configuration.
    /// </summary>
    public class VirtualState : WendyRelayCardBaseState
    {
        public VirtualState()
        { }

        [HandleEvent]
        public AbstractState OnRunningConfigChanged(OnRunningConfigChangedEvent evt)
        {
            WendyStatusParser parser = new WendyStatusParser();
            // The relay configuration supplies the status metadata (metadata container) and the
            // config blocks; without one, a minimal tree marked unconfigured is built.
            if (evt.Cfg is WendyRelayConfig cfg)
            {
                BsonDocument doc = ProfileHelper.GetStatusMetaData(cfg.MetaContainer);
                CardInfoMetaData.InitCardInfo(doc);
                VersionInfo.AddVersionInfo(doc, "");
                // Written as false, which MaintenanceState writes as true.
                doc.SetElement("GUI.Online.C", false);
                doc.SetElement("GUI.ConfigState.C", (int)Device.ConfigState);
                // The tree is replaced before the blocks are raised, so their values land in the
                // new tree.
                Device.StatusRoot = parser.GetStatusTree("root", doc.Elements);
                // Each stored config block is raised as a change, filling the tree with stored
                // values in place of live ones.
                foreach (var block in cfg.ConfigContainer.AllBlocks.Select(x => x.Item2))
                {
                    this.Context.OnStateMachineEvent(new OnBlockChangedEvent(block));
                }
            }
            else
            {
                BsonDocument doc = new BsonDocument();
                CardInfoMetaData.InitCardInfo(doc);
                VersionInfo.AddVersionInfo(doc, "");
                doc.SetElement("GUI.Online.C", false);
                doc.SetElement("GUI.ConfigState.C", (int)Device.ConfigState);
                // The prefix becomes "GUI.Notification.Config.Configuration.State.1.State";
                // setting its C flag turns on the notice whose text key is set below.
                string prefix = string.Format("GUI.Notification.Config.{0}.State.{1}.State", "Configuration", 1);
                doc.SetElement(prefix + ".C", true);
                doc.SetElement(string.Format("GUI.Notification.Config.{0}.Text", "Configuration") + ".TT", "lblUnconfiguredMessageRC");
                Device.StatusRoot = parser.GetStatusTree("root", doc.Elements);
            }
            return this;
        }

        public override void EnterState()
        {
            Device.AtgSocket = null;
            Device.OnlineState = OnlineStateEnum.Virtual;
            // Raising the event on entry builds the first tree at once.
            this.Context.OnStateMachineEvent(new OnRunningConfigChangedEvent(Device.RunningConfig));
        }
    }
}
