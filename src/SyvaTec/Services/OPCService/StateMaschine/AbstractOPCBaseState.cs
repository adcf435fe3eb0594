/*
 * Base state for the OPC service state machine. It silently drops any event a state does not
 * handle and reaches the service through the context's AdditionalContext. It also passes changed
 * blocks to the service's status tree on the GUI thread.
 */
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using PelraVia.GeneratedCode;
using RalveZo;
using CommonUIInterface.UiTaskHandler;
using System.Collections.Generic;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyBaseInterface.WendyServices;
using WendyBaseInterface.WendySystem;
using WendyServices = WendyBaseInterface.WendyServices;

namespace SyvaTec.Services.OPCService.StateMaschine
{
    public abstract class AbstractOPCBaseState : AbstractState
    {
        public override AbstractState DefaultEvtHandler(IStateMachineEvent evt)
        {
            // Drop all unhanded events
            return this;
        }

        protected OPCServiceImpl Service => Context?.AdditionalContext as OPCServiceImpl;

        /// <summary>
        /// A well-formed block is wrapped in a RawByteBlock and a MalformedBlock is passed on
        /// unchanged. HandleChange runs synchronously on the GUI thread and is skipped when
        /// StatusRoot is null. The state never changes.
        /// </summary>
        public virtual AbstractState OnBlockChanged(OnBlockChangedEvent evt)
        {
            AbstractBlock blk = evt.Block;
            if (!(evt.Block is MalformedBlock))
            {
                blk = new RawByteBlock(evt.Block);
            }

            UiTaskHandler.DoInGUISync(() => { Service.StatusRoot?.HandleChange(blk); });

            return this;
        }

        protected IEnumerable<BlockAddress<NetworkServiceCfg>> _blockAddresses = new List<BlockAddress<NetworkServiceCfg>> { TelterenComCardAddress.OpcUaNetworkConfigLan1, TelterenComCardAddress.OpcUaNetworkConfigLan2 };
    }
}
