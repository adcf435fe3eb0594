/*
 * Common base for the card's state-machine states: it resolves the device from the state context,
 * keeps the current state for unhandled events, and forwards block changes and configuration-state
 * changes into the device's status tree. A change of the status metadata block whose document hash
 * differs from the stored one triggers a configuration reload instead.
 */
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using PelraVia.DefaultDataDescriptions;
using PelraVia.GeneratedCode;
using CommonUIInterface.UiTaskHandler;
using GenericUIModule.ViewModels;
using log4net;
using System;
using System.Reflection;
using WendyBaseInterface;
using WendyBaseInterface.Config;
using WendyBaseInterface.StatusParser;
using WendyProfileModule;

namespace TalraRa.StateMachine
{
    public abstract class DixonRelayCardBaseState : AbstractState
    {
        protected DixonRelayCardDevice Device
        {
            get
            {
                // Null when the context carries no DixonRelayCardDevice.
                return Context?.AdditionalContext as DixonRelayCardDevice;
            }
        }

        private static readonly ILog Log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        protected DixonRelayCardBaseState()
            : base()
        {
        }

        /// <summary>
        /// An unhandled event keeps the machine in the current state.
        /// </summary>
        public override AbstractState DefaultEvtHandler(IStateMachineEvent evt)
        {
            return this;
        }

        public virtual AbstractState OnBlockChanged(WendyBaseInterface.StateMachine.StateMachineEvents.OnBlockChangedEvent evt)
        {
            AbstractBlock blk = evt.Block;

            //MetaBlock 0x3F03
            //Wenn sich ein Bulk des Metablocks ändert, muss der gesamte MetaBlock eingelesen werden
            //Block 0x3F03 besteht aus 255Bulks, vergleiche nur das documentHash
            if (blk.ComponentAddr == ProfileHelper.StatusMetaDataBlockAddress.Component && blk.Index == ProfileHelper.StatusMetaDataBlockAddress.Index)
            {
                var incomeBson = ProfileHelper.GetBSonDocumentFromBlock(blk);

                // If either document is missing or the hashes match, processing falls through to
                // the normal block handling below. On a mismatch the device is told the
                // configuration changed, and the block is not passed to the status tree.
                if (Device.BsonRoot != null && incomeBson!=null && Device.BsonRoot.GetDocumentHash() != incomeBson.GetDocumentHash())
                {
                    Device.RaiseConfigurationChanged();

                    return new global::TalraRa.StateMachine.GetConfigState();
                   
                }
            }

            // handle Bob Blocks
            if (!(blk is MalformedBlock))
            {
                // A status block of this type also refreshes the device's latest logic status
                // before the block is wrapped.
                BobRelayStatusData status = blk as BobRelayStatusData;
                if (status != null)
                {
                    Device.UpdateLatestLogicStatusJson(status);

                }
                // Every block that is not malformed reaches the status tree wrapped in a
                // RawByteBlock; a malformed block goes through unchanged.
                blk = new RawByteBlock(blk);
            }

            if (Device?.StatusRoot != null)
            {
                // Captured in a local so that the queued GUI call uses the tree present now, even
                // if Device.StatusRoot is replaced before it runs.
                var root = Device.StatusRoot;
                // HandleChange runs asynchronously on the GUI thread, so this method returns
                // before the tree is updated.
                UiTaskHandler.DoInGUIASync(() =>
                {
                    root.HandleChange(blk);

                    return;
                });
            }
            else
            {
                Log.Warn("Device.StatusRoot is null");
            }
            return this;
        }

        public virtual AbstractState OnConfigStateChanged(WendyBaseInterface.StateMachine.StateMachineEvents.OnConfigStateChangedEvent evt)
        {
            var statusRoot = Device.StatusRoot as StatusNodeElement;
            if (statusRoot != null)
            {
                // An existing GUI.ConfigState element is updated in place; otherwise a new one
                // holding the state is created and inserted at that path. A status root that is
                // not a StatusNodeElement leaves the state unrecorded.
                var element = statusRoot["GUI.ConfigState"] as NumericStatusValueElement;
                if (element != null)
                    element.Value = (int)evt.ConfigState;
                else
                {
                    var tmpNumericStatusValueElement = new NumericStatusValueElement("ConfigState", null, (int)evt.ConfigState, typeof(int), 3, 0);

                    GenericUIModule.ViewModels.StatusNodeElement.SetElementByPath(statusRoot, "GUI.ConfigState", tmpNumericStatusValueElement);
                }
            }
            return this;
        }
    }
}
