/*
 * Registers for update notifications on each needed status block, one at a time, and then switches
 * to NormalState. EnterState builds a sorted, deduplicated block list and fires the first
 * OnBlockChangedRegisteredEvent. Each registration callback raises a success or failure event,
 * which either registers the next block or retries the current one. A block that fails more than
 * three times in a row is reported as malformed and skipped. A disconnection leads to
 * OfflineState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.StatusParser;

namespace SyvaTec.Services.AuditLogService.StateMachine
{
    internal class RegisterForBlockChangesState :
        AbstractAuditLogBaseState
    {
        /// <summary>
        /// Index of the next block to register, one past the block whose request is in flight.
        /// </summary>
        private int _currentStep;
        private int _errorCount;
        private readonly List<BlockAddress> _neededStatusBlocks = new List<BlockAddress>();

        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OfflineState();
        }

        public AbstractState OnBlockChangedRegistered(OnBlockChangedRegisteredEvent evt)
        {
            // Example with two blocks: entering registers block 0 and sets step 1. A success
            // registers block 1 and sets step 2. The next success finds step equal to count and
            // returns NormalState.
            if (_currentStep < _neededStatusBlocks.Count)
            {
                Service.EnhancedDataExechange.RegisterBlockUpdateAsync(_neededStatusBlocks[_currentStep].Component,
                    _neededStatusBlocks[_currentStep].Index, BlockChangedRegistered);
                _currentStep++;
                _errorCount = 0;
                return this;
            }

            return new NormalState();
        }

        public AbstractState OnBlockChangedRegisteredFailed(OnBlockChangedRegisteredFailedEvent evt)
        {
            // Steps back to the block that just failed, clamped at 0.
            _currentStep--;

            if (_currentStep < 0)
                _currentStep = 0;

            _errorCount++;

            // On the fourth consecutive failure the block is reported as malformed and skipped. A
            // success event is then raised to go on with the next block.
            if (_errorCount > 3)
            {
                Context.OnStateMachineEvent(new OnBlockChangedEvent(new MalformedBlock(string.Empty)
                {
                    ComponentAddr = _neededStatusBlocks[_currentStep].Component,
                    Index = _neededStatusBlocks[_currentStep].Index
                }));
                _currentStep++;
                Context.OnStateMachineEvent(new OnBlockChangedRegisteredEvent());
                _errorCount = 0;
                return this;
            }

            if (_currentStep < _neededStatusBlocks.Count)
            {
                Service.EnhancedDataExechange.RegisterBlockUpdateAsync(_neededStatusBlocks[_currentStep].Component,
                    _neededStatusBlocks[_currentStep].Index, BlockChangedRegistered);
                _currentStep++;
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

        public override void EnterState()
        {
            IEnumerable<BlockAddress> neededBlocksEx = new List<BlockAddress>();

            if (Service.StatusRoot != null)
            {
                neededBlocksEx = NeededBlockHelper.GetNeededBlocksInactive(Service.StatusRoot);
            }

            var neededBlocks = neededBlocksEx.Append(_serviceConfigBlockAddr);

            //1. deduplicate
            //2. sort
            //3. iterate in sorted order

            BlockAddress last = null;

            _neededStatusBlocks.Clear();
            // The sort key puts the component in the high byte: component 11, index 45 gives
            // 11*256+45 = 2861. Equal addresses end up adjacent, so comparing each entry with the
            // last kept one removes duplicates.
            foreach (var a in neededBlocks.OrderBy(x => (x._Component << 8) + x.Index))
            {
                if (!a.Equals(last)) // already sorted, but deduplication is easier this way
                {
                    last = a;
                    _neededStatusBlocks.Add(a);
                }
            }

            _currentStep = 0;
            Context.OnStateMachineEvent(new OnBlockChangedRegisteredEvent());
        }
    }
}
