/*
 * Waits for a key assignment. It builds a status tree from the UI node of any existing running
 * config, then chooses VirtualState for a virtual key and OfflineState otherwise.
 */
using DravaRia.StateMaschine;
using BsonParser;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.StatusParser;

namespace SeldaRen.Services.SNTPService.StateMaschine
{
  public class InitialState : AbstractSNTPBaseState
  {
    public AbstractState OnKeyAssign(OnKeyAssignEvent evt)
    {
      var wsp = new WendyStatusParser();
      if (Service.RunningConfig?.ConfigBson.GetElement("UI") is BsonNode ele)
        Service.StatusRoot = wsp.GetStatusTree("root", ele.Elements);

      return evt.Key.IsVirtual ? new VirtualState() : new OfflineState();
    }

    public override void EnterState()
    {
    }
  }
}
