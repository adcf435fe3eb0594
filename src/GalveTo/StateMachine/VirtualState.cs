/*
 * Runs the device without a connection. On entry it drops the socket, marks the device offline and
 * posts a running-config event to itself. The handler builds the status tree locally, either from
 * the configuration's metadata or, when there is no usable config, from a document that carries
 * only an unconfigured notification.
 */
using System.Linq;
using DravaRia.StateMaschine;
using BsonParser;
using WendyBaseInterface.Config;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.StatusParser;
using WendyProfileModule;

namespace GalveTo.StateMachine
{
    public class VirtualState : DixonTempProcBaseState
    {
        public VirtualState()
        {
        }

        public AbstractState OnRunningConfigChanged(OnRunningConfigChangedEvent evt)
        {
            var sp = new WendyStatusParser();

            // A null or different config type fails this pattern and takes the else branch.
            if (evt.Cfg is AbstractWendyConfig cfg)
            {
                var d = ProfileHelper.GetStatusMetaData(cfg.ConfigContainer);
                WendyProfileModule.BasicMetaData.CardInfoMetaData.InitCardInfo(d);
                PelraVia.DefaultDataDescriptions.VersionInfo.AddVersionInfo(d, "");
                d.SetElement("GUI.Online.C", false);
                d.SetElement("GUI.ConfigState.C", (int)Device.ConfigState);
                Device.StatusRoot = sp.GetStatusTree("root", d.Elements);

                // Each block stored in the config container is posted as a block-change event, in
                // container order.
                foreach (var block in cfg.ConfigContainer.AllBlocks.Select(x => x.Item2))
                {
                    Context.OnStateMachineEvent(new OnBlockChangedEvent(block));
                }
            }
            else
            {
                var d = new BsonDocument();
                WendyProfileModule.BasicMetaData.CardInfoMetaData.InitCardInfo(d);
                PelraVia.DefaultDataDescriptions.VersionInfo.AddVersionInfo(d, "");
                d.SetElement("GUI.Online.C", false);
                d.SetElement("GUI.ConfigState.C", (int)Device.ConfigState);
                // Expands to "GUI.Notification.Config.Configuration.State.1.State.C".
                d.SetElement(string.Format("GUI.Notification.Config.{0}.State.{1}.State", "Configuration", 1) + ".C", true);
                d.SetElement(string.Format("GUI.Notification.Config.{0}.Text", "Configuration") + ".TT", "lblUnconfiguredMessage");
                Device.StatusRoot = sp.GetStatusTree("root", d.Elements);
            }

            // A config change leaves the machine in this state.
            return this;
        }

        public override void EnterState()
        {
            Device.AtgSocket = null;
            Device.OnlineState = CommonDeviceInterface.Device.OnlineStateEnum.Offline;
            Context.OnStateMachineEvent(new OnRunningConfigChangedEvent(Device.RunningConfig));
        }
    }
}
