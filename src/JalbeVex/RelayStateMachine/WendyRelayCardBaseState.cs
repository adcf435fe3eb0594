using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using BsonParser;
using CommonUIInterface.UiTaskHandler;
using GenericUIModule.ViewModels;
using log4net;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyProfileModule;

namespace JalbeVex.RelayStateMachine
{
    /// <summary>
    /// Common base of the relay card's states; events without a handler keep the current state.
    /// </summary>
    public abstract class WendyRelayCardBaseState : AbstractState
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(WendyRelayCardBaseState));

        public WendyRelayCardBaseState()
        { }

        /// <summary>
        /// Null when the context is missing or is not a relay card device.
        /// </summary>
        protected WendyRelayCardDevice Device
        {
            get { return Context?.AdditionalContext as WendyRelayCardDevice; }
        }

        public override AbstractState DefaultEvtHandler(IStateMachineEvent evt)
        {
            return this;
        }

        /// <summary>
        /// A changed status metadata block with another hash means the configuration changed, so
        /// it is read again; any other block goes to the status tree.
        /// </summary>
        [HandleEvent]
        public virtual AbstractState OnBlockChanged(OnBlockChangedEvent evt)
        {
            AbstractBlock blk = evt.Block;
            if (blk.ComponentAddr == ProfileHelper.StatusMetaDataBlockAddress.Component && blk.Index == ProfileHelper.StatusMetaDataBlockAddress.Index)
            {
                BsonDocument newBson = ProfileHelper.GetBSonDocumentFromBlock(blk);
                if (Device.BsonRoot != null && newBson != null && Device.BsonRoot.GetDocumentHash() != newBson.GetDocumentHash())
                {
                    return new GetConfigState();
                }
            }

            // Malformed blocks are passed on as they are so the tree can mark their values.
            if (!(blk is MalformedBlock))
            {
                blk = new RawByteBlock(evt.Block);
            }

            if (Device?.StatusRoot != null)
            {
                var statusRoot = Device.StatusRoot;
                UiTaskHandler.DoInGUIASync(() => statusRoot.HandleChange(blk));
            }
            else
            {
                log.Warn("Device.StatusRoot is null");
            }
            return this;
        }

        [HandleEvent]
        public virtual AbstractState OnConfigStateChanged(OnConfigStateChangedEvent evt)
        {
            var root = Device?.StatusRoot as StatusNodeElement;
            if (root != null)
            {
                var statusElem = root["GUI.ConfigState"] as NumericStatusValueElement;
                if (statusElem != null)
                {
                    statusElem.Value = (int)evt.ConfigState;
                }
                else
                {
                    statusElem = new NumericStatusValueElement("ConfigState", null, (int)evt.ConfigState, 3, 0);
                    StatusNodeElement.SetElementByPath(root, "GUI.ConfigState", statusElem);
                }
            }
            return this;
        }
    }
}
