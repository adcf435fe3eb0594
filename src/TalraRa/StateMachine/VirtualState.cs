/*
 * Puts the card into virtual mode: no socket, online state Virtual, and a status tree built
 * locally from the running configuration rather than from the device. With a configuration, its
 * status metadata is marked offline and tagged with the current config state, and every config
 * block is replayed as a block-change event that fills the tree. Without one, a minimal tree flags
 * the card as unconfigured.
 */
using DravaRia.StateMaschine;
using GenericUIModule.ViewModels;
using System.Linq;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.StatusParser;
using WendyProfileModule;

namespace TalraRa.StateMachine
{
    public class VirtualState : DixonRelayCardBaseState
    {
        public VirtualState() : base()
        {
        }

        public AbstractState OnRunningConfigChanged(OnRunningConfigChangedEvent evt)
        {
            WendyStatusParser statusParser = new WendyStatusParser();
            if (evt.Cfg as WendyBaseInterface.Config.AbstractWendyConfig != null)
            {
                var doc = ProfileHelper.GetStatusMetaData(((WendyBaseInterface.Config.WendyRelayConfig)evt.Cfg).MetaContainer);
                WendyProfileModule.BasicMetaData.CardInfoMetaData.InitCardInfo(doc);
                PelraVia.DefaultDataDescriptions.VersionInfo.AddVersionInfo(doc);
                doc.SetElement("GUI.Online.C", false);
                doc.SetElement("GUI.ConfigState.C", (int)Device.ConfigState);
                Device.StatusRoot = statusParser.GetStatusTree("root", doc.Elements);
                
                // Each block is posted as an event rather than applied directly, so it passes
                // through DixonRelayCardBaseState.OnBlockChanged like a block received from a
                // device.
                foreach (var block in ((WendyBaseInterface.Config.AbstractWendyConfig)(evt.Cfg)).ConfigContainer.AllBlocks.Select(x=>x.Item2))
                {
                    this.Context.OnStateMachineEvent(new OnBlockChangedEvent(block));                    
                }
               

            }
            else
            {
                var doc = new BsonParser.BsonDocument();
                WendyProfileModule.BasicMetaData.CardInfoMetaData.InitCardInfo(doc);
                PelraVia.DefaultDataDescriptions.VersionInfo.AddVersionInfo(doc);
                doc.SetElement("GUI.Online.C", false);
                doc.SetElement("GUI.ConfigState.C", (int)Device.ConfigState);
                // The number is concatenated in decimal, giving
                // "GUI.Notification.Config.Configuration.State.1.State".
                string prefix = "GUI.Notification.Config."+ "Configuration" + ".State." + 0x01 + ".State"; //0x01 = Unconfigured
                doc.SetElement(prefix + ".C", true);
                doc.SetElement("GUI.Notification.Config."+ "Configuration" + ".Text" + ".TT", "lblUnconfiguredMessageRC");
                Device.StatusRoot = statusParser.GetStatusTree("root", doc.Elements);
            }
            return this;
        }

        public override void EnterState()
        {
            Device.AtgSocket = null;
            Device.OnlineState = CommonDeviceInterface.Device.OnlineStateEnum.Virtual;
            // Posting the running configuration as an event lets OnRunningConfigChanged build the
            // status tree as soon as the state is entered.
            this.Context.OnStateMachineEvent(new OnRunningConfigChangedEvent(Device.RunningConfig));
        }
    }
}
