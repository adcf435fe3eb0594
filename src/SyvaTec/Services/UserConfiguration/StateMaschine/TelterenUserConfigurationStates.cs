/*
 * Defines the concrete states of the user-configuration machine. InitialState branches on the
 * assigned key to VirtualState or OfflineState. A connection starts InitialLoadConfigState, which
 * leads to RegisterForBlockChangesState and from there to NormalState.
 * RegisterForBlockChangesState registers its block addresses one at a time, and each asynchronous
 * completion raises the event that starts the next registration. A disconnection in the loading,
 * registering or normal states returns to OfflineState, which clears the socket and the user list.
 */
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using CommonDeviceInterface.Device;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using System.Linq;
using System;
using System.Collections.Generic;
using PelraVia.GeneratedCode;

namespace SyvaTec.Services.UserConfiguration.StateMaschine
{
    public class UpdateConfigState : AbstractUpdateConfigState {

        public override AbstractState NextStateIfSuccessful { 
            get {
                return new NormalState();
            }
        }
    }

    public class InitialLoadConfigState : AbstractUpdateConfigState
    {
        public override AbstractState NextStateIfSuccessful {
            get {
                return new RegisterForBlockChangesState();
            }
        }
    }

    public class InitialState : AbstractUserConfigurationBaseState
    {
        public AbstractState OnKeyAssign(OnKeyAssignEvent evt)
        {
            // Virtual keys never connect; VirtualState only sets the status and keeps the
            // inherited block handling.
            if (evt.Key.IsVirtual)
            {
                return new VirtualState();
            }
            else
            {
                return new OfflineState();
            }
        }

        public override void EnterState()
        {
        }
    };

    public class NormalState : AbstractUserConfigurationBaseState
    {
        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OfflineState();
        }

        public AbstractState OnUpdateRequested(OnUpdateRequestedEvent evt)
        {
            return this;
        }

        public override void EnterState()
        {
            Service.State = StateEnum.Idle;
        }
    };

    public class OfflineState : AbstractUserConfigurationBaseState
    {
        public AbstractState OnConnection(OnConnectionEvent evt)
        {
            return new InitialLoadConfigState();
        }

        public override void EnterState()
        {
            Service.AtgSocket = null;
            Service.State = StateEnum.Offline;
            Service.Users = null;
        }
    };

    public class RegisterForBlockChangesState : AbstractUserConfigurationBaseState
    {
        /// <summary>
        /// Sorted, de-duplicated addresses to register, rebuilt on each entry into the state.
        /// </summary>
        private readonly List<BlockAddress> _neededStatusBlocks = new List<BlockAddress>();
        /// <summary>
        /// Index of the next address to register; it is incremented as soon as a request is sent,
        /// so on failure it points one past the address that failed.
        /// </summary>
        private int currentStep;
        /// <summary>
        /// Consecutive failures of the current address; it is reset after each successful
        /// registration or skip.
        /// </summary>
        private int ErrorCnt;

        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OfflineState();
        }

        public AbstractState OnBlockChangedRegistered(OnBlockChangedRegisteredEvent evt)
        {
            // Each success event sends the next request. When currentStep reaches the count, every
            // address has been handled and the machine goes to NormalState. With two addresses:
            // the entry event sends index 0, the first success sends index 1, and the second
            // success moves on.
            if (currentStep < _neededStatusBlocks.Count)
            {
                Service.EnhancedDataExechange.RegisterBlockUpdateAsync(_neededStatusBlocks[currentStep].Component,
                                                               _neededStatusBlocks[currentStep].Index,
                                                               BlockChangedRegistered);
                currentStep++;
                ErrorCnt = 0;
                return this;
            }
            return new NormalState();
        }

        public AbstractState OnBlockChangedRegisteredFailed(OnBlockChangedRegisteredFailedEvent evt)
        {
            // Steps back to the address that failed so it is retried; the clamp keeps the index at
            // 0 or above.
            currentStep--;
            if (currentStep < 0)
            {
                currentStep = 0;
            }
            ErrorCnt++;
            // On the fourth consecutive failure the address is given up. A MalformedBlock for it
            // is passed through OnBlockChanged into the status tree, the step moves past it, and a
            // success event continues with the remaining addresses.
            if (ErrorCnt > 3)
            {
                Context.OnStateMachineEvent(new OnBlockChangedEvent(
                    new MalformedBlock("")
                    {
                        ComponentAddr = _neededStatusBlocks[currentStep].Component,
                        Index = _neededStatusBlocks[currentStep].Index,
                    }));
                currentStep++;
                Context.OnStateMachineEvent(new OnBlockChangedRegisteredEvent());
                ErrorCnt = 0;
                return this;
            }

            if (currentStep < _neededStatusBlocks.Count)
            {
                Service.EnhancedDataExechange.RegisterBlockUpdateAsync(_neededStatusBlocks[currentStep].Component,
                                                               _neededStatusBlocks[currentStep].Index,
                                                               BlockChangedRegistered);
                currentStep++;
                return this;
            }
            else
            {
                return new NormalState();
            }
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
            currentStep = 0;
            Service.State = StateEnum.Busy;
            BlockAddress[] _neededStatusBlocksSrc = new []
            {
                new BlockAddress(0x4, 0x15),
                new BlockAddress(0xa, 0x1),

            };

            // get/remove possible doubles
            BlockAddress prevBlk = null;
            _neededStatusBlocks.Clear();
            // The key is component * 256 + index, so (0x4, 0x15) gives 1045 and (0xa, 0x1) gives
            // 2561. Sorting puts equal addresses next to each other, and any address that Equals
            // its predecessor is skipped.
            foreach (var blk in _neededStatusBlocksSrc.OrderBy(x => (x._Component << 8) + x._Index))
            {
                if (!blk.Equals(prevBlk))
                {
                    prevBlk = blk;
                    _neededStatusBlocks.Add(blk);
                }
            }
            // Starts the registration chain; OnBlockChangedRegistered treats this first event like
            // a completed registration.
            Context.OnStateMachineEvent(new OnBlockChangedRegisteredEvent());
        }
    }

    public class VirtualState : AbstractUserConfigurationBaseState
    {
        public override void EnterState() {
            Service.State = StateEnum.Virtual;
        }
    }

}
