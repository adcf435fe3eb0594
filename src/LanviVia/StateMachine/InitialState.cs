/*
 * On key assignment, a virtual key leads to VirtualState. Otherwise, if the device has a running
 * configuration, its status metadata gets version info and is parsed into the device's status
 * tree. A parse or load failure shows an error on the GUI thread. Both paths then go to the
 * offline state.
 */
using DravaRia.StateMaschine;
using PelraVia.DefaultDataDescriptions;
using BsonParser;
using CommonDeviceInterface.Device;
using CommonUIInterface.UiTaskHandler;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.StatusParser;
using WendyProfileModule;

namespace LanviVia.StateMachine
{
    public class InitialState : WendyTempProcBaseState
    {
        public InitialState()
        { }

        public AbstractState OnKeyAssign(OnKeyAssignEvent evt)
        {
            if (evt.Key.IsVirtual)
            {
                return new VirtualState();
            }

            if (Device.RunningConfig != null)
            {
                // Any exception leaves StatusRoot unassigned by this call.
                try
                {
                    BsonDocument doc = ProfileHelper.GetStatusMetaData(Device.RunningConfig.ConfigContainer);
                    VersionInfo.AddVersionInfo(doc, "");
                    WendyStatusParser parser = new WendyStatusParser();
                    Device.StatusRoot = parser.GetStatusTree("root", doc.Elements);
                }
                catch
                {
                    // The message is shown synchronously on the GUI thread before the state
                    // changes.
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
