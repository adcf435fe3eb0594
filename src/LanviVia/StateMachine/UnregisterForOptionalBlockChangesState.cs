/*
 * Unregisters update notifications for a computed list of status blocks, one block at a time,
 * through event-driven steps. EnterState builds the list the same way the registration state does.
 * It marks the device online, picks blocks based on connection quality, sorts them and drops
 * consecutive repeats, then raises the first unregistered event. Each success event requests the
 * next block. The async callback raises a success or failure event. After the last block, the
 * state moves to NormalState(false). Unlike registration, a block that keeps failing is skipped
 * without raising any block event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using CommonDeviceInterface.Device;
using Prism.Events;
using WendyBaseInterface;
using WendyBaseInterface.Config;
using WendyBaseInterface.StateMachine;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.StatusParser;
namespace LanviVia.StateMachine
{
    public class UnregisterForOptionalBlockChangesState : WendyTempProcBaseState
    {
        /// <summary>
        /// Index of the next block to request. After a request for block k is sent, it holds k + 1.
        /// </summary>
        private int currentStep = 0;
        private int ErrorCnt = 0;
        List<BlockAddress> _neededStatusBlocks = new List<BlockAddress>();
        public UnregisterForOptionalBlockChangesState()
        {

        }
        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OffineState();
        }

        public AbstractState OnWaitDisconnection(OnWaitDisconnectionEvent evt)
        {
            return new WaitDisconnectState();
        }

        public AbstractState OnBlockChangedUnregistered(OnBlockChangedUnregisteredEvent evt)
        {
            // An empty list goes directly to NormalState(false) on the first event.
            if (currentStep < _neededStatusBlocks.Count)
            {
                Device.EnhancedDataExechange.UnRegisterBlockUpdateAsync(_neededStatusBlocks[currentStep].Component, _neededStatusBlocks[currentStep].Index, BlockChangedUnRegistered);
                currentStep++;
                ErrorCnt = 0;
                return this;
            }
            else
            {
                return new NormalState(false);
            }
        }

        public AbstractState OnBlockChangedUnregisteredFailed(OnBlockChangedUnregisteredFailedEvent evt)
        {
            // Steps back to the block that failed, so it can be requested again.
            currentStep--;
            ErrorCnt++;
            // On the fourth consecutive failure, the step moves past the block and the chain
            // continues with the next one. ErrorCnt is reset for that block.
            if (ErrorCnt > 3)
            {
                currentStep++;
                Context.OnStateMachineEvent(new OnBlockChangedUnregisteredEvent());
                ErrorCnt = 0;
                return this;
            }
            if (currentStep < _neededStatusBlocks.Count)
            {
                Device.EnhancedDataExechange.UnRegisterBlockUpdateAsync(_neededStatusBlocks[currentStep].Component, _neededStatusBlocks[currentStep].Index, BlockChangedUnRegistered);
                currentStep++;
                return this;
            }
            else
            {
                return new NormalState(false);
            }
        }

        /// <summary>
        /// Completion callback for UnRegisterBlockUpdateAsync. A null exception means success, and
        /// anything else becomes a failure event.
        /// </summary>
        private void BlockChangedUnRegistered(Exception ex)
        {
            if (ex == null)
            {
                Context.OnStateMachineEvent(new OnBlockChangedUnregisteredEvent());
            }
            else
            {
                Context.OnStateMachineEvent(new OnBlockChangedUnregisteredFailedEvent(ex));
            }
        }

        public override void EnterState()
        {
            Device.OnlineState = OnlineStateEnum.Online;
            IEnumerable<BlockAddress> blockAddresses = new List<BlockAddress>();
            if (Device.StatusRoot != null)
            {
                IEnumerable<BlockAddress> neededAvailable = NeededBlockHelper.GetNeededBlocksActive(Device.StatusRoot);
                IEnumerable<BlockAddress> neededUnAvailable = NeededBlockHelper.GetNeededBlocksInactive(Device.StatusRoot);
                ConnectionQualityEnum con = Device.AtgSocket != null ? Device.AtgSocket.ConnectionQuality : ConnectionQualityEnum.FullConnectivity;
                // FullConnectivity selects active blocks minus inactive ones. LimitedConnectivity
                // selects only inactive ones. Other values, or a null StatusRoot, give no blocks.
                switch (con)
                {

                    //Register only for active channels if disabled channels are read only after reconnect.
                    case ConnectionQualityEnum.FullConnectivity:
                        blockAddresses = neededAvailable.Except(neededUnAvailable);
                        break;
                    //Register for inactive channels if they are not read on startup to be able to detect them becoming available
                    case ConnectionQualityEnum.LimitedConnectivity:
                        blockAddresses = neededUnAvailable;
                        break;
                    default:
                        break;
                }
            }

            BlockAddress lastItem = null;
            _neededStatusBlocks.Clear();
            // The sort key is (component << 8) + index, so component 1 with index 3 sorts as 259.
            // Only repeats next to each other are dropped.
            foreach (var item in blockAddresses.OrderBy(x => (x._Component << 8) + x._Index))
            {
                if (!item.Equals(lastItem))
                {
                    lastItem = item;
                    _neededStatusBlocks.Add(item);
                }
            }
            currentStep = 0;
            // Starts the chain: the handler requests block 0 first.
            Context.OnStateMachineEvent(new OnBlockChangedUnregisteredEvent());

        }

    }
}
