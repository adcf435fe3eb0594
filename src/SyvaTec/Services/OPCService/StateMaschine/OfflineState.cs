/*
 * Drops the service's ATG socket, marks it Offline, and waits for a connection, which leads to
 * GetConfigState.
 */
using DravaRia.StateMaschine;
using CommonDeviceInterface.Device;
using WendyBaseInterface.StateMachine.StateMachineEvents;

namespace SyvaTec.Services.OPCService.StateMaschine
{
	public class OfflineState : AbstractOPCBaseState
	{
		public AbstractState OnConnection(OnConnectionEvent evt)
		{
			return new GetConfigState();
		}

		public override void EnterState()
		{
			Service.AtgSocket = null;
			Service.OnlineState = OnlineStateEnum.Offline;
		}
	}
}
