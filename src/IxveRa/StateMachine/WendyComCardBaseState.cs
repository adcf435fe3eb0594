/*
 * Base for com-card state machine states, with shared handlers for block and config-state events.
 * A state reaches its device through the context, and all states share one lazily resolved meta
 * data helper. OnBlockChanged compares the hash of the status meta data block with the device's
 * local copy and switches to GetConfigState on a mismatch. Otherwise it forwards the block to the
 * status tree on the GUI thread.
 */
using System.Linq;
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using BsonParser;
using CommonUIInterface.UiTaskHandler;
using GenericUIModule.ViewModels;
using WendyBaseInterface.MetaDataHelper;
using WendyBaseInterface.StateMachine;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyProfileModule;

namespace IxveRa.StateMachine
{
    public abstract class WendyComCardBaseState : AbstractState
    {
        #region Attributes

        private static IWendyMetaDataHelper _metaDataHelper;
        private static readonly object _metaDataHelperMutex = new object();

        #endregion

        #region Properties

        /// <summary>
        /// All States share the same meta data helper class.
        /// </summary>
        public static IWendyMetaDataHelper MetaDataHelper
        {
            get
            {
                if (_metaDataHelper == null)
                {
                    // The second null check inside the lock keeps two threads from both resolving
                    // the helper.
                    lock (_metaDataHelperMutex)
                    {
                        if (_metaDataHelper == null)
                        {
                            _metaDataHelper = CommonServiceLocator.ServiceLocator.Current.GetInstance<IWendyMetaDataHelper>();
                        }
                    }
                }

                return _metaDataHelper;
            }
        }

        /// <summary>
        /// Null when there is no context or when its additional context is not a
        /// WendyComCardDevice.
        /// </summary>
        protected WendyComCardDevice Device => Context?.AdditionalContext as WendyComCardDevice;

        #endregion

        #region Public Methods

        public override AbstractState DefaultEvtHandler(IStateMachineEvent evt)
        {
            // An event with no specific handler leaves the machine in its current state.
            return this;
        }

        public virtual AbstractState OnBlockChanged(OnBlockChangedEvent evt)
        {
            var blk = evt.Block;

            if ((blk.ComponentAddr == ProfileHelper.StatusMetaDataBlockAddress.Component)
                && (blk.Index == ProfileHelper.StatusMetaDataBlockAddress.Index))
            {
                var metaData = blk.GetBSonDocumentFromBlock();

                // The two hash elements are removed from both documents before hashing, so only
                // the rest of the content decides whether they match.
                metaData.RemoveElement("DataHashTable");
                metaData.RemoveElement("DynMapHash");

                var root = Device.BsonRoot?.GetSubDocument("") ?? new BsonDocument();
                root.RemoveElement("DataHashTable");
                root.RemoveElement("DynMapHash");

                var devHash = metaData.GetDocumentHash();
                var localHash = root.GetDocumentHash();

                // Virtual devices never trigger a reload, and a matching hash falls through to the
                // status update below.
                if ((devHash != localHash) && !Device.Key.IsVirtual)
                {
                    return new GetConfigState();
                }
            }

            // Every block except a MalformedBlock is wrapped in a RawByteBlock before the status
            // tree gets it.
            if (!(blk is MalformedBlock))
            {
                blk = new RawByteBlock(evt.Block);
            }

            // HandleChange runs synchronously on the GUI thread, so this handler returns only
            // after the tree is updated.
            UiTaskHandler.DoInGUISync(() =>
            {
                if (Device.StatusRoot != null)
                {
                    Device.StatusRoot.HandleChange(blk);
                }
            });

            return this;
        }

        public virtual AbstractState OnConfigStataChanged(OnConfigStateChangedEvent evt)
        {
            var blocksElement = Device.StatusRoot as StatusNodeElement;
            if (blocksElement != null)
            {
                var configStateElement = blocksElement["GUI.ConfigState"] as NumericStatusValueElement;
                if (configStateElement != null)
                {
                    configStateElement.Value = (int)evt.ConfigState;
                }
                else
                {
                    // A missing element is created with the current state and inserted at
                    // GUI.ConfigState, so later events take the update branch.
                    configStateElement = new NumericStatusValueElement("ConfigState", null, (int)evt.ConfigState, typeof(int), 3, 0);
                    StatusNodeElement.SetElementByPath(blocksElement, "GUI.ConfigState", configStateElement);
                }
            }

            return this;
        }

        #endregion
    }
}
