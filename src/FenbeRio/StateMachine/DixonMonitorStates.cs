/*
 * Drives a monitored device through subscribing to and unsubscribing from status block updates,
 * and holds its virtual, wait-for-disconnect and shared block-handling states. Each of the three
 * registration states builds a sorted list of distinct addresses in EnterState and posts one start
 * event to the context. Each success event then issues the next asynchronous request and stays in
 * the same state, or returns the next state once the list is used up. Each request's callback
 * posts a success or failure event back through the context, so the list is walked one request at
 * a time, with currentStep and ErrorCnt carrying progress between events. The base state resolves
 * the device from the context and applies incoming blocks to the status tree on the GUI thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Windows;
using System.Reflection;
using DravaRia.AtgCommunication;
using DravaRia.StateMaschine;
using WendyBaseInterface.StateMachine;
using WendyBaseInterface.StatusParser;
using WendyProfileModule;
using WendyBaseInterface;
using WendyBaseInterface.Config;
using PelraVia.GeneratedCode;
using CommonDeviceInterface;
using log4net;
using BsonParser;
using WendyBaseInterface.StateMachine.StateMachineEvents;
using WendyMonitorModule.StateMachine;
using CommonUIInterface.UiTaskHandler;
using GenericUIModule.ViewModels;
using PelraVia.DefaultDataDescriptions;
using BasicMetaData = WendyProfileModule.BasicMetaData;
using VersionInfo = PelraVia.DefaultDataDescriptions.VersionInfo;

namespace FenbeRio.StateMachine
{
    /// <summary>
    /// Registers for update notifications on the blocks needed while inactive, plus the status
    /// metadata block and one simulation status block, then moves to GetStatusState on limited
    /// connectivity or to NormalState(false) otherwise.
    /// </summary>
    public class RegisterForBlockChangesState : DixonMonitorBaseState
    {
        /// <summary>
        /// Sorted, de-duplicated addresses to register, rebuilt on every EnterState.
        /// </summary>
        private readonly List<BlockAddress> _neededStatusBlocks = new List<BlockAddress>();
        /// <summary>
        /// Index of the next address to request; it is already one past the request in flight,
        /// which is why the failure handler steps it back before retrying.
        /// </summary>
        private int currentStep;
        /// <summary>
        /// Consecutive failures for the current address; reset whenever a registration succeeds or
        /// an address is given up on.
        /// </summary>
        private int ErrorCnt;


        public RegisterForBlockChangesState()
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
        
        /// <summary>
        /// Runs once from EnterState and again after each successful registration, so exactly one
        /// request is outstanding at a time.
        /// </summary>
        public AbstractState OnBlockChangedRegistered(OnBlockChangedRegisteredEvent evt)
        {
            if (currentStep < _neededStatusBlocks.Count)
            {
                Device.EnhancedDataExechange.RegisterBlockUpdateAsync(_neededStatusBlocks[currentStep].Component, _neededStatusBlocks[currentStep].Index, BlockChangedRegistered);
                currentStep++;
                ErrorCnt = 0;
                return this;
            }
            // Reached once every address has been requested; a null socket compares unequal to
            // LimitedConnectivity and so leads to NormalState(false).
            return Device.AtgSocket?.ConnectionQuality == ConnectionQualityEnum.LimitedConnectivity ? (AbstractState)new GetStatusState() : new NormalState(false);
        }
        
        /// <summary>
        /// Retries the address that just failed, and after the fourth consecutive failure gives up
        /// on it and moves to the next one.
        /// </summary>
        public AbstractState OnBlockChangedRegisteredFailed(OnBlockChangedRegisteredFailedEvent evt)
        {

            // Steps back onto the failed address, for example from 3 to 2 after the request for
            // entry 2 failed; the clamp keeps the index from going below 0.
            currentStep--;
            if(currentStep < 0)
            {
                currentStep = 0;
            }
            ErrorCnt++;
            // Retries happen while ErrorCnt is 1 to 3; the fourth consecutive failure makes it 4
            // and takes this branch.
            if( ErrorCnt > 3)
            {
                if (Context != null)
                {
                    // Feeds a MalformedBlock for the abandoned address through the normal
                    // block-changed path, so the status tree receives an entry for that address
                    // even though no data will arrive for it.
                    var blk = new MalformedBlock("");
                    blk.ComponentAddr = _neededStatusBlocks[currentStep].Component;
                    blk.Index = _neededStatusBlocks[currentStep].Index;
                    Context.OnStateMachineEvent(new OnBlockChangedEvent(blk));
                }
                // Skips the abandoned address; the posted success event then requests the
                // following entry or finishes the list.
                currentStep++;
                Context?.OnStateMachineEvent(new OnBlockChangedRegisteredEvent());
                ErrorCnt = 0;
                return this;
            }
            // Retry path: re-requests the same address and advances currentStep past it again,
            // without resetting ErrorCnt so consecutive failures keep counting.
            if (currentStep < _neededStatusBlocks.Count)
            {
                Device.EnhancedDataExechange.RegisterBlockUpdateAsync(_neededStatusBlocks[currentStep].Component, _neededStatusBlocks[currentStep].Index, BlockChangedRegistered);
                currentStep++;
                return this;
            }
            return Device.AtgSocket?.ConnectionQuality == ConnectionQualityEnum.LimitedConnectivity ? (AbstractState)new GetStatusState() : new NormalState(false);
        }

        /// <summary>
        /// Completion callback of the asynchronous request; it turns the result into an event so
        /// that the next step runs through the state machine and not inside the callback.
        /// </summary>
        private void BlockChangedRegistered(Exception ex)
        {
            if (ex == null)
                Context?.OnStateMachineEvent(new OnBlockChangedRegisteredEvent());
            else
                Context?.OnStateMachineEvent(new OnBlockChangedRegisteredFailedEvent(ex));
        }

        /// <summary>
        /// Builds the address list and posts the first event that starts the registration chain;
        /// the device is reported as Initializing until a later state changes it.
        /// </summary>
        public override void EnterState()
        {
            Device.OnlineState = CommonDeviceInterface.Device.OnlineStateEnum.Initializing;
            // The inactive-block set is used only with a status tree and full connectivity;
            // otherwise only the two fixed addresses below are registered.
            var neededBlocksInactive = (Device.StatusRoot == null || Device.AtgSocket?.ConnectionQuality != ConnectionQualityEnum.FullConnectivity) ? new List<BlockAddress>() : NeededBlockHelper.GetNeededBlocksInactive(Device.StatusRoot);
            // The metadata block is always included, so OnBlockChanged can detect a changed
            // configuration hash.
            IEnumerable<BlockAddress> neededBlocks = neededBlocksInactive.Concat(
            new List<BlockAddress>() { ProfileHelper.StatusMetaDataBlockAddress
                , new BlockAddress(BlockAddress.COMPONENT_SIMULATION_STATUS, 0x01, 0x0)});
            BlockAddress previous = null;
            _neededStatusBlocks.Clear();
            // Sorting on component * 0x100 + index puts equal addresses next to each other, so
            // comparing each one only with the previous one removes the duplicates.
            foreach (var address in neededBlocks.OrderBy(x => x._Component * 0x100 + x._Index))
            {
                if (!address.Equals(previous))
                {
                    previous = address;
                    _neededStatusBlocks.Add(address);
                }
            }
            currentStep = 0;
            // Starts the chain: OnBlockChangedRegistered sees currentStep 0 and requests the first
            // address.
            Context?.OnStateMachineEvent(new OnBlockChangedRegisteredEvent());
        }
    }
    /// <summary>
    /// Registers the optional blocks once the device is online, using the same step and retry
    /// scheme as RegisterForBlockChangesState, and ends in NormalState(true).
    /// </summary>
    public class RegisterForOptionalBlockChangesState : DixonMonitorBaseState
    {
        List<BlockAddress> _neededStatusBlocks = new List<BlockAddress>();
        private int currentStep;
        private int ErrorCnt;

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
            if (currentStep < _neededStatusBlocks.Count)
            {
                Device.EnhancedDataExechange.RegisterBlockUpdateAsync(_neededStatusBlocks[currentStep].Component, _neededStatusBlocks[currentStep].Index, BlockChangedRegistered);
                currentStep++;
                ErrorCnt = 0;
                return this;
            }

            return new NormalState(true);
        }

        /// <summary>
        /// Same retry rule as the mandatory registration: up to three retries per address, then a
        /// MalformedBlock is reported and the address is skipped.
        /// </summary>
        public AbstractState OnBlockChangedRegisteredFailed(OnBlockChangedRegisteredFailedEvent evt)
        {

            currentStep--;
            if (currentStep < 0)
            {
                currentStep = 0;
            }
            ErrorCnt++;
            if (ErrorCnt > 3)
            {

                this.Context.OnStateMachineEvent(new OnBlockChangedEvent(new MalformedBlock("") { ComponentAddr = _neededStatusBlocks[currentStep].Component, Index = _neededStatusBlocks[currentStep].Index }));
                currentStep++;
                this.Context.OnStateMachineEvent(new OnBlockChangedRegisteredEvent());
                ErrorCnt = 0;
                return this;
            }
            if (currentStep < _neededStatusBlocks.Count)
            {
                Device.EnhancedDataExechange.RegisterBlockUpdateAsync(_neededStatusBlocks[currentStep].Component, _neededStatusBlocks[currentStep].Index, BlockChangedRegistered);
                currentStep++;
                return this;
            }
            return new NormalState(true);
        }

        private void BlockChangedRegistered(Exception ex)
        {
            if (ex == null)
                this.Context.OnStateMachineEvent(new OnBlockChangedRegisteredEvent());
            else
                this.Context.OnStateMachineEvent(new OnBlockChangedRegisteredFailedEvent(ex));
        }

        /// <summary>
        /// The address set depends on connection quality, and a missing socket counts as full
        /// connectivity; without a status tree the list is empty and the first event goes straight
        /// to NormalState(true).
        /// </summary>
        public override void EnterState()
        {
            Device.OnlineState = CommonDeviceInterface.Device.OnlineStateEnum.Online;
            IEnumerable<BlockAddress> neededBlocks = new List<BlockAddress>();
            if (Device.StatusRoot != null)
            {
                IEnumerable<BlockAddress> neededBlocksActive = NeededBlockHelper.GetNeededBlocksActive(Device.StatusRoot);
                IEnumerable<BlockAddress> neededBlocksInactive = NeededBlockHelper.GetNeededBlocksInactive(Device.StatusRoot);
                switch (Device.AtgSocket?.ConnectionQuality ?? ConnectionQualityEnum.FullConnectivity)
                {
                    case ConnectionQualityEnum.FullConnectivity:
                        // Full connectivity: every active block except the ones also in the
                        // inactive set.
                        neededBlocks = neededBlocksActive.Except<BlockAddress>(neededBlocksInactive);
                        break;
                    case ConnectionQualityEnum.LimitedConnectivity:
                        neededBlocks = neededBlocksInactive;
                        break;
                    // Any other connection quality leaves the list empty.
                    default:
                        break;
                }

                }
            else
                neededBlocks = new List<BlockAddress>();
            BlockAddress previous = null;
            _neededStatusBlocks.Clear();
            foreach (var address in neededBlocks.OrderBy(x=>x._Component * 0x100 + x._Index))
            {
                if( ! address.Equals(previous))
                {
                    previous = address;
                    _neededStatusBlocks.Add(address);
                }
            }
            currentStep = 0;
            // Context is dereferenced without a null check here, unlike in
            // RegisterForBlockChangesState.
            this.Context.OnStateMachineEvent(new OnBlockChangedRegisteredEvent());
        }
    }

    /// <summary>
    /// Undoes the optional registrations by unregistering the same computed address set one at a
    /// time, then returns to NormalState(false).
    /// </summary>
    public class UnregisterForOptionalBlockChangesState : DixonMonitorBaseState
    {
        List<BlockAddress> _neededStatusBlocks = new List<BlockAddress>();
        private int currentStep;
        private int ErrorCnt;

        public UnregisterForOptionalBlockChangesState()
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

        public AbstractState OnBlockChangedUnregistered(OnBlockChangedUnregisteredEvent evt)
        {
            if (currentStep < _neededStatusBlocks.Count)
            {
                Device.EnhancedDataExechange.UnRegisterBlockUpdateAsync(_neededStatusBlocks[currentStep].Component, _neededStatusBlocks[currentStep].Index, BlockChangedUnRegistered);
                currentStep++;
                ErrorCnt = 0;
                return this;
            }
            return new NormalState(false);
        }

        /// <summary>
        /// On the fourth consecutive failure the address is skipped without reporting a
        /// MalformedBlock; earlier failures re-request the same address.
        /// </summary>
        public AbstractState OnBlockChangedUnregisteredFailed(OnBlockChangedUnregisteredFailedEvent evt)
        {

            currentStep--;
            ErrorCnt++;
            if (ErrorCnt > 3)
            {
                // Moves past the failed address, and the posted event continues with the next
                // entry.
                currentStep++;
                this.Context.OnStateMachineEvent(new OnBlockChangedUnregisteredEvent());
                ErrorCnt = 0;
                return this;
            }
            if (currentStep < _neededStatusBlocks.Count)
            {
                Device.EnhancedDataExechange.UnRegisterBlockUpdateAsync(_neededStatusBlocks[currentStep].Component, _neededStatusBlocks[currentStep].Index, BlockChangedUnRegistered);
                currentStep++;
                return this;
            }
            return new NormalState(false);
        }

        private void BlockChangedUnRegistered(Exception ex)
        {
            if (ex == null)
                this.Context.OnStateMachineEvent(new OnBlockChangedUnregisteredEvent());
            else
                this.Context.OnStateMachineEvent(new OnBlockChangedUnregisteredFailedEvent(ex));
        }

        /// <summary>
        /// Computes the address set the same way as RegisterForOptionalBlockChangesState, so the
        /// blocks unregistered here are the ones selected by that state's rule under the current
        /// connection quality and status tree.
        /// </summary>
        public override void EnterState()
        {
            Device.OnlineState = CommonDeviceInterface.Device.OnlineStateEnum.Online;
            IEnumerable<BlockAddress> neededBlocks = new List<BlockAddress>();
            if (Device.StatusRoot != null)
            {
                IEnumerable<BlockAddress> neededBlocksActive = NeededBlockHelper.GetNeededBlocksActive(Device.StatusRoot);
                IEnumerable<BlockAddress> neededBlocksInactive = NeededBlockHelper.GetNeededBlocksInactive(Device.StatusRoot);
                switch (Device.AtgSocket?.ConnectionQuality ?? ConnectionQualityEnum.FullConnectivity)
                {
                    case ConnectionQualityEnum.FullConnectivity:
                        neededBlocks = neededBlocksActive.Except<BlockAddress>(neededBlocksInactive);
                        break;
                    case ConnectionQualityEnum.LimitedConnectivity:
                        neededBlocks = neededBlocksInactive;
                        break;
                }

            }
            else
                neededBlocks = new List<BlockAddress>();
            BlockAddress previous = null;
            _neededStatusBlocks.Clear();
            foreach (var address in neededBlocks.OrderBy(x => x._Component * 0x100 + x._Index))
            {
                if (!address.Equals(previous))
                {
                    previous = address;
                    _neededStatusBlocks.Add(address);
                }
            }
            currentStep = 0;
            // Starts the unregister chain at currentStep 0.
            this.Context.OnStateMachineEvent(new OnBlockChangedUnregisteredEvent());
        }
    }

    /// <summary>
    /// Device without a connection: the status tree is built from the running configuration and not
    /// from live data.
    /// </summary>
    public class VirtualState : DixonMonitorBaseState
    {
        public VirtualState()
        {

        }

        /// <summary>
        /// With an AbstractWendyConfig, the tree comes from the configuration's status metadata;
        /// otherwise a minimal tree carries an unconfigured notification.
        /// </summary>
        public AbstractState OnRunningConfigChanged(OnRunningConfigChangedEvent evt)
        {
            var statusParser = new WendyStatusParser();
            if(evt.Cfg != null && evt.Cfg is AbstractWendyConfig)
            {
                // The same metadata document gets card info, version info, an offline flag and the
                // current config state before it is parsed into the status tree.
                var bsDoc = ProfileHelper.GetStatusMetaData((evt.Cfg as AbstractWendyConfig).ConfigContainer);
                BasicMetaData.CardInfoMetaData.InitCardInfo(bsDoc);
                VersionInfo.AddVersionInfo(bsDoc, "");
                bsDoc.SetElement("GUI.Online.C", false);
                bsDoc.SetElement("GUI.ConfigState.C", (int)Device.ConfigState);
                Device.StatusRoot = statusParser.GetStatusTree("root", bsDoc.Elements);
                // Replays every block held by the configuration as a block-changed event, so the
                // new tree shows the configured values just as if they had come from a device.
                var cfgEvents = (evt.Cfg as AbstractWendyConfig).ConfigContainer.AllBlocks.Select(x => x.Item2);
                foreach (var blk in cfgEvents)
                    Context.OnStateMachineEvent(new OnBlockChangedEvent(blk));
            }
            else
            {
                // No usable configuration: starts from an empty document with only card and
                // version info, offline flag and config state.
                var bsDoc = new BsonParser.BsonDocument();
                BasicMetaData.CardInfoMetaData.InitCardInfo(bsDoc);
                VersionInfo.AddVersionInfo(bsDoc, "");
                bsDoc.SetElement("GUI.Online.C", false);
                bsDoc.SetElement("GUI.ConfigState.C", (int)Device.ConfigState);
                // The interpolations produce the path
                // GUI.Notification.Config.Configuration.State.1.State.C, set true, and the next
                // line sets the matching text key.
                bsDoc.SetElement($"GUI.Notification.Config.{"Configuration"}.State.{1}.State" + ".C", true);
                bsDoc.SetElement($"GUI.Notification.Config.{"Configuration"}.Text" + ".TT", "lblUnconfiguredMessage");
                Device.StatusRoot = statusParser.GetStatusTree("root", bsDoc.Elements);
            }
            return this;
        }

        /// <summary>
        /// Clearing the socket ends live communication; the posted event makes
        /// OnRunningConfigChanged build the tree from Device.RunningConfig.
        /// </summary>
        public override void EnterState()
        {
            Device.AtgSocket = null;
            Device.OnlineState = CommonDeviceInterface.Device.OnlineStateEnum.Virtual;
            Context.OnStateMachineEvent(new OnRunningConfigChangedEvent(Device.RunningConfig));
        }
    }

    /// <summary>
    /// Waits for the connection to go away; a disconnection leads to OffineState and a new
    /// connection to CheckBootloaderState.
    /// </summary>
    public class WaitDisconnectState : DixonMonitorBaseState
    {
        public WaitDisconnectState()
        {
        }

        public AbstractState OnDisconnection(OnDisconnectionEvent evt)
        {
            return new OffineState();
        }

        public AbstractState OnConnection(OnConnectionEvent evt)
        {
            return new CheckBootloaderState();
        }

        public override void EnterState()
        {
            Device.OnlineState = CommonDeviceInterface.Device.OnlineStateEnum.WaitDisconnect;
        }
    }

    #region Abstract State

    /// <summary>
    /// Shared base of the monitor states: every event without its own handler keeps the current
    /// state, and block changes are applied to the status tree.
    /// </summary>
    public abstract class DixonMonitorBaseState : AbstractState
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public DixonMonitorBaseState()
        {
        }

        /// <summary>
        /// Null when there is no context or its AdditionalContext is not a DixonMonitorDevice.
        /// </summary>
        protected DixonMonitorDevice Device {
            get
            {
                return Context?.AdditionalContext as DixonMonitorDevice;
            }
        }


        public override AbstractState DefaultEvtHandler(IStateMachineEvent evt)
        {
            // keep the same state
            return this;
        }

        /// <summary>
        /// Handles one incoming block: a changed metadata hash forces GetConfigState, simulation
        /// status reaches the switch model, and every other case updates the status tree and keeps
        /// the state.
        /// </summary>
        public virtual AbstractState OnBlockChanged(OnBlockChangedEvent evt)
        {
            var blk = evt.Block;
            // Only the status metadata block can trigger a configuration reload.
            if(blk.ComponentAddr == ProfileHelper.StatusMetaDataBlockAddress.Component && blk.Index == ProfileHelper.StatusMetaDataBlockAddress.Index)
            {
                var bsDoc = ProfileHelper.GetBSonDocumentFromBlock(blk);
                if(Device.BsonRoot != null && bsDoc != null )
                {
                    // A different hash means the device's status layout no longer matches the
                    // loaded one, so the configuration is fetched again and the tree is not
                    // updated from this block.
                    if(Device.BsonRoot.GetDocumentHash() != bsDoc.GetDocumentHash())
                    {
                        return new GetConfigState();
                    }
                }
            }
            if(blk is SimulationStatus || blk is SimulationStatusExt)
            {
                Device?.switchModel?.UpdateForSwitchStatus(blk);
            }
            // MalformedBlock is passed on as it is, so the tree can tell it apart; every other
            // block is wrapped in a RawByteBlock.
            if (!(blk is MalformedBlock))
            {
                blk = new RawByteBlock(evt.Block);
            }
            if (Device?.StatusRoot != null)
            {
                // The root is captured in a local first, so the queued GUI call updates the tree
                // that was current when the event arrived, even if Device.StatusRoot is replaced
                // before it runs.
                var statusRoot = Device.StatusRoot;
                UiTaskHandler.DoInGUIASync(() => { statusRoot.HandleChange(blk); });
            }
            else
                Log.Warn("Device.StatusRoot is null");
            return this;
        }

        /// <summary>
        /// Writes the new configuration state into the tree under GUI.ConfigState, creating the
        /// element if it is absent; a root that is not a StatusNodeElement is left unchanged.
        /// </summary>
        public virtual AbstractState OnConfigStataChanged(OnConfigStateChangedEvent evt)
        {
            if (Device.StatusRoot is StatusNodeElement statusRoot)
            {
                // The enum is stored as a double through its integer value, for example an enum
                // value of 2 becomes 2.0.
                if ((statusRoot["GUI.ConfigState"] as NumericStatusValueElement) is NumericStatusValueElement configState)
                {
                    configState.Value = (double)(int)evt.ConfigState;
                }
                else
                {
                    // Created under the leaf name ConfigState and attached at GUI.ConfigState, so
                    // later changes take the update branch above.
                    var newConfigStatus = new NumericStatusValueElement("ConfigState"
                        , (ushort?) null
                        , (double) (int) evt.ConfigState
                        , typeof(int)
                        , 3, 0);
                    StatusNodeElement.SetElementByPath(statusRoot, "GUI.ConfigState", newConfigStatus);
                }
            }
            return this;
        }
    }

    #endregion
}
