/*
 * Registers for updates on a computed list of status blocks, one block at a time, using events
 * that drive the next step. EnterState marks the device online and picks addresses based on
 * connection quality. It then sorts them, drops consecutive repeats, resets the step and raises
 * the first registered event. Each registered event requests the block at currentStep and
 * advances. The async callback raises either a registered or a failed event, so each request waits
 * for the previous one to complete. When all blocks are done, the next event moves to
 * NormalState(true). Disconnect events leave the sequence at any point.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using CommonDeviceInterface.Device;
using WendyBaseInterface;
using WendyBaseInterface.Config;
using WendyBaseInterface.StateMachine;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.StatusParser;
namespace LanviVia.StateMachine
{
    public class RegisterForOptionalBlockChangesState : WendyTempProcBaseState
    {

        /// <summary>
        /// currentStep is the index of the next block to request. After a request for block k is
        /// sent, it holds k + 1.
        /// </summary>
        private int currentStep;
        /// <summary>
        /// Counts consecutive failures for the current block. It is reset after every successful
        /// step and after a block is given up.
        /// </summary>
        private int ErrorCnt;
        List<BlockAddress> _neededStatusBlocks = new List<BlockAddress>();

        public RegisterForOptionalBlockChangesState()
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

        public AbstractState OnBlockChangedRegistered(OnBlockChangedRegisteredEvent evt)
        {
            // The first call after EnterState has currentStep 0 and requests block 0. An empty
            // list goes straight to NormalState(true).
            if (currentStep < _neededStatusBlocks.Count)
            {
                Device.EnhancedDataExechange.RegisterBlockUpdateAsync(_neededStatusBlocks[currentStep].Component, _neededStatusBlocks[currentStep].Index, BlockChangedRegistered);
                currentStep++;
                ErrorCnt = 0;
                return this;
            }
            else
            {
                return new NormalState(true);
            }
        }

        public AbstractState OnBlockChangedRegisteredFailed(OnBlockChangedRegisteredFailedEvent evt)
        {
            // Steps back to the block that just failed. The clamp keeps the index at 0 or above.
            currentStep--;
            if (currentStep < 0)
            {
                currentStep = 0;
            }
            ErrorCnt++;
            // The fourth consecutive failure gives up on the block: the first attempt plus three
            // retries. A MalformedBlock event is raised for that block, the step moves past it,
            // and a registered event continues with the next block.
            if (ErrorCnt > 3)
            {
                Context.OnStateMachineEvent(new OnBlockChangedEvent(new MalformedBlock("") { ComponentAddr = _neededStatusBlocks[currentStep].Component, Index = _neededStatusBlocks[currentStep].Index }));
                currentStep++;
                Context.OnStateMachineEvent(new OnBlockChangedRegisteredEvent());
                ErrorCnt = 0;
                return this;
            }
            if (currentStep < _neededStatusBlocks.Count)
            {
                Device.EnhancedDataExechange.RegisterBlockUpdateAsync(_neededStatusBlocks[currentStep].Component, _neededStatusBlocks[currentStep].Index, BlockChangedRegistered);
                currentStep++;
                return this;
            }
            else
            {
                return new NormalState(true);
            }
        }

        /// <summary>
        /// Completion callback for RegisterBlockUpdateAsync. It turns a null exception into a
        /// success event and any other exception into a failure event.
        /// </summary>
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
            Device.OnlineState = OnlineStateEnum.Online;
            IEnumerable<BlockAddress> blockAddresses = new List<BlockAddress>();
            if (Device.StatusRoot != null)
            {
                IEnumerable<BlockAddress> neededAvailable = NeededBlockHelper.GetNeededBlocksActive(Device.StatusRoot);
                IEnumerable<BlockAddress> neededUnAvailable = NeededBlockHelper.GetNeededBlocksInactive(Device.StatusRoot);
                // Without a socket the connection is treated as FullConnectivity.
                ConnectionQualityEnum con = Device.AtgSocket != null ? Device.AtgSocket.ConnectionQuality : ConnectionQualityEnum.FullConnectivity;
                // FullConnectivity registers active blocks not in the inactive set.
                // LimitedConnectivity registers only inactive blocks. Any other quality, or a null
                // StatusRoot, leaves the list empty.
                switch (con)
                {

                    //Register only for active channels if disabled channels are read only after reconnect.
                    case ConnectionQualityEnum.FullConnectivity:
                        blockAddresses = neededAvailable.Except(neededUnAvailable);
                        break;
                    //Register for inactive channels if they are not read on startup to be able to detect them becoming available
                    case ConnectionQualityEnum.LimitedConnectivity:
                        blockAddresses = neededUnAvailable;
                        break;                  default:
                        break;
                }
            }


            BlockAddress lastItem = null;
            _neededStatusBlocks.Clear();
            // The sort key places the component above the index. Component 2 with index 5 gives (2
            // << 8) + 5 = 517. Only repeats next to each other in this order are dropped.
            foreach (var item in blockAddresses.OrderBy(x => (x._Component << 8) + x._Index))
            {
                if (!item.Equals(lastItem))
                {
                    lastItem = item;
                    _neededStatusBlocks.Add(item);
                }
            }
            currentStep = 0;
            // Resetting currentStep and raising this event starts the registration chain at block
            // 0.
            Context.OnStateMachineEvent(new OnBlockChangedRegisteredEvent());

        }

    }
}
