/*
 * Registers the service for change notifications on every needed status block, one block at a
 * time. EnterState builds a sorted list without duplicates and fires the first
 * OnBlockChangedRegisteredEvent. Each success event starts the next asynchronous registration,
 * whose callback raises either a success or a failure event. Once the list is used up, the state
 * moves to NormalState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using CommonDeviceInterface.Device;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.StatusParser;

namespace SyvaTec.Services.OPCService.StateMaschine
{
	internal class RegisterForBlockChangesState : AbstractOPCBaseState
	{
		/// <summary>
		/// Index of the next block to register; it is already advanced past a block whose
		/// registration is still pending.
		/// </summary>
		private int currentStep;
		private readonly List<BlockAddress> _neededStatusBlocks = new List<BlockAddress>();
		/// <summary>
		/// Counts failures since the last success event; it is reset on success or when a block is
		/// skipped.
		/// </summary>
		private int ErrorCnt = 0;

		public RegisterForBlockChangesState()
		{
		}

		public AbstractState OnDisconnection(OnDisconnectionEvent evt)
		{
			return new OfflineState();
		}

		public AbstractState OnConfigSend(OnConfigSendEvent evt)
		{
			return new GetConfigState();
		}

		public AbstractState OnBlockChangedRegistered(OnBlockChangedRegisteredEvent evt)
		{
			// With three blocks, success events 1 to 3 register indices 0 to 2, and the fourth
			// success event moves to NormalState.
			if (currentStep < _neededStatusBlocks.Count)
			{
				Service.EnhancedDataExechange.RegisterBlockUpdateAsync(_neededStatusBlocks[currentStep].Component, _neededStatusBlocks[currentStep].Index, BlockChangedRegistered);
				currentStep++;
                ErrorCnt = 0;
				return this;
			}

			return new NormalState();
		}

		public AbstractState OnBlockChangedRegisteredFailed(OnBlockChangedRegisteredFailedEvent evt)
		{
			// Steps back to the block whose registration just failed, so it is retried.
			currentStep--;
			if (currentStep < 0)
			{
				currentStep = 0;
			}

            ErrorCnt++;
			// After the fourth failure in a row, a MalformedBlock with the failed block's address
			// is sent as a changed block, the block is skipped, and a success event continues with
			// the next one.
			if (ErrorCnt > 3)
			{
				// mocking the failed block to let the statemachine notify the block's component
				Context.OnStateMachineEvent(new OnBlockChangedEvent(new MalformedBlock("")
				{
					ComponentAddr = _neededStatusBlocks[currentStep].Component,
					Index = _neededStatusBlocks[currentStep].Index
				}));
				currentStep++;
				Context.OnStateMachineEvent(new OnBlockChangedRegisteredEvent());
				ErrorCnt = 0;
				return this;
			}

			if (currentStep < _neededStatusBlocks.Count)
			{
				Service.EnhancedDataExechange.RegisterBlockUpdateAsync(_neededStatusBlocks[currentStep].Component, _neededStatusBlocks[currentStep].Index, BlockChangedRegistered);
				currentStep++;
				return this;
			}

			return new NormalState();
		}

		private void BlockChangedRegistered(Exception ex)
		{
			if (ex == null)
			{
				Context.OnStateMachineEvent(new OnBlockChangedRegisteredEvent());
			}
			else
			{
				Context.OnStateMachineEvent(new OnBlockChangedRegisteredFailedEvent(ex));
			}
		}

		public override void EnterState()
		{
			Service.OnlineState = OnlineStateEnum.Pending;

			IEnumerable<BlockAddress> neededBlocks = new List<BlockAddress>();
			if (Service.StatusRoot != null)
			{
				neededBlocks = NeededBlockHelper.GetNeededBlocksInactive(Service.StatusRoot);
			}

			// Inactive blocks from the status tree, when one exists, plus the base class's
			// configuration block addresses.
			IEnumerable<BlockAddress> allNeededStatusBlocks = neededBlocks.Concat(_blockAddresses);

			BlockAddress prevBlock = null;
			_neededStatusBlocks.Clear();
			// Sorting by (component << 8) + index puts equal addresses next to each other, so
			// comparing with the previous address removes duplicates; for example, component 2
			// with index 5 sorts as 517.
			foreach (BlockAddress addr in allNeededStatusBlocks.OrderBy(x => (x._Component << 8) + x._Index))
			{
				if (addr.Equals(prevBlock))
				{
					continue;
				}

				prevBlock = addr;
				_neededStatusBlocks.Add(addr);
			}

			currentStep = 0;
			Context.OnStateMachineEvent(new OnBlockChangedRegisteredEvent());
		}
	}
}
