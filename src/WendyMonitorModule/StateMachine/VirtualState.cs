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

namespace WendyMonitorModule.StateMachine
{
    /// <summary>
    /// State of a virtual device: the status tree comes from the stored running configuration
    /// instead of a card.
    /// </summary>
    public class VirtualState : WendyMonitorBaseState
    {
        public VirtualState()
        { }

        /// <summary>
        /// With a Wendy configuration the status metadata comes from its container and every
        /// stored block is replayed as a block change, so the views show the configured values;
        /// otherwise the tree shows the unconfigured notification.
        /// </summary>
        [HandleEvent]
        public AbstractState OnRunningConfigChanged(OnRunningConfigChangedEvent evt)
        {
            WendyStatusParser parser = new WendyStatusParser();
            if (evt.Cfg is AbstractWendyConfig cfg)
            {
                BsonDocument doc = ProfileHelper.GetStatusMetaData(cfg.ConfigContainer);
                CardInfoMetaData.InitCardInfo(doc);
                VersionInfo.AddVersionInfo(doc, "");
                // No card backs this tree, so it is never shown online.
                doc.SetElement("GUI.Online.C", false);
                doc.SetElement("GUI.ConfigState.C", (int)Device.ConfigState);
                Device.StatusRoot = parser.GetStatusTree("root", doc.Elements);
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
                string prefix = string.Format("GUI.Notification.Config.{0}.State.{1}.State", "Configuration", 1);
                doc.SetElement(prefix + ".C", true);
                doc.SetElement(string.Format("GUI.Notification.Config.{0}.Text", "Configuration") + ".TT", "lblUnconfiguredMessage");
                Device.StatusRoot = parser.GetStatusTree("root", doc.Elements);
            }
            return this;
        }

        /// <summary>
        /// The socket is cleared first, so nothing in this state talks to a card; the running
        /// configuration then goes through the same handler as later changes.
        /// </summary>
        public override void EnterState()
        {
            Device.AtgSocket = null;
            Device.OnlineState = OnlineStateEnum.Virtual;
            this.Context.OnStateMachineEvent(new OnRunningConfigChangedEvent(Device.RunningConfig));
        }
    }
}
