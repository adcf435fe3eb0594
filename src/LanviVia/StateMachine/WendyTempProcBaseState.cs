/*
 * Base of every state in this device's state machine. It finds the device through the context's
 * AdditionalContext, and for any event without a handler it stays in the current state. A
 * block-change event first checks whether the status metadata profile has changed, which forces
 * GetConfigState. Otherwise the block is wrapped and passed to the status tree on the GUI thread.
 * A config-state change is written into the GUI.ConfigState node of the tree, which is created if
 * it is missing.
 */
using System;
using BsonParser;
using DravaRia.StateMaschine;
using DevStatus = GenericUIModule.ViewModels;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using log4net;
using GenericUIModule.ViewModels;
using log4net.Repository.Hierarchy;
using System.Reflection;
using DravaRia.AtgCommunication;
using WendyBaseInterface;
using WendyProfileModule;
using CommonUIInterface.UiTaskHandler;
using System.Runtime.CompilerServices;


namespace LanviVia.StateMachine
{
    public abstract class WendyTempProcBaseState : AbstractState
    {
        /// <summary>
        /// Null when there is no context or when its AdditionalContext is not a
        /// WendyTempProcDevice.
        /// </summary>
        protected WendyTempProcDevice Device {
            get { return Context?.AdditionalContext as WendyTempProcDevice; }
        }

        public WendyTempProcBaseState()
        {
        }

        /// <summary>
        /// Returning this means events that no state handles leave the machine where it is.
        /// </summary>
        public override AbstractState DefaultEvtHandler(IStateMachineEvent evt)
        {
            return this;
        }

        /// <summary>
        /// handle if after a profile change the bson has changed
        /// </summary>
        public virtual AbstractState OnBlockChanged(OnBlockChangedEvent evt)
        {
            AbstractBlock blk = evt.Block;
            // Only the block at the status metadata address can carry a new profile. A differing
            // BSON hash reloads the configuration. If either document is null, no reload happens
            // and the block is processed like any other.
            if (blk.ComponentAddr == ProfileHelper.StatusMetaDataBlockAddress.Component && blk.Index == ProfileHelper.StatusMetaDataBlockAddress.Index)
            {
                BsonDocument NewBson = ProfileHelper.GetBSonDocumentFromBlock(blk);
                if (Device.BsonRoot != null && NewBson != null && Device.BsonRoot.GetDocumentHash() != NewBson.GetDocumentHash())
                    return new GetConfigState(); // Force to reload the Profile
            }

            // Any block other than a MalformedBlock is wrapped in a RawByteBlock built from the
            // event's block. Malformed blocks reach the status tree unchanged.
            if (!(blk is DravaRia.AtgCommunication.MalformedBlock))
            {
                blk = new RawByteBlock(evt.Block);
            }

            if (Device?.StatusRoot != null)
            {
                // Copying the root into a local means the asynchronous GUI action updates this
                // tree, even if Device.StatusRoot is replaced before the action runs.
                var StatusRoot = Device.StatusRoot;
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
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public virtual AbstractState OnConfigStataChanged(OnConfigStateChangedEvent evt)
        {
            var root = Device?.StatusRoot as StatusNodeElement;
            if (root != null)
            {
                // An existing numeric element only has its value replaced. If the node is missing
                // or of another type, a new NumericStatusValueElement is created and set at the
                // same path.
                var statusElem = root["GUI.ConfigState"] as NumericStatusValueElement;
                if (statusElem != null)
                {
                    statusElem.Value = ((int) evt.ConfigState);
                }
                else
                {
                    statusElem = new NumericStatusValueElement("ConfigState", null, (int) evt.ConfigState, 3, 0);
                    StatusNodeElement.SetElementByPath(root, "GUI.ConfigState", statusElem);
                }
            }
            return this;
        }
    }
}
