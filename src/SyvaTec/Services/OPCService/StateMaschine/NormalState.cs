/*
 * Marks the service Online and watches the base class's _blockAddresses. It returns to
 * GetConfigState when one of those blocks changes revision compared with the running config, when
 * one is removed, or when a config is sent. A disconnection leads to OfflineState.
 */
using System.Linq;
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using PelraVia.GeneratedCode;
using CommonDeviceInterface.Device;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.StatusParser;

namespace SyvaTec.Services.OPCService.StateMaschine
{
	public class NormalState : AbstractOPCBaseState
	{
		public AbstractState OnDisconnection(OnDisconnectionEvent evt)
		{
			return new OfflineState();
		}

		public AbstractState OnConfigSend(OnConfigSendEvent evt)
		{
			return new GetConfigState();
		}

		public override void EnterState()
		{
			Service.OnlineState = OnlineStateEnum.Online;
		}

		public override AbstractState OnBlockChanged(OnBlockChangedEvent evt)
		{
			AbstractBlock blk = evt.Block;
			BlockAddress<NetworkServiceCfg> addr = _blockAddresses.FirstOrDefault(x => x == blk.Address);
			if (addr != null)
			{
				// A missing service or running config also forces a reload. For example, running
				// revision 3 against reported revision 4 goes to GetConfigState, while equal
				// revisions fall through to the base handler.
				if (Service?.RunningConfig == null || Service.RunningConfig.ConfigContainer.GetBlock(addr).Revision != blk.Revision)
				{
					return new GetConfigState();
				}
			}

			return base.OnBlockChanged(evt);
		}

		public AbstractState OnBlockRemoved(OnBlockRemovedEvent evt)
		{
			// Removal of a block that is not in _blockAddresses leaves the state unchanged.
			if (_blockAddresses.Any(address => address == new BlockAddress(evt.Component, evt.Index)))
			{
				return new GetConfigState();
			}

			return this;
		}
	}
}
