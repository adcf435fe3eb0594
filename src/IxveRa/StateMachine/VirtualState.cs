/*
 * Runs the device without a connection and shows the running configuration as the status tree.
 * EnterState marks the device virtual and raises a config changed event with the current running
 * config, which may be null. The handler builds the tree from that config's metadata and replays
 * its blocks. Without a service config it builds a minimal unconfigured tree instead.
 */
using System.Linq;
using GenericUIModule.ViewModels;
using CommonDeviceInterface.Device;
using BsonParser;
using PelraVia.DefaultDataDescriptions;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.Config;
using WendyBaseInterface.StatusParser;
using WendyProfileModule.BasicMetaData;
using DravaRia.StateMaschine;
using WendyProfileModule;
using WendyBaseInterface;

namespace IxveRa.StateMachine
{
    public class VirtualState : WendyComCardBaseState
    {
        public override void EnterState()
        {
            Device.OnlineState = OnlineStateEnum.Virtual;

            Context.OnStateMachineEvent(new OnRunningConfigChangedEvent(
                Device.RunningConfig));
        }

        public AbstractState OnRunningConfigChanged(OnRunningConfigChangedEvent evt)
        {
            var parser = new WendyStatusParser();
            if (evt.Cfg != null && evt.Cfg is AbstractServiceConfig)
            {
                BsonDocument mdDoc = ProfileHelper.GetStatusMetaData(((AbstractServiceConfig)evt.Cfg).ConfigContainer);
                CardInfoMetaData.InitCardInfo(mdDoc);
                VersionInfo.AddVersionInfo(mdDoc, "");
                mdDoc.SetElement("GUI.Online.C", false);
                mdDoc.SetElement("GUI.ConfigState.C", (int)Device.ConfigState);
                Device.StatusRoot = parser.GetStatusTree("root", mdDoc.Elements);
                // Each block of the container is raised as a block change, so status values come
                // from the stored config rather than from a device.
                foreach (var blk in ((AbstractServiceConfig)evt.Cfg).ConfigContainer.AllBlocks.Select(x => x.Item2))
                {
                    Context.OnStateMachineEvent(new OnBlockChangedEvent(blk));
                }
            }
            else
            {
                // Without a usable config the tree only holds card info, version info, the offline
                // flag, the config state and the switched-on configuration notification.
                BsonDocument mdDoc = new BsonDocument();
                CardInfoMetaData.InitCardInfo(mdDoc);
                VersionInfo.AddVersionInfo(mdDoc, "");
                mdDoc.SetElement("GUI.Online.C", false);
                mdDoc.SetElement("GUI.ConfigState.C", (int)Device.ConfigState);
                mdDoc.SetElement(string.Format(
                    "GUI.Notification.Config.{0}.State.{1}.State",
                    "Configuration", 1) + ".C",
                    true);
                mdDoc.SetElement(string.Format(
                    "GUI.Notification.Config.{0}.Text", "Configuration") + ".TT",
                    "lblUnconfiguredMessageCC");
                Device.StatusRoot = parser.GetStatusTree("root", mdDoc.Elements);
            }
            return this;
        }
    }
}
