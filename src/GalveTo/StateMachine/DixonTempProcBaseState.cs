/*
 * Common base for the card's states. It gets the device from the state machine's additional
 * context and ignores events that no state handles. It handles two events for every state. Block
 * changes go to the status tree, or trigger a config reload when the status metadata changes.
 * Config-state changes are written into the status tree.
 */
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using CommonServiceLocator;
using CommonUIInterface.UiTaskHandler;
using GalveTo.View;
using GenericUIModule.ViewModels;
using log4net;
using System;
using System.Linq;
using System.Reflection;
using WendyBaseInterface;
using WendyBaseInterface.StateMachine;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyProfileModule;

namespace GalveTo.StateMachine
{
	public abstract class DixonTempProcBaseState : AbstractState
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);


        public DixonTempProcBaseState() : base()
        {
        }

		public override AbstractState DefaultEvtHandler(IStateMachineEvent evt)
        {
            // Unhandled events leave the machine in its current state.
            return this;
        }

        public virtual AbstractState OnBlockChanged(OnBlockChangedEvent evt)
        {
            AbstractBlock blk = evt.Block;
            // Only the status metadata block is compared. A hash that differs from BsonRoot's
            // moves the machine to GetConfigState. When BsonRoot or the decoded document is null,
            // processing continues without a transition.
            if (blk.ComponentAddr == ProfileHelper.StatusMetaDataBlockAddress.Component && blk.Index == ProfileHelper.StatusMetaDataBlockAddress.Index)
            {
                var doc = ProfileHelper.GetBSonDocumentFromBlock(blk);
                if(Device.BsonRoot != null && doc != null && Device.BsonRoot.GetDocumentHash() != doc.GetDocumentHash())
                {
                    return new GetConfigState();
                }
            }

            // Blocks that are not MalformedBlock are wrapped in a RawByteBlock; MalformedBlock
            // instances are passed on unchanged.
            if(!(blk is MalformedBlock))
            {
                blk = new RawByteBlock(evt.Block);
            }

            // Read once into a local, so the null check and the queued call use the same tree.
            var StatusRoot = Device?.StatusRoot;
            if (StatusRoot != null)
            {
                // The change is queued through UiTaskHandler.DoInGUIASync rather than applied
                // here.
                UiTaskHandler.DoInGUIASync(() =>
                {
                    StatusRoot.HandleChange(blk);
                });
            }
            else
            {
                Log.Warn("Device.StatusRoot is null");
            }
            return this;
        }

        protected DixonTempProcDevice Device
        {
            get
            {
                // Null when there is no context or when its AdditionalContext is not a
                // DixonTempProcDevice.
                return (this.Context?.AdditionalContext as DixonTempProcDevice);
            }
        }


        public virtual AbstractState OnConfigStataChanged(OnConfigStateChangedEvent evt)
        {
            // Nothing happens when StatusRoot is not a StatusNodeElement.
            if(Device.StatusRoot is StatusNodeElement statusNode)
            {
                // An existing numeric ConfigState node is updated in place; otherwise one is
                // created at GUI.ConfigState. Either way it holds the enum's numeric value, so a
                // config state of 2 becomes 2.0.
                if (statusNode["GUI.ConfigState"] is NumericStatusValueElement cs)
                {
                    cs.Value = (double)evt.ConfigState;
                }
                else
                {
                    var ne = new NumericStatusValueElement("ConfigState", null, (double)evt.ConfigState);

                    StatusNodeElement.SetElementByPath(statusNode, "GUI.ConfigState", ne);
                }
            }
            return this;
        }
    }
}
