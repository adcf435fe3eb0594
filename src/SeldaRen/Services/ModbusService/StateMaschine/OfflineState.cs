/*
 * Disconnected state. Entering it drops the socket and marks the service offline with no sync
 * status. A new connection restarts at config reading.
 */
using DravaRia.StateMaschine;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using CommonDeviceInterface.Device;
using WendyBaseInterface;

namespace SeldaRen.Services.ModbusService.StateMaschine
{
  public class OfflineState : AbstractModbusBaseState
  {

    public AbstractState OnConnection(OnConnectionEvent evt)
    {
      return new GetConfigState();
    }

    public override void EnterState()
    {
      Service.AtgSocket = null;
      Service.OnlineState = OnlineStateEnum.Offline;
      Service.SyncState = ModbusSyncState.NA;
    }
  }
}
