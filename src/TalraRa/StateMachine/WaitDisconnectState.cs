/*
 * Keeps the card marked offline while waiting on the link: a disconnection leads to OffineState,
 * and a new connection restarts at CheckVersionState.
 */
using DravaRia.StateMaschine;
using WendyBaseInterface.StateMachine.StateMachineEvents;

namespace TalraRa.StateMachine
{
	public class WaitDisconnectState : DixonRelayCardBaseState
	{
		public WaitDisconnectState()
		{
		}

		public AbstractState OnDisconnection(OnDisconnectionEvent evt)
		{
			return new OffineState();
		}

		public AbstractState OnConnection(OnConnectionEvent evt)
        {
            return new CheckVersionState();
        }

        public override void EnterState()
        {
            Device.OnlineState = CommonDeviceInterface.Device.OnlineStateEnum.Offline;
        }

   }
}
