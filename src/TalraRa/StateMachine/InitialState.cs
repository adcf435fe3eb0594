using DravaRia.StateMaschine;
using PelraVia.DefaultDataDescriptions;
using BsonParser;
using CommonDeviceInterface.Device;
using CommonUIInterface.UiTaskHandler;
using WendyBaseInterface.Config;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.StatusParser;
using WendyProfileModule;

namespace TalraRa.StateMachine
{
    /// <summary>
    /// Waits for a key; a virtual key leads to VirtualState, any other key to OffineState, after
    /// building a status tree from the metadata of a stored running configuration if one exists.
    /// </summary>
    public class InitialState : DixonRelayCardBaseState
    {
        public InitialState()
        { }

        public AbstractState OnKeyAssign(OnKeyAssignEvent evt)
        {
            if (evt.Key.IsVirtual)
            {
                return new VirtualState();
            }

            if (Device.RunningConfig is WendyRelayConfig cfg)
            {
                try
                {
                    BsonDocument doc = ProfileHelper.GetStatusMetaData(cfg.MetaContainer);
                    VersionInfo.AddVersionInfo(doc, "");
                    WendyStatusParser parser = new WendyStatusParser();
                    Device.StatusRoot = parser.GetStatusTree("root", doc.Elements);
                }
                catch
                {
                    // A broken stored configuration only shows a message; the device still goes
                    // offline normally.
                    UiTaskHandler.DoInGUISync(() => Device.MsgProvider.ShowMsg(Device.DisplayName, "Unable to Load Running CFG", CommonUIInterfaces.UiMessages.ErrorLevelEnum.Error));
                }
            }
            return new OffineState();
        }

        public override void EnterState()
        {
            Device.OnlineState = OnlineStateEnum.KeyRead;
        }
    }
}
