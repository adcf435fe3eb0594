/*
 * On entry, collects the status blocks the status tree needs, sorts and deduplicates them, then
 * registers for updates on one block at a time. Each registration result comes back through
 * BlockChangedRegistered as an event, and the success handler sends the next request, so
 * currentStep walks the list until it runs out and the machine moves to NormalState. A failure
 * steps back and retries, and repeated failures mark the block malformed and skip it. A disconnect
 * leads to OfflineState and an active-connection change to RackingState.
 */
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using CommonServiceLocator;
using System.Linq;
using System.Collections.Generic;
using System;
using DravaRia;
using WendyBaseInterface.WendySystem;
using WendyBaseInterface.StateMachine;
using log4net;
using WendyBaseInterface.StateMachine.StateMachineEvents;

namespace SeldaRen.StateMachine
{
    internal class RegisterForBlockChangesState : WendySystemBaseState
    {
        #region Private properties

        private List<BlockAddress> _neededStatusBlocks = new List<BlockAddress>();
        #endregion

        #region Public functions

        #region Connection states

        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OfflineState();
        }
        #endregion

        #region state machine execution

        #region from online

        #region TCP

        /// <summary>
        /// Serves both as the start, from the event EnterState posts, and as the continuation after
        /// each success. With two blocks, step 0 registers block 0 and becomes 1, then step 1
        /// registers block 1 and becomes 2. The next success event finds 2 not below 2 and returns
        /// NormalState.
        /// </summary>
        public AbstractState OnBlockChangedRegistered(OnBlockChangedRegisteredEvent evt)
        {
            if (currentStep < _neededStatusBlocks.Count)
            {
                SystemDevice.EnhancedDataExechange.RegisterBlockUpdateAsync(_neededStatusBlocks[currentStep].Component, _neededStatusBlocks[currentStep].Index, BlockChangedRegistered);
                currentStep++;
                ErrorCnt = 0;
                return this;
            }

            return new NormalState();
        }

        public AbstractState OnBlockChangedRegisteredFailed(OnBlockChangedRegisteredFailedEvent evt)
        {
            //rollback for current step - or repeat
            currentStep--;
            // currentStep was advanced after the failed request was sent, so stepping back points
            // at that block again; the clamp keeps it from going below zero.
            if (currentStep < 0)
                currentStep = 0;
            ErrorCnt++;

            // ErrorCnt values 1 to 3 retry the same block. The fourth consecutive failure posts a
            // MalformedBlock change for it, advances past it and posts a success event, so the
            // sequence goes on with the next block.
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
                SystemDevice.EnhancedDataExechange.RegisterBlockUpdateAsync(_neededStatusBlocks[currentStep].Component, _neededStatusBlocks[currentStep].Index, BlockChangedRegistered);
                currentStep++;
                return this;
            }

            return new NormalState();
        }

        private void BlockChangedRegistered(Exception ex)
        {
            if (ex == null)
                Context.OnStateMachineEvent(new OnBlockChangedRegisteredEvent());
            else
                Context.OnStateMachineEvent(new OnBlockChangedRegisteredFailedEvent(ex));
        }


        #endregion

        #endregion

        #endregion
        public AbstractState OnActiveConnectionChanged(Events.ActiveConnectionChangedEvt evt)
        {
            return new RackingState();
        }

        public override void EnterState()
        {
            SystemDevice.OnlineState = CommonDeviceInterface.Device.OnlineStateEnum.Online;

            //init step counter
            IEnumerable<BlockAddress> needed = new List<BlockAddress>();
            // Without a status root the list stays empty, and the first posted event goes straight
            // to NormalState.
            if (SystemDevice.StatusRoot != null)
                needed = WendyBaseInterface.StatusParser.NeededBlockHelper.GetNeededBlocksInactive(SystemDevice.StatusRoot);
            BlockAddress prev = null;
            _neededStatusBlocks.Clear();
            // The sort key puts the component above the index, so component 1, index 2 gives 258;
            // comparing each item only with the previous one drops repeats that end up adjacent.
            foreach (BlockAddress b in needed.OrderBy(x => (x._Component << 8) + x._Index))
                if (!b.Equals(prev))
                {
                    prev = b;
                    _neededStatusBlocks.Add(b);
                }
            currentStep = 0;
            Context.OnStateMachineEvent(new OnBlockChangedRegisteredEvent());
        }

        #endregion
        private int currentStep;
        private int ErrorCnt;
    }
}
