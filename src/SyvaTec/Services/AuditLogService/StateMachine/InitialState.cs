/*
 * Starting state: on key assignment it builds a status tree from any running config's UI node,
 * then moves to VirtualState for a virtual key and to OfflineState otherwise.
 */
using CommonDeviceInterface.Device;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using DravaRia.StateMaschine;
using WendyBaseInterface.StatusParser;

namespace SyvaTec.Services.AuditLogService.StateMachine
{
  internal class InitialState : AbstractAuditLogBaseState
  {
    public AbstractState OnKeyAssign(OnKeyAssignEvent evt)
    {
      var parser = new WendyStatusParser();
      var uiNode = Service.RunningConfig?.ConfigBson.GetElement("UI") as BsonParser.BsonNode;
      if (uiNode != null) {
        Service.StatusRoot = parser.GetStatusTree("root", uiNode.Elements);
      }

      if (evt.Key.IsVirtual) {
        return new VirtualState();
      }
      else {
        return new OfflineState();
      }
    }

    /// <summary>
    /// Nothing happens on entry; all work waits for OnKeyAssign.
    /// </summary>
    public override void EnterState()
    {
    }
  }
}
