/*
 * Marks the service offline and drops its socket on entry, then waits for a connection event,
 * which restarts the cycle at GetConfigState.
 */
using DravaRia.StateMaschine;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using SeldaRen.Services.SnapshotService.Profile.Groups;

namespace SeldaRen.Services.SnapshotService.StateMaschine;

public class OfflineState : AbstractSnapshotBaseState
{
    public AbstractState OnConnection(OnConnectionEvent evt)
    {
        return new GetConfigState();
    }

    public override void EnterState()
    {
        Service.AtgSocket = null;
        Service.OnlineState = CommonDeviceInterface.Device.OnlineStateEnum.Offline;
    }
}
