/*
 * First state of the Modbus service state machine. When a key is assigned, it builds the status
 * tree and moves on.
 */
using DravaRia.StateMaschine;
using BsonParser;
using GenericUIModule.ViewModels;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.StatusParser;
using WendyBaseInterface;

namespace SeldaRen.Services.ModbusService.StateMaschine
{
  public class InitialState : AbstractModbusBaseState
  {

    public AbstractState OnKeyAssign(OnKeyAssignEvent evt)
    {
      WendyStatusParser statusParser = new WendyStatusParser();

      // Without a running config or a UI element, StatusRoot keeps its previous value.
      BsonNode uiElt = Service.RunningConfig?.ConfigBson.GetElement("UI") as BsonNode;
      if (uiElt != null)
        Service.StatusRoot = statusParser.GetStatusTree("root", uiElt.Elements);
      
      // Virtual keys go straight to VirtualState; the others wait offline for a connection.
      if (evt.Key.IsVirtual)
        return new VirtualState();
      else
        return new OfflineState();
    }
    
    public override void EnterState()
    {
    }
  }
}
