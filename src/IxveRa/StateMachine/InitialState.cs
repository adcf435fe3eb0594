/*
 * Starting state that waits for a key assignment and then picks the virtual or offline path. If a
 * running configuration is already loaded, its status metadata is first parsed into
 * Device.StatusRoot, so a status tree exists before either state is entered.
 */
using DravaRia.StateMaschine;
using GenericUIModule.ViewModels;
using BsonParser;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using VersionInfo = PelraVia.DefaultDataDescriptions.VersionInfo;
using CommonUIInterface.UiTaskHandler;
using CommonUIInterfaces.UiMessages;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.StatusParser;
using WendyBaseInterface;
using WendyProfileModule;

namespace IxveRa.StateMachine
{
    public class InitialState : WendyComCardBaseState
    {
        public AbstractState OnKeyAssigned(OnKeyAssignEvent evt)
        {
            if (Device.RunningConfig != null)
            {
                // this state is after startup of application with a loaded configuration
                try
                {
                    BsonDocument mdDoc = ProfileHelper.GetStatusMetaData(Device.RunningConfig.ConfigContainer);
                    VersionInfo.AddVersionInfo(mdDoc, "");
                    var parser = new WendyStatusParser();
                    Device.StatusRoot = parser.GetStatusTree("root", mdDoc.Elements);
                }
                catch
                {
                    // The failure is shown with a fixed message and not logged; the key still
                    // selects the next state below.
                    UiTaskHandler.DoInGUISync(() =>
                    {
                        Device.MsgProvider.ShowMsg(
                            Device.DisplayName,
                            "Unable to Load Running CFG",
                            ErrorLevelEnum.Error);
                    }, false);
                }
            }
            if (evt.Key.IsVirtual)
            {
                return new VirtualState();
            }
            return new OfflineState();
        }

        /// <summary>
        /// Nothing is started here; the machine waits for OnKeyAssigned.
        /// </summary>
        public override void EnterState()
        { }
    }
}
